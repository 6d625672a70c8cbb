/*
 * Exposes int, float and string preference storage through one static facade over Unity's
 * PlayerPrefs. Getters and HasKey first call CheckInit to set the initialized and loaded flags,
 * while setters and deletes go straight to PlayerPrefs and Save flushes pending writes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SaveData
{
    public Dictionary<string, int> IntMap = new Dictionary<string, int>();
    public Dictionary<string, float> FloatMap = new Dictionary<string, float>();
    public Dictionary<string, string> StringMap = new Dictionary<string, string>();
}

public static class PlayerPrefsWrapper
{
    private static bool s_Initialized = false;

    private static bool s_Loaded = false;

    /// <summary>
    /// Init and LoadData each run at most once, because their flags stay true afterward and nothing
    /// shown resets them.
    /// </summary>
    private static void CheckInit()
    {
        if (!s_Initialized)
        {
            Init();
        }
        if (!s_Loaded)
        {
            LoadData();
        }
    }

    public static void Init()
    {
        s_Initialized = true;
    }

    /// <summary>
    /// It always returns true, and its only effect besides logging is setting s_Loaded so later
    /// CheckInit calls skip it.
    /// </summary>
    private static bool LoadData()
    {
        Debug.Log("[PlayerPrefs] Loading data");

        Debug.Log("[PlayerPrefs] Data loaded");
        s_Loaded = true;

        return true;
    }

    public static void Unmount()
    {
    }

    public static bool HasKey(string key)
    {
        CheckInit();
        return PlayerPrefs.HasKey(key);
    }

    /// <summary>
    /// A missing key yields defaultValue, so GetInt("x") returns 0 when "x" was never set.
    /// </summary>
    public static int GetInt(string key, int defaultValue = 0)
    {
        CheckInit();
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static float GetFloat(string key, float defaultValue = 0.0f)
    {
        CheckInit();
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        CheckInit();
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// Setters skip CheckInit, so writing a value never triggers initialization or loading.
    /// </summary>
    public static void SetInt(string key, int setValue)
    {
        PlayerPrefs.SetInt(key, setValue);
    }

    public static void SetFloat(string key, float setValue)
    {
        PlayerPrefs.SetFloat(key, setValue);
    }

    public static void SetString(string key, string setValue)
    {
        PlayerPrefs.SetString(key, setValue);
    }

    public static void Save()
    {
        Debug.Log("[PlayerPrefs] Saving data");
        PlayerPrefs.Save();
    }

    public static void DeleteAll()
    {
        PlayerPrefs.DeleteAll();
    }

    public static void DeleteKey(string keyToDel)
    {
        PlayerPrefs.DeleteKey(keyToDel);
    }
}
