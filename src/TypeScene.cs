/// <summary>
/// Values are TransitionManager's build indexes.
/// </summary>
public enum TypeScene
{
    Loader = 0,
    Welcome = 1,
    History = 2,
    Ship = 3,
    EndTrip = 4,
    ThreeShips = 5,
    History2 = 5
}
