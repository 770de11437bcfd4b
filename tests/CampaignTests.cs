/*
 * Drives the campaign levels and the tutorial through the GameTest helpers: each test reaches a
 * scene with Open or Play, feeds scripted input lines to Run, then checks component fields and the
 * text the "show" command returns. Several tests depend on state set earlier in the same test.
 * Examples are the Speed pref and the two-player match run before a later scene opens, or level
 * progress written to MainGameData before a scene reloads. Most waits sit just past the delay
 * being checked, such as 3.1 or 3.2 s after a scene change, so shortening them changes what the
 * game has done by the next assert.
 */
using UnityEngine;
using Xunit;

public class CampaignTests : GameTest
{
    /// <summary>
    /// Looks the player up by name on every access, so after a respawn it returns the object that
    /// now carries the name; while Bob is dead, Game.Find throws ArgumentException instead.
    /// </summary>
    static Player Bob => Find<Player>("Bob");

    /// <summary>
    /// Passes through the main menu before opening the level, so every level starts from the same
    /// menu path.
    /// </summary>
    static void Play(string level)
    {
        ToMainMenu();
        Open(level);
    }

    /// <summary>
    /// Matches by name prefix, so copies whose names gained a suffix when they were instantiated
    /// still count.
    /// </summary>
    static int Alive(string name) => Object.FindObjectsOfType<Enemy>().Count(e => e.name.StartsWith(name));

    // a two-player match with Bob as player two leaves index 2 in his shared prefab
    static void ArenaMatchWithBobAsPlayerTwo()
    {
        ToMainMenu();
        Open("_MultiplayerMenu");
        // The final 3.1 s wait covers the loading screen, as Open's wait does.
        Run("click MultiplayerMenu PlayerOneBtn", "click MultiplayerMenu PlayerTwoBtn", "click MultiplayerMenu PlayerTwoBtn",
            "click MultiplayerMenu StartMatch", "wait 3.1");
    }

    [Fact]
    public void TutorialOpensThePortalSpawnsTheMonsterAndEndsOnTheKill()
    {
        // With Speed at 2 the multiplayer menu selects the prefabs from index 8 on, which is why
        // Bob's jump force below is compared with players[8].
        PlayerPrefs.SetInt("Speed", 2);
        ArenaMatchWithBobAsPlayerTwo();
        Open("_MainMenu");
        // StartGame lands in the tutorial because no Tutorial pref is set here; the menu tests
        // that set it to 1 reach the campaign menu instead.
        Run("click MainMenuCanvas StartGame", "wait 3.2");
        Assert.Equal("_Tutorial", Scene);
        Assert.Equal(Scenes.players[8].GetComponent<Player>().yJumpForce, Bob.yJumpForce);
        // Bob is grounded first, so the 0.3 s hold charges a jump that fires on lift.
        Run("enter Bob/GroundTrigger Ground", "touch 300 300", "hold 0.3", "lift");
        Assert.True(Bob.monsterBottom.velocity.y > 0);

        Run("stay TutorialEvent Bob 1.5", "exit TutorialEvent Bob", "stay TutorialEvent Bob 1.5");
        Assert.DoesNotContain("Portal", Run("show"));
        // The portal stays off after the first two stays and is active after this further 0.6 s.
        Run("stay TutorialEvent Bob 0.6");
        Assert.Contains("Portal: Activate", Run("show"));

        Run("enter TutorialTapTrigger Bob", "stay TutorialTapTrigger Bob");
        Assert.Contains("TapHint: OnOff", Run("show"));
        Run("exit TutorialTapTrigger Bob");
        Assert.DoesNotContain("TapHint", Run("show"));

        // The pause must be lifted again, because the spawner stay below needs game time to pass.
        Run("key Escape");
        Assert.Contains("PauseMenu: OptionsOn", Run("show"));
        Run("click TutorialManager PauseGame 1");
        Assert.Equal(0, Time.timeScale);
        Run("click TutorialManager PauseGame 0");

        Assert.Equal(0, Alive("Skeleton"));
        // The spawner needs a 1.1 s stay; the extra 0.1 s lets the skeleton appear before
        // counting.
        Run("stay TutorialSpawner Bob 1.1", "wait 0.1");
        Assert.Equal(1, Alive("Skeleton"));
        // a soft landing on its head kills it too
        Run("move Bob 15 4", "contact Skeleton Bob 0 -1", "wait 0.1");
        Assert.Equal(0, Alive("Skeleton"));
        Assert.Contains("TutorialEndCanvas: Activate", Run("show"));
        // Clears the trigger left by the earlier Escape, so the next show reflects only the new
        // key press; once the tutorial has ended, Escape no longer opens the pause menu.
        Find<Animator>("PauseMenu").ResetTrigger("OptionsOn");
        Run("key Escape");
        Assert.DoesNotContain("PauseMenu", Run("show"));

        Run("click TutorialEndCanvas BackToMain", "wait 3.2");
        Assert.Equal("_SingleplayerMenu", Scene);
        Open("_Tutorial");
        // TutorialManager's BackToMain goes to the main menu, and StartGame from there now skips
        // the tutorial and reaches the campaign menu.
        Run("click TutorialManager BackToMain", "wait 3.2");
        Run("click MainMenuCanvas StartGame", "wait 3.2");
        Assert.Equal("_SingleplayerMenu", Scene);
    }

