/*
 * Shows one arena's thumbnail, name and description, which it copies in Start from public fields
 * that must be set before Start runs. Its button loads the arena's scene through the game
 * manager's loading flow.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MultiArenaTile : MonoBehaviour
{
    [SerializeField] private Image thumbnail;
    [HideInInspector] public Sprite thumbnailSprite;
    [SerializeField] private Text label;
    [HideInInspector] public string labelString;
    [SerializeField] private Text description;
    [HideInInspector] public string descriptionString;
    [HideInInspector] public string arena;

    // Start is called before the first frame update
    void Start()
    {
        thumbnail.sprite = thumbnailSprite;
        label.text = labelString;
        description.text = descriptionString;
    }

    public void Button()
	{
        MainGameManager.instance.LoadScene(arena);
    }
}
