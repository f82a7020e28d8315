using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Base state machine for grid-walking enemies. Subclasses assign the state delegates before Start
/// runs, and FixedUpdate calls whichever delegate matches the current state. States with no
/// delegate fall back to IDLE, except IDLE itself, which just does nothing.
/// </summary>
public class AIStateMachine : MonoBehaviour

    // We know that each Draugr is going to have a number of different states
    // Idle, Spotted, Attacking, ect. Each of these behaviors are going to be unique to the Draugr. We need a way to switch
    // between these states easily. An AI Agent is going to need to switch between different behaviors throughout the
    // gameplay loop, and it may need to do this fairly easily. To do this, we are going to use a state machine. 
    // Each state will be tied to specific behaviors performed by the Draugr. Each state should be able to 
    // switch to any other state when needed, and have a chance to call specific methods seperate from the
    // controller.

    // Enemy AI - Patrolling, Attacking, Idle, Blocking
{
    // Current state the machine is in
    protected enum State
    {
        /// <summary>
        /// IDLE is the default state. Start always enters it, and so does a death or an
        /// ATTACK/SPOTTED/FLEE state with no delegate.
        /// </summary>
        IDLE,
        SPOTTED,
        ATTACK,
        FLEE,
        /// <summary>
        /// FROZEN has no delegate. ChangeState disables the animator and starts Defreeze, and
        /// DeFreezeAnim returns the machine to previousState.
        /// </summary>
        FROZEN,
    }

    // Stores the point that the agent is going to move to  
    [SerializeField]
    protected Vector3 target;
    // Node the agent is currently moving to
    private Vector3 moveTo;
    // Directions
    protected Vector2 facingDirection = Vector3.zero;
    // Returns the player game object
    protected GameObject player;
    // Marks a path being interrupted
    private bool pathInterrupted = false;
    // Marks a path being changed
    private bool recalculating = false;
    // Animator reference
    protected Animator animator;

    // Movement speed for the characters who move around
    protected float walkSpeed = 2f;
    // Marks when the character is moving or not
    protected bool isMoving = false;
    // How fast the character can chase the player
    protected float chaseSpeed = 3f;

    // The distance the enemy must be within to see the player
    protected float visionRange = 5.0f;
    // The distance the enemy must be within to hear the player
    protected float soundRange = 3.0f;
    // Damage dealt to the player
    protected float attackDamage = Constants.DAMAGE;

    // Marks if a code block is being run
    protected bool isCoroutineRunning = false;
    // Marks the player moving as being an event signal
    protected bool playerMovedEvent = true;

    // Marks the attack as being an event signal
    protected bool isAttacking = false;

    // Marks if an enemy is frozen
    protected bool isFrozen = false;
    // Marks which layers are registered when raycasting
    protected int attackLayerMask = 1 << 8;
    // Delay between attacks
    protected float attackDelay = 1.5f;
    // Prefab of frozen effect
    [SerializeField]
    private GameObject FrozenParticlesPrefab;
    // Holds frozen particles
    private GameObject FrozenParticles;
    // Switches between allowing raycasting for the player
    protected bool canCheckForPlayer = true;

    // Holds current enemy
    protected Enemy mySelf;
    // Reference to the path to get to the target
    [SerializeField]
    protected List<Vector3> myPath;
    // Reference to the current state of the machine
    protected State myState;
    // Tracks the previous state
    protected State previousState;
    // The running Defreeze, so that death can stop it
    private Coroutine defreezeRoutine;

    // Reference to our delegates
    protected Delegates.IdleState IdleState;
    /// <summary>
    /// A null delegate is allowed and makes its state fall back to IDLE in FixedUpdate.
    /// </summary>
    protected Delegates.AttackState AttackState;
    protected Delegates.SpottedState SpottedState;
    protected Delegates.FleeState FleeState;

    // IsFrozen global accessor
    public bool IsFrozen
    {
        // This only sets the flag. The actual switch to FROZEN happens on the next FixedUpdate,
        // and only while the animator is still enabled.
        set
        {
            isFrozen = value;
        }
    }

    /// <summary>
    /// The player and the Enemy component must exist before this runs. Movement stays off until
    /// StartDelay finishes 0.1 s later.
    /// </summary>
    protected void Start()
    {
        // Initialize our path
        myPath = new List<Vector3>();

        // Get our enemy reference
        mySelf = GetComponent<Enemy>();

        // Default facing direction
        mySelf.CurrDirection = Direction.UP;

        // Find player object
        player = GameManager.Instance.Player;

        // Find the animator
        animator = mySelf.Animator;

        // By default, set it to idle
        ChangeState(State.IDLE);

        // Load freeze prefab
        FrozenParticlesPrefab = Resources.Load("Prefabs/Spells/FrozenEffect") as GameObject;

        // Creat effect
        FrozenParticles = Instantiate(FrozenParticlesPrefab, transform.position, Quaternion.identity);
        // The effect is parented so it follows the enemy, and it gets destroyed along with it.
        FrozenParticles.transform.parent = this.transform;

        // Disable effect
        FrozenParticles.SetActive(false);

        // Set movement flag
        mySelf.canMove = false;

        // Initiate delay
        StartCoroutine(StartDelay());

        // Set delegate
        player.GetComponent<PlayerController>().PlayerMoved += this.OnPlayerMoved;

        // Initialize moveTo to the self's position to prevent an unassigned error
        moveTo = transform.position;
    }

    /// <summary>
    /// Nothing runs when the enemy is more than 6 units from the player. Because SendAnimInfo is
    /// skipped too, distant enemies keep their last animation parameters.
    /// </summary>
    protected void FixedUpdate()
    {
        // Disable check
        if (Vector2.Distance(this.transform.position, GameManager.Instance.Player.transform.position) > Constants.PROCESS_RANGE)
        {
            // This returns before the dead branch, so an enemy that dies out of range only plays
            // its death animation once the player comes within 6 units.
            return;
        }

        // Check if allowed to move
        if (!mySelf.canMove)
        {
            // canMove is false during the start delay and after death, so death handling runs only
            // once.
            return;
        }

        // Perform behavior based on state
        if (!mySelf.IsDead)
        {
            // Check for idle state
            if (myState == State.IDLE && isCoroutineRunning == false && isMoving == false)
            {
                // Perform idle
                if (IdleState != null)
                {
                    // This runs only when no coroutine is active and the enemy is not moving, so
                    // each idle step finishes before the next one starts.
                    IdleState(walkSpeed);
                }
            }
            else if (myState == State.ATTACK)
            {
                // Check if we need to attack
                if (AttackState != null && !player.GetComponent<Player>().IsDead)
                {
                    // ATTACK ignores isCoroutineRunning here. Delegates that start coroutines have
                    // to check the flag themselves, as DefaultAttack does.
                    AttackState();
                }
                else
                {
                    // Change State
                    ChangeState(State.IDLE);
                }
            }
            // We are in spotted state and not currently running spotted code, do something
            else if (myState == State.SPOTTED && isCoroutineRunning == false)
            {
                // Check if we need to spot
                if (SpottedState != null)
                {
                    // Perform behavior
                    SpottedState(chaseSpeed);
                }
                else
                {
                    // Change State
                    ChangeState(State.IDLE);
                }

            }
            // We are in flee state and not currently running flee code, do something
            else if (myState == State.FLEE && isCoroutineRunning == false)
            {
                // Check if we need to flee
                if (FleeState != null)
                {
                    // Perform behavior
                    FleeState(chaseSpeed);
                }
                else
                {
                    // Change State
                    ChangeState(State.IDLE);
                }
            }

            // Override as needed
            if (isFrozen == true && animator.enabled == true)
            {
                // Change State
                ChangeState(State.FROZEN);
            }
            else if (!GameManager.Instance.IsMapNodeSafe(this.transform.position) && myState != State.FLEE && !isMoving && !isFrozen)
            {
                // Change State
                ChangeState(State.FLEE);
            }
        }
        // The enemy just died, also stop all movement
        else
        {
            // Check effect
            if (isFrozen == true)
            {
                // Kill coroutine
                StopCoroutine(defreezeRoutine);

                // Reset frozen state
                DeFreezeAnim();
            }

            // Change state
            ChangeState(State.IDLE);

            // Play death animation and set attribute
            mySelf.Animator.Play("Death");
            // Clearing canMove stops this death branch from running again on later frames.
            mySelf.canMove = false;

        }

        // Send animation datas
        SendAnimInfo();
    }

    // Move, Idle, and Roam are all base behaviors for the Draugr. 
    // They may need to be seperated from the insatance in order for other environmental behaviors
    // to occur seperate from the behavior of the Draugr instance.

    // By default, the enemy should walk around the map when Idle
    protected void DefaultIdle(float speed)
    {
        // Check pathfinding
        if (myPath.Count == 0)
        {
            // Find random position
            StartCoroutine(TrackToPosition(true));
        }
        else
        {
            // The walkSpeed field is passed here, not the speed parameter.
            StartCoroutine(MoveToTarget(walkSpeed));
        }
    }

    // By default, the enemy should chase the player to attack
    // they can stop if the player runs, but remain aware.
    protected void DefaultAttack()
    {
        // Ensure we aren't running any important coroutines before we start chasing
        if (isCoroutineRunning == false)
        {
            // Get distance
            float distance = Vector3.Distance(player.transform.position, this.transform.position);

            // We need to move closer if too far
            if (distance > 1)
            {
                // Reset state
                ChangeState(State.SPOTTED);
            }
            // Check whether we are in attackable range already or not
            else if (distance <= 1)
            {
                // Align direction
                DirectionCheck(player.transform.position);

                // We are close enough to attack, so do so
                StartCoroutine(AttackDelay(attackDelay));
            }
        }
    }

    // By default, the enemy should try to chase the player once spotted
    protected void DefaultSpotted(float speed)
    {
        // Set target position, it is important to do this in this method
        // as we do not want the pathing to be calculated always and instead only when the player is spotted 
        target = new Vector3((int)player.transform.position.x, (int)player.transform.position.y, (int)player.transform.position.z);
        // The target is floored to whole grid coordinates. For example, a player at (3.7, 2.2)
        // becomes (3, 2), so the distance is measured to the tile, not to the player.
        float distance = Vector2.Distance(this.transform.position, target);

        // Start chasing
        if (myPath.Count == 0)
        {
            // Double check distance
            if (distance > 1)
            {
                // The path is built this frame and followed on a later FixedUpdate through the
                // MoveToTarget branch.
                StartCoroutine(TrackToPosition(false));
            }
            else
            {
                // Attack
                ChangeState(State.ATTACK);
            }
        }
        else
        {
            // Moves one node per call. MoveToTarget returns early while isMoving is set, so
            // overlapping calls do nothing.
            StartCoroutine(MoveToTarget(chaseSpeed));
        }
    }

    // When this enemy is fleeing, it is too close for comfort.
    // Move as fast as you can in the opposite direction
    protected void DefaultFlee(float runSpeed)
    {
        // If our node is safe, we can stop fleeing
        if (GameManager.Instance.IsMapNodeSafe(this.transform.position))
        {
            // Change State
            ChangeState(State.IDLE);
        }
        else
        {
            // We are far enough away, just go somewhere deep in the fog
            if (myPath.Count == 0)
            {
                // Generate random position
                int rand = UnityEngine.Random.Range(0, 4);

                // Find position based on direction
                Vector3 pos = transform.position;
                // Picks one of four cardinal targets two tiles away. The path may still fail to
                // reach it, and the next call picks again.
                switch (rand)
                {
                    case 0:
                        pos += Vector3.up * 2;
                        break;
                    case 1:
                        pos += Vector3.right * 2;
                        break;
                    case 2:
                        pos += Vector3.left * 2;
                        break;

                    case 3:
                        pos += Vector3.down * 2;
                        break;
                }

                // Set our target to this direction
                target = pos;
                // Uses the target chosen above rather than a random roam target.
                StartCoroutine(TrackToPosition(false));
            }
            else
            {
                // Move
                StartCoroutine(MoveToTarget(runSpeed));
            }
        }
    }

    /// <summary>
    /// ChanageState method for the state machine. This is what the transition method calls when it wants to change states. 
    /// </summary>
    /// <param name="nextState">Reference to the state we want to change to</param>
    protected virtual void ChangeState(State nextState)
    {
        // Check for reference
        if (animator == null)
        {
            // Set our animator
            animator = GetComponent<Animator>();
        }

        // Set State
        if (myState != State.FROZEN)
        {
            previousState = myState;
        }
        // The previous state is recorded so that recoil and defreeze can restore it. FROZEN is
        // never recorded, so neither of them freezes the enemy again.
        myState = nextState;

        // Find delegates
        switch (nextState)
        {
            // Only IDLE re-enables player checks. Every other state turns vision off until the
            // machine returns to IDLE.
            case State.IDLE:

                // Set
                canCheckForPlayer = true;
                playerMovedEvent = false;
                break;

            case State.ATTACK:

                // Set
                canCheckForPlayer = false;
                playerMovedEvent = false;
                break;

            case State.SPOTTED:

                // Set
                canCheckForPlayer = false;
                // SPOTTED is the only state that lets OnPlayerMoved rebuild the chase path.
                playerMovedEvent = true;
                break;

            case State.FLEE:

                // Set
                canCheckForPlayer = false;
                playerMovedEvent = false;
                break;

            case State.FROZEN:
                // Set
                canCheckForPlayer = false;
                playerMovedEvent = false;
                // The animator is disabled so the enemy visibly freezes. FixedUpdate only enters
                // FROZEN while the animator is enabled, which stops Defreeze from being restarted
                // every frame.
                animator.enabled = false;
                defreezeRoutine = StartCoroutine(Defreeze());
                break;
        }

        // Send animation information
        SendAnimInfo();
    }

    /// <summary>
    /// When the enemy switches to the attack state, this method is called. It raycasts in the facing direction
    /// and attacks the first entity it hits.
    /// </summary>
    public void AttackInitiated()
    {
        // Set flag
        isAttacking = true;

        // Check for what we hit with a raycast, this is our target
        Debug.DrawRay(transform.position, facingDirection, Color.green);
        // Takes the first hit along a 1-unit ray that carries an Entity, skipping the attacker's
        // own collider. Hits come back in distance order, so the nearest entity is chosen.
        RaycastHit2D target = Physics2D.RaycastAll(this.transform.position, facingDirection, 1f).Where(x => x.transform.gameObject.GetComponent<Entity>() && x.transform != this.transform).FirstOrDefault();
        // A default RaycastHit2D has a null transform, so this check covers the case where nothing
        // was hit.
        if (target.transform != null)
        {
            mySelf.Attack(target.transform.gameObject.GetComponent<Entity>(), attackDamage);
        }
    }

    /// <summary>
    /// Forces the Draugr to flinch when the Draugr is attacked
    /// </summary>
    public void Recoil(bool causeRecoil)
    {
        // Check recoil
        if (causeRecoil)
        {
            // Perform raycast on opposite direction
            Vector3 recoilPosition = new Vector3(transform.position.x - facingDirection.x, transform.position.y - facingDirection.y, transform.position.z);

            // Check for valid node
            bool occupied = GameManager.Instance.IsMapNodeOccupied(recoilPosition);

            // Make sure the animator is in the idle animation already
            if (isAttacking == false || (animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")))
            {
                // Check
                if (isFrozen == false && mySelf.IsDead == false && occupied == false)
                {
                    // Stop movement
                    StopAllCoroutines();
                    isMoving = false;

                    // Clear
                    myPath.Clear();

                    // Wait
                    StartCoroutine(RecoilDelay(3f, recoilPosition));
                }
            }
        }
        else
        {
            // Make sure the animator is in the idle animation already
            if (isAttacking == false || (animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")))
            {
                // Check
                if (isFrozen == false && mySelf.IsDead == false)
                {
                    // Play
                    animator.Play("Flinch");
                }
            }
        }
    }

    // Definit our coroutines here
    protected IEnumerator TrackToPosition(bool random)
    {
        // Set flag
        isCoroutineRunning = true;

        // Default target to be a random position, 
        if (random == true)
        {
            // Random position
            target = transform.position + new Vector3(UnityEngine.Random.Range(-5, 5), UnityEngine.Random.Range(-5, 5), 0);

            // Ensure we don't go below 0 on the map array
            if (target.y < 0)
            {
                // Clamps the target into map index range, 0 to width-1 and 0 to height-1 of the
                // first map. For example, x = -2 becomes 0, and x = width becomes width-1.
                target.y = 0;
            }

            // Ensure we are not less than 0
            if (target.x < 0)
            {
                target.x = 0;
            }

            // Make sure we aren't going over our width limit
            if (target.x >= GameManager.Instance.myMaps[0].width)
            {
                // Only the first map's size is used for clamping.
                target.x = GameManager.Instance.myMaps[0].width - 1;
            }

            // Make sure we are not going over our height limit
            if (target.y >= GameManager.Instance.myMaps[0].height)
            {
                target.y = GameManager.Instance.myMaps[0].height - 1;
            }
        }

        // Otherwise go to a destination
        myPath = GameManager.Instance.FindTraversablePath(transform.position, target);

        // Wait a frame
        yield return null;

        // Set flag
        isCoroutineRunning = false;
        
    }

    // Move to a target
    protected IEnumerator MoveToTarget(float speed)
    {
        // Check path
        if (myPath.Count > 0 && isMoving == false)
        {
            // Set flag
            isCoroutineRunning = true;
            // isMoving guards re-entry. A second call while moving does nothing.
            isMoving = true;

            // Reverse our path
            myPath.Reverse();

            // Draw our path for debug purposes
            for (int i = 0; i < myPath.Count - 1; i++)
            {
                // Draws the path for debugging. It has no effect on movement.
                Debug.DrawRay(myPath[i], myPath[i + 1] - myPath[i], Color.green, 5f);
            }

            // Call coroutine to move
            yield return Move(speed);

            // Set flag
            isMoving = false;
            isCoroutineRunning = false;

        }
    }

    // Move to a target
    protected IEnumerator Move(float speed)
    {
        // Store the previous position of our enemy
        Vector3 previousPos = transform.position;

        // Mark the occupied node
        GameManager.Instance.MarkNodeOccupied(transform.position, false);

        // Get the first thing in our path and grab the next node
        moveTo = myPath.FirstOrDefault();
        // The z value is forced to the enemy's own so that the 2D distances and the occupancy
        // lookup use the same plane.
        moveTo.z = transform.position.z;
        // Remove deletes the first equal entry, which is the node just taken from the front.
        myPath.Remove(moveTo);

        // Get our moveTo position
        DirectionCheck(moveTo);

        // Start moving to our target
        float distDelta = Vector3.Distance(transform.position, moveTo);

        // Move
        Vector2 velocity = Vector2.zero;

        // Move until we have reached each node in list
        while (distDelta > 0f)
        {
            // Update
            distDelta = Vector2.Distance(transform.position, moveTo);

            // Keep moving as long as we have nodes to traverse
            if (myPath.Count > 0)
            {
                // Set the target to the next spot in our path
                // We keep a minimum distance for the upper bound in order to not stutter move
                if (distDelta < 0.1f)
                {
                    // Set our position as the nearest node to make sure we don't accumulate inaccuracies
                    transform.position = new Vector3((int)moveTo.x, (int)moveTo.y, moveTo.z);
                    // Occupancy moves with the snap: the new node is marked and the old one
                    // released. This keeps one occupied tile per enemy while walking.
                    GameManager.Instance.MarkNodeOccupied(moveTo, true);
                    GameManager.Instance.MarkNodeOccupied(previousPos, false);
                    previousPos = transform.position;

                    // Get next position
                    moveTo = myPath.FirstOrDefault();
                    moveTo.z = transform.position.z;
                    myPath.Remove(moveTo);

                    // Get the facing direction based on our current and destination position
                    DirectionCheck(moveTo);

                    // If we are still idling, raycast to try and spot the player
                    if (myState == State.IDLE)
                    {
                        // Check for player
                        CheckForPlayer();
                    }
                }
                else
                {
                    // Double check
                    if (isFrozen == false && UIManager.Instance.Paused == false)
                    {
                        // Slow or Speed up
                        velocity *= Time.timeScale;

                        // Convert to vec2
                        Vector2 R2Pos = this.transform.position;

                        // Move towards the next node
                        transform.position = Vector2.SmoothDamp(this.transform.position, R2Pos + facingDirection, ref velocity, 0.1f, speed, Time.deltaTime);

                        // If the path is invalid, reset state
                        if (pathInterrupted == true)
                        {
                            // Clear
                            myPath.Clear();

                            // Reset to previous position
                            transform.position = previousPos;
                            // Setting the distance to zero ends the while loop after this frame,
                            // and PathInterrupted takes over the movement.
                            distDelta = 0f;

                            // Reset flags
                            isMoving = false;
                            isCoroutineRunning = false;

                            // Create new path
                            StartCoroutine(PathInterrupted());
                        }

                        // Wait until end of frame
                        yield return new WaitForEndOfFrame();
                    }
                    else if (isFrozen == true)
                    {
                        // Wait until unfrozen
                        yield return new WaitUntil(() => !isFrozen);
                    }
                    else if (UIManager.Instance.Paused)
                    {
                        // Wait until unpaused
                        yield return new WaitUntil(() => !UIManager.Instance.Paused);
                    }
                }
            }
            // Keep going until we reach our end point. Sometimes our repositioning causes
            // us to miss our exact target so we need to make sure we finish snapping here
            else if (myPath.Count == 0)
            {
                // Reset delta
                distDelta = 0f;

                // Make sure we reach our destination
                moveTo = this.transform.position;

                // At the end of the path the last tile is released and the current one claimed
                // before the final snap.
                GameManager.Instance.MarkNodeOccupied(previousPos, false);
                // Mark the occupied node
                GameManager.Instance.MarkNodeOccupied(transform.position, true);
                previousPos = transform.position;

                // Set our position as the nearest node to make sure we don't accumulate inaccuracies
                transform.position = new Vector3((int)moveTo.x, (int)moveTo.y, moveTo.z);
            }
        }

        // Wait a frame and return
        yield return null;
    }

    // Delay between attacking
    protected IEnumerator AttackDelay(float time)
    {
        // Set flag
        isCoroutineRunning = true;

        // Perform attack
        animator.SetTrigger("Attack");

        // Wait a second
        yield return new WaitForSeconds(time);

        // Set flag
        isAttacking = false;
        // isAttacking is cleared only after the full delay, which blocks recoil until then unless
        // the Attack animation is playing.
        isCoroutineRunning = false;
    }

    // Get a directional reference
    protected void DirectionCheck(Vector3 target)
    {
        // Store ourself
        Vector3 position = transform.position;

        // Check for a directional update
        // Check for right or left first
        if (position.x < target.x)
        {
            // Horizontal movement wins over vertical. A diagonal target such as (+1,+1) makes the
            // enemy face RIGHT.
            mySelf.CurrDirection = Direction.RIGHT;
            facingDirection = Vector2.right;
        }
        else if (position.x > target.x)
        {
            mySelf.CurrDirection = Direction.LEFT;
            facingDirection = Vector2.left;
        }
        // Check for up or down next
        else if (position.y < target.y)
        {
            mySelf.CurrDirection = Direction.UP;
            facingDirection = Vector2.up;
        }
        else if (position.y > target.y)
        {
            mySelf.CurrDirection = Direction.DOWN;
            facingDirection = Vector2.down;
        }

        // Send animation data
        SendAnimInfo();
    }

    /// <summary>
    /// OnTriggerEnter method for the state machine when attached to a path. This method is used to calculate collisions
    /// to allow for dynamically changing paths. If the collider touches an enemy, the player or an unsafe node, the enemy should
    /// try and recalculate it's path to simulate a natural response to a blocked path.
    /// </summary>
    /// <param name="collision">Stored reference to collision data</param>
    private void OnTriggerEnter2D(Collider2D collision)
    {
        // Determine if we have collided with an enemy
        if ((collision.gameObject.tag == "Enemy" || collision.gameObject.tag == "Player" || !GameManager.Instance.IsMapNodeSafe(collision.transform.position)) && pathInterrupted == false)
        {
            // Mark this path as interrupted
            if (pathInterrupted == false)
            {
                // Mark
                pathInterrupted = true;
            }
        }
    }

    /// <summary>
    /// Looks along three rays: straight ahead at visionRange, and two diagonals at 0.75 ×
    /// visionRange. It also does a direct line-of-sight check when the player is within soundRange.
    /// A Wall hit ends the scan of that ray, because hits are sorted by distance.
    /// </summary>
    protected void CheckForPlayer()
    {
        // Update flag
        canCheckForPlayer = false;

        // Make sure we can still spot the player
        if (!player.GetComponent<Player>().IsDead)
        {
            // Perform 3 raycast towards where our Draugr's vision is
            Vector2 normRange = Vector3.Cross(facingDirection, Vector3.forward);
            // The perpendicular plus the facing gives a 45° diagonal. Facing up, (0,1) plus (-1,0)
            // gives (-1,1).
            Vector2 dirRange = normRange + facingDirection;
            // Reflecting across the perpendicular mirrors the diagonal to the other side of the
            // facing. For example, (-1,1) becomes (1,1).
            Vector2 normDir = Vector2.Reflect(dirRange, normRange);
            List<RaycastHit2D> objDirHit = new List<RaycastHit2D>();
            List<RaycastHit2D> dirAHit = new List<RaycastHit2D>();
            List<RaycastHit2D> dirBHit = new List<RaycastHit2D>();
            bool foundPlayer = false;

            // Perform base raycast
            objDirHit.AddRange(Physics2D.RaycastAll(this.transform.position, facingDirection, visionRange, attackLayerMask).ToList());
            dirBHit.AddRange(Physics2D.RaycastAll(this.transform.position, dirRange.normalized, visionRange * .75f, attackLayerMask).ToList());
            dirAHit.AddRange(Physics2D.RaycastAll(this.transform.position, normDir.normalized, visionRange * .75f, attackLayerMask).ToList());

            // Iterate through hits
            if (foundPlayer == false)
            {
                foreach (RaycastHit2D hit in objDirHit)
                {
                    // Check for different implications
                    if (hit.transform.gameObject.tag == "Wall")
                    {
                        // We hit the wall, stop sending raycasts here
                        break;
                    }
                    else if (hit.transform.gameObject.tag == "Player")
                    {
                        // Mark flag
                        foundPlayer = true;
                    }
                }
            }

            // Iterate through hits
            if (foundPlayer == false)
            {
                foreach (RaycastHit2D hit in dirBHit)
                {
                    // Check for different implications
                    if (hit.transform.gameObject.tag == "Wall")
                    {
                        // We hit the wall, stop sending raycasts here
                        break;
                    }
                    else if (hit.transform.gameObject.tag == "Player")
                    {
                        // Mark flag
                        foundPlayer = true;
                    }
                }
            }

            // Iterate through hits
            if (foundPlayer == false)
            {
                foreach (RaycastHit2D hit in dirAHit)
                {
                    // Check for different implications
                    if (hit.transform.gameObject.tag == "Wall")
                    {
                        // We hit the wall, stop sending raycasts here
                        break;
                    }
                    else if (hit.transform.gameObject.tag == "Player")
                    {
                        // Mark flag
                        foundPlayer = true;
                    }
                }
            }

            // Determine if we are within our sound range and not currently within the
            // spotted state
            bool checkRadius = false;

            // Get the distance
            float distance = Vector2.Distance(this.transform.position, player.transform.position);

            // Check
            if (distance <= soundRange)
            {
                // Perform a raycast to see if we have a spot
                Vector3 targetDirection = new Vector3(player.transform.position.x - this.transform.position.x, player.transform.position.y - this.transform.position.y, this.transform.position.z);
                // With this layer mask only layer 8 is hit, so walls and the player both have to
                // be on that layer for this logic to work.
                RaycastHit2D[] hit = Physics2D.RaycastAll(this.transform.position, targetDirection.normalized, soundRange, attackLayerMask);

                // Check if we have found anything interesting
                foreach (RaycastHit2D h in hit)
                {
                    // Check for different implications
                    if (h.transform.gameObject.tag == "Wall")
                    {
                        // We hit the wall, stop sending raycasts here
                        break;
                    }
                    else if (h.transform.gameObject.tag == "Player")
                    {
                        // Mark flag
                        checkRadius = true;
                    }
                }
            }

            // Do something
            if (foundPlayer == true || checkRadius == true)
            {
                // Spot the player by going into spotted state
                ChangeState(State.SPOTTED);
            }
        }

        // Check if any event has occurred
        if (myState != State.SPOTTED)
        {
            // Set flag
            canCheckForPlayer = true;
        }
    }

    /// <summary>
    /// Send information to the animator for state machine transitions - locomotion is done via blend trees, while
    /// other transitions are a little more math based.
    /// </summary>
    protected virtual void SendAnimInfo()
    {
        // Make sure it is valid
        if (animator == null)
        {
            // SEt
            animator = GetComponent<Animator>();
        }

        // Send data to the animator controller
        animator.SetFloat(AnimVariable.XDirection.ToString(), 0f);
        // Both axes are reset to zero first so that only one axis is non-zero after a direction is
        // set.
        animator.SetFloat(AnimVariable.YDirection.ToString(), 0f);

        // look for finding a direction
        if (mySelf.CurrDirection == Direction.UP)
        {
            animator.SetFloat(AnimVariable.YDirection.ToString(), 1);
        }
        else if (mySelf.CurrDirection == Direction.DOWN)
        {
            animator.SetFloat(AnimVariable.YDirection.ToString(), -1);
        }
        else if (mySelf.CurrDirection == Direction.RIGHT)
        {
            animator.SetFloat(AnimVariable.XDirection.ToString(), 1);
        }
        else if (mySelf.CurrDirection == Direction.LEFT)
        {
            animator.SetFloat(AnimVariable.XDirection.ToString(), -1);
        }

        // Send move flag
        animator.SetBool(AnimVariable.IsMoving.ToString(), isMoving);
    }

    // When an enemy is destroyed, make sure they are not dangling on a stale event system
    // and clean it up properly
    protected void OnDestroy()
    {
        // Kill coroutines
        StopAllCoroutines();

        // Keep a check on the player, as the player can be killed and removed before the enemy is removed
        if (player != null)
        {
            // Disconnect events
            player.GetComponent<PlayerController>().PlayerMoved -= this.OnPlayerMoved;
        }

        // Mark our node as no longer used
        GameManager.Instance.MarkNodeOccupied(transform.position, false);

        // Check if moveTo needs to be removed
        if (moveTo != transform.position)
        {
            // Also releases the node that was being walked to, because Move may already have
            // claimed it.
            GameManager.Instance.MarkNodeOccupied(moveTo, false);
        }

    }

    /// <summary>
    /// Sidesteps one tile in a random cardinal direction after a blocked path, then resumes chasing
    /// at chaseSpeed. pathInterrupted is cleared last so that triggers during the sidestep are
    /// ignored.
    /// </summary>
    IEnumerator PathInterrupted()
    {
        // Set flag
        isCoroutineRunning = true;

        // Find new path a short distance away
        int rand = UnityEngine.Random.Range(0, 4);

        // Find position based on direction
        Vector3 pos = transform.position;
        switch (rand)
        {
            case 0:
                pos += Vector3.up;
                break;
            case 1:
                pos += Vector3.right;
                break;
            case 2:
                pos += Vector3.left;
                break;

            case 3:
                pos += Vector3.down;
                break;
        }

        // Change state as needed
        target = pos;
        // Running the tracker inline means the new path exists before MoveToTarget starts.
        yield return TrackToPosition(false);

        // Reset flag
        isCoroutineRunning = false;

        // Move
        StartCoroutine(MoveToTarget(chaseSpeed));

        // Reset flag
        pathInterrupted = false;
    }

    /// <summary>
    /// Rebuilds the chase path only while SPOTTED, the enemy is between moves, a path already
    /// exists, and the player is on the same z plane. The player's position is floored to a tile
    /// first.
    /// </summary>
    protected void OnPlayerMoved(Vector3 playerPosition)
    {
        // Find distance
        if (playerMovedEvent == true && mySelf.IsDead == false && recalculating == false && isMoving == false)
        {
            // Store distance
            float distToTarget = Vector3.Distance(transform.position, playerPosition);

            // Check if it is in our vision radius
            if (distToTarget <= visionRange)
            {
                // Determine difference..
                if (playerPosition.z == transform.position.z && myPath.Count > 0)
                {
                    // Change recalculate flag
                    recalculating = true;

                    // Set target
                    target = new Vector3((int)player.transform.position.x, (int)player.transform.position.y, (int)player.transform.position.z);

                    // Update the path
                    myPath.Clear();
                    // The list assigned here replaces the one just cleared.
                    myPath = GameManager.Instance.FindTraversablePath(transform.position, target);

                    // Unset flag
                    recalculating = false;
                }
            }
        }
    }

    /// <summary>
    /// The speed parameter is passed on to Move. The moveTo parameter is only used for the
    /// occupancy check, because Move walks along myPath, which Recoil already cleared.
    /// </summary>
    IEnumerator RecoilDelay(float speed, Vector3 moveTo)
    {
        // Set flag
        isCoroutineRunning = true;

        // Align direction
        DirectionCheck(player.transform.position);

        // Play animation
        animator.Play("Flinch");

        // Mark occupied node for raycasting
        GameManager.Instance.MarkNodeOccupied(transform.position, false);

        // Check
        if (GameManager.Instance.IsMapNodeOccupied(moveTo) == false)
        {
            // Interpolate to position
            StartCoroutine(Move(speed));

            // Idle
            yield return new WaitForSeconds(0.4f);
        }

        // Resume idle
        animator.speed = 1;
        isCoroutineRunning = false;
        // Restores whatever state the enemy had before recoil. If ChangeState ran during the wait,
        // previousState has been updated to that.
        ChangeState(previousState);
    }

    /// <summary>
    /// Short delay for enabling move to handle collider startup.
    /// </summary>
    /// <returns>None</returns>
    IEnumerator StartDelay()
    {
        // Wait a bit
        yield return new WaitForSeconds(.1f);
        // Enabling movement after the delay gives colliders time to register before the first
        // FixedUpdate step.
        mySelf.canMove = true;
    }

    /// <summary>
    /// Unfreeze the enemy after showing the frozen effect for a while.
    /// </summary>
    /// <returns>IEnumerator for startup</returns>
    protected IEnumerator Defreeze()
    {
        // Kick off coroutine
        isCoroutineRunning = true;

        // Show particles
        FrozenParticles.SetActive(true);

        // Wait
        yield return new WaitForSeconds(Constants.FREEZE_EFFECT_DURATION);

        // Reset
        DeFreezeAnim();
    }

    /// <summary>
    /// Reset state for defreeze
    /// </summary>
    private void DeFreezeAnim()
    {
        // Reset
        animator.enabled = true;
        // DeFreezeAnim is also called directly on death, so the particles, the flag and the
        // material are reset there too.
        FrozenParticles.SetActive(false);
        isFrozen = false;
        // Returns the machine to the state it was in before FROZEN.
        ChangeState(previousState);

        // Reset shader
        GetComponent<SpriteRenderer>().material = GetComponent<Entity>().OriginalMaterial;

        // Reset flag
        isCoroutineRunning = false;
    }
}
