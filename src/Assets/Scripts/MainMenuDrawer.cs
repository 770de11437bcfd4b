/*
 * Drives a horizontally scrolling row of level tiles: while the pointer is up, the layout eases
 * toward a target position each frame, and while it is dragged, only its x is recorded. Releasing
 * snaps to the nearest tile, and the arrow buttons step one tile within bounds. The tile index is
 * kept at zero or below, one step per tile, and in campaign mode it gates the start button on
 * whether that level is unlocked.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MainMenuDrawer : MonoBehaviour
{
    public bool pointerDown;
    public RectTransform layout;
    public Vector2 desiredPosition;
    public float xPosition;
    public float tileWidth;
    public float tilePadding;
    public int levelIndex;
    public float currentLevelIndex;
    [SerializeField] private int numberOfTiles;
    public Button startButton;

	private void Start()
	{
        desiredPosition = layout.localPosition;
        // Negated because later levels sit further left, so level 2 starts at index -2.
        currentLevelIndex = levelIndex * -1;
        SetDesiredPos(currentLevelIndex);
        StartCoroutine(SetNumberOfTiles());
    }

    IEnumerator SetNumberOfTiles()
	{
        // Counting waits for the end of the frame, so tiles added during this frame's Start calls
        // are included.
        yield return new WaitForEndOfFrame();
        numberOfTiles = layout.transform.childCount;
    }

	private void Update()
	{
		if (pointerDown == false)
		{
            // Each frame closes a tenth of the remaining gap, so the easing speed depends on frame
            // rate.
            layout.localPosition = Vector2.Lerp(layout.localPosition, desiredPosition, 0.1f);
        }
		else
		{
            xPosition = layout.localPosition.x;
        }
	}

	public void PointerDown()
	{
        pointerDown = true;
    }

    public void PointerUp()
    {
        pointerDown = false;
        // With tileWidth 200 and x -350: (-350 - 100) / 200 = -2.25, which rounds to -2, plus 1
        // gives -1. LevelChangeBtn(0) then refreshes the start button without moving.
        currentLevelIndex = Mathf.Round((xPosition - tileWidth / 2) / tileWidth) + 1;
        SetDesiredPos(currentLevelIndex);
        LevelChangeBtn(0);
    }

    public void LevelChangeBtn(int _dir)
	{
        int offset;
		if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
		{
            offset = 2;
        }
        else
		{
            offset = 1;
        }

        // The index stays between -(numberOfTiles - offset) and 0; 5 tiles in campaign give -3 to
        // 0.
        if ((_dir == -1 && currentLevelIndex > -(numberOfTiles - offset)) || (_dir == 1 && currentLevelIndex < 0))
        {
            currentLevelIndex += _dir;
            SetDesiredPos(currentLevelIndex);
        }

		if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
		{
			if (MainGameData.instance.levels[Mathf.Abs((int)currentLevelIndex)].unlocked)
			{
				startButton.interactable = true;
			}
			else
			{
				startButton.interactable = false;
			}
		}
	}

    void SetDesiredPos(float _pos)
	{
        // With width 200 and padding 20: -110 - 10 = -120, plus 220 * pos; pos -1 gives -340.
        desiredPosition = new Vector2((((tileWidth + tilePadding) * -0.5f) + (tilePadding * -0.5f)) + ((tileWidth + tilePadding) * _pos), 0);
    }


}
