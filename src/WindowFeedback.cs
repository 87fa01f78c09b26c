/*
 * Feedback form that collects a reply email and a message, mails them through MailSender and
 * closes. Init resets the fields and warnings and hooks the message field's OnUpdate so the window
 * grows with the message. Hide unhooks it.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public class WindowFeedback : MonoBehaviour
{
    /// <summary>
    /// Recipient of every feedback mail.
    /// </summary>
    private const string EMAIL_FEEDBACK = "feedback@mail.example";

    [SerializeField] private Text captainName;

    [SerializeField] private InputField inputFieldEmail;
    [SerializeField] private InputField inputFieldMessage;

    private RectTransform rectTransform;
    private RectTransform RectTransform
    {
        get
        {
            if(rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            return rectTransform;
        }
    }

    public void Init()
    {
        inputFieldEmail.text = string.Empty;
        inputFieldMessage.text = string.Empty;

        // The shown name is the stored user name, which also goes into the mail body.
        captainName.text = UserData.I.NameUser;

        inputFieldMessage.GetComponent<InputFieldValidationUI>().IsWarning = false;
        inputFieldEmail.GetComponent<InputFieldValidationUI>().IsWarning = false;

        // Send does not unsubscribe as Hide does, so the handler is taken off before it is added.
        inputFieldMessage.GetComponent<AutoSubmitInputField>().OnUpdate -= OnUpdateMessageField;
        inputFieldMessage.GetComponent<AutoSubmitInputField>().OnUpdate += OnUpdateMessageField;
    }

    public void Send()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);

        // Checks run in order and stop at the first empty field, so only one warning appears.
        if (string.IsNullOrEmpty(inputFieldEmail.text))
        {
            inputFieldEmail.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            return;
        }

        if (string.IsNullOrEmpty(inputFieldMessage.text))
        {
            inputFieldMessage.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            return;
        }

        // SendMail returns false only for an invalid sender address, so the warning goes on the
        // email field. The call runs synchronously, and a failed SMTP send throws out of Send
        // instead.
        if(!MailSender.SendMail(EMAIL_FEEDBACK, inputFieldEmail.text, "Dreamfly Feedback", $"Name: {UserData.I.NameUser}{System.Environment.NewLine}Email: {inputFieldEmail.text}{System.Environment.NewLine}Text: {inputFieldMessage.text}"))
        {
            inputFieldEmail.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            return;
        }

        // The window closes only after the mail has gone out.
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowFeedback", false, false);
    }

    public void Hide()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        inputFieldMessage.GetComponent<AutoSubmitInputField>().OnUpdate -= OnUpdateMessageField;
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowFeedback", false, false);
    }

    private void OnUpdateMessageField()
    {
        // Window height follows the field: a field of 133.5 gives 1060, and a field of 233.5 gives
        // 1160.
        RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, 1060 + (inputFieldMessage.GetComponent<RectTransform>().sizeDelta.y - 133.5f));
    }
}
