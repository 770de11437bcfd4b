/*
 * Builds the pickups and their effect prefabs under the shared prefab holder, and assembles a
 * two-player arena scene from code. MakePickups reads the granade prefab and fills the static
 * pickups array, so the weapons must already exist when it runs. ArenaScene reads pickups and
 * flash, so it works only after the boot scene has built them. The arena reuses the HUD, ground
 * and spikes builders that the campaign levels also use, and hands the same pickups both to a
 * boost spawner and to a crate.
 */
using UnityEngine;
using UnityEngine.UI;
using static Build;

// The two-player arenas, their boosts, pickups and crate.
public static partial class Scenes
{
    static T PickupPrefab<T>(string name) where T : Pickup
    {
        // Every pickup shares the BoostPickup tag and has a radius-1 trigger circle, an Animator,
        // a half-second sound named after it and a tracker child tagged PlayerTracker. For
        // example, "HealthPickup" gets the clip "HealthPickup taken".
        GameObject g = Obj(name, prefabs, "BoostPickup");
        // Circle returns the pickup component rather than the collider, so the caller keeps type T
        // and can fill that type's own fields.
        T pickup = g.Add<T>().Circle(1, true);
        g.Add<Animator>();
        pickup.audiosource = Source(g, Clip(name + " taken", 0.5f));
        Obj("Tracker", g.transform, "PlayerTracker");
        return pickup;
    }

    static void MakePickups()
    {
        GameObject line = Obj("LineOfDeath", prefabs);
        LineOfDeath lod = line.Add<LineOfDeath>();
        lod.startRotation = 20;
        lod.rotationModifier = 0.5f;
        lod.activeTime = 2;
        lod.force = 500;
        // The layer bits add up to 2816: 1 << 8 | 1 << 9 | 1 << 11 is 256 + 512 + 2048, which
        // covers ground, players and enemies.
        lod.castLayer = 1 << GroundLayer | 1 << PlayerLayer | 1 << EnemyLayer;
        // There are two fire points, at local y = -1 and 1, and two direction markers, at -2 and
        // 2, each lying beyond its point on the same side.
        lod.firePoints = new[] { -1, 1 }.Select(x => Obj("FirePoint", line.transform, null, 0, x, 0).transform).ToArray();
        lod.fireDirections = new[] { -2, 2 }.Select(x => Obj("FireDirection", line.transform, null, 0, x, 0).transform).ToArray();
        // The renderer array and both particle arrays are built from firePoints, so index k in
        // each of them belongs to fire point k.
        lod.lineRenderers = lod.firePoints.Select(p => p.gameObject.Add<LineRenderer>()).ToArray();
        lod.hitParticles = lod.firePoints.Select(p => Obj("Sparks", p).Add<ParticleSystem>()).ToArray();
        lod.emitParticles = lod.firePoints.Select(p => Obj("Smoke", p).Add<ParticleSystem>()).ToArray();
        lod.audioEmiter = Obj("Laser", line.transform);
        Source(lod.audioEmiter, Clip("Laser hum", 2)).playOnAwake = true;
        // The emitter starts switched off, so its play-on-awake hum begins only when the emitter
        // is activated again.
        lod.audioEmiter.SetActive(false);

        GameObject blades = Obj("FlyingBlades", prefabs);
        FlyingBlades fb = blades.Add<FlyingBlades>();
        fb.circleCollider = blades.Add<CircleCollider2D>();
        fb.bladesForce = new Vector2(0, 1500);
        // Four blades are rotated 0, 90, 180 and 270 degrees, and each one starts inert, with its
        // body unsimulated and its box collider disabled.
        fb.blades = Enumerable.Range(0, 4).Select(i =>
        {
            GameObject b = Obj("Blade" + i, blades.transform);
            b.transform.rotation = Quaternion.Euler(0, 0, 90 * i);
            b.Add<Rigidbody2D>().simulated = false;
            Box(b, 0.3f, 1).enabled = false;
            FlyingBlade blade = b.Add<FlyingBlade>();
            blade.lineRenderer = b.Add<LineRenderer>();
            blade.velocity = 5;
            return blade;
        }).ToArray();
        // GetComponent finds the Rigidbody2D and BoxCollider2D added in the loop above, so these
        // two arrays stay parallel to blades.
        fb.rigidbodys = fb.blades.Select(b => b.GetComponent<Rigidbody2D>()).ToArray();
        fb.boxColliders = fb.blades.Select(b => b.GetComponent<BoxCollider2D>()).ToArray();

        GameObject field = Obj("ForceField", prefabs);
        ForceField ff = field.Add<ForceField>().Circle(3, true);
        ff.anim = field.Add<Animator>();
        ff.force = 50;
        ff.time = 5;
        Source(field, Clip("Force field hum", 2)).playOnAwake = true;

        HealthPickup health = PickupPrefab<HealthPickup>("HealthPickup");
        LineOfDeathPickup lineP = PickupPrefab<LineOfDeathPickup>("LineOfDeathPickup");
        lineP.prefab = line;
        GranadePickup granadeP = PickupPrefab<GranadePickup>("GranadePickup");
        granadeP.granadePrefab = granade;
        granadeP.numberOfGranades = 3;
        granadeP.spread = new Vector2(300, 400);
        FlyingBladesPickup bladesP = PickupPrefab<FlyingBladesPickup>("FlyingBladesPickup");
        bladesP.pickupPrefab = blades;
        ForceFieldPickup fieldP = PickupPrefab<ForceFieldPickup>("ForceFieldPickup");
        fieldP.forceField = field;
        // This order decides which pickup is index 0. The crate in ArenaScene takes pickups[0],
        // which is the health pickup.
        pickups = new[] { health.gameObject, lineP.gameObject, granadeP.gameObject, bladesP.gameObject, fieldP.gameObject };
    }

