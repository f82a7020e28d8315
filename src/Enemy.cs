/*
 * Base for enemies built on Entity. It hides the health bar on start, registers the enemy with the
 * game manager, and uses a timed cooldown to gate attacks. It also applies burn damage over time:
 * Burn starts the Burning coroutine at most once until that coroutine finishes and clears both
 * burning flags. Each tick waits in real time, plays a hurt sound chosen by whether a Wolf or
 * Draugr component is present, then deals burning damage.
 */
using System.Collections;
using UnityEngine;

public abstract class Enemy : Entity
{
	public bool canMove;
	public bool canPlayCollidingSound = true;
	public bool canAttack = true;
	protected DrainEffect drainEffect;
	protected bool isFrozen;
	protected bool isBurning;
	protected bool startedBurning;
	protected float attackDamage = Constants.DAMAGE;
	float volume = 1f;

	public AudioSource Audio { get; set; }
	public bool IsDead { get; set; }
	public bool IsBurning { set => isBurning = value; }
	public DrainEffect Effect { get => drainEffect; }

	public abstract void SelfDestruct();
	void Start()
	{
		HealthBar.Visible(false);
	}

	/// <summary>
	/// canAttack stays false for timer scaled seconds, then turns true again; if two cooldowns
	/// overlap, the first to end re-enables attacks.
	/// </summary>
	protected IEnumerator AttackCoolDown(float timer)
	{
		canAttack = false;
		yield return new WaitForSeconds(timer);
		canAttack = true;
	}

	protected void AddToGameManager() // For all derived types of Enemy and not for drained entities
	{
		GameManager.Instance.AddEnemyToList(this);
		isPlayer = false;
	}

	public void Burn()
	{
		// startedBurning stops burns from stacking: a second Burn during a burn does nothing, so
		// the burn is neither restarted nor extended.
		if (!startedBurning)
		{
			startedBurning = true;
			StartCoroutine(Burning(Constants.BURNING_TICKS));
		}
    }

	protected IEnumerator Burning(int ticks)
	{
		AudioSource audioSource = GetComponent<AudioSource>();
		ArtManager.Instance.AttachParticleEffect(ParticleEffect.Fire_System, gameObject, MaterialRef.None);
		for (int i = 0; i < ticks; i++)
		{
			// The wait is in real time, so burn ticks keep coming while Time.timeScale is zero.
			yield return new WaitForSecondsRealtime(Constants.BURNING_TICK_TIMER);
      

			if(GetComponent<Wolf>() != null)
			{
				SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.WolfHurtByFire }, volume, audioSource);
			}
			else if(GetComponent<Draugr>() != null)
			{
				SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.DraugrSpellDamage }, volume, audioSource);
			}
			ChangeHealth(Constants.BURNING_DAMAGE, false);
			
		}
		isBurning = false;
		startedBurning = false;
	}
}
