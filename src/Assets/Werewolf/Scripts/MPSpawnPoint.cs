/*
 * Marks the spawn point unavailable while a Player-tagged collider stays in its trigger, and
 * available again when one leaves.
 */
using UnityEngine;

public class MPSpawnPoint : MonoBehaviour
{
    public bool avialable;

	private void OnTriggerStay2D(Collider2D collision)
	{
		if(collision.tag == "Player")
		{
            avialable = false; 
		}
	}
	private void OnTriggerExit2D(Collider2D collision)
	{
		if (collision.tag == "Player")
		{
			avialable = true;
		}
	}
}
