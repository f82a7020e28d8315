/*
 * Turns the blast about the z axis on creation to face the player's current direction: down by 180
 * degrees, left by 90, right by -90; any other direction, or no player, leaves it as placed.
 */
using UnityEngine;

public class FireBlastParticles : MonoBehaviour
{
    private void Awake()
    {
        if (GameManager.Instance.Player != null)
        {
            switch (GameManager.Instance.Player.GetComponent<Player>().CurrDirection)
            {
                case Direction.DOWN: transform.Rotate(Vector3.forward, 180);
                    break;
                case Direction.LEFT: transform.Rotate(Vector3.forward, 90);
                    break;
                case Direction.RIGHT: transform.Rotate(Vector3.forward, -90);
                    break;
            }
        }
    }
}
