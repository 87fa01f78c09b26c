using UnityEngine;
using UnityEngine.UI;
using TMPro;

/*Can be used as an easy way to transfer text on objects for generic object-localization*/
namespace RENDATIA
{
	/// <summary>
	/// Targets the legacy UI Text only; TextMeshPro labels need the TMP items instead.
	/// </summary>
	public class RENDATIA_UIItem : RENDATIA_BaseLocalizationItem 
	{
		//Id Key
		[SerializeField]
		string stringId;

		public override void OnLanguageChanged()
		{
			RepaintText();
		}

		public override void RepaintText()
		{
			Text text = GetComponent<Text>();
			
			if(text != null)
			{
				// Each "&" in the translation is turned into the platform's newline, so ampersands
				// cannot be displayed.
				text.text = RENDATIA_LocalizationManager.I.GetLocalizedString(stringId).Replace( "&", System.Environment.NewLine );
			} 
		}
	}
}
