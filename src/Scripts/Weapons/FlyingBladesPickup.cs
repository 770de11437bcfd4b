/*
 * One-shot pickup: the first touch by a player's body or head spawns the blade burst here and
 * gives it that player's index, read from the body or from the head's parent.
 */
using UnityEngine;

public class FlyingBladesPickup : Pickup {

	public GameObject pickupPrefab;

	private bool pickupSwitch;

	void OnTriggerEnter2D(Collider2D collision) {

		if (!pickupSwitch) {

			if (collision.tag == "Player" || collision.tag == "PlayerHead") {

				GameObject _pickup = Instantiate(pickupPrefab, transform.position, Quaternion.identity);

				FlyingBlades _flyingBlades = _pickup.GetComponent<FlyingBlades>();

				Activate();

				if (collision.tag == "Player")
					_flyingBlades.AssignIndex(collision.GetComponent<Player>().playerIndex);
				else
					_flyingBlades.AssignIndex(collision.GetComponentInParent<Player>().playerIndex);

				pickupSwitch = true;
			}
		}
	}

}
