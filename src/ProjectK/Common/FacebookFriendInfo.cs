using UnityEngine;

/// <summary>
/// 로컬 User 친구 정보 한명
/// </summary>
public class FacebookFriendInfo
{
    /// <summary>
    /// Facebook id
    /// </summary>
    public string id = string.Empty;

    /// <summary>
    /// 이름
    /// </summary>
    public string name = string.Empty;

    /// <summary>
    /// 게임 서버의 member no (0 : 게임 미가입)
    /// </summary>
    public SecInt nid = new SecInt(0);

    /// <summary>
    /// 진행중인 스테이지
    /// </summary>
    public int stageNum;

    /// <summary>
    /// 프로필 이미지 저장 시간
    /// </summary>
    public int profileSaveTime;

    /// <summary>
    /// 서버 저장이 필요한 상태인가?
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
