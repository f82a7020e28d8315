/*
 * Drives the running game through Play.Type, a script of key, mouse, hold and wait commands, and
 * checks walking, melee, the rune pickups and each of the five rune spells, followed by the
 * narrower rules beneath them. Every test opens with Begin, which starts the game and dismisses
 * the journal that Start opens, and can also unlock every rune through the developer menu. The
 * helpers Walk, Face, TakeNaudiz, WolfBites and AssertCooldown keep no state of their own. They
 * read the player through Hero and Controller, which look the components up again on every access.
 * Positions are compared as whole-tile pairs from Play.Tile, and waits are bounded polling loops,
 * so a stuck game makes an assert fail instead of a test hanging.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

// Walking, melee, rune pickups and the five runes, typed into the player stand-in; then the rules they rest on.
public class PlayTests {
    static Player Hero { get { return Play.Player.GetComponent<Player>(); } }
    static PlayerController Controller { get { return Play.Player.GetComponent<PlayerController>(); } }

    // Main with the intro journal closed; All runes from the developer menu when asked.
    static void Begin(bool allRunes = false) {
        Play.Start();
        // J goes right after Start so that the later commands reach the game and not the open
        // journal.
        Play.Type("click Start", "press J");
        // The developer menu sits inside the pause menu, so Back and then Resume are both needed
        // to return to unpaused play.
        if (allRunes) Play.Type("press Escape", "click Developer", "toggle AllRunes on", "click Back", "click Resume");
    }

    // Holds a direction key until the last step is under way (it then completes), or until a screen pauses the game.
    static void Walk(string key, int tiles) {
        var from = Hero.transform.position;
        // Each pass holds the key for one tick. The loop stops once the player is within half a
        // tile of the goal, after 100 ticks per tile, or when a screen pauses the game. For
        // Walk("D", 3) it stops once the distance reaches 2.5 and gives up after 300 ticks. A
        // count of zero or less holds nothing, because the distance check fails at once.
        for (int i = 0; i < 100 * tiles && Vector3.Distance(from, Hero.transform.position) < tiles - 0.5f && !UIManager.Instance.Paused; i++)
            Play.Type("hold " + key + " 1");
        // The pause lets the last step finish, so Play.Tile reads the destination tile.
        Play.Type("wait 0.3");
    }

    // The journal closes on J once every key has been let go.
    static void CloseJournal() { Play.Type("wait 0.1", "press J", "wait 0.3"); }

    // A tap turns the player; one that comes while a bite makes the player flinch is lost, so it taps again.
    static void Face(Component target) {
        var d = target.transform.position - Play.Player.transform.position;
        // The larger axis of the offset picks the key, and a tie goes to the vertical axis. An
        // offset of (1, -1) therefore taps S and expects DOWN.
        var (key, facing) = Mathf.Abs(d.x) > Mathf.Abs(d.y) ? (d.x > 0 ? ("D", Direction.RIGHT) : ("A", Direction.LEFT))
            : (d.y > 0 ? ("W", Direction.UP) : ("S", Direction.DOWN));
        // At most 20 taps, and it stops as soon as CurrDirection matches.
        for (int i = 0; i < 20 && Hero.CurrDirection != facing; i++) Play.Type("press " + key);
    }

    // Onto the Naudiz pickup (56, 66) from the right: the tutorial wolf appears below it and time slows.
    static void TakeNaudiz() {
        var (x, y) = Play.Tile(Hero);
        // Right to column 57, down to row 66, then one step left. From (40, 70) that is 17 tiles
        // right and 4 down.
        Walk("D", 57 - x); Walk("S", y - 66); Walk("A", 1);
        CloseJournal();
    }

    // Waits until the tutorial wolf, back from its roam, bites the player; returns it.
    static Wolf WolfBites() {
        // Polls in 0.1 s steps, up to 300 times, for health to fall below 100.
        for (int i = 0; i < 300 && Hero.Health == 100; i++) Play.Type("wait 0.1");
        Assert.True(Hero.Health < 100);
        // The live wolf nearest the bitten player is taken to be the biter.
        return Engine.Live<Wolf>().OrderBy(w => Vector3.Distance(w.transform.position, Play.Player.transform.position)).First();
    }

    // Once the cast is over and time runs at full speed, a second fills 1/seconds of the rune's cooldown.
    static void AssertCooldown(float seconds) {
        var rune = Controller.EquippedRune;
        // Steps 0.02 s at a time, up to 600 times, until time is no longer slowed, the cast is
        // over and the cooldown has dropped below 1, meaning it is refilling.
        for (int i = 0; i < 600 && (Time.timeScale < 1 || rune.IsSpellCasting || rune.Cooldown >= 1); i++) Play.Type("wait 0.02");
        float before = rune.Cooldown;
        Play.Type("wait 1");
        // Compared to two decimals. A 10 s rune must gain 0.1 over the second.
        Assert.Equal(1 / seconds, rune.Cooldown - before, 2);
    }

    [Fact]
    public void ATapTurnsHoldingStepsTileByTileAndTheCameraAndEnemiesFollow() {
        Begin();
        var (x, y) = Play.Tile(Hero);
        var moves = new List<Vector3>();
        // Collects every position the controller reports, to show one report per tile stepped.
        Controller.PlayerMoved += p => moves.Add(p);
        Play.Type("press D");
        // A single tap only turns the player; the tile is unchanged.
        Assert.Equal((x, y), Play.Tile(Hero));
        Assert.Equal(Direction.RIGHT, Hero.CurrDirection);
        // Thirteen held ticks give exactly two steps, and each one is reported once through
        // PlayerMoved.
        Play.Type("hold W 13", "wait 0.5");
        Assert.Equal((x, y + 2), Play.Tile(Hero));
        Assert.Equal(new[] { new Vector3(x, y + 1), new Vector3(x, y + 2) }, moves);
        // The camera shares the player's x and y and sits 10 units behind it on z.
        Assert.Equal(Play.Player.transform.position, Camera.main.transform.position + new Vector3(0, 0, 10));
        // Reads the event's private backing delegate by reflection so its subscribers can be
        // examined.
        var moved = (Delegate)typeof(PlayerController).GetField("PlayerMoved", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Controller);
        // Every subscriber is a live AIStateMachine, which is how enemies learn where the player
        // moved.
        Assert.Subset(moved.GetInvocationList().Select(d => d.Target).ToHashSet(), Engine.Live<AIStateMachine>().ToHashSet<object>());
        foreach (var enemy in Engine.Live<Enemy>().ToList()) GameManager.Instance.KillEnemy(enemy.gameObject);
        Assert.Same(Hero, GameManager.Instance.FetchEntityAtTile(new Vector3(x, y + 2)));   // found on its tile with no enemy left
    }

    [Fact]
    public void ALeftClickTurnsThePlayerAndTheSwingBreaksAPropIntoACollectible() {
        Begin();
        // The target is the prop nearest the player.
        var prop = Engine.Live<Prop>().OrderBy(p => Vector3.Distance(p.transform.position, Play.Player.transform.position)).First();
        var (px, py) = Play.Tile(prop);
        var (x, y) = Play.Tile(Hero);
        // Walks to the row just below the prop, then lines up in its column.
        Walk("W", py - 1 - y);
        Walk(px < x ? "A" : "D", Math.Abs(px - x));
        // Facing down first shows that the click, not the walk, turns the player up toward the
        // prop.
        Play.Type("press S");
        var cursor = Camera.main.WorldToScreenPoint(prop.transform.position);
        // Invariant formatting keeps a dot as the decimal point in the command text under any
        // culture.
        Play.Type(FormattableString.Invariant($"mouse 0 {cursor.x} {cursor.y}"), "wait 0.5");
        Assert.Equal(Direction.UP, Hero.CurrDirection);
        // A destroyed Unity object only reads as null through its overloaded ==, so Assert.True is
        // used here instead of Assert.Null.
        Assert.True(prop == null);
        Assert.NotEmpty(Engine.Live<Collectable>());
    }

    [Fact]
    public void PickupsUnlockAndEquipTheirRuneOpenTheirPageRunTheirTutorialAndOpenGates() {
        Begin();
        // Counts the tutorial gates still standing; each pickup removes some of them.
        int Gates() => Engine.Live<TutorialGate>().Count();
        int gates = Gates();
        var (x, y) = Play.Tile(Hero);
        // Ends on (36, 68), arriving from the right.
        Walk("A", x - 37); Walk("S", y - 68); Walk("A", 1);
        AssertPickedUp("FireBlast", JournalPage.Fire);
        // The fire tutorial object appears two tiles below the pickup.
        Assert.Contains(Engine.Live<FireTutorialObject>(), o => Play.Tile(o) == (36, 66));
        Assert.Equal(gates - 2, Gates());   // one rune: gate 3 and the extra gate it holds
        // Five tiles up from (36, 68) reaches (36, 73), the Protection pickup.
        CloseJournal(); Walk("W", 5);
        AssertPickedUp("Defense", JournalPage.Protection);
        // A radius of 1.5 around (36, 73) takes in the 3x3 block of tiles, since a diagonal
        // neighbour is about 1.41 away.
        Assert.Equal(9, Engine.Live<MeteorShadow>().Count(m => Vector3.Distance(m.transform.position, new Vector3(36, 73)) < 1.5f));
        Assert.Equal(gates - 5, Gates());   // two runes: gates 0 and 2, and the extra gate 2 holds
        // Six up and one right lands on (37, 79), the Ice pickup.
        CloseJournal(); Walk("W", 6); Walk("D", 1);
        AssertPickedUp("IceBlast", JournalPage.Ice);
        Assert.Equal(0, Gates());
    }

    [Fact]
    public void AllRunesAndAPickupUnlockEachRuneOnceAndOpenTheGates() {
        Begin(allRunes: true);
        var (x, y) = Play.Tile(Hero);
        Walk("D", 59 - x); Walk("S", y - 71); Walk("A", 1);   // onto Hagalaz (58, 71) from the right
        AssertPickedUp("Destruction", JournalPage.Destruction);
        // No gate remains once every rune is unlocked and the pickup is taken.
        Assert.Empty(Engine.Live<TutorialGate>());
        CloseJournal();
        Play.Type("press Escape", "click Developer", "toggle AllRunes on");    // a new menu's toggle starts off: all again
        // Unlocking everything a second time adds no duplicates; the count stays at five.
        Assert.Equal(5, Controller.GetUnlockedRunes());
        Assert.Equal("FireBlast", Controller.EquippedRune.RuneName);
        // Nothing was thrown during the repeated unlock.
        Assert.Empty(Engine.Exceptions);
    }

    static void AssertPickedUp(string rune, JournalPage page) {
        // A pickup both equips its rune and opens the journal on that rune's page.
        Assert.Equal(rune, Controller.EquippedRune.RuneName);
        Assert.Equal(page, Play.Screen(ScreenPrefab.Journal).GetComponent<Journal>().CurrentPage);
    }

    [Fact]
    public void TheFireBlastFliesSevenTilesAndBurnsTheTutorialObject() {
        Begin();
        var (x, y) = Play.Tile(Hero);
        Walk("A", x - 37); Walk("S", y - 68); Walk("A", 1);
        CloseJournal();
        // Turns toward the tutorial object two rows below and casts with key 1.
        Play.Type("press S", "press Alpha1");
        // reach records the lowest y any blast reaches, starting from the player's row 68.
        float reach = 68;
        for (int i = 0; i < 300 && Engine.Live<FireTutorialObject>().Any(); i++) {
            Play.Type("wait 0.02");
            foreach (var blast in Engine.Live<FireBlastScript>()) reach = Math.Min(reach, blast.transform.position.y);
        }
        Assert.Empty(Engine.Live<FireTutorialObject>());
        // The blast keeps flying after the object burns, so it is followed until it disappears.
        while (Engine.Live<FireBlastScript>().Any()) {
            reach = Math.Min(reach, Engine.Live<FireBlastScript>().First().transform.position.y);
            Play.Type("wait 0.02");
        }
        // From row 68 the blast ends at y 61, seven tiles down.
        Assert.Equal(68 - 7, reach, 2);
        AssertCooldown(10);
    }

    // Casts the Protection rune and waits for the shield to appear.
    static GameObject RaiseShield() {
        Play.Type("press Alpha2");
        // Polls up to 600 times at 0.02 s for the shield, found by its clone name. It returns null
        // if the shield never appears.
        for (int i = 0; i < 600 && GameObject.Find("Sheild(Clone)") == null; i++) Play.Type("wait 0.02");
        return GameObject.Find("Sheild(Clone)");
    }

    /// <summary>
    /// Checks the current state of animator layer 0 by name.
    /// </summary>
    static bool Plays(GameObject go, string state) { return go.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state); }

    [Fact]
    public void TheProtectionRuneShieldsThePlayerAndAHitBreaksTheShield() {
        Begin(allRunes: true);
        var shield = RaiseShield();
        // The shield is parented to the player, so it moves with them.
        Assert.Equal(Play.Player.transform, shield.transform.parent);
        for (int i = 0; i < 600 && Time.timeScale < 1; i++) Play.Type("wait 0.02");   // a hit in slowed time is ignored
        Hero.ChangeHealth(-10, false);
        Play.Type("wait 0.1");
        // Health stays at 100 because the shield took the hit and went into its Break state.
        Assert.Equal(100, Hero.Health);
        Assert.True(Plays(shield, "Break"));
        Play.Type("wait 1.5");
        Assert.True(shield == null);
        AssertCooldown(6);
    }

    [Fact]
    public void TheDestructionRuneShakesTheCameraAndShattersTheRocksAround() {
        Begin(allRunes: true);
        var (x, y) = Play.Tile(Hero);
        Walk("D", 51 - x); Walk("W", 79 - y);   // between the rocks at (50, 79) and (52, 79)
        var shake = new List<float>();
        Play.Type("press Alpha3");
        // Samples the camera's x offset from column 51 every 0.02 s for 3 s, 150 samples in all.
        for (int i = 0; i < 150; i++) { Play.Type("wait 0.02"); shake.Add(Camera.main.transform.position.x - 51); }
        Assert.Contains(shake, dx => Mathf.Abs(dx) > 0.1f);
        AssertCooldown(10);
        // The rock at (50, 79) is gone, so one step left now lands on it.
        Walk("A", 1);
        Assert.Equal((50, 79), Play.Tile(Hero));
    }

    [Fact]
    public void TheDrainRuneTakesUpTo30FromTheWolfAndHealsThePlayerAsMuch() {
        Begin();
        TakeNaudiz();
        var wolf = WolfBites();
        // The drain acts on what the player faces.
        Face(wolf);
        float wolfHealth = wolf.Health, heal = 0, missing = 0;
        Play.Type("press Alpha4");
        // Catches the first tick in which health rises. heal is the gain, and missing is how far
        // short of 100 health was just before.
        for (int i = 0; i < 300 && heal == 0; i++) {
            float before = Hero.Health;
            Play.Type("wait 0.02");
            if (Hero.Health > before) { heal = Hero.Health - before; missing = 100 - before; }
        }
        // The wolf loses exactly 30.
        Assert.Equal(wolfHealth - 30, wolf.Health);
        Assert.NotEqual(0, heal);
        // Healing is capped by the missing health. At 85 the player gains 15; at 60 the gain is
        // 30.
        Assert.Equal(Math.Min(30, missing), heal);
        AssertCooldown(7);
    }

    [Fact]
    public void TheIceRuneFreezesTheWolfAndTheTilesAround() {
        Begin();
        var (x, y) = Play.Tile(Hero);
        Walk("W", 79 - y); Walk("A", x - 37);   // onto Isaz (37, 79) from the right
        CloseJournal();
        Walk("S", 13); Walk("D", 19);           // onto Naudiz (56, 66) from the left
        CloseJournal();
        // The tutorial wolf stands directly below the Naudiz pickup.
        var wolf = Engine.Live<Wolf>().Single(w => Play.Tile(w) == (56, 65));
        Play.Type("press Alpha5", "wait 2");
        // Recorded to show the frozen wolf does not move throughout the cooldown.
        var at = wolf.transform.position;
        Assert.False(wolf.Animator.enabled);
        Assert.StartsWith("Enemy_Frozen_mat", wolf.GetComponent<SpriteRenderer>().sharedMaterial.name);
        var tile = Engine.Live<FreezeTileAnimScr>().First(t => Play.Tile(t) == (55, 66)).GetComponent<SpriteRenderer>().material;
        // At least one of the six values _IceRange0 to _IceRange5 is set on the neighbouring
        // tile's material.
        Assert.Contains(Enumerable.Range(0, 6), k => tile.GetFloat("_IceRange" + k) > 0);
        AssertCooldown(3);
        Assert.Equal(at, wolf.transform.position);
        Play.Type("wait 5");
        // After 5 more seconds the freeze has worn off and the wolf animates again.
        Assert.True(wolf.Animator.enabled);
    }

    [Fact]
    public void FrozenLavaIsSafeUntilItThaws() {
        Begin(allRunes: true);
        Fight.Place(38, 41);                                  // beside the lava at (34-37, 40-42)
        var lava = new Vector3(37, 41);
        // Lava begins unsafe.
        Assert.False(GameManager.Instance.IsMapNodeSafe(lava));
        // Turns left toward the lava and freezes it.
        Play.Type("press A", "press Alpha5", "wait 2");
        Assert.True(Engine.Live<LavaScript>().Single(l => Play.Tile(l) == (37, 41)).Freeze);
        Assert.True(GameManager.Instance.IsMapNodeSafe(lava));
        // Fight.Until must see the tile become unsafe again within its limit of 15.
        Assert.True(Fight.Until(() => !GameManager.Instance.IsMapNodeSafe(lava), 15));
    }

    // Rules

    [Fact]
    public void AHeldKeyStepsOnItsFourthTickNotItsThird() {
        Begin();
        var (x, y) = Play.Tile(Hero);
        // Tapping D first points the player away, so the turn to UP can be observed. Three held
        // ticks turn the player but do not step.
        Play.Type("press D", "hold W 3", "wait 0.3");
        Assert.Equal((x, y), Play.Tile(Hero));
        Assert.Equal(Direction.UP, Hero.CurrDirection);
        // Four held ticks give one step.
        Play.Type("press D", "hold W 4", "wait 0.3");
        Assert.Equal((x, y + 1), Play.Tile(Hero));
    }

    [Fact]
    public void WallsAndObstaclesRefuseTheStepWithTheWallSound() {
        Begin();
        // Walks up into the first blocking tile while capturing the log.
        var log = Support.Capture(() => Play.Type("hold W 100", "wait 0.3"));
        var (x, y) = Play.Tile(Hero);
        Assert.Equal(1, GameManager.Instance.MyMapGridValue(x, y + 1, 0));   // a wall tile above
        Assert.Contains("Wall Hit", log);
        Assert.Equal("CollisionRock", Play.Source("SoundEffectSource").clip.name);
        // A prop on the row just below the player.
        var prop = Engine.Live<Prop>().First(p => Play.Tile(p).y == y - 1);
        Play.Type("wait 1");
        Walk(Play.Tile(prop).x < x ? "A" : "D", Math.Abs(Play.Tile(prop).x - x));
        log = Support.Capture(() => Play.Type("hold S 20", "wait 0.3"));
        // The player stands in the prop's column but did not step down onto it.
        Assert.Equal((Play.Tile(prop).x, y), Play.Tile(Hero));
        Assert.Contains("Wall Hit", log);
    }

    [Fact]
    public void ShiftingRunesWalksTheUnlockedOnesInNameOrderBothWays() {
        Begin();
        var names = new List<string>();
        // Shifts, then records the name now equipped.
        void Shift(int by) { Controller.ShiftEquippedRune(by); names.Add(Controller.EquippedRune.RuneName); }
        Controller.AddRune("FireBlast", RuneType.Sowilo);
        Shift(1);   // a single rune stays
        Controller.AddRune("Drain", RuneType.Naudiz);
        Controller.AddRune("Defense", RuneType.Algiz);
        // The expected names show that AddRune equips the rune it adds, so the walk starts from
        // Defense. In name order that gives +1 Drain, +1 FireBlast, +1 wrapping to Defense, -1
        // wrapping back to FireBlast, then -1 Drain.
        Shift(1); Shift(1); Shift(1); Shift(-1); Shift(-1);
        Assert.Equal(new[] { "FireBlast", "Drain", "FireBlast", "Defense", "FireBlast", "Drain" }, names);
    }

    [Fact]
    public void ACoolingRuneFillsFromEmptyAndRefusesToCastUntilFull() {
        Begin(allRunes: true);
        var ice = Play.Player.GetComponent<IceRune>();
        Assert.Equal(1, ice.Cooldown);   // idle reads as ready
        Play.Type("press Alpha5", "press Alpha2");                 // a key pressed mid-cast neither swaps the rune nor casts
        Assert.Equal("IceBlast", Controller.EquippedRune.RuneName);
        // Waits until the cast is over and the cooldown has dropped below 1.
        for (int i = 0; i < 600 && (ice.IsSpellCasting || ice.Cooldown >= 1); i++) Play.Type("wait 0.02");
        // The cooldown restarts from empty.
        Assert.InRange(ice.Cooldown, 0, 0.02f);
        for (int i = 0; i < 600 && Time.timeScale < 1; i++) Play.Type("wait 0.02");
        float fill = ice.Cooldown;
        // A press while cooling starts no cast.
        Play.Type("press Alpha5", "wait 0.2");
        Assert.False(Hero.Animator.GetCurrentAnimatorStateInfo(0).IsName("SpellCast"));
        Assert.Equal(1, Time.timeScale);
        // The press and the wait take 0.24 s of full-speed time. At 1/3 per second that adds 0.08.
        Assert.Equal(fill + 0.24f / 3, ice.Cooldown, 2);
        Play.Type("wait 3");
        // Three seconds later it is capped at 1, full.
        Assert.Equal(1, ice.Cooldown);
        Play.Type("press Alpha5", "wait 0.1");
        Assert.True(Hero.Animator.GetCurrentAnimatorStateInfo(0).IsName("SpellCast"));
    }

    [Fact]
    public void HealthChangesAreClampedToWhatIsLeftAndWhatIsMissing() {
        Begin();
        // The private clamp is reached by reflection.
        var method = typeof(Entity).GetMethod("DetermineChangeAmount", BindingFlags.Instance | BindingFlags.NonPublic);
        float Clamp(float amount) => (float)method.Invoke(Hero, new object[] { amount });
        Hero.HealthBar.ChangeHealth(-10);
        // At 90 health, +30 is cut to the 10 that are missing, -40 passes because 90 remain, and 0
        // stays 0.
        Assert.Equal(new[] { 10f, -40f, 0f }, new[] { Clamp(30), Clamp(-40), Clamp(0) });
        Hero.HealthBar.ChangeHealth(-75);
        // At 15 health, +30 passes because 85 are missing, and -40 is cut to -15.
        Assert.Equal(new[] { 30f, -15f }, new[] { Clamp(30), Clamp(-40) });
    }

    [Fact]
    public void AnUnbrokenShieldFadesAfterFiveSecondsAndBlockingEndsWithIt() {
        Begin(allRunes: true);
        var shield = RaiseShield();
        float raised = Time.time;
        for (int i = 0; i < 600 && !Plays(shield, "Fade"); i++) Play.Type("wait 0.02");
        // The fade begins 5 s after the shield appears, checked to one decimal.
        Assert.Equal(5, Time.time - raised, 1);
        // Blocking has already ended by the time the fade plays.
        Assert.False(Hero.BlockAttack);
        Play.Type("wait 0.2");                                    // the end sound plays on, once
        Assert.Equal("ProtectionRuneEnd", Play.Source("SoundEffectSource").clip.name);
        // The playhead being past 0.15 s shows the clip started once and was not restarted.
        Assert.InRange(Play.Source("SoundEffectSource").time, 0.15f, 1f);
        Play.Type("wait 1.5");
        Assert.True(shield == null);
        // Without a shield, the hit lands in full.
        Hero.ChangeHealth(-10, false);
        Assert.Equal(90, Hero.Health);
    }
}
