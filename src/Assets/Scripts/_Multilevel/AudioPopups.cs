/*
 * Plays announcer voice lines for kill streaks, airborne kills and long movement, and briefly
 * slows game time when a popup fires. Player code reports kills, take-off, landing, teleports and
 * positions, and these calls plus FixedUpdate feed the kill, air-time and distance counters that
 * choose a clip group. Each line plays on a temporary AudioSource, and audioBusy stays set until
 * the latest line ends, so most popups do not talk over each other. FixedUpdate also writes
 * Time.timeScale every step, easing it back toward 1 after a slow-down.
 */
using UnityEngine;
using UnityEngine.Audio;
using System.Collections;
using System.Collections.Generic;

public class AudioPopups : MonoBehaviour {
    public static AudioPopups instance;

    public float multikillTime;
    public AudioMixerGroup audioMixer;
    public AudioClip[] doubleKillClips;
    public AudioClip[] trippleKillClips;
    public AudioClip[] multikillClips;

    float killTimer;
    int killCounter;
    bool killSpree;

    public float inAirTime;
    float inAirTimer;
    bool playerInAir;
    int inAirKills;

    public AudioClip[] exellentClips;   //teraz to u¿ywam do in air
    public AudioClip[] inAirClips;
    public AudioClip[] bullsEyeClips;
    
    public AudioSource thump;

    public float distanceToPopup;
    Vector3 prevPosition;
    float distanceTravelled;

    [SerializeField]
    bool audioBusy;
    bool teleported;
    Coroutine audioBusyReset;

    float currentSpeed = 1.0f;

    public float bulletTimeSpeed;

    private void Awake()
    {
        instance = this;
    }

    private void FixedUpdate()
    {
        if (killTimer > 0)  //multikill handler
        {
            killTimer -= Time.deltaTime;
            killSpree = true;
        }
        else
        {
            if (killSpree)
            {
                if(killCounter > 1)
                    MultiKillPopup(killCounter);
            }

            killSpree = false;
            killCounter = 0;
        }

        if (playerInAir)
        {
            inAirTimer += Time.deltaTime;
        }

        
        //Bullet time
        if (currentSpeed < 1)
        {
            // Recovery adds one step's time per step, so with bulletTimeSpeed 0.2 and a 0.02 s
            // step full speed returns after 40 steps.
            currentSpeed += Time.deltaTime;
        }
        else
        {
            currentSpeed = 1;
        }

        Time.timeScale = currentSpeed;
    }

    public void PlayerScore(bool _grounded)
    {
        killTimer = multikillTime;
        killCounter++;

        // An airborne kill, or a grounded kill after more than inAirTime aloft, plays a bulls-eye
        // line and returns before distanceTravelled is reset. Otherwise, while playerInAir, every
        // second kill plays the excellent line.
        if (!_grounded)
        {
            OthersPopup(bullsEyeClips, false);
            return;
        }
        else
        {
            if (inAirTimer > inAirTime)
            {
                OthersPopup(bullsEyeClips, false);
                inAirTimer = 0;
                return;
            }
            else
            {
                inAirTimer = 0;
                if (playerInAir)
                {
                    inAirKills++;
                    if (inAirKills > 1)
                    {
                        OthersPopup(exellentClips, false);
                        inAirKills = 0;
                    }
                }
            }
        }

        distanceTravelled = 0;
    }

    public void PlayerTakeOff()
    {
        playerInAir = true;
    }

    public void PlayerLand()
    {
        playerInAir = false;
        inAirTimer = 0;
        inAirKills = 0;
        distanceTravelled = 0;
    }

    public void PlayerTeleport()
    {
        StartCoroutine(_PlayerTeleport());
    }

    IEnumerator _PlayerTeleport()
    {
        teleported = true;
        distanceTravelled = 0;
        yield return new WaitForSeconds(2.0f);
        teleported = false;
    }

    public void GetPlayerPosition(Vector3 _pos)
    {
        // A zero previous position counts as unset, so the first report only records the position.
        if(prevPosition != Vector3.zero)
        {
            distanceTravelled += Vector3.Distance(prevPosition, _pos);
        }
        prevPosition = _pos;

        // Travel beyond distanceToPopup plays a line, except during the two seconds after a
        // teleport, which also zeroes the total.
        if(distanceTravelled > distanceToPopup && !teleported)
        {
            OthersPopup(inAirClips, false);
            distanceTravelled = 0;
        }
    }

    void MultiKillPopup(int _count)
    {
        float time = 0;
        AudioSource asSingle = gameObject.AddComponent<AudioSource>();
        asSingle.outputAudioMixerGroup = audioMixer;
        asSingle.playOnAwake = false;
        if (_count == 2)
        {
            int rnd = Random.Range(0, doubleKillClips.Length);

            asSingle.clip = doubleKillClips[rnd];

            time = doubleKillClips[rnd].length;
        }
        else if (_count == 3)
        {
            int rnd = Random.Range(0, trippleKillClips.Length);

            asSingle.clip = trippleKillClips[rnd];

            time = trippleKillClips[rnd].length;
        }
        else if (_count > 3)
        {
            int rnd = Random.Range(0, multikillClips.Length);
            
            asSingle.clip = multikillClips[rnd];
            time = multikillClips[rnd].length;
        }

        // Multikill lines do not check audioBusy and always play.
        asSingle.Play();
        Destroy(asSingle, time);

        // Restarting the reset coroutine keeps audioBusy set until the newest line ends, even if
        // an older reset would have finished first.
        if (audioBusyReset != null)
            StopCoroutine(audioBusyReset);
        audioBusyReset = StartCoroutine(AudioBusyReset(time));
    }

    void OthersPopup(AudioClip[] _clips, bool _playOnAudioBusy)
    {

        if (MainGameManager.instance.bulletTimeEffect)
        {
            BulletTime();
        }

        thump.Play();

        // The thump and the bullet-time slow-down come before this check, so they happen even when
        // the voice line is skipped.
        if (!_playOnAudioBusy)
        {
            if (audioBusy)
                return;
        }

        float time = 0;
        AudioSource asSingle = gameObject.AddComponent<AudioSource>();
        asSingle.outputAudioMixerGroup = audioMixer;
        asSingle.playOnAwake = false;

        int rnd = Random.Range(0, _clips.Length);

        asSingle.clip = _clips[rnd];

        time = _clips[rnd].length;


        asSingle.Play();
        Destroy(asSingle, time);

        if (audioBusyReset != null)
            StopCoroutine(audioBusyReset);
        audioBusyReset = StartCoroutine(AudioBusyReset(time));

    }

    IEnumerator AudioBusyReset(float _time)
    {
        audioBusy = true;
        yield return new WaitForSeconds(_time);
        audioBusy = false;
    }


    void BulletTime()
    {
        currentSpeed = bulletTimeSpeed;
    }

    public void BulletTimeReset()
    {
        currentSpeed = 1;
    }

    public void ResetEffects()
    {
        BulletTimeReset();
        // Sets timeScale at once rather than waiting for the next FixedUpdate to write it.
        Time.timeScale = 1;
    }
}
