/*
 * One-field popup: Init sets the title, placeholder, button and starting text, and Done hands the
 * text to OnEditDone listeners and closes.
 */
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowPopUpInputField : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI titleText;
    [SerializeField] private Text placeHolderText;
    [SerializeField] private TextMeshProUGUI buttonText;
    [SerializeField] private InputField inputField;

    private bool inputRequired = false;

    public event OnEditDoneDelegate OnEditDone;

    public delegate void OnEditDoneDelegate(string result);

    public void Init(string title, string placeholder, string button, string startText = "", bool inputRequired = false)
    {
        titleText.text = title;
        buttonText.text = button;
        placeHolderText.text = placeholder;
        inputField.text = startText;
        // Reset on every Init, so an earlier required flag doesn't carry over.
        this.inputRequired = inputRequired;
    }

    public void Done()
    {
        // A required empty field warns and keeps the popup open; otherwise even empty text is
        // passed on.
        if (inputRequired && string.IsNullOrEmpty(inputField.text))
        {
            inputField.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            return;
        }

        // Listeners are never removed here and stay across later openings.
        if (OnEditDone != null)
        {
            OnEditDone(inputField.text);
        }

        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowPopUpInputField", false, false);
    }
}
