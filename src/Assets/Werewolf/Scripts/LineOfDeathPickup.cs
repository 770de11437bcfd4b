/*
 * On the first contact by a player body or head, spawns the laser prefab at the pickup, hands it
 * the touching player's index and calls the base Activate. pickupSwitch is set first, so repeated
 * contacts spawn nothing.
 */
using UnityEngine;

public class LineOfDeathPickup : Pickup
{
    public GameObject prefab;
    public bool pickupSwitch;

	private void OnTriggerEnter2D(Collider2D collision)
	{
        // Access player script
        if (collision.tag == "Player" || collision.tag == "PlayerHead")
        {
            if (pickupSwitch == false)
            {
                pickupSwitch = true;

                GameObject go = Instantiate(prefab, transform.position, Quaternion.identity);

                if (collision.tag == "Player")
                {
                    go.GetComponent<LineOfDeath>().multiplayerIndex = collision.GetComponent<Player>().playerIndex;
                }
                if (collision.tag == "PlayerHead")
                {
                    // Accessing parent script;
                    go.GetComponent<LineOfDeath>().multiplayerIndex = collision.GetComponentInParent<Player>().playerIndex;
                }

                Activate();
            }
        }
    }
}
