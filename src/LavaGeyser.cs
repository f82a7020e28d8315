/*
 * A lava geyser that cycles through three phases through a chain of coroutines. WaitToErupt waits
 * out the cycle and spawns a GeyserTop child. PreEruption bubbles for geyserCD seconds.
 * EruptDuration erupts for geyserDuration seconds, marking the tile unsafe and damaging entities
 * standing on it. A new cycle starts only through Deactivate, which restarts the geyser while it
 * is visible. Freeze halts the chain, and six seconds later DefreezeAnim thaws over 50 frames and
 * resumes from the time that was left.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LavaGeyser : EnvironmentObject
{
    /// <summary>
    /// Seconds of bubbling before an eruption starts.
    /// </summary>
    public float geyserCD = 1f;
    /// <summary>
    /// Seconds an eruption lasts.
    /// </summary>
    public int geyserDuration = 5;
    private int geyserDamage = Constants.GEYSER_DAMAGE;
    [SerializeField] public GameObject geyserSpawn;

    private float cycleTime;
    private float lastActiveTime;
    private float eruptionTime;
    private float timeTillErupt;
    private bool erupting;
    private bool bubbling;
    private bool isFrozen;
    private bool unFreezing;

    private AudioSource audio;
    private GameObject geyser;
    private Material originalBottom;

    public bool IsFrozen { get { return isFrozen; } set { isFrozen = value; } }

    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        return true;
    }

    /// <summary>
    /// Works only on a frozen geyser that is erupting and has a top. Deactivate does not restart it
    /// while frozen. The tile is freed because Freeze marked it occupied. The zero-length thaw then
    /// restarts the cycle from the wait stored in timeTillErupt.
    /// </summary>
    public bool BreakGeyser()
    {
        if (geyser != null && erupting && isFrozen)
        {
            Deactivate();
            GameManager.Instance.MarkNodeOccupied(transform.position, false);

            if (GetComponentInChildren<ParticleSystem>())
            {
                ParticleSystem p = GetComponentInChildren<ParticleSystem>();
                p.Stop();
            }

            SoundManager.Instance.PlayOneShot(new SoundEffect[]
                   { SoundEffect.RockSmash }, 1, audio, true);
            StartCoroutine(DefreezeAnim(0));

            return true;
        }
        return false;
    }

    void Start()
    {
        originalBottom = GetComponent<SpriteRenderer>().material;
        animator = GetComponent<Animator>();
        audio = GetComponentInChildren<AudioSource>();
        isFrozen = false;
        unFreezing = false;

        GameManager.Instance.MarkNodeOccupied(transform.position, false);
        GameManager.Instance.MarkNodeSafe(transform.position, true);

        isFreezable = true;

        // Each geyser draws its own period of 2 to 6 seconds, so geysers fall out of step with
        // each other.
        cycleTime = Random.Range(2f, 6f);
        lastActiveTime = Time.time;

        EnvironmentManager.Instance.AddGeyser(this);
    }

    private void OnBecameVisible()
    {
        GetComponent<BoxCollider2D>().enabled = true;

        if (!isActive)
        {
            Activate();
        }
    }

    private void OnBecameInvisible()
    {
        GetComponent<BoxCollider2D>().enabled = false;

        // Off screen, a geyser that is bubbling or erupting keeps running until that phase ends.
        if (!bubbling && !erupting)
        {
            Deactivate();
        }
    }


    public override void Activate()
    {
        isActive = true;
        // Keeps the cycle in phase with the last deactivation. With cycleTime 4, 10 seconds since
        // lastActiveTime leave 10 % 4 = 2, so the wait is 4 - 2 = 2 seconds.
        timeTillErupt = cycleTime - (Time.time - lastActiveTime) % cycleTime;
        StartCoroutine(WaitToErupt(timeTillErupt));
    }

    public override void Deactivate()
    {
        StopAllCoroutines();
        erupting = false;
        lastActiveTime = Time.time;

        if (geyser != null)
        {
            Destroy(geyser);
        }

        // Stays in the cycle while on screen by restarting right away, which sets isActive again.
        // A frozen geyser is restarted by its thaw instead.
        isActive = false;
        if (GetComponent<SpriteRenderer>().isVisible && !isFrozen)
        {
            Activate();
        }

    }

    private IEnumerator WaitToErupt(float time)
    {
        yield return new WaitForSeconds(time);

        if (geyser != null)
        {
            Destroy(geyser);
        }
        geyser = Instantiate(geyserSpawn, new Vector3(transform.position.x, transform.position.y, transform.position.z), Quaternion.identity, transform);
        StartCoroutine(PreEruption(geyserCD));
    }

    private IEnumerator PreEruption(float duration)
    {
        bubbling = true;
        eruptionTime = Time.time;

        SoundManager.Instance.PlayOneShot(new SoundEffect[]
          { SoundEffect.GeyserPreEruption }, 1, audio, true);

        yield return new WaitForSeconds(duration);

        bubbling = false;
        erupting = true;

        SoundManager.Instance.PlayOneShot(new SoundEffect[]
          { SoundEffect.GeyserEruption }, 1, audio, true);

        geyser.GetComponent<Animator>().SetBool("Errupting", true);
        // The tile is unsafe only for the eruption itself. EruptDuration marks it safe again.
        GameManager.Instance.MarkNodeSafe(transform.position, false);

        StartCoroutine(EruptDuration(geyserDuration));
    }

    private IEnumerator EruptDuration(float duration)
    {
        yield return new WaitForSeconds(duration);

        erupting = false;
        geyser.GetComponent<Animator>().SetBool("Errupting", false);
        GameManager.Instance.MarkNodeSafe(transform.position, true);
    }

    private IEnumerator Defreeze()
    {
        float timeLeftOfEruption = 0;

        if (bubbling)
        {
            // eruptionTime marks when bubbling began. With geyserCD 1, a freeze 0.4 seconds into
            // bubbling leaves 0.6 seconds of bubbling.
            timeLeftOfEruption = geyserCD - (Time.time - eruptionTime);
        }

        else if (erupting)
        {
            // With geyserCD 1 and geyserDuration 5, a freeze 3 seconds after bubbling began is 2
            // seconds into the eruption, which leaves 3 seconds.
            timeLeftOfEruption = geyserDuration - (Time.time - eruptionTime - geyserCD);
        }

        yield return new WaitForSeconds(6);

        StartCoroutine(DefreezeAnim(timeLeftOfEruption));
    }

    private IEnumerator DefreezeAnim(float durationOfEruption)
    {
        // Steps the shader's _Amount from 1.0 down to 0.02, one value per frame, on both the base
        // and the top.
        for (int i = 50; i > 0; i--)
        {
            GetComponent<SpriteRenderer>().material.SetFloat("_Amount", ((float)i / 50));
            if (geyser != null)
            {
                geyser.GetComponent<GeyserTop>().Evaluate((float)i / 50);
            }
            yield return null;
        }

        GetComponent<SpriteRenderer>().material = originalBottom;
        animator.enabled = true;
        if (geyser != null)
        {
            geyser.GetComponent<GeyserTop>().DeFreeze();

            SoundManager.Instance.PlayOneShot(new SoundEffect[]
           { SoundEffect.RockSmash }, 1, audio, true);

            // Resumes the frozen phase for its remaining time. Bubbling then goes on to a
            // full-length eruption.
            if (bubbling)
            {
                StartCoroutine(PreEruption(durationOfEruption));
            }
            else if (erupting)
            {
                StartCoroutine(EruptDuration(durationOfEruption));
            }
        }
        else
        {
            // Without a top the geyser was still waiting, so the wait restarts from timeTillErupt.
            erupting = false;
            bubbling = false;
            isActive = true;
            StartCoroutine(WaitToErupt(timeTillErupt));
        }
        isFrozen = false;
        unFreezing = false;
        GameManager.Instance.MarkNodeOccupied(transform.position, false);
        yield return null;
    }


    public void Freeze(MaterialRef frozenMaterial)
    {
        // A geyser that is already frozen ignores further freezes until its thaw finishes.
        if (!isFrozen)
        {
            StopAllCoroutines();
            audio.Stop();

            isFrozen = true;
            unFreezing = true;
            animator.enabled = false;

            GetComponent<SpriteRenderer>().material = ArtManager.Instance.GetMaterial(frozenMaterial);
            if (geyser != null)
            {
                geyser.GetComponent<GeyserTop>().Freeze(frozenMaterial);
                if (erupting)
                {
                    // An erupting geyser frozen in place blocks its tile until it thaws or is
                    // broken.
                    GameManager.Instance.MarkNodeOccupied(transform.position, true);
                }

            } else
            {
                // Stores the remaining wait so the thaw picks it up. With cycleTime 5 and 3
                // seconds elapsed, 2 seconds remain.
                timeTillErupt = cycleTime - (Time.time - lastActiveTime) % cycleTime;
            }

            StartCoroutine(Defreeze());
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Damage requires an exact position match, so only an entity standing on the geyser's own
        // tile is hit, once per physics step of contact.
        if (collision.GetComponent<Entity>() && !isFrozen && erupting && !collision.GetComponent<Entity>().flameableImmune
            && collision.transform.position == transform.position)
                collision.gameObject.GetComponent<Entity>().ChangeHealth(geyserDamage, false);
            
    }

}
