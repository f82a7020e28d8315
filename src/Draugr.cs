using System;
using System.Linq;
using UnityEngine;

// Derives from an enemy, but has specific deeper mechanisms like shade state and custom platforming AI
public class Draugr : Enemy
{
    // State machine for the enemy
    private AIStateMachine FSM;

    // Chance of death or attack sounds
    private float idleChance = 0.1f;

    /// <summary>
    /// The object is destroyed after 1.3 s so the death sound and animation can play. The health
    /// pickup spawns only when the enemy is actually dead.
    /// </summary>
    public override void SelfDestruct()
    {
        // Play death sound
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.DraugrMeleeDeath }, 0.2f, Audio);

        // Destroy ourselvse
        Destroy(this.gameObject, Constants.DEATH_DELAY);

        // Drop a health pickup on death
        if (IsDead)
        {
            // Spawn health item
            GameObject myItemHealth = Instantiate(Resources.Load("Prefabs/Environment/Props/Health_Pickup_collectible")) as GameObject;
            // The pickup appears at the enemy's position at the moment it self-destructs.
            myItemHealth.transform.position = transform.position;
        }
    }

    /// <summary>
    /// Change the Entity's health based on the type of Entity it is and additional factors.
    /// </summary>
    /// <param name="amount">Amount to change entity health when calculation is performed</param>
    /// <returns>Does not return a value</returns>
    public override void ChangeHealth(float amount, bool causeRecoil)
    {
        // Call super
        amount = DetermineChangeAmount(amount);

        // Custom functionality
        if (Time.timeScale == 0)
        {
            // While time is stopped (timeScale 0), the health bar, flash and sound are all
            // skipped.
            return;
        }

        // Update HUD
        this.HealthBar.ChangeHealth(amount);

        // Flash for effect
        StartCoroutine(Flash());

        // Play damage sound
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.DraugrMeleeDamage }, 0.2f, Audio);

        // Flinch
        FSM.Recoil(causeRecoil);
    }

    /// <summary>
    /// There is a 10% chance per call to play one of the listed sounds.
    /// </summary>
    public void PlayIdleSound()
    {
        // Play
        if (UnityEngine.Random.Range(0.0f, 1.0f) <= idleChance)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.DraugrIdle, SoundEffect.DraugrSpellDamage, SoundEffect.DraugrSpellDeath }, 0.5f, Audio, false, true);
        }
    }

    /// <summary>
    /// The player always takes a fixed -10 with recoil. The damage argument is not used.
    /// </summary>
    public override void Attack(Entity target, float damage)
    {
        // Move closer and attack the player
        if (IsDead == false && canAttack == true)
        {
            // Check if we are poised to attack
            target.ChangeHealth(Constants.DRAUGR_DAMAGE, true);
        }
    }

    /// <summary>
    /// Declare method for Awake
    /// </summary>
    protected override void Awake()
    {
        // Initialize super
        base.Awake();

        // Initialize
        AddToGameManager();

        // Default
        this.canMove = true;
        // Defaults are set here, before the state machine's own Start runs.
        this.drainEffect = DrainEffect.Inverse;

        // Get animator reference
        animator = GetComponent<Animator>();

        // Get the audio source reference
        Audio = GetComponentInChildren<AudioSource>();

        // Find the health bar holder, then reset it
        healthBarHolder = GetComponentsInChildren<Transform>().Where(x => x.name == "HealthBarHolder").FirstOrDefault();

        // Reset state machine
        FSM = this.gameObject.AddComponent<DraugrStateMachine>();

        // Default members
        maxHealth = Constants.DRAUGR_HEALTH;
    }
}
