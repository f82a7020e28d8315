using UnityEngine;

/// <summary>
/// State machine that sets the armored giant's speeds, vision range and idle behaviour.
/// </summary>
public class FireGiant_ArmoredStateMachine : AIStateMachine
{

    public bool isIdle;
    private Vector3 origin;
    private int idleType;

    public bool getIsMoving()
    {
        return isMoving;
    }
    protected void SpotPlayerFireGiant(float speed)
    {
        idleType = 1;
        animator.SetInteger("IdleType", idleType);
        DefaultSpotted(speed);
    }

    private void Awake()
    {
        origin = this.transform.position;
        IdleState = SetFireGiantIdleWalking;
        AttackState = DefaultAttack;
        SpottedState = SpotPlayerFireGiant;
        FleeState = DefaultFlee;

        chaseSpeed = 0.25f;
        walkSpeed = 0.25f;
        visionRange = 10f;
    }
    /// <summary>
    /// When the giant is at its post (within a tile of the return target, where a walk back ends) it
    /// stands and looks for the player. Otherwise it walks back to the spot where it spawned.
    /// </summary>
    private void SetFireGiantIdleWalking(float speed)
    {
        if (Vector2.Distance(transform.position, origin + Vector3.up) <= 1)
        {

            CheckForPlayer();
            isIdle = true;
            idleType = 0;
            animator.SetInteger("IdleType", idleType);
        }
        else if (myPath.Count == 0 && transform.position != origin)
        {
            target = origin;
            // The return target is one unit above the origin, so the path ends just above the
            // spawn point.
            target.y++;
            StartCoroutine(TrackToPosition(false));
        }
        else if (transform.position != origin)
        {
            StartCoroutine(MoveToTarget(walkSpeed));
        }
    }
}
