/*
 * Moves a snake from its spawn point toward Target and records the first other Entity it touches.
 * On the bite it drains that Entity's health and reports the amount and the kind of victim to its
 * DrainRune. Movement and delays use unscaled real time, so they keep going when the time scale
 * changes. After the bite the snake waits one real second and destroys itself, and OnDestroy hands
 * control back to the rune through EndDrain.
 */
using System.Collections;
using UnityEngine;

public class DrainSnake : MonoBehaviour
{
    /// <summary>
    /// Rune that spawned this snake; it must be set before the snake is destroyed, as OnDestroy
    /// calls EndDrain on it.
    /// </summary>
    public DrainRune parent;
    private bool canMove = true;
    private Vector2 velocity = Vector2.zero;
    private float smoothTime = 0.5f;
    private bool hitEnemy = false;
    private bool isReversing = false;
    private Entity victim;
    private int drainAmount = Constants.DRAIN_AMOUNT;
    public Vector3 Target { get; set; }
    private Vector3 originalPos;

    private AudioSource audioSource;

    /// <summary>
    /// Sends the snake back to its spawn point once; later calls do nothing.
    /// </summary>
    public void Reverse()
    {
        if (!isReversing)
        {
            velocity = Vector3.zero;
            Target = originalPos;
            isReversing = true;
        }
    }

    /// <summary>
    /// Only a snake that is already reversing is destroyed.
    /// </summary>
    public void KillSnake()
    {
        if(isReversing)
        {
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// The sprite faces right by default. Left rotates 180 degrees and flips the y scale so the
    /// sprite is not upside down; any other vector leaves it unrotated.
    /// </summary>
    public void SetDirection(Vector3 facing)
    {
        if(facing == Vector3.up)
        {
            transform.Rotate(Vector3.forward, 90);
        }
        else if(facing == Vector3.down)
        {
            transform.Rotate(Vector3.forward, -90);
        }
        else if(facing == Vector3.left)
        {
            transform.Rotate(Vector3.forward, 180);
            transform.localScale = new Vector3(transform.localScale.x, transform.localScale.y * -1, transform.localScale.z);
        }
    }

    private void Awake()
    {
        // The spawn position is the caster's position chosen by DrainRune, and OnTriggerEnter2D
        // uses it to ignore the caster.
        originalPos = transform.position;

        audioSource = GetComponent<AudioSource>();

        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.SnakeSound1 }, 1.0f, audioSource, true, true);

        StartCoroutine(Move());
    }

    private void Update()
    {

    }

    private IEnumerator Move()
    {
        while (canMove)
        {
            // SmoothDamp uses a 0.5 second smooth time and a top speed of 2 units per second. On
            // arrival within 0.1 units the Chomp trigger fires and the loop ends.
            transform.position = Vector2.SmoothDamp(transform.position, Target, ref velocity, smoothTime, 2, Time.unscaledDeltaTime);

            var distance = Vector3.Distance(transform.position, Target);

            if (distance <= 0.1f)
            {
                GetComponent<Animator>().SetTrigger("Chomp");
                canMove = false;
            }

            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
    }

    private void OnTriggerEnter2D(Collider2D col)
    {
        // Only the first Entity whose position differs from the spawn point becomes the victim.
        if (col.gameObject.transform.position != originalPos && !hitEnemy && col.gameObject.GetComponent<Entity>())
        {
            victim = col.gameObject.GetComponent<Entity>();
            hitEnemy = true;
        }
    }

    public void Chomp()
    {
        GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
        if (victim != null)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.ChompSound }, 1.0f, audioSource, true, true);
            MaterialRef materialRef = MaterialRef.Drain_Cast_Particle;

            // Drain is capped at the victim's health, truncated to an int: with 2.7 health and a
            // larger drain amount, 2 is drained and reported.
            if (victim.Health < drainAmount) drainAmount = (int)victim.Health;
            victim.ChangeHealth(-drainAmount, false);
            parent.ChangeAmount = drainAmount;

            // A player victim sets DamagePlayer and switches the particle material; any other
            // victim sets HealPlayer.
            if (victim.GetComponent<Player>())
            {
                parent.DamagePlayer = true;
                materialRef = MaterialRef.Fire_Cast_Particle;
            }
            else
            {
                parent.HealPlayer = true;
            }
            ArtManager.Instance.AttachParticleEffect(ParticleEffect.Drain_system, this.gameObject, materialRef);
        }
        else
        {
            // With no victim, only an explosion effect plays at the snake's position.
            ArtManager.Instance.SetParticleEffect(ParticleEffect.Drain_explosion, this.transform.position, MaterialRef.None);
        }
        StartCoroutine(DeathDelay());
    }

    private IEnumerator DeathDelay()
    {
        yield return new WaitForSecondsRealtime(1);
        Destroy(this.gameObject);
    }

    private void OnDestroy()
    {
        parent.EndDrain();
    }
}
