/// <summary>
/// Race modes. Relais comes first: it is the default mode, which ModeSelection sends to the race panel.
/// </summary>
public enum CourseMode
{
    Relais,
    Distance,
    Temps,
    Libre
}
