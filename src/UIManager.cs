using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class UIManager : MonoBehaviour
{
    private bool paused = false;
    public bool Paused { get => paused; set => paused = value; }

    private bool developing = false;
    
    private bool options = false, playerBar = true,
        enemyBar = false, reading = false;
    private bool introSceneSeen = false;

    private bool endingReached = false;

    public bool Options { get => options; }
    public bool PlayerBar { get => playerBar; }
    public bool EnemyBar { get => enemyBar; }
    public bool EndingReached { get => endingReached; set => endingReached = value; }
    public bool Reading { get => reading; }

    public GameObject HUD { get; set; }
    public GameObject PauseMenu { get; set; }
    public GameObject DeveloperMenu { get; set; }
    public GameObject OptionsMenu { get; set; }
    public GameObject QuitCheck { get; set; }
    public GameObject Journal { get; set; }
    public GameObject IntroCutScene { get; set; }

    private Dictionary<ScreenPrefab, GameObject> screenPrefabs;
    private Dictionary<string, Button> buttons;

    private List<HealthBar> healthBars;

    private static UIManager instance;
    public static UIManager Instance { get => instance; }

    private GameObject activeRune;

    private GameObject fadeScreen;
    private bool isCoroutineRunning;

    
    private int transformAmount = 10;
    private int damageYOffset = 5;

    #region Buttons

    private void OnGUI()
    {
    }

    public GameObject ScreenInit(ScreenPrefab screen)
    {
        // The indexer throws for a screen that was never loaded, so the null branch only covers a
        // stored null prefab.
        if (screenPrefabs[screen] != null)
        {
            return Instantiate(screenPrefabs[screen]);
        }
        else
        {
            return null;
        }
    }

    /// <summary>
    /// changes the scene to next scene
    /// uses Scene manager to change
    /// </summary>
    public void StartButton()
    {
        //Play change scene song
        SoundManager.Instance.ChangeBGM(SoundEffect.FireLevelAmbient);

        UnityEngine.SceneManagement.SceneManager.LoadScene("Main");
    }

    /// <summary>
    /// starts Instructions
    /// </summary>
    public void InstructionButton()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("Instructions");
    }

    /// <summary>
    /// unpause the game
    /// </summary>
    public void ResumeButton()
    {
        Destroy(PauseMenu);
        paused = false;
        // Resets the global time scale that PauseGame set to 0.
        Time.timeScale = 1f;
    }

    /// <summary>
    /// turns the developermenu off
    /// </summary>
    public void DevelopeStop()
    {
        Destroy(DeveloperMenu);
        developing = false;
    }

    /// <summary>
    /// turns the options menu off
    /// </summary>
    public void OptionsStop()
    {
        Destroy(OptionsMenu);
        options = false;
    }

    /// <summary>
    /// quits game
    /// </summary>
    public void QuittButton()
    {
        Application.Quit();
    }

    /// <summary>
    /// loads the main menu scene
    /// </summary>
    public void MainMenuButton()
    {
        SceneManager.LoadScene("Menu");
    }

    /// <summary>
    /// turns on the enemyhealth bar
    /// </summary>
    /// <param name="barOn"></param>
    public void EnemyHealth(bool barOn)
    {
        this.enemyBar = barOn;
        GameManager.Instance.EnemyBarUpdate(enemyBar);
    }

    /// <summary>
    /// turns the player health bar
    /// </summary>
    /// <param name="barOn"></param>
    public void PlayerHealth(bool barOn)
    {
        this.playerBar = barOn;
        GameManager.Instance.PlayerBarUpdate(playerBar);
    }

    /// <summary>
    /// spawns a healthbar for an entity
    /// used by hud init under the hood
    /// </summary>
    /// <param name="entity"></param>
    public void CreateHealthBar(Entity entity)
    {
        if (HUD == null)
            HUDInit();

        if (entity != null)
        {
            GameObject healthBarObject = Instantiate(screenPrefabs[ScreenPrefab.HealthBar],
                entity.transform.position, Quaternion.identity);

            HealthBar healthBar = healthBarObject.GetComponent<HealthBar>();
            // The bar is first spawned at the entity's world position and then moved under the HUD
            // canvas; SetAsFirstSibling draws it behind the other HUD elements.
            healthBar.transform.SetParent(HUD.transform);
            healthBar.transform.SetAsFirstSibling();

            entity.AddHealthBar(healthBar);
            // The subscription is only removed when an enemy dies, so a player bar keeps its
            // handler for as long as it exists.
            healthBar.HealthChanged += OnHealthChanged;
        }
    }

    public void ChangeRune(RuneType type)
    {
        // The HUD's rune icons are in RuneType order, as their sprites are.
        ActiveRune rune = HUD.GetComponentsInChildren<ActiveRune>()[(int)type];
        rune.ActiveType = type;
        rune.IsActive = true;
    }

    #endregion

    #region Load and clear
    /// <summary>
    /// loads all screens
    /// </summary>
    public void LoadAll()
    {
        //loads screens here
        Dictionary<string, GameObject> loaded = Resources.LoadAll<GameObject>("Prefabs/Screens").ToDictionary(t => t.name); //this loads all prefabs on Prefabs/Screens path and stores them as KeyValuePairs as in [name of prefab] -> actual prefab

        foreach (KeyValuePair<string, GameObject> screen in loaded)
        {
            screenPrefabs.Add((ScreenPrefab)System.Enum.Parse(typeof(ScreenPrefab), screen.Key, true), screen.Value);
        }
    }

    /// <summary>
    /// clears stuff for scene change
    /// </summary>
    public void ClearAll()
    {
        StopAllCoroutines(); //stop everything
        // Only buttons is cleared; screenPrefabs stays loaded across scenes.
        buttons.Clear(); //clear buttons
    }
    #endregion

    #region Instantiate/destroy prefabs
    public void Developer()
    {
        if (DeveloperMenu == null)
        {
            DeveloperMenu = ScreenInit(ScreenPrefab.DeveloperMenu);
            developing = true;
        }
    }

    /// <summary>
    /// takes the player to options screen
    /// </summary>
    public void MenuOptions()
    {
        if (OptionsMenu == null)
        {
            OptionsMenu = ScreenInit(ScreenPrefab.OptionsMenu);
            options = true;
        }
    }

    /// <summary>
    /// are you sure before you quit
    /// </summary>
    public void SureQuit()
    {
        if (QuitCheck == null)
        {
            QuitCheck = ScreenInit(ScreenPrefab.QuitCheck);
        }
    }

    /// <summary>
    /// destroys current quit check gameobject
    /// </summary>
    public void ContinuePlay()
    {
        Destroy(QuitCheck);
    }

    /// <summary>
    /// This function is called to display the journal
    /// </summary>
    /// <param name="page">The journal page to show</param>
    public void OpenJournal(JournalPage page)
    {
        if (Journal == null)
        {
            Journal = ScreenInit(ScreenPrefab.Journal);

            // Throws if the Journal prefab is missing, because ScreenInit then returns null.
            Journal.GetComponent<Journal>().ChangePage(page);
            
            // Time.timeScale 0 freezes Time.deltaTime movement; screens have to run on UI events
            // or unscaled time.
            Time.timeScale = 0f;
            Paused = true;
            reading = true;
        }
    }

    /// <summary>
    /// call this when you close the journal 
    /// </summary>
    public void CloseJournal()
    {
        SoundManager.Instance.PlayOneShot(new[] { SoundEffect.JournalClose }, hasPriority: true);

        Destroy(Journal);
        Time.timeScale = 1f;
        Paused = false; 
        reading = false;
    }

    /// <summary>
    /// Initialize cutscene for the game
    /// this one hides the player health bar, opens the journal and starts the intro cutscene
    /// you can make additional functions to invoke additional cutscenes etc
    /// </summary>
    public void WaitForIntroCutScene()
    {
        if (GameManager.Instance.Player != null)
        {
            PlayerHealth(false);
            OpenJournal(JournalPage.Opening);
            // Opens after the journal, so both screens are up and the game stays paused until each
            // is closed.
            CutSceneInit(ScreenPrefab.IntroCutScene);
        }
        
    }

    /// <summary>
    /// this spawns a cutscene prefab screen and pauses the game
    /// </summary>
    public void CutSceneInit(ScreenPrefab cutSceneName)
    {
        GameObject screen = ScreenInit(cutSceneName);
        if (screen != null)
        {
            screen.GetComponent<CanvasGroup>().alpha = 1;
            screen.GetComponent<CanvasGroup>().interactable = true;
            Time.timeScale = 0f;
            Paused = true;
        }
    }

    /// <summary>
    /// fades to black and then loads the game over scene
    /// </summary>
    public void GameOverInit()
    {
        StartCoroutine(GameOverFade(0f, 1f, 0.75f));
    }
    #endregion

    #region Healthbar methods
    private void OnHealthChanged(HealthBar sender, float amount)
    {
        // Expects the bar's Owner to have a parent whose tag says Player or Enemy; other tags only
        // show the number.
        string senderTag = sender.Owner.parent.tag;

        GameObject damageText = Instantiate(screenPrefabs[ScreenPrefab.DamageText],
            HUD.transform);

        var damageTextRect = (RectTransform)damageText.transform;
        var barRect = (RectTransform)sender.transform;
        // The text starts above the bar, moved sideways by up to 40 units so stacked hits do not
        // overlap.
        Vector3 position = new Vector3(barRect.position.x + Random.Range(-40f, 40f), 
            barRect.position.y + damageYOffset, barRect.position.z);
        damageTextRect.position = position;

        Vector2 damageTextEndPosition = new Vector2(damageText.transform.position.x, 
            damageText.transform.position.y + transformAmount);

        damageText.GetComponent<Text>().text = amount.ToString();

        // A zero amount shows miss and is still tinted green, because zero counts as not negative.
        if (amount == 0)
        {
            damageText.GetComponent<Text>().text = "miss";
        }

        Color targetColor = Color.green;
        if (amount >= 0)
        {
            targetColor = Color.green;
        }
        else
        {
            targetColor = Color.red;
        }
        targetColor.a = 0.9f;

        StartCoroutine(AnimateDamage(damageText, damageTextEndPosition, 
            targetColor, Constants.HEALTH_TEXT_DURATION));

        switch (senderTag)
        {
            case "Player":
                // The IsDead check keeps later hits on a bar already at zero from starting
                // PlayerDeath again.
                if (sender.CurrentHealth <= 0 && !GameManager.Instance.Player.GetComponent<Player>().IsDead)
                {
                    GameManager.Instance.Player.GetComponent<Player>().PlayerDeath();
                }
                break;
            case "Enemy":
                if (sender.CurrentHealth <= 0)
                {
                    // Unsubscribe before KillEnemy so nothing more from this bar reaches this
                    // handler.
                    sender.HealthChanged -= OnHealthChanged;
                    GameManager.Instance.KillEnemy(sender.Owner.parent.gameObject);
                    Debug.Log("Enemy dead");
                }
                break;
            default:
                break;
        }
    }

    #endregion

    #region Coroutines
    private IEnumerator AnimateDamage(GameObject item, Vector2 target, Color targetColor,
        float duration)
    {
        Vector2 pos = Vector2.zero;
        float moveSpeed = 5f;
        float moveAmount = 0f;

        float endTime = Time.time + duration;
        // Uses scaled Time.time, so while timeScale is 0 the loop never ends and the text stays on
        // screen.
        while (Time.time < endTime)
        {
            // Lerp by speed times deltaTime eases toward the target; for example 5 times 0.016
            // gives 0.08, so about 8 percent of the gap closes each frame. The item can be
            // destroyed before it arrives.
            moveAmount = moveSpeed * Time.deltaTime;
            pos = Vector2.Lerp(item.transform.position, target, moveAmount);
            item.GetComponent<Text>().color =
                Color.Lerp(item.GetComponent<Text>().color, targetColor, moveAmount);
            item.transform.position = pos;
            yield return new WaitForEndOfFrame();
        }

        Destroy(item);
    }

    #endregion

    #region Other methods

    private void PauseGame()
    {
        if (PauseMenu == null)
        {
            PauseMenu = ScreenInit(ScreenPrefab.PauseMenu);

            PauseMenu.GetComponent<CanvasGroup>().alpha = 1;
            PauseMenu.GetComponent<CanvasGroup>().interactable = true;
            Time.timeScale = 0f;
            Paused = true;
        }
    }

    private void HUDInit()
    {
        HUD = ScreenInit(ScreenPrefab.HUD);

        foreach (Button button in HUD.GetComponentsInChildren<Button>())
        {
            buttons.Add(button.name, button);
            if (button.name == "UpArrow" || button.name == "DownArrow")
                button.onClick.AddListener(() => OnArrowClick(button.name));
        }
    }

    /// <summary>
    /// rune cycling button listener method
    /// </summary>
    /// <param name="sender"></param>
    private void OnArrowClick(string sender)
    {
        int direction = -1;
        if (sender == "UpArrow")
        {
            // Up arrow shifts the rune by +1, anything else by -1.
            direction = 1;
        }
        GameManager.Instance.Player.GetComponent<PlayerController>().ShiftEquippedRune(direction);
    }

    /// <summary>
    /// smart functions that executes a fade on source
    /// </summary>
    /// <param name="startAlpha"></param>
    /// <param name="endAlpha"></param>
    /// <param name="duration"></param>
    /// <returns></returns>
    public IEnumerator Fade(float startAlpha, float endAlpha, float duration)
    {
        isCoroutineRunning = true;

        float startTime = Time.time;
        float endTime = Time.time + duration;
        float elapsedTime = 0;

        if (fadeScreen == null)
        {
            fadeScreen = ScreenInit(ScreenPrefab.FadeScreen);
        }

        CanvasGroup canvas = fadeScreen.GetComponent<CanvasGroup>();
        canvas.alpha = startAlpha;

        while (Time.time < endTime)
        {
            // Negative, as the signs below expect.
            elapsedTime = -(Time.time - startTime);

            float percentage = 1f / (duration / elapsedTime);

            if (startAlpha > endAlpha)
            {
                canvas.alpha = startAlpha + percentage;
            }
            else
            {
                canvas.alpha = startAlpha - percentage;
            }
            yield return new WaitForEndOfFrame();
        }

        canvas.alpha = endAlpha;

        // The fade screen is only destroyed after fading out to 0; a fade to a value above 0
        // leaves it in place for reuse.
        if (endAlpha == 0)
        {
            Destroy(fadeScreen);
        }

        isCoroutineRunning = false;
    }

    /// <summary>
    /// this fades game over on scene
    /// and loads the game over scene once the fade is done
    /// </summary>
    /// <param name="startAlpha"></param>
    /// <param name="endAlpha"></param>
    /// <param name="duration"></param>
    /// <returns></returns>
    private IEnumerator GameOverFade(float startAlpha, float endAlpha, float duration)
    {
        isCoroutineRunning = true;

        float startTime = Time.time;
        float endTime = Time.time + duration;
        float elapsedTime = 0;

        if (fadeScreen == null)
        {
            fadeScreen = ScreenInit(ScreenPrefab.FadeScreen);
        }

        CanvasGroup canvas = fadeScreen.GetComponent<CanvasGroup>();
        canvas.alpha = startAlpha;

        // Uses scaled time, so the fade and the scene load stall while the game is paused.
        while (Time.time < endTime)
        {
            // Negative, as the signs below expect.
            elapsedTime = -(Time.time - startTime);

            float percentage = 1f / (duration / elapsedTime);

            if (startAlpha > endAlpha)
            {
                canvas.alpha = startAlpha + percentage;
            }
            else
            {
                canvas.alpha = startAlpha - percentage;
            }
            yield return new WaitForEndOfFrame();
        }

        canvas.alpha = endAlpha;

        isCoroutineRunning = false;

        // Loads the next scene only after the alpha is set to its end value.
        UnityEngine.SceneManagement.SceneManager.LoadScene("GameOver");
    }

    #endregion

    #region Awake Update
    private void Awake()
    {
        //Managers are singletons, so we have to make sure that only one instance of this class exists
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else if (instance != this)
        {
            Destroy(gameObject);
            return;
        }

        screenPrefabs = new Dictionary<ScreenPrefab, GameObject>();
        healthBars = new List<HealthBar>();
        buttons = new Dictionary<string, Button>();
    }

    private void Update()
    {
        if (SceneManager.GetActiveScene().name == "Main")
        { 
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // Escape closes the journal when reading, resumes when paused by another screen,
                // and pauses otherwise.
                if (paused && !reading)
                {
                    if (developing)
                        DevelopeStop();

                    if (options)
                        OptionsStop();

                    ResumeButton();
                }
                else if(reading)
                {
                    CloseJournal();
                }
                else
                {
                    PauseGame();
                }
            }

            if (Input.GetKeyDown(KeyCode.J) && !reading)
            {
                OpenJournal(JournalPage.Opening);
                reading = true;
            }
        }
    }
    #endregion
}
