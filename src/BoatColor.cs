/// <summary>
/// Boat colours, numbered as the teams 1 to 10.
/// </summary>
public enum BoatColor
{
    Red = 1,
    Blue,
    Yellow,
    Green,
    Purple,
    Cyan,
    Orange,
    Pink,
    Black,
    White
}
