using UnityEngine;
using System.Collections;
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

    private string m_serverURL;

    // the address of the game server of ServerType, from the setting (Settings/ServerSettings)
    public string ServerURL
    {
        get { return m_serverURL; }
        set { m_serverURL = value; }
    }

    public GameServerType ServerType
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public int Market
    {
        get { throw new System.NotImplementedException(); }
    }

    public string MarketURL
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public string FacebookURL
    {
        get { throw new System.NotImplementedException(); }
    }

    public string Userkey
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public ProtocolError error
    {
        get { throw new System.NotImplementedException(); }
    }

    public int errorResponseCode
    {
        get { throw new System.NotImplementedException(); }
    }

    public IEnumerator Send(Post message, ResponseCallback callback)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator SendGetVersion(Post message, ResponseCallback callback)
    {
        throw new System.NotImplementedException();
    }

    public IEnumerator SendLogin(Post message, ResponseCallback callback)
    {
        throw new System.NotImplementedException();
    }

    public XmlDocument GetResponseXml()
    {
        throw new System.NotImplementedException();
    }

    public void ResponseFail(int code)
    {
        throw new System.NotImplementedException();
    }

    public bool WaitingResponse()
    {
        throw new System.NotImplementedException();
    }
}
