/*
 * At start, applies the saved ship color to the first material's _ReplacementColor property. Seven
 * public methods each apply one preset color the same way. Each one stores the color in UserData
 * as hex and also sets it on the material at once, so the stored choice and the visible ship stay
 * in step.
 */
using UnityEngine;

public class TestColorShip : MonoBehaviour
{
    [SerializeField] private MeshRenderer meshRenderer;

    /// <summary>
    /// Preset colors, given as 0–255 channel values with full alpha.
    /// </summary>
    Color32 yellow = new Color32(252, 208, 111, 255);
    Color32 orange = new Color32(249, 148, 56, 255);
    Color32 red = new Color32(223, 15, 31, 255);
    Color32 purple = new Color32(243, 61, 244, 255);
    Color32 blue = new Color32(9, 194, 240, 255);
    Color32 green = new Color32(4, 205, 127, 255);
    Color32 white = new Color32(239, 236, 238, 255);

    private void Start()
    {
        // Unity's Renderer.materials returns instanced copies, so the color change affects this
        // renderer only.
        meshRenderer.materials[0].SetColor("_ReplacementColor", GlobalSingletonBehaviour<UserData>.I.ColorShip);
    }

    public void Purple()
    {
        // Storing the hex before tinting keeps the saved choice and the material in agreement.
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(purple);
        meshRenderer.materials[0].SetColor("_ReplacementColor", purple);
    }

    public void Blue()
    {
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(blue);
        meshRenderer.materials[0].SetColor("_ReplacementColor", blue);
    }

    public void Green()
    {
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(green);
        meshRenderer.materials[0].SetColor("_ReplacementColor", green);
    }

    public void White()
    {
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(white);
        meshRenderer.materials[0].SetColor("_ReplacementColor", white);
    }

    public void Red()
    {
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(red);
        meshRenderer.materials[0].SetColor("_ReplacementColor", red);
    }

    public void Orange()
    {
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(orange);
        meshRenderer.materials[0].SetColor("_ReplacementColor", orange);
    }

    public void Yellow()
    {
        GlobalSingletonBehaviour<UserData>.I.ColorShipHex = UserData.ColorToHex(yellow);
        meshRenderer.materials[0].SetColor("_ReplacementColor", yellow);
    }
}
