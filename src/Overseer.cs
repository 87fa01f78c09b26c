/*
 * Drives the HumanFigure and ButtonShip arrays through coroutines, each highlighting one target at
 * a time and waiting on that target's own WaitForFill or WaitForClick. Pulsation walks figures
 * that still need manual filling, ShowFirstTutorial locks the screen and guides the user through
 * unfilled figures, and PingHumans and PingLaw pulse targets until they are clicked. Pending pings
 * are found again through the _need_call PlayerPrefs keys that WaitForClick writes. HumanFigure
 * asks AllHumansFilled on quit and pause to decide whether skip flags survive.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using RENDATIA;
using System.Linq;
using System;

public class Overseer : LocalSingletonBehaviour<Overseer> {

    #region Private variables

    [SerializeField]
    private HumanFigure[] humans;
    [SerializeField]
    private ButtonShip[] buttons;

    [SerializeField]
    private float DelayPulsation = 1.5f;


    /// <summary>
    /// Kept so StopPulsation can stop the running walk.
    /// </summary>
    private IEnumerator pulsation;

    [SerializeField]
    private HumanFigure moneyHuman;

    public bool FirstTutorialIsShowing;


    #endregion

    #region Property

    public HumanFigure[] Humans {
        get {
            return humans;
        }
    }

    public ButtonShip[] Buttons {
        get {
            return buttons;
        }
    }

    #endregion

    #region Pulsation

    public void StartPulsation() {
        pulsation = Pulsation();
        StartCoroutine(pulsation);
    }

    public void StopPulsation() {
        // Figures are stopped before the coroutine so that no highlight is left on when the walk
        // halts mid-wait.
        for (int i = 0, count = humans.Length; i < count; i++) {
            if (humans[i].IsPulsate) {
                humans[i].StopPulsation();
            }
        }

        if (pulsation != null) {
            StopCoroutine(pulsation);
        }
    }

    public HumanFigure GetHuman(int index) {
        if (humans == null) {
            throw new System.Exception("Array humans is null");
        }

        if (humans.Length.Equals(0)) {
            throw new System.Exception("Array humans is empty");
        }

        // Example: index 3 with three figures throws, with both numbers in the message.
        if (index >= humans.Length) {
            throw new System.Exception(string.Format("Out of range humans (Index: {0}, Length: {1})", index, humans.Length));
        }

        return humans[index];
    }

    private IEnumerator Pulsation() {
        int selector = 0;
        while (selector <= humans.Length - 1) {
            // Figures already filled, not fillable by hand, or skipped are passed over. Example:
            // with three figures and the second filled, it pulses 0, waits, passes 1, then pulses
            // 2.
            if (!humans[selector].NeedPulsate() || !humans[selector].CanBeFilledManual || humans[selector].Skipped) {
                selector++;
            }
            else {
                humans[selector].StartPulsation();

                // Yielding the nested enumerator makes Unity run it to completion before the pulse
                // stops.
                yield return humans[selector].WaitForFill();

                humans[selector].StopPulsation();

                selector++;
            }
        }
    }

    #endregion

    public bool AllHumansFilled() {
        for (int i = 0, count = humans.Length; i < count; i++) {
            // Skippable figures never block the result; an empty array counts as all filled.
            if (humans[i].CanBeSkipped) {
                continue;
            }

            if (!humans[i].IsFilled()) {
                return false;
            }
        }
        return true;
    }

    public IEnumerator WaitForAllHumansFilled() {
        while (!AllHumansFilled()) {

            yield return null;
        }
    }

    public IEnumerator PingHumans(int count) {
        List<int> passedHumans = new List<int>();
        int pingingHumans = 0;

        int selector = 0;
        // The first pass counts pending pings so they can be subtracted from the random ones
        // below.
        while (selector <= humans.Length - 1) {
            if (PlayerPrefs.HasKey(string.Format("{0}_need_call", humans[selector].gameObject.name))) {
                pingingHumans++;
            }
            selector++;
        }
        selector = 0;
        // The second pass replays each pending ping in array order, waiting for its click.
        while (selector <= humans.Length - 1) {
            if (PlayerPrefs.HasKey(string.Format("{0}_need_call", humans[selector].gameObject.name))) {
                humans[selector].StartPulsation();

                yield return humans[selector].WaitForClick();

                humans[selector].StopPulsation();

                passedHumans.Add(selector);
            }
            selector++;
        }
        selector = 0;
        int index = 0;
        // Each continue draws again without advancing, so the draws stop when no figure is
        // filled.
        while (selector < count - pingingHumans + 1 && CountNotPassedHumans() < humans.Length) {
            // Filled count = Length - not filled; once at least that many have passed (replayed
            // empty figures count too), the pass list resets so figures can repeat.
            if (passedHumans.Count >= humans.Length - CountNotPassedHumans()) {
                passedHumans.Clear();
            }

            // Example: count 3 with one pending ping gives selector < 3, so three more random
            // filled figures are pinged.
            index = UnityEngine.Random.Range(0, humans.Length);

            if (passedHumans.Contains(index)) {
                continue;
            }

            // Only figures with entries are pinged.
            if (!humans[index].IsFilled()) {
                continue;
            }

            humans[index].StartPulsation();

            yield return humans[index].WaitForClick();
            Debug.Log("Called " + humans[index].name + " " + DateTime.Now);

            humans[index].StopPulsation();

            passedHumans.Add(index);
            selector++;
        }
    }

    public IEnumerator PingLaw(int count)
    {
        int pingingLaws = 0;
        int selector = 0;
        while (selector <= buttons.Length - 1)
        {
            if (PlayerPrefs.HasKey(string.Format("{0}_need_call", buttons[selector].gameObject.name)))
            {
                pingingLaws++;
            }
            selector++;
        }
        selector = 0;
        int index = 0;
        // Unlike PingHumans, random presses come before the pending ones. Example: count 2 with no
        // pending keys pulses two random buttons, which may repeat; a count at or below the
        // pending number skips this loop.
        while (selector < count - pingingLaws)
        {
            index = UnityEngine.Random.Range(0, buttons.Length);

            buttons[index].StartPulsation();

            yield return buttons[index].WaitForClick();

            buttons[index].StopPulsation();

            selector++;
        }
        selector = 0;
        while (selector <= buttons.Length - 1)
        {
            if (PlayerPrefs.HasKey(string.Format("{0}_need_call", buttons[selector].gameObject.name)))
            {
                buttons[selector].StartPulsation();

                yield return buttons[selector].WaitForClick();

                buttons[selector].StopPulsation();
            }
            selector++;
        }
    }

    /// <summary>
    /// Counts figures with no entries; PingHumans uses Length minus this as the filled count.
    /// </summary>
    private int CountNotPassedHumans() {
        int result = 0;

        for (int i = 0, count = humans.Length; i < count; i++) {
            if (!humans[i].IsFilled()) {
                result++;
            }
        }

        return result;
    }

    public IEnumerator ShowFirstTutorial() {
        FirstTutorialIsShowing = true;
        // The lock makes HumanFigure clicks act only on pulsating figures until the walk ends.
        ShipScreenInit.I.ScreenIsUnlock = false;

        bool beforeOpen = false;

        float timer = 3f;
        int selector = 0;
        while (selector <= humans.Length - 1) {
            if (humans[selector].Skipped) {
                selector++;
            }
            else {

                beforeOpen = false;
                timer = 3f;

                // Filled figures other than the money figure, and the money figure once it has
                // been called, are passed over.
                if (humans[selector].IsFilled() && humans[selector] != moneyHuman) {
                    selector++;
                }
                else if (humans[selector] == moneyHuman && humans[selector].AlreadyCall()) {
                    selector++;
                }
                else {

                    humans[selector].StartPulsation();
                    SelectorController.I.SetSelection(humans[selector]);

                    // Gives the user about 3 seconds, checked every 0.05 s, to open the figure's
                    // window themselves; if they do, the walk waits for it to close and moves on.
                    while (timer > 0) {
                        yield return new WaitForSeconds(0.05f);
                        timer -= 0.05f;

                        if (humans[selector] == moneyHuman) {
                            if (RENDATIA_WindowManager.I.IsOpen("WindowCommon1") || RENDATIA_WindowManager.I.IsOpening("WindowCommon1")) {
                                // The money figure's window is WindowCommon1.
                                yield return WaitForOpenWindowCallMoney();
                                yield return WaitForCloseWindowCallMoney();
                                humans[selector].StopPulsation();
                                beforeOpen = true;
                                break;
                            }
                        }
                        else {
                            if (RENDATIA_WindowManager.I.IsOpen("WindowAdd") || RENDATIA_WindowManager.I.IsOpening("WindowAdd")) {
                                yield return WaitForCloseWindowAdd();
                                humans[selector].StopPulsation();
                                beforeOpen = true;
                                break;
                            }
                        }
                    }

                    if (beforeOpen) {
                        selector++;
                    }
                    else {
                        // Otherwise the window is opened for the user; the money figure then waits
                        // for WindowCommon1 to open and close, and the others wait until filled or
                        // skipped.
                        humans[selector].Call();

                        if (humans[selector] == moneyHuman) {
                            yield return WaitForOpenWindowCallMoney();

                            yield return WaitForCloseWindowCallMoney();
                        }
                        else {
                            yield return humans[selector].WaitForFill();
                        }

                        humans[selector].StopPulsation();
                        selector++;
                    }

                }
            }
        }

        // The screen is unlocked and the selection cleared only after every figure has been
        // handled.
        ShipScreenInit.I.ScreenIsUnlock = true;
        SelectorController.I.SetSelection(null);
        FirstTutorialIsShowing = false;
    }

    public IEnumerator WaitForOpenWindowCallMoney() {
        while (!RENDATIA_WindowManager.I.IsOpen("WindowCommon1")) {            
            yield return null;
        }
    }

    public IEnumerator WaitForCloseWindowCallMoney() {
        while (RENDATIA_WindowManager.I.IsOpen("WindowCommon1")) {
            yield return null;
        }
    }

    public IEnumerator WaitForOpenWindowCall() {
        while (!RENDATIA_WindowManager.I.IsOpen("WindowCall")) {
            yield return null;
        }
    }

    public IEnumerator WaitForCloseWindowCall() {
        // Counting the opening state as open stops a window that is still animating in from
        // passing as closed.
        while (RENDATIA_WindowManager.I.IsOpen("WindowCall") || RENDATIA_WindowManager.I.IsOpening("WindowCall")) {
            yield return null;
        }
    }

    public IEnumerator WaitForCloseWindowAdd() {
        while (RENDATIA_WindowManager.I.IsOpen("WindowAdd") || RENDATIA_WindowManager.I.IsOpening("WindowAdd")) {
            yield return null;
        }
    }
}
