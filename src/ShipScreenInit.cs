using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Starts the ship scene: loads the user's figures, asks for a dream when there is none, then
/// walks the player through the empty figures, and keeps the dream's name on screen.
/// </summary>
public class ShipScreenInit : LocalSingletonBehaviour<ShipScreenInit>
{
    [SerializeField] private MonoBehaviour[] saveObjects;
    [SerializeField] private Text textDream;

    /// <summary>
    /// Figures and ship parts answer taps only while this is set.
    /// </summary>
    public bool ScreenIsUnlock;

    public MonoBehaviour[] SaveObjects
    {
        get { return saveObjects; }
    }

    public Text TextDream
    {
        get { return textDream; }
    }

    protected override void Awake()
    {
        base.Awake();
        NotificationCenter.DefaultCenter().AddObserver(this, "OnNameDreamChanged");
    }

    private void Start()
    {
        ScreenIsUnlock = false;

        // The saved names first; a session saved before a scene change wins over them.
        GlobalSingletonBehaviour<UserData>.I.LoadHumans();
        GlobalSingletonBehaviour<UserData>.I.LoadSession();

        textDream.text = GlobalSingletonBehaviour<UserData>.I.NameDream;
        textDream.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(GlobalSingletonBehaviour<UserData>.I.NameDream) && GlobalSingletonBehaviour<UserData>.I.DisplayDreamIsOn);

        foreach (HumanFigure figure in LocalSingletonBehaviour<Overseer>.I.Humans)
        {
            figure.OnUse += () => OpenWindowCall(figure);
        }

        if (string.IsNullOrEmpty(GlobalSingletonBehaviour<UserData>.I.NameDream) || GlobalSingletonBehaviour<TransitionManager>.I.NewDream)
        {
            LocalSingletonBehaviour<UIManager>.I.WindowCreateDream.Init(true, true);
            LocalSingletonBehaviour<UIManager>.I.WindowCreateDream.OnCloseWindowCreateDream += OnDreamCreated;
            LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowCreateDream", false, true, false);
        }
        else
        {
            StartFill(false);
        }
    }

    private void OnDreamCreated(bool isStart)
    {
        LocalSingletonBehaviour<UIManager>.I.WindowCreateDream.OnCloseWindowCreateDream -= OnDreamCreated;
        StartFill(true);
    }

    /// <summary>
    /// Empty figures are walked by the tutorial (after WindowStartFill for a new dream); with all
    /// filled, the figures left to fill pulse and the screen unlocks.
    /// </summary>
    private void StartFill(bool newDream)
    {
        Overseer overseer = LocalSingletonBehaviour<Overseer>.I;
        if (overseer.AllHumansFilled())
        {
            overseer.StartPulsation();
            ScreenIsUnlock = true;
            return;
        }

        if (newDream)
        {
            LocalSingletonBehaviour<UIManager>.I.WindowStartFill.OnCloseWindow = () => overseer.StartCoroutine(overseer.ShowFirstTutorial());
            LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowStartFill", false, true, false);
        }
        else
        {
            overseer.StartCoroutine(overseer.ShowFirstTutorial());
        }
    }

    /// <summary>
    /// A filled figure that is used shows its people; its own Call then finds a window open and
    /// does nothing.
    /// </summary>
    private void OpenWindowCall(HumanFigure figure)
    {
        if (!figure.IsFilled() || LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CountOpenWindows() > 0)
        {
            return;
        }

        LocalSingletonBehaviour<UIManager>.I.WindowCall.Figure = figure;
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(LocalSingletonBehaviour<UIManager>.I.WindowCall.Init, null, "WindowCall");
    }

    private void OnNameDreamChanged(Notification notification)
    {
        textDream.text = (string)notification.data;
    }
}
