using UnityEngine;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// UserData : the player's data, found by name like the other managers
//------------------------------------------------------------------------------
public class UserData : MonoBehaviour
{
    public delegate void ProfileCallback(string facebookId, WWW www);

    private static UserData m_inst = null;

    private UserAccount m_account = new UserAccount();
    private UserInven m_inven = new UserInven();
    private UserAchievement m_achievement = new UserAchievement();
    private UserChallenge m_challenge = new UserChallenge();
    private UserBonusStage m_bonusStage = new UserBonusStage();
    private UserFriend m_friend = new UserFriend();
    private UserFriendInvite m_friendInvite = new UserFriendInvite();
    private UserLog m_log = new UserLog();
    private UserPurchaseLog m_purchaseLog = new UserPurchaseLog();
    private UserDynamic m_dynamic = new UserDynamic();
    private UserStage m_stage = new UserStage();
    private UserStuff m_userStuff = new UserStuff();
    private List<int> m_heartRequest = new List<int>();
    private List<int> m_heartReceive = new List<int>();

    public static UserData Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("UserData");
                m_inst = go.GetComponent<UserData>();
            }
            return m_inst;
        }
    }

    public UserAccount account { get { return m_account; } }
    public UserInven inven { get { return m_inven; } }
    public UserAchievement achievement { get { return m_achievement; } }
    public UserChallenge challenge { get { return m_challenge; } }
    public UserBonusStage bonusStage { get { return m_bonusStage; } }
    public UserFriend friend { get { return m_friend; } }
    public UserFriendInvite friendInvite { get { return m_friendInvite; } }
    public UserLog log { get { return m_log; } }
    public UserPurchaseLog purchaseLog { get { return m_purchaseLog; } }
    public UserDynamic dynamic { get { return m_dynamic; } }
    public UserStage stage { get { return m_stage; } }
    public UserStuff userStuff { get { return m_userStuff; } }
    public List<int> heartRequest { get { return m_heartRequest; } }
    public List<int> heartReceive { get { return m_heartReceive; } }

    public string guestUniqueID { get { throw new System.NotImplementedException(); } }
    public string facebookUniqueID { get { throw new System.NotImplementedException(); } }
    public bool isFacebookId { get { throw new System.NotImplementedException(); } }
    public int charId { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int coin { get { throw new System.NotImplementedException(); } }
    public int cash { get { throw new System.NotImplementedException(); } }
    public int clearStageNum { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int lastStageNum { get { throw new System.NotImplementedException(); } }
    public int timestamp { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool isModifiedNormal { get { throw new System.NotImplementedException(); } }

    public void AddCoin(int count, Const.LogCoin reason) { throw new System.NotImplementedException(); }
    public void AddCash(int count, Const.LogCash reason) { throw new System.NotImplementedException(); }
    public void AddHeart(int count, Const.LogHeart reason) { throw new System.NotImplementedException(); }
    public void UseCash(int count, Const.LogCash reason) { throw new System.NotImplementedException(); }
    public int GetHeartCount() { throw new System.NotImplementedException(); }
    public int GetHeartChargeLeftTime() { throw new System.NotImplementedException(); }
    public int GetChargeLeftTime(UserDynamic.ChargeTimeType type) { throw new System.NotImplementedException(); }
    public void SetChargeTime(UserDynamic.ChargeTimeType type) { throw new System.NotImplementedException(); }

    public CSVSkillInfo GetSkillSlot(int index) { throw new System.NotImplementedException(); }
    public void SetSkillSlot(int index, CSVSkillInfo csv) { throw new System.NotImplementedException(); }
    public void ResetSkillSlot(int index) { throw new System.NotImplementedException(); }
    public Const.SkillSlotStatus GetSkillSlotStatus(int index, int unlockLevel, out CSVSkillInfo csv) { throw new System.NotImplementedException(); }
    public Const.InvenSkillStatus GetInvenSkillStatus(Const.SkillType type, out CSVSkillInfo csv) { throw new System.NotImplementedException(); }
    public void PurchaseSkill(CSVSkillInfo csv) { throw new System.NotImplementedException(); }
    public void PurchaseInApp(CSVInAppPurchaseInfo csv) { throw new System.NotImplementedException(); }

    public StageData GetStageData(int stageNum) { throw new System.NotImplementedException(); }
    public Const.StageInfoStatus GetStageStatus(int stageNum) { throw new System.NotImplementedException(); }
    public void UpdateGamePoint(int stageNum, int gamePoint) { throw new System.NotImplementedException(); }
    public Const.BonusStageStatus GetBonusStageStatus(int chapterNum, int index) { throw new System.NotImplementedException(); }

    public bool IsEnableTutorialSkillEquip() { throw new System.NotImplementedException(); }
    public bool IsShowTutorialSkillLevelUp() { throw new System.NotImplementedException(); }
    public bool IsEnableRatingPopup() { throw new System.NotImplementedException(); }
    public void ShowRatingPopup() { throw new System.NotImplementedException(); }
    public void TestChangeClearStageNum(int num) { throw new System.NotImplementedException(); }

    public void Reset() { throw new System.NotImplementedException(); }
    public void Save() { throw new System.NotImplementedException(); }
    public void Load() { throw new System.NotImplementedException(); }
    public void ReloadByServer() { throw new System.NotImplementedException(); }
    public void SaveToServer(bool force = false) { throw new System.NotImplementedException(); }
    public void SaveServerPurchaseLog() { throw new System.NotImplementedException(); }
    public void ConnectLog(bool hasFocus) { throw new System.NotImplementedException(); }
    public IEnumerator LoadProfile(string url, string facebookId, ProfileCallback callback) { throw new System.NotImplementedException(); }
    public void TrackPurchase(string itemType, string currency, float price, int count, int marketCode) { throw new System.NotImplementedException(); }

    public void PlatformSignin() { throw new System.NotImplementedException(); }
    public void PlatformAchievement(CSVAchievementInfo csv) { throw new System.NotImplementedException(); }
    public void PlatformAchievementShow() { throw new System.NotImplementedException(); }
    public void PlatformLeaderBoardShow() { throw new System.NotImplementedException(); }
    public void LoginFacebook() { throw new System.NotImplementedException(); }
}
