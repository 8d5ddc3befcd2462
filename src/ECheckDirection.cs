/// <summary>
/// Direction in which MapGenerator spreads a stop's influence: to the next layer, to the previous
/// layer, or both.
/// </summary>
public enum ECheckDirection
{
    front,
    back,
    all,
}
