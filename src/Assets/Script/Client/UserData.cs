using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// UserData : the player's data, found by name like the other managers
//------------------------------------------------------------------------------
public class UserData : MonoBehaviour
{
    public delegate void ProfileCallback(string facebookId, WWW www);

    // the action-log type of a focus change (the currencies' types are Const.LogCoin, LogCash and LogHeart)
    private const int LogConnect = 1;
    // the rating popup's text
    private const int TextKeyRating = 196;
    private const Const.SkillType TutorialSkillType = Const.SkillType.MultiShot;

    // the system value of each charge time, by UserDynamic.ChargeTimeType
    private static readonly CSVSystemValue.Key[] ChargeTimeKey =
    {
        CSVSystemValue.Key.TimeHeartCharge,
        CSVSystemValue.Key.TimeCoinAdCharge,
        CSVSystemValue.Key.TimeCharGachaFreeCharge,
        CSVSystemValue.Key.TimeGameContinueSaleAdCharge,
    };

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
    private int m_timestamp = 0;
    private bool m_isLoaded = false;
    // the server refused a save: the scene starts again once its notice is answered
    private bool m_isReloadByServer = false;
    // a focus change before the local data is loaded (the start's), logged once it is
    private int m_focusBeforeLoad = -1;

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

    public string guestUniqueID { get { return m_account.guestUniqueID; } }
    public string facebookUniqueID { get { return m_account.facebookUniqueID; } }
    public bool isFacebookId { get { return m_account.isFacebookId; } }
    public int charId { get { return m_dynamic.charId; } set { m_dynamic.charId = value; } }
    public int coin { get { return m_dynamic.coin; } }
    public int cash { get { return m_dynamic.cash; } }
    public int clearStageNum { get { return m_dynamic.clearStageNum; } set { m_dynamic.clearStageNum = value; } }
    // the stage to play: the one after the last cleared, up to the last stage
    public int lastStageNum { get { return Mathf.Min(clearStageNum + 1, CSVManager.Inst.stageNumMax); } }
    // the server's time of the data (the newer copy wins at the sign-in)
    public int timestamp { get { return m_timestamp; } set { m_timestamp = value; } }
    // the parts that save_userdata_all.php saves
    public bool isModifiedNormal
    {
        get { return m_dynamic.isModified || m_challenge.isModified || m_inven.isModified || m_bonusStage.isModified || m_friendInvite.isModified; }
    }

    // ============================================================================================================
    // Currencies and charge times: a negative count spends, the reason is the action log's type
    // ============================================================================================================

    public void AddCoin(int count, Const.LogCoin reason)
    {
        m_dynamic.coin += count;
        m_log.AddActionLog(Help.GetUnixTimeNow(), (int)reason, count, m_dynamic.coin);
        if (count > 0)
        {
            m_achievement.CheckAndUpdate(Const.AchievementType.Coin);
        }
    }

    public void AddCash(int count, Const.LogCash reason)
    {
        m_dynamic.cash += count;
        m_log.AddActionLog(Help.GetUnixTimeNow(), (int)reason, count, m_dynamic.cash);
    }

    public void UseCoin(int count, Const.LogCoin reason)
    {
        AddCoin(-count, reason);
    }

    public void UseCash(int count, Const.LogCash reason)
    {
        AddCash(-count, reason);
    }

    // more than HeartMax are extra hearts; below it the charge runs from the first heart spent
    public void AddHeart(int count, Const.LogHeart reason)
    {
        ChargeHeart();
        if (m_dynamic.heart >= UserDynamic.HeartMax && m_dynamic.heart + count < UserDynamic.HeartMax)
        {
            SetChargeTime(UserDynamic.ChargeTimeType.Heart);
        }
        m_dynamic.heart += count;
        m_log.AddActionLog(Help.GetUnixTimeNow(), (int)reason, count, m_dynamic.heart);
    }

    public int GetHeartCount()
    {
        ChargeHeart();
        return m_dynamic.heart;
    }

