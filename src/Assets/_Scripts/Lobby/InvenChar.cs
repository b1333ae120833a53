/*
 * Drives one character slot in the inventory page. Init stores the character data and parent page
 * and hands the status to InitStatus, which sets icon sprites, name, grade marker and which state
 * overlays and price panel are visible. SetSelect later reads those overlays' active flags to
 * decide highlight and ball visuals, so InitStatus must have run before it. Clicks go to the
 * parent PageChar with the toggled selection and the character key, and the slot's own selection
 * changes only through SetSelect.
 */
using UnityEngine;

public class InvenChar : MonoBehaviour
{
    private CSVCharInfo m_csv;
    private PageChar m_parent;

	public GameObject m_goEquipped;
	public GameObject m_goNoPurchased;
	public GameObject m_goPurchased;
	public GameObject m_goSelected;
	public GameObject m_goSelectedEffect;
	public GameObject m_goEmpty;
	public UISprite[] m_goIcon;
    public UISprite[] m_goIconShadow;
    public GameObject m_goBall;
	public GameObject m_goBallSelected;
	public UISprite[] m_goIconBall;
	public TweenController[] m_goBallTween;

	public GameObject m_goName;
	public UISprite m_goBgName;
	public UILabel m_goNameText;

	public GameObject[] m_goGrade;
	
	public GameObject m_goPurchaseCash;
	public UILabel m_goPurchaseCashPrice;
	public GameObject m_goPurchaseCoin;
	public UILabel m_goPurchaseCoinPrice;

	public BoxCollider m_goCollider;

    /// <summary>
    /// Selection flag that OnClicked reads to request the opposite state; only Init and SetSelect
    /// write it.
    /// </summary>
    private bool m_selected;

    public CSVCharInfo csv
    {
        get
        {
            return m_csv;
        }
    }

    public BoxCollider goCollider
    {
        get { return m_goCollider; }
    }

    /// <summary>
    /// Clears the selection flag before redrawing, so a reused slot starts unselected; each of the
    /// four status cases in InitStatus also turns the selection overlays and selected ball off.
    /// </summary>
    public void Init(Const.InvenCharStatus status, CSVCharInfo csv, PageChar parent)
    {
        m_csv = csv;
        m_parent = parent;
        m_selected = false;

        InitStatus(status);
    }

