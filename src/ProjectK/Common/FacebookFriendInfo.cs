using UnityEngine;

/// <summary>
/// One Facebook friend of the local user
/// </summary>
public class FacebookFriendInfo
{
    /// <summary>
    /// Facebook id
    /// </summary>
    public string id = string.Empty;

    /// <summary>
    /// Name
    /// </summary>
    public string name = string.Empty;

    /// <summary>
    /// The friend's member number on the game server (0: not a member)
    /// </summary>
    public SecInt nid = new SecInt(0);

    /// <summary>
    /// The stage the friend is playing
    /// </summary>
    public int stageNum;

    /// <summary>
    /// When the profile picture was saved
    /// </summary>
    public int profileSaveTime;

    /// <summary>
    /// Does it need saving to the server?
    /// </summary>
    public bool isModified;

    public Texture2D profileTexture;
    public bool isRequestProfile;

    public string profilePath
    {
        get { return string.Format("{0}.jpg", id); }
    }

    public bool IsValidNid()
    {
        return nid.Data != 0;
    }

    public void SetModifiedFalse()
    {
        isModified = false;
    }
}
