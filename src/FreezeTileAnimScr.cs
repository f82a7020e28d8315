using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The frame index is static, so all tiles share it. Each frame animates one _IceRange property,
/// then clears half of a global point vector.
/// </summary>
public class FreezeTileAnimScr : MonoBehaviour
{
    public AnimationCurve curve = null;

    /// <summary>
    /// Shared by every instance and kept across scene loads. BeginFreeze never advances it, so
    /// other code must set AnimFrame.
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
        // Wraps only at exactly 6. Larger values fall through to the _IceRange0 default and leave
        // the global points unchanged.
        if (animFrame == 6)
        {
            animFrame = 0;
        }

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
        // The enum member name is used as the shader property name.
        string targetPoint = FreezeFrame._IceRange0.ToString();

        switch (frame)
        {
            case 0:
                targetPoint = FreezeFrame._IceRange0.ToString();
                break;
            case 1:
                targetPoint = FreezeFrame._IceRange1.ToString();
                break;
            case 2:
                targetPoint = FreezeFrame._IceRange2.ToString();
                break;
            case 3:
                targetPoint = FreezeFrame._IceRange3.ToString();
                break;
            case 4:
                targetPoint = FreezeFrame._IceRange4.ToString();
                break;
            case 5:
                targetPoint = FreezeFrame._IceRange5.ToString();
                break;
        }
        float t = 0f;  

        // Runs for 12 s of unscaled time, so it continues while paused. Curve keys beyond 12 are
        // never sampled.
        while (t < 12f)
        {
            // Start must have run before BeginFreeze so that mat is set.
            mat.SetFloat(targetPoint, curve.Evaluate(t));
            t += Time.unscaledDeltaTime;
            yield return null;
        }

        // If the object is disabled first, the coroutine stops and the points are never cleared.
        SetShader(frame);
    }

    /// <summary>
    /// Sets the shader after the ice tile has been made to the correct point
    /// by resetting the global point values used by that frame.
    /// </summary>
    private void SetShader(int frame)
    {
        // Even frames clear x,y and odd frames clear z,w of _Point(frame / 2). For example, frame
        // 3 zeroes z and w of _Point1. These globals affect every material that reads them.
        switch (frame)
        {
            case 0:
                var V0X = Shader.GetGlobalVector(FreezeShaderPoints._Point0.ToString());
                V0X.x = 0;
                V0X.y = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point0.ToString(), V0X);

                break;
            case 1:
                var V0Y = Shader.GetGlobalVector(FreezeShaderPoints._Point0.ToString());
                V0Y.z = 0;
                V0Y.w = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point0.ToString(), V0Y);
                break;
            case 2:
                var V1X = Shader.GetGlobalVector(FreezeShaderPoints._Point1.ToString());
                V1X.x = 0;
                V1X.y = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point1.ToString(), V1X);
                break;
            case 3:
                var V1Y = Shader.GetGlobalVector(FreezeShaderPoints._Point1.ToString());
                V1Y.z = 0;
                V1Y.w = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point1.ToString(), V1Y);
                break;
            case 4:
                var V2X = Shader.GetGlobalVector(FreezeShaderPoints._Point2.ToString());
                V2X.x = 0;
                V2X.y = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point2.ToString(), V2X);
                break;
            case 5:
                var V2Y = Shader.GetGlobalVector(FreezeShaderPoints._Point2.ToString());
                V2Y.z = 0;
                V2Y.w = 0;
                Shader.SetGlobalVector(FreezeShaderPoints._Point2.ToString(), V2Y);
                break;
        }
    }
}
