/*
 * Registers a builder for each scene name and builds the boot scene, which makes the data and
 * prefabs that live for the whole game. Also builds the main menu with its options, the loading
 * screen and the two level-select menus. Boot must run before any other builder, because they read
 * the static prefab fields that MakePrefabs fills under the holder created here. One mixer made in
 * Boot is handed to both the main menu and the options, and the level and arena descriptions are
 * scriptable objects kept on MainGameData.
 */
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.UI;
using static Build;

// The first scene, the menus and the loading screen, with the data and prefabs that live for the whole game.
public static partial class Scenes
{
    public static Transform prefabs;
    public static AudioMixer mixer;

    // The scenes in build order, as the build settings list them.
    public static void Register()
    {
        Engine.AddScene("_Boot", Boot);
        Engine.AddScene("_MainMenu", MainMenuScene);
        Engine.AddScene("__Loading", LoadingScene);
        Engine.AddScene("_Tutorial", TutorialScene);
        Engine.AddScene("_SingleplayerMenu", SingleplayerMenuScene);
        Engine.AddScene("_MultiplayerMenu", MultiplayerMenuScene);
        // The campaign number picks the monster set (Level01 passes 0, Level02 passes 1); the
        // arena number picks the spawn height.
        Engine.AddScene("Level01", () => LevelScene(0));
        Engine.AddScene("Level02", () => LevelScene(1));
        Engine.AddScene("Arena01", () => ArenaScene(0));
        Engine.AddScene("Arena02", () => ArenaScene(1));
    }

    static void Boot()
    {
        mixer = new AudioMixer { name = "Mixer" };
        Resources.Add("BlendMaterial", new Material { name = "BlendMaterial" });

        GameObject holder = Obj("Prefabs");
        // An inactive holder keeps every prefab under it inactive, and DontDestroyOnLoad keeps the
        // holder across scene loads.
        holder.SetActive(false);
        Object.DontDestroyOnLoad(holder);
        // This must be set before MakePrefabs, since every prefab is parented to this transform.
        prefabs = holder.transform;
        MakePrefabs();

        MainGameManager manager = Obj("MainGameManager").Add<MainGameManager>();
        // players is filled by MakePrefabs just above, so this line must stay after that call.
        manager.playerPrefabs = players;
        manager.defaultCursor = new Texture2D(32, 32) { name = "DefaultCursor" };
        manager.emptyCursor = new Texture2D(32, 32) { name = "EmptyCursor" };

        MainGameData data = Obj("MainGameData").Add<MainGameData>();
        // The arguments are label, scene, score to unlock, maximum monsters, then the initial,
        // reduction and minimum spawn times. Graveyard unlocks at 0 points and Crypt at 3.
        data.levels.Add(Level("Graveyard", "Level01", 0, 4, 6f, 0.5f, 3f));
        data.levels.Add(Level("Crypt", "Level02", 3, 6, 5f, 0.5f, 2f));
        data.levels.Add(Level("Coming soon", "Level03", 9999, 8, 4f, 0.5f, 2f));
        data.arenas.Add(Arena("Rooftops", "Arena01"));
        data.arenas.Add(Arena("Sewers", "Arena02"));
        data.menuColors = new[] { Rgb(0.9f, 0.4f, 0.2f), Rgb(0.3f, 0.6f, 0.9f), Rgb(0.5f, 0.9f, 0.4f) };

        MusicManager music = Obj("MusicManager").Add<MusicManager>();
        // Clip lengths are in seconds, so the two menu themes last 60 and 45 s.
        music.menuClips = new[] { Clip("Menu Theme", 60), Clip("Menu Groove", 45) };
        music.arenaClips = new[] { Clip("Arena Theme", 90), Clip("Arena Drums", 75) };
        music.timeBetweenClips = 2;
        music.yesClip = Clip("Yes", 0.3f);
        music.noClip = Clip("No", 0.3f);
        music.highlightClip = Clip("Highlight", 0.2f);
        music.jingleWin = Clip("Jingle Win", 3);
        music.jingleLost = Clip("Jingle Lost", 3);

        GameObject splash = Obj("Splash");
        AudioSource splashSound = splash.Add<AudioSource>();
        // The splash sound is set up by hand, with the same result as Source: no play on awake and
        // the clip attached.
        splashSound.playOnAwake = false;
        splashSound.clip = Clip("Splash", 2);
        splash.Add<Splash>().audioSource = splashSound;
    }

    static SingleplayerLevel Level(string label, string scene, int scoreToUnlock, int max, float initial, float reduction, float min)
    {
        // Scriptable objects are made with CreateInstance rather than a constructor.
        SingleplayerLevel l = ScriptableObject.CreateInstance<SingleplayerLevel>();
        l.label = label;
        l.sceneName = scene;
        // The description is built from the label, for example "Crypt: stomp the monsters before
        // they get you."
        l.description = label + ": stomp the monsters before they get you.";
        l.thumbnail = Sprite(label + " thumbnail");
        l.colors = new[] { Rgb(0.8f, 0.2f, 0.2f), Rgb(0.2f, 0.2f, 0.8f) };
        l.scoreToUnlock = scoreToUnlock;
        l.maxNumberOfMonsters = max;
        l.initialTimeToSpawn = initial;
        l.timeReduction = reduction;
        l.minTimeToSpawn = min;
        return l;
    }

