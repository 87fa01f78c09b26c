/*
 * These tests drive the ship screen, started with StartAt(3) after saved data is prepared through
 * Saved, by sending Do commands that click or type into objects named in the scene. They then
 * check the outcome through the game's singletons (SelectorController, RENDATIA_WindowManager,
 * UIManager, Overseer, ShipScreenInit) and through PlayerPrefs keys named after each figure.
 * CrewTests covers selecting figures, entering names in WindowAdd, the row limit, skipping and the
 * tutorial order. CallAndReminderTests covers WindowCall and the call reminders kept under
 * "<name>_need_call" keys. Run is called between steps before checking windows that appear later.
 */
using RENDATIA;
using UnityEngine;
using Xunit;

public class CrewTests : GameTest
{
    static RENDATIA_WindowManager Windows => RENDATIA_WindowManager.I;
    static HumanFigure Figure(string name) => Get<HumanFigure>(name);

    /// <summary>
    /// A click on a figure toggles its selection, so the second click must deselect it. With the
    /// figure selected, SelectionTitle opens WindowAdd, and AddMore reveals row 1. After AddDone
    /// the names must appear in the PlayerPrefs key named after the figure. A second StartAt(3)
    /// must give back Anna then Boris in that order.
    /// </summary>
    [Fact]
    public void FigureIsSelectedCalledFilledSavedAndLoadedBack()
    {
        Saved.FullCrew();
        StartAt(3);
        Assert.True(ShipScreenInit.I.ScreenIsUnlock);

        Do("click Figure_Friends");
        Assert.True(SelectorController.I.AlreadySelect(Figure("Figure_Friends")));
        Do("click Figure_Friends");
        Assert.False(SelectorController.I.AlreadySelect(Figure("Figure_Friends")));

        Do("click Figure_Friends");
        Do("click SelectionTitle");
        Assert.True(Windows.IsOpen("WindowAdd"));
        Do("type AddRow0 Anna");
        Do("click AddMore");
        Do("type AddRow1 Boris");
        Do("click AddDone");

        Assert.False(Windows.IsOpen("WindowAdd"));
        Assert.True(Figure("Figure_Friends").SpriteRenderer.enabled);
        Assert.Contains("Boris", PlayerPrefs.GetString("Figure_Friends"));

        StartAt(3);
        Assert.Equal(new[] { "Anna", "Boris" }, Figure("Figure_Friends").Humans.Select(h => h.Name));
    }

    /// <summary>
    /// After one AddMore, row 3 must still be hidden, and emptying row 1's text must hide that row
    /// at once, without any click. For Friends, i runs from 0 to 8, typing into AddRow0 to AddRow8.
    /// Each AddMore reveals the next row, so the ninth reveals AddRow9, the tenth row, and AddMore
    /// must then be disabled.
    /// </summary>
    [Fact]
    public void ListedFigureRowsGrowUpToTenAndHideWhenEmptied()
    {
        Saved.FullCrew();
        StartAt(3);
        UIManager.I.OpenWindowAdd(Figure("Figure_Family"));
        Run(0.5f);
        Do("click AddMore");
        Assert.False(Obj("AddRow3").activeSelf);
        Get<CustomInputField>("AddRow1").Text = "";
        Assert.False(Obj("AddRow1").activeSelf);
        Do("click AddDone");

        UIManager.I.OpenWindowAdd(Figure("Figure_Friends"));
        Run(0.5f);
        for (int i = 0; i < 9; i++)
        {
            Do($"type AddRow{i} Friend{i}");
            Do("click AddMore");
        }
        Assert.True(Obj("AddRow9").activeSelf);
        Assert.False(Get<UnityEngine.UI.Button>("AddMore").interactable);
    }

