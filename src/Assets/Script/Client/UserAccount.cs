/*
 * Holds the player's account identity: guest, iOS, Android and Facebook identifiers, display name,
 * member number and profile texture, persisted field by field with SecurityPlayerPrefs under fixed
 * keys. A non-empty Facebook identifier switches the display name to the Facebook name and
 * triggers a profile picture download. The download runs as a coroutine on UserData and reports
 * back through the static CallbackDownloadProfile. Downloaded pictures are written to a file named
 * after the Facebook identifier and read back from it when a later download fails.
 */
using UnityEngine;
//------------------------------------------------------------------------------
public class UserAccount
{
    private string debugName = "UserAccount";
    
    /// <summary>
    /// Empty means unset; the getter then fills it from the device identifier.
    /// </summary>
    private string m_guestUniqueID = string.Empty;
    private string m_iOSUniqueID = string.Empty;
    private string m_androidUniqueID = string.Empty;
    private string m_facebookUniqueID = string.Empty;

    private string m_facebookName = string.Empty;
    
    private const string GuestProfile = "lobby_chapter_myprofile_pic";
    private const string GuestName = "Guest";

    private Texture2D m_profile;

    private int m_memberNo;

    private string m_deviceName = string.Empty;    // 캐시

    private bool m_isModified;

    public string userName
    {
        get
        {
            // Every account without a Facebook identifier shows the same fixed "Guest" name.
            if (isFacebookId)
            {
                return m_facebookName;
            }
            return GuestName;
        }
    }

    public string iconName
    {
        get { return GuestProfile; }
    }

    public Texture2D profile
    {
        get { return m_profile; }
        set { m_profile = value; }
    }

    public string profileFilePath
    {
        // Relative file name built from the identifier; e.g. identifier 123 gives "123.jpg".
        get { return string.Format("{0}.jpg", facebookUniqueID); }
    }

    public string guestUniqueID
    {
        get
        {
            // Lazy default: after Reset, or a Load that found nothing, the next read takes the
            // device identifier; Save writes the field itself, so an identifier that was never
            // read is saved as empty.
            if (m_guestUniqueID == string.Empty)
            {
                m_guestUniqueID = SystemInfo.deviceUniqueIdentifier;
            }
            return m_guestUniqueID;
        }

        set
        {
            m_guestUniqueID = value;
        }
    }

    public string iOSUniqueID
    {
        get
        {
            return m_iOSUniqueID;
        }

        set
        {
            m_iOSUniqueID = value;
        }
    }

    public string androidUniqueID
    {
        get
        {
            return m_androidUniqueID;
        }

        set
        {
            m_androidUniqueID = value;
        }
    }

    public string facebookUniqueID
    {
        get
        {
            return m_facebookUniqueID;
        }
    }

    public string facebookName
    {
        get
        {
            return m_facebookName;
        }

        set
        {
            m_facebookName = value;
        }
    }

    public bool isFacebookId
    {
        get { return m_facebookUniqueID != string.Empty; }
    }

    public int memberNo
    {
        get
        {
            return m_memberNo;
        }

        set
        {
            m_memberNo = value;
        }
    }

    public string deviceName
    {
        get
        {
            // Read once from the device and kept for the object's lifetime; Reset does not clear
            // it.
            if (m_deviceName == string.Empty)
            {
                m_deviceName = SystemInfo.deviceModel;
            }
            return m_deviceName;
        }
    }

    /// <summary>
    /// Changed only through SetModified and SetModifiedFalse; the setters in this class do not
    /// touch it.
    /// </summary>
    public bool isModified
    {
        get { return m_isModified; }
    }

    public void SetModifiedFalse()
    {
        m_isModified = false;
    }

    public void SetModified()
    {
        m_isModified = true;
    }
    
    /// <summary>
    /// Clears identifiers, name, member number and the modified flag, but keeps the profile texture
    /// and the cached device name.
    /// </summary>
    public void Reset()
    {
        m_guestUniqueID = string.Empty;
        m_iOSUniqueID = string.Empty;
        m_androidUniqueID = string.Empty;
        m_facebookUniqueID = string.Empty;
        m_facebookName = string.Empty;

        m_memberNo = 0;

        SetModifiedFalse();
    }

