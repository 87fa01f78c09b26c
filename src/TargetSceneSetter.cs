using UnityEngine;

/// <summary>
/// This is empty class for prologue loading scene.
/// Has only public fields. Used only when UserData is not exists.
/// </summary>
public class TargetSceneSetter : MonoBehaviour
{
    public int TargetIDScene;
    /// <summary>
    /// Starts true. Loader prefers a setter that has it cleared.
    /// </summary>
    public bool IsDefault = true;
}