    [Fact]
    public void SkippableFigureClosedEmptyIsSkippedAndOnlyHandFilledFiguresOpenTheField()
    {
        Saved.FullCrew();
        StartAt(3);
        bool skipped = false;
        // The listener is attached before the window opens, so it also catches a skip raised when
        // AddDone closes the empty window.
        Figure("Figure_Supporter").OnSkippedHumanFigure.AddListener(() => skipped = true);
        UIManager.I.OpenWindowAdd(Figure("Figure_Supporter"));
        Run(0.5f);
        Do("click AddDone");
        Assert.True(Figure("Figure_Supporter").Skipped && skipped);
        Assert.False(Windows.IsOpen("WindowAdd"));

        // The same input is given to both figures. The pencil must leave the field active only for
        // Figure_Mentor, the figure flagged true. The window is closed directly so the next figure
        // opens in a fresh WindowAdd.
        foreach (var (figure, handFilled) in new[] { ("Figure_Money", false), ("Figure_Mentor", true) })
        {
            UIManager.I.OpenWindowAdd(Figure(figure));
            Run(0.5f);
            Do("type AddRow0 Someone");
            Do("click AddRow0Pencil");
            Assert.Equal(handFilled, Get<CustomInputField>("AddRow0").IsActive);
            RENDATIA_WindowManager.I.CloseWindow(null, null, "WindowAdd", false);
        }
    }

    /// <summary>
    /// With only the user saved, the screen is locked and Family pulses, and after the wait
    /// WindowAdd must open on Family. AddDone with an empty second row shows AddRow1Warning instead
    /// of closing. After Dad is added, the next figure must be Friends. The test then answers the
    /// remaining windows until WindowCommon1, and the screen stays locked until Common1Button is
    /// clicked.
    /// </summary>
    [Fact]
    public void TutorialLocksTheScreenAndWalksEmptyFiguresInOrder()
    {
        Saved.User();
        StartAt(3);
        Assert.False(ShipScreenInit.I.ScreenIsUnlock);
        Assert.True(Figure("Figure_Family").IsPulsate);

        Run(3.5f);
        Assert.Equal(Figure("Figure_Family"), UIManager.I.WindowAdd.GetCurrentHumanFigure());
        Do("type AddRow0 Mom");
        Do("click AddMore");
        Do("click AddDone");
        Assert.True(Obj("AddRow1Warning").activeSelf);
        Do("type AddRow1 Dad");
        Do("click AddDone");
        Run(3.5f);
        Assert.Equal(Figure("Figure_Friends"), UIManager.I.WindowAdd.GetCurrentHumanFigure());
        Do("click AddDone");
        Run(3.5f);
        Do("type AddRow0 Sergei");
        Do("click AddDone");
        Run(3.5f);
        Do("click AddDone");
        Run(3.5f);
        Assert.True(Windows.IsOpen("WindowCommon1"));
        Assert.False(ShipScreenInit.I.ScreenIsUnlock);
        Do("click Common1Button");
        Run(0.5f);

        Assert.True(ShipScreenInit.I.ScreenIsUnlock);
        Assert.True(Overseer.I.AllHumansFilled());
    }
}

public class CallAndReminderTests : GameTest
{
    static HumanFigure Figure(string name) => Get<HumanFigure>(name);

    /// <summary>
    /// With four Family names, the window reached through SelectionTitle must be WindowCall rather
    /// than WindowAdd. It shows HumanButton0 to HumanButton3 and hides button 4. CallEdit must
    /// reopen WindowAdd on the same figure, and replacing row 0 with Zoe must change the first
    /// button's initial to Z.
    /// </summary>
    [Fact]
    public void CallWindowShowsPeopleMovesToTheLastAndEditsThroughWindowAdd()
    {
        Saved.User(("Figure_Family", new[] { "Ann", "Bob", "Cid", "Dan" }), ("Figure_Mentor", new[] { "Sergei" }));
        StartAt(3);
        Do("click Figure_Family");
        Do("click SelectionTitle");
        Assert.True(RENDATIA.RENDATIA_WindowManager.I.IsOpen("WindowCall"));
        // The call text may be either line, so the test accepts both.
        Assert.Contains(Get<TMPro.TextMeshProUGUI>("CallText").text, new[] { "We are always with you!", "Family is on board." });
        Assert.False(Obj("HumanButton4").activeSelf);

        Do("click HumanButton3");
        Assert.Equal("Dan", Get<TMPro.TextMeshProUGUI>("CallHumanName").text);
        Assert.Equal(3, UIManager.I.WindowCall.SelectedIndex);

        Do("click CallEdit");
        Assert.True(RENDATIA.RENDATIA_WindowManager.I.IsOpen("WindowAdd"));
        Assert.Equal(Figure("Figure_Family"), UIManager.I.WindowAdd.GetCurrentHumanFigure());
        Do("type AddRow0 Zoe");
        Do("click AddDone");
        Do("click Figure_Family");
        Do("click Figure_Family");
        Do("click SelectionTitle");
        Assert.Equal("Z", Get<TMPro.TextMeshProUGUI>("HumanButton0Initial").text);
    }

