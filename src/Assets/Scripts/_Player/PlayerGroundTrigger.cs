/*
 * Keeps Player.grounded in step with this trigger overlapping Ground or Platform colliders, and
 * plays the land animation on entry.
 */
using UnityEngine;

public class PlayerGroundTrigger : MonoBehaviour
{
    public Player player;
    public Rigidbody2D rb;

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.tag == "Ground" || collision.tag == "Platform")
        {
            player.grounded = true;
        }
    }

    private void OnTriggerExit2D(Collider2D coll)
    {
        if (coll.tag == "Ground" || coll.tag == "Platform")
        {
            // Leaving any one ground collider clears the flag even if another still overlaps;
            // OnTriggerStay2D sets it again on the next physics step.
            player.grounded = false;
        }

        if (coll.tag == "Enemy")
        {
            player.grounded = false;
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Ground" || coll.tag == "Platform")
        {
            player.grounded = true;
            player.anim.SetTrigger("Land");
        }
    }
}
