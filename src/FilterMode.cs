/// <summary>
/// Filter choices: by distance or by time.
/// </summary>
public enum FilterMode
{
    Distance,
    Temps
}
