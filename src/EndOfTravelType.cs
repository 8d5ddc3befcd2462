/// <summary>
/// Argument of EndoftripView.Open: 1 is a victory, anything else a loss.
/// </summary>
public enum EndOfTravelType
{
    Lose = 0,
    Win = 1,
}
