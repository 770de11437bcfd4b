/*
 * Counts down a slightly randomized fuse and then explodes. It finds colliders in the blast radius
 * and skips any with an obstacle between them and the grenade. Knockback and damage scale with
 * distance. Death is called on enemies and bats, while a player is either hit or killed depending
 * on remaining health. The explosion effect is then detached and shown, and the grenade is
 * destroyed.
 */
using UnityEngine;

public class Granade : MonoBehaviour
{
    public float timeToDetonate;
    public float radius;
    public float damage;
    public float force;
    public GameObject explosion;
    private float timer;
    public LayerMask layerMask;
    public LayerMask obsticlesMask;
    public bool usedByPlayer;
    public int playerIndex;

    // Start is called before the first frame update
    void Start()
    {
        // The fuse varies by ±10%, so a timeToDetonate of 3 gives 2.7 to 3.3 seconds.
        timer = Random.Range(timeToDetonate * 0.9f, timeToDetonate * 1.1f);
    }

    void FixedUpdate()
    {
        if (timer > 0)
            timer -= Time.deltaTime;
        else
            Detonate();
    }

    private void Detonate()
    {
        Collider2D[] affectedEntities = Physics2D.OverlapCircleAll(transform.position, radius, layerMask);

        foreach (Collider2D entity in affectedEntities)
        {
            Vector2 direction = entity.transform.position - transform.position;
            float distance = Vector2.Distance(transform.position, entity.transform.position);
            // Falloff runs from 1 at the centre toward 0 at the edge: radius 4 and distance 1 give
            // 0.75.
            float ratio = (radius - distance) / radius;

            //raycast in order to check if there is an obsticle i.e. the entity shouldn't be affected
            bool shouldSkip = false;
            RaycastHit2D hit = Physics2D.Raycast(transform.position, direction, 20f, obsticlesMask);
            // An obstacle only blocks when it is nearer than the entity itself.
            if (hit.collider != null && hit.distance < distance)
                shouldSkip = true;

            if (!shouldSkip)
            {
                //hit manager calls
                if (entity.GetComponentInParent<Enemy>())
                    entity.GetComponentInParent<Enemy>().Death(direction.normalized * force * ratio, usedByPlayer);
                else if (entity.GetComponentInParent<Bat>())
                    entity.GetComponentInParent<Bat>().Death(direction.normalized * force * ratio, usedByPlayer);
                else if (entity.GetComponentInParent<Player>())
                {
                    Player p = entity.GetComponentInParent<Player>();
                    float dmg = damage * ratio;
                    // Damage below current health only hurts the player; otherwise Death receives
                    // this grenade's playerIndex.
                    if (dmg < p.health)
                        p.Hit(dmg);
                    else
                        p.Death(direction.normalized * force * ratio, playerIndex);
                }
            }
        }

        explosion.SetActive(true);
        // Detaching keeps the effect alive after the grenade is destroyed, until its own
        // one-second timer ends.
        explosion.transform.SetParent(null);
        Destroy(explosion.gameObject, 1f);
        Destroy(gameObject);
    }
}
