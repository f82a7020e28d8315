// Stand-in for the editor's screen prefabs (Prefabs\Screens): menus, HUD, journal, bars, cut scenes, as the inspector built them.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace UnityPlayer
{
    public static class ScreenPrefabs
    {
        public static void Register()
        {
            Engine.AssetMode = true;
            foreach (ScreenPrefab s in Enum.GetValues(typeof(ScreenPrefab)))
                Resources.Register(@"Prefabs\Screens\" + s, Build(s));
            Engine.AssetMode = false;
        }

        static GameObject Build(ScreenPrefab s)
        {
            switch (s)
            {
                case ScreenPrefab.MainMenu:
                {
                    var root = Root("MainMenu", typeof(MainMenu));
                    Label("Title", root, "Main Menu");
                    Btn("Start", root, "Start"); Btn("Instruction", root, "Instructions"); Btn("Quit", root, "Quit");
                    return root;
                }
                case ScreenPrefab.InstructionMenu:
                {
                    var root = Root("InstructionMenu", typeof(InstructionMenu));
                    Label("Instructions", root, "WASD to move, Space or left click to attack, 1-5 or right click to cast runes, scroll to pick a rune, J for the journal, Escape to pause.");
                    Btn("Start", root, "Start"); Btn("Back", root, "Back");
                    return root;
                }
                case ScreenPrefab.PauseMenu:
                {
                    var root = Root("PauseMenu", typeof(PauseMenu));
                    Label("Title", root, "Paused");
                    Btn("Resume", root, "Resume"); Btn("Developer", root, "Developer"); Btn("Options", root, "Options"); Btn("Quit", root, "Quit");
                    return root;
                }
                case ScreenPrefab.QuitCheck:
                {
                    var root = Root("QuitCheck", typeof(QuitChecker));
                    Label("Question", root, "Quit to the main menu?");
                    Btn("YesButton", root, "Yes"); Btn("NoButton", root, "No");
                    return root;
                }
                case ScreenPrefab.OptionsMenu:
                {
                    var root = Root("OptionsMenu", typeof(OptionsMenu));
                    Label("Title", root, "Options");
                    Tgl("Mute", root, false, "Mute");
                    Sld("Music", root, 0, 1, 1, "Music");
                    Sld("SFX", root, 0, 1, 1, "SFX");
                    Btn("Back", root, "Back");
                    return root;
                }
                case ScreenPrefab.DeveloperMenu:
                {
                    var root = Root("DeveloperMenu", typeof(DeveloperMenu));
                    Label("Title", root, "Developer");
                    Tgl("PlayerHelth", root, true, "Player health bar");
                    Tgl("EnemyHealth", root, false, "Enemy health bars");
                    Tgl("AllRunes", root, false, "All runes");
                    Btn("Back", root, "Back");
                    return root;
                }
                case ScreenPrefab.GameOver:
                {
                    var root = Root("GameOver", typeof(GameOver));
                    Label("Title", root, "Game Over");
                    Btn("TryAgain", root, "Try again"); Btn("Quit", root, "Quit");
                    return root;
                }
                case ScreenPrefab.Journal: return Journal();
                case ScreenPrefab.HUD: return Hud();
                case ScreenPrefab.HealthBar:
                {
                    var root = UI("HealthBar", null, typeof(CanvasGroup), typeof(Slider));
                    var slider = root.GetComponent<Slider>();
                    slider.maxValue = 100; slider.value = 100;     // Entity sets MaxHealth, which clamps the value down
                    slider.interactable = false;
                    Img("Background", root, "HealthBarBack", new Color(0.1f, 0.1f, 0.1f, 0.8f));
                    var fill = Img("Fill", UI("Fill Area", root), "HealthBarFill", new Color(0.8f, 0.1f, 0.1f, 1f));
                    root.AddComponent<HealthBar>().healthFill = fill.gameObject;
                    return root;
                }
                case ScreenPrefab.DamageText:
                {
                    var root = UI("DamageText", null, typeof(Text));
                    root.GetComponent<Text>().color = Color.red;
                    return root;
                }
                case ScreenPrefab.HoverBox:
                {
                    var root = UI("HoverBox", null, typeof(CanvasGroup), typeof(Image));
                    root.GetComponent<CanvasGroup>().alpha = 0;
                    root.GetComponent<Image>().sprite = ArtAssets.UI("HoverBox");
                    Label("Name", root, "");
                    Label("Description", root, "");
                    return root;
                }
                case ScreenPrefab.FadeScreen:
                {
                    var root = UI("FadeScreen", null, typeof(CanvasGroup), typeof(Image));
                    root.GetComponent<CanvasGroup>().alpha = 0;
                    root.GetComponent<CanvasGroup>().interactable = false;
                    var img = root.GetComponent<Image>();
                    img.sprite = ArtAssets.UI("Black"); img.color = Color.black;
                    return root;
                }
                case ScreenPrefab.IntroCutScene:
                {
                    var root = Root("IntroCutScene", typeof(AudioSource));
                    root.GetComponent<CanvasGroup>().alpha = 0;
                    var text = Label("IntroText", root, "(intro narration) Find the five runes; read about each in your journal.");
                    var button = Btn("Continue", root, "Continue");
                    var intro = root.AddComponent<IntroCutScene>();
                    Kit.Set(intro, "introTextPage", text);
                    Kit.Set(intro, "times", new[] { 2f, 2f, 2f });
                    Kit.Set(intro, "stops", new[] { 40, 90, int.MaxValue });
                    Kit.Set(intro, "continueButton", button);
                    Kit.Set(intro, "fadeSpeedMultiplier", 0.25f);
                    Kit.Set(intro, "fadeInTextAmount", 1);
                    button.onClick.AddPersistentListener(intro, "ContinueButton");   // the inspector's listener
                    return root;
                }
                case ScreenPrefab.OutroCutScene:
                {
                    var root = Root("OutroCutScene", typeof(AudioSource), typeof(OutroCutScene));
                    root.GetComponent<CanvasGroup>().alpha = 0;
                    Label("OutroText", root, "(outro narration) Press Escape to go on.");
                    return root;
                }
                default: throw new ArgumentOutOfRangeException(nameof(s), s, "no screen prefab");
            }
        }

        // The journal: Pages (the page image) holding the 22 tabs, and the two close buttons.
        static GameObject Journal()
        {
            var root = Root("Journal", typeof(AudioSource));
            var pages = Img("Pages", root, null, Color.white);
            pages.sprite = Resources.Load<Sprite>("Art/UI/Journal/JournalOpening");
            foreach (var side in new[] { "Right", "Left" })
                foreach (var page in new[] { "Opening", "Destruction", "Protection", "Ice", "Drain", "Fire", "Wolf", "Draugr", "Giant", "Control", "Closing" })
                    Btn(page + side, pages.gameObject, page);
            Btn("OutButton", root, "X");
            Btn("CloseButton", root, "Close");
            root.AddComponent<Journal>();
            return root;
        }

        // The HUD: the rune frame (its image shows the equipped rune) with an icon per rune that shows its cooldown
        // (ActiveRune reads it by the icon's name; the icons are in RuneType order, as UIManager.ChangeRune picks them),
        // the arrows that shift the equipped rune, and a journal button.
        static GameObject Hud()
        {
            var root = UI("HUD", null, typeof(CanvasGroup));
            var frame = Img("ActiveRune", root, "Panel", Color.white).gameObject;
            var icons = new[] { "Destruction", "Ice", "Protection", "Fire", "Leech" };
            foreach (RuneType r in Enum.GetValues(typeof(RuneType)))
                Img(icons[(int)r], frame, $@"Runes\Rune{(int)r}_{r}", Color.white).gameObject.AddComponent<ActiveRune>();
            Btn("UpArrow", root, "^");
            Btn("DownArrow", root, "v");
            Btn("JournalButton", root, "Journal").gameObject.AddComponent<JournalButton>();
            return root;
        }

        // ---- building blocks ----

        // A UI object (RectTransform) under a parent, with components.
        static GameObject UI(string name, GameObject parent, params Type[] components)
        {
            var types = new Type[components.Length + 1];
            types[0] = typeof(RectTransform);
            components.CopyTo(types, 1);
            var go = new GameObject(name, types);
            if (parent != null) go.transform.SetParent(parent.transform, false);
            return go;
        }

        // A screen root: a full-screen panel with a CanvasGroup, then its scripts.
        static GameObject Root(string name, params Type[] components)
        {
            var root = UI(name, null, typeof(CanvasGroup), typeof(Image));
            root.GetComponent<Image>().sprite = ArtAssets.UI("Panel");
            foreach (var t in components) root.AddComponent(t);
            return root;
        }

        static Image Img(string name, GameObject parent, string sprite, Color color)
        {
            var img = UI(name, parent, typeof(Image)).GetComponent<Image>();
            if (sprite != null) img.sprite = ArtAssets.UI(sprite);
            img.color = color;
            return img;
        }

        static Text Label(string name, GameObject parent, string text)
        {
            var t = UI(name, parent, typeof(Text)).GetComponent<Text>();
            t.text = text;
            t.color = Color.black;
            return t;
        }

        static Button Btn(string name, GameObject parent, string label)
        {
            var go = UI(name, parent, typeof(Image), typeof(Button), typeof(ButtonHover), typeof(BoxCollider2D));
            go.GetComponent<Image>().sprite = ArtAssets.UI(name.EndsWith("Arrow") ? "Arrow" : "Button");
            Label("Text", go, label);
            return go.GetComponent<Button>();
        }

        static Toggle Tgl(string name, GameObject parent, bool on, string label)
        {
            var go = UI(name, parent, typeof(Toggle));
            go.GetComponent<Toggle>().isOn = on;
            Img("Background", go, "Button", Color.white);
            Label("Label", go, label);
            return go.GetComponent<Toggle>();
        }

        static Slider Sld(string name, GameObject parent, float min, float max, float value, string label)
        {
            var s = UI(name, parent, typeof(Slider)).GetComponent<Slider>();
            s.minValue = min; s.maxValue = max; s.value = value;
            Img("Background", s.gameObject, "HealthBarBack", Color.white);
            Img("Handle", s.gameObject, "Button", Color.white);
            Label("Label", s.gameObject, label);
            return s;
        }
    }
}
