/*
 * Runs a spawned spinning laser. It turns by a shrinking angle each physics step until the spin
 * runs out, then fires on every physics step. Each shot casts one ray per fire point toward its
 * paired direction transform and kills any player, enemy or bat it hits, pushing the target away
 * from this object. It also draws the beam and plays sparks and smoke. The first shot starts a
 * timer that destroys the object after activeTime. The parallel arrays need at least as many
 * entries as firePoints.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LineOfDeath : MonoBehaviour
{
    public float startRotation;
    private float rotation;
    public float rotationModifier;
    public float activeTime;
    public int multiplayerIndex;
    public float force;

    public LineRenderer[] lineRenderers;
    public Transform[] firePoints;
    public Transform[] fireDirections;
    public ParticleSystem[] hitParticles;
    public ParticleSystem[] emitParticles;
    public GameObject audioEmiter;
    public LayerMask castLayer;

    private bool disableSwitch;

    private void Awake()
	{
        // Randomises the starting spin within ±10%, so 10 gives a value from 9 to 11.
        rotation = UnityEngine.Random.Range(startRotation * 0.9f, startRotation * 1.1f);
    }

	private void FixedUpdate()
	{
        if(rotation > rotationModifier)
		{
            // Decrements before rotating: with rotation 10 and modifier 1, it turns 9, 8 … 1
            // degrees, and firing begins once rotation reaches 1.
            rotation -= rotationModifier;
            transform.Rotate(new Vector3(0, 0, rotation));
		}
        else
		{
            // fire laser
            Fire();
		}
	}

    void Fire()
	{
        // Sound
        audioEmiter.SetActive(true);
        for (int i = 0; i < firePoints.Length; i++)
		{
            // The ray runs from the fire point toward its direction transform, reaches up to 99
            // units and tests only castLayer.
            RaycastHit2D hit = Physics2D.Raycast(firePoints[i].position, fireDirections[i].position - firePoints[i].position, 99f, castLayer);
            
            if (hit.collider != null)
			{
                // Knockback points from the laser's centre to the hit object, not along the beam.
                Vector2 direction = hit.collider.transform.position - transform.position;
                direction.Normalize();

				if (hit.collider.tag == "Player")
				{
					// Passes the owning player's index that the pickup stored in multiplayerIndex.
					hit.collider.GetComponent<Player>().Death(direction * force, multiplayerIndex);
				}
				if (hit.collider.tag == "PlayerHead")
				{
					hit.collider.GetComponentInParent<Player>().Death(direction * force, multiplayerIndex);
				}
                if (hit.collider.tag == "Enemy")
				{
                    hit.collider.GetComponent<Enemy>().Death(direction * force, true);
				}
				if (hit.collider.tag == "Bat")
				{
					hit.collider.GetComponent<Bat>().Death(direction * force, true);
				}

				// Visual
				// Set the starting position off a the line renderer
				lineRenderers[i].sortingOrder = -500;
				lineRenderers[i].SetPosition(0, firePoints[i].position);
				lineRenderers[i].SetPosition(1, hit.point);

				// hit sparks
				hitParticles[i].Play();
				hitParticles[i].transform.position = hit.point;

				// smoke
				emitParticles[i].Play();
			}
        }

		// Fire repeats every physics step after spin-down, so this guard lets only one destruction
		// timer start.
		if (disableSwitch == false)
		{
			StartCoroutine(DisableBoost());
		}
	}

	IEnumerator DisableBoost()
	{
		disableSwitch = true;
		yield return new WaitForSeconds(activeTime);
        Destroy(gameObject);
	}
}
