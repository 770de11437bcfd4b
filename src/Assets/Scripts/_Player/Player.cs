/*
 * Runs one player creature, from touch input through charging and jumping, along with its health,
 * death and HUD. Touches on the player's part of the screen call ButtonStart on press, ButtonOn on
 * each held frame to steer and charge jumpEnergy, and ButtonUp on release. ButtonUp calls Jump,
 * which picks a boost, an instant rebound or a charged jump. Collisions feed into that cycle: hard
 * landings store a rebound force, and landing on another player's head damages that player and
 * marks this one as its attacker for one second. Awake must find the named HUD objects, and health
 * at zero leads to Death, which destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Player : MonoBehaviour
{
    MainGameManager manager;

    [Header("References and Misc.")]
    public PlayerHeadTrigger playerHeadTrigger;
    public RectTransform jumpBarTr;
    public Rigidbody2D monsterBottom, monsterBalast, monsterHeadRB;
    public Animator anim;
    public AudioSource audioSource, audioSource2;
    public AudioClip landingSound;
    public Transform dustSpawn;
    public GameObject dustKick;
    public AudioClip jumpAudio;
    public PlayerBoosts playerBoosts;
    public GameObject playerCorpse;
    public Transform playerTracker;
    public GameObject trackerPrefab;
    public int playerIndex;
    /// <summary>
    /// Set by PlayerGroundTrigger while it overlaps Ground or Platform. It gates steering, instant
    /// jumps and charged jumps.
    /// </summary>
    public bool grounded;

    public Image healthBarHolder, healthBar, staminaBar, staminaFrame;
    Animator healthAnim;
    public string healthAnimatorName;
    Animator staminaAnim;
    public string staminaAnimatorName;

    Text scoreText;
    public Animator scoreTextAnim;

    CameraControl camControl;
    SinglePlayerManager singleManager;
    MultiplayerManager multiManager;

    public KeyCode controlKeyCode;

    bool dead;
    /// <summary>
    /// KillJump's cooldown in seconds. Update counts it down, and KillJump only fires once it is at
    /// or below zero.
    /// </summary>
    float killJumpCounter;



    [Header("Setup")]
    public float yJumpForce;
    public float idleTourque;
    public float camShakeAmmount;
    public float camShakeThreshold;
    public float initialTorque;
    public float maxWobble;

    [Tooltip("Maximum hold time for arm flap or instant jump")]
    public float holdTime;

    /// <summary>
    /// Seconds the current touch has been held. It is reset on press and release and compared with
    /// holdTime to tell a tap from a charge.
    /// </summary>
    float holdTimer;
    public float killJumpForce;
    public float maxKillJumpForce;

    public float maxHealth;

    [HideInInspector]
    public float health;

    /// <summary>
    /// Charge built up while holding, applied as an upward relative force on release and shown by
    /// the jump bar.
    /// </summary>
    float jumpEnergy;
    public float jumpBarSpeed;

    /// <summary>
    /// Horizontal point velocity from the previous ButtonOn call, added to the current one to
    /// estimate wobble.
    /// </summary>
    float playerTourque;

    public float instantJumpTime;

    public Vector2 instantJumpForce;
    public Vector2 maxInstantJump;
    /// <summary>
    /// The last hard landing's relative velocity, negated, which InstantJump reuses as its rebound.
    /// </summary>
    Vector2 lastLandingForce;
    float instantJumpCounter;

    public Vector2 smallJumpForce;


    /// <summary>
    /// Sign of horizontal velocity sampled after a charged jump. It stays 0 until the first charged
    /// jump, and 0 turns off the small hop.
    /// </summary>
    public int direction;
    bool respawned;
    public PlayerSounds playerSounds;
    public AudioPopups audioPopups;

    void Awake()
    {
        manager = MainGameManager.instance;
        camControl = GameObject.FindGameObjectWithTag("CamRig").GetComponent<CameraControl>();

        // m_playerIndex 0 means single-player and binds to the player-one HUD. 1 or 2 pick the
        // matching numbered objects, so every named object must exist in the scene.
        if (m_playerIndex != 0)
        {
            healthBar = GameObject.Find("Bar" + m_playerIndex).GetComponent<Image>();
            staminaBar = GameObject.Find("Stamina" + m_playerIndex).GetComponent<Image>();
            scoreText = GameObject.Find("Player" + m_playerIndex + "Score").GetComponent<Text>();
            scoreTextAnim = scoreText.gameObject.GetComponent<Animator>();

            healthAnim = GameObject.Find("HealthFlash" + m_playerIndex).GetComponent<Animator>();
            staminaAnim = GameObject.Find("StaminaFlash" + m_playerIndex).GetComponent<Animator>();
        }
        else
        {
            healthBar = GameObject.Find("Bar1").GetComponent<Image>();
            staminaBar = GameObject.Find("Stamina1").GetComponent<Image>();
            scoreText = GameObject.Find("Player1Score").GetComponent<Text>();
            scoreTextAnim = scoreText.gameObject.GetComponent<Animator>();

            healthAnim = GameObject.Find("HealthFlash1").GetComponent<Animator>();
            staminaAnim = GameObject.Find("StaminaFlash1").GetComponent<Animator>();
        }
    }

    void Start()
    {
        if (manager.currentGameType == MainGameManager.GameType.Multiplayer)
        {
            // Only the manager for the current game type is looked up, and Death uses only that
            // one.
            multiManager = GameObject.FindGameObjectWithTag("CamRig").GetComponent<MultiplayerManager>();
        }
        if (manager.currentGameType == MainGameManager.GameType.Campain)
        {
            singleManager = GameObject.FindGameObjectWithTag("CamRig").GetComponent<SinglePlayerManager>();
        }

        monsterBottom.AddTorque(initialTorque);
        health = maxHealth;
        // Clears any attacker mark, so a death without a recent head hit reports no attacker.
        mpAttacker = 10;
        dead = false;
        RefreshHealthBar();

        // Registers this player with the camera; Death removes it again.
        camControl.AddRemoveTracker(true, playerTracker);

        if (AudioPopups.instance)
        {
            audioPopups = AudioPopups.instance;
        }
    }

    void Update()
    {
        // Three passes over all touches, one per phase, so charging starts the frame after a touch
        // begins. In campaign and tutorial CheckTouchPos returns 0, so a player with m_playerIndex
        // 0 reacts to every touch.
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Began)
                {
                    if (CheckTouchPos(Input.touches[i]) == m_playerIndex)
                    {
                        ButtonStart();

                    }
                }
            }
        }
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Stationary || Input.touches[i].phase == TouchPhase.Moved)
                {
                    if (CheckTouchPos(Input.touches[i]) == m_playerIndex)
                    {
                        ButtonOn();
                    }
                }
            }
        }
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (Input.touches[i].phase == TouchPhase.Ended)
                {
                    if (CheckTouchPos(Input.touches[i]) == m_playerIndex)
                    {
                        ButtonUp();

                    }
                }
            }
        }



        // The bar height is the charge fraction: jumpEnergy 30 with yJumpForce 60 scales it to
        // 0.5.
        jumpBarTr.localScale = new Vector3(jumpBarTr.localScale.x, (jumpEnergy / yJumpForce), jumpBarTr.localScale.z);

        // Death is triggered here, not in Hit, and is passed the current attacker mark. The dead
        // flag stops it from repeating.
        if (health <= 0 && !dead)
        {
            Death(monsterBottom.velocity, mpAttacker);
        }

        anim.SetFloat("VelocityY", monsterBottom.velocity.y);
        anim.SetFloat("FallingAngle", transform.eulerAngles.z);

        // Time since the last hard landing; OnCollisionEnter2D resets it.
        instantJumpCounter = instantJumpCounter + Time.deltaTime;

        if (killJumpCounter > 0)
        {
            killJumpCounter = killJumpCounter - Time.deltaTime;
        }


    }

    private void FixedUpdate()
    {
        if(audioPopups)
        {
            audioPopups.GetPlayerPosition(transform.position);

        }
    }

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.gameObject.tag == "Ground" || collision.gameObject.tag == "Platform")
        {
            //Landing-Sound, when the impact has a certain ammount of force
            if (Vector2.Distance(Vector2.zero, collision.relativeVelocity) > 20f)
            {
                playerSounds.PlayClip();
            }
            // Only upward relative velocity above the threshold shakes the camera, in proportion
            // to it: 40 with camShakeAmmount 0.01 gives a shake of 0.4.
            if (collision.relativeVelocity.y > camShakeThreshold)
            {
                audioSource2.clip = landingSound;
                RandomiseSound(audioSource2, 1f, 1f);
                audioSource2.Play();
                float camShake = Mathf.Abs(collision.relativeVelocity.y) * camShakeAmmount;
                camControl.CamShake(camShake);

                if (audioPopups)
                {
                    audioPopups.PlayerLand();
                }

            }
            // Near a platform no rebound is stored. Elsewhere, any impact above 10 on either axis
            // replaces lastLandingForce and restarts the instant-jump window.
            if (!playerHeadTrigger.nearPlatform)
            {
                if (Mathf.Abs(collision.relativeVelocity.y) > 10 || Mathf.Abs(collision.relativeVelocity.x) > 10)
                {
                    lastLandingForce = collision.relativeVelocity * -1;
                    instantJumpCounter = 0;
                }

            }
        }


        if (collision.gameObject.tag == "PlayerHead")
        {
            Player otherPlayer = collision.gameObject.GetComponentInParent<Player>();
            // Damage is twice the absolute sum of the two components: (3, -12) gives |-9| × 2 =
            // 18.
            otherPlayer.Hit(Mathf.Abs(collision.relativeVelocity.x + collision.relativeVelocity.y) * 2);

            // The coroutine runs on this player but writes the other player's mpAttacker, marking
            // it with this player's index for one second.
            StartCoroutine(otherPlayer.SetAttackerIndex(playerIndex));

            anim.SetTrigger("Land");

            // Bounces off the victim: x is reversed, y is kept, and the length is capped at five
            // times maxKillJumpForce.
            Vector2 killForce = new Vector2(collision.relativeVelocity.x * -killJumpForce, collision.relativeVelocity.y * killJumpForce);

            killForce = Vector2.ClampMagnitude(killForce, maxKillJumpForce * 5);

            monsterBottom.AddForce(killForce);
            playerSounds.PlayClip();
        }
    }

    private void OnDrawGizmos()
    {
        // Editor guide lines from the player's position: 13 units left and right and 8 units up.
        Gizmos.color = Color.green;
        Gizmos.DrawLine(transform.position, new Vector3(transform.position.x + 13, transform.position.y));
        Gizmos.DrawLine(transform.position, new Vector3(transform.position.x - 13, transform.position.y));
        Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, transform.position.y + 8));
    }

    public void ButtonStart()
    {
        float wobbleAngle = transform.rotation.eulerAngles.z;

        if(wobbleAngle > 180)
        {
            wobbleAngle = wobbleAngle - 360;
        }

        // Starts timing the hold so Jump can tell a tap from a charge.
        holdTimer = 0f;
    }

    public void ButtonOn()
    {
        // The wobble value is the sum of this call's and the previous call's horizontal velocity
        // at the transform, not an angle.
        float wobbleAngle = playerTourque;
        playerTourque = monsterBottom.GetPointVelocity(transform.position).x;
        wobbleAngle = wobbleAngle + playerTourque;


        // On the ground inside ±maxWobble, the torque's sign is opposite to the sum. Beyond the
        // band it has the same sign as the sum, even in the air. Airborne inside the band, or at
        // exactly 0 or ±maxWobble, no torque is added.
        if (wobbleAngle > 0 && wobbleAngle < maxWobble && grounded)
        {
            monsterBottom.AddTorque(-idleTourque * Time.deltaTime);
        }
        else
        if (wobbleAngle < 0 && wobbleAngle > -maxWobble && grounded)
        {
            monsterBottom.AddTorque(idleTourque * Time.deltaTime);
        }
        else
        if (wobbleAngle > maxWobble)
        {
            monsterBottom.AddTorque(idleTourque * Time.deltaTime);
        }
        else
        if (wobbleAngle < -maxWobble)
        {
            monsterBottom.AddTorque(-idleTourque * Time.deltaTime);
        }

        // Charging stops once jumpEnergy reaches yJumpForce, though the last step can go past it
        // by one frame's jumpBarSpeed × deltaTime.
        if (jumpEnergy < (yJumpForce))
        {
            jumpEnergy = jumpEnergy + (jumpBarSpeed * Time.deltaTime);

        }

        anim.SetInteger("Charge", 1);

        holdTimer = holdTimer + Time.deltaTime;
    }

    public void ButtonUp()
    {
        // Jump reads jumpEnergy and holdTimer, so both are cleared only after it runs.
        Jump();
        jumpEnergy = 0;
        anim.SetInteger("Charge", 0);
        holdTimer = 0;
    }

    int CheckTouchPos(Touch _touch)
    {
        // Single-player modes map every touch to 0. In multiplayer the left half of the screen is
        // player 1 and the right half player 2.
        if (manager.currentGameType == MainGameManager.GameType.Campain || manager.currentGameType == MainGameManager.GameType.Tutorial)
        {
            return 0;
        }

        if (_touch.position.x < Screen.width * 0.5f)
        {
            return 1;
        }
        else
        {
            return 2;
        }

    }

    public void Jump()
    {
        // A tap shorter than holdTime triggers the boost in the air or an instant jump on the
        // ground. A longer hold on the ground falls through to the charged jump: with holdTime
        // 0.2, a 0.5 s hold applies jumpEnergy. A long hold in the air does nothing.
        if (holdTimer < holdTime && !grounded)
        {
            playerBoosts.Activate();
        }
        if (holdTimer < holdTime && grounded)
        {
            InstantJump();
        }
        if (!grounded || holdTimer < holdTime)
        {
            return;
        }
        RandomiseSound(audioSource, 1, 1);
        audioSource.Play();

        anim.SetTrigger("Jump");
        GameObject dust = Instantiate(dustKick, dustSpawn.position, Quaternion.identity);
        Destroy(dust, 1);
        // The same force goes to both bodies, each along its own local up.
        monsterBottom.AddRelativeForce(new Vector2(0, jumpEnergy));
        monsterBalast.AddRelativeForce(new Vector2(0, jumpEnergy));
        // Direction is sampled 0.1 s later, once the jump force has acted.
        StartCoroutine(EstablishDirection());

        if (audioPopups)
        {
            audioPopups.PlayerTakeOff();
        }
    }

    IEnumerator EstablishDirection()
    {
        yield return new WaitForSeconds(0.1f);
        // A velocity of exactly zero counts as -1.
        if (monsterBottom.velocity.x > 0)
        {
            direction = 1;
        }
        else
        {
            direction = -1;
        }
    }

    public void KillJump(Vector2 _impact)
    {
        if (killJumpCounter <= 0)
        {
            Vector2 jumpForce = _impact * killJumpForce;
            // Capped at maxKillJumpForce, one fifth of the cap used for head landings in
            // OnCollisionEnter2D.
            jumpForce = Vector2.ClampMagnitude(jumpForce, maxKillJumpForce);
            monsterBottom.AddForce(jumpForce);
            killJumpCounter = 0.3f;
        }
    }

    public void DamageJump(Vector2 _impact)
    {
        monsterBottom.AddForce(_impact);
    }

    /// <summary>
    /// Health always drops, but the animation, bar refresh and flash happen only above 1% of
    /// maxHealth. With maxHealth 100, a 0.5 hit shows on the bar only after a later, larger hit.
    /// </summary>
    public void Hit(float _damage)
    {
        playerSounds.PlayClip();
        health = health - _damage;
        if (_damage > maxHealth * 0.01f)
        {

            anim.SetTrigger("Hit");
            RefreshHealthBar();
            FlashUI(0);
        }
    }

    void InstantJump()
    {
        // Each axis is capped only from above, at maxInstantJump.
        float x = lastLandingForce.x * instantJumpForce.x;
        if (x > maxInstantJump.x)
        {
            x = maxInstantJump.x;
        }

        float y = lastLandingForce.y * -instantJumpForce.y;
        if (y > maxInstantJump.y)
        {
            y = maxInstantJump.y;
        }

        // Within instantJumpTime of a stored landing, the rebound force is applied. After that, a
        // grounded player away from platforms with a known direction gets a fixed small hop
        // instead, at lower pitch and half volume.
        if (instantJumpCounter < instantJumpTime)
        {
            RandomiseSound(audioSource, 1, 1);
            audioSource.Play();
            GameObject dust = Instantiate(dustKick, dustSpawn.position, Quaternion.identity);
            Destroy(dust, 1);
            monsterBottom.AddRelativeForce(new Vector2(x, y));

            if (manager.currentGameType == MainGameManager.GameType.Campain)
            {
                audioPopups.PlayerTakeOff();
            }
        }
        else
        {
            if (grounded && !playerHeadTrigger.nearPlatform)
            {
                if (direction != 0)
                {
                    RandomiseSound(audioSource, 0.9f, 0.5f);
                    audioSource.Play();
                    GameObject dust = Instantiate(dustKick, dustSpawn.position, Quaternion.identity);
                    Destroy(dust, 1);
                    monsterBottom.AddRelativeForce(new Vector2(smallJumpForce.x * direction, smallJumpForce.y));
                }
            }
        }
    }

    public void Death(Vector2 _velocity, int _mpAttacker)
    {
        // Death can be reached again before Destroy takes effect, so repeat calls return here.
        if (dead)
        {
            return;
        }

        mpAttacker = _mpAttacker;

        // respawned makes the corpse and the manager notice happen only once per player object.
        if (!respawned)
        {
            GameObject corpse = Instantiate(playerCorpse, transform.position, transform.rotation);
            corpse.GetComponent<PlayerCorpse>().AddForce(_velocity);
        }

        if (manager.currentGameType == MainGameManager.GameType.Campain)
        {
            if (!respawned)
            {
                respawned = true;
                singleManager.PlayerDeath();
            }
        }
        else
        if (manager.currentGameType == MainGameManager.GameType.Multiplayer)
        {
            if (!respawned)
            {
                respawned = true;
                bool playerOne;
                // playerOne is false while mpAttacker is still 10 (no head hit in the last second)
                // and true otherwise.
                if (_mpAttacker == 10)
                {
                    playerOne = false;
                }
                else
                {
                    playerOne = true;
                }
                multiManager.PlayerDeath(playerOne, m_playerIndex);
            }
        }
        dead = true;

        // Leaves a trackerPrefab instance at the death position and takes this player's own
        // tracker off the camera before the object is destroyed.
        Instantiate(trackerPrefab, transform.position, Quaternion.identity);
        camControl.AddRemoveTracker(false, playerTracker);

        healthBar.fillAmount = 0;

        Destroy(gameObject);
    }

    /// <summary>
    /// Each head hit starts its own one-second timer, and when any timer ends the mark returns to
    /// 10.
    /// </summary>
    public IEnumerator SetAttackerIndex(int _index)
    {
        mpAttacker = _index;
        yield return new WaitForSeconds(1);
        mpAttacker = 10;
    }

    void RandomiseSound(AudioSource _audio, float _pitch, float _volume)
    {
        // Float Random.Range includes both ends: pitch 0.9 and volume 0.5 give pitch in 0.8–1.0
        // and volume in 0.4–0.6.
        _audio.pitch = Random.Range(_pitch - 0.1f, _pitch + 0.1f);
        _audio.volume = Random.Range(_volume - 0.1f, _volume + 0.1f);
    }

    public void ChangeScoreText(string _s)
    {
        // A missing reference is logged as a warning, not thrown.
        if (scoreText)
        {
            scoreText.text = _s;
        }
        else
        {
            Debug.LogWarning("Score text for player " + m_playerIndex + " not found!");
        }

        if (scoreTextAnim)
        {
            scoreTextAnim.SetTrigger("Activate");
        }
        else
        {
            Debug.LogWarning("Score text Animator for player " + m_playerIndex + " not found!");
        }


    }

    public void RefreshHealthBar()
    {
        // In Tutorial the bar is left unchanged.
        if (manager.currentGameType != MainGameManager.GameType.Tutorial)
        {
            healthBar.fillAmount = health / maxHealth;
        }

    }

    public void FlashUI(int _i)
    {
        // 0 flashes the health bar and 1 the stamina bar; any other value does nothing.
        if (_i == 0)
        {
            healthAnim.SetTrigger("Activate");
        }
        else
        if (_i == 1)
        {
            staminaAnim.SetTrigger("Activate");
        }
    }

    public void RefreshControls()
    {
        // Indexes the manager's key list by playerIndex, not m_playerIndex.
        controlKeyCode = manager.playerKeyCode[playerIndex];
    }

    [Header("Mobile")]
    public int m_playerIndex;
    public int mpAttacker = 10; //10 will act as invalid value

}
