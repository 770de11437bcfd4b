/*
 * Provides the mid-air boost that Player.Jump triggers on a short tap in the air. Only the arm
 * flap does anything: each flap spends stamina for an upward force, and Update refills stamina at
 * 10 per second. Both paths update the player's stamina bar. Awake starts with full stamina and
 * selects the arm flap.
 */
using UnityEngine;

public class PlayerBoosts : MonoBehaviour
{
    [Header("References and Misc.")]
    public BoostType currentBoost;
    public Rigidbody2D rbBottom;
    public Player player;
    public AudioSource audioSource;
    public int direction;

    [Header("Arm Flap Setup.")]
    public float armFlapStrength;
    public float armFlapEnergyCost;
    public float armFlapMaxEnergy;

    float armFlapEnergy;

    public AudioClip armFlapAudio;

    void Awake()
    {
        armFlapEnergy = armFlapMaxEnergy;
        BoostChange(1, 0);
    }

    void Update()
    {
        if (armFlapEnergy < armFlapMaxEnergy)
        {
            // The refill rate is fixed, so refilling from 10 to an armFlapMaxEnergy of 100 takes 9
            // seconds.
            armFlapEnergy = armFlapEnergy + (10 * Time.deltaTime);
            player.staminaBar.fillAmount = armFlapEnergy / armFlapMaxEnergy;
        }
    }

    public void Activate()
    {
        switch (currentBoost)
        {
            case BoostType.None:
                print("None");
                break;
            case BoostType.ArmFlap:
                // Energy must be strictly above the cost. With max 100 and cost 30 the player gets
                // three flaps in a row (100→70→40→10), then 10 is too little.
                if (armFlapEnergy > armFlapEnergyCost && !player.grounded)
                {
                    player.anim.SetTrigger("Flap");
                    player.FlashUI(1);


                    rbBottom.AddForce(new Vector2(0, armFlapStrength));
                    armFlapEnergy = armFlapEnergy - armFlapEnergyCost;
                    player.staminaBar.fillAmount = armFlapEnergy / armFlapMaxEnergy;

                    if(audioSource.clip != armFlapAudio)
                    {
                        audioSource.clip = armFlapAudio;
                    }
                    RandomiseSound(audioSource, 1, 1);
                    audioSource.Play();
                }
                break;
        }

    }

    public void BoostChange(int _boostIndex, float _time)
    {
        // The int is cast straight to the enum: 0 is None and 1 is ArmFlap. Index 1 also turns the
        // wings animation off.
        currentBoost = (BoostType)_boostIndex;

        if (_boostIndex == 1)
        {
            player.anim.SetTrigger("WingsOff");
            player.anim.SetBool("Wings", false);
        }
    }

    void RandomiseSound(AudioSource _audio, float _pitch, float _volume)
    {
        _audio.pitch = Random.Range(_pitch - 0.1f, _pitch + 0.1f);
        _audio.volume = Random.Range(_volume - 0.1f, _volume + 0.1f);

    }


    public enum BoostType
    {
        None,
        ArmFlap
    }

}
