/*
 * An environment object whose box collider is on only while active. It never reports an overlay
 * collision and holds a single giant object.
 */
using UnityEngine;

public class ForgeObject : EnvironmentObject
{
    private GameObject myGiant;

    /// <summary>
    /// Set-once: assignments are ignored while a giant is held. A destroyed giant reads as null, so
    /// it can be replaced.
    /// </summary>
    public GameObject MyGiant { get { return myGiant; } set { if (myGiant == null) { myGiant = value; } } }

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

    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        return false;
    }

    private void OnTriggerStay2D(Collider2D collision)
    {
    }

    private void OnTriggerExit2D(Collider2D collision)
    {
    }
}
