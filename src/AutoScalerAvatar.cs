/*
 * Resizes a UI image so its sprite keeps the texture's aspect ratio. Start stores the
 * RectTransform size as a base box and scales once. With Auto on, Update rescales whenever the
 * image's sprite reference changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoScalerAvatar : MonoBehaviour
{
    [SerializeField] private bool auto;

    [SerializeField] private Image targetImage;
    /// <summary>
    /// Sprite reference from the last scale; Update compares the image's current sprite against it.
    /// </summary>
    private Sprite cacheSprite;

    /// <summary>
    /// Base size read in Start; before Start runs, both are zero.
    /// </summary>
    private float width;
    private float height;

    public bool Auto
    {
        get
        {
            return auto;
        }
        set
        {
            auto = value;
        }
    }

    private void Start()
    {
        if(targetImage == null)
        {
            Debug.LogWarning("Target image is null");
            return;
        }

        width = targetImage.GetComponent<RectTransform>().sizeDelta.x;
        height = targetImage.GetComponent<RectTransform>().sizeDelta.y;
        cacheSprite = targetImage.sprite;
        UpdateAvatar();
    }

    private void Update()
    {
        if(Auto)
        {
            if (cacheSprite != targetImage.sprite)
            {
                UpdateAvatar();
                cacheSprite = targetImage.sprite;
            }
        }
    }

    public void UpdateAvatar()
    {
        // Resetting to the base box first keeps repeated calls from compounding the stretch.
        targetImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height);

        if (targetImage.sprite == null)
        {
            return;
        }

        float multiplier = 0;
        float startX = targetImage.sprite.texture.width;
        float startY = targetImage.sprite.texture.height;

        // The longer side grows by long/short: a 400×200 texture on a 100×100 base gives 200×100,
        // and a square texture keeps the base.
        if (startX > startY)
        {
            multiplier = startX / startY;
            targetImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width * multiplier, height);
        }
        else if (startX < startY)
        {
            multiplier = startY / startX;
            targetImage.GetComponent<RectTransform>().sizeDelta = new Vector2(width, height * multiplier);
        }
        else
        {
            return;
        }
    }
}
