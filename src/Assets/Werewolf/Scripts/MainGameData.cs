/*
 * A persistent singleton holding the level and arena asset lists and the menu colours. On wake it
 * stamps each asset with its list position, which MainGameManager uses to index back into the
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

public class MainGameData : MonoBehaviour
{
    public static MainGameData instance;

    public List<SingleplayerLevel> levels = new List<SingleplayerLevel>();
    public List<MultiplayerLevel> arenas = new List<MultiplayerLevel>();
    
    public Color[] menuColors;

    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        // A later copy destroys itself, so the first instance stays.
        if (instance)
        {
            Destroy(gameObject);
        }
        else
        {
            instance = this;
        }

        for (int i = 0; i < levels.Count; i++)
		{           
            levels[i].index = i;
		}

        for (int i = 0; i < arenas.Count; i++)
		{
            arenas[i].index = i;
		}
    }

    public void ResetLevelSettings()
	{
        for (int i = 0; i < levels.Count; i++)
		{
            // Level 0 stays unlocked, so a reset game remains playable.
            if (i != 0)
			{
                levels[i].unlocked = false;
            }
            levels[i].highScore = 0;
		}
    }
}
