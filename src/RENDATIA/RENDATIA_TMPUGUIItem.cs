using UnityEngine;

/*Can be used as an easy way to transct text on objects with tmp for generic object-localization*/	
namespace RENDATIA
{
	/// <summary>
	/// Fills a Canvas TextMeshProUGUI label; a world-space TextMeshPro on the same object is
	/// ignored.
	/// </summary>
	public class RENDATIA_TMPUGUIItem : RENDATIA_BaseLocalizationItem 
	{
		//Your name key
		[SerializeField]
		string stringId;

		public override void OnLanguageChanged()
		{
			RepaintText();
		}

		public override void RepaintText()
		{
			TMPro.TextMeshProUGUI text = GetComponent<TMPro.TextMeshProUGUI>();
			
			if(text != null)
			{
				// Every "&" becomes the platform's newline, so no translated string can keep a
				// literal ampersand.
				text.text = RENDATIA_LocalizationManager.I.GetLocalizedString(stringId).Replace( "&", System.Environment.NewLine );
			}
		}
	}
}
