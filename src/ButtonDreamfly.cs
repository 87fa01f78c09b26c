/*
 * Toggle that shows or hides the dream text on the ship screen and stores the choice in
 * UserData.DisplayDreamIsOn. Its sprite follows IsOn. It also listens for dream name changes, so
 * the toggle is forced off while no name exists and goes back to the stored choice once one is
 * set.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonDreamfly : MonoBehaviour
{
    [SerializeField]
    private Sprite spriteOff;
    [SerializeField]
    private Sprite spriteOn;
    [SerializeField]
    private Image image;

    private bool isOn;
    /// <summary>
    /// Setting IsOn only swaps the sprite; callers show or hide the text and save the flag
    /// themselves.
    /// </summary>
    public bool IsOn
    {
        get { return isOn; }
        set
        {
            isOn = value;

            image.sprite = value ? spriteOn : spriteOff;
        }
    }

    private void Start()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnNameDreamChanged");

        IsOn = UserData.I.DisplayDreamIsOn;
    }
    public void Click()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        // With no dream name there is nothing to show, so the click only plays its sound.
        if (string.IsNullOrEmpty(UserData.I.NameDream))
        {
            return;
        }
        IsOn = !IsOn;
  
        ShipScreenInit.I.TextDream.transform.parent.gameObject.SetActive(IsOn);
        UserData.I.DisplayDreamIsOn = IsOn;

        UserData.I.SaveUser();
    }

    private void OnNameDreamChanged(Notification notification)
    {
        if (!string.IsNullOrEmpty((string)notification.data))
        {
            ShipScreenInit.I.TextDream.transform.parent.gameObject.SetActive(UserData.I.DisplayDreamIsOn);
            IsOn = UserData.I.DisplayDreamIsOn;
        }
        else
        {
            // An empty name hides the text and shows the off sprite without changing the stored
            // preference.
            ShipScreenInit.I.TextDream.transform.parent.gameObject.SetActive(false);
            IsOn = false;
        }
    }

}
