using RENDATIA;
using UnityEngine;

public class WindowMonetizationConditions : MonoBehaviour
{
    public void Close()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, -AudioManager.I.SoundsVolume * -1.5f);
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowMonetizationConditions", true, false);
    }

    /// <summary>
    /// Buy only closes the window, whether unlocked or not.
    /// </summary>
    public void Buy()
    {
        if (UserData.I.LimitUnclocked)
        {
            Close();
            return;
        }

        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, -AudioManager.I.SoundsVolume * -1.5f);

        Close();
    }

    /// <summary>
    /// Nothing in this class subscribes this handler.
    /// </summary>
    private void OnPurchasedUnlock(bool success, string id)
    {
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
