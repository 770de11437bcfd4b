/*
 * One-shot pickup that attaches a force field to whoever touches it. It tags the field with that
 * player's index so the field spares its owner.
 */
using UnityEngine;

public class ForceFieldPickup : Pickup{

	public GameObject forceField;

	private bool pickupSwitch;

	void OnTriggerEnter2D(Collider2D collision) {

		if (collision.tag == "Player" && !pickupSwitch) {

			pickupSwitch = true;

			GameObject _pickup = Instantiate(forceField, collision.transform);
			_pickup.GetComponent<ForceField>().attackerIndex = collision.gameObject.GetComponent<Player>().playerIndex;

			Activate();

		} else if(collision.tag == "PlayerHead" && !pickupSwitch){

			pickupSwitch = true;

			// For a head, every ancestor tagged Player gets a field parented to it.
			Transform[] _playerPart = collision.GetComponentsInParent<Transform>();

			for (int i = 0; i < _playerPart.Length; i++) {

				if (_playerPart[i].tag == "Player") {

					GameObject _pickup = Instantiate(forceField, _playerPart[i]);

					_pickup.GetComponent<ForceField>().attackerIndex = collision.gameObject.GetComponentInParent<Player>().playerIndex;
				}
			}
			Activate();

		}

		// Reached only when neither branch above fired. A collider carrying a ForceField hands a
		// new field to its top-most Player-tagged ancestor, and the touching field is destroyed.
		// The top-most one wins because GetComponentsInParent lists upward and the last match is
		// kept.
		if (collision.GetComponent<ForceField>() && !pickupSwitch) {
			
			pickupSwitch = true;

			Transform[] _playerPart = collision.GetComponentsInParent<Transform>();

			Transform _firedPlayer = collision.transform;

			for (int i = 0; i < _playerPart.Length; i++) 

				if (_playerPart[i].tag == "Player") 
					_firedPlayer = _playerPart[i];

			print(_firedPlayer.name);

			GameObject _pickup = Instantiate(forceField, _firedPlayer);
			_pickup.GetComponent<ForceField>().attackerIndex = collision.gameObject.GetComponentInParent<Player>().playerIndex;

			Destroy(collision.gameObject);
			Activate();

		}
	}
}
