/*
 * Shows or hides a red border as a warning on a TextMeshPro input field, and clears the warning
 * once the field has text.
 */
using UnityEngine;
using TMPro;

public class InputFieldValidationTMP : MonoBehaviour
{
    [SerializeField] private TMP_InputField inputField;
    [SerializeField] private GameObject redBorder;

    private bool isWarning = false;

    public bool IsWarning
    {
        get
        {
            return isWarning;
        }
        set
        {
            isWarning = value;
            redBorder.SetActive(value);
        }
    }

    public void EnableWarning(bool value)
    {
        IsWarning = value;
    }

    public void EditEnd()
    {
        // Empty text leaves the warning as it was.
        if(!string.IsNullOrEmpty(inputField.text))
        {
            IsWarning = false;
        }
    }
}
