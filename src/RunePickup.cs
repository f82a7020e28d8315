/*
 * Base for rune pickups on the map. Awake caches the player, PlayerController, animator and
 * starting sprite, and marks the tile above unsafe. While active, FixedUpdate polls the player's
 * tile. The first match grants the rune, rechecks open paths and runs the subclass hook. It then
 * opens the journal page for the rune type with its Tutorial coroutine, restores the starting
 * sprite and plays a pickup sound. Becoming visible activates the pickup and its BoxCollider2D;
 * becoming invisible stops both the collider and the polling.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public abstract class RunePickup : EnvironmentObject
{
    protected GameObject playerObject;
    protected EnvironmentObject mySelf;
    protected PlayerController playerController;
    protected Vector3 playerPos;
    protected Animator animator;
    protected Vector3 pos;
    protected string runeName;
    protected RuneType type;
    protected Sprite startSprite;
    protected bool runeAdded;

    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        // && binds before ||, so this is false when the sender is one row above facing DOWN, or on
        // the same row with no facing. For example, a pickup at y 4 and a sender at y 5 facing
        // DOWN gives false. Only y is compared.
        if (sender.y == transform.position.y + 1 && senderFacing == Direction.DOWN || sender.y == transform.position.y && senderFacing == Direction.NONE)
        {
            return false;
        }
        return true;
    }

    protected virtual void Awake()
    {
        base.Awake();
        startSprite = GetComponent<SpriteRenderer>().sprite;
        playerObject = GameManager.Instance.Player;
        playerController = playerObject.GetComponent<PlayerController>();
        animator = GetComponent<Animator>();
        animator.enabled = true;
        pos = transform.position;
        GameManager.Instance.MarkNodeSafe(new Vector3(transform.position.x, transform.position.y + 1, transform.position.z), false);
    }

    protected void FixedUpdate()
    {
        if (isActive)
        {
            CheckPlayer();
        }
    }

    protected void CheckPlayer()
    {
        playerPos = playerObject.transform.position;
        pos = transform.position;
        // Positions are truncated to ints, so 3.1 and 3.9 count as the same tile.
        if ((int)playerPos.x == (int)pos.x && (int)playerPos.y == (int)pos.y && (int)playerPos.x == (int)pos.x && !runeAdded)
        {
            // Latched before the other calls so a player standing on the tile is granted the rune
            // only once.
            runeAdded = true;
            playerController.AddRune(runeName, type);
            GameManager.Instance.CheckOpenPaths();
            TutorialFunction();
            // A type outside these five cases opens no journal page and starts no tutorial.
            switch (type)
            {
                case RuneType.Hagalaz:
                    UIManager.Instance.OpenJournal(JournalPage.Destruction);
                    StartCoroutine(Tutorial());
                    break;
                case RuneType.Isaz:
                    UIManager.Instance.OpenJournal(JournalPage.Ice);
                    StartCoroutine(Tutorial());
                    break;
                case RuneType.Algiz:
                    UIManager.Instance.OpenJournal(JournalPage.Protection);
                    StartCoroutine(Tutorial());
                    break;
                case RuneType.Sowilo:
                    UIManager.Instance.OpenJournal(JournalPage.Fire);
                    StartCoroutine(Tutorial());
                    break;
                case RuneType.Naudiz:
                    UIManager.Instance.OpenJournal(JournalPage.Drain);
                    StartCoroutine(Tutorial());
                    break;
            }
            GetComponent<SpriteRenderer>().sprite = startSprite;
            PlayPickupSFX();
        }
    }

    protected void PlayPickupSFX()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.RuneCollection }, 1f, null, true, false);
    }

    /// <summary>
    /// The default tutorial does nothing beyond a zero-second wait.
    /// </summary>
    protected virtual IEnumerator Tutorial()
    {
        yield return new WaitForSeconds(0);
    }

    private void DrainTutorial()
    {
        Vector3 pos = this.transform.position;
        GameManager.Instance.SpawnWolf(new Vector3((int)pos.x, (int)pos.y - 1, (int)pos.z));
        StartCoroutine(GameManager.Instance.FreezeTime(10));
    }

    protected virtual void TutorialFunction() { }

    public override void Activate()
    {
        isActive = true;
        GetComponent<BoxCollider2D>().enabled = true;
    }

    public override void Deactivate()
    {
        GetComponent<BoxCollider2D>().enabled = false;
        isActive = false;
    }

    private void OnBecameVisible()
    {
        if(!isActive)
        {
            Activate();
        }
    }

    private void OnBecameInvisible()
    {
        Deactivate();
    }

    
}
