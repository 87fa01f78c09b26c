/*
 * Edits a text value by swapping between a placeholder Text that shows the value and an InputField
 * used while editing. Init sets the localized placeholder and hooks value changes. Click switches
 * to edit mode. OnEndEdit switches back, shows the pencil only for non-empty text and raises
 * OnEditName. The Text setter copies the value into the placeholder, or shows the localized
 * placeholder key when the value is empty.
 */
using System;
using RENDATIA;
using UnityEngine;
using UnityEngine.UI;


public class CustomInputField : MonoBehaviour
{
	[SerializeField] private string placeholderText = "default placeholder";
	[SerializeField] private Text placeholder;
	[SerializeField] private InputField inputField;
	[SerializeField] private GameObject pencil;

	public bool IsActive;
	public bool CreatedEarlier;
	private bool inited;
	private bool muteAudio;

	/// <summary>
	/// Both events start with empty delegates, so raising them with no subscribers does not throw.
	/// </summary>
	public event Action<string> OnEditName = delegate { };
	public event Action<CustomInputField> OnInputEmpty = delegate { };

	public InputField InputField
	{
		get { return inputField; }
	}

	public string PlaceholderText
	{
		get { return placeholderText; }
		set
		{
			placeholderText = value;
		}
	}

	public string Text
	{
		get
		{
			return inputField.text;
		}
		set
		{
			inputField.text = value;
			// An empty value shows the localized PlaceholderText in the display label instead of a
			// blank label.
			if (string.IsNullOrEmpty(value))
			{
				placeholder.text = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(PlaceholderText);
			}
			else
			{
				placeholder.text = value;
			}
		}
	}

	public bool MuteAudio
	{
		get { return muteAudio; }
		set { muteAudio = value; }
	}

	public void SetActivePencil(bool value)
	{
		pencil.SetActive(value);
	}

	public void Init()
	{
		inputField.placeholder.GetComponent<Text>().text = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(PlaceholderText);
		// Existing listeners are removed first, so calling Init repeatedly does not register
		// OnValueChanged more than once.
		InputField.onValueChanged.RemoveAllListeners();
		InputField.onValueChanged.AddListener(OnValueChanged);
	}

	public void SetActive(bool value)
	{
		var isAudioMuted = MuteAudio;

		IsActive = value;
		if (value)
		{
			placeholder.gameObject.SetActive(false);
			inputField.gameObject.SetActive(true);
		}
		else
		{
			MuteAudio = true;
			// Assigning the field's own text back through the Text setter copies the edited value
			// into the visible placeholder label before it is shown.
			Text = inputField.text;
			MuteAudio = isAudioMuted;

			placeholder.gameObject.SetActive(true);
			inputField.gameObject.SetActive(false);
		}
	}

	public void SetActiveGameObject(bool value)
	{
		gameObject.SetActive(value);
	}

	public void Click()
	{
		SetActive(true);
		SetActivePencil(false);

		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject);
		UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(inputField.gameObject);
	}

	public void OnEndEdit(InputField inputField)
	{
		// The pencil is shown only when the edited text is non-empty.
		SetActivePencil(!string.IsNullOrEmpty(Text));
		SetActive(false);
		OnEditName(Text);
	}

	private void OnValueChanged(string value)
	{
		if (string.IsNullOrEmpty(value))
		{
			// This fires on every change that leaves the field empty, for example each time the
			// user clears it.
			OnInputEmpty(this);
		}
	}
}
