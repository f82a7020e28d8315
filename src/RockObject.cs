/*
 * A solid rock that shatters on the third hit. Awake freezes its animation at speed 0, and each
 * Hit lowers health. Once health reaches zero the rock resumes the animation, disables the
 * collider, frees the map node, plays a smash sound and destroys its shadow. Becoming visible or
 * invisible turns its collider on or off.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RockObject : EnvironmentObject
{
    private Animator rockAnimator;
    private AudioSource audio;
    private int health;

    public RockObject()
    {
        isSolid = true;
    }

    public void Hit()
    {
        health--;
        CheckHealth();
    }
    public void Shatter()
    {
        rockAnimator.speed = 1f;
        GetComponent<BoxCollider2D>().enabled = false;
        GameManager.Instance.MarkNodeOccupied(transform.position, false);

        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.RockSmash }, 1f, audio, false, false);
        Destroy(shadow);
    }

    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        return false;
    }

    protected override void Awake()
    {
        base.Awake();
        rockAnimator = GetComponent<Animator>();
        // Holds the animation still until Shatter sets speed 1.
        rockAnimator.speed = 0;
        audio = GetComponentInChildren<AudioSource>();
        isSolid = true;
        health = 3;
        StartCoroutine(Stall());
    }

    private void CheckHealth()
    {
        if (health <= 0)
        {
            Shatter();
        }
    }
    private IEnumerator Stall()
    {
        // Registers one frame after Awake rather than during it, adding the rock to the map
        // environment and marking its truncated tile occupied.
        yield return null;
        GameManager.Instance.ModifyMapEnvironment(this, 1);
        GameManager.Instance.MarkNodeOccupied(new Vector3((int)this.transform.position.x, (int)this.transform.position.y, (int)this.transform.position.z), true);
    }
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
        if (!isActive)
        {
            Activate();
        }
    }

    private void OnBecameInvisible()
    {
        Deactivate();
    }
}
