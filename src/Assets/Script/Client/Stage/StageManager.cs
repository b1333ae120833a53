/*
 * Owns the login, lobby and game stage objects, instantiating each from a prefab under this
 * object, and switches between them behind a fade. Awake builds only the login stage, inactive,
 * and Start then requests the login stage, so the first visible switch goes through the normal
 * fade path. ChangeStage runs a coroutine that fades out, closes popups, records the previous and
 * current stage, activates one stage object and hides the rest, runs per-transition side effects,
 * then fades back in. The switch only toggles stage objects that already exist, so the lobby and
 * game stages must first be built through CreateLobbyStage or CreateGameStage.
 */
using UnityEngine;
using System.Collections;
//------------------------------------------------------------------------------
public class StageManager : MonoBehaviour
{
    public enum StageType
    {
        Login,
        Lobby,
        Game,
    }
    
    /// <summary>
    /// Cached instance, filled on the first Inst access by looking up the scene object named
    /// "StageManager".
    /// </summary>
    private static StageManager m_inst = null;
    public GameObject m_prefabLoginStage;
    public GameObject m_prefabLobbyStage;
    public GameObject m_prefabGameStage;

    private LoginStage m_loginStage;
    private LobbyStage m_lobbyStage;
    private GameStage m_gameStage;
    
    /// <summary>
    /// m_currStage starts as Login, the enum's first value, before any switch has run.
    /// </summary>
    private StageType m_preStage;
    private StageType m_currStage;
    
