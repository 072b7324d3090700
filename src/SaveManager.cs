using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

//Writes the player's progression to the protected prefs and saves them at once
public static class SaveManager
{
    public static void SetInt(string key, int value)
    {
        ObscuredPrefs.SetInt(key, value);
        PlayerPrefs.Save();
    }

    public static void SetFloat(string key, float value)
    {
        ObscuredPrefs.SetFloat(key, value);
        PlayerPrefs.Save();
    }

    public static void SetString(string key, string value)
    {
        ObscuredPrefs.SetString(key, value);
        PlayerPrefs.Save();
    }

    //"HasRated" is set by the RateUS scene once the player has answered it
    public static bool HasRated()
    {
        return ObscuredPrefs.GetBool("HasRated", false);
    }
}
