/*
 * Asset holding one single-player level, created from the editor's Create menu: its scene, display
 * data, monster spawn settings, unlock score and high score.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New S Level", menuName = "ATM/SinglePlayerLevel")]
public class SingleplayerLevel : ScriptableObject
{
    public string label;
    public string sceneName;
    public Color[] colors;

    [TextArea(3, 20)]
    public string description;

    public Sprite thumbnail;

    [HideInInspector]
    public int index;

    public int scoreToUnlock;

    public int maxNumberOfMonsters;
    public float initialTimeToSpawn;
    public float timeReduction;
    public float minTimeToSpawn;
    public int highScore;

    public bool unlocked = true;
}
