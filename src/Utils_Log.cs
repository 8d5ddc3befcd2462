/// <summary>
/// Debug switches.
/// </summary>
public static class Utils_Log
{
    /// <summary>
    /// When true, every executed battle effect is logged.
    /// </summary>
    public static bool OpenLog = false;
}
