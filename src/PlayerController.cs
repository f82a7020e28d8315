/*
 * Drives a grid-stepping player from keyboard and mouse input and manages which runes are
 * unlocked, selected and being cast. FixedUpdate works in order: scroll-wheel selection into
 * runeIndex, selection flags via SelectedRune, rune cast triggers, flinch and sound timers,
 * stepping through Move toward a one-unit target, then attack input and the direction hold
 * counters. Move reserves the destination node with GameManager before a step; the old node is
 * released on arrival, when PlayerMoved is raised. Rune components are created in Start and
 * unlocked through AddRune or ActivateAll, and SendAnimInfo mirrors the resulting state into the
 * Animator each tick.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class PlayerController : MonoBehaviour
{
    /// <summary>
    /// Raised with the new position each time a step reaches its target node; OnDestroy clears all
    /// subscribers.
    /// </summary>
    public event Delegates.PlayerMovedHandler PlayerMoved;
    // Public Variables

    // Bool to check if the Player has taken Damage
    public bool isFlinching;

    // Player's Aimed Direction.
    public Vector3 facingDirection;

    // Bool to check if Player is currently moving.
    public bool Moving
    {
        get { return isMoving; }
    }

    public BaseRune EquippedRune;

    /// <summary>
    /// Kept sorted by AddRuneKey; runeIndex and ShiftEquippedRune index into this list.
    /// </summary>
    public List<string> RuneKeys;

    /// <summary>
    /// SelectedRune sets one of these five flags for runeIndex 0 to 4, and a held right mouse
    /// button casts the rune whose flag is set.
    /// </summary>
    public bool isIceRuneSelected;

    public bool isFireRuneSelected = true;

    public bool isDrainRuneSelected;

    public bool isProtectionRuneSelected;

    public bool isDestructionRuneSelected;

    // Private Variables.
    private bool isMoving, isCoroutineRunning;
    /// <summary>
    /// Number of fixed ticks a flinch lasts; Start sets it to 5.
    /// </summary>
    private int flinchDelay;
    private int flinchTimer;
    private float movementSpeed = Constants.PLAYER_MOVE_SPEED;
    private Animator animator;
    /// <summary>
    /// Node freed with MarkNodeOccupied(false) when the current step arrives; set to the start
    /// position just before each step.
    /// </summary>
    private Vector3 oldLocation = new Vector3(-1, 0, 0);
    private float wallCollisionSoundTimer = 0;
    /// <summary>
    /// Destination of the current step: the start position plus one unit of facingDirection while
    /// moving, the current position otherwise.
    /// </summary>
    private Vector3 target;
    /// <summary>
    /// Ticks each direction has been held; Move only steps once the counter for the pressed
    /// direction reaches 3.
    /// </summary>
    private int frameCounterUp, frameCounterDown, frameCounterLeft, frameCounterRight;
    private bool isCountingUp, isCountingDown, isCountingLeft, isCountingRight;
    /// <summary>
    /// Selects physics layer 9 only, so the step raycast ignores colliders on every other layer.
    /// </summary>
    private int layerMask = 1 << 9;
    /// <summary>
    /// isCastingStarted holds StartCasting's return value and is cleared in CastRune; while it is
    /// true no new cast, step or rune change begins.
    /// </summary>
    private bool isAttacking, isChangingRune, isCastingStarted;
    private Player playerScript;
    private Dictionary<string, BaseRune> allRunes;
    /// <summary>
    /// Start replaces this with an empty dictionary, so unlocks added before Start do not survive
    /// it.
    /// </summary>
    private Dictionary<string, BaseRune> unlockedRunes;
    /// <summary>
    /// Selected slot in RuneKeys, wrapped by the scroll wheel.
    /// </summary>
    public int runeIndex = 0;

    public bool IsAttacking
    {
        get { return isAttacking; }
        set { isAttacking = value; }
    }

    public float CurrentRuneCooldown
    {
        get
        {
            if (EquippedRune != null)
                return EquippedRune.Cooldown;

            return 0;
        }
    }
    /// <summary>
    /// Each rune cooldown getter reads the named rune only when it is unlocked and returns 0
    /// otherwise.
    /// </summary>
    public float FireRuneCooldown
    {
        get
        {
            if (unlockedRunes.TryGetValue("FireBlast", out BaseRune rune))
            {
                if (rune != null)
                    return unlockedRunes["FireBlast"].Cooldown;
            }

            return 0;
        }
    }
    public float IceRuneCooldown
    {
        get
        {
            if (unlockedRunes.TryGetValue("IceBlast", out BaseRune rune))
            {
                if (rune != null)
                    return unlockedRunes["IceBlast"].Cooldown;
            }
            return 0;
        }
    }
    public float ProtectionRuneCooldown
    {
        get
        {
            if (unlockedRunes.TryGetValue("Defense", out BaseRune rune))
            {
                if (rune != null)
                    return unlockedRunes["Defense"].Cooldown;
            }

            return 0;
        }
    }
    public float DestructionRuneCooldown
    {
        get
        {
            if (unlockedRunes.TryGetValue("Destruction", out BaseRune rune))
            {
                if (rune != null)
                    return unlockedRunes["Destruction"].Cooldown;
            }

            return 0;
        }
    }

    public float LeechRuneCooldown
    {
        get
        {
            if (unlockedRunes.TryGetValue("Drain", out BaseRune rune))
            {
                if (rune != null)
                    return unlockedRunes["Drain"].Cooldown;
            }

            return 0;
        }
    }

    public bool IsCasting
    {
        get
        {
            if (EquippedRune == null)
                return false;

            return EquippedRune.IsSpellCasting;
        }
    }

    /// <summary>
    /// The equipped rune's type as an int for the Animator's CastType parameter, 0 when nothing is
    /// equipped.
    /// </summary>
    public int CastingType
    {
        get
        {
            if (EquippedRune == null)
                return 0;

            return (int)EquippedRune.Type;
        }
    }

    /// <summary>
    /// Reports 0 until some rune is equipped, even if runes are already unlocked.
    /// </summary>
    public int GetUnlockedRunes()
    {
        if(EquippedRune != null)
            return unlockedRunes.Count;

        return 0;
    }

    /*
     * Setup of Starting Values, variables, Animator and collider
    */
    void Start()
    {
        // For Flinching
        flinchDelay = 5;
        isFlinching = false;

        // For Keeping track of Movement
        isMoving = false;

        // Get the animator.
        animator = GetComponent<Animator>();

        // Set initial direction player is facing.
        facingDirection = Vector3.up;

        // Set the target to the player's starting postion.
        target = new Vector3(transform.position.x,
                            transform.position.y,
                            transform.position.z);

        // Player supplies the death state, the current direction and the Animator that Update
        // pauses.
        playerScript = GetComponent<Player>();

        // Adds five rune components to this object; their RuneName values key allRunes, and a
        // duplicate name makes Add throw.
        AddRuneToAllRunes(gameObject.AddComponent<DefenseRune>());
        AddRuneToAllRunes(gameObject.AddComponent<AttackRune>());
        AddRuneToAllRunes(gameObject.AddComponent<IceRune>());
        AddRuneToAllRunes(gameObject.AddComponent<DrainRune>());
        AddRuneToAllRunes(gameObject.AddComponent<FireRune>());

        unlockedRunes = new Dictionary<string, BaseRune>();

        foreach (var item in allRunes.Values)
        {
            // Each rune is initialized here but stays locked until AddRune or ActivateAll unlocks
            // it.
            item.Initialize();
        }
    }

    void Update()
    {
        // While the game is paused the Animator is disabled so animation freezes; the first
        // unpaused frame enables it again.
        if (Time.timeScale == 0)
        {
            playerScript.Animator.enabled = false;
            return;
        }
        else if(!playerScript.Animator.enabled)
        {
            playerScript.Animator.enabled = true;
        }
    }

    // Set all the delegate events to null
    void OnDestroy()
    {
        PlayerMoved = null;
    }

    /*
     * Every frame:
     * Handle all player movement and player attacking
    */
    void FixedUpdate()
    {
        // Scrolling up advances runeIndex and wraps to 0 past the last key; scrolling down wraps
        // to the last key. With three keys, index 2 scrolled up becomes 0.
        if (Input.GetAxis("Mouse ScrollWheel") > 0f)
        {
            runeIndex++;
            if (runeIndex >= RuneKeys.Count())
            {
                runeIndex = 0;
            }
        }

        else if (Input.GetAxis("Mouse ScrollWheel") < 0f)
        {
            runeIndex--;
            if (runeIndex < 0)
            {
                runeIndex = RuneKeys.Count() - 1;
            }
        }

        // The selection flags are rebuilt every tick from runeIndex.
        SelectedRune();

        // The five cast blocks share one shape: a number key, or a held right button with that
        // rune selected, plus no cast pending or running and a living player. A cast only starts
        // when some rune is already equipped and the named rune is unlocked; that rune is then
        // equipped and shown in the UI, and isCastingStarted takes StartCasting's result.
        if ((Input.GetKeyDown(KeyCode.Alpha1) || (Input.GetMouseButton(1) && isFireRuneSelected)) && !isCastingStarted && !IsCasting && !playerScript.IsDead)
        {
            if (EquippedRune != null)
            {
                if (unlockedRunes.ContainsKey("FireBlast"))
                {
                    EquippedRune = unlockedRunes["FireBlast"];
                    UIManager.Instance.ChangeRune(EquippedRune.Type);
                    isCastingStarted = EquippedRune.StartCasting();
                    SendAnimInfo();
                }
            }
        }

        if ((Input.GetKeyDown(KeyCode.Alpha2) || (Input.GetMouseButton(1) && isProtectionRuneSelected)) && !isCastingStarted && !IsCasting && !playerScript.IsDead)
        {
            if (EquippedRune != null)
            {
                if (unlockedRunes.ContainsKey("Defense"))
                {
                    EquippedRune = unlockedRunes["Defense"];
                    UIManager.Instance.ChangeRune(EquippedRune.Type);
                    isCastingStarted = EquippedRune.StartCasting();
                    SendAnimInfo();
                }
            }
        }

        if ((Input.GetKeyDown(KeyCode.Alpha3) || (Input.GetMouseButton(1) && isDestructionRuneSelected)) && !isCastingStarted && !IsCasting && !playerScript.IsDead)
        {
            if (EquippedRune != null)
            {
                if (unlockedRunes.ContainsKey("Destruction"))
                {
                    EquippedRune = unlockedRunes["Destruction"];
                    UIManager.Instance.ChangeRune(EquippedRune.Type);
                    isCastingStarted = EquippedRune.StartCasting();
                    SendAnimInfo();
                }
            }
        }

        // Same checks as the blocks above, with the equipped-rune test moved into the outer
        // condition.
        if (EquippedRune != null && (Input.GetKeyDown(KeyCode.Alpha4) || (Input.GetMouseButton(1) && isDrainRuneSelected)) && !isCastingStarted && !IsCasting && !playerScript.IsDead)
        {
            if (unlockedRunes.ContainsKey("Drain"))
            {
                EquippedRune = unlockedRunes["Drain"];
                UIManager.Instance.ChangeRune(EquippedRune.Type);
                isCastingStarted = EquippedRune.StartCasting();
                SendAnimInfo();
            }
        }

        if (EquippedRune != null && (Input.GetKeyDown(KeyCode.Alpha5) || (Input.GetMouseButton(1) && isIceRuneSelected)) && !isCastingStarted && !IsCasting && !playerScript.IsDead)
        {
            if (unlockedRunes.ContainsKey("IceBlast"))
            {
                EquippedRune = unlockedRunes["IceBlast"];
                UIManager.Instance.ChangeRune(EquippedRune.Type);
                isCastingStarted = EquippedRune.StartCasting();
                SendAnimInfo();
            }
        }

        //If player Attacks changes to attacking Animation
        // Updates every frame.
        SendAnimInfo();

        // For Flinching
        if (isFlinching)
        {
            // A flinch set with the timer at 5 counts 4, 3, 2, 1, 0 and clears on the fifth tick,
            // resetting the timer to 5. The timer starts at 0, so the first tick also resets it.
            flinchTimer--;
        }

        if (flinchTimer <= 0)
        {
            isFlinching = false;
            flinchTimer = flinchDelay;
        }

        // For Wall Collision Sound delay
        if (wallCollisionSoundTimer > 0)
        {
            // Counts down once per fixed tick; PlayWallCollisionSFX plays only when this is at 0
            // or below.
            wallCollisionSoundTimer--;
        }

        /* 
         * If player is NOT moving and NOT flinching:
         * continously update target position and
         * check for other movement
        */
        if (!isMoving && !isFlinching)
        {
            // No new step starts during the Attack animation state, after death, or while a cast
            // is pending.
            if (!animator.GetCurrentAnimatorStateInfo(0).IsName("Attack")
                && !playerScript.IsDead && !isCastingStarted)
            {
                // The player will always be starting at the node it's on.
                target = transform.position;

                // Call move to check for movement.
                Move();
            }
        }

        /* If player is moving:
         Continuously lerp player position from current position to target position.
         If the player position reaches the target position, this means
         they have reached the next node.
         From here keep the player moving if the player is still holding 
         down the key.
        */
        if (isMoving)
        {
            // MoveTowards never overshoots, so the position lands exactly on the target and this
            // equality is reached.
            if (transform.position == target)
            {
                if (PlayerMoved != null)
                {
                    PlayerMoved(transform.position);
                }

                // The destination node was reserved when the step began, so only the node left
                // behind is freed here.
                GameManager.Instance.MarkNodeOccupied(oldLocation, false);

                // Call move again to check for movement/; a step that does not go on ends here.
                isMoving = false;
                // Calling Move at once lets a held key chain steps without a stop tick; target now
                // equals the arrival node, so the next step adds one unit from there.
                Move();
            }
            else
            {
                // Time.deltaTime inside FixedUpdate is the fixed step length, so movementSpeed is
                // in units per second.
                transform.position =
                    Vector3.MoveTowards(transform.position,
                    target, Time.deltaTime * movementSpeed);
            }
        }
        // Attacking needs no cast running, no step in progress, no attack already set and a living
        // player. Left click also turns toward the mouse; Space attacks in the current facing.
        if ((!IsCasting && !isMoving) && !isAttacking && !playerScript.IsDead)
        {
            if (Input.GetMouseButton(0))
            {
                isAttacking = true;
                FaceMouseClick();
            }

            if (Input.GetKeyDown(KeyCode.Space))
            {
                isAttacking = true;
            }
        }
        else if(isAttacking && playerScript.IsDead)
        {
            isAttacking = false;
        }
        else if(EquippedRune != null)
        {
            // A cast still running at death is ended.
            if(playerScript.IsDead && IsCasting)
            {
                EquippedRune.EndCasting();
            }
        }

        // Jank Code. Find edge case and insert bug fix but 
        // placement does not feel team sensitive. But hey, it works.
        if(isCountingUp)
        {
            // Hold counters grow once per tick after Move has run; only one vertical and one
            // horizontal counter can grow in the same tick.
            frameCounterUp++;
        }
        else if(isCountingDown)
        {
            frameCounterDown++;
        }

        if(isCountingLeft)
        {
            frameCounterLeft++;
        }
        else if(isCountingRight)
        {
            frameCounterRight++;
        }
    }

    /*
     *  Handles movement and assigns the target position. 
     */
    void Move()
    {
        // No input is read while flinching, casting or attacking.
        if (!isFlinching && !IsCasting && !isAttacking)
        {
            bool IsGoingToMove = false;
            // Up
            if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
            {
                // Pressing a direction always turns the player, even when the step does not happen
                // yet.
                playerScript.CurrDirection = Direction.UP;
                facingDirection = Vector3.up;

                // Jank Code to fix edge case   
                isCountingUp = true;

                if (Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow))
                {
                    // With the key held and Move called each tick, the counter is 0 on the first
                    // call and FixedUpdate raises it by one after each call, so the step starts on
                    // the fourth tick; a shorter tap only turns.
                    if (frameCounterUp >= 3)
                    {
                        IsGoingToMove = true;
                    }

                }
            // Down
            }
            else if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow))
            {
                playerScript.CurrDirection = Direction.DOWN;
                facingDirection = Vector3.down;

                // Jank Code to fix edge case   
                isCountingDown = true;

                if (Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) 
                {
                    if(frameCounterDown >= 3)
                    {
                        IsGoingToMove = true;
                    }
                    
                }
            // Left
            }
            else if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
            {
                playerScript.CurrDirection = Direction.LEFT;
                facingDirection = Vector3.left;

                // Jank Code to fix edge case   
                isCountingLeft = true;

                if (Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow))
                {
                    if(frameCounterLeft >= 3)
                    {
                        IsGoingToMove = true;
                    }
                }

            // Right
            }
            else if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
            {
                playerScript.CurrDirection = Direction.RIGHT;
                facingDirection = Vector3.right;

                // Jank Code to fix edge case   
                isCountingRight = true;

                if (Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow))
                {
                    if(frameCounterRight >= 3)
                    {
                        IsGoingToMove = true;
                    }
                    
                }
            }
            else
            {
                // With no direction key held, the step does not go on.
                isMoving = false;
            }

            // Jank Code to fix edge case      
            if ((!Input.GetKey(KeyCode.W) || Input.GetKey(KeyCode.UpArrow)) && playerScript.CurrDirection != Direction.UP)
            {
                // A counter is cleared when the player faces another way and this key test passes,
                // so turning back later restarts that direction's three-tick hold.
                isCountingUp = false;
                frameCounterUp = 0;
            }
            if ((!Input.GetKey(KeyCode.S) || Input.GetKey(KeyCode.DownArrow)) && playerScript.CurrDirection != Direction.DOWN)
            {
                isCountingDown = false;
                frameCounterDown = 0;
            }
            if ((!Input.GetKey(KeyCode.A) || Input.GetKey(KeyCode.LeftArrow)) && playerScript.CurrDirection != Direction.LEFT)
            {
                isCountingLeft = false;
                frameCounterLeft = 0;
            }
            if ((!Input.GetKey(KeyCode.D) || Input.GetKey(KeyCode.RightArrow)) && playerScript.CurrDirection != Direction.RIGHT)
            {
                isCountingRight = false;
                frameCounterRight = 0;
            }

            if(IsGoingToMove)
            {
                // One-unit step: facing right from (2,3,0) gives a target of (3,3,0).
                target += facingDirection;

                bool isPathClear = true;

                // The ray covers exactly the step distance from the current position.
                List<RaycastHit2D> hits = Physics2D.RaycastAll(
                    transform.position, 
                    facingDirection, 
                    1f, layerMask).ToList();

                foreach(var h in hits)
                {
                    // An Obstacle decides through OverlayCollision, and a later obstacle hit
                    // overwrites an earlier result; an Enemy or Wall blocks at once and ends the
                    // scan.
                    if(h.transform.gameObject.tag == "Obstacle")
                    {
                        isPathClear = h.transform.gameObject.GetComponent<EnvironmentObject>().OverlayCollision(transform.position, playerScript.CurrDirection);
                    }else if (h.transform.gameObject.tag == "Enemy" || h.transform.gameObject.tag == "Wall")
                    {
                        isPathClear = false;
                        break;
                    }
                    
                }

                // The target node is reserved before moving, so it reads as occupied during the
                // step; a blocked step snaps target back and plays the throttled wall sound.
                if (!GameManager.Instance.IsMapNodeOccupied(target) && isPathClear)
                {
                    oldLocation = transform.position;
                    GameManager.Instance.MarkNodeOccupied(target, true);
                    isMoving = true;
                }
                else
                {
                    isMoving = false;
                    target = this.transform.position;

                    PlayWallCollisionSFX();
                }
            }
        }
    }

    private void AddRuneToAllRunes(BaseRune comp)
    {
        if(allRunes == null)
        {
            allRunes = new Dictionary<string, BaseRune>();
        }

        // Add throws on a duplicate RuneName.
        allRunes.Add(comp.RuneName, comp);
    }

    private void AddRuneToUnlockedRunes(BaseRune comp)
    {
        if (unlockedRunes == null)
        {
            unlockedRunes = new Dictionary<string, BaseRune>();
        }

        // The indexer overwrites, so unlocking the same rune twice leaves a single entry.
        unlockedRunes[comp.RuneName] = comp;
        comp.IsUnlocked = true;
    }

    /*
     * Sets the selected rune flags from the current rune index.
    */
    private void SelectedRune()
    {
        // Index to rune: 0 fire, 1 protection, 2 destruction, 3 drain, 4 ice. Any other index
        // leaves the flags as they were.
        if (runeIndex == 0)
        {
            isFireRuneSelected = true;
            isIceRuneSelected = false;
            isProtectionRuneSelected = false;
            isDrainRuneSelected = false;
            isDestructionRuneSelected = false;
        }
        else if (runeIndex == 1)
        {
            isFireRuneSelected = false;
            isIceRuneSelected = false;
            isProtectionRuneSelected = true;
            isDrainRuneSelected = false;
            isDestructionRuneSelected = false;
        }
        else if (runeIndex == 2)
        {
            isFireRuneSelected = false;
            isIceRuneSelected = false;
            isProtectionRuneSelected = false;
            isDrainRuneSelected = false;
            isDestructionRuneSelected = true;
        }
        else if (runeIndex == 3)
        {
            isFireRuneSelected = false;
            isIceRuneSelected = false;
            isProtectionRuneSelected = false;
            isDrainRuneSelected = true;
            isDestructionRuneSelected = false;
        }
        else if (runeIndex == 4)
        {
            isFireRuneSelected = false;
            isIceRuneSelected = true;
            isProtectionRuneSelected = false;
            isDrainRuneSelected = false;
            isDestructionRuneSelected = false;
        }
    }

    public void AddRuneKey(string key)
    {
        if (RuneKeys == null)
        {
            RuneKeys = new List<string>();
        }

        RuneKeys.Add(key);
        // Sort uses the default string comparer, so slot order follows key names, not the order
        // keys are added.
        RuneKeys.Sort();
    }

    public void ShiftEquippedRune(int val)
    {
        if (!isCastingStarted && !IsCasting && EquippedRune != null && !isChangingRune && unlockedRunes.Count > 1)
        {
            isChangingRune = true;

            // Searches from the equipped rune's slot for the next unlocked key, stepping by val
            // and wrapping at both ends.
            int indx = RuneKeys.IndexOf(EquippedRune.RuneName);

            // With four keys, the equipped rune in slot 3 and val 1: i becomes 4, is reset to -1,
            // the increment makes it 0, and slot 0 is taken if unlocked. If no other slot is
            // unlocked the loop comes back to indx and the same rune stays equipped.
            for (int i = indx + val; i != indx; i += val)
            {
                if (i >= 0 && i < RuneKeys.Count)
                {
                    if (unlockedRunes.ContainsKey(RuneKeys[i]))
                    {
                        indx = i;
                        break;
                    }
                }
                else if(i < 0)
                {
                    i = RuneKeys.Count;
                }
                else if(i >= RuneKeys.Count)
                {
                    i = -1;
                }
            }

            EquippedRune = unlockedRunes[RuneKeys[indx]];
            UIManager.Instance.ChangeRune(EquippedRune.Type);
            isChangingRune = false;
        }
    }

    /*
     * Update the player direction in animation system
    */
    public void UpdateDirection()
    {
        // A facing that is not one of the four unit vectors matches no branch and leaves
        // CurrDirection unchanged.
        if (facingDirection == Vector3.up) // Top
        {
            playerScript.CurrDirection = Direction.UP;
        }

        else if (facingDirection == Vector3.down) // Down
        {
            playerScript.CurrDirection = Direction.DOWN;
        }

        else if (facingDirection == Vector3.left) // Left
        {
            playerScript.CurrDirection = Direction.LEFT;
        }

        else if (facingDirection == Vector3.right) // Right
        {
            playerScript.CurrDirection = Direction.RIGHT;
        }

        SendAnimInfo();
    }

    /*
     * This Function sets all variables for Animation state.
    */
    void SendAnimInfo()
    {
        // Skipped while paused, in step with Update disabling the Animator.
        if (Time.timeScale == 0)
            return;

        // Both axes are zeroed first, so only the facing axis carries 1 or -1.
        animator.SetFloat(AnimVariable.XDirection.ToString(), 0);
        animator.SetFloat(AnimVariable.YDirection.ToString(), 0);

        if (playerScript.CurrDirection == Direction.UP) // Top
        {
            animator.SetFloat(AnimVariable.YDirection.ToString(), 1);
        }
        else if (playerScript.CurrDirection == Direction.DOWN) // Down
        {
            animator.SetFloat(AnimVariable.YDirection.ToString(), -1);
        }

        else if (playerScript.CurrDirection == Direction.RIGHT) // Right
        {
            animator.SetFloat(AnimVariable.XDirection.ToString(), 1);
        }

        else if (playerScript.CurrDirection == Direction.LEFT) // Left
        {
            animator.SetFloat(AnimVariable.XDirection.ToString(), -1);
        }

        animator.SetBool(AnimVariable.IsMoving.ToString(), isMoving);

        animator.SetBool("IsFlinching", isFlinching);

        animator.SetBool("IsCasting", IsCasting);

        animator.SetInteger("CastType", CastingType);

        animator.SetBool("IsAttacking", isAttacking);
    }

    /// <summary>
    /// Only when the equipped rune reports it is not casting does Activate run and isCastingStarted
    /// clear, which lets the next cast, step or rune change begin.
    /// </summary>
    public void CastRune()
    {
        if(!IsCasting && EquippedRune != null)
        {
            EquippedRune.Activate();
            isCastingStarted = false;
        }
    }
    /*
     *Sound Effect Play Function for Walking. Plays one of three sounds.
     */
    public void PlayWalkSound()
    {
        // Runs as a coroutine on this component, so it ends if this object is destroyed or
        // deactivated; the three surface sounds and both numbers go to LoopWalkSound.
        StartCoroutine(SoundManager.Instance.LoopWalkSound(
            new SoundEffect[] { SoundEffect.HardSurfaceWalk1, SoundEffect.HardSurfaceWalk2, SoundEffect.HardSurfaceWalk3 }, 0.5f, 0.1f));
    }

    //Sound Effect Play Function for wall Hit. 
    private void PlayWallCollisionSFX()
    {
        // After playing, the sound stays blocked for WALL_COLLISION_SOUND_DELAY fixed ticks.
        if (wallCollisionSoundTimer <= 0)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.CollisionRock }, 1.0f);
            wallCollisionSoundTimer = Constants.WALL_COLLISION_SOUND_DELAY;
            Debug.Log("Wall Hit");
        }
    }

    private void FaceMouseClick()
    {
        // Works in screen space: the player's screen position is subtracted from the mouse
        // position.
        Vector3 objectPos = Camera.main.WorldToScreenPoint(transform.position);
        Vector3 dir = Input.mousePosition - objectPos;
        dir.Normalize();

        // Atan2 gives -180 to 180 degrees, shifted here to 0 to 360. A mouse straight above gives
        // 90, so up; down-left at (-1,-1) gives -135, then 225.
        float angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        if (angle < 0)
        {
            angle += 360;
        }

        /*Direction and Angle that Character is facing*/
        if ((angle >= 0 && angle < 45) || (angle > 315 && angle <= 360))
        {
            facingDirection = Vector3.right;
        }
        else if (angle > 45 && angle < 135)
        {
            facingDirection = Vector3.up;
        }
        else if (angle > 135 && angle < 225)
        {
            facingDirection = Vector3.left;
        }
        else if (angle > 225 && angle < 315)
        {
            facingDirection = Vector3.down;
        }

        UpdateDirection();
    }

    public void AddRune(string rune, RuneType type)
    {
        // An unknown name throws on the allRunes lookup.
        AddRuneToUnlockedRunes(allRunes[rune]);
        // Unlocks the rune, shows its type in the UI and equips it; an equipped rune is what lets
        // the cast blocks in FixedUpdate run.
        Debug.Log(rune + " being added!");
        UIManager.Instance.ChangeRune(type);

        EquippedRune = allRunes[rune];
    }

    /// <summary>
    /// Unlocks every rune and equips Fire.
    /// </summary>
    public void ActivateAll()
    {
        AddRuneToUnlockedRunes(allRunes["Defense"]);
        AddRuneToUnlockedRunes(allRunes["Destruction"]);
        AddRuneToUnlockedRunes(allRunes["IceBlast"]);
        AddRuneToUnlockedRunes(allRunes["Drain"]);
        AddRuneToUnlockedRunes(allRunes["FireBlast"]);

        // These five names must match the RuneName values registered in Start, or the lookups
        // throw.
        EquippedRune = unlockedRunes["FireBlast"];
        UIManager.Instance.ChangeRune(EquippedRune.Type);
    }
}
