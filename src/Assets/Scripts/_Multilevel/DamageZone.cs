/*
 * Hurts and bounces the player on collision, or kills them when their health does not exceed
 * damage.
 */
using UnityEngine;

public class DamageZone : MonoBehaviour {
    public float launchVelocity;
    public float damage;

    private void OnCollisionEnter2D(Collision2D collision)
    {
        if(collision.gameObject.tag == "Player")
        {
            DamagePlayer(collision.gameObject.GetComponent<Player>(), collision.relativeVelocity);
        }
        else if(collision.gameObject.tag == "PlayerHead")
        {
            DamagePlayer(collision.gameObject.GetComponentInParent<Player>(), collision.relativeVelocity);
        }
    }

    void DamagePlayer(Player _player, Vector2 _velocity)
    {
        if (_player.health > damage)
        {
            _player.Hit(damage);
            // The bounce reverses the relative velocity and scales it by launchVelocity and 15,
            // while a lethal hit pushes with only the reversed velocity times launchVelocity.
            _player.DamageJump(_velocity * launchVelocity * -15f);
        }
        else
        {
            _player.Death(new Vector2(_velocity.x * launchVelocity * -1, _velocity.y * launchVelocity * -1), 10);
        }
    }
}
