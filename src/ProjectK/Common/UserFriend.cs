/*
 * Keeps the local player's friend list keyed by string id, plus per-stage friend score rankings
 * and a challenge leaderboard, and moves them between SecurityPlayerPrefs, server XML replies and
 * outgoing Post messages. Friends enter through SetFacebookFriend or Load. Server replies then
 * fill in each friend's numeric nid, which the ranking loaders use to map rows back to string ids
 * through GetFacebookId. Stage rankings carry a fetch time in a parallel dictionary, and
 * ContainStageRank discards them after an hour. The challenge list is rebuilt by
 * InitChallengeRanking after each load, which inserts the local player's own row and computes
 * their 1-based position.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

/// <summary>
/// 로컬 User 친구 정보
/// </summary>
public class UserFriend
{
    string debugName = "UserFriend";

    /// <summary>
    /// Friends keyed by string id; the same objects are also found by numeric nid through a linear
    /// scan in GetFacebookId.
    /// </summary>
    Dictionary<string, FacebookFriendInfo> m_friendList = new Dictionary<string, FacebookFriendInfo>();

    /// <summary>
    /// Returns the dictionary itself, so callers such as CallbackDownloadProfile change entries in
    /// place.
    /// </summary>
    public Dictionary<string, FacebookFriendInfo> friendList
    {
        get { return m_friendList; }
    }

    /// <summary>
    /// Ranking list per stage number; each key here is meant to pair with an entry in
    /// m_stageRankTime, since ContainStageRank requires both and removes both together.
    /// </summary>
    Dictionary<int, List<FriendStageRank>> m_stageRank = new Dictionary<int, List<FriendStageRank>>();

    // 스테이지별 친구 랭킹 데이터를 가져온 시간
    Dictionary<int, int> m_stageRankTime = new Dictionary<int, int>();

    /// <summary>
    /// Built by InitChallengeRanking from the local challenge data; null until that method first
    /// runs.
    /// </summary>
    FriendChallengeRank m_challengeRankMyself = null;
    public FriendChallengeRank challengeRankMyself
    {
        get { return m_challengeRankMyself; }
    }

    /// <summary>
    /// 1-based position of the local player in m_challengeRank after sorting; 0 means the player
    /// has no positive record.
    /// </summary>
    int m_challengeRankNumMyself = 0;
    public int challengeRankNumMyself
    {
        get { return m_challengeRankNumMyself; }
    }

    /// <summary>
    /// Kept in descending record order once InitChallengeRanking has run.
    /// </summary>
    List<FriendChallengeRank> m_challengeRank = new List<FriendChallengeRank>();
    public List<FriendChallengeRank> challengeRank
    {
        get { return m_challengeRank; }
    }

    /// <summary>
    /// True when at least one friend still needs to be sent to the server; an empty friend list
    /// gives false.
    /// </summary>
    public bool isModified
    {
        get
        {
            foreach (KeyValuePair<string, FacebookFriendInfo> data in m_friendList)
            {
                if (data.Value.isModified == true) return true;
            }
            return false;
        }
    }

    public void SetModifiedFalse()
    {
        foreach (KeyValuePair<string, FacebookFriendInfo> data in m_friendList)
        {
            data.Value.isModified = false;
        }
    }

    /// <summary>
    /// Reset
    /// </summary>
    public void Reset()
    {
        m_friendList.Clear();
        m_stageRank.Clear();
        m_stageRankTime.Clear();
        m_challengeRank.Clear();
        SetModifiedFalse();
    }
    /// <summary>
    /// Save
    /// </summary>
    public void Save()
    {
        // Each friend is written under a three-digit index, e.g. the third friend (count 2)
        // becomes "Friend_Id002", so Load can read them back by counting up to Friend_Count.
        // Dictionary order decides the index.
        int count = 0;
        SecurityPlayerPrefs.SetInt("Friend_Count", m_friendList.Count);
        foreach (KeyValuePair<string, FacebookFriendInfo> data in m_friendList)
        {
            FacebookFriendInfo info = data.Value;
            SecurityPlayerPrefs.SetString(string.Format("Friend_Id{0:000}", count), info.id);
            SecurityPlayerPrefs.SetString(string.Format("Friend_Name{0:000}", count), info.name);
            SecurityPlayerPrefs.SetInt(string.Format("Friend_NId{0:000}", count), info.nid.Data);
            SecurityPlayerPrefs.SetInt(string.Format("Friend_StageNum{0:000}", count), info.stageNum);
            SecurityPlayerPrefs.SetInt(string.Format("Friend_ProfileSaveTime{0:000}", count), info.profileSaveTime);
            // Storing the flag lets friends not yet acknowledged by the server be sent again after
            // a restart.
            SecurityPlayerPrefs.SetInt(string.Format("Friend_Modified{0:000}", count), info.isModified ? 1 : 0);
            count++;
        }

        // Stage blocks use a two-digit index, e.g. block 1 entry 4 gives "StageRank_01_Id_04"; the
        // actual stage number goes into its own key.
        int stageKeyCount = 0;
        SecurityPlayerPrefs.SetInt("StageRank_Count", m_stageRank.Count);
        foreach (KeyValuePair<int, List<FriendStageRank>> stageKey in m_stageRank)
        {
            int stageNum = stageKey.Key;
            List<FriendStageRank> list = stageKey.Value;
            SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_StageNum", stageKeyCount), stageNum);
            SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_Count", stageKeyCount), list.Count);

            // Defaults to 0 when no fetch time exists, and Load skips blocks whose time is 0.
            int time = 0;
            m_stageRankTime.TryGetValue(stageNum, out time);
            SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_Time", stageKeyCount), time);

            for (int i = 0; i < list.Count; ++i)
            {
                SecurityPlayerPrefs.SetString(string.Format("StageRank_{0:00}_Id_{1:00}", stageKeyCount, i), list[i].id);
                SecurityPlayerPrefs.SetInt(string.Format("StageRank_{0:00}_Point_{1:00}", stageKeyCount, i), list[i].gamePoint);
            }
            ++stageKeyCount;
        }

        // Challenge rows store id, record, character and three skill slots only; the name is
        // restored from the friend list on Load.
        SecurityPlayerPrefs.SetInt("ChallengeRank_Count", m_challengeRank.Count);
        for (int i = 0; i < m_challengeRank.Count; ++i)
        {
            SecurityPlayerPrefs.SetString(string.Format("ChallengeRank_{0:00}_Id", i), m_challengeRank[i].id);
            SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_Record", i), m_challengeRank[i].record);
            SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_CharId", i), m_challengeRank[i].charId);
            // Reads indices 0 to 2 of skillId, so each entry must hold at least three slots.
            SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_SkillId00", i), m_challengeRank[i].skillId[0]);
            SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_SkillId01", i), m_challengeRank[i].skillId[1]);
            SecurityPlayerPrefs.SetInt(string.Format("ChallengeRank_{0:00}_SkillId02", i), m_challengeRank[i].skillId[2]);
        }
    }
    /// <summary>
    /// Load
    /// </summary>
    public void Load()
    {
        // Friend
        int count = SecurityPlayerPrefs.GetInt("Friend_Count", 0);
        // Loaded friends are merged into the current dictionary; an id already present has all its
        // stored fields overwritten.
        for (int i = 0; i < count; ++i)
        {
            string id = SecurityPlayerPrefs.GetString(string.Format("Friend_Id{0:000}", i), string.Empty);
            string name = SecurityPlayerPrefs.GetString(string.Format("Friend_Name{0:000}", i), string.Empty);
            int nid = SecurityPlayerPrefs.GetInt(string.Format("Friend_NId{0:000}", i), 0);
            int stageNum = SecurityPlayerPrefs.GetInt(string.Format("Friend_StageNum{0:000}", i), 0);
            int profileSaveTime = SecurityPlayerPrefs.GetInt(string.Format("Friend_ProfileSaveTime{0:000}", i), 0);
            bool modified = (SecurityPlayerPrefs.GetInt(string.Format("Friend_Modified{0:000}", i), 0) == 1) ? true : false;
            if (id == string.Empty) continue;

            // 리스트에 존재한다면 데이터 덮어쓰기
            if (m_friendList.ContainsKey(id) == true)
            {
                m_friendList[id].name = name;
                m_friendList[id].nid.Data = nid;
                m_friendList[id].stageNum = stageNum;
                m_friendList[id].profileSaveTime = profileSaveTime;
                m_friendList[id].isModified = modified;
            }
            else
            {
                FacebookFriendInfo info = new FacebookFriendInfo();
                info.id = id;
                info.name = name;
                info.nid.Data = nid;
                info.stageNum = stageNum;
                info.profileSaveTime = profileSaveTime;
                info.isModified = modified;
                m_friendList.Add(info.id, info);
            }
        }
        // Stage rankings, unlike friends, are cleared first so the stored snapshot replaces what
        // is in memory.
        m_stageRank.Clear();
        m_stageRankTime.Clear();
        int now = Help.GetUnixTimeNow();
        int stageKeyCount = SecurityPlayerPrefs.GetInt("StageRank_Count", 0);
        for (int i = 0; i < stageKeyCount; ++i)
        {
            int stageNum = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_StageNum", i), 0);
            int listCount = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_Count", i), 0);
            int lastSaveTime = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_Time", i), 0);
            // A block with stage number 0 or fetch time 0 counts as absent and is skipped together
            // with its entries.
            if (stageNum == 0 || lastSaveTime == 0) continue;

            List<FriendStageRank> list = new List<FriendStageRank>();
            for (int j = 0; j < listCount; ++j)
            {
                string id = SecurityPlayerPrefs.GetString(string.Format("StageRank_{0:00}_Id_{1:00}", i, j), string.Empty);
                int gamePoint = SecurityPlayerPrefs.GetInt(string.Format("StageRank_{0:00}_Point_{1:00}", i, j), 0);
                // Entries with an empty id or zero points are dropped, so a score of 0 does not
                // survive a reload.
                if (id == string.Empty || gamePoint == 0) continue;

                list.Add(new FriendStageRank(id, gamePoint));
            }
            // Stored order follows the in-memory list; sorting here puts the highest game point
            // first.
            list.Sort(FriendStageRank.SortDescByGamePoint);

            // Add throws if two blocks carry the same stage number; Save writes each dictionary
            // key once, so its own output has no repeats.
            m_stageRank.Add(stageNum, list);
            m_stageRankTime.Add(stageNum, lastSaveTime);
        }

        m_challengeRank.Clear();
        int challengeRankCount = SecurityPlayerPrefs.GetInt("ChallengeRank_Count", 0);
        if (challengeRankCount > 0)
        {
            for (int i = 0; i < challengeRankCount; ++i)
            {
                string id = SecurityPlayerPrefs.GetString(string.Format("ChallengeRank_{0:00}_Id", i), string.Empty);
                int record = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_Record", i), 0);
                int charId = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_CharId", i), 0);
                int skillId0 = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_SkillId00", i), 0);
                int skillId1 = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_SkillId01", i), 0);
                int skillId2 = SecurityPlayerPrefs.GetInt(string.Format("ChallengeRank_{0:00}_SkillId02", i), 0);

                // Rows without an id or with record 0 are skipped.
                if (id == string.Empty || record == 0) continue;

                // A row is kept only if its id is still in the friend list, which is why friends
                // are read before challenge data; the name comes from that friend.
                FacebookFriendInfo info = GetFriend(id);
                if (info != null)
                {
                    m_challengeRank.Add(new FriendChallengeRank(id, info.name, record, charId, skillId0, skillId1, skillId2, false));
                }
            }
            // Runs only when a challenge count above 0 was stored; otherwise the list stays empty
            // and m_challengeRankMyself keeps its earlier value.
            InitChallengeRanking();
        }
    }

    /// <summary>
    /// Sava To Server
    /// </summary>
    public void SaveToServer(Post message)
    {
        // Collects friends still flagged as modified, at most 50 per message; the rest stay
        // flagged and go out in later calls once SaveResultFromServer clears the sent ones.
        List<FacebookFriendInfo> list = new List<FacebookFriendInfo>();
        foreach (KeyValuePair<string, FacebookFriendInfo> data in m_friendList)
        {
            if (data.Value.isModified == true)
            {
                list.Add(data.Value);
                if (list.Count >= 50) break;
            }
        }
        if (list.Count > 0)
        {
            Debug.Log("[SaveToServer] UserFriend!!");
            // A value of 1 marks that friendcount and the f_id fields follow; 0 means there is
            // nothing to send.
            message.AddField("friend", 1);
            message.AddField("friendcount", list.Count);
            for (int i = 0; i < list.Count; ++i)
            {					
				// Only ids are sent, e.g. two modified friends give f_id[0] and f_id[1].
				message.AddField(string.Format("f_id[{0}]", i), list[i].id);
            }
        }
        else
        {
            message.AddField("friend", 0);
        }
    }
    /// <summary>
    /// Save Result From Server
    /// </summary>
    public bool SaveResultFromServer(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserFriend] SaveResultFromServer node = null");
            return false;
        }
        
        // Each element pairs a string id with its nid; storing the nid lets later ranking replies,
        // which name friends by nid, be mapped back.
        XmlNodeList dataList = node.SelectNodes("friend");
        foreach (XmlNode data in dataList)
        {
            string fId = data.GetAttrValue("f_id");
            int nid = data.GetAttrValue("nid").ToInt();
			
            FacebookFriendInfo info;
            if (m_friendList.TryGetValue(fId, out info) == true)
            {
                info.nid.Data = nid;
                // Clearing the flag removes this friend from the next SaveToServer batch; unknown
                // ids are logged and change nothing.
                info.SetModifiedFalse();
            }
            else
            {
                Debug.LogError(string.Format("[UserFriend] SaveResultFromServer Invalid {0}:{1}", fId, nid));
            }
        }
        // Returns true even when some entries were unknown; false only for a null node.
        return true;
    }

    public bool LoadFromServerStageRank(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserDynamic] LoadFromServerStageNum node = null");
            return false;
        }

        // First pass: each listed stage gets an empty list and a fresh fetch time, so the reply
        // replaces any earlier ranking for it even if no points follow.
        XmlNodeList dataList = node.SelectNodes("stagenum");
        foreach (XmlNode data in dataList)
        {
            int stageNum = data.GetAttrValue("stagenum").ToInt();
            if (m_stageRank.ContainsKey(stageNum))
            {
                m_stageRank[stageNum].Clear();
            }
            else
            {
                List<FriendStageRank> list = new List<FriendStageRank>();
                m_stageRank.Add(stageNum, list);
            }

            if (m_stageRankTime.ContainsKey(stageNum))
            {
                m_stageRankTime[stageNum] = Help.GetUnixTimeNow();
            }
            else
            {
                m_stageRankTime.Add(stageNum, Help.GetUnixTimeNow());
            }
        }

        // Second pass fills the lists; points for a stage not announced by a stagenum element are
        // ignored.
        XmlNodeList stagePointDataList = node.SelectNodes("stagepoint");
        foreach (XmlNode data in stagePointDataList)
        {
            int stageNum = data.GetAttrValue("stagenum").ToInt();
            int nid = data.GetAttrValue("nid").ToInt();
            int point = data.GetAttrValue("point").ToInt();
            List<FriendStageRank> list;
            if (m_stageRank.TryGetValue(stageNum, out list) == true)
            {
                // An nid that matches no friend yields an empty id and is still added; the list
                // keeps reply order, as nothing sorts it here.
                list.Add(new FriendStageRank(GetFacebookId(nid), point));
            }
        }

        return true;
    }

    public bool LoadFromServerChallengeRank(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserDynamic] LoadFromServerStageNum node = null");
            return false;
        }
        
        // The reply replaces the whole challenge list.
        m_challengeRank.Clear();
        XmlNodeList dataList = node.SelectNodes("challenge");
        foreach (XmlNode data in dataList)
        {
            int nid = data.GetAttrValue("nid").ToInt();
            int record = data.GetAttrValue("record").ToInt();
            int charId = data.GetAttrValue("charId").ToInt();
            int skillId0 = data.GetAttrValue("skillId_00").ToInt();
            int skillId1 = data.GetAttrValue("skillId_01").ToInt();
            int skillId2 = data.GetAttrValue("skillId_02").ToInt();

            // The nid must already be known from SaveResultFromServer; otherwise GetFacebookId
            // returns empty and the row is logged and skipped.
            string fId = GetFacebookId(nid);
            if (fId == string.Empty)
            {
                Debug.LogError("[UserFriend] Invalid Friend nid : " + nid);
                continue;
            }
            FacebookFriendInfo info = GetFriend(fId);
            if (info != null)
            {
                m_challengeRank.Add(new FriendChallengeRank(fId, info.name, record, charId, skillId0, skillId1, skillId2, false));
            }
            else
            {
                Debug.LogError("[UserFriend] Invalid Friend : " + fId);
            }
        }

        // Adds the local player's own row, sorts, and sets their rank.
        InitChallengeRanking();
        return true;
    }

    public bool LoadFromServerStageNum(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserDynamic] LoadFromServerStageNum node = null");
            return false;
        }

        XmlNodeList dataList = node.SelectNodes("stagenum");
        foreach (XmlNode data in dataList)
        {
            // Updates the first friend whose nid matches; unmatched nids are ignored.
            int nid = data.GetAttrValue("nid").ToInt();
            int stageNum = data.GetAttrValue("stagenum").ToInt();

            foreach (KeyValuePair<string, FacebookFriendInfo> friendData in m_friendList)
            {
                if (friendData.Value.nid.Data == nid)
                {
                    friendData.Value.stageNum = stageNum;
                    break;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// Set Facebook Friend
    /// </summary>
    public void SetFacebookFriend(List<FriendInfo> list)
    {
        // Known friends only get their name refreshed and keep nid, stage and flag; new friends
        // start with nid 0 and modified true so SaveToServer will send them.
        for (int i = 0; i < list.Count; ++i)
        {
            FacebookFriendInfo info;
            if (m_friendList.TryGetValue(list[i].id, out info) == true)
            {
                info.name = list[i].name;
            }
            else
            {
                info = new FacebookFriendInfo();
                info.id = list[i].id;
                info.name = list[i].name;
                info.nid.Data = 0;
                info.stageNum = 0;
                info.isModified = true;
                m_friendList.Add(info.id, info);
            }
        }
    }

    /// <summary>
    /// nid로 facebook userId get
    /// </summary>
    public string GetFacebookId(int nid)
    {
        // Linear scan; returns an empty string when no friend has this nid. Passing 0 returns the
        // first friend whose nid is still unset.
        foreach (KeyValuePair<string, FacebookFriendInfo> friend in m_friendList)
        {
            if (friend.Value.nid.Data == nid) return friend.Value.id;
        }
        return string.Empty;
    }

    public bool ContainStageRank(int stageNum)
    {
        // A ranking counts as fresh for 3600 seconds after its fetch time; both dictionaries must
        // hold the stage.
        if (m_stageRank.ContainsKey(stageNum) == false) return false;
        if (m_stageRankTime.ContainsKey(stageNum) == false) return false;

        int now = Help.GetUnixTimeNow();
        int diff = now - m_stageRankTime[stageNum];

        // Example: fetched at 1000 and checked at 4601 gives diff 3601, so both entries are
        // removed and false is returned.
        if (diff > 3600)    // 1시간
        {
            m_stageRank.Remove(stageNum);
            m_stageRankTime.Remove(stageNum);
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns null for a stage with no entry; age is not checked here, expiry happens only in
    /// ContainStageRank.
    /// </summary>
    public List<FriendStageRank> GetStageRank(int stageNum)
    {
        List<FriendStageRank> list;
        m_stageRank.TryGetValue(stageNum, out list);
        return list;
    }

    public FacebookFriendInfo GetFriend(string id)
    {
        FacebookFriendInfo info;
        m_friendList.TryGetValue(id, out info);
        return info;
    }
    /// <summary>
    /// Resolves the nid to a string id first; null when either step finds nothing.
    /// </summary>
    public FacebookFriendInfo GetFriend(int nid)
    {
        string id = GetFacebookId(nid);
        if (id == string.Empty) return null;
        return GetFriend(id);
    }

    public int GetModifiedCount()
    {
        int count = 0;
        foreach (KeyValuePair<string, FacebookFriendInfo> data in m_friendList)
        {
            if (data.Value.isModified == true) count++;
        }
        return count;
    }

    /// <summary>
    /// At most one download per friend: nothing happens for unknown ids, when a texture is already
    /// loaded, or while a request is pending. CallbackDownloadProfile clears the pending flag.
    /// </summary>
    public void RequestProfileTexture(string facebookId)
    {
        FacebookFriendInfo data;
        if (!m_friendList.TryGetValue(facebookId, out data))
        {
            return;
        }
        if (data.profileTexture != null)
        {
            return;
        }
        if (data.isRequestProfile)
        {
            return;
        }

        data.isRequestProfile = true;

        string url = FacebookManager.Inst.GetProfileUrl(facebookId);
        // StartCoroutine is called on the UserData singleton, since this plain class cannot run
        // coroutines itself.
        UserData.Inst.StartCoroutine(UserData.Inst.LoadProfile(url, facebookId, CallbackDownloadProfile));
    }

    /// <summary>
    /// Returns null for unknown friends and friends whose nid is still 0; otherwise the in-memory
    /// texture, then the disk copy.
    /// </summary>
    public Texture2D GetProfileTexture(string facebookId)
    {
        FacebookFriendInfo data;
        if (!m_friendList.TryGetValue(facebookId, out data))
        {
            return null;
        }
        if (data.nid.Data == 0)
        {
            return null;
        }
        if (data.profileTexture != null)
        {
            return data.profileTexture;
        }

        int diff = Help.GetUnixTimeNow() - data.profileSaveTime;
        // The disk copy is used only within 604800 seconds of profileSaveTime; a friend never
        // saved has time 0, so the difference is far larger and disk is skipped.
        if (diff < 604800)  // 1주일
        {
            byte[] bytes = NGUITools.Load(data.profilePath);
            if (bytes != null)
            {
                // LoadImage replaces the initial 2x2 size with the decoded image size.
                data.profileTexture = new Texture2D(2, 2, TextureFormat.RGBA32, false);
                data.profileTexture.LoadImage(bytes);
                return data.profileTexture;
            }
        }
        return null;
    }

    /// <summary>
    /// Static so it can be passed as a callback; it finds the friend again through UserData.Inst
    /// rather than through an instance.
    /// </summary>
    public static void CallbackDownloadProfile(string facebookId, WWW www)
    {
        FacebookFriendInfo data;
        if (!UserData.Inst.friend.friendList.TryGetValue(facebookId, out data))
        {
            return;
        }
        // A friend whose nid is 0 gets no texture, and the pending flag is reset.
        if (data.nid.Data == 0)
        {
            data.isRequestProfile = false;
            return;
        }

        if (www.error == null)
        {
            Texture2D texture = www.texture;
            // Only 130x130 images are written to disk and time-stamped, and Save persists the new
            // profileSaveTime; any texture from a successful request is still kept in memory.
            if (texture != null && texture.width == 130 && texture.height == 130)
            {
                NGUITools.Save(data.profilePath, www.bytes);
                data.profileSaveTime = Help.GetUnixTimeNow();
                UserData.Inst.friend.Save();
            }
            data.profileTexture = texture;
        }
        // Cleared on every path past the lookup, including errors, so RequestProfileTexture can
        // try again.
        data.isRequestProfile = false;
    }

    /// <summary>
    /// Builds the local player's row from account and challenge data and makes sure it appears in
    /// the list.
    /// </summary>
    public void InitChallengeRanking()
    {
        m_challengeRankNumMyself = 0;
        m_challengeRankMyself = new FriendChallengeRank(
            UserData.Inst.account.facebookUniqueID,
            UserData.Inst.account.facebookName,
            UserData.Inst.challenge.record,
            UserData.Inst.challenge.charId,
            UserData.Inst.challenge.GetSkillSlot(0),
            UserData.Inst.challenge.GetSkillSlot(1),
            UserData.Inst.challenge.GetSkillSlot(2),
            true);

        // With a record of 0 the player is not added and the rank stays 0.
        if (UserData.Inst.challenge.record > 0)
        {
            bool bFind = false;
            for (int i = 0; i < m_challengeRank.Count; ++i)
            {
                // An existing row for the player with the same record is kept; one with a
                // different record is removed and the fresh row is added instead.
                if (m_challengeRank[i].id == UserData.Inst.facebookUniqueID)
                {
                    if (m_challengeRank[i].record == UserData.Inst.challenge.record)
                    {
                        bFind = true;
                    }
                    else
                    {
                        m_challengeRank.RemoveAt(i);
                        bFind = false;
                    }
                    break;
                }
            }
            if (bFind == false)
            {
                m_challengeRank.Add(m_challengeRankMyself);
            }
        }
        // Example: friend records 500 and 800 with the player's 650 sort to 800, 650, 500.
        m_challengeRank.Sort(FriendChallengeRank.SortDescByRecord);

        // Continuing the example, the player's row at index 1 gives rank 2; the loop does not
        // break, so the last matching row decides.
        if (UserData.Inst.challenge.record > 0)
        {
            for (int i = 0; i < m_challengeRank.Count; ++i)
            {
                if (m_challengeRank[i].id == UserData.Inst.account.facebookUniqueID)
                {
                    m_challengeRankNumMyself = i + 1;
                }
            }
        }
    }
}
