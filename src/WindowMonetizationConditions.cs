using RENDATIA;
using UnityEngine;

public class WindowMonetizationConditions : MonoBehaviour
{
    public void Close()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowMonetizationConditions", true, false);
    }

    /// <summary>
    /// Already unlocked, Buy only closes the window; else it asks the store, whose answer closes it.
    /// </summary>
    public void Buy()
    {
        if (UserData.I.LimitUnclocked)
        {
            Close();
            return;
        }

        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);

        PurchasingManager.I.OnPurchased += OnPurchasedUnlock;
        PurchasingManager.I.BuyProduct(PurchasingManager.inappDreamsId);
    }

    /// <summary>
    /// Buy subscribes this handler; it detaches itself on its first call.
    /// </summary>
    private void OnPurchasedUnlock(bool success, string id)
    {
        PurchasingManager.I.OnPurchased -= OnPurchasedUnlock;

        if (!id.Equals(PurchasingManager.inappDreamsId))
        {
            return;
        }

        if (success)
        {
            UserData.I.LimitUnclocked = true;
            UserData.I.SaveAll(true);
            Close();
        }
        else
        {
            Close();
        }
    }
}
