/*
 * Drives a flying enemy that drifts and bounces off surfaces, then chases the player and explodes
 * after a fuse once alarmed. BatTrigger calls AlarmedSwitch when it sees the player, and from then
 * on FixedUpdate re-aims at the player every step and counts explodeTimer down to Detonate. The
 * bat registers its tracker with CameraControl in Start and removes it when it detonates or dies,
 * and both endings tell EnemiesWavesSpawner to drop one enemy. A player landing on it fast enough
 * kills it through Death, which spawns a scattering corpse and scores the kill.
 */
using UnityEngine;

public class Bat : MonoBehaviour {
    public GameObject corpsePrefab;
    public GameObject trackerPrefab;
    CameraControl camControl;
    public Transform tracker;
    public Rigidbody2D rb;
    public Animator anim;


    public float normalSpeed;
    public float alarmedSpeed;
    public float timeToExplode;

    
    public bool alarmed;

    Vector2 moveDirection;
    Transform playerTransform;

    float speed;
    float explodeTimer;
    bool dead;

    public float radius;
    public float damage;
    public float force;

    public GameObject explosion;
    public LayerMask layerMask, obsticlesMask;

    private void Awake()
    {
        // Finds the rig by object name, so the scene needs an object with exactly this name that
        // carries CameraControl.
        camControl = GameObject.Find("_SPCamRig").GetComponent<CameraControl>();
    }

    // Use this for initialization
    void Start () {
        speed = normalSpeed;
        // x lies in -1..1 and y in 0..1, so the starting heading never points downward.
        moveDirection = new Vector2(Random.Range(-1f, 1f), Random.Range(0f, 1f));
        moveDirection.Normalize();

        explodeTimer = timeToExplode;

        camControl.AddRemoveTracker(true, tracker);
    }
	
