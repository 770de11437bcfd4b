/*
 * Builds pieces that several scenes share (a player HUD, a camera rig, walled ground with a
 * platform, spikes and level scenery) and assembles the tutorial and campaign level scenes from
 * them. The rig and the scenes read static prefabs such as sky, flash, players, monsters and bat,
 * so the boot scene must have built those first. LevelScene takes a level number, which decides
 * which monsters its two spawners may produce.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// The tutorial and the campaign levels: ground, camera rig, managers, spawners and scenery.
public static partial class Scenes
{
    // what the players' HUD holds; the players look these up by name
    static void Hud(int index)
    {
        // Every name carries the index: Hud(2) makes HUD2 with Bar2, Stamina2, Player2Score,
        // HealthFlash2 and StaminaFlash2, so a renamed child here breaks the lookup.
        GameObject hud = Ui("HUD" + index, null);
        Image("Bar" + index, hud.transform);
        Image("Stamina" + index, hud.transform);
        Text("Player" + index + "Score", hud.transform).gameObject.Add<Animator>();
        Anim("HealthFlash" + index, hud.transform);
        Anim("StaminaFlash" + index, hud.transform);
    }

    static CameraControl CamRig(string name)
    {
        GameObject rig = Obj(name, null, "CamRig");
        CameraControl control = rig.Add<CameraControl>();
        control.cam = Obj("Camera", rig.transform).Add<Camera>();
        // At local z = -10 the camera sits in front of the scene objects, which are all placed at
        // z = 0.
        control.cam.transform.localPosition = new Vector3(0, 0, -10);
        control.cam.orthographicSize = 10;
        // sky is a prefab made in the boot scene, so it is still null if that scene has not run.
        control.sky = sky;
        control.camDamp = 0.1f;
        control.zoomDamp = 0.05f;
        control.camMinSize = 10;
        control.camPadding = 3;
        return control;
    }

    // the floor, two walls and a one-way platform
    static void Ground()
    {
        GameObject floor = Obj("Ground", null, "Ground", GroundLayer);
        floor.Add<PolygonFill>();
        // This needs a PolygonCollider2D on the object once PolygonFill is added, because
        // otherwise GetComponent returns null. The outline is a U shape: a floor 60 wide from y =
        // -4 up to 0, with walls 2 wide between x = ±28 and ±30 rising to y = 20.
        floor.GetComponent<PolygonCollider2D>().points = new[]
            { new Vector2(-30, -4), new Vector2(30, -4), new Vector2(30, 20), new Vector2(28, 20), new Vector2(28, 0), new Vector2(-28, 0), new Vector2(-28, 20), new Vector2(-30, 20) };

        GameObject platform = Obj("Platform", null, "Platform", GroundLayer, 10, 6);
        // The first box, solid and 6 by 0.5, is the one the Platform script gets; the second box,
        // 6 by 2, is a trigger on the same object.
        platform.Add<Platform>().platform = Box(platform, 6, 0.5f);
        Box(platform, 6, 2, true);
    }

    static void TutorialScene()
    {
        CamRig("_TUTORIALCamRig");
        Hud(1);
        Ground();

        TutorialManager manager = Obj("TutorialManager").Add<TutorialManager>();
        // Player prefabs are ordered speed * 4 + character, so indices 0, 4 and 8 are the first
        // character at the three speeds.
        manager.playerPrefab = new[] { players[0], players[4], players[8] };
        manager.startPoint = Obj("StartPoint", manager.transform, null, 0, -20, 1.5f).transform;
        manager.menuAnim = Anim("PauseMenu", null);

        GameObject end = Obj("TutorialEndCanvas");
        end.Add<TutorialEndCanvas>();
        manager.tutorialEndAnim = end.Add<Animator>();

        // From left to right, the player starts at x = -20, the tap hint is at -15, the portal
        // event at -10 and the spawner trigger at 5, and the monster appears at 15.
        GameObject portal = Obj("TutorialEvent", null, null, 0, -10, 1.5f);
        Box(portal, 4, 4, true);
        TutorialEvent tutorialEvent = portal.Add<TutorialEvent>();
        tutorialEvent.portalAnimator = Anim("Portal", portal.transform);
        tutorialEvent.time = 2;

        GameObject spawner = Obj("TutorialSpawner", null, null, 0, 5, 1.5f);
        Box(spawner, 4, 4, true);
        TutorialSpawner tutorialSpawner = spawner.Add<TutorialSpawner>();
        tutorialSpawner.time = 1;
        tutorialSpawner.enemyPrefab = monsters[0];
        tutorialSpawner.spawnPoint = Obj("MonsterSpawnPoint", null, null, 0, 15, 2).transform;

        GameObject tap = Obj("TutorialTapTrigger", null, null, 0, -15, 1.5f);
        Box(tap, 4, 4, true);
        tap.Add<TutorialTapTrigger>().anim = Anim("TapHint", tap.transform);
    }

    static void LevelScene(int level)
    {
        CameraControl control = CamRig("_SPCamRig");
        Transform rig = control.transform;
        SinglePlayerManager manager = rig.gameObject.Add<SinglePlayerManager>();
        manager.camControl = control;
        manager.playerPrefab = new[] { players[0], players[4], players[8] };
        manager.startPoint = Obj("StartPoint", rig, null, 0, 0, 1.5f).transform;
        manager.maxPlayerLives = 3;
        manager.roundTime = 120;
        manager.menuAnim = Anim("Menu", null);
        Transform menu = manager.menuAnim.transform;
        manager.adReviveButton = Ui("ReviveButton", menu).Add<Button>();
        // The revive button starts non-interactable, and both end-screen figures below start
        // hidden.
        manager.adReviveButton.interactable = false;
        manager.middleScreenTexts = Ui("MiddleScreen", null);
        manager.middleScreenText = Text("MiddleText", manager.middleScreenTexts.transform);
        manager.nextLevelText = "Next level at: ";
        manager.highScoreText = "High score: ";
        manager.matchScore = Text("MatchScore", menu);
        manager.matchEnd = Text("MatchEnd", menu);
        manager.matchWonText = "You unlocked the next level!";
        manager.matchLostText = "Not enough points to unlock the next level.";
        manager.newHighScore = "New high score!";
        manager.youCanDoBetter = "You can do better!";
        manager.nextButton = Ui("NextButton", menu);
        manager.deadBobWin = Ui("DeadBobWin", menu);
        manager.deadBobLost = Ui("DeadBobLost", menu);
        manager.deadBobWin.SetActive(false);
        manager.deadBobLost.SetActive(false);
        Hud(1);
        Ground();

        AudioPopups popups = Obj("AudioPopups").Add<AudioPopups>();
        popups.multikillTime = 1.5f;
        popups.inAirTime = 2;
        popups.distanceToPopup = 80;
        popups.bulletTimeSpeed = 0.3f;
        popups.doubleKillClips = Clips("Double kill", 2);
        popups.trippleKillClips = Clips("Triple kill", 2);
        popups.multikillClips = Clips("Multi kill", 2);
        popups.exellentClips = Clips("Excellent", 2);
        popups.inAirClips = Clips("Frequent flyer", 2);
        popups.bullsEyeClips = Clips("Bulls-eye", 2);
        popups.thump = Source(popups.gameObject, Clip("Thump", 0.3f));

        Obj("EnemiesWavesSpawner").Add<EnemiesWavesSpawner>();
        for (int i = 0; i < 2; i++)
        {
            // The two spawners are mirrored at x = -20 and 20, each with a 6 by 6 trigger.
            GameObject s = Obj("Spawner" + (i + 1), null, "Spawner", 0, i == 0 ? -20 : 20, 1);
            Box(s, 6, 6, true);
            EnemiesSpawner spawner = s.Add<EnemiesSpawner>();
            spawner.active = true;
            // Level 0 (Level01) enables only Skeleton and Rabbit (k <= 1) and no bat. Level 1
            // (Level02) enables all four monsters plus the bat.
            spawner.enemies = Monsters.Select((m, k) => new EnemyClass { name = m, prefab = monsters[k], spawn = level == 1 || k <= 1 })
                .Append(new EnemyClass { name = "Bat", prefab = bat, spawn = level > 0 }).ToArray();
        }
        // Scenery adds the spikes for campaign scenes, since LevelScene itself never calls Spikes.
        Scenery(rig);
    }

    // a hazard that hurts, then kills without an attacker
    static void Spikes()
    {
        // The spikes are a solid 10 by 1 box centred at (0, -3) and tagged DamageZone, dealing 50.
        GameObject spikes = Obj("Spikes", null, "DamageZone", GroundLayer, 0, -3);
        Box(spikes, 10, 1);
        DamageZone zone = spikes.Add<DamageZone>();
        zone.damage = 50;
        zone.launchVelocity = 2;
    }

    // teleport, damage, parallax and ambient sound
    static void Scenery(Transform rig)
    {
        // The entrance at (-25, 2) sends players to the exit at (25, 10), across the map and
        // higher up.
        GameObject teleport = Obj("Teleport", null, null, 0, -25, 2);
        Box(teleport, 2, 3, true);
        Teleport t = teleport.Add<Teleport>();
        t.teleportEffect = flash;
        t.destination = Obj("TeleportExit", null, null, 0, 25, 10).transform;

        Spikes();

        GameObject thorns = Obj("Thorns", null, null, 0, -15, 0.5f);
        Box(thorns, 2, 1, true);
        thorns.Add<DamageTrigger>().damage = 10;

        Parallax parallax = Obj("Parallax").Add<Parallax>();
        parallax.cam = rig;
        parallax.damping = 1;
        // The list starts empty and the two hills are not added to it here; each hill carries the
        // ParallaxItem tag, with scales 20 and 40.
        parallax.backgrounds = new List<Transform>();
        for (int i = 1; i <= 2; i++)
        {
            GameObject item = Obj("Hills" + i, null, "ParallaxItem", 0, 0, 5);
            item.Add<ParallaxItem>().parallaxScale = 20 * i;
        }

        MonstersAudioManager ambient = Obj("MonstersAudio").Add<MonstersAudioManager>();
        ambient.clips = Clips("Distant howl", 3);
        // Ambient howls come from three clips, spaced 4 to 8 apart, at volume 0.3 to 0.8.
        ambient.minTime = 4;
        ambient.maxTime = 8;
        ambient.minVol = 0.3f;
        ambient.maxVol = 0.8f;

        GameObject torch = Obj("Torch");
        AudioSource crackle = Source(torch, Clip("Torch crackle", 2));
        // The chained assignment sets both loop and playOnAwake to true.
        crackle.loop = crackle.playOnAwake = true;
        torch.Add<PitchRandomiser>().variationPercentage = 20;
    }
}
