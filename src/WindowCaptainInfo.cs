/*
 * Shows the user's dream and name with an avatar, writes an edited name into UserData, and shows
 * an end-trip button when Overseer.AllHumansFilled returns true. Init subscribes to name edits and
 * Hide unsubscribes, so each Init is matched by a Hide.
 */
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowCaptainInfo : MonoBehaviour
{
    #pragma warning disable CS0169
    
    [SerializeField]
    private Text dreamName;
    [SerializeField]
    private CustomInputField userName;

    [SerializeField]
    private Image avatarUser;
    [SerializeField]
    private Button buttonEndTrip;

    public void Init()
    {
        userName.GetComponent<InputFieldValidationUI>().EnableWarning(false);
        userName.SetActive(false);
        
        // Hidden first, so a button shown for an earlier Init is hidden again unless the check
        // passes.
        buttonEndTrip.gameObject.SetActive(false);

        if (LocalSingletonBehaviour<Overseer>.I.AllHumansFilled())
        {
            buttonEndTrip.gameObject.SetActive(true);
        }

        dreamName.text = $"–{GlobalSingletonBehaviour<UserData>.I.NameDream}";

        userName.Text = GlobalSingletonBehaviour<UserData>.I.NameUser;

        // The sprite is copied only when both the avatar and its sprite exist; otherwise the image
        // keeps its current sprite.
        if (GlobalSingletonBehaviour<UserData>.I.Avatar != null && GlobalSingletonBehaviour<UserData>.I.Avatar.sprite != null)
        {
            avatarUser.sprite = GlobalSingletonBehaviour<UserData>.I.Avatar.sprite;
        }
        
        userName.OnEditName += OnNameUserEdit;
    }

    private void OnNameUserEdit(string value)
    {
        // Empty edits are dropped, so the saved name stays unchanged.
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        GlobalSingletonBehaviour<UserData>.I.NameUser = value;
    }

    public void EndTrip()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);

        // The session is saved before the end-trip screen loads.
        GlobalSingletonBehaviour<UserData>.I.SaveSession();
        GlobalSingletonBehaviour<TransitionManager>.I.LoadEndTripScreen();
    }

    public void Hide()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowCaptainInfo");
        userName.OnEditName -= OnNameUserEdit;
    }
    
    #pragma warning restore
}
