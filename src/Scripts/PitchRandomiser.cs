/*
 * Once on Awake, shifts the AudioSource pitch by a random amount within variationPercentage
 * percent. For example, 10 on pitch 1 gives 0.9 to 1.1.
 */
using UnityEngine;

public class PitchRandomiser : MonoBehaviour {

    [Range(0, 100)]
    public float variationPercentage;

    void Awake () {
        AudioSource audio = GetComponent<AudioSource>();
        audio.pitch += audio.pitch * (Random.Range(-variationPercentage, variationPercentage) * 0.01f);
    }
}
