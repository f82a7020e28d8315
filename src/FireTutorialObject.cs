/*
 * A blocking object whose tile is marked occupied for as long as it exists. Its circle collider is
 * enabled only while it is visible. A FireBlastScript collider entering it destroys it, and
 * OnDestroy then frees the tile again.
 */
using UnityEngine;


public class FireTutorialObject : EnvironmentObject
{
    private int healthVal = 30;


    void Awake()
    {
        GameManager.Instance.MarkNodeOccupied(transform.position, true);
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

    public override bool OverlayCollision(Vector3 sender, Direction senderFacing)
    {
        return false;
    }

    private void OnDestroy()
    {
        GameManager.Instance.MarkNodeOccupied(transform.position, false);
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        if (collision.transform.GetComponent<FireBlastScript>() != null)
        {
            Destroy(gameObject);
        }
    }


    void OnBecameVisible()
    {
        if (!isActive)
        {
            Activate();
        }
    }

    void OnBecameInvisible()
    {
        Deactivate();
    }
}
