/*
 * Syncs the options controls with SoundManager's current mute and volume values, then sends later
 * changes back to it; the Back button calls UIManager.OptionsStop.
 */
using UnityEngine;
using UnityEngine.UI;
public class OptionsMenu : MonoBehaviour
{
    private void Awake()
    {
        foreach (Toggle toggl in GetComponentsInChildren<Toggle>())
        {
            switch (toggl.name)
            {
                case "Mute":

                    // The toggle is set before its listener is added, so this sync does not call
                    // Mute.
                    if (SoundManager.Instance.IsMuted == true)
                    {
                        toggl.isOn = true;
                       
                    }
                    else { toggl.isOn = false; }
                    toggl.onValueChanged.AddListener((bool isOn) => SoundManager.Instance.Mute(toggl.isOn));
                    break;
            }
        }

        foreach (Slider sli in GetComponentsInChildren<Slider>())
        {
            switch (sli.name)
            {
                case "Music":

                    // Setting the value before adding the listener keeps this sync from calling
                    // Music again with the value it just read.
                    sli.value = SoundManager.Instance.MusicVolume;
                    sli.onValueChanged.AddListener((float value) => SoundManager.Instance.Music(sli.value));
                    break;

                case "SFX":

                    // The SFX slider follows the same order: read the stored volume, then listen.
                    sli.value = SoundManager.Instance.SfxVolume;
                    sli.onValueChanged.AddListener((float value) => SoundManager.Instance.SFX(sli.value));
                    break;
            }
        }

        foreach (Button button in GetComponentsInChildren<Button>())
        {
            switch (button.name)
            {
                case "Back":

                    button.onClick.AddListener(() => UIManager.Instance.OptionsStop());
                    break;
            }
        }
    }
}
