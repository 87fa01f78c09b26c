using UnityEngine;

/*Can be used as an easy way to transct text on objects with tmp for generic object-localization*/	
namespace RENDATIA
{
	/// <summary>
	/// Fills a world-space TextMeshPro label; a TextMeshProUGUI on a Canvas is not a TextMeshPro,
	/// so it stays unchanged here.
	/// </summary>
	public class RENDATIA_TMPItem : RENDATIA_BaseLocalizationItem 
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
			TMPro.TextMeshPro text = GetComponent<TMPro.TextMeshPro>();
			
			if(text != null)
			{
				// Every "&" becomes the platform's newline, so a translation cannot show a literal
				// ampersand.
				text.text = RENDATIA_LocalizationManager.I.GetLocalizedString(stringId).Replace( "&", System.Environment.NewLine );
			}
		}
	}
}
