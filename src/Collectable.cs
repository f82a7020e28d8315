/*
 * A pickup that is launched sideways under gravity when its Target lies off its own column. While
 * on screen and within autoCollectRange it is pulled toward the player. On touching the player it
 * changes the player's health by value and removes itself once its sound has played.
 */
using UnityEngine;

/// <summary>
/// A collectable that is pulled toward the player when close enough and restores
/// the player's health when picked up.
/// </summary>
public class Collectable : MonoBehaviour
{
    private AudioSource audio;
    private bool useGravity;
    private Vector3 originalPos;
    private Player playerScript;

    [SerializeField] private int value;

    private float timer = 5.0f;
    private Vector3 velocity = Vector3.zero;
    private float smoothTime = 0.2f;
    private float pickUpSmoothTime = 0.05f;
    private bool isMoving = true;

    [SerializeField] private float autoCollectRange = 1.5f;

    public Vector3 Target { get; set; }

    private void Start()
    {
        playerScript = GameManager.Instance.Player.GetComponent<Player>();
        // The spawn tile, recorded before any movement. This is the tile marked free on pickup.
        originalPos = transform.position;

        // Only activate gravity if it has an x-magnitude to shoot to
        if (Target.x != transform.position.x)
        {
            useGravity = true;
            GetComponent<Rigidbody2D>().gravityScale = 1;
            // Only the horizontal offset is used, plus 1 upward. A Target 1 unit to the right
            // gives (1,1), normalised to about (0.71,0.71), times 150.
            Vector2 shootTarget = new Vector2((Target - transform.position).x, Vector2.up.y);
            shootTarget.Normalize();

            GetComponent<Rigidbody2D>().AddForce(shootTarget * 150);
        }

        audio = GetComponentInChildren<AudioSource>();

        SoundManager.Instance.PlayOneShot(new SoundEffect[]
           {  SoundEffect.CollectibleSpawn1,
                    SoundEffect.CollectibleSpawn2,
                    SoundEffect.CollectibleSpawn3,
                    SoundEffect.CollectibleSpawn4,
                    SoundEffect.CollectibleSpawn5,
                    SoundEffect.CollectibleSpawn6},
            1, audio);
    }

    private void FixedUpdate()
    {
        if (GetComponent<SpriteRenderer>().isVisible)
        {
            float distance = Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position);

            if (distance < autoCollectRange)
            {
                Debug.Log("Collecting...");

                // Velocity is reset before every SmoothDamp, so each physics step starts from rest
                // and moves toward the player with a 0.05 s smooth time.
                velocity = Vector3.zero;
                transform.position = Vector3.SmoothDamp(transform.position, GameManager.Instance.Player.transform.position, ref velocity, pickUpSmoothTime);
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.gameObject.GetComponent<Player>())
        {
            GameManager.Instance.MarkNodeOccupied(originalPos, false);
            // Disabling the collider and making the sprite fully transparent stops a second pickup
            // during the wait. The object is destroyed after its audio clip's length.
            GetComponent<Collider2D>().enabled = false;
            GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0);
            Destroy(gameObject, audio.clip.length);
            playerScript.HealthBar.ChangeHealth(value);
        }
    }
}
