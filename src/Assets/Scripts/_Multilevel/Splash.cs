/*
 * Loads the _MainMenu scene asynchronously and plays a sound, each through a public method.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Splash : MonoBehaviour {
    public AudioSource audioSource;

    public void StartGame()
    {
        SceneManager.LoadSceneAsync("_MainMenu");
    }

    public void PlaySound()
    {
        audioSource.Play();
    }
}
