/*
 * Plays one random clip at a time through a temporary AudioSource sent to the mixer group.
 * PlayClip does nothing when there are no clips or while audioOn is set. The coroutine clears
 * audioOn, and the source is destroyed, once the clip's length has passed.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Audio;
public class PlayerSounds : MonoBehaviour
{
    public AudioClip[] clips;
    public AudioMixerGroup mixer;

    bool audioOn;

    public void PlayClip()
    {
        if(clips.Length == 0 || audioOn)
        {
            return;
        }
        int index = Random.Range(0, clips.Length);

        AudioSource audio = gameObject.AddComponent<AudioSource>();
        audio.clip = clips[index];
        audio.outputAudioMixerGroup = mixer;
        audio.Play();

        float time = clips[index].length;
        StartCoroutine(AudioReset(time));
        Destroy(audio, time);
    }

    public IEnumerator AudioReset(float _time)
    {
        audioOn = true;

        yield return new WaitForSeconds(_time);

        audioOn = false;
    }
}
