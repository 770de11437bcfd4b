/*
 * Maps touches to up to four players by screen quadrant: player 0 top-left, 1 top-right, 2
 * bottom-left and 3 bottom-right. Update forwards each touch's phase to the owning player as a
 * start, hold or release call. Input is ignored until 0.2 seconds after Start, when the
 * Player-tagged objects are found and assigned by playerIndex. ResetControls can run again later
 * to refresh those references.
 */
using System.Collections;
using UnityEngine;

public class MultiplayerControls : MonoBehaviour
{
    private int screenVerticalCenter;
    private int screenHorizontalCenter;
    private GameObject[] playersGO;

    public Player player0;
    public Player player1;
    public Player player2;
    public Player player3;

    private bool active;

    // Start is called before the first frame update
    void Start()
    {
        // Integer division: a width of 1081 gives 540. Centres are taken only once, so a later
        // resolution change is not picked up.
        screenHorizontalCenter = Screen.width / 2;
        screenVerticalCenter = Screen.height / 2;

        StartCoroutine(SetControls());
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount > 0 && active == true)
		{
            for (int i = 0; i < Input.touchCount; i++)
			{
				// A touch has one phase per frame, so at most one of these calls fires; Canceled
				// matches none of them.
				if (Input.touches[i].phase == TouchPhase.Began)
				{
                    ButtonStart(Input.touches[i].position);
                }
				if (Input.touches[i].phase == TouchPhase.Stationary || Input.touches[i].phase == TouchPhase.Moved)
                {
                    ButtonOn(Input.touches[i].position);
				}
				if (Input.touches[i].phase == TouchPhase.Ended)
				{
                    ButtonUp(Input.touches[i].position);
				}
            }
		}
    }

    void ButtonStart(Vector2 _position)
	{
        // The comparisons are strict, so a touch exactly on a centre line matches no quadrant. A
        // null player lets its quadrant fall through to the later tests, which cannot match it
        // either.
        if (player0 != null && _position.x < screenHorizontalCenter && _position.y > screenVerticalCenter)
        {
            player0.ButtonStart();
        }
        else if (player1 != null && _position.x > screenHorizontalCenter && _position.y > screenVerticalCenter)
        {
            player1.ButtonStart();
        }
        else if (player2 != null && _position.x < screenHorizontalCenter && _position.y < screenVerticalCenter)
        {
            player2.ButtonStart();
        }
        else if (player3 != null && _position.x > screenHorizontalCenter && _position.y < screenVerticalCenter)
        {
            player3.ButtonStart();
        }
    }
    /// <summary>
    /// Runs every frame a touch is held or moving, using its current position, so a finger slid
    /// into another quadrant drives that quadrant's player.
    /// </summary>
    void ButtonOn(Vector2 _position)
	{
        if (player0 != null && _position.x < screenHorizontalCenter && _position.y > screenVerticalCenter)
        {
            player0.ButtonOn();
        }
        else if (player1 != null && _position.x > screenHorizontalCenter && _position.y > screenVerticalCenter)
        {
            player1.ButtonOn();
        }
        else if (player2 != null && _position.x < screenHorizontalCenter && _position.y < screenVerticalCenter)
        {
            player2.ButtonOn();
        }
        else if (player3 != null && _position.x > screenHorizontalCenter && _position.y < screenVerticalCenter)
        {
            player3.ButtonOn();
        }
    }
    /// <summary>
    /// Release is routed by where the finger lifts, which can differ from where it began.
    /// </summary>
    void ButtonUp(Vector2 _position)
	{
        if (player0 != null && _position.x < screenHorizontalCenter && _position.y > screenVerticalCenter)
        {
            player0.ButtonUp();
        }
        else if (player1 != null && _position.x > screenHorizontalCenter && _position.y > screenVerticalCenter)
        {
            player1.ButtonUp();
        }
        else if (player2 != null && _position.x < screenHorizontalCenter && _position.y < screenVerticalCenter)
        {
            player2.ButtonUp();
        }
        else if (player3 != null && _position.x > screenHorizontalCenter && _position.y < screenVerticalCenter)
        {
            player3.ButtonUp();
        }
    }

    IEnumerator SetControls()
	{
		// The delay lets players spawned at scene start exist before the tag search.
		yield return new WaitForSeconds(0.2f);
        active = true;
        ResetControls();
    }

    public void ResetControls()
	{
        // Fields are only overwritten, never cleared, so a player missing from this search keeps
        // its earlier reference; indices outside 0 to 3 are ignored.
        playersGO = GameObject.FindGameObjectsWithTag("Player");
        for (int i = 0; i < playersGO.Length; i++)
        {
            Player player = playersGO[i].GetComponent<Player>();
            if (player.playerIndex == 0)
            {
                player0 = player;
            }
            else if (player.playerIndex == 1)
            {
                player1 = player;
            }
            else if (player.playerIndex == 2)
            {
                player2 = player;
            }
            else if (player.playerIndex == 3)
			{
                player3 = player;
            }
        }
    }
}
