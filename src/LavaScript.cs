/*
 * A lava tile that marks its grid node unsafe and takes 15 health from the player or an enemy on
 * every physics step of contact. Setting Freeze makes MyFixedUpdate start Unfreeze, which disables
 * the collider and marks the node safe for LAVA_FREEZE_DURATION before restoring both. StallSetup
 * waits one frame, then passes this tile's position in the sprite sheet to its own copy of the
 * material.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LavaScript : MonoBehaviour
{
    private Animator animator;
    private float lavaDamage;
    [SerializeField] private bool frozen;
    private bool refrozen;
    private Vector2 checkSize;
    [SerializeField] private AnimationCurve freezeCurve;
    private float freezeTimer;

    private SpriteRenderer spriteRenderer;
    public Collider2D[] colliders;
    public float colCenter;
    public float rowCenter;
    public int row;
    public int col;

    public bool Freeze { get { return frozen; } set { frozen = value; } }
    public bool ReFreeze { get { return refrozen; } set { refrozen = value; } }

    void Start()
    {
        animator = GetComponent<Animator>();

        lavaDamage = -15f;
        frozen = false;
        checkSize = new Vector2(0.6f, 0.6f);
        GameManager.Instance.MarkNodeSafe(transform.position, false);
        GameManager.Instance.MarkNodeOccupied(transform.position, false);

        spriteRenderer = GetComponent<SpriteRenderer>();
        // A per-tile material copy keeps the row and column shader values from being shared with
        // other lava tiles.
        spriteRenderer.material = new Material(spriteRenderer.material);

        StartCoroutine(StallSetup());
        freezeTimer = 12;
        EnvironmentManager.Instance.AddScript(this);
    }

    public void MyFixedUpdate()
    {

        if (frozen)
        {
            if (refrozen)
            {
                StopAllCoroutines();
                refrozen = false;
            }
            // While frozen, a new Unfreeze starts on every call. The first one to finish thaws the
            // tile and its StopAllCoroutines ends the rest. Setting ReFreeze clears the pending
            // ones so the timer starts again.
            StartCoroutine(Unfreeze(Constants.LAVA_FREEZE_DURATION));
        }

        if (freezeTimer < 12 && frozen)
        {
            freezeTimer += Time.deltaTime / 12;
        }
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
        // Lava beyond PROCESS_RANGE of the player deals no damage.
        if (Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position) > Constants.PROCESS_RANGE)
        {
            return;
        }

        if (collision.gameObject.tag == "Player")
        {
            collision.gameObject.GetComponent<Player>().ChangeHealth(lavaDamage, false);
        }
        else if (collision.gameObject.tag == "Enemy")
        {
            collision.gameObject.GetComponent<Entity>().ChangeHealth(lavaDamage, false);
        }
    }

    public void SendAnimInfo()
    {
    }

    private IEnumerator StallSetup()
    {
        yield return null;

        // Parses the number after the last underscore in the sprite name, so a sprite name with no
        // numeric suffix throws here.
        int spriteIndex = int.Parse(spriteRenderer.sprite.name.Substring(spriteRenderer.sprite.name.LastIndexOf('_') + 1));

        row = spriteIndex / 4;
        col = spriteIndex % 4;

        // The sheet is 4 columns wide, in steps of 0.25, with rows in steps of 0.0833. Index 6
        // gives row 1, col 2, colCenter 0.625 and rowCenter about 0.125.
        colCenter = 0.125f + (spriteIndex % 4 * .25f);
        rowCenter = 0.0417f + (spriteIndex / 4 * .0833f);


        spriteRenderer.material.SetFloat("_RowCenter", rowCenter);
        spriteRenderer.material.SetFloat("_ColCenter", colCenter);
    }

    private IEnumerator Unfreeze(float time)
    {
        GameManager.Instance.MarkNodeSafe(transform.position, true);
        frozen = true;
        // With the collider off, frozen lava deals no contact damage.
        GetComponent<BoxCollider2D>().enabled = false;
        yield return new WaitForSeconds(time);
        GetComponent<BoxCollider2D>().enabled = true;
        GameManager.Instance.MarkNodeSafe(transform.position, false);
        frozen = false;
        freezeTimer = 0;

        SoundManager.Instance.PlayOneShot(new SoundEffect[]
                { SoundEffect.IceRuneShattering }, 1, null);

        StopAllCoroutines();
    }

}
