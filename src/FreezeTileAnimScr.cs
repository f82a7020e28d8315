/*
 * Animates six ice regions of a tile's freeze shader, one region per call. A static frame counter
 * shared by every instance picks which region BeginFreeze animates; this class only wraps it from
 * 6 back to 0 and never increments it. The coroutine drives that region's material float along the
 * curve for 12 unscaled seconds, then zeroes the matching half of a global shader point vector,
 * since each vector holds the points of two frames.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FreezeTileAnimScr : MonoBehaviour
{
    public AnimationCurve curve = null;

    /// <summary>
    /// Static, so all tiles share one frame index; a value outside 0 to 5 other than 6 animates
    /// region 0 and clears no shader point.
    /// </summary>
    private static int animFrame = 0;

    private Material mat;
    public static int AnimFrame { get => animFrame; set => animFrame = value; }

    /// <summary>
    /// Starts the freeze animation for the tile of the current animFrame
    /// and resets animFrame to 0 once it has reached 6.
    /// </summary>
    public void BeginFreeze()
    {
        if (animFrame == 6)
        {
            animFrame = 0;
        }

        // Start must have run before this, because the coroutine writes to mat on its first step.
        StartCoroutine(SetShortFreeze(animFrame));
    }

    void Start()
    {
        mat = GetComponent<SpriteRenderer>().material;
    }


    /// <summary>
    /// Animates the ice range of the given frame along the curve.
    /// </summary>
    IEnumerator SetShortFreeze (int frame)
    {
        // Region 0 is the default, so any frame outside 0 to 5 animates region 0.
        string iceRangeName = FreezeFrame._IceRange0.ToString();

        switch (frame)
        {
            case 0:
                iceRangeName = FreezeFrame._IceRange0.ToString();
                break;
            case 1:
                iceRangeName = FreezeFrame._IceRange1.ToString();
                break;
            case 2:
                iceRangeName = FreezeFrame._IceRange2.ToString();
                break;
            case 3:
                iceRangeName = FreezeFrame._IceRange3.ToString();
                break;
            case 4:
                iceRangeName = FreezeFrame._IceRange4.ToString();
                break;
            case 5:
                iceRangeName = FreezeFrame._IceRange5.ToString();
                break;
        }
        float t = 0f;  

        // Runs for about 12 seconds of unscaled time with one sample per frame, so it keeps going
        // while the game is paused; the curve is read at elapsed seconds, so t = 3.5 gives the
        // curve's value at 3.5.
        while (t < 12f)
        {
            mat.SetFloat(iceRangeName, curve.Evaluate(t));
            t += Time.unscaledDeltaTime;
            yield return null;
        }

        // The frame's shader point is cleared only after the whole animation has played.
        SetShader(frame);
    }

    /// <summary>
    /// Sets the shader after the ice tile has been made to the correct point
    /// by resetting the global point values used by that frame.
    /// </summary>
    private void SetShader(int frame)
    {
        // Even frames clear x and y, and odd frames clear z and w, of point vector frame/2; frame
        // 3, for example, zeroes z and w of _Point1. The vector is read back first so its other
        // half keeps its values.
        switch (frame)
        {
            case 0:
                var point0XY = Shader.GetGlobalVector(FreezeShaderPoints._Point0.ToString());
                point0XY.x = 0;
                point0XY.y = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point0.ToString(), point0XY);

                break;
            case 1:
                var point0ZW = Shader.GetGlobalVector(FreezeShaderPoints._Point0.ToString());
                point0ZW.z = 0;
                point0ZW.w = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point0.ToString(), point0ZW);
                break;
            case 2:
                var point1XY = Shader.GetGlobalVector(FreezeShaderPoints._Point1.ToString());
                point1XY.x = 0;
                point1XY.y = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point1.ToString(), point1XY);
                break;
            case 3:
                var point1ZW = Shader.GetGlobalVector(FreezeShaderPoints._Point1.ToString());
                point1ZW.z = 0;
                point1ZW.w = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point1.ToString(), point1ZW);
                break;
            case 4:
                var point2XY = Shader.GetGlobalVector(FreezeShaderPoints._Point2.ToString());
                point2XY.x = 0;
                point2XY.y = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point2.ToString(), point2XY);
                break;
            case 5:
                var point2ZW = Shader.GetGlobalVector(FreezeShaderPoints._Point2.ToString());
                point2ZW.z = 0;
                point2ZW.w = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point2.ToString(), point2ZW);
                break;
        }
    }
}
