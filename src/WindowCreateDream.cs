/*
 * Runs the window where the player enters a user name and a dream name and picks an avatar. An
 * Init overload fills the fields and avatar from UserData or from given strings. Next trims and
 * validates, then saves to UserData and closes, but a changed dream past the allowed count first
 * offers a purchase. The purchase path closes the window, waits for PurchasingManager and saves on
 * success. A picked photo lives only in avatarData until a save.
 */
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;
using SA.Common.Models;
using RENDATIA;

public class WindowCreateDream : MonoBehaviour
{
    [SerializeField] private CustomInputField inputNameDream;
    [SerializeField] private CustomInputField inputName;
    [SerializeField] private Image avatar;

    /// <summary>
    /// Avatar to save; Init resets it from UserData, so a photo picked before another Init is lost.
    /// </summary>
    private AvatarData avatarData;

    public event DelegateCallbackCloseWCD OnCloseWindowCreateDream;
    
    /// <summary>
    /// OnFinishClose raises it with isStart set to false.
    /// </summary>
    public delegate void DelegateCallbackCloseWCD(bool isStart = false);

    public void Init(bool firstOpen, bool loadName = true)
    {
        // Both fields stay muted while Init sets them up and are unmuted at the end.
        inputName.MuteAudio = true;
        inputNameDream.MuteAudio = true;

        if (firstOpen)
        {
            inputNameDream.SetActive(true);
            inputName.SetActive(true);
        }
        else
        {
            inputNameDream.SetActive(false);
            inputName.SetActive(false);
        }

        inputNameDream.Init();
        inputName.Init();

        if (loadName)
        {
            inputName.Text = UserData.I.NameUser;
        }
       
        inputName.GetComponent<InputFieldValidationUI>().IsWarning = false;
        inputNameDream.GetComponent<InputFieldValidationUI>().IsWarning = false;

        // The shown sprite changes only when a stored avatar has one; otherwise the image keeps
        // its current sprite.
        avatarData = UserData.I.Avatar;
        if(avatarData != null && avatarData.sprite != null)
        {
            avatar.sprite = avatarData.sprite;
        }

        inputName.MuteAudio = false;
        inputNameDream.MuteAudio = false;
    }

    /// <summary>
    /// A one-argument call such as Init(true) binds here, not to Init(bool firstOpen, bool
    /// loadName), because C# prefers the overload that needs no default arguments; firstOpen is
    /// reachable only by passing both arguments.
    /// </summary>
    public void Init(bool loadName = true)
    {
        inputName.MuteAudio = true;
        inputNameDream.MuteAudio = true;

        inputNameDream.SetActive(false);
        inputName.SetActive(false);

        inputNameDream.Init();
        inputName.Init();

        if (loadName)
        {
            inputName.Text = UserData.I.NameUser;
        }

        inputName.GetComponent<InputFieldValidationUI>().IsWarning = false;
        inputNameDream.GetComponent<InputFieldValidationUI>().IsWarning = false;

        avatarData = UserData.I.Avatar;
        if (avatarData != null && avatarData.sprite != null)
        {
            avatar.sprite = avatarData.sprite;
        }

        inputName.MuteAudio = false;
        inputNameDream.MuteAudio = false;
    }

    public void Init(string dream, string name, bool firstOpen = false)
    {
        inputName.MuteAudio = true;
        inputNameDream.MuteAudio = true;

        if (firstOpen)
        {
            inputNameDream.SetActive(true);
            inputName.SetActive(true);
        }
        else
        {
            inputNameDream.SetActive(false);
            inputName.SetActive(false);
        }

        inputNameDream.Init();
        inputName.Init();

        // Field texts come from the arguments, not from UserData.
        inputNameDream.Text = dream;
        inputName.Text = name;

        inputName.GetComponent<InputFieldValidationUI>().IsWarning = false;
        inputNameDream.GetComponent<InputFieldValidationUI>().IsWarning = false;

        avatarData = UserData.I.Avatar;
        if (avatarData != null && avatarData.sprite != null)
        {
            avatar.sprite = avatarData.sprite;
        }

        inputName.MuteAudio = false;
        inputNameDream.MuteAudio = false;
    }

    public void Next()
    {
        inputName.MuteAudio = true;
        inputNameDream.MuteAudio = true;

        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);

        inputName.GetComponent<InputFieldValidationUI>().EnableWarning(false);
        inputNameDream.GetComponent<InputFieldValidationUI>().EnableWarning(false);

        // Trimmed text goes back into the fields, so whitespace-only input counts as empty below.
        inputNameDream.Text = inputNameDream.Text.Trim();
        inputName.Text = inputName.Text.Trim();

        // Each empty field gets its own warning and the method stops, unmuted, before anything is
        // saved.
        if(string.IsNullOrEmpty(inputName.Text) && !string.IsNullOrEmpty(inputNameDream.Text))
        {
            inputName.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            inputName.MuteAudio = false;
            inputNameDream.MuteAudio = false;
            return;
        }

        if(string.IsNullOrEmpty(inputNameDream.Text) && !string.IsNullOrEmpty(inputName.Text))
        {
            inputNameDream.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            inputName.MuteAudio = false;
            inputNameDream.MuteAudio = false;
            return;
        }

        if(string.IsNullOrEmpty(inputNameDream.Text) && string.IsNullOrEmpty(inputName.Text))
        {
            inputName.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            inputNameDream.GetComponent<InputFieldValidationUI>().EnableWarning(true);
            inputName.MuteAudio = false;
            inputNameDream.MuteAudio = false;
            return;
        }

