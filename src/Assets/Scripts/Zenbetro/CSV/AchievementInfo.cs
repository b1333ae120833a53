/*
 * One row of the achievements table, with separate keys for Google and iOS.
 */
using System;

/// <summary>
/// Achievements
/// </summary>
[Serializable]
public class CSVAchievementInfo
{
    public int key;
    public string name;
    public int achiType;
    public int param;
    public string googleKey;
    public string iosKey;
}
