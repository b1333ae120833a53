using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Xml;

//------------------------------------------------------------------------------
// NetworkManager : posts the game's requests to the game server, found by name
//------------------------------------------------------------------------------
public class NetworkManager : MonoBehaviour
{
    public enum GameServerType
    {
        Dev = 0,
        Review,
        Release,
    }

    public delegate void ResponseCallback(bool response);

    // the game's page on Facebook (ChapterComing)
    private const string FacebookPageURL = "https://www.facebook.com/ballsblocks";

    private static NetworkManager m_inst = null;

    public static NetworkManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("NetworkManager");
                m_inst = go.GetComponent<NetworkManager>();
            }
            return m_inst;
        }
    }

    private Dictionary<string, string> m_settings = new Dictionary<string, string>();
    private GameServerType m_serverType = GameServerType.Dev;
    private string m_serverURL;
    private string m_marketURL = string.Empty;
    private string m_userkey = string.Empty;
    private ProtocolError m_error = ProtocolError.None;
    private int m_errorResponseCode = 0;
    private XmlDocument m_responseXml;

    void Awake()
    {
        // the server of each type and the type of this build, from the setting shipped with the game
        TextAsset text = Resources.Load("Settings/ServerSettings", typeof(TextAsset)) as TextAsset;
        if (text == null)
        {
            Debug.LogError("[NetworkManager] No Settings/ServerSettings");
            return;
        }
        foreach (string line in text.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (line.StartsWith("#") || eq < 0)
                continue;
            m_settings[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
        }
        string type;
        if (m_settings.TryGetValue("ServerType", out type))
            m_serverType = (GameServerType)System.Enum.Parse(typeof(GameServerType), type);
        ServerType = m_serverType;
    }

    // the address of the game server of ServerType, from the setting (Settings/ServerSettings)
    public string ServerURL
    {
        get { return m_serverURL; }
        set { m_serverURL = value; }
    }

    public GameServerType ServerType
    {
        get { return m_serverType; }
        set
        {
            m_serverType = value;
            if (!m_settings.TryGetValue(value.ToString(), out m_serverURL))
                Debug.LogError("[NetworkManager] No server address for " + value);
        }
    }

    public int Market
    {
#if UNITY_ANDROID
        get { return (int)MarketCode.GOOGLE; }
#else
        get { return (int)MarketCode.APPLE; }
#endif
    }

    // the store page of the game, from the server's version answer
    public string MarketURL
    {
        get { return m_marketURL; }
        set { m_marketURL = value; }
    }

    public string FacebookURL
    {
        get { return FacebookPageURL; }
    }

    public string Userkey
    {
        get { return m_userkey; }
        set { m_userkey = value; }
    }

    // why the last request failed
    public ProtocolError error
    {
        get { return m_error; }
    }

    // the code of the last answer when it is an error
    public int errorResponseCode
    {
        get { return m_errorResponseCode; }
    }

    // a request of a signed-in member: the common fields, then the post
    public IEnumerator Send(Post message, ResponseCallback callback)
    {
        message.AddField("userkey", m_userkey);
        message.AddField("memberno", UserData.Inst.account.memberNo);
        message.AddField("ts", UserData.Inst.timestamp);
        message.AddField("versionNum", Version.Inst.VersionNum);
        yield return StartCoroutine(Request(message, callback));
    }

    public IEnumerator SendGetVersion(Post message, ResponseCallback callback)
    {
        yield return StartCoroutine(Request(message, callback));
    }

    public IEnumerator SendLogin(Post message, ResponseCallback callback)
    {
        yield return StartCoroutine(Request(message, callback));
    }

    // posts the form and calls back with whether an answer came
    IEnumerator Request(Post message, ResponseCallback callback)
    {
        m_error = ProtocolError.None;
        m_errorResponseCode = 0;
        m_responseXml = null;

        WWW www = new WWW(m_serverURL + message.url, message.form);
        yield return www;

        if (www.error != null)
        {
            Debug.Log(string.Format("[NetworkManager] {0} error : {1}", message.url, www.error));
            m_error = www.error.ToLower().Contains("timeout") ? ProtocolError.Err_Timeout : ProtocolError.Err_Network;
        }
        else
        {
            try
            {
                m_responseXml = new XmlDocument();
                m_responseXml.LoadXml(www.text);
                int code = m_responseXml.GetInnerValue("response/code").ToInt();
                if (code != ResponseCode.Success && code != ResponseCode.Join)
                {
                    m_error = ProtocolError.Err_ResponseCode;
                    m_errorResponseCode = code;
                }
            }
            catch (XmlException e)
            {
                Debug.LogError(string.Format("[NetworkManager] {0} invalid answer : {1}", message.url, e.Message));
                m_responseXml = null;
                m_error = ProtocolError.Err_Network;
            }
        }

        if (callback != null)
            callback(m_responseXml != null);
    }

    public XmlDocument GetResponseXml()
    {
        return m_responseXml;
    }

    // tells the player why the server refused a request
    public void ResponseFail(int code)
    {
        Debug.Log("[NetworkManager] ResponseFail : " + code);
        switch (code)
        {
            case ResponseCode.ServerMaintenance:
                PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 190);
                break;
            case ResponseCode.DiffVersionNum:
                PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 191, UserData.Inst.OnCallbackReloadByServer);
                break;
            case ResponseCode.DiffTimestamp:
                PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 192, UserData.Inst.OnCallbackReloadByServer);
                break;
            case ResponseCode.InvalidAuthority:
            case ResponseCode.SessionDisconnected:
                PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 193);
                break;
            default:
                PopupManager.Inst.AddNoticeSimpleText(Notice.Type.Ok, string.Format(ExLocalization.Instance.GetString("194"), code));
                break;
        }
    }

    // a request to the server has not been answered yet
    public bool WaitingResponse()
    {
        return ProtocolManager.Inst.isWaiting;
    }
}