    [Fact]
    public void LevelStartSetsThePlayerScoreColourAndMiddleText()
    {
        Play("Level01");
        // The start point (0, 1.5, 0) is also where Bob respawns after a death.
        Assert.Equal(new Vector3(0, 1.5f, 0), Bob.transform.position);
        string screen = Run("show");
        Assert.Contains("Player1Score: 0", screen);
        // With no high score yet, the middle text gives the points needed for the next level, 3
        // for Level01; with the next level unlocked and a score of 14 stored, it shows the high
        // score instead.
        Assert.Contains("MiddleText: Next level at: 3", screen);
        Assert.Contains("Music: Arena", screen);
        // The blend material's tint must be one of this level's colours.
        Color tint = ((Material)Resources.Load("BlendMaterial")).GetColor("_TintColor");
        Assert.Contains(tint, MainGameData.instance.levels[0].colors);

        MainGameData.instance.levels[1].unlocked = true;
        MainGameData.instance.levels[0].highScore = 14;
        Open("Level01");
        Assert.Contains("MiddleText: High score: 14", Run("show"));
    }

    [Fact]
    public void TouchChargesJumpsHopsAndFlaps()
    {
        // As in the tutorial, the arena match runs first, so Level01 is played after the
        // two-player setup.
        ArenaMatchWithBobAsPlayerTwo();
        Open("_SingleplayerMenu");
        Open("Level01");
        Run("enter Bob/GroundTrigger Ground", "touch 300 300", "hold 0.3");
        // After a 0.3 s hold the jump bar is between 0.2 and 0.35 of full, and it empties on
        // release.
        Assert.InRange(Bob.jumpBarTr.localScale.y, 0.2f, 0.35f);
        Run("lift");
        float charged = Bob.monsterBottom.velocity.y;
        // A 0.3 s charge gives an upward speed between 5 and 9.
        Assert.InRange(charged, 5, 9);
        Assert.Equal(0, Bob.jumpBarTr.localScale.y);

        // a hard landing, then a short tap: an instant jump from the landing's force
        Run("wait 0.2");
        // Velocity is zeroed before each case, so the value read afterwards comes only from the
        // new jump.
        Bob.monsterBottom.velocity = Vector2.zero;
        Run("contact Bob Ground 0 15", "touch 300 300", "lift");
        Assert.Equal(12, Bob.monsterBottom.velocity.y, 2);

        // later, a short tap only hops in the facing direction
        Bob.monsterBottom.velocity = Vector2.zero;
        // After 0.5 s the landing no longer counts, so the tap hops at (-3, 6), toward negative x.
        Run("wait 0.5", "touch 300 300", "lift");
        Assert.Equal(-3, Bob.monsterBottom.velocity.x, 1);
        Assert.Equal(6, Bob.monsterBottom.velocity.y, 1);

        // in the air, a short tap flaps the arms while stamina lasts
        Run("exit Bob/GroundTrigger Ground");
        Bob.monsterBottom.velocity = Vector2.zero;
        // Four taps from rest bring the upward speed to 24 and leave the stamina bar near 0.1.
        for (int i = 0; i < 4; i++)
            Run("touch 300 300", "lift");
        Assert.Equal(24, Bob.monsterBottom.velocity.y, 0);
        Assert.InRange(Bob.staminaBar.fillAmount, 0.05f, 0.15f);
    }

