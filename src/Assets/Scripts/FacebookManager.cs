using UnityEngine;

//------------------------------------------------------------------------------
// FacebookManager : Facebook sign-in, friends and events, found by name
//------------------------------------------------------------------------------
public class FacebookManager : MonoBehaviour
{
    private static FacebookManager m_inst = null;

    public static FacebookManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("FacebookManager");
                m_inst = go.GetComponent<FacebookManager>();
            }
            return m_inst;
        }
    }

    // signs in, then sets the account and the friends (UserData.LoginFacebook)
    public void Login() { throw new System.NotImplementedException(); }

    public string GetProfileUrl(string facebookId) { throw new System.NotImplementedException(); }
    public void AddEventLog(string eventName) { throw new System.NotImplementedException(); }
}