    [Fact]
    public void NewCalendarDayPingsTheCrewAndAnUnansweredPingIsAskedFirstNextTimeAndAPingedPartIsAnsweredByItsTap()
    {
        Saved.FullCrew();
        StartAt(3);
        // Today at 00:00:01 is the same calendar day, so regaining focus must ping nobody.
        UserData.I.TicksRefresh = DateTime.Today.AddSeconds(1).Ticks;
        Engine.Focus(true);
        Run(0.5f);
        Assert.DoesNotContain(Overseer.I.Humans, h => PlayerPrefs.HasKey(h.name + "_need_call"));

        // One minute before midnight is the previous day, so exactly one figure must get a
        // _need_call key; Single fails if none or several do.
        UserData.I.TicksRefresh = DateTime.Today.AddMinutes(-1).Ticks;
        Engine.Focus(true);
        Run(0.5f);
        var pinged = Overseer.I.Humans.Single(h => PlayerPrefs.HasKey(h.name + "_need_call"));
        Assert.True(pinged.IsPulsate && pinged.IsFilled());

        // After a restart with a refresh a day back, the unanswered figure must pulse again, and
        // clicking it answers the ping by removing its key.
        Engine.Quit();
        StartAt(3);
        UserData.I.TicksRefresh = DateTime.Today.AddDays(-1).Ticks;
        Engine.Focus(true);
        Run(0.5f);
        Assert.True(Figure(pinged.name).IsPulsate);
        Do("click " + pinged.name);
        Assert.False(PlayerPrefs.HasKey(pinged.name + "_need_call"));

        PlayerPrefs.SetString("Part_Radio_need_call", "true");
        // The part must pulse straight after the coroutine starts, with no Run in between.
        Overseer.I.StartCoroutine(Overseer.I.PingLaw(1));
        Assert.True(Get<ButtonShip>("Part_Radio").IsPulsate);
        Do("click Part_Radio");
        Assert.False(PlayerPrefs.HasKey("Part_Radio_need_call"));
        Assert.False(Get<ButtonShip>("Part_Radio").IsPulsate);
    }

    [Fact]
    public void PingsLeftOnAFigureEmptiedSinceAreAnsweredAndTheFilledOnesArePingedNext()
    {
        Saved.FullCrew();
        PlayerPrefs.SetString("TicksRefresh", DateTime.Now.AddDays(-1).Ticks.ToString());
        foreach (var name in new[] { "Figure_Family", "Figure_Friends", "Figure_Mentor" })
            PlayerPrefs.SetString(name + "_need_call", "true");
        StartAt(3);
        Do("click Figure_Family");
        Do("click Figure_Friends");
        // The third click runs on a task with a ten-second limit, so a hang fails this assertion
        // with its message instead of blocking the run.
        Assert.True(Task.Run(() => Do("click Figure_Mentor")).Wait(TimeSpan.FromSeconds(10)), "the pings hang");
        Assert.Contains(Overseer.I.Humans, h => h.IsPulsate && h.IsFilled());
    }

    /// <summary>
    /// With Family, Friends and Supporter saved, the tutorial must have a WindowAdd open after four
    /// seconds, and the name is entered there. Figure_Money then pulses, and clicking it must open
    /// WindowCommon1 while the screen stays locked until Common1Button.
    /// </summary>
    [Fact]
    public void TutorialWaitsForTheMoneyMessageTheFigureOpened()
    {
        Saved.User(("Figure_Family", new[] { "Mom" }), ("Figure_Friends", new[] { "Ann" }), ("Figure_Supporter", new[] { "Max" }));
        StartAt(3);
        Run(4f);
        Do("type AddRow0 Sergei");
        Do("click AddDone");
        Run(0.5f);
        Assert.True(Figure("Figure_Money").IsPulsate);
        Do("click Figure_Money");
        Run(1f);
        Assert.True(RENDATIA.RENDATIA_WindowManager.I.IsOpen("WindowCommon1"));
        Assert.False(ShipScreenInit.I.ScreenIsUnlock);
        Do("click Common1Button");
        Assert.True(ShipScreenInit.I.ScreenIsUnlock);
    }
}