    public void InitStatus(Const.InvenCharStatus status)
    {
        if (m_csv != null)
        {
            // Icons use the character sprite name plus a fixed _00 suffix.
            string spriteName = string.Format("{0}_00", m_csv.charSpriteName);

            for (int i = 0; i < m_goIcon.Length; ++i)
            {
                m_goIcon[i].spriteName = spriteName;
                m_goIcon[i].MakePixelPerfect();
                m_goIcon[i].transform.localPosition = new Vector3(csv.iconPosX, csv.iconPosY, 0);
                m_goIcon[i].transform.localScale = new Vector3(csv.pageCharScale, csv.pageCharScale, 1);

                // Unpurchased characters are drawn at quarter opacity; every other status keeps
                // full opacity.
                m_goIcon[i].alpha = (status == Const.InvenCharStatus.NoPurchased) ? 0.25f : 1.0f;
            }
            if(status != Const.InvenCharStatus.Purchased || status != Const.InvenCharStatus.Equipped)
            {
                for( int i = 0; i < m_goIconShadow.Length; i++ )
                {
                    m_goIconShadow[i].spriteName = spriteName;
                    m_goIconShadow[i].MakePixelPerfect();
                    // Shadow copies use the same sprite and scale but sit 5 units below the icon.
                    m_goIconShadow[i].transform.localPosition = new Vector3(csv.iconPosX, csv.iconPosY -5,  0);
                    m_goIconShadow[i].transform.localScale = new Vector3(csv.pageCharScale, csv.pageCharScale, 1);

                }
            }

            m_goNameText.SetKey(m_csv.nameKey.ToString());

            for (int i = 0; i < m_goIconBall.Length; ++i)
            {
                m_goIconBall[i].spriteName = csv.ballSpriteName;
            }

            // Assumes at least three grade markers; only the one whose index equals csv.grade is
            // shown, so a grade outside 0 to 2 hides all of them.
            for (int i = 0; i < 3; ++i)
            {
                m_goGrade[i].SetActive((csv.grade == i));
            }
        }
        else
        {
            // Without character data the slot shows no grade marker.
            for (int i = 0; i < 3; ++i)
            {
                m_goGrade[i].SetActive(false);
            }
        }

        switch (status)
        {
            case Const.InvenCharStatus.NoPurchased:
                m_goEquipped.SetActive(false);
                m_goNoPurchased.SetActive(true);
                m_goPurchased.SetActive(false);
                m_goEmpty.SetActive(false);
                m_goSelected.SetActive(false);
                m_goSelectedEffect.SetActive(false);
                m_goBall.SetActive(false);
                m_goBallSelected.SetActive(false);
                m_goName.SetActive(true);

                // Category 5 shows the cash price and 1 the coin price; any other value logs an
                // error and leaves both price panels in their previous state.
                if (m_csv.purchaseItemCategory == 5)
                {
                    m_goPurchaseCash.SetActive(true);
                    m_goPurchaseCoin.SetActive(false);
                    m_goPurchaseCashPrice.SetParam(m_csv.purchasePrice);
                }
                else if (m_csv.purchaseItemCategory == 1)
                {
                    m_goPurchaseCash.SetActive(false);
                    m_goPurchaseCoin.SetActive(true);
                    m_goPurchaseCoinPrice.SetParam(m_csv.purchasePrice);
                }
                else
                {
                    Debug.LogError("[InvenChar] Invalid m_csv.purchaseItemCategory : " + m_csv.purchaseItemCategory);
                }
                break;

            case Const.InvenCharStatus.Purchased:
                m_goEquipped.SetActive(false);
                m_goNoPurchased.SetActive(false);
                m_goPurchased.SetActive(true);
                m_goEmpty.SetActive(false);
                m_goSelected.SetActive(false);
                m_goSelectedEffect.SetActive(false);
                m_goBall.SetActive(true);
                m_goBallSelected.SetActive(false);
                m_goName.SetActive(true);
                m_goPurchaseCash.SetActive(false);
                m_goPurchaseCoin.SetActive(false);
                break;

            case Const.InvenCharStatus.Equipped:
                m_goEquipped.SetActive(true);
                m_goNoPurchased.SetActive(false);
                m_goPurchased.SetActive(false);
                m_goEmpty.SetActive(false);
                m_goSelected.SetActive(false);
                m_goSelectedEffect.SetActive(false);
                m_goBall.SetActive(true);
                m_goBallSelected.SetActive(false);
                m_goName.SetActive(true);
                m_goPurchaseCash.SetActive(false);
                m_goPurchaseCoin.SetActive(false);
                break;

            // An empty slot hides everything except the empty marker, including the name.
            case Const.InvenCharStatus.Empty:
                m_goEquipped.SetActive(false);
                m_goNoPurchased.SetActive(false);
                m_goPurchased.SetActive(false);
                m_goEmpty.SetActive(true);
                m_goSelected.SetActive(false);
                m_goSelectedEffect.SetActive(false);
                m_goBall.SetActive(false);
                m_goBallSelected.SetActive(false);
                m_goName.SetActive(false);
                m_goPurchaseCash.SetActive(false);
                m_goPurchaseCoin.SetActive(false);
                break;
        }
    }

    public void OnClicked()
    {
        // Empty slots have no data and ignore clicks.
        if (m_csv == null)
        {
            return;
        }

        // Requests the opposite of the current selection; m_selected itself is changed only by
        // SetSelect.
        m_parent.OnClickedInvenChar(!m_selected, m_csv.key);
    }

    public void SetSelect(bool select)
    {
        m_selected = select;

        if (m_selected == true)
        {
            // The selected frame appears only for slots that are neither equipped nor empty, that
            // is purchased or unpurchased ones.
            m_goSelected.SetActive((m_goEquipped.activeSelf == false) && (m_goEmpty.activeSelf == false));

            // Owned slots swap the plain ball for the selected ball and replay its open tweens;
            // unowned ones hide both balls.
            if ((m_goEquipped.activeSelf == true) || (m_goPurchased.activeSelf == true))
            {
                m_goSelectedEffect.SetActive(true);
                m_goBall.SetActive(false);
                m_goBallSelected.SetActive(true);

                for (int i = 0; i < m_goBallTween.Length; ++i)
                {
                    m_goBallTween[i].PlayTweenOpenAnim();
                }
            }
            else
            {
                m_goSelectedEffect.SetActive(false);
                m_goBall.SetActive(false);
                m_goBallSelected.SetActive(false);
            }
        }
        else
        {
            m_goSelected.SetActive(false);
            m_goSelectedEffect.SetActive(false);
            // Deselecting restores the plain ball only for owned slots, matching what InitStatus
            // shows for Purchased and Equipped.
            if ((m_goEquipped.activeSelf == true) || (m_goPurchased.activeSelf == true))
            {
                m_goBall.SetActive(true);
                m_goBallSelected.SetActive(false);
            }
            else
            {
                m_goBall.SetActive(false);
                m_goBallSelected.SetActive(false);
            }
        }
    }
}
