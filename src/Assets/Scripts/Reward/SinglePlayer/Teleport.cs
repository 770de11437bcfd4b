/*
 * Moves a player that enters the trigger to a destination point. It spawns a three-second effect
 * at both ends and zeroes every Rigidbody2D on the player, so no momentum carries through. The
 * teleport sound plays only in campaign mode.
 */
using UnityEngine;

public class Teleport : MonoBehaviour 
 {
    public GameObject teleportEffect;
    public Transform destination;

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            if(MainGameManager.instance.currentGameType == MainGameManager.GameType.Campain)
                AudioPopups.instance.PlayerTeleport();

            GameObject teleportEfect = Instantiate(teleportEffect, collision.gameObject.transform.position, collision.gameObject.transform.rotation);
            Destroy(teleportEfect, 3);

            GameObject clone = Instantiate(teleportEffect, destination.position, Quaternion.identity);
            Destroy(clone, 3);

            collision.gameObject.transform.position = destination.position;

            // GetComponentsInChildren also returns the root body, so every body's velocity,
            // including that of child parts, is cleared.
            Rigidbody2D[] foundRbs = collision.GetComponentsInChildren<Rigidbody2D>();
            Rigidbody2D rb = collision.GetComponent<Rigidbody2D>();

            for (int i = 0; i < foundRbs.Length; i++)
                foundRbs[i].velocity = Vector2.zero;
            
            rb.velocity = Vector2.zero;
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // An editor-only green line from the teleporter to its destination.
        Gizmos.DrawLine(transform.position, destination.position);
    }
}
