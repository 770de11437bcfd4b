/*
 * Each physics step turns the head 30% of the remaining way toward the player's rotation, so it
 * trails the body.
 */
using UnityEngine;

public class PlayerHead : MonoBehaviour
{
    public Transform playerTransform;
    public Player player;
    private void FixedUpdate()
    {
        transform.rotation = Quaternion.Lerp(transform.rotation, playerTransform.rotation, 0.3f);
    }

}
