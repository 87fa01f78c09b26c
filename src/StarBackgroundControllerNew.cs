/*
 * Scrolls a UI element by moving its RectTransform's anchored y position up by Speed times
 * fixedDeltaTime each physics step. Speed comes from SetSpeed or from fuel notifications.
 */
using System;
using UnityEngine;

public class StarBackgroundControllerNew : BaseStarBackgroundController
{
    [SerializeField] private Vector2 startPoint;
    [SerializeField] private Vector2 endPoint;

    private const float maxSpeed = 0.001f;
    private const float minSpeed = 0.001f;

    private void Awake()
    {
        NotificationCenter.DefaultCenter().AddObserver(this, "OnShipFuelUpdated");
    }

    private void FixedUpdate()
    {
        Scroll(Speed * Time.fixedDeltaTime);
    }

    private void Scroll(float y)
    {
        // Only y changes; x is read back and kept as it was.
        GetComponent<RectTransform>().anchoredPosition = new Vector2(GetComponent<RectTransform>().anchoredPosition.x,
            GetComponent<RectTransform>().anchoredPosition.y + y);
    }

    public override void SetSpeed(float value)
    {
        baseSpeed = value;
    }

    private void OnShipFuelUpdated(Notification notification)
    {
        // Fuel percentage maps onto the range minSpeed to maxSpeed. Since both are 0.001, the
        // result is 0.001 for any fuel value.
        baseSpeed = Convert.ToSingle(notification.data) / 100 * (maxSpeed - minSpeed) + minSpeed;
    }
}
