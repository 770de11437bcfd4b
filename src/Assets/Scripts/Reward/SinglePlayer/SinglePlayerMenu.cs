/*
 * Builds the campaign level picker. On start it marks the session as a campaign and recomputes
 * which levels are unlocked from the stored high scores. It then fills a horizontal layout with
 * one tile per level, copying label, description, thumbnail, scene, threshold, lock state and high
 * score into each. StartLevel loads the scene of the level the drawer currently points at.
 */
using UnityEngine;

public class SinglePlayerMenu : MonoBehaviour 
{
    public GameObject arenaTile, layoutObject;
    public MainMenuDrawer drawer;

    [Header("Title Setup.")]
    public float tileWidth;
    public float spacesBetweenTiles;

    void Start ()
    {
        MainGameManager.instance.currentGameType = MainGameManager.GameType.Campain;

        MusicManager.instance.PlayMusic(MusicManager.MusicType.menu);

        MainGameManager.instance.RandomiseBlendColor(true);
        MainGameManager.instance.CursorEnabler(true);

        //Deffense Unlock.
        for (int i = 0; i < MainGameData.instance.levels.Count; i++)
        {
            if(i < MainGameData.instance.levels.Count - 1)
            {
                if (MainGameData.instance.levels[i].highScore >= MainGameData.instance.levels[i + 1].scoreToUnlock)
                    MainGameData.instance.levels[i + 1].unlocked = true;
                else
                    MainGameData.instance.levels[i + 1].unlocked = false;
            }
        }
        
        for (int i = 0; i < MainGameData.instance.levels.Count; i++)
        {
            // The layout grows by one tile width plus spacing for each level, so five levels add
            // five times that width.
            layoutObject.GetComponent<RectTransform>().sizeDelta += new Vector2(tileWidth + spacesBetweenTiles, 0);
            GameObject clone = Instantiate(arenaTile, layoutObject.transform);
            ArenaTile cloneScript = clone.GetComponent<ArenaTile>();
            cloneScript.labelString = MainGameData.instance.levels[i].label;
            cloneScript.descriptionString = MainGameData.instance.levels[i].description;
            cloneScript.thumbnailSprite = MainGameData.instance.levels[i].thumbnail;
            cloneScript.arena = MainGameData.instance.levels[i].sceneName;
            cloneScript.pointsToUnlock = MainGameData.instance.levels[i].scoreToUnlock;
            cloneScript.lockedImage.SetActive(!MainGameData.instance.levels[i].unlocked);

            // A best of 0 is treated as no score yet, and the high-score badge is hidden.
            if(MainGameData.instance.levels[i].highScore != 0)
            {
                cloneScript.highScoreGO.SetActive(true);
                cloneScript.highScore = MainGameData.instance.levels[i].highScore;
            }
            else
                cloneScript.highScoreGO.SetActive(false);
        }
    }

    public void StartLevel()
    {
        // The drawer index is cast to int, which truncates toward zero, and is then negated. A
        // drawer value of -2 therefore selects level 2.
        MainGameManager.instance.LoadScene(MainGameData.instance.levels[(int)drawer.currentLevelIndex * -1].sceneName);
    }

    public void LoadScene(string _sceneName)
    {
        MainGameManager.instance.LoadScene(_sceneName);
    }

    public void PlaySound(bool _yesNo)
    {
        if(_yesNo)
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiYes);
        else
            MusicManager.instance.PlaySFX(MusicManager.SoundType.uiNo);
    }
}
