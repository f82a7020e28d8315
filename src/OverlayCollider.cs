using UnityEngine;

/// <summary>
/// While a Player or Enemy is inside the trigger, the overlay sprite's sortingOrder is raised by 2,
/// and it is restored on exit.
/// </summary>
public class OverlayCollider : MonoBehaviour
{
    public GameObject overlayObject;
    /// <summary>
    /// A value of int.MinValue means no SpriteRenderer was found, and both trigger handlers then do
    /// nothing.
    /// </summary>
    int originalOrder = int.MinValue;

    void Awake()
    {        
        if (overlayObject != null)
        {
            if (overlayObject.GetComponent<SpriteRenderer>())
            {
                originalOrder = overlayObject.GetComponent<SpriteRenderer>().sortingOrder;
            }
        }
        else if (gameObject != null && gameObject.GetComponent<SpriteRenderer>())
        {
            // overlayObject = the gameObject the script is on
            overlayObject = gameObject;
            // get the sorting order to use as baseline
            originalOrder = gameObject.GetComponent<SpriteRenderer>().sortingOrder;
        }
    }

    void OnTriggerStay2D(Collider2D collision)
    {
        // Contacts are ignored while the player is more than 15 units away. An exit ignored this
        // way keeps the raised order.
        if (Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position) > 15f)
        { return; }

        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy")
        {
            if (originalOrder != int.MinValue)
            {
                // change sorting order to be in front of the Player and Enemies
                overlayObject.GetComponent<SpriteRenderer>().sortingOrder = originalOrder + 2;
            }
        }      
    }

    void OnTriggerExit2D(Collider2D collision)
    {
        if (Vector3.Distance(transform.position, GameManager.Instance.Player.transform.position) > 15f)
        { return; }

        // If another Player or Enemy is still inside, OnTriggerStay2D raises the order again on
        // the next physics step.
        if (collision.gameObject.tag == "Player" || collision.gameObject.tag == "Enemy")
        {
            if (originalOrder != int.MinValue)
            {
                // reset sorting order to the original
                overlayObject.GetComponent<SpriteRenderer>().sortingOrder = originalOrder;
            }
        }
    }        
}
