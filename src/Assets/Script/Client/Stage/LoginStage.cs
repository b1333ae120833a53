/*
 * Runs the sign-in as one coroutine: a version check, the login, then fetching the server's user
 * data and stages. Each step's result is read back from the fields that OnCallbackProtocol fills.
 * Any failure stops the chain with a notice whose OK starts the whole sequence again. On success,
 * the newer of the server and local copies is kept, the lobby and game stages are created and the
 * lobby is shown.
 */
using UnityEngine;
using System.Collections;

//------------------------------------------------------------------------------
// LoginStage : the sign-in, created by StageManager from its prefab
//------------------------------------------------------------------------------
public class LoginStage : MonoBehaviour
{
    // where a sign-in step failed, for the protocol-error notice
    private const int WhereGetVersion = 1;
    private const int WhereLogin = 2;
    private const int WhereGetUserDataAll = 3;
    private const int WhereGetUserStage = 4;

    /// <summary>
    /// The server's copy, exposed through the properties below. SignIn copies it into UserData only
    /// when m_serverTimeStamp is newer.
    /// </summary>
    private UserDynamic m_serverdynamic = new UserDynamic();
    private UserChallenge m_serverchallenge = new UserChallenge();
    private UserBonusStage m_serverbonusStage = new UserBonusStage();
    private UserInven m_serverinven = new UserInven();
    private UserFriendInvite m_serverFriendInvite = new UserFriendInvite();
    private UserStage m_serverStage = new UserStage();
    private int m_serverTimeStamp;

    // the answer of the last request
    private int m_ret;
    private ProtocolError m_error;
    private int m_errorCode;

    public static LoginStage Inst
    {
        get { return StageManager.Inst.loginStage; }
    }

    public UserDynamic serverdynamic { get { return m_serverdynamic; } }
    public UserChallenge serverchallenge { get { return m_serverchallenge; } }
    public UserBonusStage serverbonusStage { get { return m_serverbonusStage; } }
    public UserInven serverinven { get { return m_serverinven; } }
    public UserFriendInvite serverFriendInvite { get { return m_serverFriendInvite; } }
    public UserStage serverStage { get { return m_serverStage; } }
    public int serverTimeStamp { get { return m_serverTimeStamp; } set { m_serverTimeStamp = value; } }

    // StageManager.ChangeStage(Login): at the start, and when the data is reloaded from the server
    // (not while StageManager creates it)
    void OnEnable()
    {
        // Compares against StageManager's registered login stage, so any other instance does
        // nothing here.
        if (Inst != this)
        {
            return;
        }
        SoundManager.Inst.PlaySfxLogo();
        // The tables and the local data are loaded before the first request, because later steps
        // read stageNumMax and the local timestamp.
        ProtocolManager.Inst.Reset();
        CSVManager.Inst.Load();
        UserData.Inst.Load();
        StartCoroutine(SignIn());
    }

    IEnumerator SignIn()
    {
        // After each step, m_ret holds what OnCallbackProtocol stored during that step's
        // coroutine.
        yield return StartCoroutine(ProtocolManager.Inst.GetVersion(OnCallbackProtocol));
        if (m_ret == (int)GetVersionState.OkBinaryUpdate)
        {
            ShowUpdateNotice();
            yield break;
        }
        if (m_ret != (int)GetVersionState.Ok)
        {
            ShowErrorNotice(WhereGetVersion);
            yield break;
        }

        // a new member joins
        yield return StartCoroutine(ProtocolManager.Inst.Login(OnCallbackProtocol));
        if (m_ret == (int)LoginState.ErrorDiffVersionNum)
        {
            ShowUpdateNotice();
            yield break;
        }
        // Ok, Join and OkDiffTimestamp all let the sign-in continue.
        if (m_ret != (int)LoginState.Ok && m_ret != (int)LoginState.Join && m_ret != (int)LoginState.OkDiffTimestamp)
        {
            ShowErrorNotice(WhereLogin);
            yield break;
        }

        // the server's copy
        yield return StartCoroutine(ProtocolManager.Inst.GetUserDataAll(OnCallbackProtocol));
        if (m_ret != (int)ProtocolState.Ok)
        {
            ShowErrorNotice(WhereGetUserDataAll);
            yield break;
        }
        // Cleared before the request so that a retried sign-in starts from an empty stage copy.
        m_serverStage.Reset();
        yield return StartCoroutine(ProtocolManager.Inst.GetUserStage(OnCallbackProtocol, 0, CSVManager.Inst.stageNumMax));
        if (m_ret != (int)ProtocolState.Ok)
        {
            ShowErrorNotice(WhereGetUserStage);
            yield break;
        }

        // the newer copy wins: the server's when another device saved since, else the local one is saved
        if (m_serverTimeStamp > UserData.Inst.timestamp)
        {
            UserData.Inst.dynamic.Copy(m_serverdynamic);
            UserData.Inst.challenge.Copy(m_serverchallenge);
            UserData.Inst.bonusStage.Copy(m_serverbonusStage);
            UserData.Inst.inven.Copy(m_serverinven);
            UserData.Inst.friendInvite.Copy(m_serverFriendInvite);
            UserData.Inst.stage.Copy(m_serverStage);
            UserData.Inst.timestamp = m_serverTimeStamp;
            UserData.Inst.Save();
        }
        else
        {
            // Force waits for any save already running; UserData returns at once if nothing is
            // modified.
            UserData.Inst.SaveToServer(true);
        }

        GCMManager.Instance.GetRegistrationId();
        // Both stages exist before the change to the lobby.
        StageManager.Inst.CreateLobbyStage(false);
        StageManager.Inst.CreateGameStage(false);
        StageManager.Inst.ChangeStage(StageManager.StageType.Lobby);
        SoundManager.Inst.PlayBgm(Const.SoundType.BgmLobbyMain);
    }

    void OnCallbackProtocol(int ret, ProtocolError error, int errorCode)
    {
        m_ret = ret;
        m_error = error;
        m_errorCode = errorCode;
    }

    // a failed step: the player retries the sign-in with the notice's OK
    void ShowErrorNotice(int where)
    {
        Debug.Log(string.Format("[LoginStage] SignIn failed at {0} : {1}, {2}, {3}", where, m_ret, m_error, m_errorCode));
        // The retry callback restarts SignIn from the version check.
        PopupManager.Inst.AddProtocolErroNotice(where, (int)m_error, m_errorCode, OnCallbackRetry);
    }

    public void OnCallbackRetry(int ret)
    {
        StartCoroutine(SignIn());
    }

    // the binary or the data is older than the server's: the store's page, and the sign-in stays here
    void ShowUpdateNotice()
    {
        PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 191, OnCallbackUpdate);
    }

    public void OnCallbackUpdate(int ret)
    {
        Application.OpenURL(NetworkManager.Inst.MarketURL);
        // The sign-in runs again, so the notice returns while the version is still outdated.
        StartCoroutine(SignIn());
    }
}