    public int GetHeartChargeLeftTime()
    {
        ChargeHeart();
        return m_dynamic.heart >= UserDynamic.HeartMax ? 0 : GetChargeLeftTime(UserDynamic.ChargeTimeType.Heart);
    }

    // one heart comes back per interval while there are fewer than HeartMax
    private void ChargeHeart()
    {
        if (m_dynamic.heart >= UserDynamic.HeartMax)
        {
            return;
        }
        int interval = GetChargeInterval(UserDynamic.ChargeTimeType.Heart);
        int startTime = m_dynamic.GetChargeTime(UserDynamic.ChargeTimeType.Heart);
        int count = Mathf.Min((Help.GetUnixTimeNow() - startTime) / interval, UserDynamic.HeartMax - m_dynamic.heart);
        if (count > 0)
        {
            m_dynamic.heart += count;
            m_dynamic.SetChargetStartTime(UserDynamic.ChargeTimeType.Heart, startTime + count * interval);
        }
    }

    private int GetChargeInterval(UserDynamic.ChargeTimeType type)
    {
        return Mathf.Max(1, (int)Const.Inst.GetSystemValue(ChargeTimeKey[(int)type]));
    }

    // the seconds until the charge of the type is done (0: ready)
    public int GetChargeLeftTime(UserDynamic.ChargeTimeType type)
    {
        return Mathf.Max(0, m_dynamic.GetChargeTime(type) + GetChargeInterval(type) - Help.GetUnixTimeNow());
    }

    // the charge of the type starts now
    public void SetChargeTime(UserDynamic.ChargeTimeType type)
    {
        m_dynamic.SetChargetStartTime(type, Help.GetUnixTimeNow());
    }

    // ============================================================================================================
    // Skills
    // ============================================================================================================

    // the skill equipped in the slot, or null
    public CSVSkillInfo GetSkillSlot(int index)
    {
        CSVSkillInfo csv;
        CSVManager.Inst.skillInfo.TryGetValue(m_dynamic.GetSkillSlot(index), out csv);
        return csv;
    }

    public void SetSkillSlot(int index, CSVSkillInfo csv)
    {
        m_dynamic.SetSkillSlot(index, csv.key);
    }

    public void ResetSkillSlot(int index)
    {
        m_dynamic.SetSkillSlot(index, 0);
    }

    // locked until the stage unlockLevel is cleared, then open or equipped
    public Const.SkillSlotStatus GetSkillSlotStatus(int index, int unlockLevel, out CSVSkillInfo csv)
    {
        csv = GetSkillSlot(index);
        if (clearStageNum < unlockLevel)
        {
            return Const.SkillSlotStatus.Locked;
        }
        return csv == null ? Const.SkillSlotStatus.Open : Const.SkillSlotStatus.Equipped;
    }

    // csv: the level the player has, or the first level of a skill not purchased
    public Const.InvenSkillStatus GetInvenSkillStatus(Const.SkillType type, out CSVSkillInfo csv)
    {
        SkillData skillData = m_inven.GetSkillData((int)type);
        if (skillData == null)
        {
            csv = CSVManager.Inst.GetSkillInfo((int)type, 1);
            if (csv == null)
            {
                return Const.InvenSkillStatus.Empty;
            }
            return clearStageNum < csv.openStageNum ? Const.InvenSkillStatus.Locked : Const.InvenSkillStatus.NoPurchased;
        }

        csv = skillData.csv;
        bool equipped = false;
        for (int i = 0; i < 3; ++i)
        {
            CSVSkillInfo slot = GetSkillSlot(i);
            equipped |= slot != null && slot.skillType == (int)type;
        }
        if (csv.level < csv.levelMax)
        {
            return equipped ? Const.InvenSkillStatus.LevelUpAndEquip : Const.InvenSkillStatus.LevelUpAndUnequip;
        }
        return equipped ? Const.InvenSkillStatus.LevelMaxAndEquip : Const.InvenSkillStatus.LevelMaxAndUnequip;
    }

