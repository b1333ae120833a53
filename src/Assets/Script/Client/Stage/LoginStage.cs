using UnityEngine;

//------------------------------------------------------------------------------
// LoginStage : the sign-in, created by StageManager from its prefab
//------------------------------------------------------------------------------
public class LoginStage : MonoBehaviour
{
    private UserDynamic m_serverdynamic = new UserDynamic();
    private UserChallenge m_serverchallenge = new UserChallenge();
    private UserBonusStage m_serverbonusStage = new UserBonusStage();
    private UserInven m_serverinven = new UserInven();
    private UserFriendInvite m_serverFriendInvite = new UserFriendInvite();
    private UserStage m_serverStage = new UserStage();
    private int m_serverTimeStamp;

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
}
