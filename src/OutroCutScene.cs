using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class OutroCutScene : MonoBehaviour
{ 
    private Journal journal;
    private AudioSource audioSource;
    // Use this for initialization
    void Awake()
    {
       var journalGO = UIManager.Instance.Journal;

        if (journalGO != null)
        {
            journal = journalGO.GetComponent<Journal>();
        }


        audioSource = GetComponent<AudioSource>();
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.NarrationOutro }, 1f, audioSource);
    }

    private void OnDestroy()
    {
        // Every way of ending the outro starts the game-over flow.
        UIManager.Instance.GameOverInit(); // for Scene Persistent UIManager
        
    }

    private void Update()
    {
        // Takes the player out of the journal when the key is pressed.
        if (Input.GetKeyDown(KeyCode.Escape) || journal == null)
        {
            UIManager.Instance.CloseJournal();
            Destroy(gameObject);
        }

        // Narration stops as soon as the reader leaves the Closing page.
        if (journal != null && journal.CurrentPage != JournalPage.Closing)
        {
            audioSource.Stop();
        }
    }
}
