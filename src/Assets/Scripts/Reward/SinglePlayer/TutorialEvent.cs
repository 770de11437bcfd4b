/*
 * Counts down while a Player-tagged collider stays inside the trigger, and calls Activate once
 * when the timer runs out. Leaving resets the timer, so the full time must be spent in one
 * continuous stay. Subclasses replace Activate.
 */
using UnityEngine;

public class TutorialEvent : MonoBehaviour
{
    public Animator portalAnimator;
    public float time;

    float timer;
    /// <summary>
    /// Once set, it blocks both further countdown and any repeat Activate.
    /// </summary>
    bool singleSwitch;

    private void Awake()
    {
        timer = time;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        if(collision.tag == "Player")
        {
            if(timer > 0 && !singleSwitch)
            {
                timer -= Time.deltaTime;
            }
            else if(timer <=0 && !singleSwitch)
            {
                singleSwitch = true;
                Activate();
            }
        }
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
        if(collision.tag == "Player")
            timer = time;
    }

    /// <summary>
    /// By default this fires the portal animator's Activate trigger.
    /// </summary>
    public virtual void Activate()
    {
        portalAnimator.SetTrigger("Activate");
    }
}
