/// <summary>
/// Stop types as MapView reads CheckPoint.type: the same numbers as EPointType; SHIP is the tavern.
/// 4 is not used.
/// </summary>
public enum CheckPointType
{
    BATTLE = 0,
    SHIP = 1,
    SHOP = 2,
    EVENT = 3,
    BOSS = 5,
}
