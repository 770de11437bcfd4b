/*
 * When the loading scene starts, hides the cursor and saves level progress, then waits three
 * seconds and loads whatever scene name MainGameManager queued in sceneToLoad.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Loading : MonoBehaviour
{
	// Start is called before the first frame update
	void Start()
	{
        StartCoroutine(Load());
        MainGameManager.instance.CursorEnabler(false);
		MainGameManager.instance.SavePrefs();
	}

	System.Collections.IEnumerator Load()
	{
        yield return new WaitForSeconds(3);
        SceneManager.LoadSceneAsync(MainGameManager.instance.sceneToLoad);
	}
}
