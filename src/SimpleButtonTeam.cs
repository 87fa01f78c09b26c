/*
 * A team window button that plays a click sound and closes WindowTeam. After the close finishes,
 * it invokes the event set in the inspector. Init always shows the button and its shape.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.Events;

public class SimpleButtonTeam : BaseButtonTeam {

	[SerializeField] private UnityEvent onClick;
	[SerializeField] private GameObject shape;

	public override void Click()
	{
		GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f);
		LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null,OnClick, "WindowTeam", false);
	}

	public override void Init() {
		gameObject.SetActive(true);
		shape.SetActive(true);
	}

	private void OnClick()
	{
		// The event is checked for null, so a button with no event set does nothing after the
		// close.
		if (onClick != null)
		{
			onClick.Invoke();
		}
	}
}
