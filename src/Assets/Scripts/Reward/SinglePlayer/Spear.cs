/*
 * Makes a thrown spear point along its flight, stick into ground or platforms, and damage the
 * player on contact.
 */
using UnityEngine;

public class Spear : MonoBehaviour
{
    public float damage;

    Rigidbody2D rb;
    BoxCollider2D boxColl;
    bool active = true;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        boxColl = GetComponent<BoxCollider2D>();
    }

    void Update()
    {
        if(active)
        {
            // The swapped Atan2 arguments give the angle from +Y, and 90 minus it gives the angle
            // from +X. Velocity (1,0) gives 90°, so the rotation is 0; velocity (0,1) gives a
            // rotation of 90.
            float angle = Mathf.Atan2(rb.velocity.x, rb.velocity.y) * Mathf.Rad2Deg;
            transform.rotation = Quaternion.Euler(0, 0, 90 - angle);
        }
    }

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if(coll.tag == "Ground" || coll.tag == "Platform")
        {
            // Stops the rotation from following a velocity that is about to become zero.
            active = false;

                if (rb.bodyType == RigidbodyType2D.Kinematic)
                {
                    Destroy(gameObject);
                }
                else
                {
                    // Non-kinematic spears freeze in place with their collider off, so they stay
                    // visible but no longer hit anything.
                    rb.bodyType = RigidbodyType2D.Static;
                    boxColl.enabled = false;
                }

            // A spear that stuck is removed after ten seconds.
            Destroy(gameObject, 10);
        }

        else if(coll.tag == "Player" || coll.tag == "PlayerHead")
        {
            Player playerScript;

            // A hit on the head collider finds the Player script on a parent object.
            if (coll.tag == "Player")
                playerScript = coll.GetComponent<Player>();
            else
                playerScript = coll.GetComponentInParent<Player>();

            playerScript.Hit(damage);
            Destroy(gameObject);
        }
        else if (coll.tag == "DamageZone")
        {
            Destroy(gameObject);
        }

    }
}
