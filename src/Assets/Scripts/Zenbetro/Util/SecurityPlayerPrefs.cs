using UnityEngine;

//------------------------------------------------------------------------------
// SecurityPlayerPrefs : PlayerPrefs with keys and values encrypted
//------------------------------------------------------------------------------
public static class SecurityPlayerPrefs
{
    public static void SetInt(string key, int value)
    {
        throw new System.NotImplementedException();
    }

    public static int GetInt(string key, int defaultValue)
    {
        throw new System.NotImplementedException();
    }

    public static void SetString(string key, string value)
    {
        throw new System.NotImplementedException();
    }

    public static string GetString(string key, string defaultValue)
    {
        throw new System.NotImplementedException();
    }
}
