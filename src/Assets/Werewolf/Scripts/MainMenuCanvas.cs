/*
 * Handles menu buttons: triggers the background animation, loads scenes through the game manager,
 * sends players to the tutorial until a Tutorial pref exists, and clears prefs and level progress
 * before quitting.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainMenuCanvas : MonoBehaviour
{
	public Animator backgroundAnim;
	public MainMenu mainMenu;

	private string sceneName;

	public void Background()
	{
		backgroundAnim.SetTrigger("On");
	}

	public void LoadScene(string _sceneName)
	{
		MainGameManager.instance.LoadScene(_sceneName);
	}

	public void StartGame()
	{
		if (PlayerPrefs.HasKey("Tutorial"))
		{
			MainGameManager.instance.LoadScene("_SingleplayerMenu");
		}
		else
		{
			MainGameManager.instance.LoadScene("_Tutorial");
		}
	}

	public void ResetPrefs()
	{
		PlayerPrefs.DeleteAll();
		MainGameData.instance.ResetLevelSettings();
		Application.Quit();
	}
}
