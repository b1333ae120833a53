using UnityEngine;
using System.Xml;

//------------------------------------------------------------------------------
// UserStage : the player's results of the stages
//------------------------------------------------------------------------------
public class UserStage
{
    public bool isModified { get { throw new System.NotImplementedException(); } }

    public StageData GetStageData(int stageNum) { throw new System.NotImplementedException(); }

    public void SetModifiedFalse() { throw new System.NotImplementedException(); }
    public void Reset() { throw new System.NotImplementedException(); }
    public void Save() { throw new System.NotImplementedException(); }
    public void Load() { throw new System.NotImplementedException(); }
    public void Copy(UserStage data) { throw new System.NotImplementedException(); }
    public bool AddFromServer(XmlNode node) { throw new System.NotImplementedException(); }
    public void SaveToServer(Post message) { throw new System.NotImplementedException(); }
    public bool SaveResultFromServer(XmlNode node) { throw new System.NotImplementedException(); }
}
