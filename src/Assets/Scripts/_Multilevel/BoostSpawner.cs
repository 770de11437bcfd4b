/*
 * Spawns a randomly chosen enabled boost prefab here on a countdown, showing the remaining seconds
 * while no spawned boost exists. The countdown runs only while the last spawned boost is gone, so
 * each respawn delay starts after the previous boost has been taken or destroyed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

[Serializable]
public class MultiplayerBoost
{
    public string name;
    public GameObject prefab;
    public bool enable;
}
public class BoostSpawner : MonoBehaviour {
    [Tooltip("0 - bez limitu")]
    public int spawnCount;
    public float timeBeforeFirstSpawn;
    public float timeBetweenRespawns;
    public GameObject flash;

    public MultiplayerBoost[] boosts;
    public Text counterTxt;
    public GameObject icon;

    float timer;
    GameObject boostClone;
    List<MultiplayerBoost> avialableBoosts = new List<MultiplayerBoost>();

    private void Start()
    {
        // The bounds are given larger first, and the draw still lies between 0.8 and 1.2 times
        // timeBeforeFirstSpawn, for example 8 to 12 s for 10.
        timer = UnityEngine.Random.Range(timeBeforeFirstSpawn * 1.2f, timeBeforeFirstSpawn * 0.8f); //na pocz¹tek dodaje trochê losowoœci 

        for (int i = 0; i < boosts.Length; i++)
        {
            if (boosts[i].enable)
                avialableBoosts.Add(boosts[i]);
        }

        // With no enabled boost the component disables itself, so Update and SpawnBoost never run.
        if (avialableBoosts.Count == 0)
        {
            Debug.LogWarning("Boost spawner " + gameObject.name + " needs at least 1 boost selected for it too work.");
            enabled = false;
        }
    }

    void Update()
    {
        if (!boostClone)
        {
            timer -= Time.deltaTime;
            counterTxt.text = timer.ToString("#");
            icon.SetActive(true);
        }
        else
        {
            icon.SetActive(false);
        }

        if (timer < 0)
        {
            timer = timeBetweenRespawns;
            GameObject flashClone = Instantiate(flash, transform.position, transform.rotation);
            Destroy(flashClone, 1.0f);
            SpawnBoost();
        }
    }

    void SpawnBoost()
    {
        boostClone = Instantiate(avialableBoosts[UnityEngine.Random.Range(0, avialableBoosts.Count)].prefab, transform.position, transform.rotation);

        if (spawnCount == 1)
        {
            Destroy(gameObject);
        }
        // spawnCount 0 means no limit; otherwise it counts the spawns left, so 3 spawns three
        // times and the third spawn, made at count 1, destroys the spawner at the end of that
        // frame.
        if (spawnCount != 0)
        {
            spawnCount--;
        }
    }
}
