/*
 * A team window button tied to a human figure. A click plays a sound and closes WindowTeam, and
 * the figure is called once the close finishes. Init shows the button only for a HumanFigure.
 */
using RENDATIA;
using UnityEngine;

public class HumanButtonTeam : BaseButtonTeam
{
	public MonoBehaviour figure;
	[SerializeField] private GameObject shape;

	public override void Click()
	{
		GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f);
		LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnFinishCloseWindowTeam, "WindowTeam", false);
	}

	public override void Init()
	{
		// When figure is not a HumanFigure, the button and shape are left as they are.
		if (figure as HumanFigure)
		{
			gameObject.SetActive(true);
			shape.SetActive(true);
		}
	}

	private void OnFinishCloseWindowTeam()
	{
		(figure as IHumanFigure).Call();
	}
}
