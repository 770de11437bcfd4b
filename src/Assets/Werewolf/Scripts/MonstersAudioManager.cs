/*
 * Plays a random clip at a random volume after each random interval from minTime to maxTime,
 * starting after about one second. Each sound gets a fresh audio source that is destroyed after
 * maxTime.
 */
using UnityEngine;
using UnityEngine.Audio;

public class MonstersAudioManager : MonoBehaviour
{
	public AudioClip[] clips;
	public AudioMixerGroup mixer;

	public float minTime;
    public float maxTime;

	public float minVol;
    public float maxVol;

	private float timer;

	private void Awake()
	{
		timer = 1f;
	}

	private void FixedUpdate()
	{
		if(timer > 0)
		{
			timer -= Time.deltaTime;
		}
		else
		{
			PlaySound();		
		}
	}

	private void PlaySound()
	{
        timer = Random.Range(minTime, maxTime);
		int index = Random.Range(0, clips.Length);
		AudioSource a = gameObject.AddComponent<AudioSource>();
		a.outputAudioMixerGroup = mixer;
		a.clip = clips[index];
		a.volume = Random.Range(minVol, maxVol);
		a.Play();
		Destroy(a, maxTime);
    }
}
