/*
 * A breakable prop. HitMe acts only when a collectible prefab is assigned: it spawns the
 * collectible aimed at the given location, frees this node and destroys the prop; otherwise it
 * does nothing. Activate and Deactivate toggle its BoxCollider2D, and OverlayCollision always
 * returns false.
 */
using UnityEngine;

public class Prop : EnvironmentObject
{
    [SerializeField]
    private GameObject collectible;

    public Vector3 Target { get; set; }

    public void HitMe(Vector3 location)
    {
        if (collectible != null)
        {
            GameObject temp = Instantiate(collectible, transform.position, Quaternion.identity);
            temp.GetComponent<Collectable>().Target = location;
            GameManager.Instance.MarkNodeOccupied(transform.position, false);
            Destroy(gameObject);
        }
    }

    public override bool OverlayCollision(Vector3 position, Direction playerFacing)
    {
        return false;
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
}
