/*
 * Armored fire giant enemy that registers itself with the game manager, attaches its own state
 * machine and turns hits into health-bar changes at half strength. ChangeHealth tells the machine
 * added in Awake to recoil, so Awake must run before any damage arrives. An attack deals damage
 * and then blocks further attacks for the length of the current animation clip. On self-destruct
 * it plays a death sound and, only when actually dead, leaves a health pickup where it stood.
 */
using System.Linq;
using UnityEngine;

public class FireGiant_Armored : Enemy
{
    private AIStateMachine FSM;

    private float idleChance;
    private Vector3 origin;


    protected override void Awake()
    {
        base.Awake();
        AddToGameManager();
        origin = this.transform.position;
        canMove = true;
        flameableImmune = true;
        animator = GetComponent<Animator>();
        Audio = GetComponentInChildren<AudioSource>();
        // Finds the child transform named HealthBarHolder; FirstOrDefault leaves the field null
        // when no child has that name.
        healthBarHolder = GetComponentsInChildren<Transform>().Where(x => x.name == "HealthBarHolder").FirstOrDefault();
        FSM = gameObject.AddComponent<FireGiant_ArmoredStateMachine>();
    }

    public override void Attack(Entity target, float damage)
    {
        if (!IsDead && canAttack)
        {

            target.ChangeHealth(damage, false);
            // The cooldown lasts as long as the clip now playing on animator layer 0, and indexing
            // [0] needs at least one clip playing on that layer.
            StartCoroutine(AttackCoolDown(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length));
            PlayAttackSound();
        }
    }

    public override void ChangeHealth(float amount, bool causeRecoil)
    {
        amount = DetermineChangeAmount((int)(amount / 2));
        // While the game is paused the hit is dropped, so there is no health change, flash, sound
        // or recoil.
        if (Time.timeScale == 0)
        {
            return;
        }

        // Health changes are halved and truncated to an int before the clamp above: -15 becomes -7,
        // and a change of -1 becomes 0.
        this.HealthBar.ChangeHealth(amount);
        StartCoroutine(Flash());
        PlayGiantHurtSFX();
        FSM.Recoil(causeRecoil);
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
        SoundManager.Instance.PlayOneShot(new SoundEffect[] {
            SoundEffect.FireGiantHurt1,
            SoundEffect.FireGiantHurt2,
            SoundEffect.FireGiantHurt3
        }, 0.5f, Audio, false);
    }

    public override void SelfDestruct()
    {
        if (IsDead)
        {
            // The pickup prefab is loaded from Resources by path and placed at the giant's
            // position, while the giant itself is destroyed only after the death delay.
            GameObject healthCollectible = Instantiate(Resources.Load("Prefabs/Environment/Props/Health_Pickup_collectible")) as GameObject;
            healthCollectible.transform.position = transform.position;
        }

        PlayDeathSound();
        Destroy(gameObject, Constants.DEATH_DELAY);
    }
}
