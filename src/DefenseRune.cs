/*
 * Gives the player a timed shield that blocks attacks. Activate only arms the cast and sets the
 * player's BlockAttack flag. The first Update after that spawns the shield under the player and
 * starts two coroutines: one ends the shield after the rune's duration, the other fades its
 * sprite. Update then watches BlockAttack and isShieldActive to choose between a break ending and
 * a fade ending. Each ending plays its animation and sound and destroys the shield once the
 * current animator state's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DefenseRune : BaseRune
{
    /// <summary>
    /// Tells the break path from the fade path, so a shield that broke does not also play the fade
    /// animation and end sound.
    /// </summary>
    private bool isBroken = false;
    /// <summary>
    /// True from the cast until ShieldCheck times out or the shield breaks; while true, Update
    /// keeps checking for a break.
    /// </summary>
    private bool isShieldActive = false;

    [SerializeField]
    private GameObject shieldPrefab;
    private GameObject shield;
    private Animator animator;
    /// <summary>
    /// Length in seconds of the shield's current animator state, used as the delay before the
    /// shield object is destroyed.
    /// </summary>
    private float timer;

    /// <summary>
    /// ShieldFlicker multiplies both flicker times by 5: 0.7 gives a 3.5 second wait before the
    /// first fade, and 0.1 gives half-second steps between alpha changes.
    /// </summary>
    private float flickerWaitTime = 0.7f;

    private float flickerIntervalTime = 0.1f;
    private Color halfWhiteColor = new Color(1, 1, 1, 0.5f);

    public override void Initialize()
    {
        // Runs only the base Start, so cooldownTotal is set by this class's Start override and not
        // here.
        base.Start();

        freezeTimeAmount = Constants.DEFENSE_FREEZE_TIME;

        shieldPrefab = Resources.Load("Prefabs/Spells/Sheild") as GameObject;

        Debug.Log("Initalized Defense Rune");
    }

    public override void Activate()
    {
        base.Activate();
        // A rune still cooling down after base.Activate does nothing further.
        if(isCoolingDown)
        {
            return;
        }
        Debug.Log("Casting Defensive Rune");
        // A cast needs a standing player and no shield from an earlier cast, including one whose
        // delayed Destroy has not run yet.
        if(!playerController.Moving && shield == null)
        {
            playerScript.BlockAttack = true;
            isSpellCasting = true;
            shieldPrefab = Resources.Load("Prefabs/Spells/Sheild") as GameObject;
            ArtManager.Instance.AttachParticleEffect(ParticleEffect.Protection_system, this.gameObject, MaterialRef.None);
            isBroken = false;
            isShieldActive = true;
            canSpellActivate = false;
        }
        
    }

    protected override void Start()
    {
        base.Start();
        cooldownTotal = Constants.DEFENSERUNE_COOLDOWN;
    }

    protected override void Update()
    {
        base.Update();

        // The shield is created still inactive, and it is parented to the player and its animator
        // fetched before it is shown.
        if(isSpellCasting && shield == null)
        {
            shield = Instantiate(shieldPrefab, playerController.transform.position, Quaternion.identity);
            shield.SetActive(false);
            shield.transform.parent = playerObject.transform;
            animator = shield.GetComponent<Animator>();
            EndCasting();
            playerScript.BlockAttack = true;
            // Opens the per-frame check below, which runs until one of the two endings clears
            // canSpellActivate.
            canSpellActivate = true;
            shield.SetActive(true);
            StartCoroutine(ShieldCheck());
            StartCoroutine(ShieldFlicker());
        }

        if(canSpellActivate && shield != null)
        {
            if(isShieldActive)
            {
                StartCoroutine(SoundManager.Instance.LoopSoundEffect(new SoundEffect[] { SoundEffect.ProtectionRuneHum }, Random.Range(0.5f, 0.7f), false, null));

                // BlockAttack cleared elsewhere while the shield is still active means the break
                // ending. ShieldCheck clears isShieldActive before BlockAttack, so a timeout
                // reaches the fade ending instead.
                if (!playerScript.BlockAttack)
                {
                    // Stops ShieldCheck and ShieldFlicker so neither changes the flags or the
                    // sprite of a breaking shield.
                    StopAllCoroutines();
                    isBroken = true;
                    isShieldActive = false;
                    SendAnimInfo();
                    SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.ProtectionRuneBreak }, 1f, null, true, false);
                    timer = animator.GetCurrentAnimatorStateInfo(0).length;
                    Destroy(shield, timer);
                }
            }

            // Also runs in the same frame as a break, because isShieldActive is now false and the
            // shield still exists until its delayed Destroy. isBroken then skips the fade, and
            // clearing canSpellActivate ends the check. On a timeout, ShieldCheck clears
            // isShieldActive and this block plays the fade and end sound.
            if(!isShieldActive && shield != null)
            {
                StopAllCoroutines();
                if (!isBroken)
                {
                    SendAnimInfo();
                    SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.ProtectionRuneEnd }, 1f, null, true, false);
                    timer = animator.GetCurrentAnimatorStateInfo(0).length;
                    Destroy(shield, timer);
                }
                // Ends this block until the next shield, as the shield stays until its Destroy.
                canSpellActivate = false;
            }
        }
    }

    private void Awake()
    {
        type = RuneType.Algiz;
        runeName = "Defense";
        // The rune sits on the player object, so the PlayerController is read from that same
        // object and the rune's name is registered with it.
        playerController = transform.GetComponent<PlayerController>();
        playerController.AddRuneKey(runeName);
    }

    /// <summary>
    /// Sets exactly one of the animator's broken and fade bools, chosen by isBroken.
    /// </summary>
    private void SendAnimInfo()
    {
        if(animator != null)
        {
            animator.SetBool("broken", isBroken);
            animator.SetBool("fade", !isBroken);
        }
    }

    IEnumerator ShieldCheck()
    {
        yield return new WaitForSeconds(Constants.DEFENSE_RUNE_DURATION);
        isShieldActive = false;
        playerScript.BlockAttack = false;
    }

    /// <summary>
    /// Spans five seconds: a full sprite for 3.5 s, then half alpha, white after 0.5 s, half alpha
    /// again after another 0.5 s, and a final 0.5 s wait.
    /// </summary>
    IEnumerator ShieldFlicker()
    {
        yield return new WaitForSeconds(5 * flickerWaitTime);
        shield.GetComponent<SpriteRenderer>().material.color = halfWhiteColor;
        yield return new WaitForSeconds(5 * flickerIntervalTime);
        shield.GetComponent<SpriteRenderer>().material.color = Color.white;
        yield return new WaitForSeconds(5 * flickerIntervalTime);
        shield.GetComponent<SpriteRenderer>().material.color = halfWhiteColor;
        yield return new WaitForSeconds(5 * flickerIntervalTime);
    }
}
