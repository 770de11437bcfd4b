/*
 * Play-tests the game's scenery and feedback systems by sending text commands through Run and then
 * checking the scene objects it finds. Each test opens a level through Play. Play returns to the
 * main menu first and switches off the wave spawner, so only enemies the test spawns itself are
 * present. Spawn instantiates a prefab and briefly advances time before handing the component
 * back. The tests cover bats, kill popups with bullet time, camera framing and shake, platforms,
 * teleports, parallax and audio.
 */
using UnityEngine;
using Xunit;

public class SceneryTests : GameTest
{
    static Player Bob => Find<Player>("Bob");

    static void Play(string level)
    {
        ToMainMenu();
        Open(level);
        // With the spawner off, tracker counts and lookups such as Skeleton see only what the test
        // creates.
        Find<EnemiesWavesSpawner>("EnemiesWavesSpawner").enabled = false;
    }

    static T Spawn<T>(GameObject prefab, float x, float y) where T : Component
    {
        T spawned = Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity).GetComponent<T>();
        // Lets the new object run its first frame before the caller moves it or asserts on it.
        Run("wait 0.04");
        return spawned;
    }

    [Fact]
    public void BatsAlarmTurnExplodeAndDieOnAStomp()
    {
        Play("Level02");
        Bat bat = Spawn<Bat>(Scenes.bat, 6, -2);
        // Bob being inside the trigger while the bat sits at its spawn point must not alarm it.
        Run("stay Bat/Trigger Bob");
        Assert.False(bat.alarmed);

        Run("move Bat 0 10");
        Vector3 from = bat.transform.position;
        Run("wait 0.1");
        float dx = bat.transform.position.x - from.x;
        // Places a ground contact 3 units ahead in the direction the bat was drifting. If dx was
        // 0.5 to the right, the wall is at from.x + 3, and afterwards the horizontal movement
        // times dx must be zero or negative, so the bat has turned or stopped.
        Run("contact Bat Ground 0 0 " + (from.x + Math.Sign(dx) * 3) + " " + from.y);
        from = bat.transform.position;
        Run("wait 0.1");
        Assert.True((bat.transform.position.x - from.x) * dx <= 0);

        Enemy skeleton = Spawn<Enemy>(Scenes.monsters[0], 3, 4);
        skeleton.enabled = false;
        // From here the bat does become alarmed, and its animator flag follows.
        Run("move Bat 4 6", "stay Bat/Trigger Bob");
        Assert.True(bat.alarmed);
        Assert.True(bat.anim.GetBool("Alarmed"));
        Run("wait 1");
        Assert.True(Vector2.Distance(bat.transform.position, Bob.transform.position) < Vector2.Distance(new Vector2(4, 6), Bob.transform.position));
        // With physics off, the bat is placed beside Bob. After 2.2 s the bat and the skeleton are
        // both gone, and Bob is hurt but alive, with health between 1 and 99.
        bat.rb.simulated = false;
        Run("move Bat 2.5 1.5", "wait 2.2");
        Assert.False(bat);
        Assert.False(skeleton);
        Assert.InRange(Bob.health, 1, 99);

        bat = Spawn<Bat>(Scenes.bat, 0, 1);
        // A contact from Bob at vertical speed -8 counts as a stomp: the bat is removed, leaves a
        // corpse and scores one point.
        Run("contact Bat Bob 0 -8", "wait 0.1");
        Assert.False(bat);
        Assert.NotNull(Game.Find("Bat corpse"));
        Assert.Contains("Player1Score: 1", Run("show"));
    }

    [Fact]
    public void PopupsForMultiKillsAirKillsAndLongFlightsWithBulletTime()
    {
        Play("Level01");
        foreach ((int kills, string clip) in new[] { (2, "Double kill"), (3, "Triple kill"), (4, "Multi kill") })
        {
            for (int i = 0; i < kills; i++)
            {
                Spawn<Enemy>(Scenes.monsters[0], 8, 1);
                Run("stay Skeleton/GroundTrigger Ground", "contact Skeleton Bob 0 -8");
            }
            // The popup is not shown at the moment of the last kill but does appear 1.6 s later.
            // The wait of 3 s lets each round finish before the next count starts.
            Assert.DoesNotContain(clip, Run("show", "move Bob 0 1.5"));
            Run("wait 1.6");
            Assert.Contains(clip, Run("show"));
            Run("wait 3");
        }
        Assert.Equal(1, Time.timeScale);

        // a monster off the ground: bulls-eye, and bullet time that recovers
        Spawn<Enemy>(Scenes.monsters[0], 8, 1);
        Run("contact Skeleton Bob 0 -8");
        Assert.Contains("Bulls-eye", Run("show"));
        Run("wait 0.1");
        // Bullet time lowers the time scale soon after the hit, and 2 s later it is back to 1.
        Assert.True(Time.timeScale < 1);
        Run("wait 2");
        Assert.Equal(1, Time.timeScale);

        // two kills in one flight: excellent
        Run("wait 3", "enter Bob/GroundTrigger Ground", "touch 300 300", "hold 0.3", "lift");
        for (int i = 0; i < 2; i++)
        {
            Spawn<Enemy>(Scenes.monsters[0], 8, 1);
            Run("stay Skeleton/GroundTrigger Ground", "contact Skeleton Bob 0 -8");
        }
        Assert.Contains("Excellent", Run("show"));
        // The time scale is checked right after this reset, without any wait.
        AudioPopups.instance.ResetEffects();
        Assert.Equal(1, Time.timeScale);

        // a long flight, but not right after a teleport, even with a kill popup in between
        Run("wait 6", "enter Teleport Bob", "move Bob 0 100", "wait 0.1");
        Spawn<Enemy>(Scenes.monsters[0], 8, 1);
        Run("contact Skeleton Bob 0 -8");
        Assert.DoesNotContain("Frequent flyer", Run("show"));
        // Frequent flyer shows only after the extra flight time, not right after the teleport.
        Run("wait 3", "move Bob 0 1.5", "wait 0.1");
        Assert.Contains("Frequent flyer", Run("show"));
    }

    [Fact]
    public void CameraFramesTrackersFadesTheSkyAndShakes()
    {
        Play("Level01");
        CameraControl control = Find<CameraControl>("_SPCamRig");
        Assert.Single(control.trackers);
        Run("move Bob 20 10", "wait 3");
        // Precision 0 compares the rounded values, so the camera is centred on Bob at x 20 with an
        // orthographic size of about 10.
        Assert.Equal(20, control.transform.position.x, 0);
        Assert.Equal(10, control.cam.orthographicSize, 0);

        // The disabled enemy becomes a second tracker. The camera then centres on the midpoint and
        // zooms out past 25.
        Spawn<Enemy>(Scenes.monsters[0], -80, 1).enabled = false;
        Assert.Equal(2, control.trackers.Count);
        Run("wait 5");
        Assert.Equal((control.trackers[0].position.x + control.trackers[1].position.x) / 2, control.transform.position.x, 0);
        Assert.True(control.cam.orthographicSize > 25);
        SpriteRenderer[] sky = Object.FindObjectsOfType<Sky>()[0].GetComponentsInChildren<SpriteRenderer>();
        // Sky alpha equals 1 - camSize / 5, so a camSize of 2 would give 0.6.
        Assert.Equal(1 - control.camSize / 5, sky[0].color.a, 3);
        Assert.True(sky[0].color.a < 1);
        Assert.Equal(control.transform.position.x, Object.FindObjectsOfType<Sky>()[0].transform.position.x, 0);

        // A dead enemy stays tracked for at least 0.1 s and is dropped by 2.2 s.
        Game.Find("Skeleton").GetComponent<Enemy>().Death(Vector2.zero, false);
        Run("wait 0.1");
        Assert.Equal(2, control.trackers.Count);
        Run("wait 2.1");
        Assert.Single(control.trackers);

        Run("contact Bob Ground 0 40");
        Vector3 shaken = control.cam.transform.localPosition;
        Assert.NotEqual(0, Math.Abs(shaken.x) + Math.Abs(shaken.y));
        // The shake offsets the camera by a nonzero amount, at most 0.8 on x, and it resets to the
        // rig-local (0, 0, -10) within 3 s.
        Assert.InRange(Math.Abs(shaken.x), 0, 0.8f);
        Run("wait 3");
        Assert.Equal(new Vector3(0, 0, -10), control.cam.transform.localPosition);

        // the first tracker destroyed while still listed (Retry takes the player away): the camera follows the next one
        Run("click _SPCamRig Retry", "wait 0.2", "move Bob 20 10", "wait 3");
        Assert.Equal(20, control.transform.position.x, 0);
    }

    [Fact]
    public void SceneryPlatformsTeleportsParallaxAndSounds()
    {
        Play("Level01");
        // 18 triangle indices means 6 triangles over 8 vertices.
        Assert.Equal(8, Find<MeshFilter>("Ground").mesh.vertices.Length);
        Assert.Equal(18, Find<MeshFilter>("Ground").mesh.triangles.Length);

        BoxCollider2D platform = Find<Platform>("Platform").platform;
        // The head entering the platform turns it into a trigger and disables the head collider.
        // Leaving reverses the trigger.
        Run("enter Platform Bob/Head");
        Assert.True(platform.isTrigger);
        Assert.False(Bob.playerHeadTrigger.headCollider.enabled);
        Run("exit Platform Bob/Head");
        Assert.False(platform.isTrigger);
        Assert.True(Bob.playerHeadTrigger.nearPlatform == false);

        Bob.monsterBottom.velocity = new Vector2(5, 5);
        Run("enter Teleport Bob");
        // The teleport places Bob at (25, 10, 0), zeroes his velocity and leaves two Flash clones.
        Assert.Equal(new Vector3(25, 10, 0), Bob.transform.position);
        Assert.Equal(Vector2.zero, Bob.monsterBottom.velocity);
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.name == "Flash(Clone)"));

        Transform near = Game.Find("Hills1").transform, far = Game.Find("Hills2").transform;
        Assert.Equal(20, near.position.z);
        float camX = Game.Find("_SPCamRig").transform.position.x;
        Run("wait 3");
        float moved = Game.Find("_SPCamRig").transform.position.x - camX;
        Assert.True(moved > 10);
        // Layers move by fixed fractions of the camera's travel. For a 15 unit pan, near moves to
        // 6 and far moves to 12.
        Assert.Equal(moved * 0.4f, near.position.x, 1);
        Assert.Equal(moved * 0.8f, far.position.x, 1);

        Assert.InRange(Find<AudioSource>("Torch").pitch, 0.8f, 1.2f);
        AudioSource[] howls = Game.Find("MonstersAudio").GetComponents<AudioSource>();
        Assert.Single(howls);
        Assert.InRange(howls[0].volume, 0.3f, 0.8f);
        Assert.StartsWith("Distant howl", howls[0].clip.name);

        Bob.Hit(1);
        Bob.Hit(1);
        // Two hits in a row leave only one grunt source on the sound object.
        Assert.Single(Bob.playerSounds.GetComponents<AudioSource>(), a => a.clip && a.clip.name.Contains("grunt"));
    }
}
