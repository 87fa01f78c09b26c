/*
 * These tests check the dream on the ship screen: naming it on the first visit, changing it up to
 * the limit and the purchase offered there, the gallery picture used as avatar, and the button
 * that shows or hides the dream. Results are read from PlayerPrefs keys and from the objects in
 * the scene.
 */
using RENDATIA;
using UnityEngine;
using Xunit;

public class DreamTests : GameTest
{
    static bool Open(string window) => RENDATIA_WindowManager.I.IsOpen(window);

    [Fact]
    public void FirstShipVisitAsksForTheDreamWarnsEmptyFieldsAndSavesIt()
    {
        StartAt(3);
        Assert.True(Open("WindowCreateDream"));
        Assert.True(Get<CustomInputField>("DreamName").IsActive && Get<CustomInputField>("CaptainName").IsActive);

        Do("click DreamNext");
        Assert.True(Obj("DreamNameWarning").activeSelf && Obj("CaptainNameWarning").activeSelf);
        Do("type DreamName fly to Mars");
        Do("click DreamNext");
        Assert.True(Obj("CaptainNameWarning").activeSelf && !Obj("DreamNameWarning").activeSelf);
        Do("type CaptainName yuri");
        Do("click DreamNext");

        Assert.False(Open("WindowCreateDream"));
        Assert.Equal("Fly to Mars", PlayerPrefs.GetString("NameDream"));
        Assert.Equal("Yuri", PlayerPrefs.GetString("NameUser"));
        Assert.Equal("Fly to Mars", Get<UnityEngine.UI.Text>("DreamText").text);
        Assert.True(Obj("DreamPanel").activeSelf);
    }

    void ChangeDream(string name)
    {
        // A click toggles selection, so everything is deselected first to make the MainFigure
        // click select it.
        SelectorController.I.DeselectAll();
        Do("click MainFigure");
        Do("click SelectionTitle");
        Do("type DreamName " + name);
        Do("click DreamNext");
    }

    [Fact]
    public void ChangingTheDreamCountsBelowTheLimitAndAtTheLockedLimitTheUnpaidPurchaseReloads()
    {
        Saved.FullCrew();
        StartAt(3);
        UserData.I.MaxCountNewDreams = 1;
        ChangeDream("Fly to Venus");
        Assert.Equal("Fly to Venus", PlayerPrefs.GetString("NameDream"));
        Assert.Equal(1, PlayerPrefs.GetInt("CountCreatedDreams"));

        var ship = ShipScreenInit.I;
        ChangeDream("Fly to Jupiter");
        Assert.True(Open("WindowCommon2"));
        Do("click Common2Button");
        Run(0.5f);
        Assert.Contains(Log, l => l.Contains("purchase of unlock_dreams failed"));
        Assert.Equal("Fly to Venus", PlayerPrefs.GetString("NameDream"));
        Assert.NotSame(ship, ShipScreenInit.I);
    }

    [Fact]
    public void GalleryPictureBecomesTheAvatarKeepingItsAspect()
    {
        var picture = Path.Combine(DataDir, "gallery.png");
        var texture = new Texture2D(400, 200);
        File.WriteAllBytes(picture, texture.EncodeToPNG());
        Environment.SetEnvironmentVariable("GAME_GALLERY_PICTURE", picture);
        StartAt(3);
        Do("click DreamPhoto");
        var avatar = Get<UnityEngine.UI.Image>("Avatar");
        Assert.Equal(400, avatar.sprite.texture.width);
        Assert.Equal(new Vector2(600, 300), ((RectTransform)avatar.transform).sizeDelta);
    }

    [Fact]
    public void DreamButtonHidesAndShowsTheDreamAndKeepsTheChoiceWhenTheDreamIsRenamed()
    {
        Saved.FullCrew();
        StartAt(3);
        Do("click ButtonDreamfly");
        Assert.False(Obj("DreamPanel").activeSelf);
        Assert.Equal(0, PlayerPrefs.GetInt("DisplayDreamIsOn"));

        UserData.I.NameDream = "Fly to Venus";
        Assert.False(Get<ButtonDreamfly>("ButtonDreamfly").IsOn);
        Do("click ButtonDreamfly");
        Assert.True(Obj("DreamPanel").activeSelf);
        Assert.Equal("Fly to Venus", Get<UnityEngine.UI.Text>("DreamText").text);
    }
}
