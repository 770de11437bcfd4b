/*
 * Start reads saved options from PlayerPrefs and applies them to the UI, the audio mixer and
 * MainGameManager. If no value is saved, speed defaults to 1 and bullet time to on. Volumes stay
 * untouched when they have no saved value. Each change method both applies and saves its value, so
 * the next load restores it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Audio;

public class Options : MonoBehaviour {

    public Toggle[] speedToggles;
    public AudioMixer mixer;
    public Slider musicSlider;
    public Slider sfxSlider;
    public Toggle bulletTimeToggle;

    void Start() {
        if (PlayerPrefs.HasKey("Speed"))
            ChangeSpeed(PlayerPrefs.GetInt("Speed"));
        else
            ChangeSpeed(1);

        if(PlayerPrefs.HasKey("MusicVolume")) {
            float _temp = PlayerPrefs.GetFloat("MusicVolume");
            ChangeMusicVolume(_temp);
            musicSlider.value = _temp;
        }

        if (PlayerPrefs.HasKey("SFXVolume")) {
            float _temp = PlayerPrefs.GetFloat("SFXVolume");
            ChangeSFXVolume(_temp);
            sfxSlider.value = _temp;
        }

        if(PlayerPrefs.HasKey("BulletTime")) {
            int temp = PlayerPrefs.GetInt("BulletTime");
            if(temp == 1) {
                BulletTime(true);
            } else {
                BulletTime(false);
            }
        } else {
            BulletTime(true);
        }
    }

    public void ChangeMusicVolume(float _volume) {
        // The slider value goes unchanged into the exposed mixer parameter and into PlayerPrefs.
        mixer.SetFloat("MusicVolume", _volume);
        PlayerPrefs.SetFloat("MusicVolume", _volume);
    }

    public void ChangeSFXVolume(float _volume) {
        mixer.SetFloat("SFXVolume", _volume);
        PlayerPrefs.SetFloat("SFXVolume", _volume);
    }

    public void ChangeSpeed(int _speed) {
        PlayerPrefs.SetInt("Speed", _speed);
        // The chosen toggle is switched on, the others off, and only the chosen one is made
        // non-clickable. This leaves exactly one speed selected. _speed must be a valid index into
        // speedToggles.
        speedToggles[_speed].isOn = true;

        for (int i = 0; i < speedToggles.Length; ++i)
        {
            if (_speed != i)
            {
                speedToggles[i].isOn = false;
            }
            if(speedToggles[i].isOn){
                speedToggles[i].interactable = false;
            } else {
                speedToggles[i].interactable = true;
            }
        }

        MainGameManager.instance.Speed(_speed);
    }

    // difficulty
    #region levelselect
    public void Speed00(bool _b)
    {
        // Switching the other toggles off calls these handlers with false, which are ignored. Only
        // a toggle turning on changes the speed.
        if(_b) ChangeSpeed(0);
    }

    public void Speed01(bool _b)
    {
        if (_b) ChangeSpeed(1);
    }

    public void Speed02(bool _b)
    {
        if (_b) ChangeSpeed(2);
    }

    public void BulletTime(bool _b)
    {
        PlayerPrefs.SetInt("BulletTime", _b ? 1 : 0);
        bulletTimeToggle.isOn = _b;
        MainGameManager.instance.bulletTimeEffect = _b;
    }
    #endregion
}