    // csv: the level bought (the first, or the next of the skill the player has); the caller has checked the coins
    public void PurchaseSkill(CSVSkillInfo csv)
    {
        UseCoin(csv.price, Const.LogCoin.UseSkillPurchase);
        m_inven.AddSkill(csv.skillType, csv.level);
        m_achievement.CheckAndUpdate(Const.AchievementType.SkillAll);
        m_achievement.CheckAndUpdate(Const.AchievementType.SkillAllMaxLevel);
    }

    // billing answers through IABManager, which closes the loading
    public void PurchaseInApp(CSVInAppPurchaseInfo csv)
    {
        PopupManager.Inst.AddLoading();
        Prime31.IABManager.Inst.Purchase(csv.googleKey);
    }

    // ============================================================================================================
    // Stages
    // ============================================================================================================

    public StageData GetStageData(int stageNum)
    {
        return m_stage.GetStageData(stageNum);
    }

    public Const.StageInfoStatus GetStageStatus(int stageNum)
    {
        if (stageNum <= clearStageNum)
        {
            return Const.StageInfoStatus.Cleared;
        }
        return stageNum == clearStageNum + 1 ? Const.StageInfoStatus.Open : Const.StageInfoStatus.Locked;
    }

    // A cleared stage: the best point and stars are kept, each star's coins are given when it is first reached,
    // and the stage counts as cleared.
    // star[j].gamePointPercent is a percent of the stage's maximum point: a broken box scores the
    // CSVGamePointMultiTable.multiplePercent of its turn (100 at the base), so the maximum is every block of the
    // stage (blockCount, of its fixed board when it has one) broken at the table's highest multiplier.
    public void UpdateGamePoint(int stageNum, int gamePoint)
    {
        CSVStageTable csv;
        if (!CSVManager.Inst.stageTable.TryGetValue(stageNum, out csv))
        {
            Debug.LogError("[UserData] UpdateGamePoint Invalid stageNum : " + stageNum);
            return;
        }

        int multiplePercent = 100;
        foreach (CSVGamePointMultiTable multi in CSVManager.Inst.gamePointMultiTable)
        {
            multiplePercent = Mathf.Max(multiplePercent, multi.multiplePercent);
        }
        CSVStageFixedTable fixedTable;
        int blockCount = csv.fixedTable == 1 && CSVManager.Inst.stageFixedTable.TryGetValue(stageNum, out fixedTable) ? fixedTable.blockCount : csv.blockCount;
        int maxPoint = blockCount * multiplePercent;

        StageData data = m_stage.GetStageData(stageNum);
        int bestPoint = data == null ? 0 : data.gamePoint;
        int starCount = data == null ? 0 : data.starCount;
        for (int j = starCount; j < (int)CSVStageTable.Star.Count; ++j)
        {
            if ((long)gamePoint * 100 < (long)maxPoint * csv.star[j].gamePointPercent)
            {
                break;
            }
            AddCoin(csv.star[j].coin, Const.LogCoin.GetStageStar);
            starCount = j + 1;
        }
        m_stage.SetStageData(stageNum, Mathf.Max(bestPoint, gamePoint), starCount);

        if (clearStageNum < stageNum)
        {
            clearStageNum = stageNum;
        }
    }

    // chapterNum * 10 + index: locked until the chapter's (index + 1) * 10 stages are cleared, then enabled, then rewarded
    public Const.BonusStageStatus GetBonusStageStatus(int chapterNum, int index)
    {
        int requireClearStageNum = (chapterNum - 1) * 20 + (index + 1) * 10;
        if (clearStageNum < requireClearStageNum)
        {
            return Const.BonusStageStatus.Locked;
        }
        return m_bonusStage.IsAlreadyBonusStageReward(chapterNum, index) ? Const.BonusStageStatus.Rewarded : Const.BonusStageStatus.Enable;
    }

    // ============================================================================================================
    // Tutorials and the rating popup
    // ============================================================================================================

