/// <summary>
/// Distance, Meters and DISTANCE all name the distance race ("meters" in the race definition).
/// </summary>
public enum RaceType
{
    Distance,
    Meters = Distance,
    DISTANCE = Distance,
    Time
}
