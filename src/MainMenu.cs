/*
 * Connects the main menu's child buttons to UIManager actions when the object wakes, matching each
 * button by its exact GameObject name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
    private void Awake()
    {
        // Inactive children are skipped here, so a button hidden at Awake gets no listener.
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            switch (button.name)
            {
                case "Start":

                    button.onClick.AddListener(() => UIManager.Instance.StartButton());
                    break;
                case "Instruction":

                    button.onClick.AddListener(() => UIManager.Instance.InstructionButton());
                    break;

                case "Quit":

                    button.onClick.AddListener(() => UIManager.Instance.QuittButton());
                    break;
            }
        }
    }
}