    // buy and equip the first skill: once the skill and the first slot are open, until done
    public bool IsEnableTutorialSkillEquip()
    {
        CSVSkillInfo csv;
        Const.InvenSkillStatus status = GetInvenSkillStatus(TutorialSkillType, out csv);
        Const.SkillSlotStatus slot = GetSkillSlotStatus(0, (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.ActiveSkillSlotUnlock_T01), out csv);
        return !m_userStuff.showTutorialSkillEquip && slot != Const.SkillSlotStatus.Locked
            && (status == Const.InvenSkillStatus.NoPurchased || status == Const.InvenSkillStatus.LevelUpAndUnequip || status == Const.InvenSkillStatus.LevelMaxAndUnequip);
    }

    // level up the skill: after the equip tutorial, until done, when the player has the coins for the next level
    public bool IsShowTutorialSkillLevelUp()
    {
        CSVSkillInfo csv;
        Const.InvenSkillStatus status = GetInvenSkillStatus(TutorialSkillType, out csv);
        if (!m_userStuff.showTutorialSkillEquip || m_userStuff.showTutorialSkillLevelUp
            || (status != Const.InvenSkillStatus.LevelUpAndEquip && status != Const.InvenSkillStatus.LevelUpAndUnequip))
        {
            return false;
        }
        CSVSkillInfo next = CSVManager.Inst.GetSkillInfo(csv.skillType, csv.level + 1);
        return next != null && next.price <= coin;
    }

    // asked once
    public bool IsEnableRatingPopup()
    {
        return !m_userStuff.showRatingPopup;
    }

    public void ShowRatingPopup()
    {
        m_userStuff.showRatingPopup = true;
        m_userStuff.Save();
        PopupManager.Inst.AddNoticeSimple(Notice.Type.YesNo, TextKeyRating, OnCallbackRating);
    }

    private static void OnCallbackRating(int ret)
    {
        if (ret == (int)Notice.ReturnNotice.Yes)
        {
            Application.OpenURL(NetworkManager.Inst.MarketURL);
        }
    }

    // [TEST] the test panel sets the cleared stage number
    public void TestChangeClearStageNum(int num)
    {
        clearStageNum = num;
        m_bonusStage.TestChangeClearStageNum(num);
        Save();
    }

    // ============================================================================================================
    // Local save
    // ============================================================================================================

    // a new player, saved
    public void Reset()
    {
        m_account.Reset();
        m_dynamic.Reset();
        m_stage.Reset();
        m_inven.Reset();
        m_challenge.Reset();
        m_bonusStage.Reset();
        m_friend.Reset();
        m_friendInvite.Reset();
        m_achievement.Reset();
        m_log.Reset();
        m_purchaseLog.Reset();
        m_userStuff.Reset();
        m_heartRequest.Clear();
        m_heartReceive.Clear();
        m_timestamp = 0;
        Save();
    }

    public void Save()
    {
        m_account.Save();
        m_dynamic.Save();
        m_stage.Save();
        m_inven.Save();
        m_challenge.Save();
        m_bonusStage.Save();
        m_friend.Save();
        m_friendInvite.Save();
        m_achievement.Save();
        m_log.Save();
        m_purchaseLog.Save();
        m_userStuff.Save();
        SecurityPlayerPrefs.SetInt("Timestamp", m_timestamp);
    }

    // the inventory reads the dynamic's charId; the challenge ranks the friends loaded before it
    public void Load()
    {
        m_account.Load();
        m_dynamic.Load();
        m_stage.Load();
        m_inven.Load();
        m_bonusStage.Load();
        m_friend.Load();
        m_challenge.Load();
        m_friendInvite.Load();
        m_achievement.Load();
        m_log.Load();
        m_purchaseLog.Load();
        m_userStuff.Load();
        m_timestamp = SecurityPlayerPrefs.GetInt("Timestamp", 0);
        m_isLoaded = true;
        if (m_focusBeforeLoad >= 0)
        {
            m_log.AddActionLog(Help.GetUnixTimeNow(), LogConnect, m_focusBeforeLoad);
            m_focusBeforeLoad = -1;
        }
    }

    // ============================================================================================================
    // Server
    // ============================================================================================================

