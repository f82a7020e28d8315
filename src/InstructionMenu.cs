/*
 * Hooks the instruction screen's buttons by object name: Start calls UIManager's start action and
 * Back returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class InstructionMenu : MonoBehaviour {

    void Awake() {
        // Only Start and Back get listeners; other buttons are left unchanged.
        Button[] buttons = GetComponentsInChildren<Button>();
        foreach(Button button in buttons) {
            switch (button.name) {
                case "Start":
                    button.onClick.AddListener(() => {
                        UIManager.Instance.StartButton();
                    });
                    break;
                case "Back":
                    button.onClick.AddListener(() => {
                        UIManager.Instance.MainMenuButton();
                    });
                    break;
            }
        }
    }
}
