/*
 * Keeps the player's changing values in one array of SecInt slots, indexed by a private enum and
 * reached through named properties or indexed accessors for charge start times and skill slots.
 * Every write through Set raises the modified flag, while Reset, LoadFromServer and
 * SetModifiedFalse clear it. Save and Load store each slot locally under "Dynamic_" plus its Name.
 * Load resets first, so a missing key falls back to a new player's value. SaveToServer posts every
 * slot as a "d_" field only when modified, and LoadFromServer reads the same names back as
 * attributes.
 */
using UnityEngine;
using System.Xml;

//------------------------------------------------------------------------------
// UserDynamic : the player's changing values (currencies, progress, timers, slots)
//------------------------------------------------------------------------------
public class UserDynamic
{
    public enum ChargeTimeType
    {
        Heart = 0,
        CoinAd,
        CharGachaFree,
        GameContinueSaleAd,
        Count,
    }

    // the values by index; their names are the local keys (Dynamic_<name>), the fields sent to the server (d_<name>)
    // and the attributes it answers (<name>), as UserChallenge's c_<name> and <name>
    private enum Value
    {
        coin = 0,
        cash,
        heart,
        charId,
        clearStageNum,
        gachaPoint,
        salePurchased,
        charGachaFreeShowAdCount,
        chargeTime,                                             // + ChargeTimeType: the start time of the charge
        skillSlot = chargeTime + ChargeTimeType.Count,          // + slot index: the equipped skill's key
        /// <summary>
        /// With four charge types, chargeTime is 8, skillSlot is 12 and Count is 15, so there are
        /// three skill slots at indices 12 to 14.
        /// </summary>
        Count = skillSlot + 3,
    }

    public const int HeartMax = 5;

    /// <summary>
    /// The elements are null until the constructor fills each one, so the constructor must run
    /// before Reset writes Data.
    /// </summary>
    private SecInt[] m_value = new SecInt[(int)Value.Count];
    private bool m_isModified = false;

    public UserDynamic()
    {
        for (int i = 0; i < m_value.Length; ++i)
        {
            m_value[i] = new SecInt(0);
        }
        Reset();
    }

    public int coin { get { return Get(Value.coin); } set { Set(Value.coin, value); } }
    public int cash { get { return Get(Value.cash); } set { Set(Value.cash, value); } }
    public int heart { get { return Get(Value.heart); } set { Set(Value.heart, value); } }
    public int charId { get { return Get(Value.charId); } set { Set(Value.charId, value); } }
    public int clearStageNum { get { return Get(Value.clearStageNum); } set { Set(Value.clearStageNum, value); } }
    public int gachaPoint { get { return Get(Value.gachaPoint); } set { Set(Value.gachaPoint, value); } }
    public int salePurchased { get { return Get(Value.salePurchased); } set { Set(Value.salePurchased, value); } }
    public int charGachaFreeShowAdCount { get { return Get(Value.charGachaFreeShowAdCount); } set { Set(Value.charGachaFreeShowAdCount, value); } }
    public bool isModified { get { return m_isModified; } }

    /// <summary>
    /// The skillSlot range is checked first because it lies above chargeTime. For example, index 13
    /// gives "skillSlot1", index 9 gives "chargeTime1", and index 2 gives "heart".
    /// </summary>
    private static string Name(int index)
    {
        if (index >= (int)Value.skillSlot)
        {
            return "skillSlot" + (index - (int)Value.skillSlot);
        }
        if (index >= (int)Value.chargeTime)
        {
            return "chargeTime" + (index - (int)Value.chargeTime);
        }
        return ((Value)index).ToString();
    }

    private int Get(Value index)
    {
        return m_value[(int)index].Data;
    }

    private void Set(Value index, int value)
    {
        m_value[(int)index].Data = value;
        m_isModified = true;
    }

    /// <summary>
    /// The type is an offset from chargeTime, so Heart reads slot 8 and GameContinueSaleAd reads
    /// slot 11.
    /// </summary>
    public int GetChargeTime(ChargeTimeType type) { return Get(Value.chargeTime + (int)type); }
    public void SetChargetStartTime(ChargeTimeType type, int time) { Set(Value.chargeTime + (int)type, time); }
    /// <summary>
    /// The index is added to skillSlot, so index 0 to 2 maps to slots 12 to 14.
    /// </summary>
    public int GetSkillSlot(int index) { return Get(Value.skillSlot + index); }
    public void SetSkillSlot(int index, int key) { Set(Value.skillSlot + index, key); }

    public void SetModifiedFalse()
    {
        m_isModified = false;
    }

    // a new player: full hearts and the first character
    public void Reset()
    {
        for (int i = 0; i < m_value.Length; ++i)
        {
            // This writes Data directly rather than through Set, so the reset itself does not
            // count as a change.
            m_value[i].Data = 0;
        }
        m_value[(int)Value.heart].Data = HeartMax;
        m_value[(int)Value.charId].Data = 1;
        SetModifiedFalse();
    }

    public void Save()
    {
        for (int i = 0; i < m_value.Length; ++i)
        {
            SecurityPlayerPrefs.SetInt("Dynamic_" + Name(i), m_value[i].Data);
        }
        SecurityPlayerPrefs.SetInt("Dynamic_Modified", m_isModified ? 1 : 0);
    }

    public void Load()
    {
        // Resetting first makes the defaults of 5 hearts and charId 1 the fallbacks for keys that
        // were never saved.
        Reset();
        for (int i = 0; i < m_value.Length; ++i)
        {
            m_value[i].Data = SecurityPlayerPrefs.GetInt("Dynamic_" + Name(i), m_value[i].Data);
        }
        m_isModified = SecurityPlayerPrefs.GetInt("Dynamic_Modified", 0) == 1;
    }

    public void Copy(UserDynamic data)
    {
        for (int i = 0; i < m_value.Length; ++i)
        {
            // Only the Data values are copied into this object's own SecInt instances, so the two
            // objects share no slots.
            m_value[i].Data = data.m_value[i].Data;
        }
        m_isModified = data.isModified;
    }

    // the server's <dynamic> attributes; a value the server hasn't kept yet stays a new player's
    public bool LoadFromServer(XmlNode node)
    {
        if (node == null)
        {
            Debug.LogError("[UserDynamic] LoadFromServer node = null");
            return false;
        }

        XmlNode response = node.SelectSingleNode("response");
        // Without a response node, the values stay as they are and the call still returns true.
        if (response != null)
        {
            int code = response.GetInnerValue("code").ToInt();
            if (code != 0)
            {
                NetworkManager.Inst.ResponseFail(code);
                return false;
            }

            XmlNode dynamic = response.SelectSingleNode("data/dynamic");
            for (int i = 0; i < m_value.Length; ++i)
            {
                string value = dynamic.GetAttrValue(Name(i));
                // An empty attribute means the server has no value yet, so the slot keeps its
                // current value.
                if (value != string.Empty)
                {
                    m_value[i].Data = value.ToInt();
                }
            }
            // The values now match the server, so there is nothing pending to send.
            SetModifiedFalse();
        }
        return true;
    }

    public void SaveToServer(Post message)
    {
        // Posts all 15 slots together, not just the changed ones.
        if (m_isModified)
        {
            Debug.Log("[SaveToServer] UserDynamic!!");
            message.AddField("dynamic", 1);
            for (int i = 0; i < m_value.Length; ++i)
            {
                message.AddField("d_" + Name(i), m_value[i].Data);
            }
        }
        else
        {
            message.AddField("dynamic", 0);
        }
    }
}
