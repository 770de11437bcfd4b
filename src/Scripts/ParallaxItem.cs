/*
 * Sets the object's z to parallaxScale on Awake, which Parallax turns into its scale. It also
 * saves the start position for ResetPosition.
 */
using UnityEngine;

public class ParallaxItem : MonoBehaviour {

    [Range(0, 50)]
    public int parallaxScale;
    Transform player;
    Vector3 startPos;

	void Awake ()
    {
        // set parallax depth and store starting position
        transform.position = new Vector3(transform.position.x, transform.position.y, parallaxScale);
        startPos = transform.position;
    }

    public void ResetPosition()
    {
        transform.position = startPos;
    }
}
