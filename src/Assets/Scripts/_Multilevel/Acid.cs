/*
 * Damages and pushes the player on trigger contact, and removes itself when it touches a platform
 * or the ground. A body hit finds Player on the touched object and a head hit on its parent, and
 * either way the push goes along the line from this object's centre to the touched object's own
 * Rigidbody2D.
 */
using UnityEngine;

public class Acid : MonoBehaviour {
    public float launchVelocity;

    public float damage;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
           
            collision.gameObject.GetComponent<Player>().Hit(damage);

            Vector2 dir = collision.transform.position - transform.position;
            dir.Normalize();

            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(dir * launchVelocity);
        }
        else if (collision.tag == "PlayerHead")
        {
            collision.gameObject.GetComponentInParent<Player>().Hit(damage);

            Vector2 dir = collision.transform.position - transform.position;
            dir.Normalize();

            collision.gameObject.GetComponent<Rigidbody2D>().AddForce(dir * launchVelocity);
        }
        else if(collision.tag == "Platform" || collision.tag =="Ground")
        {
            Destroy(gameObject);
        }
    }
}
