/*
 * Saves the ranking state as JSON to ranking.sav under Unity's persistent data path, and reads it
 * back into a new instance.
 */
using System;
using UnityEngine;
using System.IO;

public static class WorldRankingLoaderSaver
{
    public static void SaveData(WorldRankingData data ) {

        Debug.Log("SaveData - WorldRanking");
        // Overwrites any previous save in full.
        File.WriteAllText(Application.persistentDataPath + "/ranking.sav", JsonUtility.ToJson(data));
    }

    public static WorldRankingData LoadData() {
        if (File.Exists(Application.persistentDataPath + "/ranking.sav"))
        {
            WorldRankingData data;
            try
            {
                data = JsonUtility.FromJson<WorldRankingData>(File.ReadAllText(Application.persistentDataPath + "/ranking.sav"));
            }
            catch (ArgumentException)
            {
                // A file that fails JSON parsing with ArgumentException yields fresh defaults;
                // other read errors still propagate.
                data = new WorldRankingData();
            }
            return data;
        }
        else
        {
            // With no save file, defaults apply.
            return new WorldRankingData();
        }
    }
}
