/*
 * Message window that raises OnPost with the typed text and closes, or warns instead when the text
 * is empty. Init clears the field and hooks its OnUpdate so the window grows with the message.
 * Hide closes without posting and unhooks it.
 */
using System;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

public class WindowVkPost : MonoBehaviour
{
    [SerializeField] private InputField inputFieldMessage;

    private RectTransform rectTransform;
    private RectTransform RectTransform
    {
        get
        {
            if (rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            return rectTransform;
        }
    }

    /// <summary>
    /// Starts with a no-op handler, so Send can raise it with no listeners.
    /// </summary>
    public event Action<string> OnPost = (a) => { return; };

    public void Init()
    {
        inputFieldMessage.text = string.Empty;
        inputFieldMessage.GetComponent<InputFieldValidationUI>().IsWarning = false;
        // Send does not unsubscribe as Hide does, so the handler is taken off before it is added.
        inputFieldMessage.GetComponent<AutoSubmitInputField>().OnUpdate -= OnUpdateMessageField;
        inputFieldMessage.GetComponent<AutoSubmitInputField>().OnUpdate += OnUpdateMessageField;
    }

    public void Send()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);

        if (string.IsNullOrEmpty(inputFieldMessage.text))
        {
            inputFieldMessage.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            return;
        }

        // Listeners run before the close is requested.
        OnPost(inputFieldMessage.text);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowVkPost", false, false);
    }

    public void Hide()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        // Unhooked here so a closed window stops resizing.
        inputFieldMessage.GetComponent<AutoSubmitInputField>().OnUpdate -= OnUpdateMessageField;
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowVkPost", false, false);
    }

    private void OnUpdateMessageField()
    {
        // Window height is 700 plus the field's growth over 133.5: a field of 133.5 gives 700, and
        // 183.5 gives 750.
        RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, 700 + (inputFieldMessage.GetComponent<RectTransform>().sizeDelta.y - 133.5f));
    }
}
