/// <summary>
/// Stop types MapGenerator assigns, stored as ints in CheckPoint.type (0 is an untyped fight stop,
/// 5 the boss stop; MapView reads the same numbers).
/// </summary>
public enum EPointType
{
    Tavern = 1,
    Shop = 2,
    Event = 3,
}
