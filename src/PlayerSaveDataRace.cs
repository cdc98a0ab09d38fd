/*
 * Result record for one player in a race, holding the shared identity fields plus a time; the
 * constructor copies each argument into its matching field.
 */
using UnityEngine;
[System.Serializable]
public class PlayerSaveDataRace : PlayerSaveData
{
    public float time;

    public PlayerSaveDataRace(string newFirstName, string newLastName, string newGender, string newSchool, string newSchoolclass, string newClub, string newTeam, int newBirthYear, float newTime){
        firstName = newFirstName;
        lastName = newLastName;
        gender = newGender;
        school = newSchool;
        schoolclass = newSchoolclass;
        club = newClub;
        team = newTeam;
        birthYear = newBirthYear;
        time = newTime;

    }
}
