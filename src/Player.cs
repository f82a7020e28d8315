/*
 * Runs the player character: health changes with a short invulnerability window and an
 * attack-blocking flag, a melee ray hit in the facing direction, and a death-and-respawn sequence.
 * Awake registers this object with GameManager and caches the PlayerController. Attack state is
 * passed back to that controller through its IsAttacking, isFlinching and facingDirection fields.
 * When health changes are called during a timeScale slowdown, they are ignored unless the equipped
 * rune is Naudiz. On death, GhostMode fades the screen, moves the player back to its spawn node
 * and restores full health.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Player : Entity
{
    public float range = 1f;

    /// <summary>
    /// Negative, because a negative health change counts as damage in ChangeHealth.
    /// </summary>
    private float attackDamage = -20;
    public int attackTimer;
    private float deathDelay = 1f;
    private float fadeDelay = 2f;

    private int invulnTimer;
    /// <summary>
    /// Counted in frames: Update decrements invulnTimer once per unpaused frame, so 15 frames pass
    /// before the player can be damaged again.
    /// </summary>
    private int invulnDuration;

    /// <summary>
    /// Limits the attack ray to physics layer 9 only.
    /// </summary>
    private int layerMask = 1 << 9;

    private Vector3 originalPosition;

    public bool IsAttacking;

    private bool isCoroutineRunning;
    private float ghostDelay;

    private PlayerController playerController;

    private bool blockAttack;

    public bool BlockAttack { get => blockAttack; set => blockAttack = value; }

    public bool IsDead { get; set; }

    public event Delegates.RuneInitializedHandler CastSpell;

    public override void ChangeHealth(float amount, bool causeRecoil)
    {
        amount = DetermineChangeAmount(amount);
        // Runs after clamping. During slow motion outside the pause menu, any change is dropped
        // unless the Naudiz rune is equipped.
        if(Time.timeScale < 1f && !UIManager.Instance.Paused && playerController.EquippedRune.Type != RuneType.Naudiz)
        {
            return;
        }

        if (amount > 0)
        {
            HealthBar.ChangeHealth(amount);
        }
        else if (!blockAttack && invulnTimer <= 0)
        {
            Debug.Log("Player takes " + amount + " damage");
            HealthBar.ChangeHealth(amount);
            invulnTimer = invulnDuration;
            if (!IsDead)
                StartCoroutine(Flash());

            playerController.isFlinching = true;
        }
        else if (blockAttack && amount < 0)
        {
            blockAttack = false;
        }
    }

    #region Methods
    protected override void Awake()
    {
        base.Awake();
        playerController = gameObject.GetComponent<PlayerController>();
        animator = GetComponent<Animator>();
        GameManager.Instance.Player = this.gameObject;
        invulnTimer = 0;
        invulnDuration = 15;
        isPlayer = true;
        originalPosition = transform.position;
    }

    private void Update()
    {
        if(Time.timeScale == 0)
        {
            return;
        }
        if (invulnTimer > 0)
        {
            invulnTimer--;
        }

    }
    #region Combat
    public override void Attack(Entity target, float damage)
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.PlayerAxeHit1, SoundEffect.PlayerAxeHit2, SoundEffect.PlayerAxeHit3 }, 1f, null, true, true);
        target.ChangeHealth(damage, true);
    }
    public void CheckAttackRange()
    {
        // Stops every coroutine started on this component, such as a running Flash, before the
        // attack resolves.
        StopAllCoroutines();
        if (CurrDirection == Direction.RIGHT)
        {
            Debug.DrawRay(transform.position, Vector3.right, Color.green);
        }
        else if (CurrDirection == Direction.UP)
        {
            Debug.DrawRay(transform.position, Vector3.up, Color.green);
        }
        else if (CurrDirection == Direction.LEFT)
        {
            Debug.DrawRay(transform.position, Vector3.left, Color.green);
        }
        else if (CurrDirection == Direction.DOWN)
        {
            Debug.DrawRay(transform.position, Vector3.down, Color.green);
        }

        // Casts one unit along the controller's facing direction and keeps only hits tagged Enemy
        // or Obstacle.
        RaycastHit2D[] hits = Physics2D.RaycastAll(transform.position, playerController.facingDirection, 1f, layerMask).ToList()
            .Where(x => (x.transform.gameObject.tag == "Enemy" || x.transform.gameObject.tag == "Obstacle")).ToArray();
        // Set when the ray hit something that handled the strike. In that case, the swing or
        // blocked sound at the end is skipped.
        bool attackBlocked = false;
        foreach (RaycastHit2D hit in hits)
        {
            if (hit.transform.GetComponent<Entity>() && hit.transform != transform)
            {
                Attack(hit.transform.GetComponent<Entity>(), attackDamage);
                if(attackDamage < 0)
                {
                    PlayAttackSound();
                    attackBlocked = true;
                }
                else if(attackDamage == 0 && hit.transform.GetComponent<Enemy>())
                {
                    SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.AttackBlocked1, SoundEffect.AttackBlocked2 }, 1f, null, false, false);
                    attackBlocked = true;
                }
            }
            else if (hit.transform.GetComponent<EnvironmentObject>() && hit.transform != transform)
            {
                attackBlocked = true;
                SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.AttackBlocked1, SoundEffect.AttackBlocked2 }, 1f, null, false, false);
                if (hit.transform.GetComponent<Prop>())
                {
                    hit.transform.GetComponent<Prop>().HitMe(transform.position);
                }
                else if (hit.transform.GetComponent<LavaGeyser>())
                {
                    // The geyser's own result decides whether this hit counts as handled.
                    attackBlocked = hit.transform.GetComponent<LavaGeyser>().BreakGeyser();
                }
            }
        }
        // When nothing handled the hit but the map node ahead is occupied, the blocked sound plays
        // instead of a swing.
        if (GameManager.Instance.IsMapNodeOccupied(transform.position + playerController.facingDirection) && !attackBlocked)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.AttackBlocked1, SoundEffect.AttackBlocked2 }, 1f, null, false, false);
        }
        else if(!attackBlocked)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.PlayerAxeSwing1, SoundEffect.PlayerAxeSwing2, SoundEffect.PlayerAxeSwing3 }, 1f, null, true, true);
        }
        StartCoroutine(AttackDelay());
    }

    public void PlayHurtSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.PlayerHurt1, SoundEffect.PlayerHurt2, SoundEffect.PlayerHurt3 }, 1f, null, true, false);
    }

    public void PlayAttackSound()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.PlayerAttack1, SoundEffect.PlayerAttack2, SoundEffect.PlayerAttack3 }, 1f, null, false, false);
    }

    #endregion
    /// <summary>
    /// Clears the controller's attacking flag at the end of the current frame, so a new attack can
    /// start.
    /// </summary>
    private IEnumerator AttackDelay()
    {
        yield return new WaitForEndOfFrame();
        playerController.IsAttacking = false;
    }

    public void PlayerDeath()
    {
        if (!IsDead)
        {
            IsDead = true;
            animator.SetBool(AnimVariable.IsDead.ToString(), IsDead);
            StopAllCoroutines();
            animator.Play("Death");
            // The delay handed to GhostMode is read from the animator's layer 0 clip info right
            // after the death state is started.
            ghostDelay = animator.GetCurrentAnimatorClipInfo(0).Length;
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.PlayerRangeDeath }, 1f, null, false, false);
            StartCoroutine(GhostMode(ghostDelay));
        }
    }

    /// <summary>
    /// After the delay, the sprite turns half transparent. The screen fades out over fadeDelay, and
    /// the player is reset to face down at its spawn position with full health. The screen then
    /// fades back in, and IsDead clears after a third of fadeDelay. For example, with fadeDelay 2
    /// that is about 0.67 seconds.
    /// </summary>
    private IEnumerator GhostMode(float delay)
    {
        isCoroutineRunning = true;
        yield return new WaitForSeconds(delay);

        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.5f);
        yield return new WaitForSeconds(delay / 2);
        StartCoroutine(UIManager.Instance.Fade(0, 1, fadeDelay));
        yield return new WaitForSeconds(fadeDelay);
        CurrDirection = Direction.DOWN;
        playerController.facingDirection = Vector3.down;
        animator.SetBool(AnimVariable.IsDead.ToString(), false);
        // The old node is released before moving and the spawn node claimed after, so the map's
        // occupancy matches where the player is.
        GameManager.Instance.MarkNodeOccupied(transform.position, false);
        transform.position = originalPosition;
        GameManager.Instance.MarkNodeOccupied(transform.position, true);
        GetComponent<SpriteRenderer>().color = new Color(1, 1, 1);
        // Passing the full maximum heals to full, because DetermineChangeAmount clamps the amount
        // to what is missing.
        ChangeHealth(HealthBar.MaxHealth, false);
        StartCoroutine(UIManager.Instance.Fade(1, 0, fadeDelay));
        yield return new WaitForSeconds(fadeDelay / 3);
        IsDead = false;
        isCoroutineRunning = false;
    }

    private void OnCollisionEnter2D(Collision2D collision)
    {
        print("Entered: " + collision.transform.name);
    }
    #endregion

}
