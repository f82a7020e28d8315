/*
 * Plays the catch-on-fire sound once on start through this object's AudioSource, and skips it when
 * none is attached.
 */
using UnityEngine;

public class FireParticleScript : MonoBehaviour
{
    private AudioSource source;
    private float volume = 1f;
    void Start()
    {
        source = GetComponent<AudioSource>();
        if (source != null)
        {
            SoundManager.Instance.PlayOneShot(new SoundEffect[] {SoundEffect.CatchOnFire}, volume, source, false, false);
        }
    }
}
