/*
 * Makes this button open the journal at its opening page when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class JournalButton : MonoBehaviour {

	void Awake () {
        GetComponent<Button>().onClick.AddListener(() => 
        {
            UIManager.Instance.OpenJournal(JournalPage.Opening);
        });
    }
}
