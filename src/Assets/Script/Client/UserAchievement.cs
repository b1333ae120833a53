/*
 * Keeps the list of completed achievement keys, persists it as a count plus one numbered entry per
 * key, and checks achievement conditions against the player's current data. CheckAndUpdate walks
 * every achievement table row of the given type, skips keys already in the list and passes each
 * newly met row to UserData.PlatformAchievement. CheckAndUpdate never adds to the list itself; a
 * key counts as done only after AddComplete is called with its row.
 */
using System.Collections.Generic;
using UnityEngine;
//------------------------------------------------------------------------------
public class UserAchievement
{
    /// <summary>
    /// Keys of completed rows, in the order they were added; duplicates are not filtered.
    /// </summary>
    private List<int> m_achievementComplete = new List<int>();
    
    public void Reset()
    {
        m_achievementComplete.Clear();
    }

    public void Save()
    {
        // Keys are "AchiCount" plus "Achi00", "Achi01" and so on; from index 100 the format gives
        // three digits, matching what Load builds.
        SecurityPlayerPrefs.SetInt(string.Format("AchiCount"), m_achievementComplete.Count);
        for (int j = 0; j < m_achievementComplete.Count; ++j)
        {
            SecurityPlayerPrefs.SetInt(string.Format("Achi{0:00}", j), m_achievementComplete[j]);
        }
    }
    
    public void Load()
    {
        // Cleared first so a repeated load replaces the list instead of appending to it.
        m_achievementComplete.Clear();

        int count = SecurityPlayerPrefs.GetInt("AchiCount", 0);
        for (int i = 0; i < count; ++i)
        {
            int idx = SecurityPlayerPrefs.GetInt(string.Format("Achi{0:00}", i), -1);
            // A missing entry reads as -1 and is skipped rather than stored.
            if (idx == -1)
            {
                continue;
            }

            m_achievementComplete.Add(idx);
        }
    }

