/*
 * Plays the mouse-over sound once whenever the pointer enters this object.
 */
using UnityEngine;

public class ButtonHover : MonoBehaviour
{
    public void OnMouseEnter()
    {
        SoundManager.Instance.PlayOneShot(new SoundEffect[]{ SoundEffect.ButtonMouseOver });
    }

}
