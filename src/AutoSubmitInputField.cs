/*
 * Grows an InputField's height with its text and notifies listeners through OnUpdate after each
 * change.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AutoSubmitInputField : MonoBehaviour
{
    [SerializeField] private float startHeight = 79;

    private bool inited = false;

    /// <summary>
    /// Starts with a no-op handler, so raising it never finds null.
    /// </summary>
    public event Action OnUpdate = () => { return; };

    private RectTransform rectTransform;
    private RectTransform RectTransform
    {
        get
        {
            if(rectTransform == null)
            {
                rectTransform = GetComponent<RectTransform>();
            }

            return rectTransform;
        }
    }

    private void OnEnable()
    {
        // The flag stops a re-enable from adding a second listener.
        if (!inited)
        {
            GetComponent<InputField>().onValueChanged.AddListener(OnTextChanged);
            inited = true;
        }
    }

    private void OnTextChanged(string value)
    {
        // Height becomes startHeight plus the layout's preferred height, and the width is kept.
        RectTransform.sizeDelta = new Vector2(RectTransform.sizeDelta.x, startHeight + LayoutUtility.GetPreferredHeight(RectTransform));

        OnUpdate();
    }
}
