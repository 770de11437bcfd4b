/*
 * Runs one enemy. It patrols at normal speed, turning when a wall trigger fires or the ground line
 * finds nothing, until a raycast sees the player. It then chases the last seen position at alarmed
 * speed, jumps instead of turning, and triggers its attack animation on a cooldown. Separate
 * trigger components feed grounded, playerInRange and the wall action. Update only ticks
 * cooldowns, while FixedUpdate steers and pushes the rigidbody. Death leaves a corpse and a
 * tracker, updates score and wave count, and removes the enemy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;

public class Enemy : MonoBehaviour {

	public int direction = 1;
	public EnemyType enemyType;
	public Transform rayPoint;
	public Transform groundPoint;
	public GameObject corpsePrefab;
	public LayerMask layerMask;
	public LayerMask groundMask;
	public Animator anim;
	public Transform tracker;//Place where object witch have camera control-script should focus
	public GameObject trackerPrefab; //Additional tracker for dynamic camera
	public Rigidbody2D rb;

	public float acceleration;
	/// <summary>
	/// Enemy normal move speed
	/// </summary>
	public float normalSpeed;

	public float alarmedSpeed; //Enemy alarmed move speed
	public float attackDistance;
	public float maxAttackDistance; //If player is far than this value then enemy will not attack him
	public Vector2 jumpForce;
	public bool grounded;
	/// <summary>
	/// Seconds without a sighting before the alarm clears; each sighting restarts the countdown.
	/// </summary>
	public float timeToStopAlarmed;

	public float defaultScale;
	private float scale;

	private Transform playerTransform;
	private Vector2 lastPlayerPosition;

	[HideInInspector]
	public bool playerInRange;

	[SerializeField]
	private bool alarmed;

	public float attackIntervals;
	private float attackCounter;
	private float directionSwitchCounter;

	private float jumpCounter;

	[SerializeField]
	private float alarmedCounter;

	private float distanceToPlayer;

	private bool dead;

	private CameraControl camControl;

	[Header("Skeleton Setup")]
	public float spearPower;
	public GameObject spearPrefab;

	[Header("Rabbit Setup")]
	public Vector2 attackJumpForce;

	[Header("Mummy Setup")]
	public float runawayTime;
	public float granadePower;
	public GameObject granadePrefab;
	private bool runningFromGranade;

	[Header("Vampire Setup")]
	public int acidAmmount;
	public float acidPower;
	public float acidLifeTime;
	public GameObject acidPrefab;
	public AudioClip attackSound;
	public AudioMixerGroup mixer;

	private void Awake() {

		// Each enemy gets its own size within ±10% of defaultScale and speeds within ±20%, e.g. a
		// normalSpeed of 5 becomes 4 to 6.
		scale = Random.Range(defaultScale * 0.9f, defaultScale * 1.1f);

		transform.localScale = Vector3.one * scale;

		normalSpeed = Random.Range(normalSpeed * 0.8f, normalSpeed * 1.2f);
		alarmedSpeed = Random.Range(alarmedSpeed * 0.8f, alarmedSpeed * 1.2f);

		// The first attack waits a full interval.
		alarmedCounter = timeToStopAlarmed;

		attackCounter = attackIntervals;

	}

	private void Start() {

		// The camera rig is looked up by name for each game type, and this enemy's tracker is
		// registered with it.
		if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
			camControl = GameObject.Find("_SPCamRig").GetComponent<CameraControl>();
		else if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Tutorial)
			camControl = GameObject.Find("_TUTORIALCamRig").GetComponent<CameraControl>();

		camControl.AddRemoveTracker(true, tracker);
	}
	
	void Update() {

		if (attackCounter >= 0)
			attackCounter -= Time.deltaTime;

		if (directionSwitchCounter > 0)
			directionSwitchCounter -= Time.deltaTime;

		if (jumpCounter > 0)
			jumpCounter -= Time.deltaTime;

		
	}

	void FixedUpdate() {
	

		// Until a player head is found, each physics step clears the alarm and reverses direction
		// before searching again.
		if(playerTransform == null){

			ResetAlarmed();
			FindPlayer();

		}else{

			if(playerInRange)
				RayPlayer();

			GroundCheck();

			if (alarmed) {


				if (!runningFromGranade) {

					// The horizontal gap to the last seen position picks the direction, with a
					// dead zone: with attackDistance 1, a gap of 3 gives 1 and -0.5 gives 0, so
					// the enemy stops pushing when close.
					float _directionChange = lastPlayerPosition.x - transform.position.x;

					if (_directionChange > attackDistance)
						direction = 1;

					else if (_directionChange < -attackDistance)
						direction = -1;
					else
						direction = 0;

					Attack();

					// Without a new sighting the alarm runs out; ResetAlarmed then turns the enemy
					// around and the counter is refilled.
					if (alarmedCounter > 0)
						alarmedCounter -= Time.deltaTime;
					else {
						ResetAlarmed();
						alarmedCounter = timeToStopAlarmed;
					}


					// Force is only added below the speed cap, which limits how far pushes
					// accumulate rather than clamping velocity.
					if (Mathf.Abs(rb.velocity.x) < alarmedSpeed)
						rb.AddRelativeForce(new Vector2(acceleration * direction, 0));

				} else {

					// While fleeing a grenade, the direction set by RunFromGranade is kept, so no
					// retargeting or attacking happens.
					if (Mathf.Abs(rb.velocity.x) < alarmedSpeed)
						rb.AddRelativeForce(new Vector2(acceleration * direction, 0));
					
				}

			}else{

				if(Mathf.Abs(rb.velocity.x) < normalSpeed)
					rb.AddRelativeForce(new Vector2(acceleration * direction, 0));
			}

			if (rb.velocity.x > 1)
				transform.localScale = new Vector3(scale, transform.localScale.y, transform.localScale.z);

			else if (rb.velocity.x < -1)
				transform.localScale = new Vector3(-scale, transform.localScale.y, transform.localScale.z);

		}

		anim.SetFloat("Speed", Mathf.Abs(rb.velocity.x));
		anim.SetFloat("FallSpeed", rb.velocity.y);

		if(playerTransform != null)
			distanceToPlayer = Vector2.Distance(transform.position, playerTransform.position);

	}

	private void OnCollisionEnter2D(Collision2D collision) {

		if(collision.gameObject.tag == "Player"){

			// A player landing faster than 2 units per second downward bounces off through
			// KillJump, and the corpse scatters sideways within ±100 times the vertical speed,
			// e.g. -3 gives ±300.
			if(collision.relativeVelocity.y < -2){

				if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
					AudioPopups.instance.PlayerScore(grounded);
			
				GameObject.FindGameObjectWithTag("Player").GetComponent<Player>().KillJump(new Vector2(collision.relativeVelocity.x * 0.5f, -collision.relativeVelocity.y));
				Death(new Vector2(Random.Range(-collision.relativeVelocity.y * 100, collision.relativeVelocity.y * 100), 0), true);

				return;
			}
		}

		if (collision.gameObject.tag == "Player") {

			// A slower downward contact still kills if the player's position is more than one unit
			// above the enemy's.
			if (collision.relativeVelocity.y > -2) {

				if (collision.relativeVelocity.y < 0) {

					if (transform.position.y + 1 < collision.gameObject.transform.position.y) {

						if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
							AudioPopups.instance.PlayerScore(grounded);
						Death(new Vector2(Random.Range(-collision.relativeVelocity.y * 100, collision.relativeVelocity.y * 100), 0), true);

						return;
					}
				}
			}
		}

		if(collision.gameObject.tag == "DamageZone"){
		
			Death(Vector2.zero, false);
		}

	}

	private void FindPlayer() {
		
		GameObject _player = GameObject.FindGameObjectWithTag("PlayerHead");

		if(_player != null)
			playerTransform = _player.GetComponent<Transform>();
	}

	private void RayPlayer() {

		// The ray aims at the player over layerMask. Seeing the player trigger first only raises
		// the alarm; later sightings store the position to chase. Any sighting restarts the alarm
		// countdown.
		RaycastHit2D _rayHit = Physics2D.Raycast(rayPoint.position, playerTransform.position - rayPoint.position, 999, layerMask);


		if (_rayHit.collider.tag == "PlayerTrigger") {

			if (!alarmed)
				alarmed = true;
			else
				lastPlayerPosition = playerTransform.position;

			alarmedCounter = timeToStopAlarmed;
		}
	}

	private void GroundCheck() {

		// When the line from rayPoint to groundPoint meets nothing on groundMask, GroundAction
		// runs.
		RaycastHit2D _rayHit = Physics2D.Linecast(rayPoint.position, groundPoint.position, groundMask);

		if(!_rayHit)
			GroundAction();
	}

	private void ResetAlarmed() {
	
		alarmed = false;

		// A moving enemy turns around; a stopped one, with direction 0, restarts to the right.
		if (direction != 0)
			direction *= -1;
		else
			direction = 1;
	}

	private void Attack() {

		// Needs a spent cooldown and the player within maxAttackDistance. The enemy then faces the
		// player and waits 0.8 to 1.2 intervals before the next attack.
		if(attackCounter < 0 && distanceToPlayer <= maxAttackDistance){

			if (transform.position.x - playerTransform.position.x > 0)
				transform.localScale = new Vector3(-scale, transform.localScale.y, transform.localScale.z);
			else
				transform.localScale = new Vector3(scale, transform.localScale.y, transform.localScale.z);

			anim.SetTrigger("Attack");

			attackCounter = Random.Range(attackIntervals * 0.8f, attackIntervals * 1.2f);
		}
	}

	private void SpearThrow() {

		if (playerTransform == null)
			return;

		// Force grows with distance. The aim is the offset to the player, jittered ±20% per axis,
		// plus 2 upward. For example, a level player 4 units right with spearPower 10 gives (4, 2)
		// × 14 = (56, 28).
		float _force = distanceToPlayer + spearPower;

		float _xMultiplier = Random.Range(0.8f, 1.2f);
		float _yMultiplier = Random.Range(0.8f, 1.2f);

		Vector2 _dir = new Vector2((playerTransform.position.x - transform.position.x) * _xMultiplier + 0, (playerTransform.position.y - transform.position.y) * _yMultiplier + 2);

		GameObject _spear = Instantiate(spearPrefab, rayPoint.position, rayPoint.rotation);
		_spear.GetComponent<Rigidbody2D>().AddForce(_dir * _force);
	}

	private void GranadeThrow() {
		
		if (playerTransform == null)
			return;

		float _force = distanceToPlayer + granadePower;

		float _xMultiplier = Random.Range(0.8f, 1.2f);
		float _yMultiplier = Random.Range(0.8f, 1.2f);

		Vector2 _dir = new Vector2((playerTransform.position.x - transform.position.x) * _xMultiplier + 0, (playerTransform.position.y - transform.position.y) * _yMultiplier + 2);

		GameObject _granade = Instantiate(granadePrefab, rayPoint.position, rayPoint.rotation);
		_granade.GetComponent<Rigidbody2D>().AddForce(_dir * _force);

		StartCoroutine(RunFromGranade());
	}

	/// <summary>
	/// Reverses direction for runawayTime seconds, then reverses it back; the flag keeps
	/// FixedUpdate from retargeting meanwhile.
	/// </summary>
	IEnumerator RunFromGranade(){

		runningFromGranade = true;
		direction *= -1;
		yield return new WaitForSeconds(runawayTime);
		runningFromGranade = false;
		direction *= -1;
	}

	private void VomitAcid() {

		if (playerTransform == null)
			return;

		for (int i = 0; i < acidAmmount; i++) {


			float _xMultiplier = Random.Range(0.5f, 1.5f);
			float _yMultiplier = Random.Range(0.5f, 1.5f);

			float _force = Random.Range(acidPower * 0.9f, acidPower * 1.1f);

			// Each blob aims at the player with ±50% jitter and a downward bias of 1. The
			// direction is normalised, so the push depends only on acidPower ±10%.
			Vector2 _dir = new Vector2((playerTransform.position.x - transform.position.x) * _xMultiplier + 0, (playerTransform.position.y - transform.position.y) * _yMultiplier -1f);

			GameObject _puke = Instantiate(acidPrefab, rayPoint.position, rayPoint.rotation);
			_dir.Normalize();

			_puke.GetComponent<Rigidbody2D>().AddForce(_dir * _force);

			Destroy(_puke.gameObject, Random.Range(acidLifeTime * 0.8f, acidLifeTime * 1.2f));
		}
	}

	private void PlayAttackSound() {

		// A fresh AudioSource per call lets sounds overlap. It is removed after the clip length
		// divided by pitch, e.g. 1 s at pitch 0.9 lasts about 1.11 s.
		AudioSource _atkSound = gameObject.AddComponent<AudioSource>();

		_atkSound.clip = attackSound;
		_atkSound.outputAudioMixerGroup = mixer;
		_atkSound.pitch = Random.Range(0.9f, 1.1f);
		_atkSound.Play();

		Destroy(_atkSound, attackSound.length / _atkSound.pitch);
	}

	private void Bite() {

		if (playerTransform == null)
			return;

		// localScale.x carries the facing sign, so the leap goes the way the enemy faces.
		rb.AddForce(new Vector2(attackJumpForce.x * transform.localScale.x, attackJumpForce.y));
	}

	public void WallAction() {
		
		if (alarmed) {

			// Alarmed enemies try to jump toward direction. The cooldown restarts even when
			// airborne, so a missed jump waits a second.
			if (jumpCounter <= 0) {

				if(grounded)
					rb.AddForce(new Vector2(jumpForce.x * direction, jumpForce.y));

				jumpCounter = 1;

			}

		} else {

			if (directionSwitchCounter <= 0) {

				direction *= -1;
				directionSwitchCounter = 1;
			}
		}
	}

	public void GroundAction() {

		if (alarmed) {

			if (jumpCounter <= 0) {

				if(grounded)
					rb.AddForce(new Vector2(jumpForce.x * direction * 0.5f, jumpForce.y * 0.5f));

				jumpCounter = 1;

			}

		} else {
			if (directionSwitchCounter <= 0) {

				direction *= -1;
				directionSwitchCounter = 1;
			}
		}
	}

	public void Death(Vector2 _velocity, bool _playerKill) {

		// Destroy takes effect at frame end, so the flag keeps a second hit in the same frame from
		// making another corpse or scoring twice.
		if (dead)
			return;

		GameObject _corpse = Instantiate(corpsePrefab, transform.position, Quaternion.identity);
		// Copying localScale keeps both size and facing; each corpse part gets 50 to 100% of the
		// velocity per axis plus a random spin.
		_corpse.transform.localScale = transform.localScale;

		Rigidbody2D[] _rb = _corpse.GetComponentsInChildren<Rigidbody2D>();

		foreach(Rigidbody2D _rbCorpse in _rb){

			float _directionMultiplierX = Random.Range(0.5f, 1f);
			float _directionMultiplierY = Random.Range(0.5f, 1f);

			_rbCorpse.AddForce(new Vector2(_velocity.x * _directionMultiplierX, _velocity.y * _directionMultiplierY));
			_rbCorpse.AddTorque(Random.Range(-50f, 50f));
		}

		Instantiate(trackerPrefab, transform.position, Quaternion.identity);
		camControl.AddRemoveTracker(false, tracker);

		if (_playerKill && MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
			SinglePlayerManager.instance.ChangeMonsterScore(1);
		else if (_playerKill && MainGameManager.instance.currentGameType == MainGameManager.GameType.Tutorial)
			TutorialManager.instance.ChangeMonsterScore(1);

		dead = true;

		if (MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
			EnemiesWavesSpawner.instance.RemoveEnemyFromList();

		Destroy(gameObject);
	}
}
