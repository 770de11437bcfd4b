/*
 * Runs one two-player arena match. Awake collects the spawn points tagged "MPSpawnPoint". Start
 * puts both players on two different random points, starts a countdown from roundLength, and
 * applies the music, cursor and icons chosen in MainGameManager. Update ticks the countdown, calls
 * RoundEnd when it runs out, and opens or closes the menu on Escape. PlayerDeath changes the
 * scores and starts a coroutine that respawns the dead player after a delay at a free spawn point.
 * PauseGame freezes play through Time.timeScale, and each scene-leaving method sets the time scale
 * back to 1 so the next scene runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class MultiplayerManager : MonoBehaviour {

    #region refs
    public List<Transform> playerSpawnPoints = new List<Transform>();
    public CameraControl camControl;
    public GameObject[] playerWinIcons;
    public Animator menuAnim;
    public Text timerText;
    public MultiplayerControls mpControls;
    #endregion

    public float roundLength;
    public float timeBeforeRespawn;
    public bool paused;

    public Text[] playerEndRoundScores;
    public GameObject[] playerEndRoundIcons;

    private int playerOneScore;
    private int playerTwoScore;

    public Text winnerText;
    public Text playerOneScoreLabel;
    public Text playerTwoScoreLabel;

    public Sprite[] playerIcons;
    public Image playerOneIcon;
    public Image playerTwoIcon;

    private float timer;
    private MainGameManager manager;
    private MusicManager musicManager;

    void Awake ()
    {
        // sort the list
        GameObject[] spawnPoints = GameObject.FindGameObjectsWithTag("MPSpawnPoint");
        for (int i = 0; i < spawnPoints.Length; ++i)
        {
            playerSpawnPoints.Add(spawnPoints[i].GetComponent<Transform>());
        }
        // Sorting by object name gives the spawn list a fixed order, whatever order
        // FindGameObjectsWithTag returns.
        playerSpawnPoints.Sort(delegate (Transform a, Transform b) {
            return a.gameObject.name.CompareTo(b.gameObject.name);
        });
    }

    void Start() {
        manager = MainGameManager.instance;
        musicManager = MusicManager.instance;

        // spawn players
        int playerOneSpawn = Random.Range(0, playerSpawnPoints.Count);
        Instantiate(manager.playerOne, playerSpawnPoints[playerOneSpawn].position, Quaternion.identity);
        int playerTwoSpawn = playerOneSpawn;
        // This keeps rerolling until player two gets a different point from player one, so it
        // needs at least two spawn points or it never exits.
        while(playerTwoSpawn == playerOneSpawn) {
            playerTwoSpawn = Random.Range(0, playerSpawnPoints.Count);
        }
        Instantiate(manager.playerTwo, playerSpawnPoints[playerTwoSpawn].position, Quaternion.identity);

        // roundLength is in minutes. For example, 2.5 becomes 150 seconds.
        timer = roundLength * 60;

        RefreshScoreTexts();
        musicManager.PlayMusic(MusicManager.MusicType.arena);
        manager.RandomiseBlendColor(false);

        manager.CursorEnabler(false);

        // The character indexes stored by the menu select the matching sprites from playerIcons.
        playerOneIcon.sprite = playerIcons[manager.playerOneCharacter];
        playerTwoIcon.sprite = playerIcons[manager.playerTwoCharacter];
    }

    void Update ()
    {
        // Round Timer
        timer -= Time.deltaTime;
        timerText.text = timer.ToString("#");
        if(timer < 0) {
            RoundEnd();
            // Setting the timer to 100 stops RoundEnd firing again on the next frame. While
            // paused, Time.deltaTime is 0, so the value stays put.
            timer = 100;
        }

        // Menu Stuff
        if (Input.GetKeyDown(KeyCode.Escape)) {
            // The paused flag, set by PauseGame, decides whether Escape closes or opens the
            // options menu.
            if(paused)
                menuAnim.SetTrigger("Back");
            else
                menuAnim.SetTrigger("OptionsOn");
        }
    }

    private void RoundEnd() {
        // A higher score lights only the winner's icon. A tie lights both players' icons.
        if(playerOneScore > playerTwoScore) {
            winnerText.text = "Player ONE is a WINNER!";
            playerWinIcons[manager.playerOneCharacter].SetActive(true);
        } else if(playerTwoScore > playerOneScore) {
            winnerText.text = "Player TWO is a WINNER!";
            playerWinIcons[manager.playerTwoCharacter].SetActive(true);
        } else {
            winnerText.text = "DRAW!";
            playerWinIcons[manager.playerOneCharacter].SetActive(true);
            playerWinIcons[manager.playerTwoCharacter].SetActive(true);
        }
        playerEndRoundScores[0].text = playerOneScore.ToString();
        playerEndRoundScores[1].text = playerTwoScore.ToString();
        menuAnim.SetTrigger("MPRoundEnd");
        // Time.timeScale becomes 0 here, so any respawn that is still waiting on its scaled-time
        // delay stays on hold.
        PauseGame(1);

        manager.ResetSoundsAndEffects();
    }

    public void PlayJingle() {
        musicManager.StopMusic();
        musicManager.PlaySFX(MusicManager.SoundType.jingleWin);
    }

    /// <summary>
    /// A kill by the opponent gives a point to the other player; any other death takes a point from
    /// the victim. For example, player 2 killed by player 1 gives playerOneScore +1, and a
    /// self-kill by player 1 gives -1. Scores can go below zero.
    /// </summary>
    public void PlayerDeath(bool _opponentKill, int _player)
    {
        if(_opponentKill) {
            if(_player == 2) {
                playerOneScore += 1;
            }
            if(_player == 1) {
                playerTwoScore += 1;
            }
        } else {
            if(_player == 1) {
                playerOneScore -= 1;
            }
            if(_player == 2) {
                playerTwoScore -= 1;
            }
        }

        StartCoroutine(RespawnPlayer(_player));
        RefreshScoreTexts();
    }

    // Respawn player function. Spawns player at random spawn point.
    IEnumerator RespawnPlayer(int _index)
    {
        // Wait...
        yield return new WaitForSeconds(timeBeforeRespawn);

        //Get our random integer
        int randomNumber = Random.Range(0, playerSpawnPoints.Count);

        //Control var for the loop
        bool result = false;

        //Lets find the spawnpoint that is free, spawn the prefab there, and set result to true
        while (!result)
        {
            //Check
            if (playerSpawnPoints[randomNumber].GetComponent<MPSpawnPoint>().avialable)
            {
                // Only the values 1 and 2 spawn a prefab, but any _index still ends the loop.
                if (_index == 1) Instantiate(manager.playerOne, playerSpawnPoints[randomNumber].position, Quaternion.identity);
                if (_index == 2) Instantiate(manager.playerTwo, playerSpawnPoints[randomNumber].position, Quaternion.identity);
                result = true;
            }
            //Lets check the other spawnpoints if the one with the number is not free
            else
            {
                // The search moves forward from the random index and wraps from the last point to
                // 0. If no point is available, this loop spins forever without yielding.
                if (randomNumber == playerSpawnPoints.Count - 1)
                {
                    randomNumber = 0;
                }
                else
                {
                    randomNumber++;
                }
            }
        }
        // reset player controls
        mpControls.ResetControls();
    }

    private void RefreshScoreTexts() {
        playerOneScoreLabel.text = playerOneScore.ToString();
        playerTwoScoreLabel.text = playerTwoScore.ToString();
    }

    public void LoadLevel(int _index) {
        SceneManager.LoadSceneAsync(_index);
        PauseGame(0);
    }

    public void QuitGame() {
        Application.Quit();
        PauseGame(0);
    }

    public void BackToMenu() {
        PauseGame(0);
        SceneManager.LoadSceneAsync("_MultiplayerMenu");
    }

    public void ReplayMatch() {
        PauseGame(0);
        SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
    }

    /// <summary>
    /// Passing 1 pauses and shows the cursor. Any other value resumes and hides the cursor.
    /// </summary>
    public void PauseGame(int _pause)
    {
        if (_pause == 1)
        {
            manager.CursorEnabler(true);
            Time.timeScale = 0f;
            paused = true;
        }
        else
        {
            manager.CursorEnabler(false);
            Time.timeScale = 1f;
            paused = false;
        }
    }

    public void PlaySound(bool _yesNo) {
        if(_yesNo) {
            musicManager.PlaySFX(MusicManager.SoundType.uiYes);
        } else {
            musicManager.PlaySFX(MusicManager.SoundType.uiNo);
        }
    }

}
