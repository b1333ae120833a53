/*
 * Builds and drives a shop page that lists in-app purchase items and offers normal, free,
 * ad-shortened and legend character gachas. Reload rebuilds the item list from purchase data and
 * resizes the background sprites to fit it. LateUpdate runs each frame: it switches the free-gacha
 * area between its free and ad-countdown states, and when the stored gacha point changes it starts
 * a coroutine that animates the legend gauge. The gauge, its effect and the legend button all go
 * through UpdateGachaPointGauge. Click handlers check coins, points or cooldown before opening a
 * gacha popup or showing an ad.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.SimpleAndroidNotifications;

public class PageShop : PageListPage, IShopItem
{
    public UILabel m_shopCharPrice;

    public GameObject m_goCharGachaFree;
    public GameObject m_goCharGachaFreeShowAd;
    public UIButton m_goCharGachaFreeShowAdButton;
    public UILabel m_goCharGachaFreeShowAdCount;
    public UILabel m_goCharGachaFreeShowAdReduce;
    public UILabel m_goCharGachaFreeShowAdLeftTime;

    public GameObject m_prefabShopItem;
    public GameObject m_parentShopItem;
    public UIPanel m_goScrollPanel;
    /// <summary>
    /// Starting panel position cached in Awake, so InitScrollView can spring the panel back to it.
    /// </summary>
    Vector3 m_panelPos;
    public UIScrollView m_goScrollView;
    public UISprite m_goShopItemCoinBg00;
    public UISprite m_goShopItemCoinBg01;
    /// <summary>
    /// Original height and Y position of the two coin backgrounds, cached so Reload sizes from
    /// these bases each time instead of adding to sizes it already changed.
    /// </summary>
    int m_shopItemCoinBg00Height;
    float m_shopItemCoinBg01PosY;
    List<ShopItem> m_shopItemList = new List<ShopItem>();

    /// <summary>
    /// Read-only access to the colour array that Reload cycles through for item backgrounds.
    /// </summary>
    public Color[] shopItemCoinBgColor
    {
        get { return m_shopItemCoinBgColor; }
    }

    public Color[] m_shopItemCoinBgColor;

    public UIButton m_goCharLegendGacha;
    public UISprite m_goGachaPointGauge;
    public GameObject m_goGachaPointGaugeBar;
    EffectParticle m_effectGachaPointGauge;
    public GameObject m_goGachaPointFull;
    /// <summary>
    /// Gacha point the gauge last showed; starts at 0 and is set to the stored value in LateUpdate
    /// and InitScrollView.
    /// </summary>
    int m_lastGachaPoint;

    void Awake()
    {
        m_shopItemCoinBg00Height = m_goShopItemCoinBg00.height;
        m_shopItemCoinBg01PosY = m_goShopItemCoinBg01.transform.localPosition.y;

        m_panelPos = m_goScrollPanel.transform.localPosition;

        m_goGachaPointFull.SetActive(false);
        // LoadEffect hands back the gauge effect through the out parameter, and it stays hidden
        // until a point increase is animated.
        Const.Inst.LoadEffect(Const.EffectType.CharGachaLegendGauge, m_goGachaPointGauge.gameObject, m_goGachaPointGauge.gameObject, out m_effectGachaPointGauge);
        m_effectGachaPointGauge.gameObject.SetActive(false);
    }

    /// <summary>
    /// A percent of 1 or more turns on the legend button and the full marker. Below that the gauge
    /// fills and the bar and effect sit at that height, e.g. height 200 and 0.25 puts them at y 50.
    /// </summary>
    void UpdateGachaPointGauge(float percent)
    {
        if (percent >= 1.0f)
        {
            m_goCharLegendGacha.isEnabled = true;
            m_goGachaPointFull.SetActive(true);
            m_goGachaPointGaugeBar.SetActive(false);
        }
        else
        {
            m_goCharLegendGacha.isEnabled = false;
            m_goGachaPointFull.SetActive(false);
            m_goGachaPointGaugeBar.SetActive(true);

            m_goGachaPointGauge.fillAmount = percent;
            float y = m_goGachaPointGauge.height * percent;
            m_goGachaPointGaugeBar.transform.localPosition = new Vector3(0f, y, 0f);
            m_effectGachaPointGauge.transform.localPosition = new Vector3(0f, y, 0f);
        }
    }

    void LateUpdate()
    {
        if (UserData.Inst.dynamic.gachaPoint != m_lastGachaPoint)
        {
            // Stopping first means a new change restarts the animation from the previous value
            // instead of running two animations at once.
            StopCoroutine("UpdateGachaPointGauage");
            StartCoroutine("UpdateGachaPointGauage", m_lastGachaPoint);

            m_lastGachaPoint = UserData.Inst.dynamic.gachaPoint;
        }

        int leftTime = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree);
        if (leftTime == 0)
        {
            m_goCharGachaFree.SetActive(true);
            m_goCharGachaFreeShowAd.SetActive(false);
        }
        else
        {
            m_goCharGachaFree.SetActive(false);
            m_goCharGachaFreeShowAd.SetActive(true);

            // Ad uses left is the configured maximum minus today's uses, e.g. max 3 with 1 used
            // shows 1/3-style text with 2 left; at 0 the button is disabled.
            int max = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaFreeShowAdCount);
            int curr = max - UserData.Inst.dynamic.charGachaFreeShowAdCount;

            m_goCharGachaFreeShowAdButton.isEnabled = curr > 0;
            m_goCharGachaFreeShowAdCount.SetParam(curr, max);

            int reduceTime = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaFreeShowAdReduceTime);
            // The reduce time is configured in seconds and shown in minutes, e.g. 600 shows 10.
            m_goCharGachaFreeShowAdReduce.SetParam(reduceTime / 60);

            // Seconds are split for display, e.g. 3725 gives 1 hour, 2 minutes, 5 seconds.
            int hour = leftTime / 60 / 60;
            int min = (leftTime / 60) % 60;
            int sec = leftTime % 60;

            m_goCharGachaFreeShowAdLeftTime.SetParam(hour, min, sec);
        }
    }

    IEnumerator UpdateGachaPointGauage(int lastGachaPoint)
    {
        float from = (float)lastGachaPoint;
        float to = (float)UserData.Inst.dynamic.gachaPoint;

        // A drop in points, such as after a legend gacha, jumps straight to the new level without
        // the effect.
        if (to < from)
        {
            int price = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharLegendGachaPointPrice);
            UpdateGachaPointGauge(price == 0 ? 0f : to / (float)price);
            m_effectGachaPointGauge.Stop();
            m_effectGachaPointGauge.gameObject.SetActive(false);
        }
        else
        {
            m_effectGachaPointGauge.gameObject.SetActive(true);
            m_effectGachaPointGauge.Play();

            int gachaPointPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharLegendGachaPointPrice);

            float curr = from;
            // An increase is shown in about five steps 0.1 s apart, e.g. from 20 to 70 with a
            // price of 100 shows 0.2, 0.3, 0.4, 0.5, 0.6 and then the exact 0.7.
            float diff = (to - from) / 5f;
            while (curr < to)
            {
                UpdateGachaPointGauge((float)curr / (float)gachaPointPrice);
                curr += diff;
                yield return new WaitForSeconds(0.1f);
            }

            curr = to;
            UpdateGachaPointGauge(1.0f * (float)to / (float)gachaPointPrice);

            // The effect keeps playing for one second after the gauge reaches its final value.
            yield return new WaitForSeconds(1f);
            m_effectGachaPointGauge.Stop();
            m_effectGachaPointGauge.gameObject.SetActive(false);
        }
    }

    public override void Reload()
    {
        base.Reload();

        int coinPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaCoinPrice);
        m_shopCharPrice.SetParam(coinPrice);

        // Items from the previous Reload are destroyed and the list cleared before rebuilding, so
        // reloading does not duplicate rows.
        for (int i = 0; i < m_shopItemList.Count; ++i)
        {
            NGUITools.DestroyImmediate(m_shopItemList[i].gameObject);
        }
        m_shopItemList.Clear();

        // Keyed by shopOrder so items appear in that order. SortedList.Add throws if two shown
        // items share a shopOrder.
        SortedList<int, CSVInAppPurchaseInfo> items = new SortedList<int, CSVInAppPurchaseInfo>();

        //▣ InAppPurchase
        foreach (var pair in CSVManager.Inst.inAppPurchaseInfo)
        {
            var csv = pair.Value;
            // Only category 1 entries flagged to show in the shop are listed.
            if (csv.itemCategory == 1)
            {
                if (csv.showShop)
                {
                    items.Add(csv.shopOrder, csv);
                }
            }
        }

        int itemNum = 0;
        foreach (var pair in items)
        {
            var csv = pair.Value;
            GameObject obj = NGUITools.AddChild(m_parentShopItem, m_prefabShopItem);
            ShopItem item = obj.GetComponent<ShopItem>();
            // A prefab instance without a ShopItem is left under the parent and not counted in
            // itemNum.
            if (item == null)
            {
                continue;
            }

            // Each item's collider drags the vertical scroll view, and the drag component is added
            // only if the prefab lacks one.
            UIDragScrollViewDouble uiDragScrollView = item.goCollider.gameObject.GetComponent<UIDragScrollViewDouble>();
            if (uiDragScrollView == null)
            {
                uiDragScrollView = item.goCollider.gameObject.AddComponent<UIDragScrollViewDouble>();
            }
            uiDragScrollView.scrollViewVertical = m_goScrollView;

            Color bgColor = Color.white;
            if (m_shopItemCoinBgColor.Length > 0)
            {
                // Background colours repeat in turn, e.g. with 3 colours item 4 gets colour 1.
                bgColor = m_shopItemCoinBgColor[itemNum % m_shopItemCoinBgColor.Length];
            }

            item.Init(itemNum, csv, this, bgColor);
            item.gameObject.SetActive(true);

            m_shopItemList.Add(item);

            ++itemNum;
        }

        UIGrid gridShopItem = m_parentShopItem.GetComponent<UIGrid>();
        if (gridShopItem)
        {
            // The upper background grows by one cell height per item and the lower one moves down
            // by the same amount, e.g. 5 items of 100 add 500 height and move it 500 down.
            m_goShopItemCoinBg00.height = m_shopItemCoinBg00Height + ((int)gridShopItem.cellHeight * items.Count);

            Vector3 posShopItemCoinBg01 = m_goShopItemCoinBg01.transform.localPosition;
            posShopItemCoinBg01.y = m_shopItemCoinBg01PosY - gridShopItem.cellHeight * items.Count;
            m_goShopItemCoinBg01.transform.localPosition = posShopItemCoinBg01;

            gridShopItem.repositionNow = true;
        }

        if (m_shopItemCoinBgColor.Length > 0)
        {
            // The lower background takes the colour that follows the last row, based on
            // items.Count, e.g. 5 items with 3 colours gives index 2.
            int lastItemNum = items.Count % m_shopItemCoinBgColor.Length;
            m_goShopItemCoinBg01.color = m_shopItemCoinBgColor[lastItemNum];
        }

        int legendGachaPointPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharLegendGachaPointPrice);
        // A zero price shows an empty gauge instead of dividing by zero.
        UpdateGachaPointGauge(legendGachaPointPrice == 0 ? 0 : 1.0f * (float)UserData.Inst.dynamic.gachaPoint / (float)legendGachaPointPrice);
    }

    public override void SetPageMyself(bool myself)
    {
        base.SetPageMyself(myself);

        if (!myself)
        {
            // Runs when the page is no longer the current one, so it is reset for the next time it
            // is shown.
            StartCoroutine("InitScrollView");
        }
    }

    IEnumerator InitScrollView()
    {
        // Waits one frame before resetting the scroll view.
        yield return null;

        m_goScrollView.ResetPosition();
        SpringPanel.Begin(m_goScrollPanel.gameObject, m_panelPos, 35f);

        int legendGachaPointPrice = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharLegendGachaPointPrice);

        UpdateGachaPointGauge(legendGachaPointPrice == 0 ? 0 : 1.0f * (float)UserData.Inst.dynamic.gachaPoint / (float)legendGachaPointPrice);
        // Syncing the last point here means LateUpdate will not animate a change that is already
        // shown.
        m_lastGachaPoint = UserData.Inst.dynamic.gachaPoint;
    }

    public void OnClickedPurchaseInApp(CSVInAppPurchaseInfo csv)
    {
        UserData.Inst.PurchaseInApp(csv);
    }

    public void OnClickedPurchaseCharFree()
    {
        // The free gacha is only offered once the cooldown has fully run out.
        int leftTime = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree);
        if (leftTime > 0)
        {
            return;
        }

        PopupManager.Inst.AddPopup(new CharGachaParam(PopupManager.PopupType.CharGacha, this, CharGachaPopup.Type.Free, null), false);
    }

    public void OnClickedPurchaseCharFreeShowAd()
    {
        int leftTime = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree);
        // Ads only shorten an active cooldown; the handler does not check the remaining ad count
        // itself.
        if (leftTime == 0)
        {
            return;
        }

        AdwareManager.Inst.OnClickedShowAd(5, callbackCharGachaFreeShowAd);
    }
    /// <summary>
    /// On a rewarded ad, moves the cooldown start earlier by the reduce time, clamped at 0. It then
    /// schedules a notice for the new remaining time using localized strings, counts the ad use and
    /// saves locally and to the server. Any other result shows an ad error notice.
    /// </summary>
    public static void callbackCharGachaFreeShowAd(AdwareManager.AdResult ret, string errMsg)
    {
        if (ret == AdwareManager.AdResult.RewardOk)
        {
            //▣ 남은 시간 단축
            int chargeStartTime = UserData.Inst.dynamic.GetChargeTime(UserDynamic.ChargeTimeType.CharGachaFree);

            int reduceTime = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaFreeShowAdReduceTime);
            chargeStartTime -= reduceTime;
            if (chargeStartTime < 0) chargeStartTime = 0;

            UserData.Inst.dynamic.SetChargetStartTime(UserDynamic.ChargeTimeType.CharGachaFree, chargeStartTime);

            int leftTime = UserData.Inst.GetChargeLeftTime(UserDynamic.ChargeTimeType.CharGachaFree);
            NotificationManager.SendWithAppIcon(2, TimeSpan.FromSeconds(leftTime), ExLocalization.Instance.GetString("71"), ExLocalization.Instance.GetString("178"), new Color(137f / 255f, 154f / 255f, 162f / 255f));

            ++UserData.Inst.dynamic.charGachaFreeShowAdCount;

            UserData.Inst.Save();
            UserData.Inst.SaveToServer(false);
        }
        else
        {
            PopupManager.Inst.AddShowAdErrorNotice(errMsg, null);
        }
    }

    public void OnClickedPurchaseChar()
    {
        //▣ 캐릭터뽑기
        int needCoin = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharGachaCoinPrice);
        // Not enough coins shows a simple OK notice and opens no popup.
        if (needCoin > UserData.Inst.coin)
        {
            PopupManager.Inst.AddNoticeSimple(Notice.Type.Ok, 15, null, false);
            return;
        }

        PopupManager.Inst.AddPopup(new CharGachaParam(PopupManager.PopupType.CharGacha, this, CharGachaPopup.Type.Normal, null), false);
    }

    public void OnClickedPurchaseCharLegend()
    {
        int needGachaPoint = (int)Const.Inst.GetSystemValue(CSVSystemValue.Key.CharLegendGachaPointPrice);
        // Not enough points returns without any message; the legend button is normally disabled in
        // this case by UpdateGachaPointGauge.
        if (needGachaPoint > UserData.Inst.dynamic.gachaPoint)
        {
            return;
        }

        PopupManager.Inst.AddPopup(new CharGachaParam(PopupManager.PopupType.CharGacha, this, CharGachaPopup.Type.Legend, null), false);
    }
}
