/*
 * Static pass-through layer over Unity's PlayerPrefs: each method forwards its key and value
 * unchanged. The exception is the bool pair, which stores a bool as the int 1 or 0 under the given
 * key, so the same key can also be read with GetInt. Save makes PlayerPrefs write pending changes
 * to disk.
 */
using UnityEngine;


public class PersistenceUtils
{

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }


    public static void DeleteKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }


    public static float GetFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }


    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }


    /// <summary>
    /// Reads the int form, and any nonzero value counts as true, so an int of 5 written with SetInt
    /// reads back as true. The default is turned into 1 or 0 first, so a missing key returns
    /// defaultValue.
    /// </summary>
    public static bool GetBool(string key, bool defaultValue = false)
    {
        return PlayerPrefs.GetInt(key, (defaultValue)? 1 : 0) != 0;
    }


    public static string GetString(string key, string defaultValue = "")
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }


    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }


    public static void Save()
    {
        PlayerPrefs.Save();
    }


    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }


    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }


    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }


    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

}
