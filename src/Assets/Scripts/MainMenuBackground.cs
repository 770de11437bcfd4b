/*
 * Exposes one call that fires the Bounce trigger on the logo animator.
 */
using UnityEngine;

public class MainMenuBackground : MonoBehaviour
{
    public Animator logoAnim;

    public void BounceLogo()
	{
        logoAnim.SetTrigger("Bounce");
    }
}
