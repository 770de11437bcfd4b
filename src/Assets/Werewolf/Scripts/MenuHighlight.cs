/*
 * On wake, builds its own non-autoplaying audio source routed to the mixer group; PlaySound plays
 * the clip at a random pitch from 0.9 to 1.1.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MenuHighlight : MonoBehaviour
{
    AudioSource audioSource;
    public AudioMixerGroup mixer;
    public AudioClip clip;

	private void Awake()
	{
        audioSource = gameObject.AddComponent<AudioSource>();
        audioSource.playOnAwake = false;
        audioSource.outputAudioMixerGroup = mixer;
        audioSource.clip = clip;
    }

	public void PlaySound()
	{
        audioSource.pitch = Random.Range(0.9f, 1.1f);
        audioSource.Play();
	}
}
