/*
 * Drives one meteor strike on a tile. Start spawns the meteor object 5 units above, hands its
 * Animator to the inherited animator field, flags the tile unsafe and plays a falling sound. When
 * that meteor enters this object's trigger, the MapGrid value at the tile picks the outcome: a
 * lava tile sinks it, and anything else explodes it. Both outcomes damage any entity on the tile,
 * strip the meteor's Rigidbody2D and destroy it after meteorExplodeLength seconds. Both also start
 * DespawnCooldown, which later restores the tile's safe flag and destroys both objects.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MeteorShadow : EnvironmentObject
{
    /// <summary>
    /// Set by both Sink and Explode. The trigger checks it, so a repeat contact neither deals
    /// damage again nor starts a second despawn.
    /// </summary>
    private bool hasExploded;
    [SerializeField]
    public int meteorDamage = 50;
    [SerializeField]
    private float meteorExplodeLength = 1.1f;
    private int lavaTile = 11;
    private int groundTile = 21;
    private bool isDespawning;
    /// <summary>
    /// Seconds between impact and cleanup.
    /// </summary>
    private int meteorDespawnDelay = 10;

    public GameObject meteorSpawn;
    public Sprite craterSprite;
    private Animator meteorAnimator;
    private GameObject meteor;
    private SpriteRenderer spriteRenderer;
    private AudioSource audioSource;

    public override void Activate()
    {
        isActive = true;
    }

    public override void Deactivate()
    {
        isActive = false;
    }

    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        return true;
    }

    // Start is called before the first frame update
    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        audioSource = GetComponentInChildren<AudioSource>();

        hasExploded = false;
        meteor = Instantiate(meteorSpawn, new Vector3(transform.position.x, transform.position.y + 5, transform.position.z), Quaternion.identity);
        meteorAnimator = meteor.GetComponent<Animator>();
        animator = meteorAnimator;

        // The target tile is flagged unsafe from spawn until the object is destroyed; a lava tile
        // stays unsafe after that.
        GameManager.Instance.MarkNodeSafe(transform.position, false);

        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.MeteorFall }, 1f, audioSource, false, false);
    }

    private IEnumerator DespawnCooldown()
    {
        isDespawning = true;
        yield return new WaitForSeconds(meteorDespawnDelay);
        GameManager.Instance.MarkNodeSafe(transform.position, GameManager.Instance.MapGrid[(int)transform.position.x, (int)transform.position.y, (int)transform.position.z] != lavaTile);
        Destroy(meteor);
        Destroy(this.gameObject);
    }

    private void Sink()
    {
        hasExploded = true;
        meteorAnimator.SetBool("Lava", true);

        Destroy(meteor.GetComponent<Rigidbody2D>());
        Destroy(meteor, meteorExplodeLength);
        // Turns off this shadow object's own Animator, not meteorAnimator, which keeps playing the
        // Lava or Explode state.
        GetComponent<Animator>().enabled = false;

        // Damage lands on the entity at the truncated tile: with meteorDamage 50 it calls
        // ChangeHealth(-50, false). An empty tile takes no damage.
        Entity collision = GameManager.Instance.FetchEntityAtTile(new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z));
        if (collision != null)
        {
            collision.ChangeHealth(-meteorDamage, false);
        }
    }

    private void Explode()
    {
        //Crater is changed in sprite renderer
        if (GameManager.Instance.MapGrid[(int)transform.position.x, (int)transform.position.y, (int)transform.position.z] == groundTile)
        {
            spriteRenderer.sprite = craterSprite;
        }
        else
        {
            spriteRenderer.enabled = false;
        }

        hasExploded = true;
        meteorAnimator.SetBool("Explode", true);

        Destroy(meteor.GetComponent<Rigidbody2D>());
        Destroy(meteor, meteorExplodeLength);
        GetComponent<Animator>().enabled = false;

        Entity collision = GameManager.Instance.FetchEntityAtTile(new Vector3((int)transform.position.x, (int)transform.position.y, (int)transform.position.z));
        if (collision != null)
        {
            collision.ChangeHealth(-meteorDamage, false);
        }

        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.MeteorExplode1, SoundEffect.MeteorExplode2 }, 1f, audioSource, false, false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject == meteor && !hasExploded)
        {
            // The lava branch hides the shadow sprite and plays no impact sound, unlike Explode.
            if (GameManager.Instance.MapGrid[(int)transform.position.x, (int)transform.position.y, (int)transform.position.z] == lavaTile)
            {
                Sink();
                spriteRenderer.enabled = false;
            }
            else
            {
                Explode();
            }

            StartCoroutine(DespawnCooldown());
        }
    }

    private void Impact()
    {
        meteorAnimator.enabled = false;
        meteor.GetComponent<SpriteRenderer>().enabled = false;
    }

}