    public static StageManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("StageManager");
                m_inst = go.GetComponent<StageManager>();
            }

            return m_inst;
        }
    }

    public LoginStage loginStage
    {
        get { return m_loginStage; }
    }

    public LobbyStage lobbyStage
    {
        get { return m_lobbyStage; }
    }

    public GameStage gameStage
    {
        get { return m_gameStage; }
    }

    public StageType  prevStage
    {
        get { return m_preStage; }
    }

    public StageType  currStage
    {
        get { return m_currStage; }
    }
    
    private void Awake()
    {
        CreateLoginStage(false);    // 최소 Login Stage로 게임 시작
    }

    private void Start()
    {
        // 강제 첫 페이지 설정
        ChangeStage(StageType.Login);
    }

    /// <summary>
    /// Instantiates a new copy on every call, unlike the lobby and game creators, which reuse an
    /// existing one; the reference then points at the newest copy.
    /// </summary>
    public void CreateLoginStage(bool active)
    {
        // The prefab is switched on first so the copy is created active; the copy is then set to
        // the requested state.
        m_prefabLoginStage.SetActive(true);
        GameObject retVal = NGUITools.AddChild(gameObject, m_prefabLoginStage);
        retVal.name = "LoginStage";
        retVal.SetActive(active);
        m_loginStage = retVal.GetComponent<LoginStage>();
    }

    public void CreateLobbyStage(bool active)
    {
        // Created once; later calls only change whether the existing stage object is active.
        if (m_lobbyStage == null)
        {
            m_prefabLobbyStage.SetActive(true);
            GameObject retVal = NGUITools.AddChild(gameObject, m_prefabLobbyStage);
            retVal.name = "LobbyStage";
            m_lobbyStage = retVal.GetComponent<LobbyStage>();
        }
        m_lobbyStage.gameObject.SetActive(active);
    }

    public void CreateGameStage(bool active)
    {
        if (m_gameStage == null)
        {
            m_prefabGameStage.SetActive(true);
            GameObject retVal = NGUITools.AddChild(gameObject, m_prefabGameStage);
            retVal.name = "GameStage";
            m_gameStage = retVal.GetComponent<GameStage>();
        }
        m_gameStage.gameObject.SetActive(active);
    }

    /// <summary>
    /// Starts the coroutine by name, so it can be stopped with StopCoroutine("ChangeStageSmooth");
    /// a call made while an earlier switch is still running starts a second, independent run.
    /// </summary>
    public void ChangeStage(StageType stage)
    {
        this.StartCoroutine("ChangeStageSmooth", stage);
    }
    IEnumerator ChangeStageSmooth(StageType stage)
    {
        // Evaluated before m_currStage is overwritten below, so it compares against the stage
        // being left; the same flag later picks the matching fade-in.
        bool loginToLobby = (stage == StageType.Lobby && m_currStage == StageType.Login);
        if (loginToLobby)
        {
            // LoginLobbyScene의 3초 타이밍 맞추기
            FadeInOutManager.Inst.SetLobbyOut();
            // Login to lobby uses the lobby-specific fade-out and a 0.7 s wait; every other switch
            // uses the generic fade-out and a 0.5 s wait.
            yield return new WaitForSeconds(0.7f);
        }
        else
        {
            FadeInOutManager.Inst.SetFadeOut();
            yield return new WaitForSeconds(0.5f);
        }

        // 팝업 제거해야 터치가 먹힘(버그)
        PopupManager.Inst.ClosePopupAll();

        // 스테이지 전환
        m_preStage = m_currStage;
        // m_preStage now holds the stage being left, which the Lobby case reads to decide which
        // side effects to run.
        m_currStage = stage;
        switch (stage)
        {
            case StageType.Login:
            {
                if (m_loginStage != null)
                {
                    m_loginStage.gameObject.SetActive(true);
                }
                if (m_lobbyStage != null)
                {
                    m_lobbyStage.gameObject.SetActive(false);
                }
                if (m_gameStage != null)
                {
                    m_gameStage.gameObject.SetActive(false);
                }
                // Sound X
            }
            break;
            
            case StageType.Lobby:
            {
                // Runs only on arrival from login: platform sign-in, the store product list
                // request and the activation event log; returning from a game skips all three.
                if (m_preStage == StageType.Login)
                {
                    UserData.Inst.PlatformSignin();
                    
                    // GOOGLE | amazon 체크용
                    Prime31.IABManager.Inst.requestProductList_GOOGLE();
                    
                    // 페이스북 로그
                    FacebookManager.Inst.AddEventLog("ActivatedApp");
                }

                if (m_loginStage != null)
                {
                    m_loginStage.gameObject.SetActive(false);
                }
                if (m_lobbyStage != null)
                {
                    m_lobbyStage.gameObject.SetActive(true);
                }
                if (m_gameStage != null)
                {
                    m_gameStage.gameObject.SetActive(false);
                }
                // Coming back from a game restores the lobby music and the time scale; entering
                // from login leaves music untouched here.
                if (m_preStage == StageType.Game)
                {
                    SoundManager.Inst.PlayBgm(Const.SoundType.BgmLobbyMain);
                    Const.Inst.UpdateTimeScale();
                }
            }
            break;

            case StageType.Game:
            {
                if (m_loginStage != null)
                {
                    m_loginStage.gameObject.SetActive(false);
                }
                if (m_lobbyStage != null)
                {
                    m_lobbyStage.gameObject.SetActive(false);
                }
                if (m_gameStage != null)
                {
                    m_gameStage.gameObject.SetActive(true);
                }
                SoundManager.Inst.PlayBgm(Const.SoundType.BgmGameMain);
            }
            break;

            // Unreachable with the three defined values; only an out-of-range number cast to
            // StageType lands here.
            default:
                Debug.LogError("[StageManager] Invalid StageType : " + stage);
                break;
        }
        // Forces a full collection while the screen is still faded out, after the old stage
        // objects have been deactivated.
        System.GC.Collect();

        // For login to lobby, the fade-in waits until LobbyStage reports loading complete, polling
        // once per frame, plus two more frames; other switches wait a fixed 0.5 s and then fade
        // in.
        if (loginToLobby)
        {
            // 로비 로딩후 연출 이미 시작되었음
            while (!LobbyStage.Inst.IsLoadingComplete())
            {
                yield return null;
            }
            // UI 화면 입력 사라짐 처리를 두 프레임 늦게함
            yield return null;
            yield return null;
            
            FadeInOutManager.Inst.SetLobbyIn();
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            FadeInOutManager.Inst.SetFadeIn();
        }
    }
}
