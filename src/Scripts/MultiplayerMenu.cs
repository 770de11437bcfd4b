/*
 * Sets up the multiplayer lobby. Start fills MainGameManager.selectedPlayerPrefabs with the four
 * prefabs for the chosen speed, and adds one arena tile per MainGameData arena, widening the
 * layout for each tile. It gives the first two character icons to the players and puts the other
 * two in a pool. The player buttons swap a player's character with the head of that pool.
 * StartMatch writes both choices into MainGameManager and loads the arena given by the absolute
 * value of drawer.currentLevelIndex.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MultiplayerMenu : MonoBehaviour {

    #region references
    MainGameManager manager;
    MainGameData data;

    public Text arenaName;
    public Image arenaIcon;
    public Button startButton;

    public MainMenuDrawer drawer;
    public GameObject layoutObject;
    public GameObject multiplayerArenaTile;
    #endregion

    #region variables
    // title setup variables
    [Header("Title Setup.")]
    public float tileWidth;
    public float spacesBetweenTiles;

    private MusicManager musicManager;

    public KeyCode[] controlKeyCodes;

    // Main ui stuff
    public CharacterIcon playerOneCharacter;
    public CharacterIcon playerTwoCharacter;
    public List<CharacterIcon> characterIcons;
    public List<CharacterIcon> avialableIcons;

    public Image playerOneSprite;
    public Image playerOneGlowSprite;

    public Image playerTwoSprite;
    public Image playerTwoGlowSprite;

    /// <summary>
    /// The index is the character's slot in selectedPlayerPrefabs. MultiplayerManager also uses it
    /// to pick from playerIcons and playerWinIcons.
    /// </summary>
    [System.Serializable]
    public class CharacterIcon
    {
        public int index;
        public Sprite sprite;
        public Sprite glowSprite;
    }

    #endregion

    void Awake ()
    {
        manager = MainGameManager.instance;
        data = MainGameData.instance;
    }

    // Use this for initialization
    void Start()
    {
        // setup the colors and speeds
        musicManager = MusicManager.instance;
        manager.selectedPlayerPrefabs.Clear();
        // The prefabs are grouped in blocks of four per speed. For example, speedSelected 2 picks
        // playerPrefabs 8 to 11.
        for (int i = 0; i < 4; ++i)
            manager.selectedPlayerPrefabs.Add(manager.playerPrefabs[i + manager.speedSelected * 4]);

        manager.currentGameType = MainGameManager.GameType.Multiplayer;
        manager.RemoveAllPlayers();
        musicManager.PlayMusic(MusicManager.MusicType.menu);
        manager.RandomiseBlendColor(true);

        manager.CursorEnabler(true);


        // load the arena menus
        for (int i = 0; i < data.arenas.Count; i++)
        {
            // add more space to title layout
            layoutObject.GetComponent<RectTransform>().sizeDelta += new Vector2(tileWidth + spacesBetweenTiles, 0);

            // create a tile
            GameObject temp = Instantiate(multiplayerArenaTile, layoutObject.transform);

            MultiArenaTile arenaTile = temp.GetComponent<MultiArenaTile>();

            // setup tile
            arenaTile.labelString = data.arenas[i].label;
            arenaTile.descriptionString = data.arenas[i].description;
            arenaTile.thumbnailSprite = data.arenas[i].thumbnail;
            arenaTile.arena = data.arenas[i].sceneName;
        }

        // This needs at least four characterIcons. Icons 0 and 1 start assigned, and 2 and 3 make
        // up the pool.
        playerOneCharacter = characterIcons[0];
        playerTwoCharacter = characterIcons[1];

        avialableIcons.Add(characterIcons[2]);
        avialableIcons.Add(characterIcons[3]);
    }

    public void PlayerOneBtn()
    {
        // old
        avialableIcons.Add(playerOneCharacter);
        // The current character goes to the back of the pool and the front one is taken. For
        // example, pool [2,3] with player one on 0 becomes pool [3,0] with player one on 2. The
        // two players never share a character.
        playerOneCharacter = avialableIcons[0];
        avialableIcons.RemoveAt(0);
        playerOneSprite.sprite = playerOneCharacter.sprite;
        playerOneGlowSprite.sprite = playerOneCharacter.glowSprite;
    }

    public void PlayerTwoBtn()
    {
        // old
        avialableIcons.Add(playerTwoCharacter);
        playerTwoCharacter = avialableIcons[0];
        avialableIcons.RemoveAt(0);
        playerTwoSprite.sprite = playerTwoCharacter.sprite;
        playerTwoGlowSprite.sprite = playerTwoCharacter.glowSprite;
    }

    public void BackToMain()
    {
        // Back to main menu
        manager.LoadScene("_MainMenu");
    }

    public void StartMatch()
    {
        // Setup player types
        manager.playerOne = manager.selectedPlayerPrefabs[playerOneCharacter.index];
        // The index is written onto the prefab itself, so every copy the arena instantiates from
        // it carries it.
        manager.playerOne.GetComponent<Player>().m_playerIndex = 1;
        manager.playerTwo = manager.selectedPlayerPrefabs[playerTwoCharacter.index];
        manager.playerTwo.GetComponent<Player>().m_playerIndex = 2;

        // Lets Get Ready To Dooooo Battle!
        manager.LoadScene(data.arenas[Mathf.Abs((int)drawer.currentLevelIndex)].sceneName);

        // set character indexes for game scene UI
        manager.playerOneCharacter = playerOneCharacter.index;
        manager.playerTwoCharacter = playerTwoCharacter.index;
    }

    public void PlaySound(bool _yesNo)
    {
        if(_yesNo) {
            musicManager.PlaySFX(MusicManager.SoundType.uiYes);
        } else {
            musicManager.PlaySFX(MusicManager.SoundType.uiNo);
        }
    }

}
