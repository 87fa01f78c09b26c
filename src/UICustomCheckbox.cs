/*
 * A clickable checkbox. Each pointer click flips IsOn, which shows or hides the check mark.
 * onValueChanged then receives the checkbox itself, so listeners read IsOn from it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// A click toggles IsOn, then the handler bound to the checkbox gets it.
/// </summary>
public class UICustomCheckbox : MonoBehaviour, IPointerClickHandler
{
    [Serializable]
    public class CheckboxEvent : UnityEvent<UICustomCheckbox>
    {
    }

    [SerializeField] private bool isOn = true;
    [SerializeField] private GameObject checkMark;
    [SerializeField] private CheckboxEvent onValueChanged = new CheckboxEvent();

    public bool IsOn
    {
        get { return isOn; }
        set
        {
            // Setting IsOn from code only updates the mark; onValueChanged fires only on a click.
            isOn = value;
            if (checkMark != null)
            {
                checkMark.SetActive(value);
            }
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        IsOn = !IsOn;
        onValueChanged.Invoke(this);
    }
}
