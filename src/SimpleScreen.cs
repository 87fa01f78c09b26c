using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// This is simple class for simple screens who has only one button (start history\start end\start password\start success\start game and etc)
/// </summary>
public class SimpleScreen : MonoBehaviour
{
    /// <summary>
    /// This is a build index, passed unchanged to LoadScene.
    /// </summary>
    [SerializeField]
    private int idNextLevel;        // Starting level ID

    // For button
    public void Next()
    {
        // The click plays at 1.5 times the sound volume.
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        GlobalSingletonBehaviour<TransitionManager>.I.LoadScene(idNextLevel);       // Starting level
    }
}
