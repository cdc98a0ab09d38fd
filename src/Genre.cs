/// <summary>
/// Null is no choice; the gender dropdown shows these after its placeholder at index 0.
/// </summary>
public enum Genre
{
    Null = -1,
    Neutre,
    Femme,
    Homme
}
