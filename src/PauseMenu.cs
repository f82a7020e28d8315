/*
 * Connects the pause menu's Resume, Quit, Developer and Options buttons to UIManager methods by
 * exact name when the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenu : MonoBehaviour
{
    private void Awake()
    {
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            switch (button.name)
            {
                case "Resume":

                    button.onClick.AddListener(() => UIManager.Instance.ResumeButton());
                    break;
                case "Quit":

                    // Quit calls SureQuit instead of quitting right away.
                    button.onClick.AddListener(() => UIManager.Instance.SureQuit());
                    break;

                case "Developer":

                    button.onClick.AddListener(() => UIManager.Instance.Developer());
                    break;

                case "Options":

                    button.onClick.AddListener(() => UIManager.Instance.MenuOptions());
                    break;
            }
        }
    }
}
