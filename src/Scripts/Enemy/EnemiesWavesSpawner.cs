/*
 * Drives timed enemy waves. At start it gathers every object tagged Spawner and reads the level's
 * timing and monster cap from the game data, then each frame counts down to the next spawn. Each
 * spawn shortens the interval by a fixed step, and the live enemy count rises on spawn and falls
 * when enemies report death through the static instance.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class EnemiesWavesSpawner : MonoBehaviour {

	public static EnemiesWavesSpawner instance;

	[SerializeField]
	private List<EnemiesSpawner> spawners = new List<EnemiesSpawner>();

	private float initialSpawnInterval;
	private float intervalReduceAmmount;
	private float minSpawnInterval;

	private int maxEnemiesCount;
	[SerializeField]
	private int currentEnemiesCount;

	private float spawnCounter;
	private float currentSpawnInterval;

	private void Start() {

		instance = this;

		GameObject[] _spawners = GameObject.FindGameObjectsWithTag("Spawner");

		for (int i = 0; i < _spawners.Length; i++)
			spawners.Add(_spawners[i].GetComponent<EnemiesSpawner>());


		spawnCounter = Random.Range(1f, 3f);

		initialSpawnInterval = MainGameData.instance.levels[MainGameManager.instance.GetCurrentLevelIndex()].initialTimeToSpawn;
		currentSpawnInterval = initialSpawnInterval;

		maxEnemiesCount = MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex].maxNumberOfMonsters;

		intervalReduceAmmount = MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex].timeReduction;
		minSpawnInterval = MainGameData.instance.levels[MainGameManager.instance.currentLevelIndex].minTimeToSpawn;
	}

	private void Update() {

		if (spawners.Count > 1) {

			if (spawnCounter > 0)
				spawnCounter -= Time.deltaTime;
			else {
				SpawnEnemy();

				// The step applies while the interval is still above the minimum. For example, 2.0
				// with step 0.3 and minimum 1.0 goes 1.7, 1.4, 1.1, 0.8, then stays at 0.8.
				if (currentSpawnInterval > minSpawnInterval)
					currentSpawnInterval -= intervalReduceAmmount;

				spawnCounter = currentSpawnInterval;
			}
		} else {
			Debug.LogWarning("You need at least 2 enemy spawners on arena!");
			enabled = false;
		}
	}

	public void RemoveEnemyFromList() {
		currentEnemiesCount--;
	}

	private void SpawnEnemy() {

		// The Exists check guarantees that the random search below finds an active spawner and
		// ends.
		if (currentEnemiesCount < maxEnemiesCount && spawners.Exists(_spawner => _spawner.active)) {

			currentEnemiesCount++;

			bool _found = false;

			while (!_found) {

				int _index = Random.Range(0, spawners.Count);

				if (spawners[_index].active) {

					spawners[_index].SpawnEnemy();
					_found = true;
				}
			}
		}

	}

}