	void FixedUpdate () {
        if (alarmed)
        {
            if (GameObject.FindGameObjectWithTag("Player"))
            {

                speed = alarmedSpeed;
                moveDirection = GameObject.FindGameObjectWithTag("Player").GetComponent<Transform>().position - transform.position;
                moveDirection.Normalize();

                // The fuse burns only while a Player-tagged object exists; without one the bat
                // keeps its last heading at its current speed.
                if (explodeTimer > 0)
                {
                    explodeTimer -= Time.deltaTime;
                }
                else
                {
                    Detonate();
                }
            }
        }

        // Moves by moveDirection times speed every physics step, so speed is distance per
        // FixedUpdate rather than per second.
        rb.MovePosition(new Vector2(transform.position.x + moveDirection.x * speed, transform.position.y + moveDirection.y * speed));

        // Flips the sprite's x scale so it faces the horizontal direction of travel.
        if(moveDirection.x > 0)
        {
            if (transform.localScale.x < 0)
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, 1);
        }
        else
        {
            if (transform.localScale.x > 0)
                transform.localScale = new Vector3(transform.localScale.x * -1, transform.localScale.y, 1);
        }
        
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        // A relative y velocity below -2 kills the bat and bounces the player with half the
        // horizontal and the reversed vertical relative speed. Between -2 and 0 the player bounces
        // with twice the reversed vertical speed and the bat lives. Any other contact, including
        // the player at exactly -2 or with non-negative y, is handled like hitting a wall.
        if(collision.gameObject.tag == "Player" && collision.relativeVelocity.y < -2)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().KillJump(new Vector2(collision.relativeVelocity.x * 0.5f, -collision.relativeVelocity.y));
            Death(new Vector2(Random.Range(-collision.relativeVelocity.y * 100, collision.relativeVelocity.y * 100), 0), true);
        }
        else if(collision.gameObject.tag == "Player" && collision.relativeVelocity.y > -2 && collision.relativeVelocity.y < 0)
        {
            GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().KillJump(new Vector2(collision.relativeVelocity.x * 0.5f, -collision.relativeVelocity.y * 2));
        }
        else
        {
            //to poni¿ej nietoperz jak wpadlem w ziemie
            Vector2 impactDir = collision.contacts[0].point - new Vector2(transform.position.x, transform.position.y);
            
            // The larger axis of the offset from the bat's centre to the first contact point picks
            // the bounce: a contact mostly to the side turns back horizontally, one mostly above
            // or below turns back vertically.
            if(Mathf.Abs(impactDir.x) > Mathf.Abs(impactDir.y))
            {
                HorizontalDirectionCHange();
            }
            else
            {
                VerticalDirectionChange();
            }            
        }
    }

    public void VerticalDirectionChange()
    {
        int x;
        if (moveDirection.x > 0)
            x = 1;
        else x = -1;

        // The new x is drawn between 0 and the sign of the old x, and the new y between 0 and the
        // negated old y, so the sideways heading keeps its side while the vertical one reverses.
        moveDirection = new Vector2(Random.Range(0f, x), Random.Range(0f, moveDirection.y * -1f));

        moveDirection.Normalize();
    }

    public void HorizontalDirectionCHange()
    {
        int y;
        if (moveDirection.y > 0)
            y = 1;
        else y = -1;

        // Example: moving at (0.6, -0.8) into a side wall gives x between 0 and -0.6 and y between
        // 0 and -1 before normalising.
        moveDirection = new Vector2(Random.Range(0f, moveDirection.x * -1f), Random.Range(0f, y));

        moveDirection.Normalize();
    }

    void Detonate()
    {
        camControl.AddRemoveTracker(false, tracker);
        EnemiesWavesSpawner.instance.RemoveEnemyFromList();

        Collider2D[] coliders = Physics2D.OverlapCircleAll(transform.position, radius, layerMask);

        foreach (Collider2D c in coliders)
        {
            Vector2 dir = c.transform.position - transform.position;

            float dist = Vector2.Distance(transform.position, c.transform.position);

            // Damage and push fall off linearly with distance: with radius 4 a target 1 unit away
            // gets multi 0.75, and one near the edge gets close to 0.
            float multi = (radius - dist) / radius;

            bool obsticle = false;
            RaycastHit2D hit;
            // A 20-unit ray toward the target counts as cover only if it hits an obstacle nearer
            // than the target.
            hit = Physics2D.Raycast(transform.position, dir, 20, obsticlesMask);

            if(hit.collider != null)
            {
                if(hit.distance < dist)
                    obsticle = true;
            }

            if (!obsticle)
            {
                if (c.GetComponentInParent<Enemy>())
                {
                    c.GetComponentInParent<Enemy>().Death(dir.normalized * force * multi, false);
                }
                else if (c.GetComponentInParent<Player>())
                {
                    Player p = c.GetComponentInParent<Player>();

                    // Health strictly above the scaled damage only takes the hit; otherwise the
                    // player dies with the scaled push.
                    if(p.health > damage * multi)
                    {
                        p.Hit(damage * multi);
                    }
                    else
                    {
                        p.Death(dir.normalized * force * multi, 10);
                    }
                }
            }
        }
        explosion.SetActive(true);
        // Detached before the bat is destroyed, so the effect stays for one more second.
        explosion.transform.SetParent(null);
        Destroy(explosion.gameObject, 1.0f);


        Destroy(gameObject);
    }

    public void Death(Vector2 _velocity, bool _playerKill)
    {
        // Destroy is deferred to the end of the frame, so without this flag a second kill in the
        // same frame would score twice and remove two enemies from the spawner.
        if (dead)
            return;
        
        GameObject corpse = Instantiate(corpsePrefab, transform.position, Quaternion.identity);
        corpse.transform.localScale = transform.localScale;


        Rigidbody2D[] limbsRbs = corpse.GetComponentsInChildren<Rigidbody2D>();
        for(int i = 0; i < limbsRbs.Length; i++)
        {
            // Each limb gets 50–100% of the velocity on each axis independently plus a random
            // spin, so the pieces scatter.
            float rndX = Random.Range(0.5f, 1.0f);
            float rndY = Random.Range(0.5f, 1.0f);
            limbsRbs[i].AddForce(new Vector2(_velocity.x * rndX, _velocity.y * rndY));
            limbsRbs[i].AddTorque(Random.Range(-50f, 50f));
        }

        Instantiate(trackerPrefab, transform.position, Quaternion.identity);
        camControl.AddRemoveTracker(false, tracker);

        if (_playerKill)
        {
            SinglePlayerManager.instance.ChangeMonsterScore(1);
        }

        dead = true;

        EnemiesWavesSpawner.instance.RemoveEnemyFromList();
        Destroy(gameObject);
    }

    public void AlarmedSwitch()
    {
        alarmed = true;
        anim.SetBool("Alarmed", true);
    }
}
