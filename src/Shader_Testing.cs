/*
 * Offers two ways to trigger tile freezing around six points, packed two to a Vector4 (xy and zw)
 * in pos0–pos2. Both methods find colliders within IceRange of each point and call BeginFreeze on
 * any FreezeTileAnimScr among them. AnimateFreeze does this all at once, while FreezeOverTime goes
 * circle by circle, one second apart. Separately, Start zeroes the global shader vectors
 * _Point0–_Point2, and pressing Z prints their current values.
 */
using UnityEngine;
using System.Collections;

public class Shader_Testing : MonoBehaviour
{
    /// <summary>
    /// Holds the first two circle centres: (x, y) and (z, w).
    /// </summary>
    [SerializeField]
    Vector4 pos0;

    [SerializeField]
    Vector4 pos1;

    [SerializeField]
    Vector4 pos2;

    /// <summary>
    /// Radius given to every OverlapCircleAll call. At zero or below, only colliders touching a
    /// centre point itself can be returned.
    /// </summary>
    [SerializeField]
    float IceRange;

    // Use this for initialization
    void Start ()
    {
        // Globals are shared by every shader, so any material reading _Point0–_Point2 sees zero
        // until other code sets them.
        Shader.SetGlobalVector("_Point0", Vector4.zero);
        Shader.SetGlobalVector("_Point1", Vector4.zero);
        Shader.SetGlobalVector("_Point2", Vector4.zero);
    }
	
	// Update is called once per frame
	void Update ()
    {
        // GetKeyDown is true only in the frame the key goes down, so holding Z prints once.
        if( Input.GetKeyDown(KeyCode.Z))
        {
            print(Shader.GetGlobalVector("_Point0"));
            print(Shader.GetGlobalVector("_Point1"));
            print(Shader.GetGlobalVector("_Point2"));
        }
	}

    void AnimateFreeze()
    {
        Collider2D[] tiles0 = Physics2D.OverlapCircleAll( new Vector2(pos0.x, pos0.y), IceRange);
        // The second circle reads the z and w parts as a 2D position.
        Collider2D[] tiles1 = Physics2D.OverlapCircleAll(new Vector2(pos0.z, pos0.w), IceRange);

        Collider2D[] tiles2 = Physics2D.OverlapCircleAll(new Vector2(pos1.x, pos1.y), IceRange);
        Collider2D[] tiles3 = Physics2D.OverlapCircleAll(new Vector2(pos1.z, pos1.w), IceRange);

        Collider2D[] tiles4 = Physics2D.OverlapCircleAll(new Vector2(pos2.x, pos2.y), IceRange);
        Collider2D[] tiles5 = Physics2D.OverlapCircleAll(new Vector2(pos2.z, pos2.w), IceRange);

        // The list simply joins all six results. A collider inside several circles appears once
        // per circle and gets BeginFreeze that many times.
        System.Collections.Generic.List<Collider2D> tiles = new System.Collections.Generic.List<Collider2D>();
        foreach (Collider2D collider in tiles0)
        {
            tiles.Add(collider);
        }
        foreach (Collider2D collider in tiles1)
        {
            tiles.Add(collider);
        }
        foreach (Collider2D collider in tiles2)
        {
            tiles.Add(collider);
        }
        foreach (Collider2D collider in tiles3)
        {
            tiles.Add(collider);
        }
        foreach (Collider2D collider in tiles4)
        {
            tiles.Add(collider);
        }
        foreach (Collider2D collider in tiles5)
        {
            tiles.Add(collider);
        }

        foreach(Collider2D collider in tiles)
        {
            // Colliders without the component return null and are skipped.
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if( scr != null)
            {
                scr.BeginFreeze();
            }
        }
    }

    /// <summary>
    /// A coroutine, so it must run through StartCoroutine; a direct call only builds the iterator
    /// and runs none of its body. All six queries run before the first wait, so the tiles are fixed
    /// at the start, and a collider that has since been destroyed would still be visited.
    /// </summary>
    IEnumerator FreezeOverTime()
    {
        Collider2D[] tiles0 = Physics2D.OverlapCircleAll(new Vector2(pos0.x, pos0.y), IceRange);
        Collider2D[] tiles1 = Physics2D.OverlapCircleAll(new Vector2(pos0.z, pos0.w), IceRange);

        Collider2D[] tiles2 = Physics2D.OverlapCircleAll(new Vector2(pos1.x, pos1.y), IceRange);
        Collider2D[] tiles3 = Physics2D.OverlapCircleAll(new Vector2(pos1.z, pos1.w), IceRange);

        Collider2D[] tiles4 = Physics2D.OverlapCircleAll(new Vector2(pos2.x, pos2.y), IceRange);
        Collider2D[] tiles5 = Physics2D.OverlapCircleAll(new Vector2(pos2.z, pos2.w), IceRange);
        foreach (Collider2D collider in tiles0)
        {
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if (scr != null)
            {
                scr.BeginFreeze();
            }
        }
        // WaitForSeconds uses scaled time. Circle n starts at n − 1 seconds, so the sixth begins 5
        // seconds after the first.
        yield return new WaitForSeconds(1f);
        foreach (Collider2D collider in tiles1)
        {
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if (scr != null)
            {
                scr.BeginFreeze();
            }
        }

        yield return new WaitForSeconds(1f);
        foreach (Collider2D collider in tiles2)
        {
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if (scr != null)
            {
                scr.BeginFreeze();
            }
        }

        yield return new WaitForSeconds(1f);
        foreach (Collider2D collider in tiles3)
        {
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if (scr != null)
            {
                scr.BeginFreeze();
            }
        }

        yield return new WaitForSeconds(1f);
        foreach (Collider2D collider in tiles4)
        {
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if (scr != null)
            {
                scr.BeginFreeze();
            }
        }

        yield return new WaitForSeconds(1f);
        foreach (Collider2D collider in tiles5)
        {
            FreezeTileAnimScr scr = collider.GetComponent<FreezeTileAnimScr>();
            if (scr != null)
            {
                scr.BeginFreeze();
            }
        }
    }
}
