/*
 * Wires the developer menu. Child toggles first mirror the health-bar flags held by UIManager,
 * then buttons and toggles get listeners by object name, forwarding to UIManager or GameManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class DeveloperMenu : MonoBehaviour {

    void Awake () {
        // The toggles are synced before any listener is added, so setting isOn here fires
        // onValueChanged with nobody subscribed and does not call back into UIManager.
        Toggle[] toggles = GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in toggles) {
            switch (toggle.name) {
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

        // Children whose names match no case get no listener; the handlers read toggle.isOn, which
        // equals the isOn argument passed.
        Toggle[] devToggles = GetComponentsInChildren<Toggle>();
        foreach (Toggle toggle in devToggles) {
            switch (toggle.name) {
                case "PlayerHelth":
                    toggle.onValueChanged.AddListener((bool isOn) => {
                        UIManager.Instance.PlayerHealth(toggle.isOn);
                    });
                    break;
                case "EnemyHealth":
                    toggle.onValueChanged.AddListener((bool isOn) => {
                        UIManager.Instance.EnemyHealth(toggle.isOn);
                    });
                    break;
                // Any change of this toggle, on or off, calls ActivateRunes.
                case "AllRunes":
                    toggle.onValueChanged.AddListener((bool isOn) => {
                        GameManager.Instance.ActivateRunes();
                    });
                    break;
            }
        }
    }
}
