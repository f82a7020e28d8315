/*
 * Tests drive the game through scripted input given to Play.Type, such as "click", "hover",
 * "scene", "press", "wait" and "hold". After each step they check the active scene, the screens
 * shown, the clips on named audio sources and the objects live in the engine. Each test begins
 * with Play.Start; with no argument it lands on the menu, and given a scene name it starts there.
 * The Main test also reloads Main with a second floor added, to check how floors and meteor zones
 * are built.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The game starts and its scenes load through GameManager.OnSceneLoaded.
public class StartTests {
    [Fact]
    public void MenuMakesTheManagersPlaysItsMusicAndShowsTheMainMenu() {
        Play.Start();
        var manager = GameObject.Find("Manager");
        Assert.NotNull(manager.GetComponent<UIManager>());
        Assert.NotNull(manager.GetComponent<ArtManager>());
        Assert.NotNull(manager.GetComponent<SoundManager>());
        Assert.NotNull(manager.GetComponent<EnvironmentManager>());
        var music = Play.Source("BGMSource");
        Assert.Equal("FireLevel", music.clip.name);
        Assert.True(music.isPlaying);
        var buttons = Play.Screen(ScreenPrefab.MainMenu).GetComponentsInChildren<Button>().Select(b => b.name);
        // The names are sorted before comparing, so the check does not depend on the order the
        // buttons have in the hierarchy.
        Assert.Equal(new[] { "Instruction", "Quit", "Start" }, buttons.OrderBy(n => n));
    }

    [Fact]
    public void PointingAtAMenuButtonPlaysTheHoverSound() {
        Play.Start();
        Play.Type("hover Start");
        Assert.Equal("ButtonMouseOver", Play.Source("SoundEffectSource").clip.name);
    }

    [Fact]
    public void InstructionsOpenAndGoBackOrStart() {
        Play.Start();
        Play.Type("click Instruction");
        Assert.Equal("Instructions", Play.Scene);
        Assert.NotNull(Play.Screen(ScreenPrefab.InstructionMenu));
        Play.Type("click Back");
        Assert.Equal("Menu", Play.Scene);
        Assert.NotNull(Play.Screen(ScreenPrefab.MainMenu));
        // Start is clicked while the instruction screen is up, so that screen's own Start button
        // must also lead into Main.
        Play.Type("click Instruction", "click Start");
        Assert.Equal("Main", Play.Scene);
    }

    [Fact]
    public void QuitFromTheMenuEndsTheProgram() {
        Play.Start();
        Assert.False(Application.QuitRequested);
        Play.Type("click Quit");
        Assert.True(Application.QuitRequested);
    }

    [Fact]
    public void MainLoadsTheLevelPickupsGatesAndOpeningJournal() {
        Play.Start();
        Play.Type("click Start");
        Assert.Equal("Main", Play.Scene);
        var gm = GameManager.Instance;
        // GetLength(1) reads the second dimension of MapGrid; 84 matches the size of the blank
        // texture used for the added floor below.
        Assert.Equal(84, gm.MapGrid.GetLength(1));
        Assert.Contains(Engine.Live<ValueTracker>(), v => v.myValue == 1);
        Assert.NotEmpty(Engine.Live<LavaScript>());
        Assert.Equal(5, Engine.Live<RunePickup>().Count());
        Assert.NotEmpty(Engine.Live<TutorialGate>());
        // Every live enemy must have its health bar set up by the time Main has loaded.
        Assert.All(Engine.Live<Enemy>(), e => Assert.NotNull(e.HealthBar));
        Assert.Equal(5, Engine.Live<Enemy>().Count());
        Assert.Equal(JournalPage.Opening, Play.Screen(ScreenPrefab.Journal).GetComponent<Journal>().CurrentPage);
        Assert.NotNull(Engine.Live<IntroCutScene>().SingleOrDefault());
        // Time is stopped when Main loads, with the opening journal page and the intro cut scene
        // showing.
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("FireLevelAmbient", Play.Source("BGMSource").clip.name);
        Assert.True(Play.Source("LoopingAmbientSource").isPlaying);

        // A second floor: each floor's neighbours are linked once every floor has its nodes, and the zones are laid once.
        int zones = gm.meteorZones.Count;
        // The first floor is kept and a blank 84 by 84 floor is added, so reloading Main builds
        // nodes for two floors.
        gm.Map = new[] { gm.Map[0], new Texture2D(84, 84) };
        Play.Type("scene Main");
        Assert.Empty(Engine.Exceptions);
        // The count after the reload must equal the count from the first load, so the zones are
        // not laid a second time.
        Assert.Equal(zones, gm.meteorZones.Count);
        // mapNodes is read through Support.Get; node (40, 40) of the blank floor lies away from
        // every edge, and it must have exactly four neighbours.
        Assert.Equal(4, Support.Get<System.Collections.Generic.List<Node[,]>>(gm, "mapNodes")[1][40, 40].Neighbors.Count);
    }

    [Fact]
    public void GameOverOffersTryAgainAndQuit() {
        Play.Start("GameOver");
        Assert.NotNull(Play.Screen(ScreenPrefab.FadeScreen));
        Assert.NotNull(Play.Screen(ScreenPrefab.GameOver));
        Play.Type("click TryAgain");
        Assert.Equal("Main", Play.Scene);
        // From GameOver, Quit goes back to the menu and does not end the program, as the
        // QuitRequested check shows.
        Play.Type("scene GameOver", "click Quit");
        Assert.Equal("Menu", Play.Scene);
        Assert.False(Application.QuitRequested);

        // The fades run evenly: a fade and then the fade to the game over are half done half way.
        Play.Type("click Start", "press J");
        var ui = UIManager.Instance;
        // Fade(0, 1, 1) runs for one second, so after 0.5 s the alpha should be near 0.5, inside
        // the allowed range of 0.4 to 0.6.
        ui.StartCoroutine(ui.Fade(0, 1, 1));
        Play.Type("wait 0.5");
        var fade = Play.Screen(ScreenPrefab.FadeScreen).GetComponent<CanvasGroup>();
        Assert.InRange(fade.alpha, 0.4f, 0.6f);
        Play.Type("wait 0.6");
        // This fade is about half done after 0.38 s, so it lasts roughly 0.76 s; the further 0.5 s
        // passes its end, and by then the scene has changed to GameOver.
        ui.GameOverInit();
        Play.Type("wait 0.38");
        Assert.InRange(fade.alpha, 0.4f, 0.6f);
        Play.Type("wait 0.5");
        Assert.Equal("GameOver", Play.Scene);
    }

    [Fact]
    public void GeyserInsanityLoadsTheLevelWithAnIsazPickup() {
        Play.Start();
        Play.Type("scene Geyser_Insanity");
        Assert.Equal("Geyser_Insanity", Play.Scene);
        var pickup = Engine.Live<RunePickup>().Single();
        Assert.IsType<IsazPickup>(pickup);
        // Play.Tile gives the pickup's grid tile as (x, y).
        Assert.Equal((30, 30), Play.Tile(pickup));
        Assert.NotNull(Play.Screen(ScreenPrefab.Journal));
        Assert.NotNull(Engine.Live<IntroCutScene>().SingleOrDefault());

        Play.Type("press J");
        // The player is placed one tile to the right of the pickup at (30, 30).
        Fight.Place(31, 30);
        Play.Type("hold A 10");                                // onto the pickup from the right
        // Picking up the Isaz rune turns the journal to the Ice page.
        Assert.Equal(JournalPage.Ice, Play.Screen(ScreenPrefab.Journal).GetComponent<Journal>().CurrentPage);
        Assert.Empty(Engine.Exceptions);
    }
}
