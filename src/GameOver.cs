/*
 * Connects the game-over screen's buttons by object name: TryAgain calls UIManager's start action
 * and Quit returns to the main menu.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {

    void Awake () {
        // Buttons with other names are left without a listener.
        Button[] buttons = GetComponentsInChildren<Button>();
        foreach (Button button in buttons) {
            switch (button.name) {
                case "TryAgain":
                    button.onClick.AddListener(() => {
                        UIManager.Instance.StartButton();
                    });
                    break;
                case "Quit":
                    button.onClick.AddListener(() => {
                        UIManager.Instance.MainMenuButton();
                    });
                    break;
            }
        }
    }
}
