/*
 * Keeps one persistent audio object that plays random background music for the current game mode
 * and fires one-shot interface and jingle sounds. Awake stores the instance, keeps the object
 * across scene loads and adds the music AudioSource routed to musicMixer. Update counts musicTimer
 * down and, when it runs out, asks PlayMusic for the current mode again, which picks a fresh
 * random clip once the old one has stopped. Each sound effect gets its own short-lived AudioSource
 * on fxMixer, so effects can overlap the music and each other.
 */
using UnityEngine;
using UnityEngine.Audio;



public class MusicManager : MonoBehaviour {
    public static MusicManager instance;

    AudioSource musicSource;

    public AudioClip[] menuClips;

    public AudioClip[] arenaClips;

    public float timeBetweenClips;

    public AudioMixerGroup musicMixer;

    public AudioMixerGroup fxMixer;

    public AudioClip yesClip;
    public AudioClip noClip;
    public AudioClip highlightClip;
    public AudioClip jingleWin;
    public AudioClip jingleLost;

    MusicType currentMusicType;

    float musicTimer = 999.9f; //to play first clip straight away

    private void Awake()
    {
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }

        DontDestroyOnLoad(gameObject);

        musicSource = gameObject.AddComponent<AudioSource>();
        musicSource.outputAudioMixerGroup = musicMixer;
    }

    private void Update()
    {
        if(musicTimer > 0)
        {
            musicTimer -= Time.deltaTime;
        }
        else
        {
            // Timer expiry re-requests the current mode; PlayMusic returns early while that mode's
            // clip still plays, so a new clip starts only once the source is silent.
            PlayMusic(currentMusicType);
        }
    }

    public void PlayMusic(MusicType _musicType)
    {
        // A different mode switches immediately even mid-clip, and the same mode restarts only
        // when nothing is playing.
        if(musicSource.isPlaying)
        {
            if (_musicType == currentMusicType)
                return;
        }

        currentMusicType = _musicType;

        if (_musicType == MusicType.menu)
        {
            int rnd = Random.Range(0, menuClips.Length);

            musicSource.clip = menuClips[rnd];
            musicSource.Play();

            // Example: a 120 s clip with timeBetweenClips 5 schedules the next pick 125 s later.
            // The clip array for the chosen mode must hold at least one clip.
            musicTimer = menuClips[rnd].length + timeBetweenClips;
        }
        else if (_musicType == MusicType.arena)
        {
            int rnd = Random.Range(0, arenaClips.Length);

            musicSource.clip = arenaClips[rnd];
            musicSource.Play();

            musicTimer = arenaClips[rnd].length + timeBetweenClips;
                
        }
    }

    public void StopMusic()
    {
        // Only the source stops; musicTimer keeps running, so Update starts a new clip of the
        // current mode when it reaches zero.
        musicSource.Stop();
    }

    public void PlaySFX(SoundType _soundType)
    {
        switch(_soundType)
        {
            case SoundType.uiYes:
                PlaySFX_(yesClip, true);
                break;
            case SoundType.uiNo:
                PlaySFX_(noClip, true);
                break;
            case SoundType.uiHighlight:
                PlaySFX_(highlightClip, true);
                break;
            case SoundType.jingleWin:
                PlaySFX_(jingleWin, false);
                break;
            case SoundType.jingleLost:
                PlaySFX_(jingleLost, false);
                break;
        }
    }

    void PlaySFX_(AudioClip _clip, bool _randomisePitch)
    {
        AudioSource sfxSource = gameObject.AddComponent<AudioSource>();
        sfxSource.clip = _clip;
        sfxSource.loop = false;
        sfxSource.outputAudioMixerGroup = fxMixer;

        if (_randomisePitch)
        {
            sfxSource.pitch = Random.Range(0.9f, 1.1f);
        }

        sfxSource.Play();
        // Lifetime is divided by pitch because a higher pitch plays faster: a 1 s clip at pitch
        // 1.1 ends after about 0.91 s.
        Destroy(sfxSource, _clip.length / sfxSource.pitch);
    }

    public enum MusicType
    {
        menu, arena
    }

    public enum SoundType
    {
        uiYes, uiNo, uiHighlight, jingleWin, jingleLost
    }
}
