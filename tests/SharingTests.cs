/*
 * Exercises the settings window reached from the radio part, the feedback mail, the end-trip
 * screen (scene 4) and both sharing paths. Mail, social posts and images go to the loopback
 * services, which are started once and shared by all tests, so each test reads what they recorded.
 * Purchases fail unless AppStore.Billing has been granted, because GameTest clears it before every
 * test.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsAndMailTests : GameTest
{
    static bool Open(string window) => RENDATIA_WindowManager.I.IsOpen(window);

    [Fact]
    public void SettingsWindowSwitchesRemindersOpensItsWindowsAndRestoresOnlyTheDreamsProduct()
    {
        Saved.FullCrew();
        // Sound saved as 0 makes the checkbox start off.
        PlayerPrefs.SetInt("Sound", 0);
        StartAt(3);
        UsePart("Part_Radio");
        Assert.True(Open("WindowCommunication"));
        Assert.False(Get<UICustomCheckbox>("CheckSound").IsOn);
        Do("click CheckSound");
        Assert.True(UserData.I.Sound);
        // The focus loss schedules a reminder first, so switching notifications off has exactly
        // one to cancel.
        Do("focus off");
        Do("click CheckNotifications");
        Assert.False(UserData.I.Push);
        Assert.Contains(Log, l => l == "[log] Notifications cancelled: 1");

        Do("click SettingsPrivacy");
        Assert.True(Open("WindowPrivacyPolicy") && Open("WindowCommunication"));
        Assert.Equal(1, Get<ScrollRect>("PrivacyScroll").verticalNormalizedPosition);
        Do("click PrivacyClose");
        Do("click SettingsMonetization");
        // With no granted purchase the buy fails, the conditions window closes and the settings
        // window stays open.
        Do("click MonetizationBuy");
        Assert.Contains(Log, l => l.Contains("purchase of unlock_dreams failed"));
        Assert.False(Open("WindowMonetizationConditions"));
        Assert.True(Open("WindowCommunication"));

        // Restore unlocks the limit only once AppStore.Billing holds the dreams product.
        Do("click SettingsRestore");
        Assert.False(UserData.I.LimitUnclocked);
        AppStore.Billing.Grant(PurchasingManager.inappDreamsId);
        Do("click SettingsRestore");
        Assert.True(UserData.I.LimitUnclocked);

        Do("click SettingsFeedback");
        Assert.True(Open("WindowFeedback"));
        Assert.Equal("Yuri", Get<Text>("FeedbackCaptain").text);
        Do("click FeedbackClose");
        UsePart("Part_Radio");
        Do("click SettingsShare");
        Assert.Equal(4, Scene);
    }

    [Fact]
    public void FeedbackChecksItsFieldsAndTheAddressThenMailsTheLocalServer()
    {
        var mail = Services.Mail;
        Assert.NotNull(mail);
        Saved.FullCrew();
        StartAt(3);
        UsePart("Part_Radio");
        Do("click SettingsFeedback");
        Do("type FeedbackEmail yuri@space.org");
        // Send is refused first for the empty message and then for the address yuri@space, and
        // nothing reaches the mail server.
        Do("click FeedbackSend");
        Assert.True(Obj("FeedbackMessageWarning").activeSelf);
        Do("type FeedbackMessage The ship flies well.");
        Do("type FeedbackEmail yuri@space");
        Do("click FeedbackSend");
        Assert.True(Obj("FeedbackEmailWarning").activeSelf);
        Assert.Empty(mail.Messages);

        Do("type FeedbackEmail yuri@space.org");
        Do("click FeedbackSend");
        Assert.False(Open("WindowFeedback"));
        // A valid send closes the window and delivers one message carrying name, address and text.
        var message = Assert.Single(mail.Messages);
        Assert.Contains("Name: Yuri", message);
        Assert.Contains("Email: yuri@space.org", message);
        Assert.Contains("Text: The ship flies well.", message);
    }
}

public class EndTripTests : GameTest
{
    [Fact]
    public void EndTripShowsTheDateAndDreamAndANewDreamReturnsToTheShipToNameIt()
    {
        Saved.FullCrew();
        StartAt(4);
        Assert.Equal(DateTime.Now.ToShortDateString(), Get<TMPro.TextMeshProUGUI>("DateText").text);
        Assert.Equal("Fly to Mars", Get<TMPro.TextMeshProUGUI>("DreamNameText").text);
        Do("click Close");
        Assert.Equal(3, Scene);

        TransitionManager.I.LoadEndTripScreen();
        Run(0.2f);
        // With a limit of 1 a new dream is allowed: it counts one created dream, clears the saved
        // name and returns to the ship with the create window open and the captain name filled in.
        UserData.I.MaxCountNewDreams = 1;
        Do("click NewDream");
        Assert.Equal(3, Scene);
        Assert.Equal(1, PlayerPrefs.GetInt("CountCreatedDreams"));
        Assert.Equal("", PlayerPrefs.GetString("NameDream"));
        Assert.True(RENDATIA_WindowManager.I.IsOpen("WindowCreateDream"));
        Assert.Equal("Yuri", Get<CustomInputField>("CaptainName").Text);
    }

    [Fact]
    public void AtTheLockedLimitANewDreamAsksToBuyAndTheUnpaidPurchaseReturnsToTheShip()
    {
        Saved.FullCrew();
        StartAt(4);
        UserData.I.MaxCountNewDreams = 0;
        // A limit of 0 opens the purchase prompt; with billing empty the purchase stays unpaid and
        // the old dream is kept on return to the ship.
        Do("click NewDream");
        Assert.True(RENDATIA_WindowManager.I.IsOpen("WindowCommon2"));
        Assert.Equal("Dream limit reached", Get<Text>("Common2Title").text);
        Do("click Common2Button");
        Assert.Equal(3, Scene);
        Assert.Equal("Fly to Mars", PlayerPrefs.GetString("NameDream"));
    }

    [Fact]
    public void SocialShareSignsInUploadsTheScreenshotAndPostsTheMessage()
    {
        var social = Services.Social;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Saved.FullCrew();
        StartAt(4);
        // Sending an empty message only shows the warning and posts nothing.
        Do("click ShareVK");
        Do("click VkPostSend");
        Assert.True(Obj("VkPostMessageWarning").activeSelf);
        Do("click VkPostClose");
        Do("click ShareVK");
        Do("type VkPostMessage We fly!");
        Do("click VkPostSend");
        Assert.True(RunUntil(() => !social.Posts.IsEmpty && !Obj("SharingShadow").activeSelf), string.Join("\n", Log));
        Assert.Equal(1, social.SignIns);
        var post = Assert.Single(social.Posts);
        Assert.EndsWith("We fly!", post.Message);
        Assert.Equal("456001", post.Attachment);
        Assert.Equal(new byte[] { 0x89, 0x50, 0x4E, 0x47 }, social.UploadedPhotos.Single().Take(4));

        // A second share reuses the first sign-in, so SignIns stays at 1 and both shadows end
        // hidden.
        Do("click ShareVK");
        Do("type VkPostMessage Again!");
        Do("click VkPostSend");
        Assert.True(RunUntil(() => social.Posts.Count == 2 && !Obj("SharingShadow").activeSelf));
        Assert.False(Obj("PreloaderShadow").activeSelf);
        Assert.Equal(1, social.SignIns);

        // Starting and then stopping a listener on port 0 leaves a loopback port with nothing
        // behind it. Mapping api.vk.com there makes SaveWallPhoto fail and answer null, and the
        // finally block maps the host back because later tests share the services.
        var closed = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        closed.Start();
        closed.Stop();
        UnityEngine.Networking.HostMapping.Set("api.vk.com", closed.LocalEndpoint.ToString());
        try
        {
            string saved = "";
            VKManager.I.SaveWallPhoto(text => saved = text, "p3", "1", "h3");
            Assert.True(RunUntil(() => saved == null), "a failed save never answers");
        }
        finally { UnityEngine.Networking.HostMapping.Set("api.vk.com", social.Address); }
    }

    [Fact]
    public void FacebookShareSendsTheScreenshotToTheImageHostAndSharesItsLink()
    {
        var images = Services.Images;
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Saved.FullCrew();
        StartAt(4);
        Do("click ShareFB");
        Assert.True(RunUntil(() => !Obj("SharingShadow").activeSelf && Log.Any(l => l.StartsWith("[log] FB.ShareLink"))));
        // The single stored image must decode at the screen size, and the shared link is the image
        // host's address with that id and .png.
        var (id, png) = images.Images.Single();
        var texture = new Texture2D(1, 1);
        Assert.True(texture.LoadImage(png));
        Assert.Equal((Screen.width, Screen.height), (texture.width, texture.height));
        Assert.Contains(Log, l => l.StartsWith("[log] FB.ShareLink http://" + images.Address + "/" + id + ".png"));
    }
}
