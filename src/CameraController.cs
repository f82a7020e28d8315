/*
 * Makes the camera follow the player and can briefly shake it or fade a vignette on its
 * post-processing profile. Start snaps the camera to the player and sets up the vignette at zero
 * intensity. LateUpdate then centres on the player each frame and sets the orthographic size.
 * ShakeCamera raises isEffectPlaying, which pauses following until the shake ends. FadeVignette
 * writes a new intensity back to the profile once per frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;

public class CameraController : MonoBehaviour
{
    #region Variables

    private GameObject player;

    private Vector3 mypos;

    /// <summary>
    /// Kept as fields alongside the vignette ceiling; none of these four values is read by the
    /// methods here.
    /// </summary>
    private Vector2 smoothVelocity = Vector2.zero;

    private float smoothTime = 0.5f;

    private float cameraSpeed = 5f;

    private float vigMaxIntensity = Constants.CASTING_VIG_INTENSITY;

    private PostProcessingProfile profile;
    /// <summary>
    /// Working copy of the vignette settings; changes take effect only when it is assigned back to
    /// profile.vignette.settings.
    /// </summary>
    private VignetteModel.Settings castingVignette;

    /// <summary>
    /// While true, LateUpdate stops following the player so the shake offset is not overwritten.
    /// </summary>
    private bool isEffectPlaying;
    #endregion

    #region Properties


    #endregion

    #region Methods

    /// <summary>
    /// Swings the camera left to originalPos.x - moveAmount and right to originalPos.x +
    /// moveAmount, numOfShakes times, then moves it back left to the start. Steps use unscaled
    /// time, so it still runs when timeScale is slowed. For example, with moveAmount 0.2 and speed
    /// 4, each full 0.4-unit swing takes about 0.1 real seconds.
    /// </summary>
    public IEnumerator ShakeCamera(int numOfShakes, float moveAmount, float speed)
    {
        isEffectPlaying = true;
        Vector3 originalPos = transform.position;
        Vector3 moveTo = transform.position;
        for (int i = 0; i < numOfShakes; i++)
        {
            moveTo.x = originalPos.x - moveAmount;
            while (transform.position.x > moveTo.x)
            {
                Vector3 storage = transform.position;
                storage.x -= speed * Time.unscaledDeltaTime;
                transform.position = storage;
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
            moveTo.x = originalPos.x + moveAmount;
            while (transform.position.x < moveTo.x)
            {
                Vector3 storage = transform.position;
                storage.x += speed * Time.unscaledDeltaTime;
                transform.position = storage;
                yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
            }
        }
        while (transform.position.x > originalPos.x)
        {
            Vector3 storage = transform.position;
            storage.x -= speed * Time.unscaledDeltaTime;
            transform.position = storage;
            yield return new WaitForSecondsRealtime(Time.unscaledDeltaTime);
        }
        isEffectPlaying = false;
    }

    // Use this for initialization
    private void Start()
    {
        if (GameManager.Instance.Player != null)
        {
            player = GameManager.Instance.Player;
            mypos = player.transform.position;
            // Keeps the camera's own depth so the player stays in front of it.
            mypos.z = this.transform.position.z;
            this.transform.position = mypos;
        }
        if (GetComponent<PostProcessingBehaviour>())
        {
            profile = GetComponent<PostProcessingBehaviour>().profile;
            if (profile != null)
            {
                castingVignette = new VignetteModel.Settings();
                castingVignette.intensity = 0f;
                castingVignette.center = new Vector2(0.5f, 0.5f);
                castingVignette.smoothness = Constants.CASTING_VIG_SMOOTHNESS;
                castingVignette.roundness = Constants.CASTING_VIG_ROUNDNESS;
                // The settings are assigned back to the profile because the profile is not changed
                // through the working copy.
                profile.vignette.settings = castingVignette;
                profile.vignette.enabled = true;
            }
        }
    }

    // Update is called once per frame
    private void LateUpdate()
    {
        if (player != null && !isEffectPlaying)
        {
            Vector3 target = player.transform.position;
            target.z = transform.position.z;
            transform.position = target;            

            float pixelWidth = Constants.DEFAULT_WIDTH;
            float pixelHeight = Constants.DEFAULT_HEIGHT;

            float targetsAspect  = pixelWidth / pixelHeight;
            float windowAspect = (float)Screen.width / (float)Screen.height;
            if (windowAspect >= targetsAspect)
            {
                // Half the reference height in world units; for example, a height of 360 at 32
                // pixels per unit gives 5.625.
                this.GetComponent<Camera>().orthographicSize = pixelHeight / 2f / Constants.PIXELS_PER_UNIT;
            }
            else
            {
                float differenceInSize = targetsAspect / windowAspect;
                this.GetComponent<Camera>().orthographicSize = pixelHeight / 2f / Constants.PIXELS_PER_UNIT;
            }
        }
    }

    /// <summary>
    /// Interpolates the intensity over exactly 30 frames, from start toward end, finishing on end.
    /// If no profile was found, it ends at once without changing anything.
    /// </summary>
    public IEnumerator FadeVignette(float start, float end)
    {
        if (profile != null)
        {
            castingVignette.intensity = start;
            for (int i = 1; i <= 30; i++)
            {
                castingVignette.intensity = Mathf.Lerp(start, end, i / 30f);
                profile.vignette.settings = castingVignette;
                yield return null;
            }           
        }
    }

    private void OnDestroy()
    {
        if(profile != null)
        {
            StopAllCoroutines();
            // Turns the vignette off in the profile, so the effect does not stay enabled after
            // this camera is gone.
            profile.vignette.enabled = false;
        }
    }

    #endregion
}
