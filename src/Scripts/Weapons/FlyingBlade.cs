/*
 * A thrown blade that points along its velocity and stretches a line trail with its speed. On any
 * collision it kills a player other than its thrower, an enemy or a bat, then destroys itself.
 */
using UnityEngine;

public class FlyingBlade : MonoBehaviour {

	Rigidbody2D rb;

	public LineRenderer lineRenderer;

	public float velocity;

	public int mpAttacker;

	private void Awake() {
		rb = GetComponent<Rigidbody2D>();
	}

	void Update() {

		if (rb.simulated) {

			// Atan2(x, y) is the clockwise angle from the up axis, so negating it turns the
			// blade's up axis along the velocity.
			float _rotationAngle = Mathf.Atan2(rb.velocity.x, rb.velocity.y) * Mathf.Rad2Deg;
			transform.rotation = Quaternion.Euler(0, 0, -_rotationAngle);

			float _localVelocity = transform.InverseTransformDirection(rb.velocity).y;

			// The trail end sits behind the blade by a fifth of its forward speed, e.g. 10 units
			// per second gives (0, -2, 0).
			lineRenderer.SetPosition(1, new Vector3(0, _localVelocity * -0.2f, 0));
		}
	}

	private void OnCollisionEnter2D(Collision2D collision) {

		Vector2 _vel = collision.relativeVelocity;

		if(collision.gameObject.tag == "Player"){
			KillTarget(collision.gameObject.GetComponent<Player>(), _vel);

		} else if(collision.gameObject.tag == "PlayerHead"){
			KillTarget(collision.gameObject.GetComponentInParent<Player>(), _vel);

		} else if(collision.gameObject.tag == "Enemy"){

			collision.gameObject.GetComponent<Enemy>().Death(new Vector2(_vel.x * velocity * -1, _vel.y * velocity * -1), true);

		} else if(collision.gameObject.tag == "Bat"){

			collision.gameObject.GetComponent<Bat>().Death(new Vector2(_vel.x * velocity * -1, _vel.y * velocity * -1), true);
		}

		Destroy(gameObject);
	}

	private void KillTarget(Player _player, Vector2 _velocity) {

		if (_player.playerIndex == mpAttacker)
			return;

		_player.Death(new Vector2(_velocity.x * velocity * -1, _velocity.y * velocity * -1), mpAttacker);

	}
}
