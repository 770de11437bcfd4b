/*
 * Plays multiplayer matches through Game's text commands and checks the results, mostly in the
 * text that show returns. The constructor goes to the multiplayer menu, starts a match and waits
 * 3.2 s until Arena01 is active, so each test begins on a fresh match. Tests mix commands such as
 * touch, contact and enter with direct calls and with spawns from Scenes.pickups, then read
 * scores, timer, menus, sounds and object counts. The scores show player one as Bob and player two
 * as Frank.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ArenaTests : GameTest
{
    /// <summary>
    /// Looked up by name at each use, so after a respawn they give the object that now bears the
    /// name.
    /// </summary>
    static Player Bob => Find<Player>("Bob");
    static Player Frank => Find<Player>("Frank");
    static MultiplayerManager Manager => Find<MultiplayerManager>("_MPCamRig");

    public ArenaTests()
    {
        ToMainMenu();
        Open("_MultiplayerMenu");
        Run("click MultiplayerMenu StartMatch", "wait 3.2");
        Assert.Equal("Arena01", Scene);
    }

    /// <summary>
    /// Copies are named with "(Clone)", which Game.Find and show both cope with, so commands can
    /// use the prefab name.
    /// </summary>
    static GameObject Spawn(GameObject prefab, float x, float y) =>
        Object.Instantiate(prefab, new Vector3(x, y, 0), Quaternion.identity);

    [Fact]
    public void MatchStartsWithBothPlayersTimerScoresMusicAndIcons()
    {
        // Each player must stand on a different point tagged MPSpawnPoint.
        Vector3[] points = GameObject.FindGameObjectsWithTag("MPSpawnPoint").Select(p => p.transform.position).ToArray();
        Assert.Contains(Bob.transform.position, points);
        Assert.Contains(Frank.transform.position, points);
        Assert.NotEqual(Bob.transform.position, Frank.transform.position);
        Assert.Equal(Find<Image>("Bar1"), Bob.healthBar);
        Assert.Equal(Find<Image>("Stamina2"), Frank.staminaBar);
        // One second into the 60 s round the timer reads 59, both scores are 0 and the arena music
        // plays.
        string screen = Run("wait 1", "show");
        Assert.Contains("Timer: 59", screen);
        Assert.Contains("PlayerOneScore: 0", screen);
        Assert.Contains("PlayerTwoScore: 0", screen);
        Assert.Contains("Music: Arena", screen);
        Assert.Contains("PlayerOneIcon: Bob icon", screen);
        Assert.Contains("PlayerTwoIcon: Frank icon", screen);
        Color tint = ((Material)Resources.Load("BlendMaterial")).GetColor("_TintColor");
        Assert.Contains(tint, MainGameData.instance.arenas[0].colors);
    }

    [Fact]
    public void TouchesDriveThePlayerOfTheirSideAndFollowARespawn()
    {
        // The ground trigger lets Frank jump; the touch at (1000, 600) falls on his side, and
        // holding 0.3 s fills only his jump bar.
        Run("enter Frank/GroundTrigger Ground", "touch 1000 600", "hold 0.3");
        Assert.True(Frank.jumpBarTr.localScale.y > 0);
        Assert.Equal(0, Bob.jumpBarTr.localScale.y);
        // Lifting releases the jump: Frank's body rises faster than 5 while Bob's stays still.
        Run("lift");
        Assert.True(Frank.monsterBottom.velocity.y > 5);
        Assert.Equal(0, Bob.monsterBottom.velocity.y);

        // After a death and 3.1 s, the new Frank is again the controls' player1 and touches still
        // drive him.
        Frank.Death(Vector2.zero, 10);
        Run("wait 3.1");
        Assert.Equal(Frank, Find<MultiplayerControls>("_MPCamRig").player1);
        Run("enter Frank/GroundTrigger Ground", "touch 1000 600", "hold 0.3", "lift");
        Assert.True(Frank.monsterBottom.velocity.y > 5);

        // one finger held on Frank's side while Bob's comes and goes: Bob jumps
        Run("enter Bob/GroundTrigger Ground", "touch 1000 600", "hold 0.2", "touch 300 200", "hold 0.3", "lift");
        // Lift ends the newest finger, so Bob's comes up first and he jumps; the last lift
        // releases Frank's finger.
        Assert.True(Bob.monsterBottom.velocity.y > 5);
        Run("lift");
    }

    [Fact]
    public void StompsCreditTheAttackerAndOwnDeathsCostAPoint()
    {
        // A stomp at speed 10 drops Frank to 80 health and bounces Bob up; one at 60 kills Frank
        // and player one scores.
        Run("contact Frank/Head Bob 0 -10");
        Assert.Equal(80, Frank.health);
        Assert.True(Bob.monsterBottom.velocity.y > 0);
        Run("contact Frank/Head Bob 0 -60", "wait 0.1");
        Assert.Contains("PlayerOneScore: 1", Run("show"));

        // With Bob on spawn points 1 and 2 for one frame each, Frank has to come back at point 3
        // three seconds later.
        Run("stay SpawnPoint1 Bob", "stay SpawnPoint2 Bob", "wait 3");
        Assert.Equal(Game.Find("SpawnPoint3").transform.position, Frank.transform.position);
        // Bob's Death call takes player one back from 1 to 0, and two spike contacts take player
        // two to -1.
        Bob.Death(Vector2.zero, 10);
        Assert.Contains("PlayerOneScore: 0", Run("show"));
        Run("wait 1", "contact Spikes Frank 0 -10", "contact Spikes Frank 0 -10");
        Assert.Contains("PlayerTwoScore: -1", Run("show"));
    }

    [Theory]
    [InlineData("Frank", "Player ONE is a WINNER!")]
    [InlineData("Bob", "Player TWO is a WINNER!")]
    [InlineData("", "DRAW!")]
    public void RoundEndsWithTheWinnerAndSilencedEffects(string loser, string text)
    {
        // With a loser killed early the other side wins 1 to 0; with none both stay at 0 and the
        // round is a draw.
        if (loser != "")
            Find<Player>(loser).Death(Vector2.zero, 0);
        // 58 + 1.5 + 0.6 s carries the round past its 60 s timer; the force field and line of
        // death come in just before the end so their muting can be checked.
        Run("wait 58");
        GameObject field = Object.Instantiate(Scenes.pickups[4].GetComponent<ForceFieldPickup>().forceField, Bob.transform);
        // a line of death still spinning at the end, its laser sound not yet on
        Run("wait 1.5");
        Spawn(Scenes.pickups[1].GetComponent<LineOfDeathPickup>().prefab, 0, 20).GetComponent<LineOfDeath>().castLayer = 0;
        Run("wait 0.6");
        string screen = Run("show");
        Assert.Contains("Winner: " + text, screen);
        // Each win panel shows unless its player lost, so a draw shows both.
        Assert.Equal(loser != "Bob", Game.Find("Menu/Bob wins").activeSelf);
        Assert.Equal(loser != "Frank", Game.Find("Menu/Frank wins").activeSelf);
        Assert.Contains("EndScore1: " + (loser == "Frank" ? 1 : 0), screen);
        Assert.Contains("EndScore2: " + (loser == "Bob" ? 1 : 0), screen);
        Assert.Contains("Menu: MPRoundEnd", screen);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(0, field.GetComponent<AudioSource>().volume);
        Assert.Equal(0, Object.FindObjectsOfType<LineOfDeath>()[0].GetComponentInChildren<AudioSource>(true).volume);

        // The win jingle plays with the music stopped, and replaying restores time scale 1.
        Run("click _MPCamRig PlayJingle");
        Assert.Contains("Sounds: Jingle Win", Run("show"));
        Assert.DoesNotContain("Music", Run("show"));
        Run("click _MPCamRig ReplayMatch", "wait 0.1");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseReplayMenusAndQuit()
    {
        // Escape opens the options; after pausing it shows Back as well, and PauseGame 0 resumes.
        Run("key Escape");
        Assert.Contains("Menu: OptionsOn", Run("show"));
        Run("click _MPCamRig PauseGame 1", "key Escape");
        Assert.Equal(0, Time.timeScale);
        Assert.Contains("Menu: OptionsOn, Back", Run("show"));
        Run("click _MPCamRig PauseGame 0");
        Assert.Equal(1, Time.timeScale);

        // Replaying from a pause gives a fresh round whose timer reads 60.
        Run("click _MPCamRig PauseGame 1", "click _MPCamRig ReplayMatch", "wait 0.1");
        Assert.Equal("Arena01", Scene);
        Assert.Contains("Timer: 60", Run("show"));
        Run("click _MPCamRig LoadLevel 9", "wait 0.1");
        Assert.Equal("Arena02", Scene);
        Run("click _MPCamRig BackToMenu", "wait 0.1");
        Assert.Equal("_MultiplayerMenu", Scene);
        Run("click MultiplayerMenu StartMatch", "wait 3.2", "click _MPCamRig QuitGame");
        Assert.True(Engine.quitRequested);
    }

    [Fact]
    public void BoostsSpawnFlashAndComeBackAndCratesBreak()
    {
        BoostSpawner spawner = Find<BoostSpawner>("BoostSpawner");
        float start = Time.time;
        Assert.Contains("BoostCounter: ", Run("show"));
        Assert.True(spawner.icon.activeSelf);
        // Polled in 0.02 s steps, up to 350 of them (7 s), until the first boost appears, which
        // should take between 3.7 and 6 s.
        for (int i = 0; i < 350 && Object.FindObjectsOfType<Pickup>().Length == 0; i++)
            Run("wait 0.02");
        Assert.InRange(Time.time - start, 3.7f, 6);
        Run("wait 0.02");
        Pickup boost = Object.FindObjectsOfType<Pickup>().Single();
        // The boost sits on the spawner, its icon hides and a Flash object exists.
        Assert.Equal(spawner.transform.position, boost.transform.position);
        Assert.False(spawner.icon.activeSelf);
        Assert.NotNull(Game.Find("Flash"));

        // Taken and destroyed, the boost is not back after 9.9 s but is within 0.2 s more.
        Run("enter " + boost.name + " Bob", "event " + boost.name + " Destroy", "wait 9.9");
        Assert.Empty(Object.FindObjectsOfType<Pickup>());
        Run("wait 0.2");
        Assert.Single(Object.FindObjectsOfType<Pickup>());

        GameObject only = new GameObject("OnlyHealth");
        // Limited to one spawn with only the health boost enabled, this spawner places one
        // HealthPickup at its own position, the origin, and then destroys itself.
        BoostSpawner limited = only.AddComponent<BoostSpawner>();
        limited.spawnCount = 1;
        limited.flash = spawner.flash;
        limited.counterTxt = spawner.counterTxt;
        limited.icon = spawner.icon;
        limited.boosts = spawner.boosts.Select(b => new MultiplayerBoost { prefab = b.prefab, enable = b.name == "HealthPickup" }).ToArray();
        Run("wait 0.1");
        Assert.False(limited);
        Assert.Single(Object.FindObjectsOfType<HealthPickup>(), p => p.transform.position == Vector3.zero);

        BoostSpawner none = new GameObject("None").AddComponent<BoostSpawner>();
        // With no boost enabled the spawner disables itself and logs this warning, matched word
        // for word.
        none.boosts = new[] { new MultiplayerBoost { prefab = spawner.boosts[0].prefab } };
        Run("wait 0.1");
        Assert.False(none.enabled);
        Assert.Contains("Warning: Boost spawner None needs at least 1 boost selected for it too work.", UnityEngine.Debug.log);

        // A contact at speed 5 leaves the crate as it is; each at 10 damages it: dented sprite,
        // cracked glow, then broken with one more HealthPickup.
        Run("contact Crate Bob 0 -5");
        Crate crate = Find<Crate>("Crate");
        Assert.Null(crate.sr.sprite);
        Run("contact Crate Bob 0 -10");
        Assert.Equal("Crate dented", crate.sr.sprite.name);
        Run("contact Crate Bob 0 -10");
        Assert.Equal("Glow cracked", crate.srGlow.sprite.name);
        int pickups = Object.FindObjectsOfType<HealthPickup>().Length;
        Run("contact Crate Bob 0 -10", "wait 0.1");
        Assert.False(crate);
        Assert.Equal(pickups + 1, Object.FindObjectsOfType<HealthPickup>().Length);
    }

    [Fact]
    public void PickupsHealKillAndCreditTheirTaker()
    {
        // The spawner is off so only the boosts spawned here are in play.
        Find<BoostSpawner>("BoostSpawner").enabled = false;
        // Frank is hurt to 80 first so the pickup visibly heals him to 100 with a full bar.
        Run("contact Frank/Head Bob 0 -10", "wait 1.1");
        Spawn(Scenes.pickups[0], 0, 15);
        Run("wait 0.1", "enter HealthPickup Frank");
        Assert.Equal(100, Frank.health);
        Assert.Equal(1, Find<Image>("Bar2").fillAmount);
        Assert.Contains("HealthPickup: Activate", Run("show"));

        // line of death: turns, then its rays kill what is in line, credited to its taker
        Run("move Bob -20 20", "move Frank 20 20");
        // Bob takes the line of death; 1.5 s later Frank is put 3 units along its first ray, which
        // kills him for player one.
        Spawn(Scenes.pickups[1], 0, 10);
        Run("wait 0.1", "enter LineOfDeathPickup Bob", "wait 1.5");
        LineOfDeath line = Object.FindObjectsOfType<LineOfDeath>().Single();
        Vector3 aim = (line.fireDirections[0].position - line.firePoints[0].position).normalized;
        Run("move Frank " + (line.firePoints[0].position.x + aim.x * 3) + " " + (line.firePoints[0].position.y + aim.y * 3), "wait 0.1");
        Assert.Contains("PlayerOneScore: 1", Run("show"));
        Assert.True(line.hitParticles[0].isPlaying);
        Run("wait 2.1");
        Assert.False(line);

        // grenades: one by the other player kills him for the taker, two under the floor are covered
        Run("wait 1", "move Frank 10 1.5", "move Bob -10 1.5");
        // Frank's pickup makes three grenades with his index; one goes by Bob and two are stopped
        // under the floor, so after 2.5 s none remain, Frank keeps full health and player two
        // scores.
        Spawn(Scenes.pickups[2], 10, 5);
        Run("wait 0.1", "enter GranadePickup Frank");
        Granade[] granades = Object.FindObjectsOfType<Granade>();
        Assert.Equal(3, granades.Length);
        Assert.All(granades, g => Assert.Equal(Frank.playerIndex, g.playerIndex));
        Run("move " + granades[0].name + " -10 1.5");
        granades[1].transform.position = granades[2].transform.position = new Vector3(10, -2, 0);
        granades[1].GetComponent<Rigidbody2D>().velocity = granades[2].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Run("wait 2.5");
        Assert.Empty(Object.FindObjectsOfType<Granade>());
        Assert.Equal(100, Frank.health);
        Assert.Contains("PlayerTwoScore: 1", Run("show"));

        // flying blades spare their owner and kill the other player
        Run("wait 3");
        Spawn(Scenes.pickups[3], 0, 10);
        Run("wait 0.1", "enter FlyingBladesPickup Frank", "wait 0.2");
        Assert.Equal(4, Object.FindObjectsOfType<FlyingBlade>().Length);
        // Two of the four blades are gone and player two reaches 2 while Frank, their owner, is
        // spared.
        Run("contact Blade0 Frank 1 1", "contact Blade1 Bob 1 1", "wait 0.1");
        Assert.Equal(2, Object.FindObjectsOfType<FlyingBlade>().Length);
        Assert.Contains("PlayerTwoScore: 2", Run("show"));

        // the force field rides on its taker, kills the other's head, switches off, and a second one replaces it
        Run("wait 3", "move Bob 0 1.5");
        Spawn(Scenes.pickups[4], 0, 3);
        Run("wait 0.1", "enter ForceFieldPickup Bob", "event ForceFieldPickup Destroy", "move Bob 5 5");
        // The field is Bob's child, so moving Bob to (5, 5) carries it along.
        ForceField field = Bob.GetComponentInChildren<ForceField>();
        Assert.Equal(new Vector3(5, 5, 0), field.transform.position);
        Run("enter Bob/ForceField(Clone) Frank/Head", "wait 0.1");
        Assert.Contains("PlayerOneScore: 2", Run("show"));
        Run("wait 5");
        // After 5 s the field's animator has Off set; a second field pickup touched by it destroys
        // the old field and leaves exactly one.
        Assert.True(field.anim.GetBool("Off"));
        Spawn(Scenes.pickups[4], 5, 5);
        Run("wait 0.1", "enter ForceFieldPickup Bob/ForceField(Clone)", "wait 0.1");
        Assert.False(field);
        Assert.Single(Bob.GetComponentsInChildren<ForceField>());
    }
}
