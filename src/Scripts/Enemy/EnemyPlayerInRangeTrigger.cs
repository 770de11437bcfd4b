/*
 * Forwards whether a Player-tagged collider overlaps this trigger to playerInRange, which gates
 * the enemy's sight raycast.
 */
using UnityEngine;

public class EnemyPlayerInRangeTrigger : MonoBehaviour {

	public Enemy mainScript;

	void OnTriggerStay2D(Collider2D collision) {

		if(collision.tag == "Player")
			mainScript.playerInRange = true;
	}

	void OnTriggerExit2D(Collider2D collision) {

		if(collision.tag == "Player")
			mainScript.playerInRange = false;
	}


}
