/*
 * Axe giant behaviour: it stands forging until the player comes within vision range, then chases
 * to the player's tile and swings at whatever lies one unit ahead. State changes go through Stall,
 * which holds inTransition for one second, so Idle and Attack do nothing until the pending change
 * lands. Spotted walks a path toward the player and switches to attack once within one unit, and
 * Attack falls back to spotted when the player has moved away.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class FireGiant_Axe_FSM1 : AIStateMachine
{
    /// <summary>
    /// Set for the one second that Stall waits, which keeps Idle and Attack from starting another
    /// stall each frame.
    /// </summary>
    private bool inTransition;
    private bool forging = true;
    private void Awake()
    {
        // Passed as the amount to the target's ChangeHealth, so it is a negative change.
        attackDamage = -20f;
        attackDelay = 2.5f;
        IdleState = Idle;
        AttackState = Attack;
        SpottedState = Spotted;
        FleeState = DefaultFlee;
    }

    protected void Idle(float speed)
    {
        if (!inTransition)
        {
            // Forging stays true only until the player is first spotted, after which idle no
            // longer plays the anvil sound.
            if (forging)
            {
                gameObject.GetComponent<FireGiant_Axe1>().PlayIdleSound();
            }
            if (Vector2.Distance(GameManager.Instance.Player.transform.position, transform.position) < visionRange)
            {
                gameObject.GetComponent<FireGiant_Axe1>().PlayAgroSound();
                forging = false;
                StartCoroutine(Stall(State.SPOTTED));
            }
        }
    }

    protected void Attack()
    {
        if (!inTransition && !isCoroutineRunning)
        {
            float distanceTo = Vector3.Distance(player.transform.position, transform.position);
            if (distanceTo > 1f)
            {
                StartCoroutine(Stall(State.SPOTTED));
            }
            else if (distanceTo <= 1f)
            {
                DirectionCheck(player.transform.position);
                StartCoroutine(AttackDelay(attackDelay));
                GiantAttack();
                gameObject.GetComponent<FireGiant_Axe1>().PlayAttackSound();
            }

        }
    }

    protected void Spotted(float speed)
    {
        // The target is the player's position cut to whole numbers by int casts, which truncate
        // toward zero: a player at (3.7, -2.4) gives (3, -2).
        target = new Vector3((int)player.transform.position.x, (int)player.transform.position.y, (int)player.transform.position.z);
        float playerDist = Vector2.Distance(transform.position, target);
        gameObject.GetComponent<FireGiant_Axe1>().PlayWalkingSound();
        // With no path left the giant is at the end of its walk: farther than one unit from the
        // target it plans a new path, otherwise it attacks.
        if (myPath.Count == 0)
        {
            isMoving = false;

            if (playerDist > 1f)
            {
                StartCoroutine(TrackToPosition(false));
            }
            else
            {
                ChangeState(State.ATTACK);
            }

        }
        else
        {
            StartCoroutine(MoveToTarget(chaseSpeed));
        }

    }

    protected override void ChangeState(State nextState)
    {
        base.ChangeState(nextState);
    }

    IEnumerator Stall(State state)
    {
        inTransition = true;
        yield return new WaitForSeconds(1.0f);
        ChangeState(state);
        inTransition = false;
    }

    protected void GiantAttack()
    {
        isAttacking = true;
        Vector3 offset = Vector3.zero;
        // The offset is perpendicular to the facing direction, so the three rays form a strip
        // three units wide and one unit long in front of the giant.
        if (facingDirection == Vector2.up || facingDirection == Vector2.down)
        {
            offset = new Vector3(1, 0, 0);
        }
        else
        {
            offset = new Vector3(0, 1, 0);
        }
        // Each cast keeps the first hit that carries an Entity and is not the giant itself; an
        // entity crossed by more than one ray is attacked once for each ray.
        RaycastHit2D attackTarget = Physics2D.RaycastAll(transform.position, facingDirection, 1f)
            .Where(x => x.transform.gameObject.GetComponent<Entity>() && x.transform != transform).FirstOrDefault();
        RaycastHit2D attackTarget1 = Physics2D.RaycastAll(transform.position + offset, facingDirection, 1f)
            .Where(x => x.transform.gameObject.GetComponent<Entity>() && x.transform != transform).FirstOrDefault();
        RaycastHit2D attackTarget2 = Physics2D.RaycastAll(transform.position - offset, facingDirection, 1f)
            .Where(x => x.transform.gameObject.GetComponent<Entity>() && x.transform != transform).FirstOrDefault();

        if (attackTarget.transform != null)
        {
            mySelf.Attack(attackTarget.transform.gameObject.GetComponent<Entity>(), attackDamage);
        }
        if (attackTarget1.transform != null)
        {
            mySelf.Attack(attackTarget1.transform.gameObject.GetComponent<Entity>(), attackDamage);
        }
        if (attackTarget2.transform != null)
        {
            mySelf.Attack(attackTarget2.transform.gameObject.GetComponent<Entity>(), attackDamage);
        }
    }
}
