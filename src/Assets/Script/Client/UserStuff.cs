/*
 * Holds the player's local sound settings, one-time flags and stored times, and persists them
 * through SecurityPlayerPrefs, writing each bool as 1 or 0. Load's fallback for a missing key
 * matches the value Reset assigns, so a fresh install loads the same state Reset gives: sound and
 * music on, every flag false, every time 0. The notice queue lives only in memory; Save and Load
 * never touch it, and only Reset empties it.
 */
using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// UserStuff : the player's local settings, flags and times (not sent to the server)
//------------------------------------------------------------------------------
public class UserStuff
{
    /// <summary>
    /// Sound and music default to on; every other flag starts false.
    /// </summary>
    private bool m_sfxOn = true;
    private bool m_bgmOn = true;
    private bool m_newPageSkill = false;
    private bool m_newPageChar = false;
    private bool m_showTutorialSkillEquip = false;      // the tutorial was done
    private bool m_showTutorialSkillLevelUp = false;    // the tutorial was done
    private bool m_showRatingPopup = false;             // the rating popup was shown
    /// <summary>
    /// Each time is 0 after Reset or when no value was saved.
    /// </summary>
    private int m_heartRequestTime = 0;
    private int m_challengeRankTime = 0;
    private int m_friendStageNumTime = 0;
    private int m_actionLogTime = 0;
    private int m_itemSalePopupIgnoreTime = 0;

    // texts waiting to be shown as notices (not saved)
    private Queue<string> m_notice = new Queue<string>();

    public bool sfxOn { get { return m_sfxOn; } set { m_sfxOn = value; } }
    public bool bgmOn { get { return m_bgmOn; } set { m_bgmOn = value; } }
    public bool newPageSkill { get { return m_newPageSkill; } set { m_newPageSkill = value; } }
    public bool newPageChar { get { return m_newPageChar; } set { m_newPageChar = value; } }
    public bool showTutorialSkillEquip { get { return m_showTutorialSkillEquip; } set { m_showTutorialSkillEquip = value; } }
    public bool showTutorialSkillLevelUp { get { return m_showTutorialSkillLevelUp; } set { m_showTutorialSkillLevelUp = value; } }
    public bool showRatingPopup { get { return m_showRatingPopup; } set { m_showRatingPopup = value; } }
    public int heartRequestTime { get { return m_heartRequestTime; } set { m_heartRequestTime = value; } }
    public int challengeRankTime { get { return m_challengeRankTime; } set { m_challengeRankTime = value; } }
    public int friendStageNumTime { get { return m_friendStageNumTime; } set { m_friendStageNumTime = value; } }
    public int actionLogTime { get { return m_actionLogTime; } set { m_actionLogTime = value; } }
    public int itemSalePopupIgnoreTime { get { return m_itemSalePopupIgnoreTime; } set { m_itemSalePopupIgnoreTime = value; } }

    /// <summary>
    /// A null text is queued like any other, but TakeNotice hands it back as null, the same value
    /// it returns for an empty queue.
    /// </summary>
    public void AddNotice(string text)
    {
        m_notice.Enqueue(text);
    }

    // the next queued notice, or null; PopupManager shows them one after another
    public string TakeNotice()
    {
        // First in, first out: after AddNotice("A") and AddNotice("B"), calls return "A", then
        // "B", then null.
        return m_notice.Count > 0 ? m_notice.Dequeue() : null;
    }

    public void Reset()
    {
        m_sfxOn = true;
        m_bgmOn = true;
        m_newPageSkill = false;
        m_newPageChar = false;
        m_showTutorialSkillEquip = false;
        m_showTutorialSkillLevelUp = false;
        m_showRatingPopup = false;
        m_heartRequestTime = 0;
        m_challengeRankTime = 0;
        m_friendStageNumTime = 0;
        m_actionLogTime = 0;
        m_itemSalePopupIgnoreTime = 0;
        // Pending notices are dropped along with the settings.
        m_notice.Clear();
    }

    public void Save()
    {
        // Bools are stored as ints, 1 for true and 0 for false, under fixed keys that Load reads
        // back.
        SecurityPlayerPrefs.SetInt("StuffSfxOn", m_sfxOn ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffBgmOn", m_bgmOn ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffNewPageSkill", m_newPageSkill ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffNewPageChar", m_newPageChar ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffTutorialSkillEquip", m_showTutorialSkillEquip ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffTutorialSkillLevelUp", m_showTutorialSkillLevelUp ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffRatingPopup", m_showRatingPopup ? 1 : 0);
        SecurityPlayerPrefs.SetInt("StuffHeartRequestTime", m_heartRequestTime);
        SecurityPlayerPrefs.SetInt("StuffChallengeRankTime", m_challengeRankTime);
        SecurityPlayerPrefs.SetInt("StuffFriendStageNumTime", m_friendStageNumTime);
        SecurityPlayerPrefs.SetInt("StuffActionLogTime", m_actionLogTime);
        SecurityPlayerPrefs.SetInt("StuffItemSalePopupIgnoreTime", m_itemSalePopupIgnoreTime);
    }

    public void Load()
    {
        // Only a stored 1 reads as true; a missing key falls back to 1 here, so sound stays on for
        // a new player, while any other stored value turns it off.
        m_sfxOn = SecurityPlayerPrefs.GetInt("StuffSfxOn", 1) == 1;
        m_bgmOn = SecurityPlayerPrefs.GetInt("StuffBgmOn", 1) == 1;
        // These flags fall back to 0, so they read false until they are saved as true.
        m_newPageSkill = SecurityPlayerPrefs.GetInt("StuffNewPageSkill", 0) == 1;
        m_newPageChar = SecurityPlayerPrefs.GetInt("StuffNewPageChar", 0) == 1;
        m_showTutorialSkillEquip = SecurityPlayerPrefs.GetInt("StuffTutorialSkillEquip", 0) == 1;
        m_showTutorialSkillLevelUp = SecurityPlayerPrefs.GetInt("StuffTutorialSkillLevelUp", 0) == 1;
        m_showRatingPopup = SecurityPlayerPrefs.GetInt("StuffRatingPopup", 0) == 1;
        // Times are read back as stored, with 0 when absent.
        m_heartRequestTime = SecurityPlayerPrefs.GetInt("StuffHeartRequestTime", 0);
        m_challengeRankTime = SecurityPlayerPrefs.GetInt("StuffChallengeRankTime", 0);
        m_friendStageNumTime = SecurityPlayerPrefs.GetInt("StuffFriendStageNumTime", 0);
        m_actionLogTime = SecurityPlayerPrefs.GetInt("StuffActionLogTime", 0);
        m_itemSalePopupIgnoreTime = SecurityPlayerPrefs.GetInt("StuffItemSalePopupIgnoreTime", 0);
    }
}
