/*
 * Serializable wrapper that turns one list of race or chrono results into JSON; each constructor
 * fills one list and leaves the other as its empty initial list.
 */
using System.Collections.Generic;
[System.Serializable]
public class JsonSaveData
{
    public List<PlayerSaveDataRace> playerSaveDataRaces = new List<PlayerSaveDataRace>();
    public List<PlayerSaveDataChrono> playerSaveDataChronos = new List<PlayerSaveDataChrono>();

    public JsonSaveData(List<PlayerSaveDataRace> playerSaveDatas)
    {
        playerSaveDataRaces = playerSaveDatas;
    }

    public JsonSaveData(List<PlayerSaveDataChrono> playerSaveDatas)
    {
        playerSaveDataChronos = playerSaveDatas;
    }

}
