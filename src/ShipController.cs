using System;
using UnityEngine;

/// <summary>
/// This is universal controller for ship
/// </summary>
public class ShipController : GlobalSingletonBehaviour<ShipController>
{
    // Get/set current volume for fuel, send notification when update value
    [SerializeField][Range(0.0f, 100.0f)]
    private float fuel;
    public float Fuel
    {
        get
        {
            return fuel;
        }
        set
        {
            // The notification is posted before the field is written. Listeners get the new value
            // as the argument, but reading Fuel inside a handler still returns the old one.
            NotificationCenter.DefaultCenter().PostNotification(this, "OnShipFuelUpdated", value);
            fuel = value;
        }
    }

    // ---- Debug section  ----
    private void Start()
    {
        Fuel = 50;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.F))
        {
            // F re-broadcasts the current value without changing it.
            NotificationCenter.DefaultCenter().PostNotification(this, "OnShipFuelUpdated", Fuel);
        }
    }
    // ---- Debug section  ----
}
