/*
 * Shows one arena entry in a menu and loads that arena's scene when its button is pressed. Other
 * code fills the hidden public fields, and Start copies them into the image and text components
 * once, so values assigned after Start never reach the UI.
 */
using UnityEngine;
using UnityEngine.UI;

public class ArenaTile : MonoBehaviour {

    [SerializeField]
    private Image thumbnail;
    [HideInInspector]
    public Sprite thumbnailSprite;
    [SerializeField]
    private Text label;
    [HideInInspector]
    public string labelString;
    [SerializeField]
    private Text description;
    [HideInInspector]
    public string descriptionString;
    [HideInInspector]
    public string arena;

    public GameObject lockedImage;
    [SerializeField]
    private Text pointsToUnlockText;
    [HideInInspector]
    public int pointsToUnlock;

    [SerializeField]
    private Text highScoreText;
    [HideInInspector]
    public int highScore;

    public GameObject highScoreGO;


    void Start () {
        thumbnail.sprite = thumbnailSprite;
        label.text = labelString;
        description.text = descriptionString;

        pointsToUnlockText.text = pointsToUnlock.ToString();
        highScoreText.text = highScore.ToString();
    }
	
    public void Button()
    {
        MainGameManager.instance.LoadScene(arena);
    }

}
