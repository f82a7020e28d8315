using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the journal screen: swaps the page sprite, sets which tab buttons are clickable for the
/// shown page, plays open and flip sounds, and closes on the J key or the close buttons.
/// </summary>
public class Journal : MonoBehaviour
{
    // reference to UI image component
    Image currentPage;

    /// <summary>
    /// Read-only view of the last page set by ChangePage; it holds the enum default until the first
    /// page change.
    /// </summary>
    public JournalPage CurrentPage { get { return currentPageName; } }
    JournalPage currentPageName;

    // Reference to the audio source for the sound effect
    AudioSource audioSource;

    // Volume variable that can be changed to alter the volume of the SFX
    float volume = 1;

    // Flag so the page flip sound effect doesn't play on the first page change when the journal opens
    bool hasJournalBeenOpened;

    /// <summary>
    /// Starts false so a J press still held from opening the journal does not close it in the same
    /// press; it becomes true only once no key is down.
    /// </summary>
    bool canJournalBeClosed;

    /// <summary>
    /// The scene object named "Pages" must exist with an Image, or every page change fails when it
    /// assigns the sprite.
    /// </summary>
    private void Awake()
    {
        // Assigning the image component so that the sprite can be assigned as part of the pages
        currentPage = GameObject.Find("Pages").GetComponent<Image>();

        // Getting the audio source component
        audioSource = GetComponent<AudioSource>();

        // Playing the sound effect
        SoundManager.Instance.PlayOneShot(new SoundEffect[] { SoundEffect.JournalOpen }, volume, audioSource);

        // Getting the button component - each button is represented on each page, condensed to into One side since the other side is inactive depending on the page number
        // This gets each button in the journal
        foreach (Button button in GetComponentsInChildren<Button>())
        {
            // For each of these buttons, the listener is assigned based on the button name
            switch (button.name)
            {
                // Each page has a Right and a Left tab sharing one target, so both names map to
                // the same ChangePage call; a button whose name is not listed gets no listener.
                case "OpeningRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Opening));
                    break;
                case "DestructionRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Destruction));
                    break;
                case "ProtectionRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Protection));
                    break;
                case "IceRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Ice));
                    break;
                case "DrainRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Drain));
                    break;
                case "FireRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Fire));
                    break;
                case "WolfRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Wolf));
                    break;
                case "DraugrRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Draugr));
                    break;
                case "GiantRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Giant));
                    break;
                case "ControlRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Control));
                    break;
                case "ClosingRight":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Closing));
                    break;
                case "OpeningLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Opening));
                    break;
                case "DestructionLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Destruction));
                    break;
                case "ProtectionLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Protection));
                    break;
                case "IceLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Ice));
                    break;
                case "DrainLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Drain));
                    break;
                case "FireLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Fire));
                    break;
                case "WolfLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Wolf));
                    break;
                case "DraugrLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Draugr));
                    break;
                case "GiantLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Giant));
                    break;
                case "ControlLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Control));
                    break;
                case "ClosingLeft":
                    button.onClick.AddListener(() => ChangePage(JournalPage.Closing));
                    break;
                // OutButton and CloseButton do the same thing, so either can be placed in the
                // layout.
                case "OutButton":
                    button.onClick.AddListener(() => UIManager.Instance.CloseJournal());
                    break;
                case "CloseButton":
                    button.onClick.AddListener(() => UIManager.Instance.CloseJournal());
                    break;
            }
        }
    }

    /// <summary>
    /// Public Update is still called by Unity each frame like a private one.
    /// </summary>
    public void Update()
    {
        // Input.anyKey is true while any key or mouse button is held, so closing is armed only
        // after everything has been released once.
        if (!Input.anyKey && !canJournalBeClosed)
        {
            canJournalBeClosed = true;
        }

        // Closes the journal if the key "j" is pressed after all keys have been released
        if ((Input.GetKeyDown(KeyCode.J)) && canJournalBeClosed)
        {
            // Disarming before closing means a second J needs another full release, in case the
            // object lives on after CloseJournal.
            canJournalBeClosed = false;
            UIManager.Instance.CloseJournal();
        }
    }

    /// <summary>
    /// The first call is taken as the opening page and plays no flip sound, since the open sound
    /// already played in Awake; every later call plays a flip, even when the chosen page is already
    /// shown.
    /// </summary>
    public void ChangePage(JournalPage newPage)
    {
        switch(newPage)
        {
            case JournalPage.Opening:
                OpeningPage();
                break;
            case JournalPage.Destruction:
                DestructionPage();
                break;
            case JournalPage.Protection:
                ProtectionPage();
                break;
            case JournalPage.Ice:
                IcePage();
                break;
            case JournalPage.Drain:
                DrainPage();
                break;
            case JournalPage.Fire:
                FirePage();
                break;
            case JournalPage.Wolf:
                WolfPage();
                break;
            case JournalPage.Draugr:
                DraugrPage();
                break;
            case JournalPage.Giant:
                GiantPage();
                break;
            case JournalPage.Control:
                ControlPage();
                break;
            case JournalPage.Closing:
                ClosingPage();
                break;
        }

        // Plays the page flipping sound effect as part of a one shot if the journal is open
        if (hasJournalBeenOpened)
        {
            // Uses a fixed volume of 1 rather than the volume field, so changing volume does not
            // affect the flip sound.
            SoundManager.Instance.PlayOneShot(new SoundEffect[] {SoundEffect.JournalFlip}, 1, audioSource);
        }
        else
        {
            hasJournalBeenOpened = true;
        }
    }

    #region Pages

    /// <summary>
    /// The ButtonSwap patterns follow one rule: tabs for pages before the current one are enabled
    /// on the left, the current page and later ones on the right. The closing tab is enabled only
    /// after the ending has been reached.
    /// </summary>
    private void OpeningPage()
    {
        currentPageName = JournalPage.Opening;
        // Resources.Load returns null for a path not under a Resources folder, which would leave
        // the page blank rather than throw.
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalOpening");

        if (UIManager.Instance.EndingReached == false) 
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, false, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, false, false, false, false, false);
        }
    }

    private void DestructionPage()
    {
        currentPageName = JournalPage.Destruction;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalDestructionRune");

        // The left Opening tab stays enabled so the player can go back.
        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, true, true, true, true, true, true, true, true, true, false, true, false, false, false, false, false, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, false, false, false, false);
        }
    }

    private void ProtectionPage()
    {
        currentPageName = JournalPage.Protection;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalProtectionRune");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, true, true, true, true, true, true, true, true, false, true, true, false, false, false, false, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, false, false, false);
        }
    }

    private void IcePage()
    {
        currentPageName = JournalPage.Ice;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalIceRune");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, true, true, true, true, true, true, true, false, true, true, true, false, false, false, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, false, false);
        }
    }

    private void DrainPage()
    {
        currentPageName = JournalPage.Drain;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalDrainRune");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, true, true, true, true, true, true, false, true, true, true, true, false, false, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false, false);
        }
    }

    private void FirePage()
    {
        currentPageName = JournalPage.Fire;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalFireRune");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, true, true, true, true, true, false, true, true, true, true, true, false, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false, false);
        }
    }

    private void WolfPage()
    {
        currentPageName = JournalPage.Wolf;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalWolf");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, true, true, true, true, false, true, true, true, true, true, true, false, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false, false);
        }
    }

    private void DraugrPage()
    {
        currentPageName = JournalPage.Draugr;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalDraugr");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, false, true, true, true, false, true, true, true, true, true, true, true, false, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false, false);
        }
    }

    private void GiantPage()
    {
        currentPageName = JournalPage.Giant;
        // The sprite name differs from the page name; the path must match the asset as it stands.
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalFireGiants");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, false, false, true, true, false, true, true, true, true, true, true, true, true, false, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false, false);
        }
    }

    private void ControlPage()
    {
        currentPageName = JournalPage.Control;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalInstructions");

        if (UIManager.Instance.EndingReached == false)
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, false, false, false, true, false, true, true, true, true, true, true, true, true, true, false, false);
        }
        else
        {
            //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR   OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
            ButtonSwap(false, false, false, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false, false);
        }
    }

    /// <summary>
    /// Opening the closing page starts the outro cut scene and sets EndingReached, which unlocks
    /// the ClosingRight tab on every other page from then on.
    /// </summary>
    private void ClosingPage()
    {
        UIManager.Instance.CutSceneInit(ScreenPrefab.OutroCutScene);
        currentPageName = JournalPage.Closing;
        currentPage.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalClosing");
        UIManager.Instance.EndingReached = true;

        //                          OR     DR     PR     IR     DrR    FR     WR     DrR    GR     CR     CloR  OL     DL     PL     IL     DL     FL     WL     DL     GL     CL     CloL
        ButtonSwap(false, false, false, false, false, false, false, false, false, false, true, true, true, true, true, true, true, true, true, true, true, false);
    }

    #endregion

    #region Buttons

    /// <summary>
    /// Argument order is the eleven Right tabs, then the eleven Left tabs, in page order, matching
    /// the column headers above each call; swapping two arguments silently moves a tab's state.
    /// </summary>
    private void ButtonSwap(bool isOpenRight, bool isDestRight, bool isProtRight, bool isIceRight, bool isDrainRight, bool isFireRight, bool isWolfRight, bool isDraugrRight,
                                          bool isGiantRight, bool isControlRight, bool isClosingRight, bool isOpenLeft, bool isDestLeft, bool isProtLeft, bool isIceLeft, bool isDrainLeft,
                                          bool isFireLeft, bool isWolfLeft, bool isDraugrLeft, bool isGiantLeft, bool isControlLeft, bool isClosingLeft)
    {
        // GameObject.Find only sees active objects, so every named tab must be active when a page
        // changes or GetComponent is called on null.
        GameObject.Find("OpeningRight").GetComponent<Button>().interactable = isOpenRight;
        GameObject.Find("DestructionRight").GetComponent<Button>().interactable = isDestRight;
        GameObject.Find("ProtectionRight").GetComponent<Button>().interactable = isProtRight;
        GameObject.Find("IceRight").GetComponent<Button>().interactable = isIceRight;
        GameObject.Find("DrainRight").GetComponent<Button>().interactable = isDrainRight;
        GameObject.Find("FireRight").GetComponent<Button>().interactable = isFireRight;
        GameObject.Find("WolfRight").GetComponent<Button>().interactable = isWolfRight;
        GameObject.Find("DraugrRight").GetComponent<Button>().interactable = isDraugrRight;
        GameObject.Find("GiantRight").GetComponent<Button>().interactable = isGiantRight;
        GameObject.Find("ControlRight").GetComponent<Button>().interactable = isControlRight;
        GameObject.Find("ClosingRight").GetComponent<Button>().interactable = isClosingRight;
        GameObject.Find("OpeningLeft").GetComponent<Button>().interactable = isOpenLeft;
        GameObject.Find("DestructionLeft").GetComponent<Button>().interactable = isDestLeft;
        GameObject.Find("ProtectionLeft").GetComponent<Button>().interactable = isProtLeft;
        GameObject.Find("IceLeft").GetComponent<Button>().interactable = isIceLeft;
        GameObject.Find("DrainLeft").GetComponent<Button>().interactable = isDrainLeft;
        GameObject.Find("FireLeft").GetComponent<Button>().interactable = isFireLeft;
        GameObject.Find("WolfLeft").GetComponent<Button>().interactable = isWolfLeft;
        GameObject.Find("DraugrLeft").GetComponent<Button>().interactable = isDraugrLeft;
        GameObject.Find("GiantLeft").GetComponent<Button>().interactable = isGiantLeft;
        GameObject.Find("ControlLeft").GetComponent<Button>().interactable = isControlLeft;
        GameObject.Find("ClosingLeft").GetComponent<Button>().interactable = isClosingLeft;
    }

    #endregion
}
