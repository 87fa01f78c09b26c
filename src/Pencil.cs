using UnityEngine;

/// <summary>
/// Base for anything that opens a text input field.
/// </summary>
public abstract class Pencil : MonoBehaviour
{
    public abstract void OpenInputField();
}
