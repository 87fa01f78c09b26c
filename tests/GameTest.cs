using Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test is a fresh install: an empty data folder, offline, the engine reset.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string DataDir = Directory.CreateTempSubdirectory("game-test-").FullName;
    protected readonly List<string> Log = new List<string>();
    static readonly Lazy<LoopbackServices.Services> services = new Lazy<LoopbackServices.Services>(LoopbackServices.Services.Start);

    protected GameTest()
    {
        Application.persistentDataPath = DataDir;
        Application.internetReachability = NetworkReachability.NotReachable;
        Application.version = "1.0";
        Environment.SetEnvironmentVariable("GAME_TITLE_DATA", null);
        Environment.SetEnvironmentVariable("GAME_GALLERY_PICTURE", null);
        AppStore.Billing.Clear();
        Debug.Logged += Log.Add;
    }

    protected static LoopbackServices.Services Services => services.Value;

    /// <summary>Starts the game as the host does: scene 0.</summary>
    protected void Start() => Program.Start();

    /// <summary>Starts the engine straight at a scene, as the editor's play button on it would.</summary>
    protected void StartAt(int scene)
    {
        Engine.Reset();
        Scenes.Register();
        SceneManager.LoadScene(scene);
        Run(1f);
    }

    protected string Do(string command) => Program.Command(command);
    /// <summary>A ship part is used from its title: tapped first unless it is selected already.</summary>
    protected void UsePart(string part)
    {
        if (!SelectorController.I.AlreadySelect(Get<ButtonShip>(part))) Do("click " + part);
        Do("click SelectionTitle");
    }

    protected static void Run(float seconds) => Program.Run(seconds);
    protected static GameObject Obj(string name) => Program.Find(name);
    protected static T Get<T>(string name) => Obj(name).GetComponent<T>();
    protected static int Scene => SceneManager.GetActiveScene().buildIndex;

    /// <summary>Runs frames until the condition holds, at most the given seconds.</summary>
    protected static bool RunUntil(Func<bool> condition, float seconds = 10f)
    {
        for (float t = 0; t < seconds; t += Program.Step)
        {
            if (condition()) return true;
            Engine.Frame(Program.Step);
            if (t > 1f) Thread.Sleep(2);
        }
        return condition();
    }

    public void Dispose()
    {
        Debug.Logged -= Log.Add;
        Engine.Reset();
        try { Directory.Delete(DataDir, true); } catch (IOException) { }
    }
}

public static class Saved
{
    /// <summary>A player who has a dream and these figures filled (figure name, people).</summary>
    public static void User(params (string figure, string[] names)[] figures)
    {
        PlayerPrefs.SetString("NameDream", "Fly to Mars");
        PlayerPrefs.SetString("NameUser", "Yuri");
        foreach (var (figure, names) in figures)
            PlayerPrefs.SetString(figure, "{\"humans\":[" + string.Join(",", names.Select(n => "{\"name\":\"" + n + "\"}")) + "]}");
    }

    /// <summary>Every figure that must be filled is.</summary>
    public static void FullCrew() => User(("Figure_Family", new[] { "Mom", "Dad" }), ("Figure_Mentor", new[] { "Sergei" }));
}
