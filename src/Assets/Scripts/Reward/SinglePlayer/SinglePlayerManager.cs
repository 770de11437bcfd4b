/*
 * Runs one campaign level. It spawns the chosen player prefab at a start point, keeps a running
 * kill score, and handles death, respawn, pause and the end-of-match screen. Deaths use up lives,
 * each followed by a delayed respawn. On the last life the match ends once with a revive offer,
 * and the next death ends it for good. MatchEnd picks the result text and jingle from the score,
 * the next level's unlock threshold and the saved high score, then writes the new high score and
 * unlock state into MainGameData. Scene changes go through MainGameManager after the time scale is
 * restored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine;

public class SinglePlayerManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake so other scripts can reach the manager; if two exist, the last to wake is kept.
    /// </summary>
    public static SinglePlayerManager instance;

    [Header("References and Misc.")]
    public GameObject[] playerPrefab;
    Player player;
    public Animator menuAnim;
    public Button adReviveButton;
    public int maxPlayerLives;
    /// <summary>
    /// Turns true after the single revive offer, so the next death on the last life ends the match
    /// without one.
    /// </summary>
    bool adRevived = false;
    /// <summary>
    /// Starts at maxPlayerLives and drops by one on each death until it reaches 1, where deaths end
    /// the match instead.
    /// </summary>
    int playerLives;
    public Transform startPoint;
    public float roundTime;
    /// <summary>
    /// True only during the wait between a non-final death and the respawn.
    /// </summary>
    public bool playerDead;

    [Header("Middle Screen Stuff.")]
    public Text middleScreenText;
    public GameObject middleScreenTexts;
    public string nextLevelText;
    public string highScoreText;

    public CameraControl camControl;
    public Text matchScore, matchEnd;
    [TextArea]
    public string matchWonText, matchLostText, newHighScore, youCanDoBetter;
    public GameObject nextButton, deadBobLost, deadBobWin;

    [HideInInspector]
    public bool paused;

    /// <summary>
    /// Sum of every amount passed to ChangeMonsterScore; Retry never resets it, so it carries
    /// across lives.
    /// </summary>
    int score;
    [HideInInspector]
    public float roundTimer;

    MusicManager musicManager;
    AudioPopups audioPopups;


    private void Awake()
    {
        instance = this;
    }

    void Start ()
    {
        musicManager = MusicManager.instance;
        // Writing the index onto the prefab as well means clones made later by RespawnPlayer also
        // carry index 0.
        playerPrefab[MainGameManager.instance.speedSelected].GetComponent<Player>().m_playerIndex = 0;
        GameObject clone = Instantiate(playerPrefab[MainGameManager.instance.speedSelected], startPoint.position, startPoint.rotation);
        player = clone.GetComponent<Player>();
        player.m_playerIndex = 0;
        // Detached so the spawn point keeps its world position for every respawn, even if its old
        // parent moves.
        startPoint.SetParent(null);
        player.ChangeScoreText("0");
        roundTimer = roundTime;
        playerLives = maxPlayerLives;
        MainGameManager.instance.RandomiseBlendColor(false);
        MainGameManager.instance.CursorEnabler(false);

        int currentIndex = MainGameManager.instance.currentLevelIndex;

        // On the last level the best score is shown, or the text is hidden if it is 0. Otherwise,
        // if the next level is open, the best score is shown. If it is locked, the threshold is
        // shown instead: for a threshold of 500, that is nextLevelText followed by 500.
        if (currentIndex == MainGameData.instance.levels.Count - 1)
        {
            if(MainGameData.instance.levels[currentIndex].highScore != 0)
                middleScreenText.text = highScoreText + MainGameData.instance.levels[currentIndex].highScore;
            else 
                middleScreenTexts.SetActive(false);
        }
        else if(MainGameData.instance.levels[currentIndex + 1].unlocked)
            middleScreenText.text = highScoreText + MainGameData.instance.levels[currentIndex].highScore;
        else
            middleScreenText.text = nextLevelText + MainGameData.instance.levels[currentIndex + 1].scoreToUnlock;

        musicManager.PlayMusic(MusicManager.MusicType.arena);

        audioPopups = AudioPopups.instance;
    }

    private void Update()
    {
        // The paused flag set by PauseGame decides whether Escape closes the menu or opens it.
        if(Input.GetKeyDown(KeyCode.Escape))
            if(paused)
                menuAnim.SetTrigger("Back");
            else
                menuAnim.SetTrigger("OptionsOn");
    }

    public void ChangeMonsterScore(int _ammount)
    {
        score += _ammount;
        player.ChangeScoreText(score.ToString());
    }

    /// <summary>
    /// With maxPlayerLives 3, deaths one and two respawn the player as lives go from 3 to 2 to 1.
    /// Death three ends the match with the revive button enabled. After a revive, lives are still
    /// 1, so death four ends it with no revive.
    /// </summary>
    public void PlayerDeath()
    {
        if (playerLives == 1)
        {
            if (!adRevived)
            {
                MatchEnd(true);
                adRevived = true;
            }
            else
            {
                MatchEnd(false);
            }
        }
        else
        {
            playerDead = true;
            StartCoroutine(RetryDelayed(5));
            playerLives--;
        }
    }

    public void ReviveBtn()
    {
        // Disabling the button keeps the revive to one use, alongside adRevived.
        menuAnim.SetTrigger("Back");
        adReviveButton.interactable = false;
        Retry();
    }

    public void ReloadCurrentSceneBtn()
    {
        // Time.timeScale is global and would stay at 0 in the loaded scene, so the pause is
        // cleared first.
        PauseGame(0);
        MainGameManager.instance.LoadScene(SceneManager.GetActiveScene().name);
    }

    IEnumerator RetryDelayed(float _time)
    {
        // Scaled time, so the wait stalls while the game is paused.
        yield return new WaitForSeconds(_time);
        playerDead = false;
        Retry();
    }

    public void Retry()
    {
        // Each object tagged BoostPickup needs an Animator, since GetComponent is used without a
        // null check.
        GameObject[] boostPickups = GameObject.FindGameObjectsWithTag("BoostPickup");

        if(boostPickups.Length != 0)
        {
            for (int i = 0; i < boostPickups.Length; i++)
                boostPickups[i].GetComponent<Animator>().SetTrigger("Reset");
        }

        // Destroy takes effect at the end of the frame, and RespawnPlayer waits 0.1 s, so the old
        // player is gone before the new one appears.
        Destroy(GameObject.FindGameObjectWithTag("Player"));
        StartCoroutine(RespawnPlayer());
    }

    IEnumerator RespawnPlayer()
    {
        yield return new WaitForSeconds(0.1f);
        // No index is set here; the clone takes the 0 written onto the prefab in Start.
        player = Instantiate(playerPrefab[MainGameManager.instance.speedSelected], startPoint.position, startPoint.rotation).GetComponent<Player>();
    }

    public void QuitGame()
    {
        print("QuitGame!");
        Application.Quit();
    }

    /// <summary>
    /// Example with the next level locked at threshold 500: a score of 600 shows the won text and
    /// the next button, and 300 shows the lost text. With the next level open and a best of 400, a
    /// score of 450 shows the new-high-score text.
    /// </summary>
    public void MatchEnd(bool _enableAdRevive)
    {
        audioPopups.BulletTimeReset();

        adReviveButton.interactable = _enableAdRevive;
        menuAnim.SetTrigger("MatchEnd");

        matchScore.text = score.ToString();

        // On the last level there is no next level, so it counts as unlocked with a threshold of 0
        // and only the high-score cases can apply.
        bool lastLevel = MainGameManager.instance.currentLevelIndex == MainGameData.instance.levels.Count - 1;
        bool nextUnlocked = lastLevel || MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex + 1].unlocked;
        int nextUnlockScore = lastLevel ? 0 : MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex + 1].scoreToUnlock;
        // Read before the save below, so the comparison is against the previous best.
        int currentHighScore = MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex].highScore;

        if(!nextUnlocked && score >= nextUnlockScore)
        {
            matchEnd.text = matchWonText;
            nextButton.SetActive(true);
            musicManager.StopMusic();
            musicManager.PlaySFX(MusicManager.SoundType.jingleWin);
            DeadBobIcon(true);
        }
        else if (!nextUnlocked && score < nextUnlockScore)
        {
            matchEnd.text = matchLostText;
            nextButton.SetActive(false);
            musicManager.StopMusic();
            musicManager.PlaySFX(MusicManager.SoundType.jingleLost);
            DeadBobIcon(false);
        }
        else if (nextUnlocked && score > currentHighScore)
        {
            matchEnd.text = newHighScore;
            nextButton.SetActive(!lastLevel);
            musicManager.StopMusic();
            musicManager.PlaySFX(MusicManager.SoundType.jingleWin);
            DeadBobIcon(true);
        }
        else
        {
            matchEnd.text = youCanDoBetter;
            nextButton.SetActive(!lastLevel);
            musicManager.StopMusic();
            musicManager.PlaySFX(MusicManager.SoundType.jingleLost);
            DeadBobIcon(false);
        }

        if (score > MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex].highScore)
            MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex].highScore = score;

        // The unlock is stored here, so the won case also opens the next level for NextButton.
        if(!lastLevel && score >= MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex + 1].scoreToUnlock)
            MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex + 1].unlocked = true;

        audioPopups.ResetEffects();
        MainGameManager.instance.ResetSoundsAndEffects();
    }

    void DeadBobIcon(bool _win)
    {
        if(_win)
        {
            deadBobWin.SetActive(true);
            deadBobLost.SetActive(false);
        }
        else
        {
            deadBobWin.SetActive(false);
            deadBobLost.SetActive(true);
        }
    }


    public void NextButton()
    {
        // Loads the level after the current one; the button is only shown when one exists.
        PauseGame(0);
        MainGameManager.instance.LoadScene(MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex + 1].sceneName);
    }

    /// <summary>
    /// A value of 1 pauses; any other value resumes. Setting the time scale to 0 also freezes
    /// scaled-time coroutines such as RetryDelayed.
    /// </summary>
    public void PauseGame(int _pause)
    {
        if (_pause == 1)
        {
            MainGameManager.instance.CursorEnabler(true);
            Time.timeScale = 0f;
            paused = true;
        }
        else
        {
            MainGameManager.instance.CursorEnabler(false);
            Time.timeScale = 1f;
            paused = false;
        }
    }

    public void BackToMain()
    {
        PauseGame(0);
        MainGameManager.instance.LoadScene("_MainMenu");
    }

    public void BackToMap()
    {
        PauseGame(0);
        MainGameManager.instance.LoadScene("_SingleplayerMenu");
    }

    /// <summary>
    /// True plays the confirm sound and false the cancel sound.
    /// </summary>
    public void PlaySound(bool _yesNo)
    {
        if(_yesNo)
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiYes);
        else
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiNo);
    }
}
