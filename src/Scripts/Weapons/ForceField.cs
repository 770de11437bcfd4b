/*
 * A timed field around its owner. After time seconds it sets the Off animation trigger once. Until
 * removed, it kills any other player's head and any enemy or bat whose hitbox enters.
 */
using UnityEngine;

public class ForceField : MonoBehaviour {

	public int attackerIndex;

	public float force;
	public Animator anim;

	public float time;
	public float timer;

	private bool triggerSwitch;

	private void Awake() {

		timer = time;

	}

	private void Update() {

		timer -= Time.deltaTime;

		if(timer < 0 && !triggerSwitch){
			anim.SetTrigger("Off");
			triggerSwitch = true;
		}
		
	}

	public void DestroyThis() {

		Destroy(gameObject);
	}

	private void OnTriggerEnter2D(Collider2D collision) {

		// The push is the vector from the entering collider to the field's centre, times force, so
		// its strength depends on where the collider enters.
		Vector2 _dir = transform.position - collision.transform.position;

		if (collision.tag == "PlayerHead") {

			Player _player = collision.GetComponentInParent<Player>();

			if (attackerIndex != _player.playerIndex) {

				_player.Death(_dir * force, attackerIndex);
			}


		} else if(collision.tag == "EnemyHitBox"){

			if(collision.GetComponentInParent<Enemy>()){
				Enemy _enemy = collision.GetComponentInParent<Enemy>();
				_enemy.Death(_dir * force, true);

			}else if (collision.GetComponentInParent<Bat>()) {
				Bat _bat = collision.GetComponentInParent<Bat>();
				_bat.Death(_dir * force, true);

			}
		}
	}

}