    static void ArenaScene(int arena)
    {
        CameraControl control = CamRig("_MPCamRig");
        Transform rig = control.transform;
        MultiplayerManager manager = rig.gameObject.Add<MultiplayerManager>();
        manager.camControl = control;
        manager.mpControls = rig.gameObject.Add<MultiplayerControls>();
        manager.roundLength = 1;
        manager.timeBeforeRespawn = 3;
        manager.menuAnim = Anim("Menu", null);
        Transform menu = manager.menuAnim.transform;
        manager.timerText = Text("Timer", null);
        manager.winnerText = Text("Winner", menu);
        manager.playerEndRoundScores = new[] { Text("EndScore1", menu), Text("EndScore2", menu) };
        manager.playerEndRoundIcons = new[] { Ui("EndIcon1", menu), Ui("EndIcon2", menu) };
        // There is one trophy image per entry in Characters, in the same order, and all of them
        // start hidden.
        manager.playerWinIcons = Characters.Select(c => Image(c + " wins", menu)).Select(i => { i.sprite = Sprite("Trophy"); return i.gameObject; }).ToArray();
        foreach (GameObject icon in manager.playerWinIcons)
            icon.SetActive(false);
        manager.playerOneScoreLabel = Text("PlayerOneScore", null);
        manager.playerTwoScoreLabel = Text("PlayerTwoScore", null);
        manager.playerIcons = Characters.Select(c => Sprite(c + " icon")).ToArray();
        manager.playerOneIcon = Image("PlayerOneIcon", null);
        manager.playerTwoIcon = Image("PlayerTwoIcon", null);

        for (int i = 1; i <= 3; i++)
        {
            // The three spawn points sit at x = -20, 0 and 20, at height 2 + 4 * arena, so Arena01
            // (arena 0) puts them at y = 2 and Arena02 at y = 6.
            GameObject point = Obj("SpawnPoint" + i, null, "MPSpawnPoint", 0, -20 + 20 * (i - 1), 2 + 4 * arena);
            point.Add<MPSpawnPoint>().Circle(2, true).avialable = true;
        }
        Hud(1);
        Hud(2);
        Ground();
        Spikes();

        BoostSpawner boosts = Obj("BoostSpawner", null, null, 0, 0, 12).Add<BoostSpawner>();
        boosts.timeBeforeFirstSpawn = 5;
        boosts.timeBetweenRespawns = 10;
        boosts.flash = flash;
        // Each pickup becomes one enabled boost named after its prefab, in the same order as
        // pickups.
        boosts.boosts = pickups.Select(p => new MultiplayerBoost { name = p.name, prefab = p, enable = true }).ToArray();
        boosts.counterTxt = Text("BoostCounter", boosts.transform);
        boosts.icon = Ui("BoostIcon", boosts.transform);

        // The crate is a solid 2 by 2 box at (-10, 1), on the ground layer and tagged Ground, and
        // it breaks after three hits.
        GameObject crate = Obj("Crate", null, "Ground", GroundLayer, -10, 1);
        Box(crate, 2, 2);
        Crate c = crate.Add<Crate>();
        c.pickupPrefab = pickups[0];
        c.pickup = true;
        c.destructionParticles = flash;
        c.damageParticles = flash;
        c.sr = crate.Add<SpriteRenderer>();
        c.srGlow = Obj("Glow", crate.transform).Add<SpriteRenderer>();
        c.sprites = new[] { Sprite("Crate cracked"), Sprite("Crate dented") };
        c.spritesGlow = new[] { Sprite("Glow cracked"), Sprite("Glow dented") };
        c.damageVelocity = 8;
        c.hitsToDestroy = 3;
    }
}
