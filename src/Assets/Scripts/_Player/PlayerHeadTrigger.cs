/*
 * Turns the head collider off while this trigger overlaps a Platform and back on when it leaves.
 * Player reads nearPlatform to skip storing landing rebounds and small hops near platforms.
 */
using UnityEngine;

public class PlayerHeadTrigger : MonoBehaviour
{
    public CircleCollider2D headCollider;
    public bool nearPlatform;
        
    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.gameObject.tag == "Platform")
        {
            headCollider.enabled = false;
            nearPlatform = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.gameObject.tag == "Platform")
        {
            headCollider.enabled = true;
            nearPlatform = false;
        }
    }


}