    /// <summary>
    /// Writes to the same keys that Load reads back.
    /// </summary>
    public void Save()
    {
        SecurityPlayerPrefs.SetString("GuestUniqueID", m_guestUniqueID);
        SecurityPlayerPrefs.SetString("IOSUniqueID", m_iOSUniqueID);
        SecurityPlayerPrefs.SetString("AndroidUniqueID", m_androidUniqueID);
        SecurityPlayerPrefs.SetString("FacebookUniqueID", m_facebookUniqueID);
        SecurityPlayerPrefs.SetString("FacebookUserName", m_facebookName);

        SecurityPlayerPrefs.SetInt("MemberNo", m_memberNo);
    }
    
    public void Load()
    {
        m_guestUniqueID = SecurityPlayerPrefs.GetString("GuestUniqueID", string.Empty);
        m_iOSUniqueID = SecurityPlayerPrefs.GetString("IOSUniqueID", string.Empty);
        m_androidUniqueID = SecurityPlayerPrefs.GetString("AndroidUniqueID", string.Empty);
        m_facebookUniqueID = SecurityPlayerPrefs.GetString("FacebookUniqueID", string.Empty);
        m_facebookName = SecurityPlayerPrefs.GetString("FacebookUserName", string.Empty);

        // Defaults to 0 when no member number is stored.
        m_memberNo = SecurityPlayerPrefs.GetInt("MemberNo", 0);

        // facebook이면, 데이터 업데이트
        if (isFacebookId)
        {
            // Only reached when a Facebook identifier was stored, so guest accounts skip the
            // download.
            LoadFacebookProfile();
        }
    }
    
    public void SetFacebookName(string name)
    {
        m_facebookName = name;
    }

    public void SetFacebookUniqueID(string id)
    {
        Debug.Log(string.Format("[debg] ---------------------------------Facebook ID Change {0} -> {1}", m_facebookUniqueID, id));
        m_facebookUniqueID = id;

        m_facebookName = string.Empty;  // 변경해야 데이터 load함
        m_profile = null;       // 같은거면 프로필 재지정 해야함

        // The name stays empty until a caller sets it again.
        LoadFacebookProfile();
    }

    public void LoadFacebookProfile()
    {
        // 프로필 로딩(캐시있으면 업데이트 안함, 캐시 업음면 업데이트)
        string url = FacebookManager.Inst.GetProfileUrl(m_facebookUniqueID);
        Debug.Log("[debug] WWW Request Profile Icon : " + url);
        // Runs on UserData's coroutine runner, since this class is not a MonoBehaviour; the
        // identifier travels with the request so the callback can detect a stale reply.
        UserData.Inst.StartCoroutine(UserData.Inst.LoadProfile(url, m_facebookUniqueID, CallbackDownloadProfile));
    }

    public static void CallbackDownloadProfile(string facebookId, WWW www)
    {
        // www가 도착하기 전에 아이디 변신한 경우
        if (UserData.Inst.account.facebookUniqueID != facebookId)
        {
            return;
        }

        // On success the raw bytes overwrite the cached file and the downloaded texture is used
        // directly.
        if (www.error == null)
        {
            NGUITools.Save(UserData.Inst.account.profileFilePath, www.bytes);
            UserData.Inst.account.profile = www.texture;
        }
        else
        {
            Debug.Log("Error downloading image: " + www.error);

            // 실패시, 캐시 로딩(캐시가 없을수도 있음)
            byte[] bytes = NGUITools.Load(UserData.Inst.account.profileFilePath);
            if (bytes != null)
            {
                // Load Image
                UserData.Inst.account.profile = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                // LoadImage resizes the texture to the decoded image's dimensions.
                UserData.Inst.account.profile.LoadImage(bytes);

                Debug.Log("[debug] Load Profile Icon");
            }
            else
            {
                // 요청실패와 관계 없는 캐시 이미지가 세팅된 상황
                UserData.Inst.account.profile = null;
            }
        }
    }
}
