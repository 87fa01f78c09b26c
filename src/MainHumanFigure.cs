/*
 * Makes a selectable figure whose use opens WindowCreateDream, filled with the dream name and user
 * name from UserData. It meets IHumanFigure only in form: the filled and skipped events read as
 * null and ignore assignments, so nothing set by HumanFigureCallback ever fires. Selection
 * toggling matches HumanFigure, with blue particles marking the selected state and white ones the
 * pulsation.
 */
using UnityEngine;
using UnityEngine.Events;

using RENDATIA;
using UnityEngine.EventSystems;

public class MainHumanFigure : MonoBehaviour, IHumanFigure, ISelection, IPointerClickHandler {

    [SerializeField]
    private string nameGroup;

    [SerializeField]
    private ParticleSystem whiteParticle;
    [SerializeField]
    private ParticleSystem blueParticle;

    private UnityEvent onSelectCallback;
    private UnityEvent onDeselectCallback;
    private UnityEvent onUseCallback;
    private UnityEvent onGetTitleCallback;

    #region Properties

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

    public UnityEvent OnFilledHumanFigure {
        get {
            return null;
        }
        set {

        }
    }

    public UnityEvent OnSkippedHumanFigure {
        get {
            return null;
        }
        set {

        }
    }

    /// <summary>
    /// Unlike HumanFigure.Call, this opens its window even when other windows are open.
    /// </summary>
    public void Call() {
        UIManager.I.WindowCreateDream.Init(UserData.I.NameDream, UserData.I.NameUser, false);
        RENDATIA_WindowManager.I.OpenWindow(null, null, "WindowCreateDream", false, true, false);
    }

    #region Selectable

    /// <summary>
    /// Nothing happens while any window is open.
    /// </summary>
    public void Select() {
        if (RENDATIA_WindowManager.I.CountOpenWindows() > 0) {
            return;
        }
        if (OnSelectCallback != null) {
            OnSelectCallback.Invoke();
        }

        // A second click on the selected figure clears selection; a first click clears other
        // figures and selects this one.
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

    public void Use() {
        if (OnUseCallback != null) {
            OnUseCallback.Invoke();
        }

        Call();
    }

    public string GetTitle() {
        if (OnGetTitleCallback != null) {
            OnGetTitleCallback.Invoke();
        }

        return nameGroup;
    }

    #region Pulser

    /// <summary>
    /// No pulsation flag is kept here; only the particles start and stop.
    /// </summary>
    public void StartPulsation() {
        whiteParticle.Play();
    }

    public void StopPulsation() {
        whiteParticle.Stop();
    }

    #endregion

    public void OnPointerClick(PointerEventData eventData) {
        // While the screen is locked, every click is ignored, with no sound and no selection.
        if (!ShipScreenInit.I.ScreenIsUnlock) {
            return;
        }

        AudioManager.I.PlayAudio("clickHuman", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.HumanClickVolumeOffset, 0f);


        Select();
    }
}
