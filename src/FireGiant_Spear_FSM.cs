/*
 * Spear giant behaviour: idle watches for the player, spotted checks line of sight with a raycast,
 * and attack triggers the attack animation before handing back to spotted. ThrowSpear, which is
 * public and not called in this class, launches a spear object toward the player and records it in
 * mySpear. Attack only starts while no spear is out or the player is within one unit. When the
 * giant is destroyed it frees the map node at its position.
 */
using UnityEngine;

public class FireGiant_Spear_FSM : AIStateMachine
{
    private Vector3 forgeLocation;
    private float distanceToForge = 10f;
    private bool hasSpear = true;
    private GameObject mySpear;
    private int idleType;
    private bool returnToForge;

    private void Awake()
    {
        forgeLocation = transform.position;
        walkSpeed = 0.5f;
        visionRange = 7f;
        soundRange = 5f;

        IdleState = SpearIdle;
        AttackState = SpearAttack;
        SpottedState = SpearSpotted;
        FleeState = DefaultFlee;
        attackDamage = Constants.SPEAR_GIANT_PUNCH;
        playerMovedEvent = false;
}
    protected void SpearIdle(float speed)
    {
        idleType = 0;
        animator.SetInteger("IdleType", idleType);
        CheckForPlayer();
    }

    protected void SpearAttack()
    {

        // Destroyed Unity objects compare equal to null, so a thrown spear that has since been
        // destroyed also lets the giant attack again.
        if (mySpear == null || Vector2.Distance(transform.position, player.transform.position) <= 1)
        {
            if (mySpear == null)
            {
                idleType = 1;
                animator.SetInteger("IdleType", idleType);
            }
            DirectionCheck(player.transform.position);
            animator.SetTrigger("Attack");
            isAttacking = true;
            StartCoroutine(AttackDelay(attackDelay));
        }
         // Runs whether or not an attack started, so the next update rechecks sight from the
         // spotted state.
         ChangeState(State.SPOTTED);
        
    }

    protected void SpearSpotted(float speed)
    {
        bool isSeen = false;
        Vector3 direction = new Vector3(player.transform.position.x - transform.position.x,
            player.transform.position.y - transform.position.y, transform.position.z);
        RaycastHit2D[] rays = Physics2D.RaycastAll(transform.position, direction, visionRange, attackLayerMask);
        foreach (RaycastHit2D ray in rays)
        {
            // RaycastAll returns hits ordered by distance, so a wall closer than the player ends
            // the scan before the player can be seen.
            if (ray.transform.tag == "Wall")
            {
                break;
            }

            if (ray.transform.tag == "Player")
            {
                isSeen = true;
            }
        }

        if (isSeen)
        {
            DirectionCheck(player.transform.position);
            SendAnimInfo();
            ChangeState(State.ATTACK);
        }
        else
        {
            // Losing sight turns the giant to face down before it goes idle.
            mySelf.CurrDirection = Direction.DOWN;
            facingDirection = Vector2.down;
            ChangeState(State.IDLE);
        }

    }

    public void ThrowSpear()
    {
        idleType = 2;
        animator.SetInteger("IdleType", idleType);
        Vector3 tarPos = new Vector3(player.transform.position.x, player.transform.position.y, player.transform.position.z);
        tarPos = new Vector3(tarPos.x - transform.position.x, tarPos.y - transform.position.y, player.transform.position.z);
        tarPos.Normalize();

        mySpear = Instantiate(GameManager.Instance.EnvironmentPrefabs[EnvironmentPrefab.Surtr_Spear]);

        mySpear.transform.position = transform.position;
        mySpear.GetComponent<ArrowObject>().Direction = tarPos;
        mySpear.GetComponent<ArrowObject>().StickToPlayer = false;
        mySpear.GetComponent<ArrowObject>().DamageAmount = Constants.SPEAR_GIANT_DAMAGE;
        mySpear.GetComponent<ArrowObject>().KillTime = Constants.SPEAR_GIANT_SPEAR_TIME;

    }

    private void OnDestroy()
    {
        // Clears the occupied mark on the node at the giant's current position when the object
        // goes away.
        GameManager.Instance.MarkNodeOccupied(transform.position, false);
    }
}
