/*
 * Wolf enemy that registers with the game manager, attaches a WolfStateMachine and takes its
 * maximum health from a constant. Hits go to the health bar, flash the sprite and make the state
 * machine recoil. The hurt sound is throttled by a counter that FixedUpdate counts down, so rapid
 * hits do not stack the sound. Attacks always deal the fixed wolf damage.
 */
using System.Linq;
using UnityEngine;

public class Wolf : Enemy
{
    private AIStateMachine fsm;
    private float idleChance = 0.3f;
    private int wolfHurtSoundTimer;
    protected override void Awake()
    {
        base.Awake();
        AddToGameManager();
        canMove = true;
        animator = GetComponent<Animator>();
        wolfHurtSoundTimer = 0;
        Audio = GetComponentInChildren<AudioSource>();
        healthBarHolder = GetComponentsInChildren<Transform>().Where(x => x.name == "HealthBarHolder").FirstOrDefault();
        fsm = gameObject.AddComponent<WolfStateMachine>();
        maxHealth = Constants.WOLF_HEALTH;
    }
    public override void ChangeHealth(float amount, bool hasRecoil)
    {
       
        // No dead or pause check is made here, so hits are applied whenever they arrive.
        amount = DetermineChangeAmount(amount);
        
        HealthBar.ChangeHealth(amount);
        StartCoroutine(Flash());
        PlayWolfHurtSFX();
        fsm.Recoil(hasRecoil);
    }

    public override void Attack(Entity target, float damage)
    {
        // The damage argument is ignored; every bite uses Constants.WOLF_DAMAGE and asks the
        // target to recoil.
        target.ChangeHealth(Constants.WOLF_DAMAGE, true);
        PlayAttackSound();
    }

    public override void SelfDestruct()
    {
        PlayDeathSound();
        Destroy(gameObject, Constants.DEATH_DELAY);
    }

    public void PlayAttackSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.WolfSnarl1,
            SoundEffect.WolfSnarl2,
            SoundEffect.WolfDeepGrowl1,
    }, 1f, Audio, true);
    }

    public void PlayIdleSound()
    {
        // With idleChance at 0.3, about three calls in ten play a panting or growl sound.
        if (Random.Range(0f, 1f) <= idleChance)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.WolfPanting1,
            SoundEffect.WolfPanting2,
            SoundEffect.WolfPanting3,
            SoundEffect.WolfLightGrowl,
        }, 0.5f, Audio);
        }
    }

    public void PlayDeathSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.WolfDeath,
            SoundEffect.WolfDeath2
        }, 1f, Audio, true);
    }

    private void PlayWolfHurtSFX()
    {
        if (wolfHurtSoundTimer <= 0)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.WolfHurt1
        }, 0.2f, Audio);
            // The counter is set to 30 and counted down each physics tick in FixedUpdate.
            wolfHurtSoundTimer = Constants.WOLF_HURT_SOUND_DELAY;
        }

    }

    private void FixedUpdate()
    {
        // For hurt sound delay
        if (wolfHurtSoundTimer > 0)
        {
            // Stops at 0, the value at which the next hurt sound may play.
            wolfHurtSoundTimer--;
        }
    }
}
