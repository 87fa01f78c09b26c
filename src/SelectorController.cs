using RENDATIA;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the one selected ship part or figure; the player sees its title and uses it from here.
/// </summary>
public class SelectorController : LocalSingletonBehaviour<SelectorController>
{
    [SerializeField] private Text titleText;
    [SerializeField] private GameObject titlePanel;

    private ISelection selection;

    /// <summary>
    /// null clears the selection and hides the title.
    /// </summary>
    public void SetSelection(ISelection value)
    {
        selection = value;

        if (titlePanel != null)
        {
            titlePanel.SetActive(value != null);
        }
        if (titleText != null)
        {
            titleText.text = value == null ? string.Empty : GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(value.GetTitle());
        }
    }

    public bool AlreadySelect(ISelection value)
    {
        return selection != null && selection == value;
    }

    public void DeselectAll()
    {
        if (selection != null)
        {
            selection.Deselect();
        }
        SetSelection(null);
    }

    /// <summary>
    /// For the title's button.
    /// </summary>
    public void Use()
    {
        if (selection != null)
        {
            selection.Use();
        }
    }
}