    /// <summary>
    /// Linear search through the completed keys.
    /// </summary>
    private bool IsAlreadyComplete(int idx)
    {
        for (int i = 0; i < m_achievementComplete.Count; ++i)
        {
            if (idx == m_achievementComplete[i])
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when this row's condition is met now. value is read only by BlockDestroy; the
    /// other types read UserData, the inventory or the CSV tables, and any type not listed falls
    /// through to false.
    /// </summary>
    private bool IsComplete(CSVAchievementInfo csv, int value)
    {
        switch ((Const.AchievementType)csv.achiType)
        {
            case Const.AchievementType.StageClear:
            {
                if (UserData.Inst.clearStageNum >= csv.param)
                {
                    return true;
                }
            }
            break;

            case Const.AchievementType.BlockDestroy:
            {
                if (value >= csv.param)
                {
                    return true;
                }
            }
            break;

            case Const.AchievementType.CharAdd:
            {
                // Met once more than one character is owned.
                if (UserData.Inst.inven.charData.Count > 1)
                {
                    return true;
                }
            }
            break;
            
            case Const.AchievementType.CharAll:
            {
                // Met once the owned count reaches the number of rows in charInfoCharOnly.
                if (UserData.Inst.inven.charData.Count >= CSVManager.Inst.charInfoCharOnly.Count)
                {
                    return true;
                }
            }
            break;
            
            case Const.AchievementType.SkillAll:
            {
                // 스킬 수량 고정
                if (UserData.Inst.inven.skillData.Count >= 21)
                {
                    return true;
                }
            }
            break;
            
            case Const.AchievementType.SkillAllMaxLevel:
            {
                // 스킬 모두 맥스레벨
                if (UserData.Inst.inven.skillData.Count >= 21)
                {
                    // Needs at least 21 skill entries and every owned skill at its row's levelMax;
                    // the first skill below max ends the scan.
                    bool isComplete = true;
                    for (int i = 0; i < UserData.Inst.inven.skillData.Count; ++i)
                    {
                        if (UserData.Inst.inven.skillData[i].level < UserData.Inst.inven.skillData[i].csv.levelMax)
                        {
                            isComplete = false;
                            break;
                        }
                    }

                    if (isComplete)
                    {
                        return true;
                    }
                }
            }
            break;
            
            case Const.AchievementType.CharSpoonzAll:
            {
                // 숟가락은 무조건 갖고 있음
                Const.InvenCharStatus status;

                // Each listed id must have a status other than Invalid; isComplete is set when one
                // is Invalid, and the row is met only if it stayed false.
                var spoonzs = new int[] { 1, 2, 3, 4, 12, 13 };
                

                bool isComplete = false;
                for (int i = 0; i < spoonzs.Length; ++i)
                {
                    status = UserData.Inst.inven.GetInvenCharStatus(spoonzs[i]);
                    if (status == Const.InvenCharStatus.Invalid)
                    {
                        isComplete = true;
                        break;
                    }
                }

                if (!isComplete)
                {
                    return true;
                }
            }
            break;
            
            case Const.AchievementType.PerfectAction:
            {
                // Returns true whenever it is checked, with no further condition; BonusStageReward
                // below behaves the same.
                return true;
            }
            case Const.AchievementType.ChallengeTurn:
            {
                // Stages are counted as 20 per chapter; e.g. 5 chapters needs a clearStageNum of
                // at least 100.
                if (UserData.Inst.clearStageNum >= (CSVManager.Inst.chapterInfo.Count * 20))
                {
                    return true;
                }
            }
            break;

            case Const.AchievementType.Stage3StarClear:
            {
                // Chapter csv.param covers stages (param-1)*20+1 through that plus 19; e.g. param
                // 2 gives stages 21 to 40, and stage 40 must be cleared before stars are checked.
                int startIdx = (csv.param - 1) * 20 + 1;
                int endIdx = startIdx + 20 - 1;

                if (UserData.Inst.clearStageNum >= endIdx)
                {
                    bool isComplete = false;
                    for (int i = startIdx; i <= endIdx; ++i)
                    {
                        StageData style = UserData.Inst.stage.GetStageData(i);
                        // A stage with no stored data counts as 0 stars; any stage under 3 stars
                        // fails the row.
                        int star = (style == null) ? 0 : style.starCount;
                        if (star < 3)
                        {
                            isComplete = true;
                            break;
                        }
                    }

                    if (!isComplete)
                    {
                        return true;
                    }
                }
            }
            break;

            case Const.AchievementType.Stage3StarAll:
            {
                int startIdx = 1;
                // Same star check as above, across every stage from 1 to 20 per chapter.
                int endIdx = 20 * CSVManager.Inst.chapterInfo.Count;
                
                if (UserData.Inst.clearStageNum >= endIdx)
                {
                    bool isComplete = false;
                    for (int i = startIdx; i <= endIdx; ++i)
                    {
                        StageData style = UserData.Inst.stage.GetStageData(i);
                        int star = (style == null) ? 0 : style.starCount;
                        if (star < 3)
                        {
                            isComplete = true;
                            break;
                        }
                    }

                    if (!isComplete)
                    {
                        return true;
                    }
                }
            }
            break;

            case Const.AchievementType.BonusStageReward:
            {
                return true;
            }
            case Const.AchievementType.Coin:
            {
                // param is a coin threshold, met when the current coin count is at least param.
                if (UserData.Inst.coin >= csv.param)
                {
                    return true;
                }
            }
            break;
        }
        return false;
    }

    /// <summary>
    /// Scans all rows, so one call can report several rows of the same type, such as several block
    /// thresholds met by one value.
    /// </summary>
    public void CheckAndUpdate(Const.AchievementType type, int value = 0)
    {
        List<CSVAchievementInfo> achievementInfo = CSVManager.Inst.achiInfo;
        for (int i = 0; i < achievementInfo.Count; ++i)
        {
            if (achievementInfo[i].achiType == (int)type)
            {
                // 이미 달성된 업적
                if (IsAlreadyComplete(achievementInfo[i].key))
                {
                    continue;
                }

                // 달성한 업적
                if (IsComplete(achievementInfo[i], value))
                {
                    // Reporting does not mark the row complete; until AddComplete is called with
                    // it, later calls report it again.
                    UserData.Inst.PlatformAchievement(achievementInfo[i]);
                }
            }
        }
    }
    
    /// <summary>
    /// Appends without checking whether the key is already present.
    /// </summary>
    public void AddComplete(CSVAchievementInfo csv)
    {
        m_achievementComplete.Add(csv.key);
    }
}
