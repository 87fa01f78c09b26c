/*
 * Checks the start-up path through the loading scene. The offline test expects the bar to reach
 * 100% before the Dreamfly button shows. The online tests restart several times within one test,
 * so each start reads the PlayerPrefs, accounts file and title-data file that the previous start
 * left in the data folder.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LoadingTests : GameTest
{
    [Fact]
    public void FirstRunLoadsToHundredPercentThenContinueOpensTheHistory()
    {
        Start();
        Assert.False(Obj("ButtonDreamfly").activeSelf);
        Run(5f);
        Assert.Equal("100%", Get<TMPro.TextMeshProUGUI>("TextBar").text);
        Assert.True(Obj("ButtonDreamfly").activeInHierarchy);
        Assert.True(Get<Button>("ButtonDreamfly").interactable);

        // Without a saved dream and crew the button leads to scene 2; once Saved.FullCrew has run,
        // the same click reaches scene 3.
        Do("click ButtonDreamfly");
        Assert.Equal(2, Scene);

        Saved.FullCrew();
        Start();
        Run(5f);
        Do("click ButtonDreamfly");
        Assert.Equal(3, Scene);
    }
}

public class OnlineLoadingTests : GameTest
{
    string TitleData(string version, string count)
    {
        var file = Path.Combine(DataDir, "title.json");
        File.WriteAllText(file, "{\"GameVersion\":\"" + version + "\",\"CountChangesDreams\":\"" + count + "\"}");
        return file;
    }

    [Fact]
    public void FirstRunRegistersNextRunLogsInAndTitleDataSetsTheDreamLimit()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", TitleData("1.0", "5"));
        Start();
        Run(0.5f);
        var user = UserData.I.PlayFabUsername;
        // The first online run registers an account with a 20-character name and takes the dream
        // limit from CountChangesDreams.
        Assert.Equal(20, user.Length);
        Assert.Equal(5, UserData.I.MaxCountNewDreams);
        Assert.True(Get<UnityEngine.UI.Button>("ButtonDreamfly").interactable);

        UserData.I.SaveUser();
        Start();
        Run(0.5f);
        Assert.Equal(user, UserData.I.PlayFabUsername);
        // Exactly one entry in the accounts file shows that the second start logged in with the
        // saved name rather than registering again.
        Assert.Single(System.Text.Json.JsonDocument.Parse(File.ReadAllText(Path.Combine(DataDir, "GameServerAccounts.json"))).RootElement.EnumerateObject());
        Assert.True(Get<UnityEngine.UI.Button>("ButtonDreamfly").interactable);
    }

    [Fact]
    public void NewerVersionOpensTheUpdateWindowAndServerErrorsStillLetThePlayerOn()
    {
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", TitleData("1.1", "5"));
        Start();
        Run(5f);
        Assert.True(RENDATIA.RENDATIA_WindowManager.I.IsOpen("WindowCommon1"));
        Assert.Equal("A new version is out. Please update the app.", Get<UnityEngine.UI.Text>("Common1Text").text);
        Assert.False(Get<UnityEngine.UI.Button>("ButtonDreamfly").interactable);

        // Versions compare by number part: app 1.9 against title data 1.10 still opens the update
        // window, though a plain string comparison would rank 1.10 below 1.9.
        Application.version = "1.9";
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", TitleData("1.10", "5"));
        Start();
        Run(1f);
        Assert.True(RENDATIA.RENDATIA_WindowManager.I.IsOpen("WindowCommon1"));
        Application.version = "1.2.3";
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", TitleData("1.2.3", "5"));
        Start();
        Run(0.5f);
        Assert.True(Get<UnityEngine.UI.Button>("ButtonDreamfly").interactable);

        // A missing title-data file leaves the limit at 3 and an unknown saved username gives 0,
        // yet neither failure blocks the button.
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", Path.Combine(DataDir, "missing.json"));
        Start();
        Run(0.5f);
        Assert.Equal(3, UserData.I.MaxCountNewDreams);
        Assert.True(Get<UnityEngine.UI.Button>("ButtonDreamfly").interactable);

        PlayerPrefs.SetString("PlayFabUsername", "unknownplayer");
        Start();
        Run(0.5f);
        Assert.Equal(0, UserData.I.MaxCountNewDreams);
        Assert.True(Get<UnityEngine.UI.Button>("ButtonDreamfly").interactable);
    }
}
