/*
 * Shows a fill level from 0 to 1 by picking one frame from a sprite array for the attached
 * SpriteRenderer. The Value setter redraws at once, while Update redraws when the stored value
 * changes without the setter.
 */
using UnityEngine;

public class SpriteProgressBarController : MonoBehaviour
{
    private float lastValueBar;

    [SerializeField]
    [Range(0f,1f)]
    private float valueBar;

    public float Value
    {
        get { return valueBar; }
        set { valueBar = Mathf.Clamp01(value); Draw(); }
    }

    [SerializeField]
    private Sprite[] sprites;
    
    private SpriteRenderer spriteRenderer;
    
    
    private void Awake()
    {
        lastValueBar = valueBar;
    }
    
    public void Init()
    {
        if (spriteRenderer == null)
        {
            spriteRenderer = GetComponent<SpriteRenderer>();
        }
    }

    private void Update()
    {
        if (lastValueBar != valueBar)
        {
            Draw();
            lastValueBar = valueBar;
        }
    }

    private void Draw()
    {
        // Looks up the renderer only once and skips drawing when none is attached.
        Init();
        
        if (spriteRenderer != null)
        {
            spriteRenderer.sprite = GetSprite();   
        }
    }

    private Sprite GetSprite()
    {        
        // Higher values pick earlier frames: with 5 sprites and Value 0.6, (1 - 0.6) * 4 = 1.6,
        // which floors to frame 1.
        return sprites[Mathf.FloorToInt((1f - Value) * (sprites.Length - 1))];
    }
}
