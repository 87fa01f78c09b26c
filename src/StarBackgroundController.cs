/*
 * Scrolls a RawImage texture by advancing its UV y offset by Speed each physics step. Speed comes
 * from SetSpeed or from fuel notifications.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class StarBackgroundController : BaseStarBackgroundController
{
    private const float maxSpeed = 0.001f;
    private const float minSpeed = 0.001f;

    private RawImage rawImage;
    private float uvY;

    private void Awake()
    {
        rawImage = GetComponent<RawImage>();
        NotificationCenter.DefaultCenter().AddObserver(this, "OnShipFuelUpdated");
    }

    private void FixedUpdate()
    {
        // uvY accumulates without reset. Its growth per step is Speed times fixedDeltaTime.
        uvY += Speed * Time.fixedDeltaTime;
        rawImage.uvRect = new Rect(0, uvY, 1, 1);
    }

    public override void SetSpeed(float value)
    {
        baseSpeed = value;
    }

    private void OnShipFuelUpdated(Notification notification)
    {
        // Maps a fuel percentage onto the range minSpeed to maxSpeed. Because both constants are
        // 0.001, every fuel value yields 0.001.
        baseSpeed = Convert.ToSingle(notification.data) / 100 * (maxSpeed - minSpeed) + minSpeed;
    }
}
