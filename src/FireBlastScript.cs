/*
 * Drives one fire blast. It sizes its trigger box from the direction code, waits for the game to
 * be unpaused, plays the start effects, and after a delay slides from its position to Target,
 * leaving smoke and fire effects along the way. Enemies entering the trigger take fire damage and
 * burn unless immune. Finishing the slide sets IsComplete, which FireRune polls to destroy the
 * blast, and destroying the blast ends the player's FireRune cast.
 */
using System.Collections;
using UnityEngine;

public class FireBlastScript : MonoBehaviour
{
    /// <summary>
    /// Direction code as set by FireRune: 0 up, 1 right, 2 down, 3 left.
    /// </summary>
    public int direction;
    public BoxCollider2D bc;
    public int Direction
    {
        set
        {
            direction = value;
        }
    }

    /// <summary>
    /// Set at the end of Move; FireRune reads it through IsComplete.
    /// </summary>
    public bool isComplete = false;
    public bool IsComplete
    {
        get
        {
            return isComplete;
        }
    }

    /// <summary>
    /// World position the blast slides to.
    /// </summary>
    public Vector2 target;

    public Vector2 Target
    {
        get
        {
            return target;
        }
        set
        {
            target = value;
        }
    }

    private AudioSource audioSource;

    private bool isAttacking = false;
    private Animator fireBlastAnim;

    private void Start() 
    {
        isComplete = false;
        fireBlastAnim = gameObject.GetComponent<Animator>();
        bc = GetComponent<BoxCollider2D>();
        audioSource = GetComponent<AudioSource>();
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.FireRuneCast }, 1.0f, audioSource , true, true);

        // Codes 0 and 2 give a 3 by 1 box; codes 1 and 3 give a 1 by 3 box.
        if (direction == 0 || direction == 2)
        {
            bc.size = new Vector2(3, 1);
        }
        else
        {
            bc.size = new Vector2(1, 3);
        }

        if(!isAttacking)
        {
            StartCoroutine(WaitToStrike());
        }  
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Enemy")
        {
            if (other.GetComponent<Enemy>() != null)
            {
                Enemy attackEntity = other.GetComponent<Enemy>();
                // A Draugr takes the Draugr damage constant even when flagged immune; other
                // enemies take the normal constant only without flameableImmune. Each constant is
                // passed to ChangeHealth as is. Enemy-tagged colliders without an Enemy component
                // are skipped.
                if (attackEntity.GetComponent<Draugr>() != null)
                {
                    attackEntity.Burn();
                    attackEntity.ChangeHealth(Constants.FIRERUNE_DAMAGE_DRAUGR, false);
                }
                //if this entity is immune to flame damage do nothing
                else if (!attackEntity.flameableImmune)
                {
                    attackEntity.ChangeHealth(Constants.FIRERUNE_DAMAGE, false);
                    attackEntity.Burn();
                }
            }
        }
    }

    private IEnumerator Move(Vector2 targetPosition)
    {
        // Realtime waits ignore the time scale, so the pause state is checked separately before
        // the slide starts.
        yield return new WaitUntil(delegate { return !UIManager.Instance.Paused; });

        Vector2 initialPosition = transform.position;

        for(float i = 0; i <= Constants.FIREBLAST_TIME_TO_TRAVEL; i += Time.unscaledDeltaTime)
        {
            // The lerp fraction is elapsed real time over the travel time, so 0.3 s into a 0.6 s
            // trip puts the blast halfway.
            transform.position = Vector2.Lerp(initialPosition, targetPosition, (i / Constants.FIREBLAST_TIME_TO_TRAVEL));
            ArtManager.Instance.SetParticleEffect(ParticleEffect.Smoke_system, this.gameObject.transform.position, MaterialRef.None);
            ArtManager.Instance.SetParticleEffect(ParticleEffect.FireBlast, this.gameObject.transform.position, MaterialRef.None);
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        isComplete = true;
    }

    private IEnumerator WaitToStrike()
    {
        isAttacking = true;
        yield return new WaitUntil(delegate { return !UIManager.Instance.Paused; });
        ArtManager.Instance.AttachParticleEffect(ParticleEffect.Fireblast_start, this.gameObject, MaterialRef.None);
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.FireRuneBlast }, 1.0f, audioSource, true, false);
        yield return new WaitForSecondsRealtime(Constants.FIRERUNE_DELAY);
        // The vacuum sound and the slide start together once the strike delay has passed.
        StartCoroutine(WaitToVacuum());
        StartCoroutine(Move(target));
    }

    private IEnumerator WaitToVacuum()
    {
        yield return new WaitUntil(delegate { return !UIManager.Instance.Paused; });
        yield return new WaitForSecondsRealtime(Constants.FIRERUNE_VACUUM_DELAY);
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.FireRuneVacuum1 }, 1.0f, null, true, true);
    }

    /// <summary>
    /// Any destruction of the blast, including FireRune's delayed Destroy, ends the rune's cast.
    /// </summary>
    private void OnDestroy() 
    {
        EndCasting();
    }

    public void EndCasting()
    {
        GameManager.Instance.Player.GetComponent<FireRune>().EndCasting();
        Destroy(this.gameObject);
    }
}
