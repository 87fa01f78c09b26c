using UnityEngine;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// This is class with unit of effects
/// </summary>
public class EffectsManager : LocalSingletonBehaviour<EffectsManager>
{
    [SerializeField]
    private Blur blur;

    /// <summary>
    /// Both toggles do nothing when no Blur is assigned, so scenes without one can still call them.
    /// </summary>
    public void TurnOnBlur()
    {
        if (blur != null)
        {
            blur.enabled = true;
        }
    }

    public void TurnOffBlur()
    {
        if (blur != null)
        {
            blur.enabled = false;
        }
    }
}
