/*
 * Alarms its bat once the player is inside this trigger and in sight. Every physics step with the
 * player inside casts a ray of up to 20 units toward them, and only a layerMask hit nearer than
 * the player blocks the view. On a clear view it calls AlarmedSwitch and removes only this
 * component, leaving the collider in place.
 */
using UnityEngine;

public class BatTrigger : MonoBehaviour {
    public Bat mainScript;
    public LayerMask layerMask;
    bool obsticleInFront;
    bool alarmSwitch;



    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Player" && alarmSwitch == false)
        {

            Vector2 dir = collision.transform.position - transform.position;


            float dist = Vector2.Distance(transform.position, collision.transform.position);

            bool obsticle = false;
            RaycastHit2D hit;
            hit = Physics2D.Raycast(transform.position, dir, 20, layerMask);
            if (hit.collider != null)
            {
                if (hit.distance < dist)
                    obsticle = true;
            }

            if (!obsticle)
            {
                alarmSwitch = true;
                mainScript.AlarmedSwitch();
                Destroy(this);
            }
        }
    }
}
