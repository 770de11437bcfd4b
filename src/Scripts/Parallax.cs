/*
 * Every frame, moves each object tagged "ParallaxItem" by the camera's movement since the last
 * frame. The movement is scaled by that object's depth, so deeper layers seem to lag behind.
 */
using System.Collections.Generic;
using UnityEngine;

public class Parallax : MonoBehaviour {
    
    public Transform cam;
    public List<Transform> backgrounds;
    public float damping;

    private Vector3 prevCamPosition;
    private float[] parallaxScales;

    void Start ()
    {
        GameObject[] bgs = GameObject.FindGameObjectsWithTag("ParallaxItem");
        for (int i = 0; i < bgs.Length; ++i)
        {
            backgrounds.Add(bgs[i].GetComponent<Transform>());
        }

        prevCamPosition = cam.position;
        parallaxScales = new float[backgrounds.Count];

        RecalculateScales();
    }

    void LateUpdate ()
    {
        for(int i = 0; i < backgrounds.Count; ++i)
        {
            float xParallax = backgrounds[i].position.x + (prevCamPosition.x - cam.position.x) * parallaxScales[i];
            float yParallax = backgrounds[i].position.y + (prevCamPosition.y - cam.position.y) * parallaxScales[i];

            Vector3 targetPos = new Vector3(xParallax, yParallax, backgrounds[i].position.z);
            // The target is rebuilt from the current position each frame, so damping just scales
            // the step. A damping of 0.5 moves half of the computed offset.
            backgrounds[i].position = Vector3.Lerp(backgrounds[i].position, targetPos, damping);
        }
        prevCamPosition = cam.position;
    }

    public void RecalculateScales()
    {
        for (int i = 0; i < backgrounds.Count; ++i)
        {
            // For example, z 10 gives -0.2. A camera move of +1 then shifts that layer +0.2. The
            // array is sized once in Start, so the list must not grow afterwards.
            parallaxScales[i] = backgrounds[i].position.z * -0.02f;
        }
    }
}
