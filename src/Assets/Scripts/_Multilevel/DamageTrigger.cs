/*
 * Deals a fixed amount of damage to the player when their body or head enters; a head collider
 * finds Player on a parent object.
 */
using UnityEngine;

public class DamageTrigger : MonoBehaviour {
    public float damage;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.tag == "Player" || coll.tag == "PlayerHead")
        {
            Player p;
            if (coll.tag == "Player")
                p = coll.GetComponent<Player>();
            else
                p = coll.GetComponentInParent<Player>();

            p.Hit(damage);
        }


    }
}
