/*
 * Any overlap marks the enemy grounded; Stay reasserts it each step after any exit clears it.
 */
using UnityEngine;

public class EnemySkeletonGroundTrigger : MonoBehaviour {

	public Enemy mainScript;

	void OnTriggerStay2D(Collider2D collision) {
		
		mainScript.grounded = true;
	}

	void OnTriggerExit2D(Collider2D collision) {

		mainScript.grounded = false;
	}
}
