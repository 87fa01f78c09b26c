/*
 * Covers persistence and small helpers on the ship scene. These include localized labels, settings
 * that survive Engine.Quit, reminders scheduled on focus loss, the key and console cheats, click
 * volume, the blur behind windows, feedback field sizing, name capitalisation and the percentage
 * bar. Most tests start at scene 3 after Saved.FullCrew so the ship can be used.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SavingAndHelpersTests : GameTest
{
    [Fact]
    public void LocalizedItemsShowTheLanguageStringWithLineBreaksAlsoWhenMadeBeforeItLoaded()
    {
        Saved.FullCrew();
        StartAt(3);
        RENDATIA_WindowManager.I.OpenWindow(null, null, "WindowStartFill");
        Assert.Equal("Your ship needs a crew." + Environment.NewLine + "Let's fill it!", Get<Text>("StartFillText").text);

        // While the localization manager is marked uninitialised, a newly made label keeps empty
        // text; once isInit is set back, the next frames fill it, so items created early still get
        // their string.
        RENDATIA_LocalizationManager.I.isInit = false;
        var early = new GameObject("EarlyLabel");
        var tmp = early.AddComponent<TMPro.TextMeshPro>();
        Host.Build.Set(early.AddComponent<RENDATIA_TMPItem>(), "stringId", "btn_next");
        Run(0.1f);
        Assert.Equal("", tmp.text);
        RENDATIA_LocalizationManager.I.isInit = true;
        Run(0.1f);
        Assert.Equal("Next", tmp.text);
    }

    [Fact]
    public void SettingsSurviveARestartTheFirstLaunchClearsRemindersAndFocusLossSchedulesOneADay()
    {
        Start();
        // A fresh data folder counts as a first launch, which logs the marker line and cancels
        // notifications.
        Assert.Contains(Log, l => l.Contains("Console: ") && l.Contains("(Первый запуск)"));
        Assert.Contains(Log, l => l.StartsWith("[log] Notifications cancelled"));

        Saved.FullCrew();
        StartAt(3);
        UserData.I.CountFuel = 42;
        UserData.I.ColorShipHex = "0A0B0C";
        UserData.I.CountChangesDreams = 2;
        UserData.I.Sound = false;
        UserData.I.LimitUnclocked = true;
        // Two focus losses with a regain between them still leave exactly one repeating schedule,
        // 86400 seconds apart.
        Do("focus off");
        Do("focus on");
        Do("focus off");
        Assert.Single(Log, l => l.StartsWith("[log] Notification scheduled") && l.Contains("repeating True every 86400 s"));
        Engine.Quit();

        // After the restart every value set before Engine.Quit is read back, FirstLaunch is now
        // false, and Sound off leaves the listener volume at 0.
        StartAt(3);
        Assert.Equal((42f, "0A0B0C", 2, false, false, true), (UserData.I.CountFuel, UserData.I.ColorShipHex, UserData.I.CountChangesDreams, UserData.I.Sound, UserData.I.FirstLaunch, UserData.I.LimitUnclocked));
        Assert.Equal(0, AudioListener.volume);
    }

    [Fact]
    public void CheatsFillTheCrewToggleTheConsoleFlipTheLimitAndWipeTheSavesInAnyScene()
    {
        Saved.User();
        StartAt(3);
        // Saved.User filled no figures, yet the Delete key fills every required one and unlocks
        // the screen.
        Do("key Delete");
        Assert.True(Overseer.I.AllHumansFilled());
        Assert.True(ShipScreenInit.I.ScreenIsUnlock);

        Do("click ConsoleToggle");
        Assert.True(Obj("CheatConsole").activeSelf);
        Assert.Contains("(Первый запуск)", Get<Text>("ConsoleContent").text);
        Do("click ConsoleVip");
        Assert.True(UserData.I.LimitUnclocked);

        Do("click Ship3DModel");
        Assert.Equal(1, Scene);
        // Insert also works from scene 1: it returns to scene 0 and clears the dream name and the
        // figures the cheat filled.
        Do("key Insert");
        Run(0.2f);
        Assert.Equal(0, Scene);
        Assert.Equal("", PlayerPrefs.GetString("NameDream"));
        Assert.False(PlayerPrefs.HasKey("Figure_Family") && PlayerPrefs.GetString("Figure_Family").Contains("Default name"));
    }

    [Fact]
    public void ClicksPlayAtOneAndAHalfTheSoundVolumeAndSoundOffMutes()
    {
        Saved.FullCrew();
        StartAt(3);
        UsePart("Part_Radio");
        Do("click SettingsClose");
        // The last buttonclick source is the one the close just played, at 1.5 times the sound
        // setting.
        var click = AudioManager.I.GetComponents<AudioSource>().Last(s => s.clip.name == "buttonclick");
        Assert.Equal(AudioManager.I.SoundsVolume * 1.5f, click.volume);

        UsePart("Part_Radio");
        Do("click CheckSound");
        Assert.Equal(0, AudioListener.volume);
        Do("click CheckSound");
        Assert.Equal(1, AudioListener.volume);
    }

    [Fact]
    public void HelpersBlurCheckCapitaliseGrowAndScale()
    {
        Saved.FullCrew();
        StartAt(3);
        var blur = Camera.main.GetComponent<UnityStandardAssets.ImageEffects.Blur>();
        UsePart("Part_Radio");
        Assert.True(blur.enabled);
        Do("click SettingsFeedback");
        Assert.True(blur.enabled);
        Do("click FeedbackSend");
        Assert.True(Obj("FeedbackEmailWarning").activeSelf);
        Do("type FeedbackEmail a@b.org");
        Assert.False(Obj("FeedbackEmailWarning").activeSelf);

        var window = (RectTransform)Obj("WindowFeedback").transform;
        // The window height follows the message field, so its expected value is the field's grown
        // height plus a fixed 1060 - 133.5.
        Do("type FeedbackMessage " + new string('x', 60));
        Assert.Equal(79 + 80, ((RectTransform)Obj("FeedbackMessage").transform).sizeDelta.y);
        Assert.Equal(1060 + 79 + 80 - 133.5f, window.sizeDelta.y);
        Do("click FeedbackClose");
        Assert.False(blur.enabled);

        // With the dream name cleared, using the main figure leads to the CaptainName field, which
        // capitalises the typed first letter.
        UserData.I.NameDream = "";
        Do("click MainFigure");
        Do("click SelectionTitle");
        Do("type CaptainName gagarin");
        Assert.Equal("Gagarin", Get<Text>("CaptainNameLabel").text);

        var bar = new GameObject("Bar");
        var label = bar.AddComponent<TMPro.TextMeshProUGUI>();
        var textBar = bar.AddComponent<TextBar>();
        Host.Build.Set(textBar, "text", label);
        // 0.996 is rounded up to 100% rather than cut down to 99%.
        textBar.Value = 0.996f;
        Assert.Equal("100%", label.text);
    }
}
