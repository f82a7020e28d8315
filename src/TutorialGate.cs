/*
 * A gate that blocks its tile. Start marks the node occupied at once, registers the gate with the
 * map environment a frame later, and reparents it under the object named
 * Environmental_Holder_Parent when it has no parent. OnDestroy frees the node again. Becoming
 * visible or invisible turns its CircleCollider2D on or off, and OverlayCollision always returns
 * false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialGate : EnvironmentObject
{
    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        return false;
    }

    public override void Activate()
    {
        isActive = true;
        GetComponent<CircleCollider2D>().enabled = true;
    }

    public override void Deactivate()
    {
        GetComponent<CircleCollider2D>().enabled = false;
        isActive = false;
    }

    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(Stall());
        GameManager.Instance.MarkNodeOccupied(transform.position, true);

        if(this.transform.parent == null)
        {
            transform.parent = GameObject.Find("Environmental_Holder_Parent").transform;
        }
    }

    private IEnumerator Stall()
    {
        yield return null;
        GameManager.Instance.ModifyMapEnvironment(this, 1);
    }

    private void OnDestroy()
    {
        GameManager.Instance.MarkNodeOccupied(transform.position, false);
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
