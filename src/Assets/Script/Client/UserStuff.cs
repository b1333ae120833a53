using UnityEngine;

//------------------------------------------------------------------------------
// UserStuff : the player's local settings, flags and times (not sent to the server)
//------------------------------------------------------------------------------
public class UserStuff
{
    public bool sfxOn { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool bgmOn { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool newPageSkill { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool newPageChar { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool showTutorialSkillEquip { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool showTutorialSkillLevelUp { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int heartRequestTime { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int challengeRankTime { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int friendStageNumTime { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int actionLogTime { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int itemSalePopupIgnoreTime { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }

    public void AddNotice(string text) { throw new System.NotImplementedException(); }
    // the next queued notice, or null; PopupManager shows them one after another
    public string TakeNotice() { throw new System.NotImplementedException(); }
    public void Reset() { throw new System.NotImplementedException(); }
    public void Save() { throw new System.NotImplementedException(); }
    public void Load() { throw new System.NotImplementedException(); }
}
