/*
 * Holds one rower's record, which DataManager saves and loads as one CSV line, and converts Genre
 * to and from its text in that file.
 */
using System;

[Serializable]
public class DataResult
{
    public string LastName;
    public string FirstName;
    public Genre Gender;
    public int Birthyear;
    public string School;
    public string Class;
    public string Club;
    public int Distance;
    public int Time;
    public int Team;
}

public static class GenreExtensions
{
    public static string GenreToString(this Genre genre)
    {
        if (genre == Genre.Neutre)
            return "Neutre";
        if (genre == Genre.Femme)
            return "Femme";
        if (genre == Genre.Homme)
            return "Homme";

        return "";
    }
    public static Genre StringToGenre(this string genre)
    {

        if (genre == "Neutre")
            return Genre.Neutre;
        if (genre == "Femme")
            return Genre.Femme;
        if (genre == "Homme")
            return Genre.Homme;

        // Any other text reads back as Genre.Null, and GenreToString writes an empty field for a
        // value outside the three names.
        return Genre.Null;
    }
}
