/*
 * Makes the solid platform collider a trigger while a "PlayerHead" collider is inside this
 * trigger, so a player can pass through from below. It turns solid again when the head leaves.
 */
using UnityEngine;

public class Platform : MonoBehaviour {
    public BoxCollider2D platform;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHead")
        {
            platform.isTrigger = true;
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if (collision.tag == "PlayerHead")
        {
            platform.isTrigger = false;
        }
    }
}
