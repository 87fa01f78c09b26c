/*
 * Clicking this 3D model plays a click sound and starts a screen fade. When the fade finishes, the
 * session is saved and the welcome scene loads.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ShipTransit3dModel : MonoBehaviour, IPointerClickHandler
{
	public void OnPointerClick(PointerEventData eventData)
	{
		GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f);

		LocalSingletonBehaviour<FadeScreen>.I.StartFadeIn(null, OnFadeIn, false);
	}

	private void OnFadeIn()
	{
		// The session is saved before the scene load starts.
		GlobalSingletonBehaviour<UserData>.I.SaveSession();
		GlobalSingletonBehaviour<TransitionManager>.I.LoadWelcomeScene(false);
	}
}
