/*
 * Builds every prefab once, parented to the inactive holder: tracker and effects, menu tiles,
 * twelve player monsters, weapons, four monster kinds, a bat and, through MakePickups, the
 * pickups. The order inside MakePrefabs matters because later builders copy earlier results.
 * Players and monsters take tracker and dust, monsters take spear, granade and acid, and pickups
 * take granade, so calling a builder before its inputs exist leaves those fields null. Characters
 * and Monsters supply the names and the index order that scenes and menus use to pick prefabs.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// The prefabs, kept under the inactive holder of the first scene for the whole game. Art and sound are blank placeholders.
public static partial class Scenes
{
    public static readonly string[] Characters = { "Bob", "Frank", "Drac", "Wolfie" };
    public static readonly string[] Monsters = { "Skeleton", "Rabbit", "Mummy", "Vampire" };

    public static GameObject[] players;
    public static GameObject arenaTile, multiArenaTile, sky, tracker, dust, spear, granade, acid, bat, flash;
    public static GameObject[] monsters, pickups;

    static void MakePrefabs()
    {
        tracker = Obj("Tracker", prefabs);
        tracker.Add<Tracker>().timeBeforeExpires = 2;
        dust = Obj("Dust", prefabs);
        flash = Obj("Flash", prefabs);
        sky = Obj("Sky", prefabs);
        sky.Add<Sky>().damp = 0.1f;
        Obj("Stars", sky.transform).Add<SpriteRenderer>();
        Obj("Moon", sky.transform).Add<SpriteRenderer>();
        arenaTile = ArenaTilePrefab();
        multiArenaTile = TilePrefab<MultiArenaTile>("MultiArenaTile").gameObject;
        // Index i becomes speed i / 4 and character i % 4, so index 6 is speed 1, character 2
        // ("Drac"). Each character name therefore appears three times.
        players = Enumerable.Range(0, 12).Select(i => PlayerPrefab(i / 4, i % 4)).ToArray();
        MakeWeapons();
        monsters = Enumerable.Range(0, 4).Select(i => MonsterPrefab((EnemyType)i)).ToArray();
        bat = BatPrefab();
        MakePickups();
    }

    // a menu tile: the thumbnail, label and description that ArenaTile and MultiArenaTile fill
    static T TilePrefab<T>(string name) where T : Component
    {
        // This needs T to have fields named thumbnail, label and description, because Set throws
        // when one is absent.
        GameObject g = Ui(name, prefabs);
        T tile = g.Add<T>();
        g.Add<Button>();
        Set(tile, "thumbnail", Image("Thumbnail", g.transform));
        Set(tile, "label", Text("Label", g.transform));
        Set(tile, "description", Text("Description", g.transform));
        return tile;
    }

    static GameObject ArenaTilePrefab()
    {
        ArenaTile tile = TilePrefab<ArenaTile>("ArenaTile");
        // The points text sits under the lock and the high-score text under its holder, so hiding
        // either parent hides its text too.
        tile.lockedImage = Ui("Lock", tile.transform);
        Set(tile, "pointsToUnlockText", Text("PointsToUnlock", tile.lockedImage.transform));
        tile.highScoreGO = Ui("HighScore", tile.transform);
        Set(tile, "highScoreText", Text("HighScoreText", tile.highScoreGO.transform));
        return tile.gameObject;
    }

    /// <summary>
    /// playOnAwake is off, so the sound plays only when asked; clip may be null, as it is for
    /// audioSource2.
    /// </summary>
    static AudioSource Source(GameObject g, AudioClip clip = null)
    {
        AudioSource a = g.Add<AudioSource>();
        a.playOnAwake = false;
        a.clip = clip;
        return a;
    }

    static GameObject PlayerPrefab(int speed, int character)
    {
        GameObject g = Obj(Characters[character], prefabs, "Player", PlayerLayer);
        Player p = g.Add<Player>().Circle(1f);
        p.playerIndex = character;
        p.monsterBottom = g.Add<Rigidbody2D>();
        // The root body and the Balast child are separate Rigidbody2Ds; the ground trigger and the
        // boosts are given the root one.
        p.monsterBalast = Obj("Balast", g.transform, null, PlayerLayer, 0, -0.5f).Add<Rigidbody2D>();
        p.anim = g.Add<Animator>();
        p.audioSource = Source(g, Clip("Jump", 0.4f));
        p.audioSource2 = Source(g);
        p.landingSound = Clip("Landing", 0.5f);
        // jumpAudio is the same clip that the first source already holds.
        p.jumpAudio = p.audioSource.clip;

        // The head sits 1.2 above the root on the player layer, with its own body and a radius-0.6
        // circle that is not a trigger.
        GameObject head = Obj("Head", g.transform, "PlayerHead", PlayerLayer, 0, 1.2f);
        PlayerHead playerHead = head.Add<PlayerHead>();
        playerHead.playerTransform = g.transform;
        playerHead.player = p;
        p.monsterHeadRB = head.Add<Rigidbody2D>();
        p.playerHeadTrigger = head.Add<PlayerHeadTrigger>();
        p.playerHeadTrigger.headCollider = head.Add<CircleCollider2D>();
        p.playerHeadTrigger.headCollider.radius = 0.6f;

        PlayerGroundTrigger ground = Obj("GroundTrigger", g.transform, null, PlayerLayer, 0, -1f).Add<PlayerGroundTrigger>();
        Box(ground.gameObject, 1.5f, 0.3f, true);
        ground.player = p;
        ground.rb = p.monsterBottom;
        // This adds a radius-3 trigger on the sight layer, tagged PlayerTrigger; enemies include
        // this layer in their layerMask.
        Obj("Sight", g.transform, "PlayerTrigger", SightLayer).transform.Circle(3f, true);

        p.playerTracker = Obj("PlayerTracker", g.transform).transform;
        p.jumpBarTr = (RectTransform)Ui("JumpBar", g.transform).transform;
        p.dustSpawn = Obj("DustSpawn", g.transform, null, 0, 0, -1f).transform;
        p.dustKick = dust;
        p.trackerPrefab = tracker;
        // Each player prefab gets its own corpse prefab, so the three speeds of one character
        // produce three corpses with the same name.
        p.playerCorpse = CorpsePrefab(Characters[character] + " corpse");

        p.playerBoosts = g.Add<PlayerBoosts>();
        p.playerBoosts.player = p;
        p.playerBoosts.rbBottom = p.monsterBottom;
        p.playerBoosts.audioSource = Source(g);
        p.playerBoosts.armFlapAudio = Clip("Flap", 0.3f);
        p.playerBoosts.armFlapStrength = 400;
        p.playerBoosts.armFlapEnergyCost = 30;
        p.playerBoosts.armFlapMaxEnergy = 100;
        p.playerSounds = g.Add<PlayerSounds>();
        p.playerSounds.clips = Clips(Characters[character] + " grunt", 2);

        // the three speeds differ in how hard the monster jumps and how fast the bar fills
        p.yJumpForce = 1000 + 250 * speed;
        // Speeds 0, 1 and 2 give 1000, 1250 and 1500 for both jump force and bar speed.
        p.jumpBarSpeed = 1000 + 250 * speed;
        p.holdTime = 0.2f;
        p.idleTourque = 50;
        p.initialTorque = 10;
        p.maxWobble = 30;
        p.camShakeAmmount = 0.02f;
        p.camShakeThreshold = 10;
        p.killJumpForce = 40;
        p.maxKillJumpForce = 800;
        p.maxHealth = 100;
        p.instantJumpTime = 0.3f;
        p.instantJumpForce = new Vector2(20, 40);
        p.maxInstantJump = new Vector2(600, 900);
        p.smallJumpForce = new Vector2(150, 300);
        return g;
    }

    // six parts that fly apart, as PlayerCorpse expects
    static GameObject CorpsePrefab(string name)
    {
        GameObject g = Obj(name, prefabs);
        PlayerCorpse corpse = g.Add<PlayerCorpse>();
        corpse.explosion = new Vector2(300, 300);
        // The parts are named Part0 to Part5, and each carries only a Rigidbody2D.
        corpse.parts = Enumerable.Range(0, 6).Select(i => Obj("Part" + i, g.transform).Add<Rigidbody2D>()).ToArray();
        return g;
    }

    static GameObject MonsterCorpsePrefab(string name)
    {
        GameObject g = Obj(name, prefabs);
        Obj("Skull", g.transform).Add<Rigidbody2D>();
        Obj("Bones", g.transform).Add<Rigidbody2D>();
        return g;
    }

    static void MakeWeapons()
    {
        spear = Obj("Spear", prefabs);
        spear.Add<Spear>().damage = 20;
        spear.Add<Rigidbody2D>();
        Box(spear, 1.5f, 0.2f, true);

        granade = Obj("Granade", prefabs);
        Granade gr = granade.Add<Granade>().Circle(0.3f);
        granade.Add<Rigidbody2D>();
        gr.timeToDetonate = 2;
        gr.radius = 5;
        gr.damage = 150;
        gr.force = 500;
        gr.explosion = Obj("Explosion", granade.transform);
        // The explosion child starts hidden.
        gr.explosion.SetActive(false);
        // 1 << 9 | 1 << 11 is 512 + 2048 = 2560, which covers players and enemies; obstacles are
        // the ground layer alone, 256.
        gr.layerMask = 1 << PlayerLayer | 1 << EnemyLayer;
        gr.obsticlesMask = 1 << GroundLayer;
        gr.playerIndex = 10;

        acid = Obj("Acid", prefabs);
        Acid a = acid.Add<Acid>().Circle(0.3f, true);
        acid.Add<Rigidbody2D>();
        a.damage = 10;
        a.launchVelocity = 300;
    }

    static GameObject MonsterPrefab(EnemyType type)
    {
        // The enum values cast from 0 to 3 supply the names, so each prefab is named by its
        // EnemyType's ToString.
        GameObject g = Obj(type.ToString(), prefabs, "Enemy", EnemyLayer);
        Enemy e = g.Add<Enemy>();
        Box(g, 1, 2);
        e.enemyType = type;
        e.rb = g.Add<Rigidbody2D>();
        e.rb.drag = 1;
        e.anim = g.Add<Animator>();
        // The ray point at (0.4, 0.5) and the ground point at (0.8, -1.5) both sit ahead of the
        // body, the second below the feet. The wall trigger at x = 0.7 leads on the same side.
        e.rayPoint = Obj("RayPoint", g.transform, null, 0, 0.4f, 0.5f).transform;
        e.groundPoint = Obj("GroundPoint", g.transform, null, 0, 0.8f, -1.5f).transform;
        e.tracker = Obj("Tracker", g.transform).transform;
        e.trackerPrefab = tracker;
        e.corpsePrefab = MonsterCorpsePrefab(type + " corpse");
        // Ground plus sight gives 256 + 1024 = 1280.
        e.layerMask = 1 << GroundLayer | 1 << SightLayer;
        e.groundMask = 1 << GroundLayer;
        GameObject wall = Obj("WallTrigger", g.transform, null, 0, 0.7f, 0);
        Box(wall, 0.3f, 1, true);
        wall.Add<EnemySkeletonWallTrigger>().mainScript = e;
        GameObject feet = Obj("GroundTrigger", g.transform, null, 0, 0, -1f);
        Box(feet, 0.8f, 0.3f, true);
        feet.Add<EnemySkeletonGroundTrigger>().mainScript = e;
        // Circle returns the range-trigger script, so mainScript is set on that script; its
        // radius-12 circle is a trigger.
        Obj("RangeTrigger", g.transform).Add<EnemyPlayerInRangeTrigger>().Circle(12, true).mainScript = e;
        Obj("HitBox", g.transform, "EnemyHitBox", EnemyLayer).transform.Circle(0.8f, true);

        e.defaultScale = 1;
        e.acceleration = 20;
        e.normalSpeed = 2;
        e.alarmedSpeed = 4;
        e.attackDistance = 1;
        e.maxAttackDistance = 10;
        e.jumpForce = new Vector2(200, 400);
        e.timeToStopAlarmed = 5;
        e.attackIntervals = 2;
        e.spearPower = 10;
        e.spearPrefab = spear;
        e.attackJumpForce = new Vector2(300, 300);
        e.runawayTime = 2;
        e.granadePower = 10;
        e.granadePrefab = granade;
        e.acidAmmount = 3;
        e.acidPower = 300;
        e.acidLifeTime = 2;
        e.acidPrefab = acid;
        e.attackSound = Clip(type + " attack", 0.5f);
        return g;
    }

    static GameObject BatPrefab()
    {
        GameObject g = Obj("Bat", prefabs, "Bat", EnemyLayer);
        // The bat body is a solid circle of radius 0.5.
        Bat b = g.Add<Bat>().Circle(0.5f);
        b.rb = g.Add<Rigidbody2D>();
        b.anim = g.Add<Animator>();
        b.tracker = Obj("Tracker", g.transform).transform;
        b.trackerPrefab = tracker;
        b.corpsePrefab = MonsterCorpsePrefab("Bat corpse");
        b.normalSpeed = 0.05f;
        b.alarmedSpeed = 0.1f;
        b.timeToExplode = 3;
        b.radius = 4;
        b.damage = 60;
        b.force = 500;
        b.explosion = Obj("Explosion", g.transform);
        b.explosion.SetActive(false);
        b.layerMask = 1 << PlayerLayer | 1 << EnemyLayer;
        b.obsticlesMask = 1 << GroundLayer;
        // The radius-8 trigger points back to the bat and masks only the ground layer.
        BatTrigger trigger = Obj("Trigger", g.transform).Add<BatTrigger>().Circle(8, true);
        trigger.mainScript = b;
        trigger.layerMask = 1 << GroundLayer;
        return g;
    }
}
