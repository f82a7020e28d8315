/*
 * Spear fire giant enemy that registers with the game manager, attaches a FireGiant_Spear_FSM in
 * Awake and routes hits to its health bar. Damage is ignored once it is dead or while the game is
 * paused; otherwise it flashes the sprite, plays a hurt sound and makes the state machine recoil.
 * On self-destruct it leaves a health pickup if it died and is removed after the death delay.
 */
using System.Linq;
using UnityEngine;

public class FireGiant_Spear : Enemy
{
    private AIStateMachine FSM;
    private float idleChance = 0.3f;
    private int hurtSoundTimer;
    protected override void Awake()
    {
        base.Awake();
        AddToGameManager();
        canMove = true;
        flameableImmune = true;
        animator = GetComponent<Animator>();
        hurtSoundTimer = 0;
        Audio = GetComponentInChildren<AudioSource>();
        // FirstOrDefault yields null when no child transform is named HealthBarHolder.
        healthBarHolder = GetComponentsInChildren<Transform>().Where(x => x.name == "HealthBarHolder").FirstOrDefault();
        FSM = gameObject.AddComponent<FireGiant_Spear_FSM>();
    }

    public override void SelfDestruct()
    {
        if (IsDead)
        {
            GameObject healthCollectible = Instantiate(Resources.Load("Prefabs/Environment/Props/Health_Pickup_collectible")) as GameObject;
            healthCollectible.transform.position = transform.position;
        }

        Destroy(gameObject, Constants.DEATH_DELAY);
    }

    public override void ChangeHealth(float amount, bool willRecoil)
    {
        // The dead check comes first, so hits on a dying giant change nothing, not even the sound.
        if (!IsDead)
        {
            amount = DetermineChangeAmount(amount);
            if (Time.timeScale == 0)
            {
                return;
            }

            HealthBar.ChangeHealth(amount);
            StartCoroutine(Flash());
            PlayGiantHurtSFX();
            FSM.Recoil(willRecoil);
        }
    }

    public override void Attack(Entity target, float damage)
    {
        // The damage given by the caller is applied as is, and every hit asks the target to
        // recoil.
        target.ChangeHealth(damage, true);
        PlayAttackSound();
    }

    public void PlayAttackSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantAggro1,
            SoundEffect.FireGiantAggro2,
            SoundEffect.FireGiantAggro3,
        }, 1f, Audio, true);
    }

    public void PlayIdleSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantAnvilHit1,
            SoundEffect.FireGiantAnvilHit2,
            SoundEffect.FireGiantAnvilHit3,
        }, 1f, Audio, false);
    }

    public void PlayDeathSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantDeath1,
            SoundEffect.FireGiantDeath2,
            SoundEffect.FireGiantDeath3,
        }, 1f, Audio, true);
    }

    public void PlayWalkSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantWalk1,
            SoundEffect.FireGiantWalk2
        }, 1f, Audio, true);
    }

    private void PlayGiantHurtSFX()
    {
        // The hurt counter starts at 0 in Awake and is not changed anywhere in this class, so this
        // branch is taken on every call.
        if (hurtSoundTimer <= 0)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[]{
                SoundEffect.FireGiantHurt1,
                SoundEffect.FireGiantHurt2,
                SoundEffect.FireGiantHurt3
            }, 1f, Audio, true);
        }
        
    }
}
