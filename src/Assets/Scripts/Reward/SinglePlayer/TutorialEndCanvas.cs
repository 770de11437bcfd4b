/*
 * Button handler that returns from the tutorial to the campaign level map.
 */
using UnityEngine;

public class TutorialEndCanvas : MonoBehaviour
{
    public void BackToMain()
    {
        MainGameManager.instance.LoadScene("_SingleplayerMenu");
    }
}