    [Fact]
    public async Task WavesSpawnFromFreeSpawnersUpToTheMaximum()
    {
        Play("Level01");
        Run("wait 3");
        // After 3 s exactly one enemy exists.
        Assert.Single(Object.FindObjectsOfType<Enemy>());
        Run("stay Spawner1 Bob/Head");
        // the interval shrinks 5.5, 5, 4.5: three more by 15 s, none from the spawner holding the player's head
        Run("wait 5.6");
        Enemy second = Object.FindObjectsOfType<Enemy>().Last();
        // Beyond x = 10, so it came from a spawner other than the one holding Bob's head.
        Assert.True(second.transform.position.x > 10);
        Run("wait 9.6");
        Enemy[] enemies = Object.FindObjectsOfType<Enemy>();
        // Four is the cap here: 10 more seconds add none.
        Assert.Equal(4, enemies.Length);
        // Level01's waves only hold skeletons and rabbits.
        Assert.All(enemies, e => Assert.True(e.enemyType == EnemyType.Skeleton || e.enemyType == EnemyType.Rabbit));
        Run("wait 10");
        Assert.Equal(4, Object.FindObjectsOfType<Enemy>().Length);
        // with the player in both spawners nothing spawns and the game runs on; a free one spawns again
        Run("stay Spawner2 Bob/Head");
        enemies[0].Death(Vector2.zero, false);
        // The wait runs on another task with a 10 s limit, so a spawner loop that finds no free
        // spawner fails with a timeout instead of hanging.
        await Task.Run(() => Run("wait 4.1")).WaitAsync(TimeSpan.FromSeconds(10));
        // One enemy is killed and none replaces it while both spawners hold the head; leaving
        // Spawner2 lets the next 4.1 s refill to four.
        Assert.Equal(3, Object.FindObjectsOfType<Enemy>().Length);
        Run("exit Spawner2 Bob/Head", "wait 4.1");
        Assert.Equal(4, Object.FindObjectsOfType<Enemy>().Length);
    }

    /// <summary>
    /// Places the prefab at (x, 1) and waits 0.1 s before returning it; as the names used later
    /// show, 0 is the skeleton, 1 the rabbit, 2 the mummy and 3 the vampire.
    /// </summary>
    static GameObject Spawn(int monster, float x)
    {
        GameObject m = Object.Instantiate(Scenes.monsters[monster], new Vector3(x, 1, 0), Quaternion.identity);
        Run("wait 0.1");
        return m;
    }