        // A dream change means a non-empty stored dream that differs from the new text; naming the
        // first dream or keeping the same one saves without counting. Example: with
        // MaxCountNewDreams 3 and no unlock, CountChangesDreams 3 opens the purchase dialog, while
        // at 2 it saves and the count becomes 3.
        if (!UserData.I.NameDream.Equals(inputNameDream.Text) && !string.IsNullOrEmpty(UserData.I.NameDream))
        {
            if(!UserData.I.LimitUnclocked)
            {
                if (UserData.I.CountChangesDreams >= UserData.I.MaxCountNewDreams)
                {
                    LocalSingletonBehaviour<UIManager>.I.WindowCommon2.Init(GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString("lbl_msg_buyUnlock_title"),
                                                                    GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString("lbl_msg_buyUnlock_message"),
                                                                    GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString("btn_buy_unlock"));
                    // The dialog's answer arrives in Unlock; this window stays open meanwhile.
                    LocalSingletonBehaviour<UIManager>.I.WindowCommon2.SetCallbackResult(Unlock);
                    LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowCommon2", false, true);
                }
                else
                {
                    NextAction();
                }
            }
            else
            {
                NextAction();
            }            
        }
        else
        {
            // Same save as NextAction, without raising the change count.
            UserData.I.NameDream = inputNameDream.Text;
            UserData.I.NameUser = inputName.Text;
            UserData.I.Avatar = avatarData;
            UserData.I.SaveUser();

            LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnFinishClose, "WindowCreateDream", false, false);
        }

        inputName.MuteAudio = false;
        inputNameDream.MuteAudio = false;
    }

    /// <summary>
    /// Counts this as one dream change before saving.
    /// </summary>
    private void NextAction()
    {
        UserData.I.CountChangesDreams++;
        UserData.I.NameDream = inputNameDream.Text;
        UserData.I.NameUser = inputName.Text;
        UserData.I.Avatar = avatarData;
        UserData.I.SaveUser();

        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnFinishClose, "WindowCreateDream", false, false);
    }

    private void Unlock(bool value)
    {
        // Clearing the callback first means a later use of the shared dialog doesn't call back
        // here.
        LocalSingletonBehaviour<UIManager>.I.WindowCommon2.SetCallbackResult(null);

        // Declining closes this window without saving.
        if (!value)
        {
            LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnFinishClose, "WindowCreateDream", false, false);
            return;
        }

        // Both windows close before the purchase starts; the field texts stay on this component
        // for NextActionTriggered.
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowCommon2", false, false);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowCreateDream", false, false);

        PurchasingManager.I.OnPurchased += OnPurchasedUnlock;
        PurchasingManager.I.BuyProduct(PurchasingManager.inappDreamsId);
    }

    private void OnPurchasedUnlock(bool success, string id)
    {
        // The handler detaches on the first result for any product, so a result for another id
        // ends the wait with nothing saved.
        PurchasingManager.I.OnPurchased -= OnPurchasedUnlock;
     
        if(!id.Equals(PurchasingManager.inappDreamsId))
        {
            return;
        }

        if (success)
        {
            NextActionTriggered();
        }
        else
        {
            // A failed purchase loads the ship scene without saving.
            TransitionManager.I.LoadShipScene();            
        }
    }

    private void NextActionTriggered()
    {
        // Unlocking sets LimitUnclocked and saves without raising CountChangesDreams.
        UserData.I.LimitUnclocked = true;
        UserData.I.NameDream = inputNameDream.Text;
        UserData.I.NameUser = inputName.Text;
        UserData.I.Avatar = avatarData;
        UserData.I.SaveUser();

        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnFinishClose, "WindowCreateDream", false, false);
    }

    private void OnFinishClose()
    {
        // The NewDream flag is cleared before listeners run.
        if(TransitionManager.I.NewDream)
        {
            TransitionManager.I.NewDream = false;            
        }

        if(OnCloseWindowCreateDream != null)
        {
            OnCloseWindowCreateDream(false);
        }
    }

    public void LoadPhoto()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);

        // Each call adds one subscription, and each result removes one.
        Singleton<AndroidCamera>.Instance.OnImagePicked += OnImagePickedAndroid;
        Singleton<AndroidCamera>.Instance.GetImageFromGallery();
    }
    
    private void OnImagePickedIOS(IOSImagePickResult result)
    {
        if (result.IsSucceeded)
        {
            // AvatarData takes the picked texture's size; the sprite covers the whole texture with
            // a bottom-left pivot.
            avatarData = new AvatarData(result.Image.width, result.Image.height);
            
            // Display Image
            avatarData.sprite = Sprite.Create(result.Image, new Rect(0, 0, result.Image.width, result.Image.height), Vector2.zero);

            // The picked photo is shown at once but saved only by Next.
            avatar.sprite = avatarData.sprite;
        }

        // Detaches on both success and failure.
        IOSCamera.OnImagePicked -= OnImagePickedIOS;
    }

    private void OnImagePickedAndroid(AndroidImagePickResult result)
    {
        if (result.IsSucceeded)
        {
            avatarData = new AvatarData(result.Image.width, result.Image.height);
            
            // Display Image
            avatarData.sprite = Sprite.Create(result.Image, new Rect(0, 0, result.Image.width, result.Image.height), Vector2.zero);
      
            avatar.sprite = avatarData.sprite;
        }

        Singleton<AndroidCamera>.Instance.OnImagePicked -= OnImagePickedAndroid;
    }
}
