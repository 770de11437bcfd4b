using UnityEngine;

/// <summary>
/// Any collider at all, untagged ones included, turns the OnOff bool on while inside and off on
/// exit.
/// </summary>
public class TutorialTapTrigger : MonoBehaviour 
{
    public Animator anim;
   

    private void OnTriggerStay2D(Collider2D collision)
    {
        anim.SetBool("OnOff", true);
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        anim.SetBool("OnOff", false);
    }
}
