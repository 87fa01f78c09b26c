/*
 * Holds a list of Human entries for one clickable figure and shows its sprite only while that list
 * is non-empty. Clicks and Call open either a read-only message window or the add window, and both
 * are blocked while any window is open; selection toggles through SelectorController. Per-figure
 * state lives in PlayerPrefs under keys built from the GameObject name (_skipped, _call,
 * _need_call), so two figures with the same name share that state. The WaitFor coroutines end on
 * fill, click or call, which lets Overseer handle the figures one at a time.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;

using RENDATIA;
using UnityEngine.EventSystems;

public class HumanFigure : MonoBehaviour, IHumanFigure, ISelection, ISaveObject, IPulser, IPointerClickHandler {

    #region Public variables

    public string NameGroup = "Default name group";
    public string NameQuestion = "Default name question";
    public string[] Calls = { "Default call" };
    public string Placeholder = "Default placeholder";
    public System.Collections.Generic.List<Human> Humans = new System.Collections.Generic.List<Human>();

    public bool CanBeListed;
    public bool CanBeSkipped;
    public bool CanBeFilledManual = true;
    public bool OnlyRead;

    #endregion

    [SerializeField]
    private int UIDPath;

    #region Private variables

    private SpriteRenderer spriteRenderer;

    private UnityEvent onSelectCallback;
    private UnityEvent onDeselectCallback;
    private UnityEvent onUseCallback;
    private UnityEvent onGetTitleCallback;

    private UnityEvent onFilledHumanFigure;
    private UnityEvent onSkippedHumanFigure;

    #endregion

    #region Pulser variables

    private bool isPulsate;

    private bool isCall;
    private bool isClick;

    [SerializeField]
    private ParticleSystem whiteParticle;
    [SerializeField]
    private ParticleSystem blueParticle;

    #endregion

    #region Properties

    /// <summary>
    /// True only when the stored string is exactly "true"; a missing key reads as empty and gives
    /// false.
    /// </summary>
    public bool Skipped {
        get {
            return PlayerPrefs.GetString(string.Format("{0}_skipped", gameObject.name)).Equals("true");
        }
    }

    public SpriteRenderer SpriteRenderer {
        get {
            if (spriteRenderer == null) {
                spriteRenderer = GetComponent<SpriteRenderer>();
            }
            return spriteRenderer;
        }
        set {
            spriteRenderer = value;
        }
    }

    public UnityEvent OnSelectCallback {
        get {
            return onSelectCallback;
        }
        set {
            onSelectCallback = value;
        }
    }

    public UnityEvent OnDeselectCallback {
        get {
            return onDeselectCallback;
        }
        set {
            onDeselectCallback = value;
        }
    }

    public UnityEvent OnUseCallback {
        get {
            return onUseCallback;
        }
        set {
            onUseCallback = value;
        }
    }

    public UnityEvent OnGetTitleCallback {
        get {
            return onGetTitleCallback;
        }
        set {
            onGetTitleCallback = value;
        }
    }

    #endregion

    public delegate void MethodUse();
    public event MethodUse OnUse;

    public UnityEvent OnFilledHumanFigure {
        get {
            return onFilledHumanFigure;
        }
        set {
            onFilledHumanFigure = value;
        }
    }

    public UnityEvent OnSkippedHumanFigure {
        get {
            return onSkippedHumanFigure;
        }
        set {
            onSkippedHumanFigure = value;
        }
    }

    public bool IsPulsate {
        get {
            return isPulsate;
        }
        set {
            isPulsate = value;
        }
    }

    private void Awake() {
        SpriteRenderer = GetComponent<SpriteRenderer>();
    }

    #region Init

    private void Start() {
        UpdateFigure();
    }

    #endregion

    #region Skip

    /// <summary>
    /// Appends one entry and raises the filled event; the sprite is not refreshed here, and
    /// UpdateFigure must be called for that.
    /// </summary>
    public void Fill(Human human) {
        Humans.Add(human);
        if (OnFilledHumanFigure != null) {
            OnFilledHumanFigure.Invoke();
        }
    }

    /// <summary>
    /// Replaces the list reference with the caller's list rather than adding into the existing one.
    /// </summary>
    public void Fill(System.Collections.Generic.List<Human> humans) {
        Humans = humans;
        if (OnFilledHumanFigure != null) {
            OnFilledHumanFigure.Invoke();
        }
    }

    /// <summary>
    /// The flag persists in PlayerPrefs so Skipped and WaitForFill see it; the quit and pause
    /// handlers remove it again while required figures are still empty.
    /// </summary>
    public void Skip() {
        PlayerPrefs.SetString(string.Format("{0}_skipped", gameObject.name), "true");
        if (OnSkippedHumanFigure != null) {
            OnSkippedHumanFigure.Invoke();
        }
    }

    /// <summary>
    /// A skip survives a quit only once every figure that cannot be skipped is filled; otherwise
    /// the figure asks again next session.
    /// </summary>
    private void OnApplicationQuit() {
        if (!Overseer.I.AllHumansFilled()) {
            PlayerPrefs.DeleteKey(string.Format("{0}_skipped", gameObject.name));
        }
    }

    private void OnApplicationPause(bool pause) {
        if (!Overseer.I.AllHumansFilled()) {
            PlayerPrefs.DeleteKey(string.Format("{0}_skipped", gameObject.name));
        }
    }

    #endregion

    #region Call

    /// <summary>
    /// Does nothing while any window is open. Setting isCall releases WaitForCall, and the _call
    /// key makes AlreadyCall true from then on.
    /// </summary>
    public void Call() {
        if (RENDATIA_WindowManager.I.CountOpenWindows() > 0) {
            return;
        }

        UserData.I.InteractionHuman = true;
        isCall = true;
        UserData.I.Ticks = System.DateTime.Now.Ticks;
        OnHumanFigureCall();

        // Read-only figures show WindowCommon1 with the localized group name, a random call line
        // and the button label; all other figures open the add window for this figure.
        if (OnlyRead) {
            UIManager.I.WindowCommon1.Init(RENDATIA_LocalizationManager.I.GetLocalizedString(NameGroup), RENDATIA_LocalizationManager.I.GetLocalizedString(GetRandomCallResponce()), RENDATIA_LocalizationManager.I.GetLocalizedString("btn_readed"));
            RENDATIA_WindowManager.I.OpenWindow(null, null, "WindowCommon1", false, true, false);
        } else {
            UIManager.I.OpenWindowAdd(this, null, null, false);
        }
    }

    public void OnHumanFigureCall() {
        PlayerPrefs.SetInt(string.Format("{0}_call", gameObject.name), 1);
    }


    private void StartPathAddCallback() {
        // CallbackWindowAdd is passed as the start callback, so the oxygen is added as soon as the
        // path begins rather than when its segments switch off.
        PathPipeController.I.StartPath(UIDPath, CallbackWindowAdd, null);
    }

    private void CallbackWindowAdd() {
        ShipTanksController.I.AddO2Precent(14f);
    }

    #endregion

    #region Sprite

    public void UpdateFigure() {
        if (SpriteRenderer == null) {
            throw new System.Exception("Sprite render is null");
        }

        if ((Humans != null) && (Humans.Count > 0)) {
            SpriteRenderer.enabled = true;
        }
        else {
            SpriteRenderer.enabled = false;
        }
    }

    #endregion

    #region Call responce

    /// <summary>
    /// The int overload of Random.Range excludes the upper bound, so with three entries the index
    /// is 0, 1 or 2; Calls needs at least one entry.
    /// </summary>
    public string GetRandomCallResponce() {
        return Calls[Random.Range(0, Calls.Length)];
    }

    #endregion

    #region Selectable

    public void Select() {
        if (RENDATIA_WindowManager.I.CountOpenWindows() > 0) {
            return;
        }
        // The select callback fires on every accepted call, including the one that toggles the
        // selection off.
        if (OnSelectCallback != null) {
            OnSelectCallback.Invoke();
        }

        // Clicking an already selected figure clears all selection; otherwise other figures are
        // cleared first so only this one stays selected.
        if (SelectorController.I.AlreadySelect(this)) {
            SelectorController.I.DeselectAll();
        }
        else {
            SelectorController.I.DeselectAll();
            SelectorController.I.SetSelection(this);
            blueParticle.Play();
        }
    }

    public void Deselect() {
        if (OnDeselectCallback != null) {
            OnDeselectCallback.Invoke();
        }
        blueParticle.Stop();
    }

    #endregion

    /// <summary>
    /// Both the UnityEvent and the C# event fire before Call, even when Call then returns early
    /// because a window is open.
    /// </summary>
    public void Use() {
        if (OnUseCallback != null) {
            OnUseCallback.Invoke();
        }

        if (OnUse != null) {
            OnUse.Invoke();
        }

        Call();
    }

    public string GetTitle() {
        if (OnGetTitleCallback != null) {
            OnGetTitleCallback.Invoke();
        }

        return NameGroup;
    }

    #region Pulser

    public void StartPulsation() {
        // IsPulsate is what OnPointerClick and Overseer.StopPulsation read to know a highlight is
        // running.
        IsPulsate = true;
        whiteParticle.Play();
    }

    public void StopPulsation() {
        IsPulsate = false;
        whiteParticle.Stop();
    }

    #endregion

    #region Save Data

    public object GetData() {
        // Hands out the live list; ReCreate casts the same object back to List<Human>.
        return Humans;
    }

    #endregion

    public bool NeedPulsate() {
        if (Humans != null && Humans.Count > 0) {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Ends once the list gets an entry or the figure is skipped, polling once per frame.
    /// </summary>
    public IEnumerator WaitForFill() {
        while ((Humans == null || Humans.Count.Equals(0)) && !Skipped) {
            yield return null;
        }
    }

    public IEnumerator WaitForClick() {
        isClick = false;
        // The key lets Overseer.PingHumans find this pending ping again after a restart;
        // OnPointerClick removes it.
        PlayerPrefs.SetString(string.Format("{0}_need_call", gameObject.name), "true");
        while (!isClick) {
            yield return null;
        }
    }

    public IEnumerator WaitForCall() {
        // Clears the flag first so that only a Call made after this point ends the wait.
        isCall = false;
        while (!isCall) {
            yield return null;
        }
    }

    public bool AlreadyCall() {
        return PlayerPrefs.HasKey(string.Format("{0}_call", gameObject.name));
    }

    public bool IsFilled() {
        if (Humans == null || Humans.Count.Equals(0)) {
            return false;
        }

        return true;
    }

    public void OnPointerClick(PointerEventData eventData) {
        // While the screen is locked, only a pulsating figure reacts, and it goes straight to Call
        // without selecting or setting isClick.
        if (!ShipScreenInit.I.ScreenIsUnlock) {
            if (IsPulsate) {
                AudioManager.I.PlayAudio("clickHuman", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.HumanClickVolumeOffset, 0f);
                Call();
            }

            return;
        }

        AudioManager.I.PlayAudio("clickHuman", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.HumanClickVolumeOffset, 0f);


        // Checked before Select so the pipe path starts only when this click selects the figure,
        // not when it deselects it.
        if (!SelectorController.I.AlreadySelect(this)) {
            StartPathAddCallback();
        }

        if (PlayerPrefs.HasKey(string.Format("{0}_need_call", gameObject.name))) {
            PlayerPrefs.DeleteKey(string.Format("{0}_need_call", gameObject.name));
        }

        isClick = true;
        Select();
    }

    public void ReCreate(object data) {
        // Null data leaves an empty list; otherwise the saved list object becomes Humans, and the
        // sprite follows its count.
        Humans.Clear();
        if (data != null) {
            Humans = (List<Human>)data;
        }

        UpdateFigure();
    }
}
