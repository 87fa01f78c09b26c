/*
 * Runs the dialog for entering names for one HumanFigure. Init fills the text fields from the
 * figure's existing people and opens one blank field, AddMore opens further fields up to a total
 * of 10, and Add trims the names, hands them to the figure with Fill and saves them. The
 * countNewHumans counter and figure.Humans.Count are read together by the height, button and
 * sibling-index code, so the counter must change before those methods run. A field that reports
 * itself empty is hidden again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RENDATIA;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class WindowAdd : MonoBehaviour
{
    #pragma warning disable CS0169

    #region SerializeField

    [SerializeField]
    private Scrollbar scrollbar;
    [SerializeField]
    private TextMeshProUGUI nameQuestion;
    [SerializeField]
    private Text nameFigure;
    [SerializeField]
    private TextMeshProUGUI call;
    [SerializeField]
    private Button buttonAddMore;
    [SerializeField]
    private TextMeshProUGUI textAddMore;
    [SerializeField]
    private CustomInputField[] peopleNameInputFields;
    [SerializeField]
    private ScrollRect scrollrect;

    #endregion
    
    #region Private

    /// <summary>
    /// Caps only how many rows the height grows for; AddMore and the button check allow up to 10
    /// people.
    /// </summary>
    private const int maxHumans = 4;

    /// <summary>
    /// Height for a figure that can't be listed; a listed figure gets oneHumanHeight plus newSpace
    /// per person, e.g. 3 people give 1035 + 3 × 145 = 1470.
    /// </summary>
    private const float startHeight = 1035;
    private const float oneHumanHeight = 1035;
    private const float newSpace = 145;

    /// <summary>
    /// Fields opened in this session beyond the figure's existing people; Init sets it to 0 or 1,
    /// AddMore raises it and an emptied field lowers it.
    /// </summary>
    private int countNewHumans = 1;

    private HumanFigure figure;
    private RectTransform rectTransform;
    public System.Action OnClose;

    /// <summary>
    /// Called by a field whose text became empty. For a listed figure with more than one active
    /// field, that field is hidden and the counter drops, e.g. two active fields with one emptied
    /// leave one; the last active field stays shown. Height and button state are recomputed in
    /// every case.
    /// </summary>
    private void Input_OnInputEmpty(CustomInputField inputfield)
    {
        if (figure.CanBeListed && CountActiveFields() > 1)
        {
            inputfield.SetActive(false);
            inputfield.SetActivePencil(false);
            inputfield.SetActiveGameObject(false);

            countNewHumans--;
        }

        CalculateAutoHeight();
        CheckButtonAddMore();
    }

    private void SubscribeInputs()
    {
        foreach (var inputf in peopleNameInputFields)
        {
            inputf.OnInputEmpty += Input_OnInputEmpty;
        }
    }

    private void UnsubscribeInputs()
    {
        foreach (var inputf in peopleNameInputFields)
        {
            inputf.OnInputEmpty -= Input_OnInputEmpty;
        }
    }

    #endregion
    
    #region Public

    /// <summary>
    /// Invoked after an Add with names, then emptied of listeners, so listeners added for one
    /// opening don't fire on the next.
    /// </summary>
    public UnityEvent CallbackAdd;

    #endregion

    #region Methods

    #region Public

    /// <summary>
    /// Must run before the other methods, since they read figure. InitInputFields runs before
    /// CheckButtonAddMore and CalculateAutoHeight, which read the counter as set just above.
    /// </summary>
    public void Init(HumanFigure figure)
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }

        this.figure = figure;

        nameQuestion.text = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(figure.NameQuestion);
        call.text = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(figure.GetRandomCallResponce());
        nameFigure.text = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(figure.NameGroup);
        scrollbar.value = 1;
        countNewHumans = 0;

        if (figure.CanBeListed)
        {
            // A listed figure with fewer than 10 people gets one blank field; with 10 the counter
            // stays 0 and no field opens.
            if (figure.Humans.Count < 10)
            {
                countNewHumans = 1;
            }

            call.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 550);
        }
        else
        {
            countNewHumans = 0;
            call.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 399);
        }
        
        InitInputFields();
        CheckButtonAddMore();
        CalculateAutoHeight();

        //add placholder
        foreach (var inputf in peopleNameInputFields)
        {
            inputf.PlaceholderText = GlobalSingletonBehaviour<RENDATIA_LocalizationManager>.I.GetLocalizedString(this.figure.Placeholder);
            inputf.Init();
        }

        SubscribeInputs();
        
        StartCoroutine(DelayAutoNormalized());
    }

    /// <summary>
    /// Non-listed figures keep the fixed start height. Otherwise existing plus new people are
    /// clamped to 0..4, e.g. 6 existing and 1 new give 7, clamped to 4, so the height is 1035 + 4 ×
    /// 145 = 1615.
    /// </summary>
    private void CalculateAutoHeight()
    {
        if (!figure.CanBeListed)
        {
            SetTrueHeight();

            return;
        }

        int countOldHumans = figure.Humans.Count;

        int totalCount = countOldHumans + countNewHumans;

        totalCount = Mathf.Clamp(totalCount, 0, maxHumans);

        SetHeight(totalCount);
    }

    private void SetHeight(int countHumans)
    {
        SetAdditionHeight(newSpace * countHumans);
    }
    
    private void SetTrueHeight()
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }

        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, startHeight);
    }

    /// <summary>
    /// Every field is cleared first, so nothing from a previous figure carries over, then the
    /// fields are put back in array order.
    /// </summary>
    private void InitInputFields()
    {
        ClearAllInputFields();
        
        NormalizeSublingIndexInputs();

        if (figure.CanBeListed)
        {
            // The first Humans.Count fields show the existing names, marked CreatedEarlier so Add
            // does not demand text in them.
            for (int i = 0; i < peopleNameInputFields.Length; i++)
            {
                if (i < figure.Humans.Count)
                {
                    peopleNameInputFields[i].SetActive(true);
                    peopleNameInputFields[i].SetActivePencil(true);
                    peopleNameInputFields[i].SetActiveGameObject(true);
                    peopleNameInputFields[i].Text = figure.Humans[i].Name;
                    peopleNameInputFields[i].CreatedEarlier = true;
                    
                    peopleNameInputFields[i].GetComponent<PeopleInput>().SetActiveBlacklight(true);
                }
            }

            if (figure.Humans.Count < 10)
            {
                var free = GetFirstEmptyInputField();
                free.Text = string.Empty;
                free.SetActive(true);
                free.SetActivePencil(false);
                free.SetActiveGameObject(true);
                
                free.GetComponent<PeopleInput>().SetActiveBlacklight(true);
            }
        }
        else
        {
            // A non-listed figure uses one field only: the first person's name if there is one,
            // otherwise a blank field.
            if (figure.Humans.Count > 0)
            {
                peopleNameInputFields[0].SetActive(true);
                peopleNameInputFields[0].SetActivePencil(true);
                peopleNameInputFields[0].SetActiveGameObject(true);
                peopleNameInputFields[0].Text = figure.Humans[0].Name;
                peopleNameInputFields[0].CreatedEarlier = true;
            }
            else
            {
                var free = GetFirstEmptyInputField();
                free.Text = string.Empty;
                free.SetActive(true);
                free.SetActivePencil(false);
                free.SetActiveGameObject(true);
                
                free.GetComponent<PeopleInput>().SetActiveBlacklight(true);

            }
        }
    }

    private void ClearAllInputFields()
    {
        int length = peopleNameInputFields.Length;
        for (int i = 0; i < length; i++)
        {
            peopleNameInputFields[i].GetComponent<InputFieldValidationUI>().EnableWarning(false);
            peopleNameInputFields[i].Text = string.Empty;
            peopleNameInputFields[i].SetActive(false);
            peopleNameInputFields[i].SetActivePencil(false);
            peopleNameInputFields[i].SetActiveGameObject(false);
        }
    }

    /// <summary>
    /// Moving each field to the end in array order leaves them ordered as the array is, undoing
    /// index changes made by GetFirstEmptyInputField.
    /// </summary>
    private void NormalizeSublingIndexInputs()
    {
        foreach (var inputf in peopleNameInputFields)
        {
            inputf.transform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Opens one more field. Nothing happens while an active field is still blank or when existing
    /// plus new people already reach 10. The counter rises before GetFirstEmptyInputField, which
    /// uses it to place the field, e.g. 3 existing and a second new one give sibling index 3 + 2 -
    /// 1 = 4.
    /// </summary>
    public void AddMore()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        if (CountEmptyFields() > 0)
        {
            return;
        }
        
        if ((countNewHumans + figure.Humans.Count).Equals(10))
        {
            return;
        }

        countNewHumans++;
        CalculateAutoHeight();

        var firstEmptyField = GetFirstEmptyInputField();

        if (firstEmptyField == null)
        {
            return;
        }
        
        firstEmptyField.Text = string.Empty;
        firstEmptyField.SetActive(true);
        firstEmptyField.SetActivePencil(false);
        firstEmptyField.SetActiveGameObject(true);
        firstEmptyField.GetComponent<PeopleInput>().SetActiveBlacklight(true);

        CheckButtonAddMore();
        
        StartCoroutine(DelayAutoNormalized());
    }

    /// <summary>
    /// Returns the first field with no text, or null when all hold text, and moves it to sibling
    /// index countNewHumans + Humans.Count - 1, e.g. 2 existing and 1 new give index 2.
    /// </summary>
    private CustomInputField GetFirstEmptyInputField()
    {
        foreach (var inputf in peopleNameInputFields)
        {
            if (string.IsNullOrEmpty(inputf.Text))
            {
                inputf.transform.SetSiblingIndex(countNewHumans + figure.Humans.Count - 1);
                return inputf;
            }
        }

        return null;
    }

    /// <summary>
    /// Reads the GameObject's own active flag, while the counters below read IsActive.
    /// </summary>
    private CustomInputField GetFirstrActiveInputField()
    {
        foreach (var inputf in peopleNameInputFields)
        {
            if (inputf.gameObject.activeSelf)
            {
                return inputf;
            }
        }

        return null;
    }

    /// <summary>
    /// Counts fields that are active and blank; AddMore opens no other field while this is above
    /// zero.
    /// </summary>
    private int CountEmptyFields()
    {
        int count = 0;
        
        foreach (var inputf in peopleNameInputFields)
        {
            if (string.IsNullOrEmpty(inputf.Text) && inputf.IsActive)
            {
                count++;
            }
        }

        return count;
    }

    private int CountActiveFields()
    {
        int count = 0;
        
        foreach (var inputf in peopleNameInputFields)
        {
            if (inputf.IsActive)
            {
                count++;
            }
        }

        return count;
    }

    /// <summary>
    /// Waits for the end of the frame so the changed size and fields are in place, then sets
    /// normalizedPosition to (0, 0), the bottom-left end of a ScrollRect.
    /// </summary>
    private IEnumerator DelayAutoNormalized()
    {
        yield return new WaitForEndOfFrame();
        
        scrollrect.normalizedPosition = new Vector2(0, 0);
    }
    
    /// <summary>
    /// Non-listed figures hide the add-more button and its text. Listed ones show it, enabled only
    /// while existing plus new people stay below 10, e.g. 8 + 2 disables it.
    /// </summary>
    private void CheckButtonAddMore()
    {
        if (!figure.CanBeListed)
        {
            buttonAddMore.gameObject.SetActive(false);
            textAddMore.gameObject.SetActive(false);
            return;
        }

        buttonAddMore.gameObject.SetActive(true);
        textAddMore.gameObject.SetActive(true);
        
        if (countNewHumans + figure.Humans.Count < 10)
        {
            buttonAddMore.interactable = true;
        }
        else
        {
            buttonAddMore.interactable = false;
        }
    }

    private void SetAdditionHeight(float addition)
    {
        if (rectTransform == null)
        {
            rectTransform = GetComponent<RectTransform>();
        }
        
        rectTransform.sizeDelta = new Vector2(rectTransform.sizeDelta.x, oneHumanHeight + addition);
    }

    /// <summary>
    /// Collects trimmed, non-blank names in field order, e.g. "  Ann " becomes "Ann" and a field of
    /// spaces is skipped; every field is read, shown or not.
    /// </summary>
    private List<Human> GetInputHumans()
    {
        List<Human> result = new List<Human>();
        int length = peopleNameInputFields.Length;
        for (int i = 0; i < length; i++)
        {
            if (!string.IsNullOrEmpty(peopleNameInputFields[i].Text.Trim()))
            {
                result.Add(new Human(peopleNameInputFields[i].Text.Trim()));
            }
        }

        return result;
    }

    /// <summary>
    /// The handlers are removed first. The check walks the first countNewHumans fields and stops at
    /// a hidden field or when the figure can be skipped; a field not created earlier and left blank
    /// gets its warning and Add returns without saving.
    /// </summary>
    public void Add()
    {
        GlobalSingletonBehaviour<AudioManager>.I.PlayAudio("buttonclick", AudioManager.TypeAudioSource.Sfx, false, false, GlobalSingletonBehaviour<AudioManager>.I.SoundsVolume * 1.5f, 0f);
        
        UnsubscribeInputs();
        
        int length = peopleNameInputFields.Length;
        for (int i = 0; i < countNewHumans; i++)        
        {
            if (!peopleNameInputFields[i].gameObject.activeSelf || figure.CanBeSkipped)
            {
                break;
            }
                
            if (!peopleNameInputFields[i].CreatedEarlier && string.IsNullOrEmpty(peopleNameInputFields[i].Text))
            {
                peopleNameInputFields[i].GetComponent<InputFieldValidationUI>().EnableWarning(true);
                return;
            }
        }

        // With no names, a skippable figure is filled with the empty list, skipped and closed
        // without OnClose or CallbackAdd; otherwise the first shown field warns.
        List<Human> humans = GetInputHumans();

        if (humans.Count.Equals(0))
        {
            if (figure.CanBeSkipped)
            {
                figure.Fill(humans);
                figure.UpdateFigure();
                figure.Skip();
                LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(null, null, "WindowAdd");
            }
            else
            {
                GetFirstrActiveInputField().GetComponent<InputFieldValidationUI>().EnableWarning(true);
            }
            
            return;
        }
        
        figure.Fill(humans);

        figure.UpdateFigure();
        
        if (CallbackAdd != null)
        {
            CallbackAdd.Invoke();
            CallbackAdd.RemoveAllListeners();
        }
        
        GlobalSingletonBehaviour<UserData>.I.SaveHumans();

        LocalSingletonBehaviour<RENDATIA_WindowManager>.I.CloseWindow(OnClose, null, "WindowAdd");
        OnClose = null;
    }

    public HumanFigure GetCurrentHumanFigure()
    {
        return figure;
    }

    #endregion
    #endregion
}
