using UnityEngine;
using UnityEngine.UI;

public class DeveloperMenu : MonoBehaviour {

    /// <summary>
    /// Sets toggle states before listeners are attached, so the initial isOn writes do not call
    /// UIManager.
    /// </summary>
    void Awake () {
        Toggle[] toggles = GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in toggles) {
            switch (toggle.name) {
                // Names must match the child objects exactly, including this spelling.
                case "PlayerHelth":
                    if (UIManager.Instance.PlayerBar == true) {
                        toggle.isOn = true;
                    }
                    else {
                        toggle.isOn = false;
                    }
                    break;
                case "EnemyHealth":
                    if (UIManager.Instance.EnemyBar == true) {
                        toggle.isOn = true;
                    }
                    else {
                        toggle.isOn = false;
                    }
                    break;
            }
        }
        Button[] buttons = GetComponentsInChildren<Button>();
        foreach (Button button in buttons) {
            switch (button.name) {
                case "Back":
                    button.onClick.AddListener(() => {
                        UIManager.Instance.DevelopeStop();
                    });
                    break;
            }
        }

        // A second lookup returns the same toggles; the AllRunes toggle triggers ActivateRunes on
        // every change, on or off.
        Toggle[] devToggles = GetComponentsInChildren<Toggle>();
        foreach (Toggle button in devToggles) {
            switch (button.name) {
                case "PlayerHelth":
                    button.onValueChanged.AddListener((bool up) => {
                        UIManager.Instance.PlayerHealth(button.isOn);
                    });
                    break;
                case "EnemyHealth":
                    button.onValueChanged.AddListener((bool up) => {
                        UIManager.Instance.EnemyHealth(button.isOn);
                    });
                    break;
                case "AllRunes":
                    button.onValueChanged.AddListener((bool up) => {
                        GameManager.Instance.ActivateRunes();
                    });
                    break;
            }
        }
    }
}
