using UnityEngine;

//------------------------------------------------------------------------------
// AdwareManager : rewarded ads, found by name
//------------------------------------------------------------------------------
public class AdwareManager : MonoBehaviour
{
    public enum AdType
    {
        None = 0,
        Coin = 1,
        CharGachaFree = 5,
        GameContinueSaleCash = 6,
    }

    public enum AdResult
    {
        RewardOk = 0,
        Skipped,
        Failed,
        NotReady,
    }

    public delegate void AdCallback(AdResult ret, string errMsg);

    private static AdwareManager m_inst = null;

    public static AdwareManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("AdwareManager");
                m_inst = go.GetComponent<AdwareManager>();
            }
            return m_inst;
        }
    }

    public void OnClickedShowAd(int type, AdCallback callback) { throw new System.NotImplementedException(); }
    public void OnClickedShowAd(AdType type, AdCallback callback) { throw new System.NotImplementedException(); }
}
