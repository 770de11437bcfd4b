/*
 * A persistent singleton that carries state across scenes: game type, chosen players, speed and
 * bullet-time settings, cursor textures and the scene queued for loading. Scene changes go through
 * LoadScene, which saves progress, records the target and opens the loading scene that later loads
 * it. Unlock flags and high scores live on MainGameData's level assets and are mirrored to
 * PlayerPrefs under per-index keys by SavePrefs and LoadPrefs. Start reads MainGameData.instance,
 * so that object must already exist when this one starts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MainGameManager : MonoBehaviour
{
	public static MainGameManager instance;
	public enum GameType { Campain, Multiplayer, Tutorial }
	public GameType currentGameType;
	public GameObject[] playerPrefabs;

	public List<GameObject> selectedPlayerPrefabs = new List<GameObject>();
	public List<GameObject> players = new List<GameObject>();
	public List<int> activePlayers = new List<int>();
	public GameObject playerOne;
	public GameObject playerTwo;

	public int speedSelected = 1;
	public bool bulletTimeEffect = true;

	public Texture2D defaultCursor;
	public Texture2D emptyCursor;
	public CursorMode cursorMode = CursorMode.Auto;
	public Vector2 hotSpot = Vector2.zero;

	public string sceneToLoad;
	public bool playersReadyMP;

	public int currentLevelIndex;

	public KeyCode[] playerKeyCode = new KeyCode[4];
	public string[] playerButtonNames = new string[4];

	public int playerOneCharacter;
	public int playerTwoCharacter;

	private void Awake()
	{
		DontDestroyOnLoad(gameObject);
		// A later copy destroys itself, so the static instance keeps the first copy and its state.
		if (instance)
		{
			Destroy(gameObject);
		}
		else
		{
			instance = this;
		}
	}

	// Start is called before the first frame update
	void Start()
	{
		// Restores unlocks and scores first, then the optional settings; a missing key leaves the
		// field default (speed 1, bullet time on).
		LoadPrefs();
		if (PlayerPrefs.HasKey("Speed"))
		{
			speedSelected = PlayerPrefs.GetInt("Speed");
		}
		if (PlayerPrefs.HasKey("BulletTime"))
		{
			int val = PlayerPrefs.GetInt("BulletTime");
			// Stored as an int: 1 means on, and any other value means off.
			if(val == 1)
			{
				bulletTimeEffect = true;
			}
			else
			{
				bulletTimeEffect = false;
			}
		}
	}

	public void AddRemovePlayer(bool _add, int _playerIndex)
	{
		if (_add)
		{
			// The prefab is taken from selectedPlayerPrefabs by index, so that list needs an entry
			// at _playerIndex.
			players.Add(selectedPlayerPrefabs[_playerIndex]);
			activePlayers.Add(_playerIndex);
		}
		else
		{
			// Prefabs are matched on their Player.playerIndex and indices on their raw value;
			// RemoveAll also drops any duplicates.
			players.RemoveAll(p => p.GetComponent<Player>().playerIndex == _playerIndex);
			activePlayers.RemoveAll(p => p == _playerIndex);
		}

		// Readiness is updated only in the multiplayer menu scene, where two or more players count
		// as ready.
		if (SceneManager.GetActiveScene().name == "_MultiplayerMenu")
		{
			if (players.Count >= 2)
			{
				playersReadyMP = true;
			}
			else
			{
				playersReadyMP = false;
			}
		}
	}

	public void RemoveAllPlayers()
	{
		players.Clear();
		activePlayers.Clear();
	}

	public void RandomiseBlendColor(bool _menu)
	{
		if(_menu)
		{
			int col = Random.Range(0, MainGameData.instance.menuColors.Length);
			// Every branch tints the same material asset loaded from Resources, so everything that
			// uses it changes colour.
			Material mat = (Material)Resources.Load("BlendMaterial");
			mat.SetColor("_TintColor", MainGameData.instance.menuColors[col]);
		}
		else if (currentGameType == GameType.Campain)
		{
			// Finds the level whose sceneName matches the active scene, takes the index that
			// MainGameData stamped on it, and caches that index.
			currentLevelIndex = MainGameData.instance.levels.Find(x => x.sceneName.Equals(SceneManager.GetActiveScene().name)).index;
			int col = Random.Range(0, MainGameData.instance.levels[currentLevelIndex].colors.Length);
			Material mat = (Material)Resources.Load("BlendMaterial");
			mat.SetColor("_TintColor", MainGameData.instance.levels[currentLevelIndex].colors[col]);
		}
		else if (currentGameType == GameType.Multiplayer)
		{
			currentLevelIndex = MainGameData.instance.arenas.Find(x => x.sceneName.Equals(SceneManager.GetActiveScene().name)).index;
			int col = Random.Range(0, MainGameData.instance.arenas[currentLevelIndex].colors.Length);
			Material mat = (Material)Resources.Load("BlendMaterial");
			mat.SetColor("_TintColor", MainGameData.instance.arenas[currentLevelIndex].colors[col]);
		}
    }

	public void LoadScene(string _sceneName)
	{
		SavePrefs();
		// The loading scene reads sceneToLoad after its delay, so it must be set before the
		// switch.
		sceneToLoad = _sceneName;
		SceneManager.LoadScene("__Loading");
	}

	public void Speed(int _speed)
	{
		speedSelected = _speed;
	}

	public int GetCurrentLevelIndex()
	{
		// Same lookup as the campaign tint, but the result is not cached.
		return MainGameData.instance.levels.Find(x => x.sceneName.Equals(SceneManager.GetActiveScene().name)).index;
	}

	public void CursorEnabler(bool _on)
	{
		if(_on)
		{
            Cursor.SetCursor(defaultCursor, hotSpot, cursorMode);
        }
		else
		{
            Cursor.SetCursor(emptyCursor, hotSpot, cursorMode);
        }
	}

	public void LoadPrefs()
	{
		// The Played key, written by SavePrefs, shows that saved values exist; otherwise defaults
		// apply, with only level 0 unlocked.
		if (PlayerPrefs.HasKey("Played"))
		{
			for (int i = 0; i < MainGameData.instance.levels.Count; i++)
			{
				// A missing key reads as 0, so that level loads as locked with a score of 0.
				if (PlayerPrefs.GetInt("Unlocked" + i) == 1)
				{
					MainGameData.instance.levels[i].unlocked = true;
				}
				else
				{
					MainGameData.instance.levels[i].unlocked = false;
				}
				MainGameData.instance.levels[i].highScore = PlayerPrefs.GetInt("HighScore" + i);
			}
		}
		else
		{
			for (int i = 0; i < MainGameData.instance.levels.Count; i++)
			{
				MainGameData.instance.levels[i].highScore = 0;
				if (i == 0)
				{
					MainGameData.instance.levels[i].unlocked = true;
				}
				else
                {
					MainGameData.instance.levels[i].unlocked = false;
				}
			}

		}
	}

	public void SavePrefs()
	{
		PlayerPrefs.SetString("Played", "YES");
		// Keys come from the list position, so level 3 writes Unlocked3 and HighScore3; reordering
		// the list remaps saved data.
		for (int i = 0; i < MainGameData.instance.levels.Count; i++)
		{
			if (MainGameData.instance.levels[i].unlocked)
			{
				PlayerPrefs.SetInt("Unlocked" + i, 1);
			}
			else
			{
				PlayerPrefs.SetInt("Unlocked" + i, 0);
			}
			PlayerPrefs.SetInt("HighScore" + i, MainGameData.instance.levels[i].highScore);
		}
	}

	public void ResetSoundsAndEffects()
	{
		if(currentGameType == GameType.Campain)
		{
			// Popup effects are reset only in campaign mode.
			AudioPopups.instance.ResetEffects();
		}

		// Lasers and force fields are silenced by volume, not stopped; the laser's source is
		// searched among its children, including inactive ones.
		LineOfDeath[] lineOfDeathArray = FindObjectsOfType<LineOfDeath>();
		for (int i = 0; i < lineOfDeathArray.Length; i++)
		{
            lineOfDeathArray[i].GetComponentInChildren<AudioSource>(true).volume = 0f;
        }
		ForceField[] forceFieldArray = FindObjectsOfType<ForceField>();
        for (int i = 0; i < forceFieldArray.Length; i++)
        {
            forceFieldArray[i].GetComponent<AudioSource>().volume = 0f;
        }
    }
}
