/*
 * Player identity fields shared by the race and chrono result records.
 */
using UnityEngine;
public abstract class PlayerSaveData{
    public string firstName;
    public string lastName;
    public string gender;
    public string school;
    public string schoolclass;
    public string club;
    public string team;
    public int birthYear;

}
