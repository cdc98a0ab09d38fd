/*
 * Turns the public race settings into a JSON race definition. GenerateFile writes indented JSON to
 * race.rac2 in the data folder. GenerateString builds a compact string of the same fields, minus
 * c2_race_id, and logs it. Set the fields before calling either one, and give TeamNames at least
 * RowersAmount entries.
 */
using System.IO;
using UnityEngine;

public class RaceFileGenerator : MonoBehaviour
{
    /// <summary>
    /// The number of boats written; lanes are numbered 1 through this value.
    /// </summary>
    [HideInInspector] public int RowersAmount;
    [HideInInspector] public RaceType RaceType;
    /// <summary>
    /// Meters for RaceType.Meters, otherwise seconds. It is written as duration and split_value and
    /// appears in both names.
    /// </summary>
    [HideInInspector] public int MetersOrTime;
    [HideInInspector] public string[] TeamNames;

    void GenerateFile()
    {
        // Any type other than Meters is treated as a time race.
        string durationType = RaceType == RaceType.Meters ? "meters" : "time";
        string durationTypeString = RaceType == RaceType.Meters ? " meters" : " seconds";

        // CreateText overwrites any existing race.rac2.
        StreamWriter writer = File.CreateText(Path.Combine(Application.dataPath, "race.rac2"));
        writer.WriteLine("{");
        writer.WriteLine("\"race_definition\": {");
        writer.WriteLine("\t\"boats\": [");

        for (int i = 0; i < RowersAmount; i++)
        {
            writer.WriteLine("\t\t\t{");
            writer.WriteLine("\t\t\t\t\"class_name\": \"\",");
            writer.WriteLine("\t\t\t\t\"lane_number\": " + (i + 1) + ",");
            // A quote or backslash in a name is escaped, as JSON strings need.
            writer.WriteLine("\t\t\t\t\"name\": \"" + TeamNames[i].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",");
            writer.WriteLine("\t\t\t\t\"participants\": [ { \"name\": \"\" } ]");
            // A comma between boats only, as in GenerateString.
            writer.WriteLine(i < RowersAmount - 1 ? "\t\t\t}," : "\t\t\t}");
        }

        writer.WriteLine("\t],");
        writer.WriteLine("\t\"c2_race_id\": \"\",");
        // For example, Meters with 2000 gives duration 2000, split_value 2000 and names of "2000
        // meters".
        writer.WriteLine("\t\"duration\": " + MetersOrTime + ",");
        writer.WriteLine("\t\"duration_type\": \"" + durationType + "\",");
        writer.WriteLine("\t\"event_name\": \"\",");
        writer.WriteLine("\t\"name_long\": \"" + MetersOrTime + durationTypeString + "\",");
        writer.WriteLine("\t\"name_short\": \"" + MetersOrTime + durationTypeString + "\",");
        writer.WriteLine("\t\"race_id\": \"\",");
        writer.WriteLine("\t\"race_type\": \"individual\",");
        writer.WriteLine("\t\"split_value\": " + MetersOrTime + ",");
        writer.WriteLine("\t\"team_size\": 1,");
        writer.WriteLine("\t\"team_cap\": 0");
        writer.WriteLine("}");
        writer.WriteLine("}");

        writer.Close();
    }

    /// <summary>
    /// The string begins at the race_definition key and ends with two closing braces, with no
    /// whitespace between tokens.
    /// </summary>
    public string GenerateString()
    {
        string fileData = "";
        string durationType = RaceType == RaceType.Meters ? "meters" : "time";
        string durationTypeString = RaceType == RaceType.Meters ? " meters" : " seconds";

        fileData += "\"race_definition\":{";
        fileData += "\"boats\":[";

        for (int i = 0; i < RowersAmount; i++)
        {
            fileData += "{\"class_name\":\"\",";
            fileData += "\"lane_number\":" + (i + 1) + ",";
            // Uses the same escaping as GenerateFile; other control characters pass through
            // unchanged.
            fileData += "\"name\":\"" + TeamNames[i].Replace("\\", "\\\\").Replace("\"", "\\\"") + "\",";
            fileData += "\"participants\":[{\"name\":\"\"}]}";
            if (i < RowersAmount - 1)
                fileData += ",";
        }
        fileData += "],";
        fileData += "\"duration\":" + MetersOrTime + ",";
        fileData += "\"duration_type\":\"" + durationType + "\",";
        fileData += "\"event_name\":\"\",";
        fileData += "\"name_long\":\"" + MetersOrTime + durationTypeString + "\",";
        fileData += "\"name_short\":\"" + MetersOrTime + durationTypeString + "\",";
        fileData += "\"race_id\":\"\",";
        fileData += "\"race_type\":\"individual\",";
        fileData += "\"split_value\":" + MetersOrTime + ",";
        fileData += "\"team_size\":1,";
        fileData += "\"team_cap\":0";
        fileData += "}}";
        // Logs the result on every build.
        Debug.Log("COURSE INFOS : " + fileData);
        return fileData;
    }
}
