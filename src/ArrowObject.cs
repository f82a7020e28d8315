/*
 * Moves an arrow in a straight line each frame until its trigger meets the player, a wall, an
 * enemy or a solid environment object. A player hit deals DamageAmount and may pin the arrow to
 * the player; each stop disables the collider and destroys the arrow after KillTime, and leaving
 * every camera's view destroys it at once.
 */
using UnityEngine;

public class ArrowObject : MonoBehaviour
{
    public int DamageAmount { get; set; }
    public float KillTime { get; set; }
    public bool IsFlying { get; set; }
    public bool StickToPlayer { get; set; }
    public Vector2 Direction { get; set; }

    private void Awake()
    {
        // Awake runs inside Instantiate, so a spawner that sets KillTime or StickToPlayer
        // afterwards overrides these defaults.
        KillTime = Constants.DEFAULT_ARROW_DESTROY_TIME;
        StickToPlayer = true;
        IsFlying = true;

        //sound
        SoundManager.Instance.PlayOneShot(new[] { SoundEffect.ArrowFlying }, .5f, GetComponent<AudioSource>());
    }

    private void LateUpdate()
    {
        if (IsFlying)
        {
            Vector2 position = transform.position;
            position += Direction * Time.deltaTime * Constants.DRAUGR_ARROW_VELOCITY;

            // The up axis points opposite this frame's step, so the sprite's bottom leads the
            // flight.
            transform.rotation = Quaternion.LookRotation(Vector3.forward,
            -(position - (Vector2)transform.position));
            transform.position = position;
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
            if (collision.gameObject.tag == "Player" && IsFlying)
            {
                IsFlying = false;

                collision.gameObject.GetComponent<Entity>().ChangeHealth(DamageAmount, true);

                if (StickToPlayer)
                {
                    transform.parent = collision.gameObject.transform;
                }

                // Disabling the collider stops further trigger callbacks, so a stopped arrow
                // cannot hit again.
                GetComponent<BoxCollider2D>().enabled = false;

                Destroy(gameObject, KillTime);
            }
            else if (collision.gameObject.tag == "Wall" || 
                collision.gameObject.tag == "Enemy")
            {
                IsFlying = false;
                GetComponent<BoxCollider2D>().enabled = false;
                Destroy(gameObject, KillTime);
            }
            else if (collision.gameObject.GetComponent<EnvironmentObject>())
            {
                if (collision.gameObject.GetComponent<EnvironmentObject>().IsSolid)
                {
                    IsFlying = false;
                    GetComponent<BoxCollider2D>().enabled = false;
                    Destroy(gameObject, KillTime);
                }
            }
    }

    private void OnBecameInvisible()
    {
        Destroy(gameObject);
    }
}