    static MultiplayerLevel Arena(string label, string scene)
    {
        MultiplayerLevel a = ScriptableObject.CreateInstance<MultiplayerLevel>();
        a.label = label;
        a.sceneName = scene;
        a.description = label + ": two monsters, one arena.";
        a.thumbnail = Sprite(label + " thumbnail");
        a.colors = new[] { Rgb(0.6f, 0.3f, 0.8f), Rgb(0.9f, 0.8f, 0.2f) };
        return a;
    }

    static void MainMenuScene()
    {
        MainMenu menu = Obj("MainMenu").Add<MainMenu>();
        menu.mixer = mixer;

        GameObject background = Obj("MainMenuBackground");
        background.Add<Animator>();
        background.Add<MainMenuBackground>().logoAnim = Anim("Logo", background.transform);

        MainMenuCanvas canvas = Obj("MainMenuCanvas").Add<MainMenuCanvas>();
        // The canvas reuses the Animator added to the background above instead of making a new
        // one.
        canvas.backgroundAnim = background.GetComponent<Animator>();
        canvas.mainMenu = menu;

        MenuHighlight highlight = Obj("MenuHighlight").Add<MenuHighlight>();
        highlight.clip = Clip("Highlight", 0.2f);

        Options options = Obj("Options").Add<Options>();
        options.mixer = mixer;
        options.speedToggles = new[] { "Speed00", "Speed01", "Speed02" }.Select(n => Ui(n, options.transform).Add<Toggle>()).ToArray();
        options.musicSlider = Ui("MusicSlider", options.transform).Add<Slider>();
        options.sfxSlider = Ui("SFXSlider", options.transform).Add<Slider>();
        options.bulletTimeToggle = Ui("BulletTime", options.transform).Add<Toggle>();
        // Of the three speed toggles, the middle one (Speed01) starts on, and bullet time starts
        // on too.
        options.speedToggles[1].isOn = true;
        options.bulletTimeToggle.isOn = true;
    }

    static void LoadingScene()
    {
        Obj("Loading").Add<Loading>();
        Hint hint = Obj("Hint").Add<Hint>();
        hint.hintGraphisc = new[] { Sprite("Hint: hold to charge"), Sprite("Hint: tap in the air to flap"), Sprite("Hint: land on their heads") };
        hint.hintImage = Image("HintImage", hint.transform);
    }

    static void SingleplayerMenuScene()
    {
        SinglePlayerMenu menu = Obj("SinglePlayerMenu").Add<SinglePlayerMenu>();
        menu.arenaTile = arenaTile;
        menu.tileWidth = 400;
        menu.spacesBetweenTiles = 50;
        menu.layoutObject = Ui("Layout", menu.transform);
        // The drawer gets the same tile width, 400, and the same spacing, 50, as the menu.
        menu.drawer = Drawer(menu.layoutObject, 400, 50);
    }

    static MainMenuDrawer Drawer(GameObject layout, float tileWidth, float padding)
    {
        MainMenuDrawer drawer = Obj("Drawer").Add<MainMenuDrawer>();
        // The cast works because Ui creates the layout with a RectTransform; an object made by Obj
        // would throw InvalidCastException here.
        drawer.layout = (RectTransform)layout.transform;
        drawer.tileWidth = tileWidth;
        drawer.tilePadding = padding;
        drawer.startButton = Ui("StartButton", drawer.transform).Add<Button>();
        return drawer;
    }

    static void MultiplayerMenuScene()
    {
        MultiplayerMenu menu = Obj("MultiplayerMenu").Add<MultiplayerMenu>();
        Transform t = menu.transform;
        menu.arenaName = Text("ArenaName", t);
        menu.arenaIcon = Image("ArenaIcon", t);
        menu.multiplayerArenaTile = multiArenaTile;
        menu.tileWidth = 400;
        menu.spacesBetweenTiles = 50;
        menu.layoutObject = Ui("Layout", t);
        menu.drawer = Drawer(menu.layoutObject, 400, 50);
        // The menu and its drawer share one start button object.
        menu.startButton = menu.drawer.startButton;
        // There are four character icons, and icon i uses Characters[i] for both its plain sprite
        // and its glow sprite.
        menu.characterIcons = Enumerable.Range(0, 4).Select(i => new MultiplayerMenu.CharacterIcon
            { index = i, sprite = Sprite(Characters[i]), glowSprite = Sprite(Characters[i] + " glow") }).ToList();
        menu.avialableIcons = new List<MultiplayerMenu.CharacterIcon>();
        menu.playerOneSprite = Image("PlayerOneSprite", t);
        menu.playerOneGlowSprite = Image("PlayerOneGlow", t);
        menu.playerTwoSprite = Image("PlayerTwoSprite", t);
        menu.playerTwoGlowSprite = Image("PlayerTwoGlow", t);
        for (int i = 0; i < 2; i++)
            Obj("PlayerIcon" + (i + 1), t).Add<MultiplayerUIIcon>().playerIndex = i;
    }
}
