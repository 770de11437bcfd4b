/*
 * Once the player has waited in the trigger, it spawns an enemy at spawnPoint instead of opening
 * the portal.
 */
using UnityEngine;

public class TutorialSpawner : TutorialEvent
{
    public GameObject enemyPrefab;
    public Transform spawnPoint;

    public override void Activate()
    {
        Instantiate(enemyPrefab, spawnPoint.position, spawnPoint.rotation);
    }
}
