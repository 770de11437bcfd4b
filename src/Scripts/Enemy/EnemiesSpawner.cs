/*
 * Spawns one enemy at this object's position from the entries flagged spawn. Through active, it
 * reports whether a player head overlaps its trigger, so a wave controller can skip it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class EnemiesSpawner : MonoBehaviour {

	public EnemyClass[] enemies;
	[HideInInspector]
	public bool active;
	bool spawnSwitch;

	/// <summary>
	/// Counts the spawnable entries. With none, the component logs a warning and disables itself.
	/// </summary>
	private void Awake() {

		int _activeEnemies = 0;

		for (int i = 0; i < enemies.Length; i++) {

			if (enemies[i].spawn)
				_activeEnemies++;
		}

		if(_activeEnemies == 0){
			Debug.LogWarning("Spawner " + gameObject.name + " needs at least 1 selected enemy type to work!");
			enabled = false;
		}
	}

	/// <summary>
	/// Draws random indices until one hits a flagged entry, then instantiates that prefab with this
	/// transform's position and rotation.
	/// </summary>
	public void SpawnEnemy() {

		spawnSwitch = true;

		while(spawnSwitch){

			int _index = Random.Range(0, enemies.Length);
			
			if(enemies[_index].spawn){
				Instantiate(enemies[_index].prefab, transform.position, transform.rotation);
				spawnSwitch = false;
			}
		}


	}

	/// <summary>
	/// While a head stays inside, active is false; when the head leaves, active is set back to
	/// true.
	/// </summary>
	void OnTriggerStay2D(Collider2D collision) {

		if(collision.tag == "PlayerHead")
			active = false;
	}

	void OnTriggerExit2D(Collider2D collision) {
		
		if(collision.tag == "PlayerHead")
			active = true;

	}
}

[System.Serializable]
public class EnemyClass {

	public string name;
	public GameObject prefab;
	public bool spawn;

}
