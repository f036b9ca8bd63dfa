/*
 * Runs the game end to end through Program and Engine. Each test opens a scene, advances frames
 * with Program.Wait or Engine.Frame, and holds keys, presses Fire1 or sends the messages a button
 * would. It then checks scene names, labels, sliders and components. One second of Program.Wait is
 * ten 0.1 s frames, and the game clock's pace is measured against that. Text, Slider, Notes, Skip
 * and Fresh are inherited helpers.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class JobTests : Play {
    [Fact]
    public void J1_BootMakesOneKeptCoreAndLoadsTheTitleAfterThreeSeconds() {
        if (Fresh()) return;
        Program.Start("SplashScene");
        // After 29 frames the splash is still loaded and after 32 the title is, so the splash
        // timer plus the frame a pending load waits ends between the two.
        Program.Wait(2.9f);
        Assert.Equal("SplashScene", Application.loadedLevelName);
        Program.Wait(0.3f);
        Assert.Equal("TitleScreenScene", Application.loadedLevelName);
        Program.Send("Play", "ButtonPressed");
        Program.Wait(0.2f);
        // Engine.Copy names the instantiated Core prefab Core(Clone); after three scenes, each
        // with a CoreLoader, exactly one is live.
        Assert.Single(Engine.Live(), g => g.name == "Core(Clone)");
    }

    [Fact]
    public void J2_ButtonsLoadScenesAndTheirStatesShowOrHideThePanels() {
        if (Fresh()) return;
        Start("TitleScreenScene");
        // Find sees only active objects, so the title screen has no active panels. Home shows
        // them, GameScene hides them, and Food and Work show them again.
        Assert.Null(GameObject.Find("BottomPanel"));
        Assert.Null(GameObject.Find("NotificationPanel"));
        Program.Send("Play", "ButtonPressed");
        Program.Wait(0.1f);
        Assert.Equal("HomeScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("BottomPanel"));
        Assert.NotNull(GameObject.Find("NotificationPanel"));
        Program.Send("Computer", "ButtonPressed");
        Program.Wait(0.1f);
        Assert.True(GameStateFsm.IsInGameState());
        Assert.Null(GameObject.Find("BottomPanel"));
        Assert.Null(GameObject.Find("NotificationPanel"));
        Program.Send("Logout", "ButtonPressed");
        Program.Wait(0.1f);
        Program.Send("Kitchen", "LoadFood");
        Program.Wait(0.1f);
        Assert.Equal("FoodScene", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("NotificationPanel"));
        Program.Send("Home", "LoadHome");
        Program.Wait(0.1f);
        Program.Send("Work", "ButtonPressed");
        Program.Wait(0.1f);
        Assert.True(GameStateFsm.IsAtWork());
        Assert.NotNull(GameObject.Find("BottomPanel"));
    }

    [Fact]
    public void J3_LoginHidesTheSplashAndQuitEndsTheRun() {
        if (Fresh()) return;
        var output = new StringWriter();
        Program.Run("GameScene", new StringReader("wait 0.1\nsend Login LoadGame\nwait 0.1\nsend Login Quit\nwait 1\n"), output);
        // Run writes one screen at start and one after each wait, and none once Quit has ended the
        // game. Splitting on the marker leaves an empty first piece, so there are four pieces: the
        // start screen, the screen still showing the splash, and the screen after login.
        var screens = output.ToString().Split("== ");
        Assert.Equal(4, screens.Length);
        Assert.Contains("WoaSplashScreen", screens[2]);
        Assert.DoesNotContain("WoaSplashScreen", screens[3]);
    }

    [Fact]
    public void J4_TheClockRunsTwoMinutesASecondAndAHundredWhileFOrASkip() {
        if (Fresh()) return;
        Start("HomeScene");
        Assert.Equal(new[] { "06 : 00 ", "am", "Monday" }, new[] { Text("Clock"), Text("day and night"), Text("Calendar") });
        var before = Clock.CurrentTime();
        Program.Wait(1);
        // Ten frames move the clock 2 game minutes; holding F makes the next second worth 100
        // minutes, 102 in all.
        Assert.Equal(2, (Clock.CurrentTime() - before).TotalMinutes, 3);
        Engine.Hold("F");
        Program.Wait(1);
        Engine.Release("F");
        Assert.Equal(102, (Clock.CurrentTime() - before).TotalMinutes, 3);
        Clock.AdvanceTimeBy(TimeSpan.FromHours(5));
        Program.Wait(1);
        // Even after AdvanceTimeBy of five hours, one more second adds only 100 minutes, reaching
        // 202.
        Assert.Equal(202, (Clock.CurrentTime() - before).TotalMinutes, 3);
        // 202 minutes after 6:00 is 9:22. Four hours more is 13:22, shown as 01 pm, and twelve
        // hours after that is 1:22 am on Tuesday.
        Skip(TimeSpan.FromHours(4));
        Assert.Equal(new[] { "pm", "Monday" }, new[] { Text("day and night"), Text("Calendar") });
        Assert.StartsWith("01 : ", Text("Clock"));
        Skip(TimeSpan.FromHours(12));
        Assert.Equal(new[] { "am", "Tuesday" }, new[] { Text("day and night"), Text("Calendar") });
    }

    [Fact]
    public void J5_NeedsDrainByStateOnTheSlidersAndMoneyShowsAsCurrency() {
        if (Fresh()) return;
        Start("FoodScene");
        Program.Wait(5);
        // In FoodScene five seconds take energy from 1 to 0.98 and leave food at 0.5; six seconds
        // holding F empty the energy bar.
        Assert.Equal(0.98f, Slider("Energy"), 3);
        Assert.Equal(0.5f, Slider("Food"), 3);
        Engine.Hold("F");
        Program.Wait(6);
        Engine.Release("F");
        Assert.Equal(0f, Slider("Energy"));
        Program.Send("Home", "LoadHome");
        Program.Wait(5);
        // Back home, food is what drains, to 0.49 after five seconds and still above 0.47 after
        // two skipped hours; money reads $300.00 under en-US.
        Assert.Equal(0.49f, Slider("Food"), 3);
        Skip(TimeSpan.FromHours(2));
        Assert.True(Slider("Food") > 0.47f);
        Assert.Equal("$300.00", Text("Money"));
    }

    [Fact]
    public void J6_ThePanelListsEarliestFirstMovesAClashAndDropsLateNotices() {
        if (Fresh()) return;
        Start("HomeScene");
        NotificationManager.AddNewNotification(new PayRent(new TimeSpan(8, 0, 0), "Clash."));
        // Notices are ordered by time with midnight rent last; the new notice at 8:00 clashes with
        // work and is listed at 8:10.
        Assert.Equal(new[] { "8:00AM - Go to work.", "8:10AM - Clash.", "6:00PM - Be online for the Guild Meeting.", "12:00AM - Pay $500 rent to the landlord." }, Notes());
        // 140 minutes after 6:00 is 8:20, so both morning notices have passed and are dropped, and
        // a noon warning to get to work appears.
        Skip(TimeSpan.FromMinutes(140));
        Assert.DoesNotContain("8:00AM - Go to work.", Notes());
        Assert.DoesNotContain("8:10AM - Clash.", Notes());
        Assert.Contains("12:00PM - GET TO WORK OR YOU'LL BE FIRED!", Notes());
    }

    [Fact]
    public void J7_TheDayQueuesWorkGuildAndRentThenThePetAfter85Minutes() {
        if (Fresh()) return;
        Start("HomeScene");
        Assert.Equal(new[] { "8:00AM - Go to work.", "6:00PM - Be online for the Guild Meeting.", "12:00AM - Pay $500 rent to the landlord." }, Notes());
        // 42 s are 84 game minutes and still give three notices; 1.5 s more make 87, past the 85
        // at which the pet notice for 8:25 appears second.
        Program.Wait(42);
        Assert.Equal(3, Notes().Length);
        Program.Wait(1.5f);
        Assert.Equal("8:25AM - Your pet dragon is getting hungry. Log into WoA to feed him!", Notes()[1]);
    }

    [Fact]
    public void J11_UnpaidRentShowsTheNoticeAndLosesTheApartment() {
        if (Fresh()) return;
        Start("HomeScene");
        Assert.NotNull(GameObject.Find("RentNotice"));
        // Fire1 is down only on the frame after Press, and that frame closes the rent notice shown
        // on arrival.
        Engine.Press("Fire1");
        Program.Wait(0.1f);
        Assert.Null(GameObject.Find("RentNotice"));
        Assert.NotNull(GameObject.Find("RoomBelongings"));
        // Eighteen hours from 6:00 is midnight, when rent falls due unpaid. The landlord speaks,
        // and the home reached again through the kitchen has lost RoomBelongings but keeps
        // HallBelongings.
        Skip(TimeSpan.FromHours(18));
        Assert.StartsWith("Landlord: No payment equals no appartment.", Text("DialogText"));
        Program.Send("Kitchen", "LoadFood");
        Program.Wait(0.1f);
        Program.Send("Home", "LoadHome");
        Program.Wait(0.1f);
        Assert.Null(GameObject.Find("RoomBelongings"));
        Assert.NotNull(GameObject.Find("HallBelongings"));
    }

    [Fact]
    public void J12_ADialogShowsItsSpeakerAndFire1HidesIt() {
        if (Fresh()) return;
        Start("HomeScene");
        var portrait = GUIManager.Instance.DialogPanel.transform.FindChild("Image").GetComponent<Image>();
        GUIManager.Instance.Dialog("Hello.", GUIManager.Instance.Boss);
        Assert.Equal("Boss: Hello.", Text("DialogText"));
        Assert.Equal("Boss", portrait.sprite.name);
        GUIManager.Instance.Dialog("Psst.");
        Assert.Equal("Psst.", Text("DialogText"));
        // Without a speaker the portrait has no sprite; the bool check is false for null or
        // destroyed.
        Assert.False(portrait.sprite);
        Engine.Press("Fire1");
        Program.Wait(0.1f);
        Assert.Null(GameObject.Find("DialogPanel"));
    }

    [Fact]
    public void J13_HungerAndExhaustionTogetherLoadTheDeathScene() {
        if (Fresh()) return;
        Start("WorkScene");
        Engine.Hold("F");
        // Holding F at work brings death, and the DeathScene load, between 4.2 and 4.8 seconds.
        Program.Wait(4.2f);
        Assert.Equal("WorkScene", Application.loadedLevelName);
        Program.Wait(0.6f);
        Assert.Equal("DeathScene", Application.loadedLevelName);
    }

    static Box[] Boxes() { return UnityEngine.Object.FindObjectsOfType<Box>(); }

    /// <summary>
    /// A box counts once its Start has given direction a value in place of the zero char, and while
    /// it is still unstamped.
    /// </summary>
    static void WaitForBoxes(int count) {
        while (Boxes().Count(b => b.direction != '\0' && !b.stamped) < count) Program.Wait(0.1f);
    }

    [Fact]
    public void J14_TheMatchingArrowStampsTheOldestBoxOncePerPressAndAMissCounts() {
        if (Fresh()) return;
        Start("WorkScene");
        // Frames of 1/60 s, at most 400 of them, until the first box exists.
        for (int frame = 0; frame < 400 && Boxes().Length == 0; frame++) Engine.Frame(1 / 60f);
        Assert.NotEmpty(Boxes());
        WaitForBoxes(2);
        // Boxes come in spawn order, so these are the two oldest, and both are set to U so the
        // next press matches both.
        Boxes()[0].direction = Boxes()[1].direction = 'U';
        Engine.Hold("down");
        Program.Wait(0.1f);
        Assert.Equal("Stamped: 0", Text("Stamped"));
        Engine.Release("down");
        Engine.Hold("up");
        // Holding up for three frames stamps only once, and only the oldest box. The stamp adds
        // one dollar and plays one of the three stamp clips.
        Program.Wait(0.3f);
        Assert.Equal("Stamped: 1", Text("Stamped"));
        Assert.Equal(new[] { true, false }, Boxes().Select(b => b.stamped));
        Assert.Equal("$301.00", Text("Money"));
        var sound = GameObject.Find("BoxSpawn").GetComponent<AudioSource>();
        Assert.True(sound.isPlaying);
        Assert.Contains(sound.clip, GameObject.Find("BoxSpawn").GetComponent<BoxSpawn>().stamp_sounds);
        Engine.Release("up");
        Program.Wait(0.1f);
        // Releasing and holding again is a new press, which stamps the second box.
        Engine.Hold("up");
        Program.Wait(0.1f);
        Engine.Release("up");
        Assert.Equal("Stamped: 2", Text("Stamped"));
        while (Clock.CurrentTime() < new TimeSpan(6, 40, 0)) Program.Wait(0.1f);
        Assert.Equal("Missed: 0", Text("Missed"));
        Program.Wait(20);
        Assert.Equal("Missed: 1", Text("Missed"));
    }

    [Fact]
    public void J14_EachTenStampsSpeedTheConveyorsAndBoxesUp() {
        if (Fresh()) return;
        Start("WorkScene");
        for (int stamps = 0; stamps < 10; stamps++) {
            WaitForBoxes(1);
            // The oldest unstamped box picks the arrow: U, D, L and R map to up, down, left and
            // right.
            var key = new[] { "up", "down", "left", "right" }["UDLR".IndexOf(Boxes().First(b => !b.stamped).direction)];
            Engine.Hold(key);
            Program.Wait(0.1f);
            Engine.Release(key);
            Program.Wait(0.1f);
        }
        Assert.Equal("Stamped: 10", Text("Stamped"));
        // After ten stamps the second conveyor and every live box move at 11 instead of 10.
        Assert.Equal(11, GameObject.Find("conveyor2").GetComponent<Conveyor>().speed);
        Assert.All(Boxes(), b => Assert.Equal(11, b.speed));
    }

    [Fact]
    public void J15_TheWorkScoreShowsStampedAndMissed() {
        if (Fresh()) return;
        Start("WorkScene");
        // The two score lines are joined by a CR LF pair.
        Assert.Equal("Stamped: 0\r\nMissed: 0", GameObject.Find("WorkScore").GetComponent<GUIText>().text);
    }

    [Fact]
    public void J16_TheEnemyChasesAttacksAndLeavesDeathAndXpWhenHit() {
        if (Fresh()) return;
        Start("GameScene");
        var enemy = GameObject.Find("Enemy");
        var animator = enemy.GetComponent<Animator>();
        // On the first frame the enemy, spawned at x 15, already walks toward the player at 0;
        // within a second it stops and triggers Attack.
        Assert.True(animator.bools["Walking"]);
        Assert.True(enemy.transform.position.x < 15);
        Program.Wait(1);
        Assert.False(animator.bools["Walking"]);
        Assert.Contains("Attack", animator.triggers);
        var at = enemy.transform.position;
        // The hit removes the enemy and leaves a Death clone at its x and an XP clone 5 units
        // higher.
        Program.Send("Enemy", "ApplyDamage");
        Program.Wait(0.1f);
        Assert.Null(GameObject.Find("Enemy"));
        Assert.Equal(at.x, GameObject.Find("Death(Clone)").transform.position.x);
        Assert.Equal(at.y + 5, GameObject.Find("XP(Clone)").transform.position.y);
    }

    [Fact]
    public void J17_TheTownPlacesThePlayerAtTheEntranceTheCoreWasTold() {
        if (Fresh()) return;
        Start("TownScene");
        // LeftHouse puts the player at the Home Enterance, x -40.
        Assert.Equal(-40, GameObject.FindGameObjectWithTag("Player").transform.position.x);
    }
}
