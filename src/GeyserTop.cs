/*
 * The spawned top of a lava geyser, which reaches its LavaGeyser through its parent. Freeze swaps
 * in a frozen material and stops the animation. Evaluate feeds the thaw amount to the shader, and
 * DeFreeze restores both.
 */
using UnityEngine;

public class GeyserTop : MonoBehaviour
{
    GameObject bottom;
    Animator myAnim;
    Material originalMat;

    public void Awake()
    {
        bottom = transform.parent.gameObject;
        myAnim = GetComponent<Animator>();
        originalMat = GetComponent<SpriteRenderer>().material;
    }

    public void Deactivate()
    {
        if (bottom != null)
        {
            // Ends the parent geyser's current cycle before this top removes itself.
            bottom.GetComponent<LavaGeyser>().Deactivate();            
        }
        Destroy(gameObject);
    }

    public void Freeze(MaterialRef frozenMaterial)
    {
        GetComponent<SpriteRenderer>().material = ArtManager.Instance.GetMaterial(frozenMaterial);
        if (myAnim != null)
        {
            myAnim.enabled = false;
        }
    }

    public void Evaluate(float amount)
    {
        GetComponent<SpriteRenderer>().material.SetFloat("_Amount", amount);
    }

    public void DeFreeze()
    {
        myAnim.enabled = true;
        GetComponent<SpriteRenderer>().material = originalMat;
    }
}
