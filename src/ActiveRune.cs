using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ActiveRune : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler {
    /*
        This script handles all of the logic of the active rune.
        The active rune can be changed with different images
        When hovering over the active rune, the player should see
        a box pop up that has information about the current rune
        being cast. The script also handles the fading in and fading
        out of the said box.
    */

    private Sprite[] runeImages;

    private Dictionary<RuneType, string> descriptions;
    private bool IsCoroutineRunning;
    private GameObject hoverBox;
    private RuneType activeType;
    private Image runeImage;
    public float val;

    public RuneType ActiveType {
        set {
            activeType = value;
            UpdateImage(value);
        }
        get {
            return activeType;
        }
    }

    public bool IsActive { get; set; }

    private PlayerController playerController;

    /// <summary>
    /// Sprites are indexed by the RuneType integer value, so their load order must match the enum.
    /// </summary>
    void Awake() {
        runeImages = Resources.LoadAll<Sprite>(@"Art\UI\Runes");
        // Every RuneType shown in the hover box needs an entry here, or the lookup throws
        // KeyNotFoundException.
        descriptions = new Dictionary<RuneType, string>() {
                {RuneType.Algiz, "Creates a shield that last for a time and protects the player from most attacks." },
                {RuneType.Hagalaz, "Creates a fissure in the ground in the direction the player clicks that deals massive damage and destroys obstacles." },
                {RuneType.Isaz, "Creates an ice blast that affects all tiles directly around the player. Freezes some enemies and obstacles." },
                {RuneType.Naudiz, "Attacks an enemy in the tile in the direction of the right click and deals damage to that enemy, healing the player the same amount." },
                { RuneType.Sowilo, "Creates a 90 degree arc of fire in front of the player 1 tile in radius, dealing moderate damage to all enemies in its area of effect." }
            };
        runeImage = GetComponent<Image>();

        // Filled radial mode lets Update show the cooldown as fillAmount.
        runeImage.type = Image.Type.Filled;

        runeImage.fillMethod = Image.FillMethod.Radial360;

        
    }

    private void Start() {
        playerController = GameManager.Instance.Player.GetComponent<PlayerController>();
    }

    /// <summary>
    /// Shows the information box of the active rune when the player hovers over it
    /// </summary>
    public void OnPointerEnter(PointerEventData eventData) {
        if (IsActive == true) {
            if (hoverBox == null) {
                // The box is created once and reused; it is parented two levels up so it is not
                // clipped to the icon.
                hoverBox = UIManager.Instance.ScreenInit(ScreenPrefab.HoverBox);
                hoverBox.transform.SetParent(transform.parent.parent, false);
            }

            // Every text other than "Name" receives the description.
            foreach (Text textfields in hoverBox.GetComponentsInChildren<Text>()) {
                if (textfields.name == "Name") {
                    textfields.text = ActiveType.ToString();
                }
                else {
                    textfields.text = descriptions[ActiveType];
                }
            }
            // Like an exit, an entry stops a fade still running, so its fade-in always starts.
            StopAllCoroutines();
            IsCoroutineRunning = false;
            if (IsCoroutineRunning == false) {
                StartCoroutine(Fade(hoverBox.GetComponent<CanvasGroup>(), 0, 1, .5f));
            }
        }
    }

    /// <summary>
    /// Fades out the information box when the player leaves the active rune
    /// </summary>
    public void OnPointerExit(PointerEventData eventData) {
        if (hoverBox != null) {
            StopAllCoroutines();
            StartCoroutine(Fade(hoverBox.GetComponent<CanvasGroup>(), 1, 0, .2f));
        }
    }

    /// <summary>
    /// Updates the image when the player changes the active rune
    /// </summary>
    public void UpdateImage(RuneType type) {
        // Types without a sprite keep the previous image.
        if ((int)type < runeImages.Length) {
            GetComponent<Image>().sprite = runeImages[(int)type];
            transform.parent.GetComponent<Image>().sprite = runeImages[(int)type];
        }
        if (hoverBox != null) {
            foreach (Text textfields in hoverBox.GetComponentsInChildren<Text>()) {
                if (textfields.name == "Name") {
                    textfields.text = type.ToString();
                }
                else {
                    textfields.text = descriptions[type];
                }
            }
        }
    }

    /// <summary>
    /// Coroutine for fading in and fading out the box
    /// </summary>
    private IEnumerator Fade(CanvasGroup canvas, float startAlpha, float endAlpha, float duration) {
        IsCoroutineRunning = true;

        float startTime = Time.time;
        float endTime = Time.time + duration;
        float elapsedTime = 0;
        canvas.alpha = startAlpha;

        // Runs until duration has passed in game time and then forces endAlpha.
        while (Time.time < endTime) {
            // Negative, as the signs below expect.
            elapsedTime = -(Time.time - startTime);
            float percentage = 1f / (duration / elapsedTime);

            if (startAlpha > endAlpha) {
                canvas.alpha = startAlpha + percentage;
            }
            else {
                canvas.alpha = startAlpha - percentage;
            }
            yield return new WaitForEndOfFrame();
        }

        canvas.alpha = endAlpha;
        IsCoroutineRunning = false;
    }

    private void OnDestroy() {
        StopAllCoroutines();
    }

    private void Update() {
        // The cooldown source is chosen by this object's name; unknown names show an empty fill.
        switch (transform.name) {
            case "Fire":
                val = playerController.FireRuneCooldown;
                break;
            case "Protection":
                val = playerController.ProtectionRuneCooldown;
                break;
            case "Destruction":
                val = playerController.DestructionRuneCooldown;
                break;
            case "Leech":
                val = playerController.LeechRuneCooldown;
                break;
            case "Ice":
                val = playerController.IceRuneCooldown;
                break;

            default:
                val = 0;
                break;
        }
        runeImage.fillAmount = val;
    }
}
