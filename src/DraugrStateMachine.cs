using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Draugr variant: it stands still (walkSpeed 0), spots the player by sight or sound, and shoots
/// arrows instead of chasing.
/// </summary>
public class DraugrStateMachine : AIStateMachine
{
/// <summary>
    /// The awake method that is called by the Unity-defined lifecycle phases. This method in this script is
    /// designed to fetch initial data and declare a starting state for the Draugr.
    /// </summary>
    void Awake()
    {
        // Register our delegates
        IdleState = DraugrIdle;
        // These delegates must be set in Awake, before the base Start calls ChangeState and
        // FixedUpdate starts dispatching.
        AttackState = DraugrAttack;
        SpottedState = DraugrSpotted;
        FleeState = DefaultFlee;

        // Defaults
        walkSpeed = 0f;
        // With walkSpeed 0, idle never roams. DraugrIdle ignores speed and only checks for the
        // player.
        chaseSpeed = .5f;
        visionRange = 7.0f;
        // Hearing range matches vision range, so the Draugr notices the player within 7 units if
        // it has a clear line.
        soundRange = visionRange;
    }

    /// <summary>
    /// The method that is delegated to the Idle state for the Draugr. This method will be called when the Idle
    /// state is active. It keeps the Draugr in its idle stance and checks its vision cone for the player.
    /// </summary>
    private void DraugrIdle(float speed)
    {
        // Check if we are already in the desired state
        if (animator.GetCurrentAnimatorStateInfo(0).IsName("Idle") == false)
        {
            // Force Draugr to be in the correct stance
            // We use reset trigger due to the nature of this function, the triggers queue up
            // fast and can get backlogged. Calling reset will help us avoid that. 
            animator.ResetTrigger("Attack");
            // Play forces the idle clip at once. The vision check runs only on a later frame, once
            // Idle is confirmed.
            animator.Play("Idle");
        }
        else
        {
            // Perform raycast on our vision cone
            CheckForPlayer();
        }
    }

    /// <summary>
    /// The attack method that is delegated to the Attack state for the Draugr. This method will be called when the attack state is
    /// active. If the player is in line of sight the Draugr faces them and triggers its attack, otherwise it returns to idle.
    /// </summary>
    private void DraugrAttack()
    {
        // Draw our target raycast
        bool hitEnemy = false;
        // The z component is the Draugr's own z rather than a difference. RaycastAll is 2D, so
        // only x and y matter.
        Vector3 targetDirection = new Vector3(player.transform.position.x - this.transform.position.x, player.transform.position.y - this.transform.position.y, this.transform.position.z);
        // The direction is not normalized. That is acceptable because the ray length comes from
        // the distance argument.
        RaycastHit2D[] hit = Physics2D.RaycastAll(this.transform.position, targetDirection, visionRange, attackLayerMask);

        // Iterate through 
        foreach (RaycastHit2D h in hit)
        {
            // Check for different implications
            if (h.transform.tag == "Wall")
            {
                // We hit the wall, stop sending raycasts here
                break;
            }
            else if (h.transform.tag == "Player")
            {
                // Mark flag
                hitEnemy = true;
            }
        }

        // If we hit the player, attack
        if (hitEnemy == true)
        {
            // Align direction
            DirectionCheck(player.transform.position);

            // Attack
            animator.SetTrigger("Attack");

            // Update
            SendAnimInfo();
        }
        else
        {
            // Change direction
            mySelf.CurrDirection = Direction.DOWN;
            // Losing sight resets the facing to DOWN, and the next vision checks start from there.
            facingDirection = Vector3.down;

            // Reset state
            ChangeState(State.IDLE);
        }
    }

    /// <summary>
    /// The spotted method that is delegated to the Spotted state for the Draugr. Once the player is spotted,
    /// the Draugr switches straight to the attack state.
    /// </summary>
    private void DraugrSpotted(float speed)
    {
        // Change to attack state
        ChangeState(State.ATTACK);
    }

    /// <summary>
    /// Calls a coroutine that will fire a projectile at the player when done.
    /// </summary>
    public void FireArrow()
    {
        // Check 
        if (isCoroutineRunning == false)
        {
            // Fire arrow
            StartCoroutine(DelayFire());

            // Set flag
            isAttacking = false;
        }
    }

    /// <summary>
    /// This is probably called from an animation event at the start of the draw. It sets
    /// isAttacking, which blocks recoil until FireArrow clears it.
    /// </summary>
    public void DrawBow()
    {
        // Update flag
        isAttacking = true;

        // Play sound
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.DrawBow }, 1.0f, mySelf.Audio, true); 
    }

    /// <summary>
    /// When leaving the attack state, triggers the arrow release animation before changing states.
    /// </summary>
    /// <param name="nextState">Reference to the state we want to change to.</param>
    protected override void ChangeState(State nextState)
    {
        // Release the arrow when leaving the attack state
        if (myState == State.ATTACK)
        {
            // Trigger release
            animator.SetTrigger("FireArrow");
        }

        // Call base to change states
        base.ChangeState(nextState);
    }


    /// <summary>
    /// Delay Coroutine for the arrow speed for the Draugr. The draugr will pause, then fire an arrow in the
    /// direction of the player's current position.
    /// </summary>
    /// <returns>Does not return a value.</returns>
    IEnumerator DelayFire()
    {
        // Set flag
        isCoroutineRunning = true;

        // Wait
        yield return new WaitForSeconds(1.75f);

        // Get the player's position and create a normalized direction from it
        Vector2 playerPos = new Vector2(player.transform.position.x, player.transform.position.y);
        // Gives the vector from the Draugr to the player, sampled after the 1.75 s wait, so the
        // arrow aims where the player is at release.
        playerPos = new Vector2(playerPos.x - transform.position.x, playerPos.y - transform.position.y);

        // Kick off arrow
        CreateArrow(playerPos.normalized);

        // Release
        isCoroutineRunning = false;
    }

    /// <summary>
    /// Create an arrow transform that moves in the direction from the Draugr up to the player.
    /// </summary>
    /// <param name="direction">Direction from the Draugr to the player to fire at</param>
    /// <returns>Does not return a value.</returns>
    private void CreateArrow(Vector3 direction)
    {
        // Check for ice cast
        if (isFrozen == false)
        {
            // Create object at arrow position, and push the object towards the player
            GameObject arrowController = Instantiate(GameManager.Instance.EnvironmentPrefabs[EnvironmentPrefab.Draugr_arrow]);
            // The arrow spawns half a unit toward the player so it starts outside the Draugr's own
            // collider.
            arrowController.transform.position = transform.position + direction * 0.5f;

            // Pass in the position to the projectile
            arrowController.GetComponent<ArrowObject>().Direction = direction;
            // Arrow damage is fixed at -10, the same as melee.
            arrowController.GetComponent<ArrowObject>().DamageAmount = Constants.DRAUGR_DAMAGE;

            // Return animation state back to normal
            animator.SetTrigger("FireArrow");
        }
    }
}
