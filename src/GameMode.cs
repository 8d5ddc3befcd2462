/// <summary>
/// Values of Global.Mode (an int): 1 is the control mode, 2 the hunt (conquest) mode.
/// </summary>
public static class GameMode
{
    public const int Hunt = 2;
}
