/*
 * Result record for one player in a chrono session, holding the shared identity fields plus a
 * distance; the constructor copies each argument into its matching field.
 */
using UnityEngine;
[System.Serializable]
public class PlayerSaveDataChrono : PlayerSaveData
{
    public int distance;

    public PlayerSaveDataChrono(string newFirstName, string newLastName, string newGender, string newSchool, string newSchoolclass, string newClub, string newTeam, int newBirthYear, int newDistance){
        firstName = newFirstName;
        lastName = newLastName;
        gender = newGender;
        school = newSchool;
        schoolclass = newSchoolclass;
        club = newClub;
        team = newTeam;
        birthYear = newBirthYear;
        distance = newDistance;
    }
}
