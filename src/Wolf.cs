using System.Linq;
using UnityEngine;

/// <summary>
/// Wolf enemy with 50 max health.
/// </summary>
public class Wolf : Enemy
{
    private AIStateMachine fsm;
    private float idleChance = 0.3f;
    private int wolfhurtSoundTimer;
    protected override void Awake()
    {
        base.Awake();
        AddToGameManager();
        canMove = true;
        animator = GetComponent<Animator>();
        wolfhurtSoundTimer = 0;
        Audio = GetComponentInChildren<AudioSource>();
        healthBarHolder = GetComponentsInChildren<Transform>().Where(x => x.name == "HealthBarHolder").FirstOrDefault();
        fsm = gameObject.AddComponent<WolfStateMachine>();
        // This is set after base.Awake has run, so anything base.Awake sets up from maxHealth sees
        // the old value.
        maxHealth = 50.0f;
    }
    public override void ChangeHealth(float amount, bool hasRecoil)
    {
       
        amount = DetermineChangeAmount(amount);
        
        HealthBar.ChangeHealth(amount);
        StartCoroutine(Flash());
        PlayWolfHurtSFX();
        fsm.Recoil(hasRecoil);
    }

    public override void Attack(Entity target, float damage)
    {
        // The damage argument is ignored: a wolf always deals -5 with recoil.
        target.ChangeHealth(-5, true);
        PlayAttackSound();
    }

    public override void SelfDestruct()
    {
        PlayDeathSound();
        Destroy(gameObject, 1.3f);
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
        // With idleChance at 0.3, about 30% of calls play a sound.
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
        if (wolfhurtSoundTimer <= 0)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.WolfHurt1
        }, 0.2f, Audio);
            // The counter is set to 30 and counted down each physics tick in FixedUpdate.
            wolfhurtSoundTimer = 30;
        }

    }

    private void FixedUpdate()
    {
        // For hurt sound delay
        if (wolfhurtSoundTimer > 0)
        {
            wolfhurtSoundTimer--;
        }
    }
}