    // The server's copy is newer (another device saved since) or the version changed: the local timestamp is
    // dropped, so that the sign-in of the new start keeps the server's copy. The start comes with the OK of the
    // notice that tells the player (NetworkManager.ResponseFail).
    public void ReloadByServer()
    {
        m_timestamp = 0;
        Save();
        m_isReloadByServer = true;
    }

    public void OnCallbackReloadByServer(int ret)
    {
        if (m_isReloadByServer)
        {
            SceneManager.LoadScene(0);
        }
    }

    private bool isSavingToServer
    {
        get
        {
            return ProtocolManager.Inst.state[(int)Protocol.SaveData] != ProtocolState.None
                || ProtocolManager.Inst.state[(int)Protocol.SaveStage] != ProtocolState.None;
        }
    }

    // The modified data, then the modified stages (each answer brings the timestamp the next request posts).
    // A save already running takes what is modified when it posts: then force waits for it and saves the rest,
    // while a plain save leaves the rest modified for the next save.
    public void SaveToServer(bool force = false)
    {
        if (!isModifiedNormal && !m_stage.isModified)
        {
            return;
        }
        if (force || !isSavingToServer)
        {
            StartCoroutine(SaveToServerAfterSaving());
        }
    }

    private IEnumerator SaveToServerAfterSaving()
    {
        while (isSavingToServer)
        {
            yield return null;
        }
        StartCoroutine(ProtocolManager.Inst.SaveUserDataModified(OnCallbackSaveUserData));
    }

    private void OnCallbackSaveUserData(int ret, ProtocolError error, int errorCode)
    {
        if (ret == (int)ProtocolState.Ok)
        {
            StartCoroutine(ProtocolManager.Inst.SaveUserStageModified(null));
        }
    }

    public void SaveServerPurchaseLog()
    {
        StartCoroutine(ProtocolManager.Inst.SavePurchaseLog(null));
    }

    // the focus comes or goes: a connect log, saved with all the data (what a page keeps modified stays when the
    // player leaves; the quit's log is the last); the logs go to the server once their interval has passed
    public void ConnectLog(bool hasFocus)
    {
        if (!m_isLoaded)
        {
            m_focusBeforeLoad = hasFocus ? 1 : 0;
            return;
        }
        int now = Help.GetUnixTimeNow();
        m_log.AddActionLog(now, LogConnect, hasFocus ? 1 : 0);
        Save();

        if (ProtocolManager.Inst.isLogin && ProtocolManager.Inst.state[(int)Protocol.SaveActionLog] == ProtocolState.None
            && now - m_userStuff.actionLogTime >= (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.TimeActionLogSend))
        {
            StartCoroutine(ProtocolManager.Inst.SaveActionLog(null));
        }
    }

    public IEnumerator LoadProfile(string url, string facebookId, ProfileCallback callback)
    {
        WWW www = new WWW(url);
        yield return www;
        callback(facebookId, www);
    }

    // the analytics the game has: Facebook's app events
    public void TrackPurchase(string itemType, string currency, float price, int count, int marketCode)
    {
        FacebookManager.Inst.AddEventLog(string.Format("Purchase_{0}_{1}_{2}_{3}_{4}", itemType, currency, price, count, marketCode));
    }

    // ============================================================================================================
    // Platform (Google Play Games through Unity's social API) and Facebook
    // ============================================================================================================

    public void PlatformSignin()
    {
        Social.localUser.Authenticate(success => Debug.Log("[UserData] PlatformSignin : " + success));
    }

    // reported once: the achievement is kept as complete
    public void PlatformAchievement(CSVAchievementInfo csv)
    {
        Social.ReportProgress(csv.googleKey, 100.0, success => Debug.Log("[UserData] PlatformAchievement " + csv.googleKey + " : " + success));
        m_achievement.AddComplete(csv);
        m_achievement.Save();
    }

    public void PlatformAchievementShow()
    {
        Social.ShowAchievementsUI();
    }

    public void PlatformLeaderBoardShow()
    {
        Social.ShowLeaderboardUI();
    }

    public void LoginFacebook()
    {
        FacebookManager.Inst.Login();
    }
}
