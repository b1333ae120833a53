/*
 * Holds three friend-invite reward flags and a flag marking unsaved changes. Save and Load keep
 * them in SecurityPlayerPrefs, including the unsaved-changes flag. LoadFromServer overwrites the
 * rewards from an XML response and clears that flag on success. SaveToServer sends the rewards
 * only while the flag is set. SetReward marks one reward as set and raises the flag, so the next
 * SaveToServer call sends it.
 */
using UnityEngine;
using System.Xml;
using System.Collections.Generic;

public class UserFriendInvite
{
    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    bool m_isModified = false;

    /// <summary>
    /// 친구 초대 보상 데이터
    /// </summary>
    List<BonusData> m_bonusData = new List<BonusData>();

    /// <summary>
    /// 친구 초대 보상
    /// </summary>
    SecBool[] m_inviteReward = new SecBool[3];

    public List<BonusData> bonusData { get { return m_bonusData; } }

    /// <summary>
    /// 친구 초대 보상
    /// </summary>
    public SecBool[] inviteReward { get { return m_inviteReward; } }

    /// <summary>
    /// 저장이 필요한 상태인가?
    /// </summary>
    public bool isModified { get { return m_isModified; } }

    public void SetModifiedFalse()
    {
        m_isModified = false;
    }
    public void SetModified()
    {
        m_isModified = true;
    }

    public UserFriendInvite()
    {
        // Creates all three SecBool slots up front so every later .Data access has an object. The
        // loops in Save, Load and Copy also assume exactly three slots.
        for (int i = 0; i < 3; ++i)
        {
            m_inviteReward[i] = new SecBool(false);
        }
    }

    /// <summary>
    /// 리셋
    /// </summary>
    public void Reset()
    {
        m_isModified = false;

        for (int i = 0; i < m_inviteReward.Length; ++i)
        {
            m_inviteReward[i].Data = false;
        }

        SetModifiedFalse();
    }

    /// <summary>
    /// 로컬 저장
    /// </summary>
    public void Save()
    {
        // The unsaved-changes flag is stored too, so changes not yet sent to the server survive a
        // restart and are restored by Load.
        SecurityPlayerPrefs.SetInt("FriendInvite_Modified", m_isModified == true ? 1 : 0);
        for (int i = 0; i < 3; ++i)
        {
            // The key takes a two-digit index, so index 1 becomes "FriendInvite_InviteReward01".
            SecurityPlayerPrefs.SetInt(string.Format("FriendInvite_InviteReward{0:00}", i), m_inviteReward[i].Data == true ? 1 : 0);
        }
    }

    /// <summary>
    /// 로컬 로드
    /// </summary>
    public void Load()
    {
        // Clears the state first; any key missing from prefs then reads as 0, which gives false.
        Reset();

        m_isModified = (SecurityPlayerPrefs.GetInt("FriendInvite_Modified", 0) == 1) ? true : false;
        for (int i = 0; i < 3; ++i)
        {
            m_inviteReward[i].Data = (SecurityPlayerPrefs.GetInt(string.Format("FriendInvite_InviteReward{0:00}", i), 0) == 1) ? true : false;
        }
    }

    public void Copy(UserFriendInvite data)
    {
        this.m_isModified = data.m_isModified;
        for (int i = 0; i < 3; ++i)
        {
            // Only the Data values are copied, so each object keeps its own SecBool instances.
            this.m_inviteReward[i].Data = data.inviteReward[i].Data;
        }
    }

    public bool LoadFromServer(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserStage] LoadFromServer node = null");
            return false;
        }

        // Response Check
        XmlNode responseNode = node.SelectSingleNode("response");
        if (responseNode != null)
        {
            int code = responseNode.GetInnerValue("code").ToInt();
            // A nonzero code or a missing node falls through to return false and leaves the flags
            // unchanged.
            if (code == 0)  // Success
            {
                XmlNode inviteNode = responseNode.SelectSingleNode("data/friendinvite");
                if (inviteNode != null)
                {
                    // Only an attribute value of 1 counts as set; any other value gives false.
                    m_inviteReward[0].Data = (inviteNode.GetAttrValue("reward00").ToInt() == 1) ? true : false;
                    m_inviteReward[1].Data = (inviteNode.GetAttrValue("reward01").ToInt() == 1) ? true : false;
                    m_inviteReward[2].Data = (inviteNode.GetAttrValue("reward02").ToInt() == 1) ? true : false;

                    // Local state now matches the server, so nothing is waiting to be sent.
                    SetModifiedFalse();
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// 서버에 저장
    /// </summary>
    public void SaveToServer(Post message)
    {
        if (m_isModified == true)
        {
            // A value of 1 tells the receiver that the three reward fields follow; with 0 no
            // reward fields are added.
            message.AddField("friendinvite", 1);
            message.AddField("invitereward00", m_inviteReward[0].Data == true ? 1 : 0);
            message.AddField("invitereward01", m_inviteReward[1].Data == true ? 1 : 0);
            message.AddField("invitereward02", m_inviteReward[2].Data == true ? 1 : 0);
        }
        else
        {
            message.AddField("friendinvite", 0);
        }
    }

    public void SetReward(int index)
    {
        // The index must be 0 to 2, or the array access throws.
        m_inviteReward[index].Data = true;
        SetModified();
    }
}
