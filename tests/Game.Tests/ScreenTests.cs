/*
 * Drives the journal, HUD, pause, options and developer menus through Play.Type commands. It
 * checks which screens are open, the time scale and the named audio sources. Journal returns null
 * when no journal screen exists, so Assert.Null(Journal) means closed. Tabs lists the interactable
 * page tabs to show which pages can be reached from the current one. Sound tests look sources up
 * by name through Play.Source and read SoundManager.Instance directly.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The journal, the HUD's rune icons and arrows, the pause menu and the sound.
public class ScreenTests {
    static Journal Journal { get { var j = Play.Screen(ScreenPrefab.Journal); return j != null ? j.GetComponent<Journal>() : null; } }
    static PlayerController Controller { get { return Play.Player.GetComponent<PlayerController>(); } }
    /// <summary>
    /// Alpha of the player bar's canvas group: 0 is hidden and 1 is shown.
    /// </summary>
    static float PlayerBar { get { return Play.Player.GetComponent<Player>().HealthBar.GetComponent<CanvasGroup>().alpha; } }

    // The journal's tabs that can be clicked, in the prefab's order (the Right tabs, then the Left ones).
    static string Tabs() {
        return string.Join(" ", Journal.GetComponentsInChildren<Button>()
            .Where(b => b.interactable && (b.name.EndsWith("Right") || b.name.EndsWith("Left"))).Select(b => b.name));
    }

    [Fact]
    public void JournalOpensFlipsPagesAndCloses() {
        Play.Start();
        Play.Type("click Start");
        Assert.Equal(0f, PlayerBar);                          // the intro hides the player's bar
        Play.Type("wait 1", "click IceRight");
        Assert.Equal(JournalPage.Ice, Journal.CurrentPage);
        var flip = Journal.GetComponent<AudioSource>();
        Assert.Equal("JournalFlip", flip.clip.name);
        // Flipping a page plays the flip clip on the journal's own source.
        Assert.True(flip.isPlaying);

        Play.Type("click OutButton");
        // Closing the intro journal also removes the intro cutscene, unpauses the game and shows
        // the bar.
        Assert.Null(Journal);
        Assert.Empty(Engine.Live<IntroCutScene>());
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(1f, PlayerBar);

        Play.Type("press J");
        Assert.Equal(JournalPage.Opening, Journal.CurrentPage);
        // J opens the journal on the Opening page and pauses the game with a time scale of 0.
        Assert.Equal(0f, Time.timeScale);
        Play.Type("press J");
        Assert.Null(Journal);
        Assert.Equal(1f, Time.timeScale);

        Play.Type("click JournalButton");
        Assert.Equal(JournalPage.Opening, Journal.CurrentPage);
        Play.Type("click CloseButton");
        Assert.Null(Journal);
        Assert.False(UIManager.Instance.Paused);

        UIManager.Instance.CutSceneInit(ScreenPrefab.IntroCutScene);      // with no journal open: it goes, without a fault
        Play.Type("wait 0.1");
        Assert.Empty(Engine.Live<IntroCutScene>());
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EscapeClosesTheJournalAndOpensAndLeavesThePauseMenu() {
        Play.Start();
        Play.Type("click Start", "press Escape");
        // Escape on the intro journal closes it without opening the pause menu.
        Assert.Null(Journal);
        Assert.Equal(1f, Time.timeScale);
        // Escape from Options closes both menus at once and resumes the game.
        Play.Type("press Escape", "click Options", "press Escape");
        Assert.Null(Play.Screen(ScreenPrefab.OptionsMenu));
        Assert.Null(Play.Screen(ScreenPrefab.PauseMenu));
        Assert.False(UIManager.Instance.Paused);
        Assert.Equal(1f, Time.timeScale);

        var copy = new GameObject("Copy").AddComponent<UIManager>();   // a second manager that a scene holds goes
        Play.Type("wait 0.1");
        Assert.True(copy == null);
    }

    [Fact]
    public void AKeyHeldThenPressedGoesDownTwice() {
        Play.Start();
        // Start opens the journal and J closes it. The hold then reopens it once, and keeping the
        // key down does not toggle it again.
        Play.Type("click Start", "press J", "hold J 10");
        Assert.NotNull(Journal);
        Play.Type("press J");
        Assert.Null(Journal);
    }

    [Fact]
    public void TabsOfAMiddlePageAndOfTheClosingPage() {
        Play.Start();
        Play.Type("click Start", "click IceRight");
        // On Ice, the Right tabs run from the current page to Control, and the Left tabs hold the
        // earlier pages. There is no Closing tab before the ending.
        Assert.Equal("IceRight DrainRight FireRight WolfRight DraugrRight GiantRight ControlRight "
            + "OpeningLeft DestructionLeft ProtectionLeft", Tabs());

        // The boss arena opens the Closing page after its last wave.
        Play.Type("click OutButton");
        UIManager.Instance.OpenJournal(JournalPage.Closing);
        Assert.Equal("ClosingRight OpeningLeft DestructionLeft ProtectionLeft IceLeft DrainLeft FireLeft "
            + "WolfLeft DraugrLeft GiantLeft ControlLeft", Tabs());
        // Opening Closing also starts the outro cutscene.
        Assert.NotEmpty(Engine.Live<OutroCutScene>());

        // After the ending every page offers the Closing tab, and each page still offers the way back.
        Play.Type("click DestructionLeft");
        Assert.Equal("DestructionRight ProtectionRight IceRight DrainRight FireRight WolfRight DraugrRight "
            + "GiantRight ControlRight ClosingRight OpeningLeft", Tabs());
    }

    [Fact]
    public void JDoesNotCloseTheJournalUntilEveryKeyIsUp() {
        Play.Start();
        Play.Type("click Start", "press J");
        Input.SetKey(KeyCode.W, true);
        Play.Type("press J", "press J");                     // opens it; W is still held, so the second J can't close it
        Assert.NotNull(Journal);
        Input.SetKey(KeyCode.W, false);
        Play.Type("press J");                                 // J went down before a frame with every key up
        Assert.NotNull(Journal);
        Play.Type("press J");
        Assert.Null(Journal);
    }

    [Fact]
    public void RuneSelectionCastsTheSelectedRuneAndTheHudShowsIt() {
        Play.Start();
        Play.Type("click Start", "press J", "press Escape", "click Developer", "toggle AllRunes on", "click Back", "click Resume");
        var frame = Play.Screen(ScreenPrefab.HUD).transform.Find("ActiveRune");
        // With all runes unlocked, the HUD starts on Sowilo.
        Assert.Equal("Rune3_Sowilo", frame.GetComponent<Image>().sprite.name);

        Play.Type("click UpArrow");                           // the next unlocked rune in RuneKeys order
        Assert.Equal(RuneType.Isaz, Controller.EquippedRune.Type);
        Assert.Equal("Rune1_Isaz", frame.GetComponent<Image>().sprite.name);
        Play.Type("click DownArrow");
        Assert.Equal(RuneType.Sowilo, Controller.EquippedRune.Type);

        Play.Type("scroll -1", "mouse 1 640 360");            // the wheel wraps from Fire to Ice; the right button casts it
        Assert.Equal(RuneType.Isaz, Controller.EquippedRune.Type);
        Assert.Equal("Rune1_Isaz", frame.GetComponent<Image>().sprite.name);
        // After 6 s the Ice icon is only partly filled.
        Play.Type("wait 6");
        var ice = frame.Find("Ice");
        Assert.InRange(ice.GetComponent<Image>().fillAmount, 0.01f, 0.99f);

        // Hovering the icon fades the box in with the rune's name; leaving fades it out.
        Play.Type("hover Ice", "wait 1");
        var box = Play.Screen(ScreenPrefab.HoverBox);
        Assert.Equal(1f, box.GetComponent<CanvasGroup>().alpha);
        Assert.Equal("Isaz", box.transform.Find("Name").GetComponent<Text>().text);
        Play.Type("leave Ice", "wait 1");
        Assert.Equal(0f, box.GetComponent<CanvasGroup>().alpha);

        Play.Type("scroll 1", "mouse 1 640 360");             // and from Ice forward to Fire
        Assert.Equal(RuneType.Sowilo, Controller.EquippedRune.Type);
    }

    [Fact]
    public void PauseMenuResumesOpensItsScreensAndQuitAsks() {
        Play.Start();
        Play.Type("click Start", "press J", "press Escape");
        Assert.NotNull(Play.Screen(ScreenPrefab.PauseMenu));
        Assert.Equal(0f, Time.timeScale);
        Play.Type("click Resume");
        Assert.Null(Play.Screen(ScreenPrefab.PauseMenu));
        Assert.Equal(1f, Time.timeScale);

        Play.Type("press Escape", "click Options", "toggle Mute on");
        Assert.True(SoundManager.Instance.IsMuted);
        // Mute also pauses the AudioListener.
        Assert.True(AudioListener.pause);
        Play.Type("click Back", "click Developer");
        Assert.Null(Play.Screen(ScreenPrefab.OptionsMenu));
        Assert.NotNull(Play.Screen(ScreenPrefab.DeveloperMenu));
        // No on the quit check returns to the pause menu, with the developer menu already closed.
        Play.Type("click Back", "click Quit", "click NoButton");
        Assert.Null(Play.Screen(ScreenPrefab.DeveloperMenu));
        Assert.Null(Play.Screen(ScreenPrefab.QuitCheck));
        Assert.NotNull(Play.Screen(ScreenPrefab.PauseMenu));
        Play.Type("click Quit", "click YesButton");
        // Yes loads the Menu scene.
        Assert.Equal("Menu", Play.Scene);
    }

    [Fact]
    public void DeveloperTogglesHideTheBarsAndUnlockEveryRune() {
        Play.Start();
        Play.Type("click Start", "press J");
        // A wolf is placed two tiles to the player's right.
        GameManager.Instance.SpawnWolf(Play.Player.transform.position + Vector3.right * 2);
        Play.Type("wait 0.1");
        var wolfBar = Engine.Live<Wolf>().Last().HealthBar.GetComponent<CanvasGroup>();
        Assert.Equal(1f, PlayerBar);
        Assert.Equal(0f, wolfBar.alpha);                      // enemy bars start hidden

        Play.Type("press Escape", "click Developer", "toggle PlayerHelth off", "toggle EnemyHealth on", "toggle AllRunes on",
            "click Back", "click Resume", "wait 0.1");
        Assert.Equal(0f, PlayerBar);
        Assert.Equal(1f, wolfBar.alpha);
        Assert.Equal(5, Controller.GetUnlockedRunes());
        Assert.Equal(RuneType.Sowilo, Controller.EquippedRune.Type);
    }

    [Fact]
    public void AmbientCriesInMainAndMusicPerScene() {
        Play.Start();
        Play.Type("click Start", "press J");
        var cries = Play.Source("OneShotAmbientSource");
        // Polls up to 60 times at 0.5 s for the first ambient cry.
        for (int i = 0; i < 60 && cries.clip == null; i++) Play.Type("wait 0.5");
        Assert.Contains(cries.clip.name, new[] { "LavaSizzling", "Scream1", "Scream2", "Scream3", "Scream4" });

        Play.Type("press Escape", "click Quit", "click YesButton");
        // The Menu scene plays FireLevel music and stops the looping ambient source.
        Assert.Equal("FireLevel", Play.Source("BGMSource").clip.name);
        Assert.True(Play.Source("BGMSource").isPlaying);
        Assert.False(Play.Source("LoopingAmbientSource").isPlaying);

        // The sounds load again, as on a scene change; a second manager that a scene holds goes.
        SoundManager.Instance.LoadAll();
        Assert.Equal("FireLevelAmbient", Play.Source("BGMSource").clip.name);
        var copy = new GameObject("Copy").AddComponent<SoundManager>();
        Play.Type("wait 0.1");
        Assert.True(copy == null);
    }

    [Fact]
    public void BusySourceDropsAOneShotUnlessItHasPriority() {
        Play.Start();
        var sound = SoundManager.Instance;
        var source = Play.Source("SoundEffectSource");
        sound.PlayOneShot(SoundEffect.CollisionRock);
        // The second one-shot is dropped while the first still plays.
        sound.PlayOneShot(SoundEffect.UIClick1);
        Assert.Equal("CollisionRock", source.clip.name);
        // With priority, the click replaces the rock sound.
        sound.PlayOneShot(new[] { SoundEffect.UIClick1 }, hasPriority: true);
        Assert.Equal("UIClick1", source.clip.name);
        Assert.True(source.isPlaying);
        Play.Type("wait 0.3");                                // the click has ended
        sound.PlayOneShot(SoundEffect.CollisionRock);
        Assert.Equal("CollisionRock", source.clip.name);
    }

    [Fact]
    public void MusicAndSfxVolumeScaleEachClipsTableWeight() {
        Play.Start();
        Play.Type("click Start", "press J", "press Escape", "click Options", "slide Music 0.5", "slide SFX 0.4");
        var weight = Constants.SOUND_VOLUME_TABLE;
        // A source's volume is its clip's table weight times its slider. A weight of 0.8 at Music
        // 0.5 gives 0.4.
        Assert.Equal(weight[SoundEffect.FireLevelAmbient] * 0.5f, Play.Source("BGMSource").volume, 4);
        Assert.Equal(weight[SoundEffect.Lava] * 0.4f, Play.Source("LoopingAmbientSource").volume, 4);

        Play.Type("click Back", "click Resume", "click JournalButton", "click CloseButton");
        // The SFX slider also scales the journal's close sound.
        Assert.Equal(weight[SoundEffect.JournalClose] * 0.4f, Play.Source("SoundEffectSource").volume, 4);

        Play.Type("press Escape", "click Quit", "click YesButton");
        // The Music slider still applies after the scene changes.
        Assert.Equal(weight[SoundEffect.FireLevel] * 0.5f, Play.Source("BGMSource").volume, 4);
    }
}
