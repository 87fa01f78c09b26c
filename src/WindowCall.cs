/*
 * Shows a figure's people as a carousel of buttons. SelectedID is the index in Figure.Humans of
 * the first button, Select shifts it by the tapped button's position and clamps it, and
 * SortButtons then writes names, initials and draw order onto the buttons. The pencil renames the
 * selected person through a pop-up, while the add and edit buttons close this window and open
 * WindowAdd for the same figure. Figure must be set before Select or SortButtons run, since both
 * read its people.
 */
using System;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class WindowCall : MonoBehaviour
{
    #pragma warning disable CS0169
    
    #region SerializeField

    [SerializeField]
    private TextMeshProUGUI nameHumanText;
    [SerializeField]
    private TextMeshProUGUI callText;
    [SerializeField]
    private ButtonHuman[] humanButtons;
    [SerializeField]
    private GameObject buttonAdd;
    [SerializeField]
    private GameObject buttonEdit;
    [SerializeField]
    private GameObject buttonPencil;

    #endregion
    
    #region Public

    public Human SelectedHuman;
    
    public ButtonHuman SelectedButton;
    
    public int SelectedIndex;
    
    /// <summary>
    /// Offset into Figure.Humans of the first button; button i shows person i + SelectedID.
    /// </summary>
    public int SelectedID;

    [HideInInspector]
    public HumanFigure Figure;

    public System.Action OnClose;

    #endregion
    
    #region Methods
    
    #region Public

    /// <summary>
    /// Re-runs full setup, carousel reset included, for the stored Figure; does nothing before a
    /// figure has been set.
    /// </summary>
    public void Init()
    {
        if (Figure == null)
        {
            return;
        }

        Init(Figure);
    }
    
    public void Init(HumanFigure figure, bool resetID = true)
    {
        this.Figure = figure;
        callText.text = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(figure.GetRandomCallResponce());

        // Resetting works through Select: with SelectedID 0, tapping button 0 gives 0 + 0 - 2 =
        // -2, clamped to 0, so the first person is selected.
        if (resetID)
        {
            SelectedID = 0;
            Select(humanButtons[0]);
        }

        // Manual filling shows the pencil. The add button appears for a listed figure until it
        // holds 10 people, and for a non-listed one only while it has none.
        if (figure.CanBeFilledManual)
        {
            buttonPencil.SetActive(true);

            if (figure.CanBeListed)
            {
                if (figure.Humans.Count.Equals(10))
                {
                    buttonAdd.SetActive(false);
                }
                else
                {
                    buttonAdd.SetActive(true);
                }
            }
            else
            {
                if (figure.Humans.Count.Equals(0))
                {
                    buttonAdd.SetActive(true);
                }
                else
                {
                    buttonAdd.SetActive(false);
                }
            }
        }
        else
        {
            buttonAdd.SetActive(false);
            buttonPencil.SetActive(false);
        }
    }

    /// <summary>
    /// Blank names from the pop-up are ignored; otherwise the buttons are redrawn with the same
    /// button still selected.
    /// </summary>
    private void OnEditName(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        
        SelectedHuman.Name = value;

        SortButtons(SelectedButton);
    }

    public void Select(ButtonHuman humanButton)
    {
        DeselectAll();
        
        // With 12 people and 5 buttons, maxId is 7, so buttons show indices 7..11 at the far end;
        // with fewer people than buttons the carousel does not move.
        int maxId = Figure.Humans.Count >= humanButtons.Length ? Figure.Humans.Count - humanButtons.Length : 0;

        // The tapped button's distance from the centre button, index 2, moves the window, e.g.
        // SelectedID 3 and button 4 give 5. Within 0..maxId the centre button is highlighted; at
        // either end the tapped button is highlighted instead, as the carousel can't move further.
        SelectedID += humanButton.ID - 2;

        if (SelectedID <= 0)
        {
            SelectedID = 0;
            
            humanButton.Select();
            
            SortButtons(humanButton);
        }
        else if (SelectedID > maxId)
        {
            SelectedID = maxId;
            humanButton.Select();
            SortButtons(humanButton);
        }
        else
        {
           humanButtons[2].Select();
           SortButtons(humanButtons[2]);
        }

        // Index in Humans of the highlighted person: the centre one when the carousel moved.
        SelectedIndex = SelectedButton.ID + SelectedID;
    }

    private void DeselectAll()
    {
        int length = humanButtons.Length;
        for (int i = 0; i < length; i++)
        {
            humanButtons[i].Deselect();
        }
    }

    /// <summary>
    /// Throws when the button is not in humanButtons, since SortButtons needs a position to order
    /// around.
    /// </summary>
    private int GetIndexButton(ButtonHuman humanButton)
    {
        int length = humanButtons.Length;
        for (int i = 0; i < length; i++)
        {
            if (humanButtons[i] == humanButton)
            {
                return i;
            }
        }

        throw new Exception("Human button does not contain in array");
    }

    /// <summary>
    /// Button IDs are reset to array positions, buttons past the number of people are hidden, and
    /// the rest show the person at i + SelectedID with the upper-cased first letter of the name.
    /// The selected button becomes the last sibling, drawn on top in Unity UI, and records the
    /// selected person and name; each other button's sibling index is lowered by its distance from
    /// it.
    /// </summary>
    public void SortButtons(ButtonHuman selectedButton)
    {
        int difIndex = 0;
        int length = humanButtons.Length;
        int indexSelectedElement = GetIndexButton(selectedButton);
        int selectedIndexSibling = 0;

        for (int i = 0; i < length; i++)
        {
            humanButtons[i].ID = i;
            
            if (i > Figure.Humans.Count - 1)
            {
                humanButtons[i].gameObject.SetActive(false);
                humanButtons[i].Human = null;
            }
            else
            {
                humanButtons[i].gameObject.SetActive(true);
                humanButtons[i].Human = Figure.Humans[i + SelectedID];
                humanButtons[i].transform.GetChild(0).GetComponent<TextMeshProUGUI>().text =
                    Figure.Humans[i + SelectedID].Name.ToUpper()[0].ToString();
            }
            
            difIndex = Mathf.Abs(i - indexSelectedElement);

            if (difIndex.Equals(0))
            {
                humanButtons[i].transform.SetAsLastSibling();
                selectedIndexSibling = humanButtons[i].transform.GetSiblingIndex();
                SelectedButton = humanButtons[i];
                // An empty figure leaves the selected button without a person, and no name shows.
                nameHumanText.text = humanButtons[i].Human != null ? humanButtons[i].Human.Name : string.Empty;
                SelectedHuman = humanButtons[i].Human;
                continue;
            }
            
            humanButtons[i].transform.SetSiblingIndex(selectedIndexSibling - difIndex);
        }
    }

    /// <summary>
    /// Closes this window; OnCloseWindowAdd, passed as the second action, opens WindowAdd for this
    /// figure.
    /// </summary>
    public void AddMore()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnCloseWindowAdd, "WindowCall");
    }

    /// <summary>
    /// OnClose goes to the close and is then cleared, so it runs for this close only.
    /// </summary>
    public void Hide()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        SelectedHuman = null;
        
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(OnClose, null, "WindowCall");
        OnClose = null;
    }
    
    #endregion

    #region Listeners

    private void OnCloseWindowAdd()
    {
        LocalSingletonBehaviour<UIManager>.I.OpenWindowAdd(Figure);
    }

    #endregion
    
    #region EditName

    /// <summary>
    /// Same close-then-open path as AddMore, without the click sound.
    /// </summary>
    public void EditName()
    {
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, OnCloseWindowAdd, "WindowCall");
    }

    /// <summary>
    /// The pencil: the selected person is renamed in the pop-up field over this window, and
    /// OnEditName shows the new name on the button.
    /// </summary>
    public void RenameSelected()
    {
        WindowPopUpInputField popUp = LocalSingletonBehaviour<UIManager>.I.WindowPopUpInputField;
        RENDATIA_LocalizationManager localization = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I;
        popUp.Init(localization.GetLocalizedString(Figure.NameGroup), localization.GetLocalizedString(Figure.Placeholder), localization.GetLocalizedString("btn_ok"), SelectedHuman.Name, true);
        // Removing before adding keeps a single subscription when the pencil is used again.
        popUp.OnEditDone -= OnEditName;
        popUp.OnEditDone += OnEditName;
        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.OpenWindow(null, null, "WindowPopUpInputField", true);
    }

    #endregion

    #endregion
    
    #pragma warning restore
}
