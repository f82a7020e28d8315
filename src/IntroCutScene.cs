/*
 * Drives the intro narration page. On wake it finds the journal and starts the intro narration.
 * Each frame it destroys itself once the UI is no longer reading, and stops the audio once the
 * journal leaves the opening page. When destroyed, through that check or the continue button, it
 * stops the narration and, if a player exists, turns the health HUD on. FadeInText reveals text a
 * chunk at a time, pausing at configured character stops, and keeps its progress in the class
 * fields.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.PostProcessing;

public class IntroCutScene : MonoBehaviour
{
    [SerializeField] private Text introTextPage;

    /// <summary>
    /// times and stops are parallel arrays: when the count of revealed characters reaches stops[k],
    /// the fade pauses for times[k] real seconds, then moves on to k+1.
    /// </summary>
    [SerializeField] private float[] times;
    [SerializeField] private int[] stops;
    [SerializeField] private Button continueButton;

    [SerializeField] private float fadeSpeedMultiplier = 0.25f;
    /// <summary>
    /// The number of characters revealed per step; FadeInText drops it to 1 for good once a step
    /// would run past the end of the text, for example 3 with 2 characters left.
    /// </summary>
    [SerializeField] private int fadeInTextAmount = 1;

    private bool maybeSkip;

    private int pageNum;
    private int colorInt;
    private int textCounter;
    private int stopsCounter;

    /// <summary>
    /// Alpha progress of the chunk being faded, restarting at 0.1 for each chunk; at a multiplier
    /// of 0.25 per second a chunk takes 3.6 real seconds.
    /// </summary>
    private float colorFloat = 0.1f;

    private string shownText;
    private string textToFadeIn;
    private string textToShow;

    private Journal journal;
    private AudioSource audioSource;
    private Text introTempText;

    private void Awake()
    {
        // journal stays null if the UIManager has no journal.
        var journalGO = UIManager.Instance.Journal;

        if (journalGO != null)
        {
            journal = journalGO.GetComponent<Journal>();
        }

        audioSource = GetComponent<AudioSource>();
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.NarrationIntro }, 1f, audioSource);
    }

    private void Update()
    {
        
        if (!UIManager.Instance.Reading)
        {
            Destroy(gameObject);
        }

        // Narration stops once the reader leaves the Start page, or with no journal, and it is not
        // restarted on returning.
        if (journal == null || journal.CurrentPage != JournalPage.Opening)
        {
            audioSource.Stop();
        }


    }

    private void OnDestroy()
    {
        audioSource.Stop();

        // For all other scenes other than the MainMenu_CutScene.
        if (GameManager.Instance.Player != null)
        {
            UIManager.Instance.PlayerHealth(true); // Turn on HUD for opening levels only no other use
        }
    }

    private IEnumerator FadeInText(float[] times, Text textUsed, string textToShow)
    {
        while (textCounter < textToShow.Length)
        {
            if (textCounter + fadeInTextAmount > textToShow.Length)
            {
                fadeInTextAmount = 1;
            }

            if (colorFloat < 1)
            {
                colorFloat += fadeSpeedMultiplier * Time.unscaledDeltaTime;
                // Maps progress to an alpha byte, so 0.5 gives 127.
                colorInt = (int)(Mathf.Lerp(0, 1, colorFloat) * 255);
                textToFadeIn = textToShow.Substring(textCounter, fadeInTextAmount);
                if (textCounter > textUsed.text.Length) // Moving the text to the next page once the other is filled.
                {
                    pageNum = 1;
                }

                textUsed.text = shownText + "<color=\"#000000" + string.Format("{0:X}", colorInt) + "\">" + textToFadeIn + "</color>";
            }
            else
            {
                // When alpha reaches 1, the chunk is added to shownText, the counter moves past
                // it, and the next chunk starts faint.
                colorFloat = 0.1f;
                shownText += textToFadeIn;
                textCounter += fadeInTextAmount;
            }

            // stops must ascend and its last entry must exceed the text length, or stopsCounter
            // runs past the end of the array once every stop has been hit.
            if (textCounter >= stops[stopsCounter])
            {
                // The wait is in real seconds, so pauses still work while Time.timeScale is zero.
                yield return StartCoroutine(WaitForRealSeconds(times[stopsCounter]));
                stopsCounter++;
            }
            yield return null;
        }

        // Only the character counter is reset; shownText and stopsCounter keep their values.
        textCounter = 0;
    }

    private static IEnumerator WaitForRealSeconds(float time)
    {
        float start = Time.realtimeSinceStartup;
        while (Time.realtimeSinceStartup < start + time)
        {
            yield return null;
        }
    }

    public void ContinueButton()
    {
        UIManager.Instance.CloseJournal();
        audioSource.Stop();
        // Normal time is restored and the game unpaused before destruction, so gameplay resumes
        // when the journal closes.
        Time.timeScale = 1f;
        UIManager.Instance.Paused = false;
        Destroy(gameObject);
    }
}
