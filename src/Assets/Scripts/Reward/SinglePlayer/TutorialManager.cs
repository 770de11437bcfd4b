/*
 * Runs the tutorial scene. It sets the game type to Tutorial in Awake and spawns the chosen player
 * prefab at the start point. It handles pause and the Escape menu. The first kill that reports a
 * score ends the tutorial: it records completion in PlayerPrefs under the key Tutorial and plays
 * the end animation.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public GameObject[] playerPrefab;
    public static TutorialManager instance;
    public Player player;
    public Animator menuAnim, tutorialEndAnim;
    public Transform startPoint;
    int score;
    bool paused;
    MainGameManager manager;
    bool tutorialInProgress = true;

    private void Awake()
    {
        instance = this;
        manager = MainGameManager.instance;
        // Set in Awake so the game type already reads Tutorial before any Start method runs.
        manager.currentGameType = MainGameManager.GameType.Tutorial;
    }

    void Start()
    {
        playerPrefab[MainGameManager.instance.speedSelected].GetComponent<Player>().m_playerIndex = 0;
        GameObject clone = Instantiate(playerPrefab[MainGameManager.instance.speedSelected], startPoint.position, startPoint.rotation);
        player = clone.GetComponent<Player>();
        startPoint.SetParent(null);
        MusicManager.instance.PlayMusic(MusicManager.MusicType.arena);
        manager.RandomiseBlendColor(false);
        manager.CursorEnabler(false);
    }

    private void Update()
    {
        // After the tutorial ends, Escape no longer opens or closes the menu.
        if (Input.GetKeyDown(KeyCode.Escape) && tutorialInProgress)
            if (paused)
                menuAnim.SetTrigger("Back");
            else
                menuAnim.SetTrigger("OptionsOn");
    }

    /// <summary>
    /// Same convention as the campaign pause: 1 pauses, and any other value resumes with time scale
    /// 1.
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

    /// <summary>
    /// Every call repeats the completion steps; the first call is what ends the tutorial.
    /// </summary>
    public void ChangeMonsterScore(int _ammount)
    {
        score += _ammount;
        player.ChangeScoreText(score.ToString());
        PlayerPrefs.SetInt("Tutorial", 1);
        tutorialInProgress = false;
        tutorialEndAnim.SetTrigger("Activate");
    }

    public void PlaySound(bool _yesNo)
    {
        if (_yesNo)
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiYes);
        else
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiNo);
    }

    public void BackToMain()
    {
        // Clears the pause first, because the time scale would otherwise stay at 0 after the scene
        // loads.
        PauseGame(0);
        MainGameManager.instance.LoadScene("_MainMenu");
    }

    public void QuitGame()
    {
        print("QuitGame!");
        Application.Quit();
    }
}
