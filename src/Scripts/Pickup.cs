/*
 * Registers the child tagged "PlayerTracker" with the single-player or multiplayer camera rig,
 * chosen by game type, so the camera keeps the pickup in view. Activate plays the animation and
 * sound and removes that tracker again.
 */
using UnityEngine;

public class Pickup : MonoBehaviour {
    
    public AudioSource audiosource;

    CameraControl camControl;
    Transform tracker;
    Animator anim;

	void Awake () {
        if(MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain) {
            camControl = GameObject.Find("_SPCamRig").GetComponent<CameraControl>();
        } else {
            camControl = GameObject.Find("_MPCamRig").GetComponent<CameraControl>();
        }

        Transform[] children = GetComponentsInChildren<Transform>();
        foreach (Transform t in children) {
            // If several children carry the tag, the last one found is kept.
            if(t.tag == "PlayerTracker") {
                tracker = t;
            }
        }
        anim = GetComponent<Animator>();
    }

    void Start() {
        camControl.AddRemoveTracker(true, tracker);
    }

    public void Activate() {
        anim.SetTrigger("Activate");
        audiosource.Play();
        camControl.AddRemoveTracker(false, tracker);
    }

    public void Destroy() {
        Destroy(gameObject);
    }
}
