/*
 * Settings window: Init loads the notification and sound switches from UserData and sizes the
 * scroll elements to the canvas, and each switch writes its new state straight back. Its buttons
 * open the feedback, monetization and privacy windows, reload the welcome scene, save and end the
 * trip, or ask the purchasing manager to restore purchases, which can unlock the limit in
 * UserData.
 */
using System.Collections.Generic;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;
using SA.Common.Pattern;

public class WindowCommunication : MonoBehaviour
{
    [SerializeField]
    private LayoutElement[] scrollElements;

    [SerializeField]
    private UICustomCheckbox checkboxNotifications;

    [SerializeField]
    private UICustomCheckbox checkboxSound;

    /// <summary>
    /// The switches show the saved settings.
    /// </summary>
    public void Init()
    {
        checkboxNotifications.IsOn = GlobalSingletonBehaviour<UserData>.I.Push;
        checkboxSound.IsOn = GlobalSingletonBehaviour<UserData>.I.Sound;

        // The parent's RectTransform is the canvas whose width picks the element sizes.
        RectTransform canvas = transform.parent.GetComponent<RectTransform>();
        int length = scrollElements.Length;
        for (int i = 0; i < length; i++)
        {
            InitSize(canvas, scrollElements[i]);
        }
    }

    public void OnChangeNotificationEnable(UICustomCheckbox checkbox)
    {
        GlobalSingletonBehaviour<UserData>.I.Push = checkbox.IsOn;

        // Turning notifications off also cancels every scheduled local notification; turning them
        // on schedules nothing here.
        if (!checkbox.IsOn)
        {
            Singleton<AndroidNotificationManager>.Instance.CancelAllLocalNotifications();
        }
    }

    public void OnChangeSoundsEnable(UICustomCheckbox checkbox)
    {
        GlobalSingletonBehaviour<UserData>.I.Sound = checkbox.IsOn;
    }

    public void OpenWindowCall()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        // WindowFeedback's Init is passed to OpenWindow as its first action.
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(LocalSingletonBehaviour<UIManager>.I.WindowFeedback.Init, null, "WindowFeedback", false, true, false);
    }

    public void SelectColor()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        GlobalSingletonBehaviour<TransitionManager>.I.LoadWelcomeScene(true);
    }

    public void ShareDream()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        // Same steps as ending the trip: the session is saved, then the end-trip screen loads.
        GlobalSingletonBehaviour<UserData>.I.SaveSession();
        GlobalSingletonBehaviour<TransitionManager>.I.LoadEndTripScreen();
    }

    public void MonetizationConditions()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowMonetizationConditions", true, false, false);
    }
    
    public void PrivacyPolicyConditions()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowPrivacyPolicy", true, false, false);
    }

    public void ShareApp()
    {
        
    }

    /// <summary>
    /// Restored product IDs come back through OnRestoredProducts.
    /// </summary>
    public void RestoreProducts()
    {
        Debug.Log("restore products");
        GlobalSingletonBehaviour<PurchasingManager>.I.RestoreProductsIOS(OnRestoredProducts);
    }

    private void OnRestoredProducts(List<string> ids)
    {
        // Only inappDreamsId matters: the limit is unlocked when it is restored, and nothing here
        // locks it again.
        if (ids.Contains(PurchasingManager.inappDreamsId))
        {
            GlobalSingletonBehaviour<UserData>.I.LimitUnclocked = true;
        }
    }
    
    public void Hide()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowCommunication", true);
    }

    /// <summary>
    /// Sets the element's minimum width from the canvas width: exactly 1536 gives 1420, any other
    /// width gives 1080, e.g. 1440 gives 1080.
    /// </summary>
    private void InitSize(RectTransform canvas, LayoutElement le)
    {
        Vector2 canvasSize = canvas.sizeDelta;

        if (canvasSize.x.Equals(1536))
        {
            le.minWidth = 1420;
        }
        else
        {
            le.minWidth = 1080;
        }
    }
}
