/*
 * Touching Ground or DamageZone colliders makes the enemy jump or turn through WallAction.
 */
using UnityEngine;

public class EnemySkeletonWallTrigger : MonoBehaviour {

	public Enemy mainScript;

	void OnTriggerEnter2D(Collider2D collision) {

		if(collision.tag == "Ground" || collision.tag == "DamageZone")
			mainScript.WallAction();
	}
}
