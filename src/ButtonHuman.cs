/*
 * Marks a human button as selected by growing it to 200 by 200 units, and as deselected by
 * shrinking it to 175 by 175.
 */
using UnityEngine;

public class ButtonHuman : MonoBehaviour
{
    public int ID;

    private const float sizeOn = 200f;
    private const float sizeOff = 175f;

    private RectTransform rectTransform;

    public Human Human;

    private void Start()
    {
        CheckSetup();
       
    }
    public void Deselect()
    {
        CheckSetup();
        rectTransform.sizeDelta = new Vector2(sizeOff, sizeOff);
    }
    public void Select()
    {
        AudioManager.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, AudioManager.I.SoundsVolume * 1.5f);
        CheckSetup();
        rectTransform.sizeDelta = new Vector2(sizeOn, sizeOn);
    }
  
    /// <summary>
    /// Select or Deselect can run before Start, so each one fetches the RectTransform on first use.
    /// </summary>
    private void CheckSetup()
    {
        if (rectTransform == null)
            rectTransform = GetComponent<RectTransform>();
    }

}
