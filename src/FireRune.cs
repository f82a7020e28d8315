/*
 * Casts a fire blast in the player's facing direction. Activate spawns the blast hidden under the
 * player, places it one unit ahead, and gives it a target FIRERUNE_DISTANCE units ahead. Update
 * waits out about the length of the cast animation, then shows the blast and feeds its animator.
 * Once the blast reports its slide complete, Update destroys it after the current animation state.
 * The blast's own destruction calls back into this rune's EndCasting.
 */
using System.Collections;
using UnityEngine;

public class FireRune : BaseRune
{
    [SerializeField]
    private GameObject firePrefab;
    private GameObject fireBlast;
    private FireBlastScript fireBlastScript;
    private Animator animator;
    private AudioSource audioSource;
    /// <summary>
    /// Unit vector of the cast direction.
    /// </summary>
    public Vector3 direction;
    /// <summary>
    /// Direction code shared with the blast's animator and FireBlastScript: 0 up, 1 right, 2 down,
    /// 3 left.
    /// </summary>
    private int facingDirection;
    private float timer;
    /// <summary>
    /// While false, each frame pushes the direction and casted state to the blast's animator.
    /// </summary>
    public bool animationPaused;

    public override void Activate()
    {
        base.Activate();
        if (isCoolingDown)
        {
            return;
        }
        Debug.Log("Casting Fire Rune");
        // Only one blast exists at a time, and only while the player stands still; fireBlast stays
        // non-null until the blast is destroyed.
        if(!playerController.Moving && fireBlast == null)
        {
            isSpellCasting = true;
            firePrefab = Resources.Load("Prefabs/Spells/FireBlast") as GameObject;
            fireBlast = Instantiate(firePrefab, playerController.transform.position, Quaternion.identity);   
            fireBlastScript = fireBlast.GetComponent<FireBlastScript>();
            fireBlast.transform.parent = playerObject.transform;
            // The blast stays hidden until Casting turns on canSpellActivate. Its script's Start
            // is deferred until then, so the Direction set in SendAnimInfo is in place before the
            // collider is sized.
            fireBlast.SetActive(false);
            animator = fireBlast.GetComponent<Animator>();
            audioSource = fireBlast.GetComponent<AudioSource>();
            canSpellActivate = false;
            timer = 0f;
            animationPaused = false;
            // Without a player from GameManager, the blast stays at the player's position and
            // keeps its default target.
            if (GameManager.Instance.Player != null)
            {
                // With UP and a distance of 5, the blast starts at the player plus (0,1,0) and
                // slides toward the player plus (0,5,0); both are taken from the player's position
                // at cast time.
                switch (GameManager.Instance.Player.GetComponent<Player>().CurrDirection)
                {
                    case Direction.UP:
                        direction = Vector3.up;
                        facingDirection = 0;
                        fireBlast.transform.position = transform.position + Vector3.up;
                        fireBlastScript.Target = transform.position + Vector3.up * Constants.FIRERUNE_DISTANCE;
                        break;
                    case Direction.DOWN:
                        direction = Vector3.down;
                        facingDirection = 2;
                        fireBlast.transform.position = transform.position + Vector3.down;
                        fireBlastScript.Target = transform.position + Vector3.down * Constants.FIRERUNE_DISTANCE;
                        break;
                    case Direction.LEFT:
                        direction = Vector3.left;
                        facingDirection = 3;
                        fireBlast.transform.position = transform.position + Vector3.left;
                        fireBlastScript.Target = transform.position + Vector3.left * Constants.FIRERUNE_DISTANCE;
                        break;
                    case Direction.RIGHT:
                        direction = Vector3.right;
                        facingDirection = 1;
                        fireBlast.transform.position = transform.position + Vector3.right;
                        fireBlastScript.Target = transform.position + Vector3.right * Constants.FIRERUNE_DISTANCE;
                        break;
                    default:
                        break;

                }
            }
        }
        
    }

    private void Awake()
    {
        type = RuneType.Sowilo;
        runeName = "FireBlast";
        playerController = transform.GetComponent<PlayerController>();
        playerController.AddRuneKey(runeName);
    }

    protected override void Start()
    {
        base.Start();
        cooldownTotal = Constants.FIRERUNE_COOLDOWN;
    }

    protected override void Update()
    {
        base.Update();
        if (isSpellCasting) 
        {
            // The wait before showing the blast is 1.05 times the current state length of the
            // blast's animator.
            timer = (animator.GetCurrentAnimatorStateInfo(0).length) * 1.05f;
            StartCoroutine(Casting(timer));
        }
        if (canSpellActivate && fireBlast != null)
        {
            fireBlast.SetActive(true);
            if (!animationPaused)
            {
                SendAnimInfo();
                timer = (animator.GetCurrentAnimatorStateInfo(0).length) * 2;
            }
            // Destroying the blast after one more state length lets its animation play out;
            // clearing canSpellActivate stops this block from running again for this blast.
            if (fireBlastScript.IsComplete)
            {
                animator.speed = 1;
                timer = (animator.GetCurrentAnimatorStateInfo(0).length);
                Destroy(fireBlast, timer);
                canSpellActivate = false;
            }
        }
    }

    private IEnumerator Casting(float time)
    {
        yield return new WaitForSeconds(time);
        canSpellActivate = true;
    }

    private void SendAnimInfo()
    {
        if(animator != null)
        {
            // Setting Direction here keeps FireBlastScript's collider sizing in line with the
            // animator's direction.
            fireBlast.GetComponent<FireBlastScript>().Direction = facingDirection;
            animator.SetInteger("direction", facingDirection);
            animator.SetBool("casted", canSpellActivate);
        }
    }

    public override void Initialize()
    {
        // Runs only the base Start; cooldownTotal is set by the Start override instead.
        base.Start();

        freezeTimeAmount = Constants.FIRERUNE_FREEZE_TIME;

        firePrefab = Resources.Load("Prefabs/Spells/FireBlast") as GameObject;
        print("Initalized Fire Rune");
    }
}
