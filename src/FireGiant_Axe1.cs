/*
 * Axe-wielding fire giant whose behaviour lives in the FireGiant_Axe_FSM1 component it adds in
 * Awake. That machine calls back into the sound methods here and into Attack when its swing
 * connects. Incoming health changes are ignored while the game is paused and otherwise go to the
 * health bar before the machine is told to recoil.
 */
using UnityEngine;

public class FireGiant_Axe1 : Enemy
{
    private AIStateMachine FSM;
    private float idleChance = 0.05f;

    private float idleSoundTimer;
    protected override void Awake()
    {
        base.Awake();
        AddToGameManager();
        canMove = true;
        idleSoundTimer = 0;
        animator = GetComponent<Animator>();
        Audio = GetComponentInChildren<AudioSource>();
        FSM = gameObject.AddComponent<FireGiant_Axe_FSM1>();
    }
    public override void Attack(Entity target, float damage)
    {
        // No dead or cooldown check is made here, and every hit asks the target to recoil.
        target.ChangeHealth(damage, true);
    }

    public override void SelfDestruct()
    {
        Destroy(gameObject, Constants.DEATH_DELAY);
    }

    public override void ChangeHealth(float amount, bool causeRecoil)
    {
        amount = DetermineChangeAmount(amount);
        if (Time.timeScale == 0)
        {
            return;
        }

        HealthBar.ChangeHealth(amount);
        FSM.Recoil(causeRecoil);
        
    }

    public void PlayAgroSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantAggro1,
            SoundEffect.FireGiantAggro2,
            SoundEffect.FireGiantAggro3
        }, 1f, Audio, true);
    }

    public void PlayWalkingSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantWalk1,
            SoundEffect.FireGiantWalk2
        }, 1f, Audio, true);
    }

    public void PlayAttackSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantAxeSwing1,
            SoundEffect.FireGiantAxeSwing2,
            SoundEffect.FireGiantAxeSwing3
        }, 1f, Audio, true);
    }

    public void PlayIdleSound()
    {
        // Throttled by call count, not time: from 0 the sound plays on the first call, the timer
        // is set to 5 and decremented to 4, calls two to five bring it to 0, and the next play is
        // on call six.
        if (idleSoundTimer <= 0)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[]{
                SoundEffect.FireGiantAnvilHit1,
                SoundEffect.FireGiantAnvilHit2,
                SoundEffect.FireGiantAnvilHit3,
            }, 0.5f, Audio, false);
            idleSoundTimer = 5f;
        }
        idleSoundTimer--;
        
    }
}
