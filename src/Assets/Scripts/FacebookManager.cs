using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;

//------------------------------------------------------------------------------
// FacebookManager : Facebook sign-in, friends and events, found by name
//------------------------------------------------------------------------------
public class FacebookManager : MonoBehaviour
{
    private static FacebookManager m_inst = null;

    // the profile picture's address, relative to the game server's (its host serves the pictures)
    private const string ProfilePath = "profile/{0}.png";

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

    void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init();
        }
    }

    // signs in, then sets the account and the friends (UserData.LoginFacebook)
    public void Login()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, CallbackLogin);
    }

    private void CallbackLogin(ILoginResult result)
    {
        if (result.Error != null || result.Cancelled)
        {
            Debug.LogError("[FacebookManager] Login failed : " + result.Error);
            return;
        }
        FB.API("/me?fields=id,name", HttpMethod.GET, CallbackMe);
    }

    private void CallbackMe(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError("[FacebookManager] /me failed : " + result.Error);
            return;
        }
        UserData.Inst.account.SetFacebookUniqueID((string)result.ResultDictionary["id"]);
        UserData.Inst.account.SetFacebookName((string)result.ResultDictionary["name"]);
        FB.API("/me/friends?fields=id,name", HttpMethod.GET, CallbackFriends);
    }

    private void CallbackFriends(IGraphResult result)
    {
        if (result.Error != null)
        {
            Debug.LogError("[FacebookManager] /me/friends failed : " + result.Error);
        }
        else
        {
            List<FriendInfo> list = new List<FriendInfo>();
            foreach (object data in (List<object>)result.ResultDictionary["data"])
            {
                Dictionary<string, object> friend = (Dictionary<string, object>)data;
                list.Add(new FriendInfo((string)friend["id"], (string)friend["name"]));
            }
            UserData.Inst.friend.SetFacebookFriend(list);
        }
        UserData.Inst.Save();
        StartCoroutine(SaveToServer());
    }

    // the server learns the Facebook id at the login, then the friends; then the friends' hearts and challenge
    // ranks are asked for as at a start with Facebook (the lobby's requests, the challenge page's).
    // An account that another device linked is not the device's member: its copy is taken as after a -6
    private IEnumerator SaveToServer()
    {
        int memberNo = UserData.Inst.account.memberNo;
        yield return StartCoroutine(ProtocolManager.Inst.Login(null));
        if (!ProtocolManager.Inst.isLogin)
        {
            Debug.LogError("[FacebookManager] Login to the server failed");
            yield break;
        }
        yield return StartCoroutine(ProtocolManager.Inst.SaveUserFriendModified(CallbackSaveFriend));
        if (UserData.Inst.account.memberNo != memberNo)
        {
            UserData.Inst.ReloadByServer();
            NetworkManager.Inst.ResponseFail(ResponseCode.DiffTimestamp);
            yield break;
        }
        UserData.Inst.Save();
        LobbyStage.Inst.StartCoroutine("RequestLobbyData");
        StartCoroutine(ProtocolManager.Inst.GetFriendChallengeRank(null));
    }

    private static void CallbackSaveFriend(int ret, ProtocolError error, int errorCode)
    {
        if ((ProtocolState)ret != ProtocolState.Ok)
        {
            Debug.LogError(string.Format("[FacebookManager] SaveUserFriendModified failed : {0} {1} {2}", ret, error, errorCode));
        }
    }

    public string GetProfileUrl(string facebookId)
    {
        return NetworkManager.Inst.ServerURL + string.Format(ProfilePath, facebookId);
    }

    public void AddEventLog(string eventName)
    {
        FB.LogAppEvent(eventName);
    }
}
