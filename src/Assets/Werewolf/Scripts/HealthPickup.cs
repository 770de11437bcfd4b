/*
 * On the first contact by a player body or head, restores that player to maxHealth, refreshes the
 * health bar and calls the base Activate.
 */
using UnityEngine;

public class HealthPickup : Pickup
{
    private bool activateSwitch;

	private void OnTriggerEnter2D(Collider2D collision)
	{
        // Access player script
        if (collision.tag == "Player" || collision.tag == "PlayerHead")
        {
            if (activateSwitch == false)
            {
                // Set before any other work, so a body and a head entering together cannot both
                // trigger the heal.
                activateSwitch = true;
                Player myPlayer;
                if(collision.tag == "Player")
                {
                    myPlayer = collision.GetComponent<Player>();
                }
                else if(collision.tag == "PlayerHead")
                {
                    myPlayer = collision.GetComponentInParent<Player>();
                }
                else
                {
                    myPlayer = gameObject.AddComponent<Player>();
                }
                myPlayer.health = myPlayer.maxHealth;
                myPlayer.RefreshHealthBar();
                Activate();
            }
        }
	}
}
