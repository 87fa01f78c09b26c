/*
 * Tests the ship parts that are used from their selection title: the fuel tank message, captain
 * info, the team window and the call window's rename pop-up. Each test starts at scene 3 with
 * saved figures.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShipPartsTests : GameTest
{
    static bool Open(string window) => RENDATIA_WindowManager.I.IsOpen(window);

    [Fact]
    public void SelectedPartShowsItsTitleAndUsingTheFuelTankOpensItsLocalizedMessage()
    {
        Saved.FullCrew();
        StartAt(3);
        Do("click Part_FuelTank");
        Assert.Equal("Fuel tank", Get<Text>("SelectionTitleText").text);
        Do("click SelectionTitle");
        Assert.True(Open("WindowCommon1"));
        Assert.Equal("Refuelling: the fuel runs through the pipes to the engines.", Get<Text>("Common1Text").text);
    }

    [Fact]
    public void CaptainInfoShowsNamesKeepsANonEmptyEditAndOffersEndTripOnlyToAFullCrew()
    {
        Saved.User(("Figure_Family", new[] { "Mom" }));
        StartAt(3);
        // Only the family is saved here, so ScreenIsUnlock is set directly rather than through a
        // full crew.
        ShipScreenInit.I.ScreenIsUnlock = true;
        Overseer.I.StopAllCoroutines();
        UsePart("Part_Captain");
        Assert.True(Open("WindowCaptainInfo"));
        // The dream is shown with a leading dash.
        Assert.Equal("–Fly to Mars", Get<Text>("CaptainDream").text);
        Assert.Equal("Yuri", Get<CustomInputField>("CaptainUserName").Text);
        Assert.False(Obj("CaptainEndTrip").activeSelf);
        Do("type CaptainUserName gagarin");
        // A typed name is capitalised, and an empty edit is ignored, so the saved name stays
        // Gagarin.
        Do("type CaptainUserName ");
        Assert.Equal("Gagarin", UserData.I.NameUser);
        Do("click CaptainClose");

        // Filling the mentor completes the crew, and only then is the end-trip button shown.
        Get<HumanFigure>("Figure_Mentor").Fill(new Human("Sergei"));
        UsePart("Part_Captain");
        Assert.True(Obj("CaptainEndTrip").activeSelf);
    }

    [Fact]
    public void TeamWindowSizesItsRowsAndItsButtonsActAfterItCloses()
    {
        Saved.FullCrew();
        StartAt(3);
        UsePart("Part_Team");
        Assert.True(Open("WindowTeam"));
        // Figure rows and shape rows get the same minimum width of 945.
        Assert.Equal(945, Get<LayoutElement>("Team_Figure_Mentor").minWidth);
        Assert.Equal(945, Get<LayoutElement>("TeamShape_Dream").minWidth);
        Assert.True(Obj("Team_Figure_Mentor").activeSelf);

        // A figure row closes the team window before opening WindowAdd for that figure.
        Do("click Team_Figure_Friends");
        Assert.False(Open("WindowTeam"));
        Assert.True(Open("WindowAdd"));
        Assert.Equal(Get<HumanFigure>("Figure_Friends"), UIManager.I.WindowAdd.GetCurrentHumanFigure());
        Do("click AddDone");

        UsePart("Part_Team");
        Do("click Team_Dream");
        Assert.True(Open("WindowCreateDream"));
        Assert.Equal("Fly to Mars", Get<CustomInputField>("DreamName").Text);
    }

    [Fact]
    public void CallWindowPencilRenamesInThePopUpWhichRefusesAnEmptyName()
    {
        Saved.User(("Figure_Family", new[] { "Ann", "Bob" }), ("Figure_Mentor", new[] { "Sergei" }));
        StartAt(3);
        Do("click Figure_Family");
        Do("click SelectionTitle");
        // HumanButton1 is the second family member, Bob, whose name prefills the pop-up.
        Do("click HumanButton1");
        Do("click CallPencil");
        Assert.True(Open("WindowPopUpInputField") && Open("WindowCall"));
        Assert.Equal("Bob", Get<InputField>("PopUpInput").text);
        Do("type PopUpInput ");
        // An empty name is refused with a warning; Zed is accepted and updates both the name and
        // its initial.
        Do("click PopUpDone");
        Assert.True(Obj("PopUpInputWarning").activeSelf);
        Do("type PopUpInput Zed");
        Do("click PopUpDone");
        Assert.False(Open("WindowPopUpInputField"));
        Assert.Equal("Zed", Get<TMPro.TextMeshProUGUI>("CallHumanName").text);
        Assert.Equal("Z", Get<TMPro.TextMeshProUGUI>("HumanButton1Initial").text);
    }
}
