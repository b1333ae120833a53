/*
 * Sends each game-server request as a Unity coroutine and tracks its progress in a per-request
 * state table that static response handlers fill in. A request coroutine claims its slot by moving
 * it from None to Waiting, then waits until the one-time version check has succeeded. It builds a
 * Post and yields on a NetworkManager send, which invokes a static OnRes handler. The handler
 * parses the XML reply, applies it to UserData, LoginStage or friend data, and writes Ok or Error
 * into the slot through the Inst singleton. The coroutine then copies the slot, returns it to None
 * and passes the copy to the caller's callback. The version check and login keep their own state
 * fields but follow the same claim, wait and reset pattern.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Xml;

// 프로토콜별 상태 - 서버에 요청한 상태 정보를 관리한다.
public enum ProtocolState
{
    /// <summary>
    /// The numeric values matter: Waiting is 0, Ok 1, Error 2 and None 3. These ints are what
    /// request coroutines pass as the callback's ret after a completed request.
    /// </summary>
    Waiting = 0,        // 서버 반영 대기중
    Ok,                 // 요청처리 성공
    Error,              // 요청처리 실패
    /// <summary>
    /// None marks a free slot. A request coroutine refuses to start unless its slot is None, and it
    /// returns the slot to None when it finishes.
    /// </summary>
    None,               // 요청이 없음
    /// <summary>
    /// Max is only a count and never a stored state.
    /// </summary>
    Max
}

// 프로토콜 타입 - 서버 요청하는 타입 정보를 관리한다.
public enum Protocol
{
    /// <summary>
    /// Each value indexes one slot of the state array, so at most one request per value can be in
    /// flight. VerifyReceipt_google and VerifyReceipt_apple share the VerifyReceipt slot.
    /// </summary>
    LoadData = 0,
    SaveData,
    SaveFriend,
    GetFriendStageNum,
    GetFriendStageRank,
    GetFriendChallengeRank,
    GetReward,
    SaveStage,
    LoadStage,
    SaveActionLog,
    SavePurchaseLog,
    VerifyReceipt,
    RequestHeart,
    SendHeart,
    GetFriendHeart,
    GetPurchaseItem,
    /// <summary>
    /// Max sizes the state array and bounds the loops in isWaiting and Reset, so new request types
    /// must be inserted before it.
    /// </summary>
    Max
}

/// <summary>
/// The coroutines started here run on this MonoBehaviour. Deactivating or destroying its GameObject
/// stops in-flight requests before they free their slots, which leaves those slots Waiting.
/// </summary>
public class ProtocolManager : MonoBehaviour
{
    // 인스턴스
    private static ProtocolManager	m_inst = null;

    /// <summary>
    /// Lazily finds the scene object named exactly "ProtocolManager" and caches its component. If
    /// no such object exists, GameObject.Find returns null and the GetComponent call throws. The
    /// static OnRes handlers reach all shared state through this property.
    /// </summary>
    public static ProtocolManager Inst
	{
		get{ 
			if(m_inst == null)
			{
				GameObject obj = GameObject.Find("ProtocolManager");
				m_inst = obj.GetComponent<ProtocolManager>();
            }
			return m_inst;
		}
	}

    /// <summary>
    /// Holds the version-check progress only for the duration of one GetVersion call. GetVersion
    /// sets it back to None at the end, so the lasting outcome is kept in m_isGetVersion.
    /// </summary>
    GetVersionState                 m_getVersion = GetVersionState.None;    // GetVersion 상태 정보(1회 업무)
    /// <summary>
    /// The setter is public because the static OnResGetVersion writes its outcome through Inst.
    /// </summary>
    public GetVersionState          getVersion { get { return m_getVersion; } set { m_getVersion = value; } }
    /// <summary>
    /// Like m_getVersion, this lives only for one Login call and is written by the static
    /// OnResLogin through the public setter.
    /// </summary>
    LoginState                      m_login = LoginState.None;              // Login 상태 정보(1회 업무)
    public LoginState               login { get { return m_login; } set { m_login = value; } }
    /// <summary>
    /// Indexed by (int)Protocol. Elements start at the enum's zero value, Waiting, so every slot
    /// looks busy until Reset sets it to None. Before that, each request reports Err_AlreadyRequest
    /// and isWaiting stays true, so Reset must run before the first request.
    /// </summary>
    ProtocolState[]                 m_state = new ProtocolState[(int)Protocol.Max];     // 프로토콜별 상태 정보
    /// <summary>
    /// Exposes the array itself, so the static handlers write individual slots directly.
    /// </summary>
    public ProtocolState[]          state { get { return m_state; } }
    /// <summary>
    /// Set true only by a successful OnResGetVersion and cleared when GetVersion starts. Reset does
    /// not touch it, so requests made after a Reset skip the version check if one already
    /// succeeded.
    /// </summary>
    bool                            m_isGetVersion = false;
    public bool                     isGetVersion { get { return m_isGetVersion; } set { m_isGetVersion = value; } }   // 버전 받아오기 처리 완료
    /// <summary>
    /// Set by OnResLogin. It is cleared by Reset, by a failed login, and by failed user-data or
    /// stage loads.
    /// </summary>
    bool                            m_isLogin = false;
    public bool                     isLogin { get { return m_isLogin; } set { m_isLogin = value; } }                  // 로그인처리 완료
    // 서버의 응답을 기다리고 있는 중
    public bool                     isWaiting
    {
        // Returns true as soon as the version check, the login or any protocol slot is Waiting.
        // WaitProtocol polls this value to learn when all traffic has settled.
        get
        {
            // 버전 체크, 로그인 요청중
            if (m_getVersion == GetVersionState.Waiting || m_login == LoginState.Waiting)
                return true;
            
            // 서버 요청중
            for (int i = 0; i < (int)Protocol.Max; i++)
            {
                // Slots still holding their initial Waiting value also count here, so this stays
                // true until Reset has run.
                if (m_state[i] == ProtocolState.Waiting)
                    return true;
            }

            return false;
        }
    }

    // 초기화
    public void Reset()
    {
        // Clears the version and login progress, frees every slot and marks the user logged out.
        // isGetVersion is left as it was.
        m_getVersion = GetVersionState.None;
        m_login = LoginState.None;
        for (int i = 0; i < (int)Protocol.Max; i++)
        {
            m_state[i] = ProtocolState.None;
        }
        this.isLogin = false;
    }

    /// <summary>
    /// ret carries different enums depending on the path. After a completed request it is the cast
    /// ProtocolState, GetVersionState or LoginState. When a request is rejected before sending, it
    /// is the ProtocolError value itself, repeated in error, with errorCode left at 0.
    /// </summary>
    public delegate void Callback(int ret, ProtocolError error = ProtocolError.None, int errorCode = 0);

    // 버전 체크
    public IEnumerator GetVersion(Callback func)
    {
        // Only one version check runs at a time. A second call is answered immediately with
        // GetVersionState.Error and does not disturb the running check.
        if (m_getVersion != GetVersionState.None)
        {
            Debug.LogError("[Protocol] GetVersion Already : " + m_getVersion);
            if (func != null) func((int)GetVersionState.Error);
            yield break;
        }
        // This must be set before the first yield. StartCoroutine runs this body up to its first
        // yield at once, so WaitGetVersion sees Waiting right after starting the check and polls
        // instead of starting another.
        m_getVersion = GetVersionState.Waiting;
        // Cleared so that requests waiting in WaitGetVersion treat the check as failed unless this
        // run succeeds.
        ProtocolManager.Inst.isGetVersion = false;
        Debug.Log("[Protocol] GetVersion");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_version.php");

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.SendGetVersion(message, OnResGetVersion));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        GetVersionState ret = m_getVersion;
        // The handler's outcome is copied before the field returns to None. This frees the check
        // for another call while the caller still receives Ok, OkBinaryUpdate or Error.
        m_getVersion = GetVersionState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// When response is false nothing is parsed. Any path that does not return early ends at the
    /// Error assignment at the bottom, so isGetVersion stays false.
    /// </summary>
    public static void OnResGetVersion(bool response)
    {
        Debug.Log(string.Format("[Protocol] OnResGetVersion response={0}", response));
        if (response)
        {
            Debug.Log("[Protocol] OnResGetVersion");
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 서버 결과 처리
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            // A response code of 0 is the only success. Any other code is handed to
            // NetworkManager.ResponseFail and the state falls through to Error.
            if (iResult == 0)
            {
                XmlNode currVersionNode = null;
                // The version block is chosen by the client's market: the ios node for APPLE and
                // the android node for GOOGLE. Any other market code logs an error and leaves the
                // node null.
                switch ((MarketCode)NetworkManager.Inst.Market)
                {
                    case MarketCode.APPLE: currVersionNode = xmlResponse.SelectSingleNode("response/binary-version/ios"); break;
                    case MarketCode.GOOGLE: currVersionNode = xmlResponse.SelectSingleNode("response/binary-version/android"); break;
                    default: Debug.LogError("[login] Invalid MarketCode : " + NetworkManager.Inst.Market); break;
                }
                // Reached both for an unhandled market and for a reply missing the chosen node.
                // Either way the check ends as Error.
                if ( currVersionNode == null)
                {
                    Debug.LogError("[login] GetVersion Invalid Node");    // 비정상적인 처리!!
                    Debug.Log("[login] GetVersion Invalid Node");    // 비정상적인 처리!!
                    Inst.getVersion = GetVersionState.Error;
                    return;
                }
                int iBinaryMajor = currVersionNode.GetInnerValue("major").ToInt();      // 바이너리 버전
                int iBinaryMin = currVersionNode.GetInnerValue("binarymin").ToInt();    // 바이너리 버전
                int iNewBinary = currVersionNode.GetInnerValue("binary").ToInt();       // 바이너리 버전
                string binaryURL = currVersionNode.GetInnerValue("binaryurl");          // 바이너리 URL
                // The store link is unescaped and stored before any comparison, so it is set
                // whichever outcome follows.
                NetworkManager.Inst.MarketURL = WWW.UnEscapeURL(binaryURL);

                // 바이너리 버전 체크
                bool bBinaryUpdate = false;
                bool binaryDowngrade = false;
                // Majors are compared first, and only equal majors let the binary numbers decide.
                // With server major 2, binary 5 and binarymin 3, and local major 2: local binary 6
                // sets bBinaryUpdate, local binary 2 sets binaryDowngrade, and local binary 3 to 5
                // sets neither. A local major of 3 sets bBinaryUpdate, and a local major of 1 sets
                // binaryDowngrade, without the binary numbers being read.
                if (Version.Inst.MajorVersion > iBinaryMajor) // 바이너리 버전보다 이전 버전인 경우
                {
                    bBinaryUpdate = true;
                    binaryDowngrade = false;
                }
                else if (Version.Inst.MajorVersion < iBinaryMajor) // 바이너리 버전보다 다음 버전인 경우
                {
                    bBinaryUpdate = false;
                    binaryDowngrade = true;
                }
                else if (Version.Inst.BinaryVersion > iNewBinary) // 바이너리 버전보다 이전 버전인 경우
                {
                    bBinaryUpdate = true;
                    binaryDowngrade = false;
                }
                else if (Version.Inst.BinaryVersion < iBinaryMin) // 바이너리 버전보다 다음 버전인 경우
                {
                    bBinaryUpdate = false;
                    binaryDowngrade = true;
                }
                else
                {
                    bBinaryUpdate = false;
                    binaryDowngrade = false;
                }
                // 리뷰서버 업무 증시 (리뷰서버에서 최신 버전으로 업데이트만 있는 경우에는 서버를 Release로 전환한다.)
                if (!bBinaryUpdate && NetworkManager.Inst.ServerType == NetworkManager.GameServerType.Review)
                {
                    // Only bBinaryUpdate blocks this switch. A client on the review server moves
                    // to the release server in every other case, including when binaryDowngrade is
                    // set.
                    NetworkManager.Inst.ServerType = NetworkManager.GameServerType.Release;
                }

                // Both Ok and OkBinaryUpdate count as a completed check here, so queued requests
                // proceed even when the result is OkBinaryUpdate.
                ProtocolManager.Inst.isGetVersion = true;        // 버전 받아오기 처리 완료 표시
                // Only binaryDowngrade maps to OkBinaryUpdate. bBinaryUpdate on its own still
                // yields Ok.
                if (binaryDowngrade)
                    Inst.getVersion = GetVersionState.OkBinaryUpdate;
                else
                    Inst.getVersion = GetVersionState.Ok;
                return;
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Inst.getVersion = GetVersionState.Error;
    }

    // GetVersion 최초 로그인시 버전을 받아왔는지 확인한다.
    IEnumerator WaitGetVersion()
    {
        // Does nothing once a check has succeeded. Otherwise it starts a check only if none is
        // running, so several requests waiting at the same time share one GetVersion call.
        if(!isGetVersion)
        {
            if (m_getVersion != GetVersionState.Waiting)
            {
                // Passing null means no callback is made. Waiting requests read the result from
                // isGetVersion after the loop below.
                StartCoroutine(Inst.GetVersion(null));
            }
            // Polls once per frame. GetVersion returns m_getVersion to None when it finishes,
            // which ends the loop whether the check succeeded or failed.
            while (m_getVersion == GetVersionState.Waiting)
            {
                yield return null;
            }
        }

    }

    // 로그인
    public IEnumerator Login(Callback func)
    {
        // A login already in progress is answered with LoginState.Error cast to int, and the
        // running login is left alone.
        if (m_login != LoginState.None)
        {
            Debug.LogError("[Protocol] Login Already : " + m_login);
            if(func != null) func((int)LoginState.Error);
            yield break;
        }
        // Marked Waiting before the version wait, so isWaiting covers the whole login, including
        // the time spent on the version check.
        m_login = LoginState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, Login");
            // Login is freed again because it never reached the server. The callback gets
            // Err_NoGetVersion as both ret and error.
            m_login = LoginState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] Login");

        // 보낼 VO 셋팅!!
        Post message = new Post("login.php");
        // The guest id is always sent.
        message.AddField("androidId", UserData.Inst.guestUniqueID); // 비회원 최초 로그인시 생성되는 n자리 GUID
        // facebookId is added only when isFacebookId is set.
        if (UserData.Inst.isFacebookId)
            message.AddField("facebookId", UserData.Inst.facebookUniqueID);
        message.AddField("versionNum", Version.Inst.VersionNum);
        message.AddField("device", UserData.Inst.account.deviceName);
        // The current language enum and the market code are sent as ints.
        message.AddField("lan", (int)ExLocalization.Instance.CurrentLanguage);
        message.AddField("market", NetworkManager.Inst.Market);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.SendLogin(message, OnResLogin));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        LoginState ret = m_login;
        // The handler's LoginState is copied before the field is freed, so the callback still sees
        // Ok, Join, OkDiffTimestamp, ErrorDiffVersionNum or Error.
        m_login = LoginState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Codes 0, 10 and -6 all count as a login. Each stores the user key and member number and sets
    /// isLogin, and they differ only in the LoginState returned. Code -8 fails without calling
    /// ResponseFail. Any other non-zero code calls ResponseFail, and a false response skips
    /// parsing; both end as Error.
    /// </summary>
    public static void OnResLogin(bool response)
    {
        Debug.Log(string.Format("[Login] OnResLogin response={0}", response));
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 유저 정보 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)               // 로그인 성공!!
            {
                // Userkey and memberNo are overwritten on every accepted login.
                NetworkManager.Inst.Userkey = xmlResponse.GetInnerValue("response/userkey");
                UserData.Inst.account.memberNo = xmlResponse.GetInnerValue("response/memberno").ToInt();
                Inst.login = LoginState.Ok;
                Inst.isLogin = true;
                return;
            }
            else if (iResult == 10)         // 회원가입 필요!!
            {
                NetworkManager.Inst.Userkey = xmlResponse.GetInnerValue("response/userkey");
                UserData.Inst.account.memberNo = xmlResponse.GetInnerValue("response/memberno").ToInt();
                Inst.login = LoginState.Join;
                Inst.isLogin = true;
                return;
            }
            else if (iResult == -6)         // 타임스탬프 차이 로그인!!
            {
                NetworkManager.Inst.Userkey = xmlResponse.GetInnerValue("response/userkey");
                UserData.Inst.account.memberNo = xmlResponse.GetInnerValue("response/memberno").ToInt();
                Inst.login = LoginState.OkDiffTimestamp;
                Inst.isLogin = true;
                return;
            }
            else if (iResult == -8)         // 버전번호 다를시!!
            {
                // The version-number mismatch gets its own state and bypasses ResponseFail, unlike
                // the generic failure path below.
                Inst.login = LoginState.ErrorDiffVersionNum;
                Inst.isLogin = false;
                return;
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Inst.login = LoginState.Error;
        Inst.isLogin = false;
    }

    // 유저 데이터 가져오기 - 유저 데이터/대시보드
    public IEnumerator GetUserDataAll(Callback func)
    {
        // Every request from here on follows the same steps. It rejects the call if the slot is
        // busy, marks the slot Waiting, waits for the version check, sends, then copies and frees
        // the slot. A busy slot is left untouched, so the request that owns it still finishes
        // normally.
        Protocol protocol = Protocol.LoadData;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetUserDataAll Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        // Marked Waiting before the version wait, so a second call during that wait is rejected
        // and isWaiting reports activity.
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetUserDataAll");
            // The slot is freed without sending. No loading popup has been opened yet, so nothing
            // needs closing on this path.
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetUserDataAll");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_userdata_all.php");
        // The loading popup opened here is closed once after all attempts, whatever the outcome.
        PopupManager.Inst.AddLoading();

        // 보내고 기다림
        for (int tryCount = 2; tryCount > 0; tryCount--)
        {
            // Up to two sends of the same message object. An Error set by the handler causes a
            // one-second pause, and any other state ends the loop. Trace: a failure waits 1 s, the
            // retry fails and waits another 1 s, then the loop exits with Error. Alternatively, a
            // failure waits 1 s, the retry succeeds, and the loop exits with Ok.
            yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResGetUserDataAll));
            if (m_state[(int)protocol] == ProtocolState.Error)
                yield return new WaitForSeconds(1.0f);
            else break;
        }

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        PopupManager.Inst.CloseLoading();
        // The final attempt's state is what the callback receives. The slot is freed before the
        // callback runs, so the callback may start the same request again.
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Success needs code 0, a data node, and all five section loads returning true. Every failure,
    /// including a code-0 reply with no data node, sets Error and also clears isLogin.
    /// </summary>
    public static void OnResGetUserDataAll(bool response)
    {
        Debug.Log(string.Format("[Login] OnResGetUserDataAll response={0}", response));
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            // The server timestamp is read up front but stored only after every section has
            // loaded.
            int serverTimeStamp = xmlResponse.GetInnerValue("response/ts").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    XmlNode userdataNode = dataNode.SelectSingleNode("get_userdata");
                    XmlNode userInvenNode = dataNode.SelectSingleNode("get_userinven");
                    XmlNode userbonusStage = dataNode.SelectSingleNode("get_userbonusstage");
                    XmlNode userFriendInvite = dataNode.SelectSingleNode("get_userfriendinvite");
                    // All five containers are cleared before loading, so data from an earlier load
                    // cannot mix with this reply. After a failed load they are left empty or
                    // partly filled.
                    LoginStage.Inst.serverdynamic.Reset();
                    LoginStage.Inst.serverchallenge.Reset();
                    LoginStage.Inst.serverbonusStage.Reset();
                    LoginStage.Inst.serverinven.Reset();
                    LoginStage.Inst.serverFriendInvite.Reset();
                    // The && chain stops at the first load that returns false, which leaves the
                    // later containers in their reset state. Dynamic and challenge data are both
                    // read from the same get_userdata node.
                    if (LoginStage.Inst.serverdynamic.LoadFromServer(userdataNode) &&
                        LoginStage.Inst.serverchallenge.LoadFromServer(userdataNode) &&
                        LoginStage.Inst.serverbonusStage.LoadFromServer(userbonusStage) &&
                        LoginStage.Inst.serverinven.LoadFromServer(userInvenNode) &&
                        LoginStage.Inst.serverFriendInvite.LoadFromServer(userFriendInvite)
                    )
                    {
                        // The timestamp is written here only together with Ok, after a fully
                        // loaded set.
                        LoginStage.Inst.serverTimeStamp = serverTimeStamp;
                        Inst.state[(int)Protocol.LoadData] = ProtocolState.Ok;
                        return;
                    }
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResGetUserDataAll Failed!!");
        Inst.state[(int)Protocol.LoadData] = ProtocolState.Error;
        Inst.isLogin = false;
    }

    // 유저 데이터 가져오기 - 스테이지
    public IEnumerator GetUserStage(Callback func, int offset, int count)
    {
        // offset and count are sent as fields of the same names. The retry loop and loading popup
        // work as in GetUserDataAll.
        Protocol protocol = Protocol.LoadStage;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetUserStage Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetUserStage");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetUserStage");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_userstage.php");
        message.AddField("offset", offset);
        message.AddField("count", count);
        PopupManager.Inst.AddLoading();

        // 보내고 기다림
        for (int tryCount = 2; tryCount > 0; tryCount--)
        {
            yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResGetUserStage));
            if (m_state[(int)protocol] == ProtocolState.Error)
                yield return new WaitForSeconds(1.0f);
            else break;
        }

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        PopupManager.Inst.CloseLoading();
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResGetUserStage(bool response)
    {
        Debug.Log(string.Format("[Login] OnResGetUserStage response={0}", response));

        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    // AddFromServer is called without clearing serverStage first. A false result
                    // or a missing data node gives Error.
                    if (LoginStage.Inst.serverStage.AddFromServer(dataNode))
                    {
                        Inst.state[(int)Protocol.LoadStage] = ProtocolState.Ok;
                        return;
                    }
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResGetUserDataAll Failed!!");
        // As with the user-data load, a failed stage load also clears isLogin.
        Inst.state[(int)Protocol.LoadStage] = ProtocolState.Error;
        Inst.isLogin = false;
    }

    // 리워드 받기
    public IEnumerator GetUserReward(Callback func)
    {
        // Unlike the user-data and stage loads, this request makes a single attempt and shows no
        // loading popup.
        Protocol protocol = Protocol.GetReward;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetUserReward Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetUserReward");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetUserReward");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_userreward.php");

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResGetUserReward));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Applies each reward node in reply order, then saves once. A code-0 reply without a data node
    /// is an Error. A data node with no reward nodes is Ok, and nothing is saved.
    /// </summary>
    public static void OnResGetUserReward(bool response)
    {
        Debug.Log(string.Format("[Login] OnResGetReward response={0}", response));
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 유저 정보 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    XmlNodeList rewardNodeList = dataNode.SelectNodes("reward");
                    foreach (XmlNode rewardNode in rewardNodeList)
                    {
                        // category selects the branch below. id names a character or a skill table
                        // entry. count is the amount for cash, coin and heart, and is only logged
                        // for package and unknown categories.
                        int category = rewardNode.GetAttrValue("category").ToInt();
                        int id = rewardNode.GetAttrValue("id").ToInt();
                        int count = rewardNode.GetAttrValue("count").ToInt();

                        switch ((Const.ItemCategory)category)
                        {
                            case Const.ItemCategory.Cash: // 캐쉬
                                UserData.Inst.AddCash(count, Const.LogCash.GetServerReward);
                                // The notice text is a localized format string looked up by key,
                                // with count as its argument.
                                UserData.Inst.userStuff.AddNotice(string.Format(ExLocalization.Instance.GetString("153"), count));
                                break;
                            case Const.ItemCategory.Coin: // 코인
                                UserData.Inst.AddCoin(count, Const.LogCoin.GetServerReward);
                                UserData.Inst.userStuff.AddNotice(string.Format(ExLocalization.Instance.GetString("82"), count));
                                break;
                            case Const.ItemCategory.Heart: // 하트
                                UserData.Inst.AddHeart(count, Const.LogHeart.GetServerReward);
                                UserData.Inst.userStuff.AddNotice(string.Format(ExLocalization.Instance.GetString("83"), count));
                                break;
                            case Const.ItemCategory.Character: // 캐릭터
                                // A character is added only when the inventory reports None for
                                // that id. An owned character is neither added again nor triggers
                                // achievement checks, but the notice below is still queued.
                                Const.InvenCharStatus invenResult = UserData.Inst.inven.GetInvenCharStatus(id);
                                if (invenResult == Const.InvenCharStatus.None)
                                {
                                    UserData.Inst.inven.AddChar(id);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharAdd);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharAll);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharSpoonzAll);
                                    UserData.Inst.userStuff.newPageChar = true;
                                }
                                // The notice needs the character's name key from the CSV table. An
                                // id missing from the table produces no notice, although the
                                // character may still have been added.
                                CSVCharInfo charInfo;
                                if (CSVManager.Inst.charInfo.TryGetValue(id, out charInfo))
                                {
                                    UserData.Inst.userStuff.AddNotice(string.Format(ExLocalization.Instance.GetString("84"), ExLocalization.Instance.GetString(charInfo.nameKey.ToString())));
                                }
                                break;
                            case Const.ItemCategory.Skill: // 스킬
                                // The table entry supplies both the skill type and the level to
                                // add, and an unknown id is only logged. The skill page is
                                // reloaded at once, so LobbyStage.Inst and its skill page must
                                // exist when a skill reward is applied.
                                CSVSkillInfo skillInfo = null;
                                if (CSVManager.Inst.skillInfo.TryGetValue(id, out skillInfo))
                                {
                                    UserData.Inst.inven.AddSkill(skillInfo.skillType, skillInfo.level);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.SkillAll);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.SkillAllMaxLevel);
                                    UserData.Inst.userStuff.newPageSkill = true;
                                    PageSkill page = (PageSkill)LobbyStage.Inst.pageList.pageList[(int)LobbyStage.Page.Skill];
                                    page.Reload();
                                }
                                else
                                {
                                    Debug.LogError("[IABManager] OnSuccessPurchaseInAPP Invalid ItemIdx in Skill Category : " + id);
                                }

                                // The notice wording depends on whether the granted level equals
                                // the skill's maximum. One inner format takes only the skill name,
                                // the other also takes the level, and both are wrapped in the same
                                // outer format.
                                if (CSVManager.Inst.skillInfo.TryGetValue(id, out skillInfo))
                                {
                                    if (skillInfo.level == skillInfo.levelMax)
                                    {
                                        string textAdd = string.Format(ExLocalization.Instance.GetString("1110")
                                                                        , ExLocalization.Instance.GetString(skillInfo.nameKey.ToString()));
                                        string message = string.Format(ExLocalization.Instance.GetString("148"), textAdd);
                                        UserData.Inst.userStuff.AddNotice(message);
                                    }
                                    else
                                    {
                                        string textAdd = string.Format(ExLocalization.Instance.GetString("1107")
                                                                        , ExLocalization.Instance.GetString(skillInfo.nameKey.ToString()), skillInfo.level);
                                        string message = string.Format(ExLocalization.Instance.GetString("148"), textAdd);
                                        UserData.Inst.userStuff.AddNotice(message);
                                    }
                                }
                                break;
                            // Package rewards are not expanded here. They are only logged, as are
                            // categories not handled above.
                            case Const.ItemCategory.Package: // 패키지
                                Debug.LogError(string.Format("[ProtocolManager] Invalid reward ItemCategory.Package!!, itemCategory={0}, itemId={1}, itemCount={2}", category, id, count));
                                break;
                            default:
                                Debug.LogError(string.Format("[ProtocolManager] Invalid reward itemCategory, itemCategory={0}, itemId={1}, itemCount={2}", category, id, count));
                                break;
                        }
                    }
                    // Saved only when at least one reward node arrived, even if none of them
                    // matched a handled category.
                    if (rewardNodeList.Count > 0)
                        UserData.Inst.Save();

                    Debug.Log("[Protocol] OnResGetReward Ok!!");
                    Inst.state[(int)Protocol.GetReward] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResGetReward Failed!!");
        Inst.state[(int)Protocol.GetReward] = ProtocolState.Error;
    }

    // 친구 스테이지 목록 가져오기
    public IEnumerator GetFriendStageNum(Callback func)
    {
        // A single attempt with no loading popup. The result is stored in friend data by the
        // handler rather than returned.
        Protocol protocol = Protocol.GetFriendStageNum;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetFriendStageNum Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetFriendStageNum");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetFriendStageNum");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_friendstagenum.php");

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResGetFriendStageNum));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResGetFriendStageNum(bool response)
    {
        Debug.Log(string.Format("[Login] OnResGetFriendStageNum response={0}", response));
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 데이터 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    // The friend stage list is loaded and saved locally right away.
                    UserData.Inst.friend.LoadFromServerStageNum(dataNode);
                    UserData.Inst.friend.Save();
                    // The current Unix time is recorded as the moment of this successful fetch and
                    // saved with userStuff.
                    UserData.Inst.userStuff.friendStageNumTime = Help.GetUnixTimeNow();
                    UserData.Inst.userStuff.Save();
                    
                    Inst.state[(int)Protocol.GetFriendStageNum] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResGetFriendStageNum Failed!!");
        Inst.state[(int)Protocol.GetFriendStageNum] = ProtocolState.Error;
    }

    // 친구 스테이지 랭킹 가져오기
    public IEnumerator GetFriendStageRank(int stageNum, Callback func)
    {
        Protocol protocol = Protocol.GetFriendStageRank;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetFriendStageRank Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetFriendStageRank");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetFriendStageRank");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_friendstagerank.php");
        // The window covers up to five stages starting at stageNum, capped at StageNumMax, which
        // is the chapter count times 20. With 10 chapters, StageNumMax is 200. stageNum 50 gives
        // to = min(201, 55) = 55, so stages 50 to 54 are sent with stagecount 5. stageNum 198
        // gives to = min(201, 203) = 201, so stages 198, 199 and 200 are sent.
        int StageNumMax = CSVManager.Inst.chapterInfo.Count * 20;
        int from = stageNum;
        int to = Mathf.Min(StageNumMax + 1, stageNum + 5);
        int count = to - from;
        message.AddField("stagecount", count);
        for (int i = 0; i < count; i++)
        {
            // Stage numbers are sent as indexed fields stagenum[0], stagenum[1] and so on, after
            // the stagecount field that gives their number.
            message.AddField(string.Format("stagenum[{0}]", i), stageNum + i);
        }
        // Ranking entries are requested from offset 0 with a count of 10.
        message.AddField("offset", 0);
        message.AddField("count", 10);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResFriendStageRank));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResFriendStageRank(bool response)
    {
        Debug.Log(string.Format("[Login] OnResFriendStageRank response={0}", response));
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 데이터 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    // The rankings are loaded into friend data and saved. Unlike the stage list
                    // and challenge rank, no fetch time is recorded.
                    UserData.Inst.friend.LoadFromServerStageRank(dataNode);
                    UserData.Inst.friend.Save();

                    Inst.state[(int)Protocol.GetFriendStageRank] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResFriendStageRank Failed!!");
        Inst.state[(int)Protocol.GetFriendStageRank] = ProtocolState.Error;
    }

    // 친구 챌린지 목록 가져오기
    public IEnumerator GetFriendChallengeRank(Callback func)
    {
        Protocol protocol = Protocol.GetFriendChallengeRank;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetFriendChallengeRank Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetFriendChallengeRank");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetFriendChallengeRank");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_friendstagechallenge.php");
        // Challenge ranking entries are requested from offset 0 with a count of 23.
        message.AddField("offset", 0);
        message.AddField("count", 23);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResFriendChallengeRank));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResFriendChallengeRank(bool response)
    {
        Debug.Log(string.Format("[Login] OnResFriendStageRank response={0}", response));
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 데이터 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    UserData.Inst.friend.LoadFromServerChallengeRank(dataNode);
                    UserData.Inst.friend.Save();
                    // challengeRankTime is set to the current Unix time after a successful load
                    // and saved with userStuff.
                    UserData.Inst.userStuff.challengeRankTime = Help.GetUnixTimeNow();
                    UserData.Inst.userStuff.Save();

                    Inst.state[(int)Protocol.GetFriendChallengeRank] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResFriendChallengeRank Failed!!");
        Inst.state[(int)Protocol.GetFriendChallengeRank] = ProtocolState.Error;
    }

    // 유저 스테이지 데이터만 올리기 - 30분 후에 저장, 스테이지 종료 후에 저장!!
    public IEnumerator SaveUserStageModified(Callback func)
    {
        // The version check is awaited even when nothing has changed. An unmodified stage set
        // therefore still needs a successful check before the callback can report Ok.
        Protocol protocol = Protocol.SaveStage;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] SaveUserStageModified Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, SaveUserStageModified");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] SaveUserStageModified");

        // 변경된 사항이 있으면 올린다.
        if (UserData.Inst.stage.isModified)
        {
            // 보낼 VO 셋팅!!
            Post message = new Post("save_userstage.php");
            // The stage data writes its own fields into the message.
            UserData.Inst.stage.SaveToServer(message);

            // 보내고 기다림
            yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResSaveUserStage));

            // 끝났음. 처리 함수로 다시 돌아옴!!!
            ProtocolState ret = m_state[(int)protocol];
            m_state[(int)protocol] = ProtocolState.None;

            // 콜백
            if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
        }
        else
        {
            // With nothing to upload, the slot goes straight to Ok and back to None without any
            // network call. The callback gets Ok together with whatever error values
            // NetworkManager currently holds.
            m_state[(int)protocol] = ProtocolState.Ok;

            // 끝났음. 처리 함수로 다시 돌아옴!!!
            ProtocolState ret = m_state[(int)protocol];
            m_state[(int)protocol] = ProtocolState.None;

            // 콜백
            if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
        }
    }
    public static void OnResSaveUserStage(bool response)
    {
        Debug.Log(string.Format("[Login] OnResSendUserDataModified response={0}", response));
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 서버 결과 처리
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                Debug.Log("[Protocol] OnResSaveUserStageModified Ok!!");
                // Ok is set before the reply's data is applied, so a success reply without a data
                // node still counts as saved.
                Inst.state[(int)Protocol.SaveStage] = ProtocolState.Ok;

                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    UserData.Inst.stage.SaveResultFromServer(dataNode);
                }

                // The response timestamp replaces UserData's timestamp, and UserData is saved
                // locally right after.
                UserData.Inst.timestamp = xmlResponse.GetInnerValue("response/ts").ToInt();
                UserData.Inst.Save();
                return;
            }
            else if (iResult == -6) // 타임스탬프 차이!!
            {
                // For codes -6 and -8, UserData.ReloadByServer runs before ResponseFail, and the
                // save still ends as Error.
                UserData.Inst.ReloadByServer();
                NetworkManager.Inst.ResponseFail(iResult);
            }
            else if (iResult == -8) // 버전 번호 틀림!!
            {
                UserData.Inst.ReloadByServer();
                NetworkManager.Inst.ResponseFail(iResult);
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResSaveUserStageModified Failed!!");
        Inst.state[(int)Protocol.SaveStage] = ProtocolState.Error;
    }

    // 유저 데이터만 올리기 - 스테이지에 출입시, 상점에서 캐쉬를 구매후, 광고에서 보상 받은후, 리워드 보상 받은후
    public IEnumerator SaveUserDataModified(Callback func)
    {
        // Same request pattern as the stage save, except that only isModifiedNormal decides
        // whether anything is sent.
        Protocol protocol = Protocol.SaveData;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] SaveUserDataModified Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, SaveUserDataModified");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] SaveUserDataModified");

        // 일반 데이터를 변경된 사항이 있으면 올린다.
        if (UserData.Inst.isModifiedNormal)
        {
            // 보낼 VO 셋팅!!
            Post message = new Post("save_userdata_all.php");
            // Five sections are appended to one message. OnResSaveUserData clears the modified
            // flags of exactly these five, so a failed save leaves their flags set.
            UserData.Inst.dynamic.SaveToServer(message);
            UserData.Inst.challenge.SaveToServer(message);
            UserData.Inst.inven.SaveToServer(message);
            UserData.Inst.bonusStage.SaveToServer(message);
            UserData.Inst.friendInvite.SaveToServer(message);

            // 보내고 기다림
            yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResSaveUserData));

            // 끝났음. 처리 함수로 다시 돌아옴!!!
            ProtocolState ret = m_state[(int)protocol];
            m_state[(int)protocol] = ProtocolState.None;

            // 콜백
            if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
        }
        else
        {
            // With nothing modified, the callback gets Ok without a network call, along with
            // NetworkManager's current error values.
            m_state[(int)protocol] = ProtocolState.Ok;

            // 끝났음. 처리 함수로 다시 돌아옴!!!
            ProtocolState ret = m_state[(int)protocol];
            m_state[(int)protocol] = ProtocolState.None;

            // 콜백
            if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
        }
    }
    public static void OnResSaveUserData(bool response)
    {
        Debug.Log(string.Format("[Login] OnResSendUserDataModified response={0}", response));
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 서버 결과 처리
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                Debug.Log("[Protocol] OnResSaveUserDataModified Ok!!");
                Inst.state[(int)Protocol.SaveData] = ProtocolState.Ok;

                // Flags are cleared only after the server has accepted the save.
                UserData.Inst.dynamic.SetModifiedFalse();
                UserData.Inst.challenge.SetModifiedFalse();
                UserData.Inst.inven.SetModifiedFalse();
                UserData.Inst.bonusStage.SetModifiedFalse();
                UserData.Inst.friendInvite.SetModifiedFalse();

                // The response timestamp replaces UserData's timestamp before the local save.
                UserData.Inst.timestamp = xmlResponse.GetInnerValue("response/ts").ToInt();
                UserData.Inst.Save();
                return;
            }
            else if (iResult == -6) // 타임스탬프 차이!!
            {
                UserData.Inst.ReloadByServer();
                NetworkManager.Inst.ResponseFail(iResult);
            }
            else if (iResult == -8) // 버전 번호 틀림!!
            {
                UserData.Inst.ReloadByServer();
                NetworkManager.Inst.ResponseFail(iResult);
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResSaveUserDataModified Failed!!");
        Inst.state[(int)Protocol.SaveData] = ProtocolState.Error;
    }

    /// <summary>
    /// ok is true only when all traffic settled before the timeout. error is Err_SaveWaitTimeOut
    /// otherwise.
    /// </summary>
    public delegate void CallbackWait(bool ok, ProtocolError error = ProtocolError.None, int errorCode = 0);

    /// <summary>
    /// Polls isWaiting once per frame for up to ten seconds of Time.time while the loading popup is
    /// shown. Trace: if the last request finishes 3 s in, the callback gets true. If anything is
    /// still Waiting after 10 s, it gets false with Err_SaveWaitTimeOut. Because slots start as
    /// Waiting, calling this before Reset always times out.
    /// </summary>
    public IEnumerator WaitProtocol(CallbackWait callback)
    {
        PopupManager.Inst.AddLoading();
        yield return null;

        // Timing starts after the first yield, so the frame spent showing the popup is not
        // counted.
        float time = Time.time;
        bool isOk = false;
        while (Time.time - time < 10.0f)
        {
            if (!ProtocolManager.Inst.isWaiting)
            {
                Debug.Log("[debug] WaitSaveToPurchase Server Waiting End!!");
                isOk = true;
                break;
            }
            yield return null;
        }
        PopupManager.Inst.CloseLoading();

        // Time.time stays fixed within a frame, so this test agrees with the loop. A break before
        // ten seconds reaches the else branch, and a timeout reaches this one.
        if (Time.time - time >= 10.0f)
        {
            if (callback != null) callback(isOk, ProtocolError.Err_SaveWaitTimeOut);
        }
        else
        {
            if (callback != null) callback(isOk);
        }
    }

    public IEnumerator VerifyReceipt_google(string productId, string packageName, string purchaseToken, Callback func)
    {
        // Shares the VerifyReceipt slot with VerifyReceipt_apple, so only one receipt of either
        // kind can be checked at a time. A second call receives Err_AlreadyRequest.
        Protocol protocol = Protocol.VerifyReceipt;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] VerifyReceipt_google Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, VerifyReceipt_google");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }

        // 보낼 VO 셋팅!!
        Post message = new Post("verify_receipt_google.php");
        // The product id, package name and purchase token are sent under short field names, and
        // server_reward is always 1.
        message.AddField("pId", productId);
        message.AddField("pPn", packageName);
        message.AddField("pPt", purchaseToken);
        message.AddField("server_reward", 1);
        PopupManager.Inst.AddLoading();

        // 보내고 기다림
        for (int tryCount = 2; tryCount > 0; tryCount--)
        {
            // Uses the same two-attempt retry as the user-data load: an Error pauses one second
            // and resends the same message.
            yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResVerifyReceipt_google));
            if (m_state[(int)protocol] == ProtocolState.Error)
                yield return new WaitForSeconds(1.0f);
            else break;
        }

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        PopupManager.Inst.CloseLoading();
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Success needs both a response code of 0 and a ret of 0. A code of 0 with a non-zero ret
    /// becomes Error without calling ResponseFail.
    /// </summary>
    public static void OnResVerifyReceipt_google(bool response)
    {
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();;

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                // ret is read only when the response code is 0.
                int result = xmlResponse.GetInnerValue("response/ret").ToInt();

                // 결제 검증 성공
                if (result == 0)
                {
                    Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Error;
    }
    public IEnumerator VerifyReceipt_apple(string productId, string productJson, Callback func)
    {
        // Uses the shared VerifyReceipt slot, the same guard, the same retry loop and the same
        // result rules as VerifyReceipt_google.
        Protocol protocol = Protocol.VerifyReceipt;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] VerifyReceipt_apple Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, VerifyReceipt_apple");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }

        // 보낼 VO 셋팅!!
        Post message = new Post("verify_receipt_apple.php");
        message.AddField("pId", productId);
        // The receipt JSON is sent as pJs in place of the package name and token.
        message.AddField("pJs", productJson);
        message.AddField("server_reward", 1);
        PopupManager.Inst.AddLoading();

        // 보내고 기다림
        for (int tryCount = 2; tryCount > 0; tryCount--)
        {
            yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResVerifyReceipt_apple));
            if (m_state[(int)protocol] == ProtocolState.Error)
                yield return new WaitForSeconds(1.0f);
            else break;
        }

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        PopupManager.Inst.CloseLoading();
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Same rules as OnResVerifyReceipt_google: both code and ret must be 0, and a non-zero ret
    /// gives Error without ResponseFail.
    /// </summary>
    public static void OnResVerifyReceipt_apple(bool response)
    {
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml(); ;

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                int result = xmlResponse.GetInnerValue("response/ret").ToInt();

                // 결제 검증 성공
                if (result == 0)
                {
                    Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Inst.state[(int)Protocol.VerifyReceipt] = ProtocolState.Error;
    }

    // 일괄 액션 로그 보내기
    public IEnumerator SaveActionLog(Callback func)
    {
        // A single attempt with no loading popup. The action log supplies the message body.
        Protocol protocol = Protocol.SaveActionLog;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] SaveActionLog Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, SaveActionLog");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }

        // 보낼 VO 셋팅!!
        Post message = new Post("save_actionlog.php");
        // The action log writes its own entries into the message.
        UserData.Inst.log.SaveToServer(message);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResSaveActionLog));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResSaveActionLog(bool response)
    {
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                // The data node is passed even when absent. Ok depends on SaveResultFromServer
                // returning true, after which the log and actionLogTime are saved.
                if (UserData.Inst.log.SaveResultFromServer(dataNode))
                {
                    UserData.Inst.log.Save();
                    UserData.Inst.userStuff.actionLogTime = Help.GetUnixTimeNow();
                    UserData.Inst.userStuff.Save();
                    Inst.state[(int)Protocol.SaveActionLog] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }
        Inst.state[(int)Protocol.SaveActionLog] = ProtocolState.Error;
    }

    // 상품 구매 로그 보내기
    public IEnumerator SavePurchaseLog(Callback func)
    {
        // Same shape as SaveActionLog, with the purchase log supplying the message body.
        Protocol protocol = Protocol.SavePurchaseLog;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] SavePurchaseLog Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, SavePurchaseLog");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }

        // 보낼 VO 셋팅!!
        Post message = new Post("save_purchaselog.php");
        // The purchase log writes its own entries into the message.
        UserData.Inst.purchaseLog.SaveToServer(message);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResSavePurchaseLog));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResSavePurchaseLog(bool response)
    {
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                // Ok depends on SaveResultFromServer returning true. Only the purchase log is
                // saved afterwards, and no time is recorded.
                if (UserData.Inst.purchaseLog.SaveResultFromServer(dataNode))
                {
                    UserData.Inst.purchaseLog.Save();
                    Inst.state[(int)Protocol.SavePurchaseLog] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }
        Inst.state[(int)Protocol.SavePurchaseLog] = ProtocolState.Error;
    }

    // 유저 친구 목록 업로드
    public IEnumerator SaveUserFriendModified(Callback func)
    {
        // Unlike the stage and data saves, this request always sends, with no modified check.
        Protocol protocol = Protocol.SaveFriend;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] SaveUserFriendModified Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, SaveUserFriendModified");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] SaveUserFriendModified");

        // 보낼 VO 셋팅!!
        Post message = new Post("save_userfriend.php");
        // The friend data writes its own fields into the message.
        UserData.Inst.friend.SaveToServer(message);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResSaveUserFriendList));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResSaveUserFriendList(bool response)
    {
        Debug.Log(string.Format("[Login] OnResSaveUserFriend response={0}", response));
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 서버 결과 처리
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                Debug.Log("[Protocol] OnResSaveUserFriend Ok!!");
                // Ok is set before the optional data node is applied, so a reply without data
                // still succeeds.
                Inst.state[(int)Protocol.SaveFriend] = ProtocolState.Ok;

                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    UserData.Inst.friend.SaveResultFromServer(dataNode);
                }
                return;
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResSaveUserDataModified Failed!!");
        Inst.state[(int)Protocol.SaveFriend] = ProtocolState.Error;
    }

    // 하트 요청
    public IEnumerator RequestHeart(List<int> friendId, Callback func)
    {
        // Sends heart requests for the given friend ids in one message, with a single attempt
        // behind the loading popup.
        Protocol protocol = Protocol.RequestHeart;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] RequestHeart Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, RequestHeart");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }

        // 보낼 VO 셋팅!!
        Post message = new Post("save_userfriend_heartrequest.php");
        // The ids are sent as f_count plus indexed f_nid fields. For example, [7, 9] becomes
        // f_count=2, f_nid[0]=7 and f_nid[1]=9, while an empty list sends only f_count=0.
        message.AddField("f_count", friendId.Count);
        for (int i = 0; i < friendId.Count; i++)
        {
            message.AddField(string.Format("f_nid[{0}]", i), friendId[i]);
        }
        PopupManager.Inst.AddLoading();

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResRequestHeart));
        PopupManager.Inst.CloseLoading();

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    public static void OnResRequestHeart(bool response)
    {
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                // heartRequestTime records the Unix time of the last successful request and is
                // saved with userStuff.
                UserData.Inst.userStuff.heartRequestTime = Help.GetUnixTimeNow();
                UserData.Inst.userStuff.Save();

                Inst.state[(int)Protocol.RequestHeart] = ProtocolState.Ok;
                return;
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }
        Inst.state[(int)Protocol.RequestHeart] = ProtocolState.Error;
    }

    // 친구의 하트 정보 가져오기
    public IEnumerator GetFriendHeart(Callback func)
    {
        Protocol protocol = Protocol.GetFriendHeart;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetFriendHeart Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetFriendHeart");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetFriendHeart");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_userfriend_heart.php");

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResGetFriendHeart));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Both lists are rebuilt from scratch from the reply. Hearts are then added equal to
    /// heartReceive's count after refilling. For example, two request nodes and three send nodes
    /// with distinct ids leave two ids in heartRequest and three in heartReceive, and add 3 hearts.
    /// </summary>
    public static void OnResGetFriendHeart(bool response)
    {
        Debug.Log(string.Format("[Login] OnResGetFriendHeart response={0}", response));
        if (response)
        {
            // 응답하는 Xml 받아오기
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 데이터 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    // 나를 친구로 추가해서 요청된 하트들
                    UserData.Inst.heartRequest.Clear();
                    // Each request node contributes its f_id attribute.
                    XmlNodeList requestNodeList = dataNode.SelectNodes("request");
                    foreach (XmlNode requestNode in requestNodeList)
                    {
                        int fId = requestNode.GetAttrValue("f_id").ToInt();
                        UserData.Inst.heartRequest.Add(fId);
                    }

                    // 나도 친구로 추가해서 보내진 하트들
                    UserData.Inst.heartReceive.Clear();
                    XmlNodeList sendNodeList = dataNode.SelectNodes("send");
                    foreach (XmlNode sendNode in sendNodeList)
                    {
                        int fId = sendNode.GetAttrValue("f_id").ToInt();
                        UserData.Inst.heartReceive.Add(fId);
                    }
                    // Hearts are added and UserData is saved only when at least one send entry
                    // arrived.
                    if (UserData.Inst.heartReceive.Count > 0)
                    {
                        UserData.Inst.AddHeart(UserData.Inst.heartReceive.Count, Const.LogHeart.GetFriendHeart);
                        UserData.Inst.Save();
                    }

                    Debug.Log("[Protocol] OnResGetFriendHeartOk!!");
                    Inst.state[(int)Protocol.GetFriendHeart] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResGetFriendHeart Failed!!");
        Inst.state[(int)Protocol.GetFriendHeart] = ProtocolState.Error;
    }

    // 친구의 하트 보내기
    public IEnumerator SendHeart(List<int> friendId, Callback func)
    {
        Protocol protocol = Protocol.SendHeart;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] SendHeart Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, SendHeart");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }

        // 보낼 VO 셋팅!!
        Post message = new Post("save_userfriend_heartsend.php");
        // Uses the same f_count and f_nid field layout as RequestHeart.
        message.AddField("f_count", friendId.Count);
        for (int i = 0; i < friendId.Count; i++)
        {
            message.AddField(string.Format("f_nid[{0}]", i), friendId[i]);
        }
        PopupManager.Inst.AddLoading();

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResSendHeart));
        PopupManager.Inst.CloseLoading();

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Success only sets Ok. Unlike RequestHeart, no time is recorded and nothing is saved.
    /// </summary>
    public static void OnResSendHeart(bool response)
    {
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                Inst.state[(int)Protocol.SendHeart] = ProtocolState.Ok;
                return;
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }
        Inst.state[(int)Protocol.SendHeart] = ProtocolState.Error;
    }

    // 유저의 구매 아이템 가져오기
    public IEnumerator GetUserPurchaseItem(string productID, int marketCode, Callback func)
    {
        // Sends the market code and product id and grants whatever items the server returns for
        // them.
        Protocol protocol = Protocol.GetPurchaseItem;
        if (m_state[(int)protocol] != ProtocolState.None)
        {
            Debug.LogError("[Protocol] GetPurchaseItem Already : " + m_state[(int)protocol]);
            if (func != null) func((int)ProtocolError.Err_AlreadyRequest, ProtocolError.Err_AlreadyRequest);
            yield break;
        }
        m_state[(int)protocol] = ProtocolState.Waiting;
        
        // 버전 체크가 완료되기를 기다린다.
        yield return StartCoroutine("WaitGetVersion");

        // 버전 체크에 실패한 경우
        if (!isGetVersion)
        {
            Debug.Log("[Protocol] No GetVersion, GetPurchaseItem");
            m_state[(int)protocol] = ProtocolState.None;
            if (func != null) func((int)ProtocolError.Err_NoGetVersion, ProtocolError.Err_NoGetVersion);
            yield break;
        }
        Debug.Log("[Protocol] GetPurchaseItem");

        // 보낼 VO 셋팅!!
        Post message = new Post("get_userpurchaseitem.php");
        message.AddField("market", marketCode);
        message.AddField("pId", productID);

        // 보내고 기다림
        yield return StartCoroutine(NetworkManager.Inst.Send(message, OnResGetUserPurchaseItem));

        // 끝났음. 처리 함수로 다시 돌아옴!!!
        ProtocolState ret = m_state[(int)protocol];
        m_state[(int)protocol] = ProtocolState.None;

        // 콜백
        if (func != null) func((int)ret, NetworkManager.Inst.error, NetworkManager.Inst.errorResponseCode);
    }
    /// <summary>
    /// Grants each item node like the reward handler, but with purchase-in-app log reasons and no
    /// notices, and records every item in the purchase log before granting it. A code-0 reply
    /// without a data node is an Error. A reply with no items is Ok and saves nothing.
    /// </summary>
    public static void OnResGetUserPurchaseItem(bool response)
    {
        Debug.Log(string.Format("[Login] OnResGetPurchaseItem response={0}", response));
        if (response)
        {
            XmlDocument xmlResponse = NetworkManager.Inst.GetResponseXml();

            // 유저 정보 셋팅!!
            int iResult = (int)xmlResponse.GetInnerValue("response/code").ToInt();
            if (iResult == 0)
            {
                XmlNode dataNode = xmlResponse.SelectSingleNode("response/data");
                if (dataNode != null)
                {
                    // One timestamp, taken before the loop, is shared by every item log entry from
                    // this reply.
                    int unixTimeNow = Help.GetUnixTimeNow();

                    // When the reply has no product node, an empty name and market -1 go into each
                    // log entry.
                    string productItemName = string.Empty;
                    int productItemMarket = -1;
                    XmlNode productNode = dataNode.SelectSingleNode("product");
                    if (productNode != null)
                    {
                        productItemName = productNode.GetAttrValue("id");
                        productItemMarket = productNode.GetAttrValue("market").ToInt();
                    }

                    // 아이템 획득 처리
                    int PurchaseItemIndex = 0;
                    XmlNodeList itemNodeList = dataNode.SelectNodes("item");
                    foreach (XmlNode itemNode in itemNodeList)
                    {
                        int category = itemNode.GetAttrValue("category").ToInt();
                        int id = itemNode.GetAttrValue("id").ToInt();
                        int count = itemNode.GetAttrValue("count").ToInt();

                        // Each item is logged before the switch, so packages and unknown
                        // categories are recorded too. The index counts items in reply order:
                        // three items are logged with indices 0, 1 and 2.
                        UserData.Inst.purchaseLog.AddPurchaseItemLog(unixTimeNow, productItemName, productItemMarket, PurchaseItemIndex, category, id, count);
                        PurchaseItemIndex++;

                        switch ((Const.ItemCategory)category)
                        {
                            case Const.ItemCategory.Cash: // 캐쉬
                                UserData.Inst.AddCash(count, Const.LogCash.GetPurchaseInApp);
                                break;
                            case Const.ItemCategory.Coin: // 코인
                                UserData.Inst.AddCoin(count, Const.LogCoin.GetPurchaseInApp);
                                break;
                            case Const.ItemCategory.Heart: // 하트
                                UserData.Inst.AddHeart(count, Const.LogHeart.GetPurchaseInApp);
                                break;
                            case Const.ItemCategory.Character: // 캐릭터
                                // As in the reward handler, an owned character is not added again
                                // and no achievements are rechecked.
                                Const.InvenCharStatus invenResult = UserData.Inst.inven.GetInvenCharStatus(id);
                                if (invenResult == Const.InvenCharStatus.None)
                                {
                                    UserData.Inst.inven.AddChar(id);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharAdd);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharAll);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.CharSpoonzAll);
                                    UserData.Inst.userStuff.newPageChar = true;
                                }
                                break;
                            case Const.ItemCategory.Skill: // 스킬
                                // The table entry supplies the skill type and level. The skill
                                // page is reloaded at once, so LobbyStage.Inst and its skill page
                                // must exist here too.
                                CSVSkillInfo skillInfo = null;
                                if (CSVManager.Inst.skillInfo.TryGetValue(id, out skillInfo))
                                {
                                    UserData.Inst.inven.AddSkill(skillInfo.skillType, skillInfo.level);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.SkillAll);
                                    UserData.Inst.achievement.CheckAndUpdate(Const.AchievementType.SkillAllMaxLevel);
                                    
                                    UserData.Inst.userStuff.newPageSkill = true;
                                    PageSkill page = (PageSkill)LobbyStage.Inst.pageList.pageList[(int)LobbyStage.Page.Skill];
                                    page.Reload();
                                }
                                else
                                {
                                    Debug.LogError("[IABManager] OnSuccessPurchaseInAPP Invalid ItemIdx in Skill Category : " + id);
                                }
                                break;
                            case Const.ItemCategory.Package: // 패키지
                                Debug.LogError(string.Format("[ProtocolManager] Invalid reward ItemCategory.Package!!, itemCategory={0}, itemId={1}, itemCount={2}", category, id, count));
                                break;
                            default:
                                Debug.LogError(string.Format("[ProtocolManager] Invalid reward itemCategory, itemCategory={0}, itemId={1}, itemCount={2}", category, id, count));
                                break;
                        }
                    }
                    // 상품 지급 로그를 저장한다.
                    if (itemNodeList.Count > 0)
                    {
                        // When items arrived, the purchase log is saved locally and passed to
                        // SaveServerPurchaseLog. Then UserData is saved locally and
                        // SaveToServer(true) is called.
                        UserData.Inst.purchaseLog.Save();
                        UserData.Inst.SaveServerPurchaseLog();

                        UserData.Inst.Save();
                        UserData.Inst.SaveToServer(true);
                    }

                    Debug.Log("[Protocol] OnResGetPurchaseItem Ok!!");
                    Inst.state[(int)Protocol.GetPurchaseItem] = ProtocolState.Ok;
                    return;
                }
            }
            else
            {
                NetworkManager.Inst.ResponseFail(iResult);
            }
        }

        Debug.Log("[Protocol] OnResGetPurchaseItem Failed!!");
        Inst.state[(int)Protocol.GetPurchaseItem] = ProtocolState.Error;
    }
}
