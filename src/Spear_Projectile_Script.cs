using UnityEngine;

/// <summary>
/// Projectile thrown at the player's position as it was at launch.
/// </summary>
public class Spear_Projectile_Script : MonoBehaviour
{
    Vector3 tarPos;
    Rigidbody2D rgd;
    // Start is called before the first frame update
    void Start()
    {
        tarPos = GameManager.Instance.Player.transform.position;
        // Vector2.SignedAngle turns the spear counterclockwise toward a target on the left and
        // clockwise toward one on the right.
        transform.rotation = Quaternion.Euler(new Vector3(0, 0, Vector2.SignedAngle(transform.up, tarPos - transform.position)));
        rgd = GetComponent<Rigidbody2D>();
        rgd.AddForce(transform.up * 5, ForceMode2D.Impulse);
    }

    // Update is called once per frame
    void Update()
    {
        if (rgd.velocity.magnitude > 0)
        {
            // The distance is measured from the first child, so the prefab must have one. The
            // spear stops within 0.1 units of the target.
            if (Vector3.Distance(transform.GetChild(0).transform.position, tarPos) < 0.10)
            {
                rgd.velocity *= 0;
            }
        }
    }

    private void OnTriggerEnter2D(Collider2D collision)
    {
        print("Hit " + collision.transform.name);
    }
}
