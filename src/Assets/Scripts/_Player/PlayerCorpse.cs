/*
 * Scatters a dead player's body parts. Player.Death instantiates the corpse and calls AddForce
 * with the player's velocity right away, before Start runs. Start then gives every part a random
 * outward push and spin, and needs at least six parts.
 */
using UnityEngine;

public class PlayerCorpse : MonoBehaviour
{
    public Vector2 explosion;
    public Rigidbody2D[] parts;


    public void Start()
    {
        // Each part has a fixed sign pattern with random scale: its main axis is scaled by 0.5–1
        // and the other by 0–0.2. For example, part 0 pushes mostly up and part 2 mostly left.
        parts[0].AddForce(new Vector2(explosion.x * Randomise().y, explosion.y * 1 * Randomise().x));
        parts[1].AddForce(new Vector2(explosion.x * Randomise().y, explosion.y * -1 * Randomise().x));
        parts[2].AddForce(new Vector2(explosion.x * -1 * Randomise().x, explosion.y * Randomise().y));
        parts[3].AddForce(new Vector2(explosion.x * 1 * Randomise().x, explosion.y * Randomise().y));
        parts[4].AddForce(new Vector2(explosion.x * -1 * Randomise().x, explosion.y * -1 * Randomise().x));
        parts[5].AddForce(new Vector2(explosion.x * 1 * Randomise().x, explosion.y * -1 * Randomise().x));

        // Spin is a random torque between -50 and 50 for each part.
        parts[0].AddTorque(Randomise().z);
        parts[1].AddTorque(Randomise().z);
        parts[2].AddTorque(Randomise().z);
        parts[3].AddTorque(Randomise().z);
        parts[4].AddTorque(Randomise().z);
        parts[5].AddTorque(Randomise().z);
    }

    Vector3 Randomise()
    {
        float x = Random.Range(0.5f, 1f);
        float y = Random.Range(0, 0.2f);
        float z = Random.Range(-50f, 50f);

        Vector3 result = new Vector3(x, y, z);

        return result;
    }

    public void AddForce(Vector2 _force)
    {
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i].AddForce(_force);
        }
    }

}
