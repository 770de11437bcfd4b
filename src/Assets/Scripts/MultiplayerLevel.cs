/*
 * Per-arena asset data: scene name, display text, thumbnail and tint colours; MainGameData fills
 * in index at startup.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "New M Level", menuName = "ATM/MultiplayerLevel")]
public class MultiplayerLevel : ScriptableObject
{
    public string label;
    public string sceneName;
    public Color[] colors;
    [HideInInspector] public int index;

    [TextArea(3, 20)] public string description;
    public Sprite thumbnail;
}
