/*
 * A thrown spear that flies until something stops it, then waits for its thrower to collect it.
 * Awake takes the player's current position as Target and plays a woosh. Update moves the spear
 * along Direction; once within 1 unit of Target, it raycasts for an entity to damage and stops
 * either way. While flying, each trigger contact also raycasts ahead. The spear stops on an entity
 * other than myGiant, a ValueTracker with myValue 1, or an object tagged Obstacle. Every stop
 * raises spearStopped if anyone subscribed; after that, contact with myGiant destroys the spear.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

public class SpearObject : MonoBehaviour
{
    /// <summary>
    /// Not normalized here. The step per frame is Direction times deltaTime times spearSpeed, so
    /// (1,0) at 0.02 s moves 0.2 units.
    /// </summary>
    public Vector2 Direction { get; set; }
    public bool IsFlying { get; set; }
    public GameObject myGiant { get; set; }
    public Vector3 Target { get; set; }
    private float spearSpeed = 10f;
    /// <summary>
    /// Negative because it is passed straight to ChangeHealth as a change.
    /// </summary>
    private float spearDamage = -20f;


    public event Delegates.SpearStoppedHandler spearStopped;

    void Awake()
    {
        // Read once, so the spear does not follow the player; Direction is not derived from it
        // here.
        Target = GameManager.Instance.Player.transform.position;
        IsFlying = true;
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.FireGiantSpearWoosh }, volumeScale: 1f, source: GetComponent<AudioSource>(), false, false);
    }

    private void PlayHitSound(bool isPlayer)
    {
        if (isPlayer == false)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.FireGiantSpearHitGround }, volumeScale: 1f, source: GetComponent<AudioSource>(), true, false);
        }
        else
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.FireGiantSpearHit1 }, volumeScale: 1f, source: GetComponent<AudioSource>(), true, false);
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {

        if (IsFlying == true)
        {
            Vector2 position = new Vector2(this.transform.position.x, this.transform.position.y);

            // The ray starts one Direction step ahead of the spear and runs 1 unit, so it looks
            // past the spear's own position.
            List<RaycastHit2D> colliders = Physics2D.RaycastAll(position + Direction, Direction, 1).ToList();
            foreach (RaycastHit2D c in colliders)
            {

                // For each hit, an Entity is checked first, then a ValueTracker. A ValueTracker
                // with any other value neither stops the spear nor reaches the tag check. The
                // break ends the loop at the first hit that stops the spear, so at most one entity
                // is damaged.
                if (c.transform.gameObject.GetComponent<Entity>() && c.transform.gameObject != myGiant)
                {
                    IsFlying = false;
                    c.transform.gameObject.GetComponent<Entity>().ChangeHealth(spearDamage, true);
                    PlayHitSound(true);
                    if (spearStopped != null)
                    { 
                        spearStopped();
                    }
                    break;
                }
                else if (c.transform.gameObject.GetComponent<ValueTracker>())
                {
                    if(c.transform.gameObject.GetComponent<ValueTracker>().myValue == 1)
                    {
                        IsFlying = false;
                        PlayHitSound(false);
                        if (spearStopped != null)
                        {
                            spearStopped();
                        }
                        break;
                    }
                }
                else
                {
                    if (c.transform.gameObject.tag == "Obstacle")
                    {
                        IsFlying = false;
                        PlayHitSound(false);
                        if (spearStopped != null)
                        {
                            spearStopped();
                        }
                        break;
                    }
                }
            }
            
        }
        else if (collision.gameObject == myGiant && IsFlying == false)
        {
            GameObject.Destroy(this.gameObject);
        }
    }
    void Update()
    {
        if (IsFlying == true)
        {
            Vector2 temp = transform.position;

            temp += Direction * Time.deltaTime * spearSpeed;

            transform.rotation = Quaternion.LookRotation(Vector3.forward, temp - (Vector2)transform.position);

            transform.position = temp;

            float dist = Vector2.Distance(Target, temp);

            if (dist <= 1)
            {
                Vector2 position = new Vector2(this.transform.position.x, this.transform.position.y);
                // This ray starts at the spear itself and only entities count. If none is found,
                // the block below stops the spear as a ground hit.
                List<RaycastHit2D> colliders = Physics2D.RaycastAll(position, Direction, 1).ToList();
                foreach (RaycastHit2D c in colliders)
                {

                    if (c.transform.gameObject.GetComponent<Entity>() && c.transform.gameObject != myGiant)
                    {
                        IsFlying = false;
                        c.transform.gameObject.GetComponent<Entity>().ChangeHealth(spearDamage, true);
                        PlayHitSound(true);
                        if (spearStopped != null)
                        {
                            spearStopped();
                        }
                        break;
                    }
                }

                if (IsFlying)
                {
                    IsFlying = false;
                    PlayHitSound(false);
                    if(spearStopped != null)
                    {
                        spearStopped();
                    }
                }
            }
        }
    }
}
