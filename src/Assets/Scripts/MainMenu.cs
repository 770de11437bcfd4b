/*
 * On start, plays menu music, tints the shared blend material with a random menu colour, shows the
 * cursor and applies any saved music and SFX volumes to the mixer. The public methods serve menu
 * buttons: quitting, playing a yes or no click, and wiping every saved pref before quitting.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MainMenu : MonoBehaviour
{
	public AudioMixer mixer;

	// Start is called before the first frame update
	void Start()
    {
        MusicManager.instance.PlayMusic(MusicManager.MusicType.menu);
        MainGameManager.instance.RandomiseBlendColor(true);
        MainGameManager.instance.CursorEnabler(true);

		// Keys are absent on a first run, and then the mixer keeps its own levels.
		if (PlayerPrefs.HasKey("MusicVolume"))
		{
			mixer.SetFloat("MusicVolume", PlayerPrefs.GetFloat("MusicVolume"));
		}
		if (PlayerPrefs.HasKey("SFXVolume"))
		{
			mixer.SetFloat("SFXVolume", PlayerPrefs.GetFloat("SFXVolume"));
		}
    }

	public void QuitGameBtn()
    {
        print("Quit Game!");
        Application.Quit();
    }

    public void PlaySound(bool _yesNo)
    {
		if (_yesNo)
		{
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiYes);
        }
		else
		{
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiNo);
        }
    }

    public void ResetPrefs()
	{
        PlayerPrefs.DeleteAll();
        Application.Quit();
	}

}
