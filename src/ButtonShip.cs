/*
 * A clickable ship station that plays a click sound and then, after 0.25 seconds and only while
 * the ship screen is unlocked, either uses itself directly or toggles its selection through
 * SelectorController. A Fuel-type station also starts a pipe path on its first selection. Use
 * opens a window: a localized common window for Fuel, or the named window for other types.
 * WaitForCall and WaitForClick let other code wait until a Fuel use or a click happens. Blue
 * particles show selection and white particles show pulsation.
 */
using RENDATIA;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonShip : MonoBehaviour, ISelection, IPulser, IPointerClickHandler
{
	[SerializeField] private int   uidPath;
	[SerializeField] private bool  forceOpenWindow;
	[SerializeField] private string titleButton = "Default name";
	[SerializeField] private string titleWindow = "Default title";
	[SerializeField] private string messageWindow = "Default message";
	[SerializeField] private string shortNameWindow = "WindowDefault";
	[SerializeField] private bool   useSelection = true;
	[SerializeField] private UnityEvent eventOnUse;
	[SerializeField] private ShipTankType type;
	[SerializeField] private ParticleSystem whiteParticles;
	[SerializeField] private ParticleSystem blueParticles;

	public UnityEvent OnSelectCallback { get; set; }
	public UnityEvent OnDeselectCallback { get; set; }
	public UnityEvent OnUseCallback { get; set; }
	public UnityEvent OnGetTitleCallback { get; set; }

	public bool IsPulsate
	{
		get { return isPulsate; }
		set { isPulsate = value; }
	}

	private bool isCall;
	private bool isClick;
	private bool isPulsate;

	public void Select()
	{
		if (OnSelectCallback != null)
		{
			OnSelectCallback.Invoke();
		}

		// The select callback has already run, but while any window is open the selection is left
		// unchanged and the blue particles stay off.
		if (LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CountOpenWindows() > 0)
		{
			return;
		}

		// Clicking a station that is already selected works as a toggle: it clears all selection
		// and returns before the blue particles play.
		if (LocalSingletonBehaviour<SelectorController>.I.AlreadySelect(this))
		{
			LocalSingletonBehaviour<SelectorController>.I.DeselectAll();
			return;
		}
		else
		{
			LocalSingletonBehaviour<SelectorController>.I.DeselectAll();
			LocalSingletonBehaviour<SelectorController>.I.SetSelection(this);
		}
		blueParticles.Play();
	}

	public void Deselect()
	{
		if (OnDeselectCallback != null)
		{
			OnDeselectCallback.Invoke();
		}
		blueParticles.Stop();
	}

	public void Use()
	{
		if (OnUseCallback != null)
		{
			OnUseCallback.Invoke();
		}
		if (eventOnUse != null)
		{
			eventOnUse.Invoke();
		}

		// Setting isCall ends any running WaitForCall loop, so only a Fuel-type use releases a
		// waiter.
		if (type == ShipTankType.Fuel)
		{
			isCall = true;
			LocalSingletonBehaviour<UIManager>.I.WindowCommon1.Init(
			   GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(titleWindow),
			   GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(messageWindow),
			   GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString("btn_readed"));
			LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowCommon1", forceOpenWindow);
		}
		else
			{
			LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, shortNameWindow, forceOpenWindow);
		}
	}

	private void StartPath()
	{
		// AddFuelTanks is handed to the path controller as the third argument, so the tank refill
		// is left for that controller to trigger.
		LocalSingletonBehaviour<PathPipeController>.I.StartPath(uidPath, null, AddFuelTanks);
	}

	private void AddFuelTanks()
	{
		LocalSingletonBehaviour<ShipTanksController>.I.AddFuelPrecent(51);
	}

	public string GetTitle()
	{
		if (OnGetTitleCallback != null)
		{
			OnGetTitleCallback.Invoke();
		}
		return titleButton;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		if (type == ShipTankType.Fuel)
		{
			GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f);
		}
		else
		{
			GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("clickHuman", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.HumanClickVolumeOffset);
		}

		StartCoroutine(PointerClickWait());
	}

	private System.Collections.IEnumerator PointerClickWait()
	{
		// The 0.25 second wait runs after the click sound has started, so the sound plays even
		// when the locked-screen check below drops the click.
		yield return new WaitForSeconds(0.25f);

		if (!LocalSingletonBehaviour<ShipScreenInit>.I.ScreenIsUnlock)
		{
			yield break;
		}

		if (!useSelection)
		{
			Use();
			yield break;
		}

		// The path starts only when a Fuel station is not yet selected, so a second click on a
		// selected Fuel station only deselects it.
		if (!LocalSingletonBehaviour<SelectorController>.I.AlreadySelect(this))
		{
			if (type == ShipTankType.Fuel)
			{
				StartPath();
			}
		}

		// This clears the pending-click flag that WaitForClick stored under this object's name.
		if (PlayerPrefs.HasKey(string.Format("{0}_need_call", gameObject.name)))
		{
			PlayerPrefs.DeleteKey(string.Format("{0}_need_call", gameObject.name));
		}
		// isClick is set before Select, so WaitForClick ends even if Select returns early because
		// a window is open.
		isClick = true;
		Select();
	}

	public System.Collections.IEnumerator WaitForCall()
	{
		// The flag is reset first so that a use from before this wait cannot satisfy it.
		isCall = false;
		while (!isCall)
		{
			yield return null;
		}
	}

	public System.Collections.IEnumerator WaitForClick()
	{
		isClick = false;
		// The key is built from the GameObject name, so two stations with the same name share one
		// flag.
		PlayerPrefs.SetString(string.Format("{0}_need_call", gameObject.name), "true");
		while (!isClick)
		{
			yield return null;
		}
	}
	public void StartPulsation()
	{
		IsPulsate = true;
		whiteParticles.Play();
	}

	public void StopPulsation()
	{
		IsPulsate = false;
		whiteParticles.Stop();
	}

	public bool NeedPulsate()
	{
		return true;
	}
}
