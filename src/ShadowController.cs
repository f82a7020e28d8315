/*
 * Turns a wolf's shadow to match a facing. Each branch resets rotation to identity, then rotates
 * about z: 90° for RIGHT, 270° for LEFT, 180° for DOWN and not at all for NONE. It then sets the
 * local position, 0.2 lower for the two sideways cases. Any other direction leaves the transform
 * unchanged.
 */
using UnityEngine;

public class ShadowController : MonoBehaviour
{

    public void ControllWolfShadow(Direction direction)
    {
        if (direction == Direction.RIGHT)
        {
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.Rotate(new Vector3(0, 0, 90));
            gameObject.transform.localPosition = new Vector3(0, -0.2f, 0);

        }

        else if (direction == Direction.LEFT)
        {
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.Rotate(new Vector3(0, 0, 270));
            gameObject.transform.localPosition = new Vector3(0, -0.2f, 0);
        }


        else if (direction == Direction.NONE)
        {
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }


        else if (direction == Direction.DOWN)
        {
            gameObject.transform.rotation = Quaternion.identity;
            gameObject.transform.Rotate(new Vector3(0, 0, 180));
            gameObject.transform.localPosition = new Vector3(0, 0, 0);
        }

    }
}
