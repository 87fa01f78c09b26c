/*
 * Warning border for a legacy InputField, plus optional upper-casing of the first letter when
 * editing ends.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class InputFieldValidationUI : MonoBehaviour
{
    [SerializeField] private InputField inputField;
    [SerializeField] private GameObject redBorder;

    private bool isWarning = false;

    public bool IsFirstCharBigger = false;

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
        if (!string.IsNullOrEmpty(inputField.text))
        {
            IsWarning = false;
        }        

        if(IsFirstCharBigger)
        {
            StringBuilder sb = new StringBuilder(inputField.text);

            // Start 0 and count 1 limit the replace to the first character, so "anna" becomes
            // "Anna" and the later 'a' stays.
            if (!string.IsNullOrEmpty(inputField.text) && char.IsLetter(inputField.text[0]) && char.IsLower(inputField.text[0]))
            {
                sb.Replace(inputField.text[0], char.ToUpper(inputField.text[0]), 0, 1);
            }

            // The text is written back even when nothing changed.
            inputField.text = sb.ToString();
        }
    }    
}
