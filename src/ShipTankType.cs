/// <summary>
/// Kinds of ship tank: none, fuel or oxygen.
/// </summary>
public enum ShipTankType
{
    None,
    Fuel,
    O2
}
