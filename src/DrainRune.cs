/*
 * Casts a drain snake that travels to a target and then heals whoever is set as the heal target.
 * Activate picks the snake's start, end, facing and heal target from a one-unit raycast in front
 * of the player, and DrainInit spawns the snake with that setup. The snake reports its bite
 * through ChangeAmount and the two flags. When the snake is destroyed it calls EndDrain, which
 * applies the heal and ends the cast.
 */
using System.Linq;
using UnityEngine;

public class DrainRune : BaseRune
{
    private GameObject snakePrefab;
    private GameObject drainSnake;
    private Entity healTarget;
    /// <summary>
    /// Health the snake drained from its victim; EndDrain adds it to the heal target.
    /// </summary>
    public float ChangeAmount { get; set; }
    public bool HealPlayer { get; set; }
    public bool DamagePlayer { get; set; }

    public override void Activate()
    {
        base.Activate();
        
        if (isCoolingDown)
        {
            return;
        }
        if (!playerController.Moving)
        {
            isSpellCasting = true;
            // Only hits tagged Enemy within one unit along the facing direction are kept.
            RaycastHit2D[] spellTargets = Physics2D.RaycastAll(transform.position, playerController.facingDirection, 1.0f)
                .Where(x => x.transform.gameObject.tag == "Enemy").ToArray();
            Vector3 position = transform.position;
            Vector3 target = transform.position + playerController.facingDirection;
            Vector3 facing = playerController.facingDirection;

            // Default cast: the snake leaves the player, heads one unit ahead and heals the
            // player.
            healTarget = playerScript;

            // FirstOrDefault on an empty array gives a default hit whose bool conversion is false,
            // so the [0] access runs only when something was hit. An Inverse enemy swaps the
            // roles: the snake starts at that enemy, turns back toward the player, and heals the
            // enemy.
            if (spellTargets.FirstOrDefault() && spellTargets[0].transform.gameObject.GetComponent<Enemy>().Effect == DrainEffect.Inverse)
            {
                position = spellTargets[0].transform.position;
                target = transform.position;
                facing = -1 * facing;
                healTarget = spellTargets[0].transform.gameObject.GetComponent<Enemy>();
            }

            DrainInit(position, facing, target);

            playerScript.PlayAttackSound();
        }
    }

    public override void Initialize()
    {
        base.Start();

        freezeTimeAmount = Constants.DRAIN_FREEZE_TIME;

        snakePrefab = Resources.Load("Prefabs/Spells/DrainSnake") as GameObject;
        Debug.Log("Initialized Drain rune");
    }

    public void DrainInit(Vector3 position, Vector3 facing, Vector3 target)
    {
        drainSnake = Instantiate(snakePrefab, position, Quaternion.identity);
        drainSnake.GetComponent<DrainSnake>().parent = this;
        drainSnake.GetComponent<DrainSnake>().SetDirection(facing);

        drainSnake.GetComponent<DrainSnake>().Target = target;
    }

    private void Awake()
    {
        type = RuneType.Naudiz;
        runeName = "Drain";
        playerController = transform.GetComponent<PlayerController>();
        playerController.AddRuneKey(runeName);
    }

    protected override void Start()
    {
        base.Start();
        cooldownTotal = Constants.DRAINRUNE_COOLDOWN;
    }

    public void EndDrain()
    {
        // HealPlayer and DamagePlayer only pick the sound; both apply ChangeAmount to the same
        // heal target, and a dead or missing target gets nothing. Each flag is cleared so the next
        // cast starts without it.
        if (HealPlayer)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.LifeDrainRuneSound }, 1.0f, null, false, true);
            if (healTarget != null && healTarget.Health > 0)
            {
                healTarget.ChangeHealth(ChangeAmount, false);
            }
            
            HealPlayer = false;
        }
        else if (DamagePlayer)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.DraugrLifeDrainSound }, 1.0f, null, false, false);
            if (healTarget != null && healTarget.Health > 0)
            {
                healTarget.ChangeHealth(ChangeAmount, false);
            }
            
            DamagePlayer = false;
        }
        // Also runs when neither flag is set, as after a snake that bit nothing.
        EndCasting();
    }
}
