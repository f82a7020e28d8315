/*
 * Connects the YesButton child to UIManager.MainMenuButton and the NoButton child to
 * UIManager.ContinuePlay when the object wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitChecker : MonoBehaviour
{
    private void Awake()
    {
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            switch (button.name)
            {
                case "YesButton":

                    button.onClick.AddListener(() => UIManager.Instance.MainMenuButton());
                    break;
                case "NoButton":

                    button.onClick.AddListener(() => UIManager.Instance.ContinuePlay());
                    break;
            }
        }
    }
}
