/*
 * When a player body or head first enters the trigger, spawns numberOfGranades grenades at the
 * pickup. Each grenade gets a random impulse and spin and is tagged with that player's index, and
 * then the base Activate runs. pickupSwitch stops the burst from repeating on later contacts.
 */
using UnityEngine;

public class GranadePickup : Pickup
{
    public GameObject granadePrefab;
    public int numberOfGranades;
    public Vector2 spread;
    public bool pickupSwitch;

	private void OnTriggerEnter2D(Collider2D collision)
	{
        if (pickupSwitch == false)
		{
            // Access player script
            if (collision.tag == "Player" || collision.tag == "PlayerHead")
            {
                for (int i = 0; i < numberOfGranades; i++)
                {
                    GameObject go;
                    // Spawn granades
                    go = Instantiate(granadePrefab, transform.position, Quaternion.identity);
                    Rigidbody2D body = go.GetComponent<Rigidbody2D>();
                    // The sideways force is symmetric within ±spread.x, and the vertical force
                    // only pushes upward, from 0 to spread.y.
                    body.AddForce(new Vector2(Random.Range(-spread.x, spread.x), Random.Range(0, spread.y)));
                    body.AddTorque(Random.Range(-20f, 20f));
                    if (collision.tag == "Player")
                    {
                        // A body collider carries Player itself; a head collider finds it on a
                        // parent.
                        go.GetComponent<Granade>().playerIndex = collision.GetComponent<Player>().playerIndex;
                    }
                    else
                    {
                        // Accessing parent script;
                        go.GetComponent<Granade>().playerIndex = collision.GetComponentInParent<Player>().playerIndex;
                    }
                }
                Activate();
                pickupSwitch = true;
            }
        }
	}
}
