/*
 * Shared state and flow for runes. Start looks up the player and its components, StartCasting
 * begins a cast, and EndCasting ends it and starts the cooldown. StartCasting refuses while
 * cooling down; otherwise it fades the vignette in, plays the cast animation, freezes time for
 * freezeTimeAmount, starts particles and plays a build-up sound. Update counts the cooldown down
 * and advances the timer that throttles the on-cooldown sound in Activate. Subclasses must call
 * base Start and Update for any of this to happen.
 */
using UnityEngine;

public abstract class BaseRune : MonoBehaviour
{

    protected GameObject playerObject;
    protected PlayerController playerController;
    protected Player playerScript;
    protected SoundManager SM;
    protected Animator playerAnimator;
    protected bool isSpellCasting; //Internal Boolean to prevent another spell form activiating while another one is running
    protected bool canSpellActivate; //External Boolean that can be read by the player while updating to check if another spell can be equipped while one is currently running


    protected string runeName;
    protected RuneType type;

    [SerializeField]
    protected bool isCoolingDown;
    [SerializeField]
    protected float cooldownRemaining;
    [SerializeField]
    protected float cooldownTotal;

    private Camera main;

    private bool isUnlocked;

    public abstract void Initialize();

    protected float freezeTimeAmount = Constants.FREEZE_TIME_DURATION;

    /// <summary>
    /// Grows every frame and is reset to 0 only after the sound plays, so repeated presses hear it
    /// at most once per 0.2 s.
    /// </summary>
    private float runeOnCooldownSoundTimer;

    public string RuneName
    {
        get { return runeName; }
        set { runeName = value; }
    }

    public RuneType Type { get { return type; } }

	public bool IsSpellCasting {
		get { return isSpellCasting; }
	}

	/// <summary>
	/// Gives the fraction of the cooldown elapsed: a total of 10 with 7.5 remaining gives 1 - 0.75
	/// = 0.25. Remaining equals total both when the rune is ready and right after EndCasting, so
	/// both cases report 1. The check also avoids 0/0 when both values are zero.
	/// </summary>
	public float Cooldown {
        get {
            if(cooldownRemaining == cooldownTotal)
            {
                return 1;
            }
            return 1 - (cooldownRemaining / cooldownTotal); 
        }
        
    }

	public bool IsUnlocked {
		get { return isUnlocked; }
		set { isUnlocked = value; }
	}

	public virtual void Activate() {
        if (isCoolingDown && runeOnCooldownSoundTimer > 0.2f) {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.RuneOnCooldown }, 1f, null, true, false);
            runeOnCooldownSoundTimer = 0f;

        }
    }
    public void EndCasting()
    {
        if(main!=null)
        {
            StartCoroutine(main.GetComponent<CameraController>().FadeVignette(start: Constants.CASTING_VIG_INTENSITY, end: 0));
        }
        
        isCoolingDown = true;
        cooldownRemaining = cooldownTotal;
        isSpellCasting = false;
        playerController.facingDirection = Vector3.down;

        playerController.UpdateDirection();
    }

    /// <summary>
    /// Returns false with no effects during cooldown. It does not check isSpellCasting, so callers
    /// decide that.
    /// </summary>
    public bool StartCasting()
    {
        if (isCoolingDown == false)
        {
            if (main != null)
            {
                StartCoroutine(main.GetComponent<CameraController>().FadeVignette(start: 0, end: Constants.CASTING_VIG_INTENSITY));
            }

            playerScript.Animator.Play("SpellCast");

            StartCoroutine(GameManager.Instance.FreezeTime(this.freezeTimeAmount));

            ArtManager.Instance.StartCastingParticle(type);

            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.RuneBuildLong1, SoundEffect.RuneBuildLong2 }, 1f, null, true, true);

            return true;
        }
        return false;
    }


    // Start is called before the first frame update
    protected virtual void Start()
    {
        main = GameManager.Instance.MainCamera;
        playerObject = GameObject.Find("Manager").GetComponent<GameManager>().Player;
        playerController = playerObject.GetComponent<PlayerController>();
        playerScript = playerObject.GetComponent<Player>();
        playerAnimator = playerObject.GetComponent<Animator>();
        isSpellCasting = false;
        canSpellActivate = false;
        cooldownRemaining = cooldownTotal;
    }


    // Update is called once per frame
    protected virtual void Update()
    {
        if (isCoolingDown)
        {
            cooldownRemaining -= Time.deltaTime;
            // With cooldownTotal 5, the flag clears after about 5 s of frames. Remaining is then
            // reset to the total so Cooldown reads 1 again.
            if (cooldownRemaining <= 0)
            {
                cooldownRemaining = cooldownTotal;
                isCoolingDown = false;
            }
        }

        runeOnCooldownSoundTimer += Time.deltaTime;
    }
}
