/*
 * Exercises the menus: one manager of each kind across scene loads, the options and their storage
 * in prefs, saved progress and its reset, the campaign level drawer, the two-player character
 * picker and the music manager. Stored values are checked across a second Game.Boot, a new run on
 * the same prefs file, so they can be told apart from values held only in memory. Buttons are
 * driven with "click object method argument" lines, and scene changes are awaited with 3.1 s
 * waits, like Open's.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests : GameTest
{
    [Fact]
    public void BootKeepsOneOfEachManagerAcrossScenes()
    {
        ToMainMenu();
        Open("_MultiplayerMenu");
        Open("_MainMenu");
        // After two scene loads each manager exists once, so the boot-time managers are not
        // duplicated by the scenes.
        Assert.Single(Object.FindObjectsOfType<MainGameManager>());
        Assert.Single(Object.FindObjectsOfType<MainGameData>());
        Assert.Single(Object.FindObjectsOfType<MusicManager>());
        Assert.Equal(2, MainGameData.instance.levels[2].index);
    }

    [Fact]
    public void MainMenuStartsMusicColourCursorAndVolumes()
    {
        // A music volume saved before the menu loads is applied to the mixer; SFX has no saved
        // value and stays unset.
        PlayerPrefs.SetFloat("MusicVolume", -12);
        ToMainMenu();
        Color tint = ((Material)Resources.Load("BlendMaterial")).GetColor("_TintColor");
        Assert.Contains(tint, MainGameData.instance.menuColors);
        Assert.True(Scenes.mixer.GetFloat("MusicVolume", out float music) && music == -12);
        Assert.False(Scenes.mixer.GetFloat("SFXVolume", out _));
        Assert.Contains("Cursor: DefaultCursor", Run("show"));

        // PlaySound with true plays Yes, then the highlight sound follows.
        Assert.Contains("Sounds: Yes", Run("click MainMenu PlaySound true", "click MenuHighlight PlaySound", "show"));
        Assert.Contains("Highlight", Run("show"));
        Run("click MainMenuCanvas Background", "click MainMenuBackground BounceLogo");
        Assert.True(Find<Animator>("MainMenuBackground").GetBool("On"));
        Assert.True(Find<Animator>("MainMenuBackground/Logo").GetBool("Bounce"));
        Run("click MainMenu QuitGameBtn");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void StartGameGoesThroughLoadingToTheCampaignMenu()
    {
        // Tutorial at 1 sends StartGame to the campaign menu instead of the tutorial.
        PlayerPrefs.SetInt("Tutorial", 1);
        ToMainMenu();
        // The loading scene comes first, with a hint image and the empty cursor, and the Played
        // pref is written; the switch comes between 2.5 and 3 s later.
        Run("click MainMenuCanvas StartGame", "wait 0.1");
        Assert.Equal("__Loading", Scene);
        Assert.NotNull(Find<Hint>("Hint").hintImage.sprite);
        Assert.Contains("Cursor: EmptyCursor", Run("show"));
        Assert.Equal("YES", PlayerPrefs.GetString("Played"));
        Run("wait 2.5");
        Assert.Equal("__Loading", Scene);
        Run("wait 0.5");
        Assert.Equal("_SingleplayerMenu", Scene);

        Run("click SinglePlayerMenu LoadScene _MultiplayerMenu", "wait 3.1");
        Assert.Equal("_MultiplayerMenu", Scene);
    }

    [Fact]
    public void OptionsAreSetKeptAndRestored()
    {
        ToMainMenu();
        // Picking speed 2 turns its toggle on and makes it non-interactable while the others stay
        // clickable, so the chosen speed cannot be unticked.
        Run("click Options/Speed02 Speed02 true", "click Options/MusicSlider ChangeMusicVolume -20",
            "click Options/SFXSlider ChangeSFXVolume -5", "click Options/BulletTime BulletTime false");
        Toggle[] speeds = Find<Options>("Options").speedToggles;
        Assert.Equal(new[] { false, false, true }, speeds.Select(t => t.isOn));
        Assert.Equal(new[] { true, true, false }, speeds.Select(t => t.interactable));
        Assert.Equal(2, MainGameManager.instance.speedSelected);
        Assert.False(MainGameManager.instance.bulletTimeEffect);
        Assert.True(Scenes.mixer.GetFloat("SFXVolume", out float sfx) && sfx == -5);

        // Speed and bullet time are read back by the boot itself, while the slider values are
        // restored once the main menu loads.
        Game.Boot();
        Game.Wait(0.1f);
        Assert.Equal(2, MainGameManager.instance.speedSelected);
        Assert.False(MainGameManager.instance.bulletTimeEffect);
        ToMainMenu();
        Options options = Find<Options>("Options");
        Assert.Equal(-20, options.musicSlider.value);
        Assert.True(Scenes.mixer.GetFloat("MusicVolume", out float music) && music == -20);
        Assert.False(MainGameManager.instance.bulletTimeEffect);
        // the restored choices are shown: the speed's toggle on and locked, bullet time off
        Assert.Equal(new[] { false, false, true }, options.speedToggles.Select(t => t.isOn));
        Assert.Equal(new[] { true, true, false }, options.speedToggles.Select(t => t.interactable));
        Assert.False(options.bulletTimeToggle.isOn);
    }

    [Theory]
    [InlineData("MainMenuCanvas")]
    [InlineData("MainMenu")]
    public void ProgressIsKeptBetweenRunsAndReset(string resetter)
    {
        ToMainMenu();
        MainGameData.instance.levels[1].unlocked = true;
        MainGameData.instance.levels[0].highScore = 12;
        // The scene change comes before the reboot, which then finds the unlock and the high
        // score.
        Open("_MultiplayerMenu");

        Game.Boot();
        Game.Wait(0.1f);
        Assert.True(MainGameData.instance.levels[1].unlocked);
        Assert.Equal(12, MainGameData.instance.levels[0].highScore);

        ToMainMenu();
        // Either object's ResetPrefs clears the prefs and asks to quit; after a reboot only the
        // first level is unlocked, with a high score of 0.
        Run("click " + resetter + " ResetPrefs");
        Assert.True(Engine.quitRequested);
        Assert.False(PlayerPrefs.HasKey("Played"));
        Game.Boot();
        Game.Wait(0.1f);
        Assert.Equal(new[] { true, false, false }, MainGameData.instance.levels.Select(l => l.unlocked));
        Assert.Equal(0, MainGameData.instance.levels[0].highScore);
    }

    [Fact]
    public void CampaignMenuShowsTilesAndStartsUnlockedLevels()
    {
        PlayerPrefs.SetInt("Tutorial", 1);
        ToMainMenu();
        MainGameData.instance.levels[0].highScore = 10;
        Open("_SingleplayerMenu");
        ArenaTile[] tiles = Object.FindObjectsOfType<ArenaTile>();
        Assert.Equal(new[] { "Graveyard", "Crypt", "Coming soon" }, tiles.Select(t => t.labelString));
        // the unlock rule: a level opens when the one before it has a high score of its points
        Assert.Equal(new[] { false, false, true }, tiles.Select(t => t.lockedImage.activeSelf));
        // Only the level with a high score shows it.
        Assert.Equal(new[] { true, false, false }, tiles.Select(t => t.highScoreGO.activeSelf));
        Assert.Contains("HighScoreText: 10", Run("show"));

        MainMenuDrawer drawer = Find<MainMenuDrawer>("Drawer");
        // +1 from index 0 and a second -1 at -1 change nothing, so the index stays between 0 and
        // -1 with these tiles.
        Run("click Drawer LevelChangeBtn 1");
        Assert.Equal(0, drawer.currentLevelIndex);
        Run("click Drawer LevelChangeBtn -1", "click Drawer LevelChangeBtn -1");
        Assert.Equal(-1, drawer.currentLevelIndex);
        Assert.True(drawer.startButton.interactable);
        MainGameData.instance.levels[1].unlocked = false;
        // Stepping again re-reads the level's unlock flag, so locking level 1 disables Start.
        Run("click Drawer LevelChangeBtn -1");
        Assert.False(drawer.startButton.interactable);

        Run("click Drawer LevelChangeBtn 1", "click Drawer LevelChangeBtn 1", "click Drawer PointerDown", "wait 0.1");
        // Dragging the layout to x = -660 and releasing snaps to index -1, and -260 snaps back to
        // 0.
        drawer.layout.localPosition = new Vector3(-660, 0, 0);
        Run("wait 0.1", "click Drawer PointerUp");
        Assert.Equal(-1, drawer.currentLevelIndex);
        Assert.False(drawer.startButton.interactable);
        Assert.Equal("StartButton is disabled", Run("click StartButton StartLevel"));

        Run("click Drawer PointerDown", "wait 0.1");
        drawer.layout.localPosition = new Vector3(-260, 0, 0);
        Run("wait 0.1", "click Drawer PointerUp");
        Assert.Equal(0, drawer.currentLevelIndex);
        Assert.True(drawer.startButton.interactable);

        Run("click SinglePlayerMenu StartLevel", "wait 3.1");
        Assert.Equal("Level01", Scene);
        Open("_SingleplayerMenu");
        // A tile's own button sets the scene to load; the second tile picks Level02.
        Object.FindObjectsOfType<ArenaTile>()[1].Button();
        Assert.Equal("Level02", MainGameManager.instance.sceneToLoad);
    }

    [Fact]
    public void TwoPlayerMenuPicksCharactersAndStartsTheArena()
    {
        PlayerPrefs.SetInt("Speed", 2);
        ToMainMenu();
        Open("_MultiplayerMenu");
        MainGameManager manager = MainGameManager.instance;
        // With Speed at 2 the menu offers the prefabs from index 8 on.
        Assert.Equal(Scenes.players.Skip(8), manager.selectedPlayerPrefabs);
        Assert.Equal(new[] { "Rooftops", "Sewers" }, Object.FindObjectsOfType<MultiArenaTile>().Select(t => t.labelString));

        MultiplayerMenu menu = Find<MultiplayerMenu>("MultiplayerMenu");
        // Alternating five picks between the players never lets both hold the same character.
        for (int i = 0; i < 5; i++)
        {
            Run(i % 2 == 0 ? "click MultiplayerMenu PlayerOneBtn" : "click MultiplayerMenu PlayerTwoBtn");
            Assert.NotEqual(menu.playerOneCharacter.index, menu.playerTwoCharacter.index);
        }
        Assert.Equal(Scenes.Characters[menu.playerOneCharacter.index], menu.playerOneSprite.sprite.name);

        // playersReadyMP needs both icons active; deactivating one clears it.
        Run("click PlayerIcon1 SetPlayerActive");
        Assert.False(manager.playersReadyMP);
        Run("click PlayerIcon2 SetPlayerActive");
        Assert.True(manager.playersReadyMP);
        Run("click PlayerIcon1 SetPlayerInactive");
        Assert.False(manager.playersReadyMP);

        // One step of -1 picks Arena02; StartMatch stores the chosen prefabs and sets player
        // indices 1 and 2.
        Run("click Drawer LevelChangeBtn -1", "click MultiplayerMenu StartMatch");
        Assert.Equal(manager.selectedPlayerPrefabs[menu.playerOneCharacter.index], manager.playerOne);
        Assert.Equal(1, manager.playerOne.GetComponent<Player>().m_playerIndex);
        Assert.Equal(2, manager.playerTwo.GetComponent<Player>().m_playerIndex);
        Assert.Equal(menu.playerTwoCharacter.index, manager.playerTwoCharacter);
        Assert.Equal("Arena02", manager.sceneToLoad);
        Run("click MultiplayerMenu BackToMain", "wait 3.1");
        Assert.Equal("_MainMenu", Scene);
    }

    [Fact]
    public void MusicPlaysAgainAfterAClipAndSwitchesKind()
    {
        ToMainMenu();
        AudioSource music = MusicManager.instance.GetComponent<AudioSource>();
        AudioClip first = music.clip;
        Assert.Contains(first, MusicManager.instance.menuClips);
        Run("wait 10");
        // PlayMusic with the kind already playing does not restart the clip: it still stops at the
        // first clip's length, 10 s plus length minus 10.
        MusicManager.instance.PlayMusic(MusicManager.MusicType.menu);
        Assert.True(music.isPlaying);
        Run("wait " + (first.length - 10));
        Assert.False(music.isPlaying);
        // A new menu clip starts within 2.1 s of the last one ending.
        Run("wait 2.1");
        Assert.True(music.isPlaying);
        Assert.Contains(music.clip, MusicManager.instance.menuClips);

        MusicManager.instance.PlayMusic(MusicManager.MusicType.arena);
        Assert.Contains(music.clip, MusicManager.instance.arenaClips);
        MusicManager.instance.StopMusic();
        Assert.False(music.isPlaying);

        // Each SoundType is played once, and show lists them in enum order.
        foreach (MusicManager.SoundType kind in Enum.GetValues<MusicManager.SoundType>())
            MusicManager.instance.PlaySFX(kind);
        Assert.Contains("Sounds: Yes, No, Highlight, Jingle Win, Jingle Lost", Run("show"));
    }
}
