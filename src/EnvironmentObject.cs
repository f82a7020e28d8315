/*
 * Base for placed world objects with an on/off state. Awake adds each instance to GameManager's
 * environment list and, when useShadow is set, sizes a drop-shadow child from the sprite.
 * Subclasses supply Activate, Deactivate and OverlayCollision, and expose their freezable, solid
 * and active flags through read-only properties.
 */
using UnityEngine;

public abstract class EnvironmentObject : MonoBehaviour
{
    protected bool isFreezable;
    protected bool isSolid;
    protected bool isActive;

    [SerializeField] protected bool useShadow;
    [SerializeField] protected Vector2 shadowOffset; 
    protected GameObject shadow;
    protected Animator animator;

    public bool IsFreezable { get { return isFreezable; } }
    public bool IsSolid { get { return isSolid; } }
    public bool IsActive { get { return isActive; } }

    public abstract void Activate();
    public abstract void Deactivate(); 
    public abstract bool OverlayCollision(Vector3 sender, Direction senderFacing);

    public virtual void MyFixedUpdate()
    {
        if (Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position) > 15)
        {
            return;
        }
    }

    protected virtual void Awake()
    {
        GameManager.Instance.AddEnvironmentObjectToList(this);
        
        // Set up the drop shadow specific to this object
        if (useShadow)
        {
            if (shadow == null)
            {
                shadow = Instantiate(GameManager.Instance.EnvironmentPrefabs[EnvironmentPrefab.DropShadow], transform);
            }

            Rect textureRect = GetComponent<SpriteRenderer>().sprite.textureRect;
            // Pixel size divided by PIXELS_PER_UNIT gives world size. The shadow takes 60% of the
            // width and 50% of the height, so a sprite 2 units wide and 1 tall gets scale 1.2 by
            // 0.5.
            Vector2 worldSize = new Vector2(textureRect.width / Constants.PIXELS_PER_UNIT, textureRect.height / Constants.PIXELS_PER_UNIT);

            // shadowOffset is added to the prefab's own local position rather than replacing it.
            shadow.transform.localPosition = new Vector2(shadow.transform.localPosition.x + shadowOffset.x, shadow.transform.localPosition.y + shadowOffset.y);
            shadow.transform.localScale = new Vector2(worldSize.x * 0.6f, worldSize.y * 0.5f);
        }
    }

}
