using UnityEngine;

/// <summary>
/// A row of WindowAdd; its blacklight marks a row that takes a name.
/// </summary>
public class PeopleInput : MonoBehaviour
{
    [SerializeField] private GameObject blacklight;

    public void SetActiveBlacklight(bool value)
    {
        if (blacklight != null)
        {
            blacklight.SetActive(value);
        }
    }
}
