/*
 * Launches a burst of blades. It tilts up to 20 degrees, unparents each blade and pushes it along
 * the blade's own axes. After 0.1 s it enables the blade colliders and destroys this container;
 * the blades stay in the scene because they were unparented.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FlyingBlades : MonoBehaviour {

	public Vector2 bladesForce;
	public CircleCollider2D circleCollider;
	public BoxCollider2D[] boxColliders;
	public Rigidbody2D[] rigidbodys;
	public FlyingBlade[] blades;

	void Start() {

		transform.Rotate(new Vector3(0, 0, Random.Range(0f, 20f)));

		circleCollider.enabled = false;

		AddVelocity();
		StartCoroutine(ArmBlades());
	}

	/// <summary>
	/// Tags every blade with the picker's player index so KillTarget spares that player.
	/// </summary>
	public void AssignIndex(int _index) {

		print("Knifes player index: " + _index);

		for (int i = 0; i < blades.Length; i++)
			blades[i].mpAttacker = _index;
	}

	private void AddVelocity() {

		for (int i = 0; i < rigidbodys.Length; i++) {

			rigidbodys[i].transform.SetParent(null);
			rigidbodys[i].simulated = true;
			rigidbodys[i].AddRelativeForce(bladesForce);
		}
	}

	IEnumerator ArmBlades() {

		yield return new WaitForSeconds(0.1f);

		for (int i = 0; i < boxColliders.Length; i++)
			boxColliders[i].enabled = true;

		Destroy(gameObject);
	}
}
