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

    public int charId { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int clearStageNum { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int gachaPoint { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int salePurchased { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public int charGachaFreeShowAdCount { get { throw new System.NotImplementedException(); } set { throw new System.NotImplementedException(); } }
    public bool isModified { get { throw new System.NotImplementedException(); } }

    public int GetChargeTime(ChargeTimeType type) { throw new System.NotImplementedException(); }
    public void SetChargetStartTime(ChargeTimeType type, int time) { throw new System.NotImplementedException(); }
    public int GetSkillSlot(int index) { throw new System.NotImplementedException(); }
    public void SetSkillSlot(int index, int key) { throw new System.NotImplementedException(); }

    public void SetModifiedFalse() { throw new System.NotImplementedException(); }
    public void Reset() { throw new System.NotImplementedException(); }
    public void Save() { throw new System.NotImplementedException(); }
    public void Load() { throw new System.NotImplementedException(); }
    public void Copy(UserDynamic data) { throw new System.NotImplementedException(); }
    public bool LoadFromServer(XmlNode node) { throw new System.NotImplementedException(); }
    public void SaveToServer(Post message) { throw new System.NotImplementedException(); }
}
