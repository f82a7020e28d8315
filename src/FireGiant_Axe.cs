using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Axe giant that drops a health pickup when its object is destroyed after it died.
/// </summary>
public class FireGiant_Axe : Enemy
{
    private void Awake()
    {
        AddToGameManager();
        Audio = GetComponentInChildren<AudioSource>();
    }
    public override void Attack(Entity target, float damage)
    {
        if (!IsDead && canAttack)
        {
            target.ChangeHealth(damage, true);
            SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.PlayerHurt1,
            SoundEffect.PlayerHurt2,
            SoundEffect.PlayerHurt3,
        }, UnityEngine.Random.Range(0.2f, 0.5f));
            // The cooldown is timed by the length of the clip currently playing on layer 0.
            StartCoroutine(AttackCoolDown(animator.GetCurrentAnimatorClipInfo(0)[0].clip.length));
        }
        
    }
    public override void ChangeHealth(float amount, bool causeRecoil)
    {
        amount = DetermineChangeAmount(amount);
        this.HealthBar.ChangeHealth(amount);
    }
    public override void SelfDestruct()
    {
        Destroy(gameObject, Constants.DEATH_DELAY);
    }
    public void PlayIdleSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{
            SoundEffect.FireGiantAnvilHit1,
            SoundEffect.FireGiantAnvilHit2,
            SoundEffect.FireGiantAnvilHit3
        }, 1f, Audio, false);
    }

    /// <summary>
    /// This runs on every destroy, including scene unloads, so the pickup only drops when the giant
    /// died.
    /// </summary>
    private void OnDestroy()
    {
        if (IsDead)
        {
            GameObject healthCollectible = Instantiate(Resources.Load("Prefabs/Environment/Props/Health_Pickup_collectible")) as GameObject;
            healthCollectible.transform.position = transform.position;
        }
    }

    /// <summary>
    /// Waits one frame before allowing movement again.
    /// </summary>
    IEnumerator StallFSM()
    {
        yield return null;
        canMove = true;
    }
}
