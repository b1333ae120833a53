/*
 * Keeps the player's result for each stage (points, stars and a modified flag), keyed by stage
 * number, stores it in SecurityPlayerPrefs under indexed keys, and syncs it with the server.
 * Results from play enter through SetStageData marked modified, while AddFromServer enters them
 * unmodified. SaveToServer posts only the modified entries, and SaveResultFromServer clears the
 * flag for each stage the server echoes back, so a stage stays modified until that answer arrives.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Xml;

//------------------------------------------------------------------------------
// UserStage : the player's results of the stages
//------------------------------------------------------------------------------
public class UserStage
{
    /// <summary>
    /// Holds one entry per stage number; SetStageData updates an existing entry in place rather
    /// than adding a second one.
    /// </summary>
    private Dictionary<int, StageData> m_stageData = new Dictionary<int, StageData>();

    public bool isModified
    {
        get
        {
            foreach (StageData data in m_stageData.Values)
            {
                if (data.isModified) return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Returns null for a stage with no entry, since TryGetValue leaves the out value at its
    /// default.
    /// </summary>
    public StageData GetStageData(int stageNum)
    {
        StageData data;
        m_stageData.TryGetValue(stageNum, out data);
        return data;
    }

    // the result of a stage, new or changed
    public void SetStageData(int stageNum, int gamePoint, int starCount, bool isModified = true)
    {
        StageData data = GetStageData(stageNum);
        // Later calls overwrite every value and keep no best score: SetStageData(3, 500, 2) then
        // SetStageData(3, 300, 1) leaves 300 points and 1 star.
        if (data == null)
        {
            data = new StageData();
            data.stageNum = stageNum;
            m_stageData.Add(stageNum, data);
        }
        data.gamePoint = gamePoint;
        data.starCount = starCount;
        data.isModified = isModified;
    }

    public void Reset()
    {
        m_stageData.Clear();
    }

    public void Save()
    {
        int index = 0;
        SecurityPlayerPrefs.SetInt("Stage_Count", m_stageData.Count);
        foreach (StageData data in m_stageData.Values)
        {
            // Slots follow enumeration order, not stage number, and {0:000} pads the index to
            // three digits, so the first entry goes to Stage_Num000 whatever its stage number.
            SecurityPlayerPrefs.SetInt(string.Format("Stage_Num{0:000}", index), data.stageNum);
            SecurityPlayerPrefs.SetInt(string.Format("Stage_Point{0:000}", index), data.gamePoint);
            SecurityPlayerPrefs.SetInt(string.Format("Stage_Star{0:000}", index), data.starCount);
            SecurityPlayerPrefs.SetInt(string.Format("Stage_Modified{0:000}", index), data.isModified ? 1 : 0);
            index++;
        }
    }

    public void Load()
    {
        m_stageData.Clear();
        int count = SecurityPlayerPrefs.GetInt("Stage_Count", 0);
        for (int i = 0; i < count; i++)
        {
            int stageNum = SecurityPlayerPrefs.GetInt(string.Format("Stage_Num{0:000}", i), 0);
            // A slot whose number reads as 0, including one with a missing key, is skipped.
            if (stageNum == 0) continue;

            SetStageData(stageNum,
                SecurityPlayerPrefs.GetInt(string.Format("Stage_Point{0:000}", i), 0),
                SecurityPlayerPrefs.GetInt(string.Format("Stage_Star{0:000}", i), 0),
                SecurityPlayerPrefs.GetInt(string.Format("Stage_Modified{0:000}", i), 0) == 1);
        }
    }

    public void Copy(UserStage data)
    {
        m_stageData.Clear();
        foreach (StageData stage in data.m_stageData.Values)
        {
            SetStageData(stage.stageNum, stage.gamePoint, stage.starCount, stage.isModified);
        }
    }

    // the <stage num point star/> children of the answer's data (one page of them)
    public bool AddFromServer(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserStage] AddFromServer node = null");
            return false;
        }

        // Server entries arrive unmodified, so they are not sent back, and they overwrite a local
        // entry even if that entry was modified.
        foreach (XmlNode stage in node.SelectNodes("stage"))
        {
            SetStageData(stage.GetAttrValue("num").ToInt(), stage.GetAttrValue("point").ToInt(), stage.GetAttrValue("star").ToInt(), false);
        }
        return true;
    }

    public void SaveToServer(Post message)
    {
        List<StageData> list = new List<StageData>();
        foreach (StageData data in m_stageData.Values)
        {
            if (data.isModified) list.Add(data);
        }

        Debug.Log("[SaveToServer] UserStage!!");
        // Only modified entries are sent, renumbered from 0, so stagecount is 0 when nothing
        // changed; their flags stay set after this call.
        message.AddField("stagecount", list.Count);
        for (int i = 0; i < list.Count; i++)
        {
            message.AddField(string.Format("s_num[{0}]", i), list[i].stageNum);
            message.AddField(string.Format("s_point[{0}]", i), list[i].gamePoint);
            message.AddField(string.Format("s_star[{0}]", i), list[i].starCount);
        }
    }

    // the <stage num/> the server saved
    public bool SaveResultFromServer(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserStage] SaveResultFromServer node = null");
            return false;
        }

        foreach (XmlNode stage in node.SelectNodes("stage"))
        {
            // Stage numbers with no local entry are ignored.
            StageData data = GetStageData(stage.GetAttrValue("num").ToInt());
            if (data != null) data.isModified = false;
        }
        return true;
    }
}
