/*
 * Keeps the fuel and oxygen amounts in UserData and shows them on two progress bars as fractions
 * of 100. Start shows the stored amounts. Every add and remove goes through SetFuelValue or
 * SetO2Value, which store the amount first and then set the bar from it. AddFuelPrecent also
 * starts FireShipController's FullTankBehaviour when fuel reaches 100.
 */
using UnityEngine;

/// <summary>
/// Changes the fuel and oxygen tanks (percent, 0 to 100) and shows them on the gauges; filling the
/// fuel tank to the top starts the ship's boost.
/// </summary>
public class ShipTanksController : LocalSingletonBehaviour<ShipTanksController>
{
    [SerializeField] private SpriteProgressBarController fuelBar;
    [SerializeField] private SpriteProgressBarController o2Bar;

    private void Start()
    {
        SetFuelValue(GlobalSingletonBehaviour<UserData>.I.CountFuel);
        SetO2Value(GlobalSingletonBehaviour<UserData>.I.CountO2);
    }

    public void SetFuelValue(float value)
    {
        // The value is stored as given, with no limit applied here. The bar gets it divided by
        // 100, so 75 shows as 0.75 and 120 as 1.2.
        GlobalSingletonBehaviour<UserData>.I.CountFuel = value;
        if (fuelBar != null)
        {
            fuelBar.Value = GlobalSingletonBehaviour<UserData>.I.CountFuel / 100f;
        }
    }

    public void SetO2Value(float value)
    {
        GlobalSingletonBehaviour<UserData>.I.CountO2 = value;
        if (o2Bar != null)
        {
            o2Bar.Value = GlobalSingletonBehaviour<UserData>.I.CountO2 / 100f;
        }
    }

    public void AddFuelPrecent(float value)
    {
        // The boost starts only on the move from below 100 to 100 or more. From 95, adding 10
        // gives 105 and starts it; from 105, adding 10 does not.
        bool wasFull = GlobalSingletonBehaviour<UserData>.I.CountFuel >= 100f;
        SetFuelValue(GlobalSingletonBehaviour<UserData>.I.CountFuel + value);

        if (!wasFull && GlobalSingletonBehaviour<UserData>.I.CountFuel >= 100f && FireShipController.Inited)
        {
            FireShipController.I.StartCoroutine(FireShipController.I.FullTankBehaviour());
        }
    }

    public void AddO2Precent(float value)
    {
        SetO2Value(GlobalSingletonBehaviour<UserData>.I.CountO2 + value);
    }

    public void RemoveFuelPrecent(float value)
    {
        SetFuelValue(GlobalSingletonBehaviour<UserData>.I.CountFuel - value);
    }

    public void RemoveO2Precent(float value)
    {
        SetO2Value(GlobalSingletonBehaviour<UserData>.I.CountO2 - value);
    }
}
