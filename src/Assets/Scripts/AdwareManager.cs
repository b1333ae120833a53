/*
 * Shows a Unity Ads rewarded video on request and reports the outcome to the caller's callback as
 * an AdResult with a message. The instance is found once by GameObject name and cached, so the
 * scene needs an object named AdwareManager that carries this component.
 */
using UnityEngine;
using UnityEngine.Advertisements;

//------------------------------------------------------------------------------
// AdwareManager : rewarded ads, found by name
//------------------------------------------------------------------------------
public class AdwareManager : MonoBehaviour
{
    /// <summary>
    /// Explicit numbers let the int overload cast stored values; the cast is unchecked, so 2
    /// becomes (AdType)2 and only appears in the log.
    /// </summary>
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

    // the rewarded video placement of Unity Ads
    private const string RewardedPlacement = "rewardedVideo";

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

    public void OnClickedShowAd(int type, AdCallback callback)
    {
        OnClickedShowAd((AdType)type, callback);
    }

    public void OnClickedShowAd(AdType type, AdCallback callback)
    {
        // NotReady is reported at once, before any ad is shown; every other result arrives later
        // through resultCallback.
        if (!Advertisement.IsReady(RewardedPlacement))
        {
            callback(AdResult.NotReady, "The ad is not ready.");
            return;
        }

        ShowOptions options = new ShowOptions();
        options.resultCallback = (ShowResult result) =>
        {
            Debug.Log(string.Format("[AdwareManager] {0} : {1}", type, result));
            // Finished maps to RewardOk with an empty message, Skipped maps to Skipped, and any
            // other outcome maps to Failed.
            switch (result)
            {
                case ShowResult.Finished:
                    callback(AdResult.RewardOk, string.Empty);
                    break;
                case ShowResult.Skipped:
                    callback(AdResult.Skipped, "The ad was skipped before reaching the end.");
                    break;
                default:
                    callback(AdResult.Failed, "The ad failed to be shown.");
                    break;
            }
        };
        Advertisement.Show(RewardedPlacement, options);
    }
}
