/*
 * Each frame it moves a fraction damp of the remaining gap toward the object tagged CamRig; with
 * damp 0.1, a 10-unit gap shrinks to 9.
 */
using UnityEngine;

public class Sky : MonoBehaviour
{
    public float damp;
    Transform camRig;

    private void Awake()
    {
        camRig = GameObject.FindGameObjectWithTag("CamRig").GetComponent<Transform>();
    }

    void Update ()
    {
        transform.position = Vector3.Lerp(transform.position, camRig.position, damp);
	}	
}
