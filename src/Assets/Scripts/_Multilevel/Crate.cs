/*
 * A breakable box that loses one hit whenever something strikes it fast enough vertically,
 * swapping to more damaged sprites and spawning particles. On its last hit it spawns the optional
 * pickup and destruction particles, then removes itself.
 */
using UnityEngine;

public class Crate : MonoBehaviour {
    public GameObject pickupPrefab;
    public GameObject destructionParticles;
    public GameObject damageParticles;
    public SpriteRenderer sr;
    public Sprite[] sprites;
    public SpriteRenderer srGlow;
    public Sprite[] spritesGlow;
    public float damageVelocity;
    public int hitsToDestroy;
    public bool pickup;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // Only the vertical component counts, so a fast purely sideways hit never damages the
        // crate.
        if(Mathf.Abs(collision.relativeVelocity.y) > damageVelocity)
        {
            TakeDamage();
        }
    }

    void TakeDamage()
    {
        if(hitsToDestroy == 1)
        {
            SpawnPickup(pickup);
            GameObject particles = Instantiate(destructionParticles, transform.position, transform.rotation);
            Destroy(particles, 2);
            Destroy(gameObject);
        }
        else
        {
            GameObject particles = Instantiate(damageParticles, transform.position, transform.rotation);
            Destroy(particles, 2);
            // Example: hitsToDestroy 3 shows sprites[1] after the first hit and sprites[0] after
            // the second, and the third hit breaks it, so both arrays need at least the starting
            // count minus one entries.
            hitsToDestroy--;
            sr.sprite = sprites[hitsToDestroy - 1]; //minus 1 bo jedna iloœæ hits jak licznik jest widoczna tylko w 0, ale mam 2 teksturki
            srGlow.sprite = spritesGlow[hitsToDestroy - 1];
        }
    }

    void SpawnPickup(bool _pickup)
    {
        if (_pickup)
        {
            Instantiate(pickupPrefab, transform.position, transform.rotation);
        }
    }
}
