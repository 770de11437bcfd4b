/*
 * Keeps an object in the camera's tracked set for a fixed time. Awake picks the camera rig by name
 * according to the current game type. Start registers the transform, and a coroutine removes it
 * after timeBeforeExpires and destroys the object one second later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tracker : MonoBehaviour
{
    public float timeBeforeExpires;
    CameraControl camControl;
    MainGameManager manager;

    private void Awake()
    {
        manager = MainGameManager.instance;

        if(manager.currentGameType == MainGameManager.GameType.Campain)
            camControl = GameObject.Find("_SPCamRig").GetComponent<CameraControl>();
        else if (manager.currentGameType == MainGameManager.GameType.Multiplayer)
            camControl = GameObject.Find("_MPCamRig").GetComponent<CameraControl>();
        else if (manager.currentGameType == MainGameManager.GameType.Tutorial)
            camControl = GameObject.Find("_TUTORIALCamRig").GetComponent<CameraControl>();
    }

    private void Start()
    {
        camControl.AddRemoveTracker(true, transform);
        StartCoroutine(ExpireTracker());
    }

    IEnumerator ExpireTracker()
    {
        yield return new WaitForSeconds(timeBeforeExpires);
        camControl.AddRemoveTracker(false, transform);
        // The object outlives its removal from tracking by one second.
        Destroy(gameObject, 1);
    }
}
