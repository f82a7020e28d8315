/*
 * Plays the Main scene through the test harness to check the enemies, the hazards, health, death
 * and respawn, and the boss's waves. Every test first calls Fight.Enter, which starts the game and
 * dismisses the intro, so each one begins from the same map with the player at full health of 100.
 * A test then sets the player on a tile with Fight.Place and lets time pass, either with Play.Type
 * waits or with Fight.Until. It asserts on health, tiles, sounds, animator states and private
 * fields, which are read by name through Support.Get. Fight.Until returns whether its condition
 * came true in time, and a few calls ignore that result and use it only to wait.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The enemies, the hazards, health and death, and the boss arena, played in the Main scene.
public class FightTests {
    // ---- each job from its start ----

    [Fact]
    public void WolfChasesBitesForFiveAndDiesUnderTheAxe() {
        Fight.Enter();
        var wolf = Fight.One<Wolf>();
        Fight.Place(40, 58);                                   // three tiles above it
        // Until returns false when the time runs out, so the assert fails if no bite lands within
        // 8 seconds.
        Assert.True(Fight.Until(() => Fight.Health < 100, 8));
        // A wolf's bite costs 5: 100 - 5 = 95.
        Assert.Equal(95f, Fight.Health);
        // The wolf bites from the tile next to the player, exactly one unit away.
        Assert.Equal(1f, Vector3.Distance(wolf.transform.position, Play.Player.transform.position));
        Play.Type("wait 0.2", "press S");                      // once the bite's flinch is over
        // Three swings half a second apart are enough to kill the wolf.
        for (int i = 0; i < 3; i++) Play.Type("press Space", "wait 0.5");
        Assert.True(wolf.IsDead);
        Play.Type("wait 1.5");
        // This compares with Unity's overloaded equality, which reports a destroyed object as
        // null, so it checks that the body was removed within 1.5 seconds.
        Assert.True(wolf == null);
        Assert.Empty(Engine.Live<Wolf>());
    }

    [Fact]
    public void DraugrShootsArrowsThatStickAndDropsHealthWhenKilled() {
        Fight.Enter();
        var draugr = Fight.One<Draugr>();
        Fight.Place(50, 48);                                   // four tiles above it
        Assert.True(Fight.Until(() => Fight.Health < 100, 6));
        // A Draugr arrow costs 10.
        Assert.Equal(90f, Fight.Health);
        // The arrow that hit is parented to the player, so it sticks and moves with the player.
        Assert.Equal(Play.Player.transform, Fight.One<ArrowObject>().transform.parent);
        Play.Type("hold S 60");                                // walks down to it
        // The Draugr stands at (50, 44), so the player stops on the tile just above it.
        Assert.Equal((50, 45), Play.Tile(Play.Player.transform));
        // This is read before the swings, so the later check proves the pickup healed above this
        // value.
        float before = Fight.Health;
        for (int i = 0; i < 3; i++) Play.Type("press Space", "wait 0.5");
        Play.Type("press Space");
        // The fourth swing kills it, and the death may take up to half a second to register.
        Assert.True(Fight.Until(() => draugr.IsDead, 0.5f));
        Assert.Equal("Health_Pickup_collectible(Clone)", Fight.One<Collectable>().name);
        Play.Type("wait 1.5");
        Assert.Empty(Engine.Live<Collectable>());              // it flew to the player and healed
        Assert.True(Fight.Health > before);
        Assert.True(draugr == null);
    }

    [Fact]
    public void FireGiantsForgeRoarSwingAndThrowAndTheArmoredOneTakesHalf() {
        Fight.Enter();
        var armored = Fight.One<FireGiant_Armored>();
        Fight.Place(75, 58);                                   // just above it
        Play.Type("press S", "press Space", "wait 0.5");
        // The armored giant starts at 100, and one swing takes only 10 off.
        Assert.Equal(90f, armored.Health);

        var axe = Fight.One<FireGiant_Axe1>();
        Fight.Place(74, 49);                                   // five tiles off: it forges
        Play.Type("wait 0.2");
        Assert.StartsWith("FireGiantAnvilHit", axe.Audio.clip.name);
        Play.Type("hold S 4", "wait 0.2");                     // a step nearer: it roars and stalls a second
        Assert.StartsWith("FireGiantAggro", axe.Audio.clip.name);
        Play.Type("wait 0.6");
        // After its roar and stall, the giant has come up to this tile.
        Assert.Equal((74, 44), Play.Tile(axe));
        float health = Fight.Health;
        Assert.True(Fight.Until(() => Fight.Health < health, 6));
        // The axe giant's swing costs 20.
        Assert.Equal(health - 20, Fight.Health);
        Assert.Equal(1f, Vector3.Distance(axe.transform.position, Play.Player.transform.position));

        Fight.Place(70, 37);                                   // in the spear giant's sight, far from the others
        health = Fight.Health;
        Assert.True(Fight.Until(() => Fight.Health < health, 6));
        // The spear costs 15.
        Assert.Equal(health - 15, Fight.Health);
        // Unlike a Draugr arrow, the thrown spear is left with no parent.
        Assert.Contains(Engine.Live<ArrowObject>(), a => a.name == "Surtr_Spear(Clone)" && a.transform.parent == null);
    }

    [Fact]
    public void GeyserLavaAndMeteorsHurt() {
        Fight.Enter();
        var geyser = Fight.One<LavaGeyser>();
        Fight.Place(Play.Tile(geyser).x, Play.Tile(geyser).y); // on the geyser: it bubbles, then erupts on its tile
        // While the geyser bubbles it does no harm, as the next assert shows. The eruption that
        // follows costs 10.
        Assert.True(Fight.Until(() => Support.Get<bool>(geyser, "bubbling"), 8));
        Assert.Equal(100f, Fight.Health);
        Assert.True(Fight.Until(() => Fight.Health < 100, 2));
        Assert.Equal(90f, Fight.Health);

        Fight.Place(38, 41);
        Play.Type("wait 0.2", "hold A 4");                     // into the lava: 15 a hit, none for 15 ticks after
        float health = Fight.Health;
        Assert.True(Fight.Until(() => Fight.Health < health, 1));
        Assert.Equal(health - 15, Fight.Health);
        // Ten frames later no second hit has landed, because the 15-tick gap has not yet passed.
        Engine.RunFrames(10);
        Assert.Equal(health - 15, Fight.Health);
        Engine.RunFrames(10);
        // After 20 frames the gap is over, so a second hit has taken 15 more: health - 30.
        Assert.Equal(health - 30, Fight.Health);

        Fight.Place(72, 15);                                   // among the meteor zones
        Assert.True(Fight.Until(() => Engine.Live<MeteorShadow>().Any(), 3.1f));
        var shadow = Fight.One<MeteorShadow>();
        // The meteor falls near the player and on one of the GameManager's meteor zones.
        Assert.True(Vector3.Distance(shadow.transform.position, Play.Player.transform.position) < 6);
        Assert.Contains(GameManager.Instance.meteorZones, z => z.transform.position == shadow.transform.position);
        // When the meteor lands, its shadow's sprite turns into the crater.
        Assert.True(Fight.Until(() => shadow.GetComponent<SpriteRenderer>().sprite.name == "Crater", 2));
    }

    [Fact]
    public void ABrokenGeyserThawsIntoOneEruptionCycle() {
        Fight.Enter();
        var geyser = Fight.One<LavaGeyser>();
        // The player stands beside the geyser rather than on it, so waiting for the eruption does
        // not hurt.
        Fight.Place(Play.Tile(geyser).x + 1, Play.Tile(geyser).y);
        Assert.True(Fight.Until(() => Support.Get<bool>(geyser, "erupting"), 8));
        geyser.Freeze(MaterialRef.Lava_Geyser_mat);           // as the ice blast does
        Assert.True(geyser.BreakGeyser());                     // as a swing does
        // One frame lets the break take effect before the thaw is watched.
        Engine.RunFrame();
        Func<GeyserTop> top = () => geyser.GetComponentInChildren<GeyserTop>();
        Assert.True(Fight.Until(() => top() != null, 8));
        var first = top();
        Play.Type("wait 1.5");
        // The same GeyserTop object is still there after 1.5 seconds, so the thaw started one
        // eruption cycle and did not spawn a second top.
        Assert.Same(first, top());
    }

    [Fact]
    public void BarsFollowDamageShowsAndThePlayerDiesAndComesBack() {
        Fight.Enter();
        // This goes through the pause and developer menus to turn on the enemy health bars, then
        // back to play.
        Play.Type("press Escape", "click Developer", "toggle EnemyHealth on", "click Back", "click Resume");
        var wolf = Fight.One<Wolf>();
        var bar = wolf.HealthBar;
        Fight.Place(40, 59);
        Play.Type("wait 0.1");
        Assert.Equal(1f, bar.GetComponent<CanvasGroup>().alpha);
        // The bar sits at the screen position of the wolf's HealthBarHolder, as projected by the
        // main camera.
        Assert.Equal(GameManager.Instance.MainCamera.WorldToScreenPoint(wolf.HealthBarHolder.position), bar.transform.position);

        var tile = new Vector3(46, 70, 0);
        Fight.Place(46, 70);                                   // far from the wolf; meteors on the player
        Play.Type("wait 0.1");
        // Away from the wolf the bar is hidden by its CanvasGroup alpha.
        Assert.Equal(0f, bar.GetComponent<CanvasGroup>().alpha);
        GameManager.Instance.SpawnSingleMeteor(tile);
        // Each meteor costs 50, so the first takes health from 100 to 50 and the second to 0.
        Assert.True(Fight.Until(() => Fight.DamageTexts().Contains("-50"), 1.5f));
        GameManager.Instance.SpawnSingleMeteor(tile);
        Play.Type("wait 0.4");
        GameManager.Instance.SpawnSingleMeteor(tile);          // this one hits a body at 0
        var player = Fight.Player;
        Assert.True(Fight.Until(() => player.IsDead, 1.5f));
        Assert.True(player.Animator.GetCurrentAnimatorStateInfo(0).IsName("Death"));
        // The third meteor hits a body already at 0 and shows "miss" instead of a number.
        Assert.True(Fight.Until(() => Fight.DamageTexts().Contains("miss"), 1));
        // A dead player's sprite is drawn at half alpha.
        Assert.True(Fight.Until(() => player.GetComponent<SpriteRenderer>().color.a == 0.5f, 2));
        // The null-conditional operator gives null while no fade screen exists, so the comparison
        // is false and Until keeps polling.
        Assert.True(Fight.Until(() => Play.Screen(ScreenPrefab.FadeScreen)?.GetComponent<CanvasGroup>().alpha == 1f, 3));
        Assert.True(Fight.Until(() => !player.IsDead, 4));
        // The player respawns on the start tile (46, 74) with full health and full alpha.
        Assert.Equal((46, 74), Play.Tile(player));
        Assert.Equal(100f, player.Health);
        Assert.Equal(1f, player.GetComponent<SpriteRenderer>().color.a);
        Assert.True(Fight.Until(() => Play.Screen(ScreenPrefab.FadeScreen) == null, 2));
    }

    [Fact]
    public void BossWavesComeAsEachIsClearedThenTheOutroAndGameOver() {
        Fight.Enter();
        var boss = Fight.One<Boss_Controller>();
        // These counts are taken before any wave, so the later asserts can measure what each wave
        // added.
        int geysers = Engine.Live<LavaGeyser>().Count(), zones = GameManager.Instance.meteorZones.Count;
        int spots = Support.Get<System.Collections.Generic.List<Vector3>>(boss, "enemySpawnCoordList").Count;
        // (55, 19) is five tiles above the anchor, inside the range of 6.
        Fight.Place(55, 19);                                   // within 6 of the anchor at (55, 14)
        Play.Type("wait 0.1");
        Assert.Equal(new[] { "Wolf(Clone)", "Wolf(Clone)" }, boss.livingEnemyList.Select(e => e.name));
        Fight.Clear(boss);
        Assert.Equal(new[] { "Draugr(Clone)", "Wolf(Clone)", "Wolf(Clone)" }, boss.livingEnemyList.Select(e => e.name));
        // The second wave also raises 10 to 14 new geysers.
        Assert.InRange(Engine.Live<LavaGeyser>().Count() - geysers, 10, 14);
        Assert.All(boss.livingEnemyList, e => {
            Assert.NotNull(e.HealthBar);
            // Every enemy in the wave spawns within 7 units of the anchor on each axis.
            Assert.InRange(Math.Abs(e.transform.position.x - 55), 0, 7);
            Assert.InRange(Math.Abs(e.transform.position.y - 14), 0, 7);
        });
        // The three enemies of the second wave stand on three different tiles.
        Assert.Equal(3, boss.livingEnemyList.Select(e => Play.Tile(e)).Distinct().Count());
        Fight.Clear(boss);
        Assert.Equal(new[] { "FireGiant(Clone)", "FireGiantSpear(Clone)" }, boss.livingEnemyList.Select(e => e.name));
        Assert.Equal(zones + spots, GameManager.Instance.meteorZones.Count);   // the geysers took none of the spots
        Fight.Clear(boss);
        // After the last wave, the journal is turned to its Closing page and the outro is shown.
        Assert.Equal(JournalPage.Closing, Play.Screen(ScreenPrefab.Journal).GetComponent<Journal>().CurrentPage);
        Assert.NotNull(Play.Screen(ScreenPrefab.OutroCutScene));
        Play.Type("press Escape");
        Assert.NotNull(Play.Screen(ScreenPrefab.FadeScreen));
        Play.Type("wait 1");
        // Escape starts the fade, and one second later the scene is GameOver.
        Assert.Equal("GameOver", Play.Scene);
    }

    // ---- the rules these rest on ----

    [Fact]
    public void PathSearchIsShortestReachesAnOccupiedEndAndFailsWhenWalledIn() {
        Fight.Enter();
        var gm = GameManager.Instance;
        // Round the rock at (42, 44) by its nearer side, end first and without the start.
        var path = gm.FindTraversablePath(new Vector3(42, 45, 0), new Vector3(42, 43, 0));
        // Four nodes, listed from the end back to the node next to the start.
        Assert.Equal(new[] { new Vector3(42, 43), new Vector3(41, 43), new Vector3(41, 44), new Vector3(41, 45) }, path);
        var draugr = new Vector3(50, 44, 0);
        Assert.True(gm.IsMapNodeOccupied(draugr));
        path = gm.FindTraversablePath(new Vector3(50, 47, 0), draugr);
        // A path may end on an occupied tile, here the Draugr's own tile.
        Assert.Equal(new[] { draugr, new Vector3(50, 45), new Vector3(50, 46) }, path);
        // The wolves' room is shut off from the Draugr's while the gates stand.
        Assert.Empty(gm.FindTraversablePath(new Vector3(44, 50, 0), new Vector3(44, 48, 0)));
    }

    [Fact]
    public void APlayerWhoDiesInLavaTurnsGhost() {
        Fight.Enter();
        // The player is left on this tile with no input and dies within 5 seconds.
        Fight.Place(36, 41);
        var player = Fight.Player;
        Assert.True(Fight.Until(() => player.IsDead, 5));
        Assert.True(Fight.Until(() => player.GetComponent<SpriteRenderer>().color.a == 0.5f, 2));
    }

    [Fact]
    public void TheNaudizWolfIsCountedOnceSoTheBarsToggleAfterItDies() {
        Fight.Enter();
        Fight.Place(57, 66);
        Play.Type("hold A 10", "wait 0.5", "press J");         // onto Naudiz: its wolf comes below it
        // Single throws unless exactly one wolf stands on (56, 65), so this also proves the pickup
        // spawned a single wolf.
        var wolf = Engine.Live<Wolf>().Single(w => Play.Tile(w) == (56, 65));
        wolf.ChangeHealth(-999, false);
        Assert.True(Fight.Until(() => wolf == null, 10));      // time runs slowed after the pickup
        Play.Type("press Escape", "click Developer", "toggle EnemyHealth on");
        // Turning the bars on after that wolf is gone must raise no exception anywhere in the
        // engine.
        Assert.Empty(Engine.Exceptions);
    }

    [Fact]
    public void EnemyStatesGoFromIdleToSpottedToAttackFleeUnsafeTilesAndThaw() {
        Fight.Enter();
        var wolf = Fight.One<Wolf>();
        var fsm = wolf.GetComponent<AIStateMachine>();
        Fight.Place(42, 55);
        // The loop below records each new state as it appears and stops at ATTACK. Its result is
        // ignored because the Equal below checks the whole sequence.
        var seen = new System.Collections.Generic.List<string> { Fight.State(wolf) };
        Fight.Until(() => {
            if (seen.Last() != Fight.State(wolf)) seen.Add(Fight.State(wolf));
            return seen.Last() == "ATTACK";
        }, 5);
        Assert.Equal(new[] { "IDLE", "SPOTTED", "ATTACK" }, seen);

        fsm.IsFrozen = true;                                   // as the ice blast does
        Engine.RunFrame();
        Assert.Equal("FROZEN", Fight.State(wolf));
        Assert.False(wolf.Animator.enabled);
        Play.Type("wait 5.9");
        // The freeze lasts about six seconds: the wolf is still frozen at 5.9 seconds and back to
        // ATTACK within half a second more.
        Assert.Equal("FROZEN", Fight.State(wolf));
        Assert.True(Fight.Until(() => Fight.State(wolf) == "ATTACK", 0.5f));
        Assert.True(wolf.Animator.enabled);
        // This waits for the current attack to end, so the hurt below lands outside an attack.
        Fight.Until(() => !Support.Get<bool>(fsm, "isAttacking"), 3);
        wolf.ChangeHealth(-1, true);                           // a flinch after the thaw
        Assert.True(Fight.Until(() => !Support.Get<bool>(fsm, "isCoroutineRunning"), 1));
        // A flinch after the thaw must not bring the freeze back or leave the Animator disabled.
        Assert.NotEqual("FROZEN", Fight.State(wolf));
        Assert.True(wolf.Animator.enabled);

        var tile = wolf.transform.position;
        GameManager.Instance.MarkNodeSafe(tile, false);        // as lava, an eruption or a meteor's shadow does
        Assert.True(Fight.Until(() => Fight.State(wolf) == "FLEE", 0.5f));
        Assert.True(Fight.Until(() => Fight.State(wolf) == "IDLE", 3));
        // The wolf fled off the unsafe tile and ended on a safe one.
        Assert.NotEqual(tile, wolf.transform.position);
        Assert.True(GameManager.Instance.IsMapNodeSafe(wolf.transform.position));
        Assert.True(GameManager.Instance.IsMapNodeOccupied(wolf.transform.position));   // its walk ends on a claimed tile

        fsm.IsFrozen = true;                                   // frozen, then its tile turns unsafe
        Engine.RunFrame();
        GameManager.Instance.MarkNodeSafe(wolf.transform.position, false);
        Play.Type("wait 1");
        Assert.Equal("FROZEN", Fight.State(wolf));
        // A wolf frozen on an unsafe tile stays frozen for the whole freeze, then thaws.
        Assert.True(Fight.Until(() => Fight.State(wolf) != "FROZEN", 5.5f));
        Play.Type("wait 0.5");
        Assert.NotEqual("FROZEN", Fight.State(wolf));          // thawed for good
        Assert.True(wolf.Animator.enabled);
    }

    [Fact]
    public void EveryKindOfEnemyFlinchesWhenHurt() {
        Fight.Enter();
        // The Flinch state is checked with no frame run in between, so the hurt must set the
        // animator state at once.
        foreach (var e in Engine.Live<Enemy>()) {             // each hands its hurt on to its state machine
            e.ChangeHealth(-1, false);
            Assert.True(e.Animator.GetCurrentAnimatorStateInfo(0).IsName("Flinch"), e.name);
        }
        var wolf = Fight.One<Wolf>();                          // a wolf yelps again once its last yelp is past
        // Waiting one second lets the first yelp finish. The Stop below makes sure nothing is
        // playing before the second hurt.
        Play.Type("wait 1");
        wolf.Audio.Stop();
        wolf.ChangeHealth(-1, false);
        Assert.True(wolf.Audio.isPlaying);
        Assert.StartsWith("WolfHurt", wolf.Audio.clip.name);
    }

    [Fact]
    public void AHitEnemyFlinchesThenFightsOnAtRestOrMidStep() {
        Fight.Enter();
        var wolf = Fight.One<Wolf>();
        var fsm = wolf.GetComponent<AIStateMachine>();
        Fight.Place(42, 55);                                   // it comes up below and bites
        Assert.True(Fight.Until(() => Fight.Health < 100, 5));
        // This waits for the bite to finish before the player turns down toward the wolf and
        // swings.
        Fight.Until(() => !Support.Get<bool>(fsm, "isAttacking"), 3);
        Play.Type("press S", "press Space");
        Assert.True(Fight.Until(() => wolf.Animator.GetCurrentAnimatorStateInfo(0).IsName("Flinch"), 0.5f));
        float health = Fight.Health;
        Assert.True(Fight.Until(() => Fight.Health < health, 3));       // and bites again

        Fight.Place(46, 57);
        Assert.True(Fight.Until(() => Support.Get<bool>(fsm, "isMoving"), 2));
        // Five frames into the step, so the hurt lands while the wolf is moving.
        Engine.RunFrames(5);
        wolf.ChangeHealth(-5, true);                           // a swing's recoil in mid-step
        Assert.True(wolf.Animator.GetCurrentAnimatorStateInfo(0).IsName("Flinch"));
        health = Fight.Health;
        Assert.True(Fight.Until(() => Fight.Health < health, 5));       // it comes on and bites again
    }

    [Fact]
    public void ArmoredGiantTakesHalfAndCanStillBeKilled() {
        Fight.Enter();
        var armored = Fight.One<FireGiant_Armored>();
        armored.ChangeHealth(-15, false);
        Assert.Equal(93f, armored.Health);                     // -15 halves to -7
        // -184 halves to -92, and 93 - 92 leaves 1.
        armored.ChangeHealth(-184, false);
        Assert.Equal(1f, armored.Health);
        // -20 halves to -10, which is more than the 1 left, so the giant dies and drops a health
        // pickup.
        armored.ChangeHealth(-20, false);
        Assert.True(armored.IsDead);
        Assert.Equal("Health_Pickup_collectible(Clone)", Fight.One<Collectable>().name);
    }

    [Fact]
    public void ArmoredGiantWalksBackToItsPostOnceThePlayerIsDown() {
        Fight.Enter();
        var armored = Fight.One<FireGiant_Armored>();
        // The player is left with 10 health, so the giant's first hits kill it.
        Fight.Player.ChangeHealth(-90, false);
        Fight.Place(75, 54);                                   // three tiles below it: it hears the player
        Assert.True(Fight.Until(() => Fight.Player.IsDead, 12));
        // When the player died, the giant had come two tiles down from its post at (75, 57).
        Assert.Equal((75, 55), Play.Tile(armored));
        Assert.True(Fight.Until(() => Play.Tile(armored) == (75, 57), 12));
        Play.Type("wait 5");
        Assert.Equal(new Vector3(75, 57, 0), armored.transform.position);
        // Back on its post, it settles in IDLE.
        Assert.Equal("IDLE", Fight.State(armored));
    }

    [Fact]
    public void MeteorCratersGroundAndHurtsOrSinksInLava() {
        Fight.Enter();
        Fight.Place(38, 41);
        GameManager.Instance.SpawnSingleMeteor(new Vector3(38, 41, 0));   // on the player, on ground
        GameManager.Instance.SpawnSingleMeteor(new Vector3(37, 41, 0));   // beside, on lava
        Play.Type("wait 1.5");
        // ToDictionary throws on a repeated tile, so this also checks there is one shadow per
        // tile.
        var shadows = Engine.Live<MeteorShadow>().ToDictionary(m => Play.Tile(m));
        var ground = shadows[(38, 41)].GetComponent<SpriteRenderer>();
        var lava = shadows[(37, 41)].GetComponent<SpriteRenderer>();
        // Only the meteor on the player's tile hurt it: 100 - 50.
        Assert.Equal(50f, Fight.Health);
        Assert.Equal("Crater", ground.sprite.name);
        Assert.True(ground.enabled);
        Assert.Equal("MeteorShadow", lava.sprite.name);
        Assert.False(lava.enabled);
        // A meteor that falls on lava hides its shadow, never shows a crater and sets the
        // animator's Lava flag.
        Assert.True(Support.Get<Animator>(shadows[(37, 41)], "meteorAnimator").GetBool("Lava"));
    }

    [Fact]
    public void AClearedWaveBringsTheNextAtOnceAndItsOldDelayBringsNoOther() {
        Fight.Enter();
        var boss = Fight.One<Boss_Controller>();
        Fight.Place(55, 19);
        Play.Type("wait 0.1");
        Fight.Clear(boss);
        Assert.Equal(3, boss.livingEnemyList.Count);
        Fight.Place(46, 74);                                   // back to the start, out of the wave's reach
        Play.Type("wait 20");                                  // the first wave's delay
        // Once the first wave's delay has passed, there is still only the second wave, and the
        // wave index stays at 1.
        Assert.Equal(3, boss.livingEnemyList.Count);
        Assert.Equal(1, Support.Get<int>(boss, "waveIndex"));
    }
}

/// Moves and reads for the fight tests; they play the Main scene with the intro closed.
static class Fight {
    /// <summary>
    /// Clicking Start leaves the main menu, and J closes the journal that the intro leaves open.
    /// </summary>
    public static void Enter() { Play.Start(); Play.Type("click Start", "press J"); }
    public static Player Player { get { return Play.Player.GetComponent<Player>(); } }
    public static float Health { get { return Player.Health; } }
    public static T One<T>() { return Engine.Live<T>().First(); }
    /// <summary>
    /// The private myState field is read by name, and its text form is compared with names such as
    /// IDLE and ATTACK.
    /// </summary>
    public static string State(Enemy e) { return Support.Get<object>(e.GetComponent<AIStateMachine>(), "myState").ToString(); }
    public static string[] DamageTexts() {
        // Damage numbers are found as live Text objects named after the DamageText prefab's clone.
        return Engine.Live<Text>().Where(t => t.name == "DamageText(Clone)").Select(t => t.text).ToArray();
    }

    /// Puts the player on a tile as the game does when it respawns it: the map's occupancy follows.
    public static void Place(int x, int y) {
        // The old tile is freed before the move and the new one claimed after it. Otherwise the
        // tile left behind would stay marked occupied for path searches.
        GameManager.Instance.MarkNodeOccupied(Play.Player.transform.position, false);
        Play.Player.transform.position = new Vector3(x, y, 0);
        GameManager.Instance.MarkNodeOccupied(Play.Player.transform.position, true);
    }

    /// Runs frames until the condition holds, for at most the given seconds.
    public static bool Until(Func<bool> done, float seconds) {
        // The loop runs at most seconds / FrameTime frames and stops early once the condition
        // holds. For example, with a frame time of 1/60 s, a limit of 2 seconds allows 120 frames.
        for (int i = 0; i < seconds / Engine.FrameTime && !done(); i++) Engine.RunFrame();
        // The condition is checked again, so the result is true if it held from the start (with no
        // frames run) or after the last frame.
        return done();
    }

    /// Kills the boss's living wave as a fire blast would, and waits for the bodies to go.
    public static void Clear(Boss_Controller boss) {
        // The loop goes over a copy, so it is unaffected if the deaths change livingEnemyList, and
        // -999 exceeds any health.
        foreach (var e in boss.livingEnemyList.ToList()) e.ChangeHealth(-999, false);
        // 1.5 seconds is the time a body takes to be removed, as the wolf test shows.
        Play.Type("wait 1.5");
    }
}
