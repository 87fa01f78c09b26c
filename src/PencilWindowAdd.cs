using UnityEngine;

using RENDATIA;

public class PencilWindowAdd : Pencil {

    [SerializeField]
    private CustomInputField customInputField;

    /// <summary>
    /// Ignores the request when the figure currently open in WindowAdd cannot be filled by hand.
    /// </summary>
    public override void OpenInputField() {

        if (!UIManager.I.WindowAdd.GetCurrentHumanFigure().CanBeFilledManual) {
            return;
        }

        customInputField.Click();
    }

}
