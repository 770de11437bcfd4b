/*
 * Forwards a UI toggle for one player slot, chosen by playerIndex, to
 * MainGameManager.AddRemovePlayer and plays a yes or no sound.
 */
using UnityEngine;

public class MultiplayerUIIcon : MonoBehaviour {

    MainGameManager manager;

    public int playerIndex;

	void Awake () {
        manager = MainGameManager.instance;
    }

    public void SetPlayerActive() {
        manager.AddRemovePlayer(true, playerIndex);
        MusicManager.instance.PlaySFX(MusicManager.SoundType.uiYes);
    }

    public void SetPlayerInactive() {
        manager.AddRemovePlayer(false, playerIndex);
        MusicManager.instance.PlaySFX(MusicManager.SoundType.uiNo);
    }
}
