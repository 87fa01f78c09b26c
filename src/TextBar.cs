using TMPro;
using UnityEngine;

/// <summary>
/// This is progress bar with text's editing
/// TMPro custom bar
/// </summary>
public class TextBar : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI text;
    private float valueBar;
    public float Value
    {
        get
        {
            return valueBar;
        }
        set
        {
            valueBar = value;
            // The label shows the value as a rounded percent, so 0.996 shows 100%. The value
            // itself is not clamped.
            text.text = string.Format("{0}%", Mathf.RoundToInt(value * 100));
        }
    }
}