    [Fact]
    public void MonstersTurnSeeChaseAndAttack()
    {
        Play("Level02");
        // Wave spawning is switched off, so only hand-spawned monsters exist.
        Find<EnemiesWavesSpawner>("EnemiesWavesSpawner").enabled = false;
        Enemy skeleton = Spawn(0, 6).GetComponent<Enemy>();
        int direction = skeleton.direction;
        // a wall, then the platform's edge (a ledge): each turns the monster and it walks back
        Run("enter Skeleton/WallTrigger Ground", "wait 1");
        Assert.Equal(-direction, skeleton.direction);
        Assert.True(skeleton.rb.velocity.x * direction < 0);
        // Placed at (10, 7.25), the skeleton reaches the platform edge within 2 s and turns back
        // to its first direction.
        Run("move Skeleton 10 7.25", "wait 2");
        Assert.Equal(direction, skeleton.direction);
        Assert.True(skeleton.rb.velocity.x * direction > 0);

        // it chases the player it sees, and turns back once past
        Run("move Skeleton 6 1", "stay Skeleton/RangeTrigger Bob", "wait 1");
        Assert.True(skeleton.rb.velocity.x < 0);
        Run("wait 1.5");
        Assert.True(Find<Animator>("Skeleton").GetBool("Attack"));
        Assert.True(skeleton.rb.velocity.x > 0);

        Run("event Skeleton SpearThrow", "event Skeleton PlayAttackSound");
        Assert.Contains("Skeleton attack", Run("show"));
        // The spear flies toward Bob: the sign of its x velocity matches the side he is on.
        Assert.True((Bob.transform.position.x - skeleton.transform.position.x) * Find<Rigidbody2D>("Spear").velocity.x > 0);
        Run("enter Spear Bob", "wait 0.1");
        // One spear hit takes 20 health, and the bar shows 0.8, so full health is 100.
        Assert.Equal(80, Bob.health);
        Assert.Contains("Bar1: filled 0.8", Run("show"));
        Run("event Skeleton SpearThrow", "enter Spear Ground");
        // A spear hitting the ground becomes static and stays there.
        Assert.Equal(RigidbodyType2D.Static, Find<Rigidbody2D>("Spear").bodyType);

        Enemy mummy = Spawn(2, 15).GetComponent<Enemy>();
        Run("stay Mummy/RangeTrigger Bob", "wait 0.1");
        direction = mummy.direction;
        // Throwing turns the mummy around; the grenade, placed near Bob and stopped, is gone after
        // 2.5 s and leaves him hurt but alive.
        Run("event Mummy GranadeThrow", "move Granade 4.5 1.5");
        Assert.Equal(-direction, mummy.direction);
        Find<Rigidbody2D>("Granade").velocity = Vector2.zero;
        Run("wait 2.5");
        Assert.Empty(Object.FindObjectsOfType<Granade>());
        Assert.InRange(Bob.health, 1, 79);

        Spawn(3, -5);
        float health = Bob.health;
        Run("stay Vampire/RangeTrigger Bob", "wait 0.1", "event Vampire VomitAcid", "enter Acid Bob");
        // The vomit makes three acid objects, and one touching Bob takes 10 health.
        Assert.Equal(3, Object.FindObjectsOfType<Acid>().Length);
        Assert.Equal(health - 10, Bob.health);

        Enemy rabbit = Spawn(1, 4).GetComponent<Enemy>();
        Run("stay Rabbit/RangeTrigger Bob", "wait 0.1");
        float vy = rabbit.rb.velocity.y;
        Run("event Rabbit Bite");
        // A bite adds 6 to the rabbit's upward speed.
        Assert.Equal(vy + 6, rabbit.rb.velocity.y, 3);

        Bob.monsterBottom.velocity = Vector2.zero;
        // A contact with normal (0, -8) kills the rabbit: it leaves a corpse, bounces Bob upward
        // and scores one point.
        Run("contact Rabbit Bob 0 -8", "wait 0.1");
        Assert.Null(Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e == rabbit));
        Assert.NotNull(Game.Find("Rabbit corpse"));
        Assert.True(Bob.monsterBottom.velocity.y > 0);
        Assert.Contains("Player1Score: 1", Run("show"));
    }

    [Fact]
    public void HitsHurtDeathsCostLivesAndTheLastOneEndsTheMatch()
    {
        Play("Level01");
        Find<EnemiesWavesSpawner>("EnemiesWavesSpawner").enabled = false;
        // Thorns take 10 health and flash the health bar; a spikes contact takes 50 more and
        // throws Bob upward.
        Run("enter Thorns Bob");
        Assert.Equal(90, Bob.health);
        Assert.Contains("HealthFlash1: Activate", Run("show"));
        Run("contact Spikes Bob 0 -10");
        Assert.Equal(40, Bob.health);
        Assert.True(Bob.monsterBottom.velocity.y > 0);

        // The score is set to 3 before the deaths so the later match end shows it; it becomes 4
        // after the revive.
        SinglePlayerManager.instance.ChangeMonsterScore(3);
        // Two of the three lives: each death leaves a corpse and removes Bob, and 5.1 s later he
        // respawns at the start without ending the match.
        for (int life = 3; life > 1; life--)
        {
            Run("move Bob 5 5");
            Bob.Death(Vector2.up, 10);
            Run("wait 0.1");
            Assert.NotNull(Game.Find("Bob corpse"));
            Assert.Throws<ArgumentException>(() => Game.Find("Bob"));
            Run("wait 5.1");
            Assert.Equal(new Vector3(0, 1.5f, 0), Bob.transform.position);
            Assert.DoesNotContain("MatchEnd", Run("show"));
        }

        // Two spikes contacts kill Bob a third time, and the match ends with the revive button
        // enabled.
        Run("contact Spikes Bob 0 -10", "contact Spikes Bob 0 -10", "wait 0.1");
        Assert.Contains("Menu: MatchEnd", Run("show"));
        Assert.True(SinglePlayerManager.instance.adReviveButton.interactable);

        // the one revive: the round goes on with the score kept
        Assert.Equal("ReviveButton is disabled", Run("click Menu/ReviveButton ReviveBtn", "click Menu/ReviveButton ReviveBtn", "wait 0.2"));
        Assert.Single(Object.FindObjectsOfType<Player>());
        Assert.Contains("Menu: MatchEnd, Back", Run("show"));
        Assert.Equal(new Vector3(0, 1.5f, 0), Bob.transform.position);
        SinglePlayerManager.instance.ChangeMonsterScore(1);
        Assert.Contains("Player1Score: 4", Run("show"));
        // A death after the revive ends the match for good: the button stays disabled and the
        // match score stays 4.
        Bob.Death(Vector2.up, 10);
        Run("wait 6");
        Assert.Equal("ReviveButton is disabled", Run("click Menu/ReviveButton ReviveBtn"));
        Assert.Throws<ArgumentException>(() => Game.Find("Bob"));
        Assert.Contains("MatchScore: 4", Run("show"));
    }

    /// <summary>
    /// A score of 3 unlocks the next level and 2 does not; with the next level already open, 9
    /// beats a high score of 8 and 8 does not.
    /// </summary>
    [Theory]
    [InlineData(3, false, 0, "You unlocked the next level!", "Jingle Win", "DeadBobWin")]
    [InlineData(2, false, 0, "Not enough points to unlock the next level.", "Jingle Lost", "DeadBobLost")]
    [InlineData(9, true, 8, "New high score!", "Jingle Win", "DeadBobWin")]
    [InlineData(8, true, 8, "You can do better!", "Jingle Lost", "DeadBobLost")]
    public void MatchEndShowsItsOutcomeAndKeepsProgress(int score, bool nextUnlocked, int highScore, string text, string jingle, string icon)
    {
        Play("Level01");
        MainGameData.instance.levels[0].highScore = highScore;
        MainGameData.instance.levels[1].unlocked = nextUnlocked;
        SinglePlayerManager.instance.ChangeMonsterScore(score);
        SinglePlayerManager.instance.MatchEnd(false);
        string screen = Run("show");
        Assert.Contains("MatchEnd: " + text, screen);
        Assert.Contains("Sounds: " + jingle, screen);
        Assert.DoesNotContain("Music:", screen);
        Assert.True(Game.Find("Menu/" + icon).activeSelf);
        // The next button follows the unlock rule: at least 3 points, or the next level already
        // open.
        Assert.Equal(score >= 3 || nextUnlocked, SinglePlayerManager.instance.nextButton.activeSelf);

        Open("_SingleplayerMenu");
        // Booting again and reading the levels checks that the match end kept the larger high
        // score and the unlock in the new run.
        Game.Boot();
        Game.Wait(0.1f);
        Assert.Equal(Math.Max(score, highScore), MainGameData.instance.levels[0].highScore);
        Assert.Equal(score >= 3 || nextUnlocked, MainGameData.instance.levels[1].unlocked);
    }

    [Fact]
    public void MatchEndButtonsAndPause()
    {
        Play("Level01");
        Run("key Escape");
        Assert.Contains("Menu: OptionsOn", Run("show"));
        Run("click _SPCamRig PauseGame 1");
        Assert.Equal(0, Time.timeScale);
        // Pausing shows the default cursor; resuming brings back the empty cursor and a time scale
        // of 1.
        Assert.Contains("Cursor: DefaultCursor", Run("show"));
        Run("key Escape");
        Assert.Contains("Menu: OptionsOn, Back", Run("show"));
        Run("click _SPCamRig PauseGame 0");
        Assert.Equal(1, Time.timeScale);
        Assert.Contains("Cursor: EmptyCursor", Run("show"));

        MainGameData.instance.levels[1].unlocked = true;
        foreach ((string button, string scene) in new[] { ("NextButton", "Level02"), ("ReloadCurrentSceneBtn", "Level02"),
            ("BackToMap", "_SingleplayerMenu") })
        {
            // Each button is clicked while paused, and the new scene must run at time scale 1, so
            // leaving through a button also resumes time.
            Run("click _SPCamRig PauseGame 1", "click _SPCamRig " + button, "wait 3.2");
            Assert.Equal(scene, Scene);
            Assert.Equal(1, Time.timeScale);
        }
        Open("Level01");
        Run("click _SPCamRig BackToMain", "wait 3.2");
        Assert.Equal("_MainMenu", Scene);
        // the last level in the list: nothing to unlock and no next level
        MainGameData.instance.levels.RemoveAt(2);
        Open("Level02");
        SinglePlayerManager.instance.ChangeMonsterScore(1);
        SinglePlayerManager.instance.MatchEnd(false);
        Assert.Contains("MatchEnd: New high score!", Run("show"));
        Assert.False(SinglePlayerManager.instance.nextButton.activeSelf);
        Run("click _SPCamRig QuitGame");
        Assert.True(Engine.quitRequested);
    }
}
