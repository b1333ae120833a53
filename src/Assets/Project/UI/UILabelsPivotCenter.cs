/*
 * Lays several labels out left to right as one row centred on local x = 0, every frame in play.
 * Awake turns each label's pivot into the left pivot of its own row, so a label's x is its left
 * edge.
 */
using UnityEngine;

public class UILabelsPivotCenter : MonoBehaviour {

    public UILabel[] m_goLabels;
    private Transform[] m_trans;

    public float m_spacing;


    void Awake()
    {
        // Every entry must be non-null; pivots are normalised only once here, so pivots changed
        // later are not adjusted.
        m_trans = new Transform[m_goLabels.Length];
        for (int i = 0; i < m_goLabels.Length; i++)
        {
            switch (m_goLabels[i].pivot)
            {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.TopRight:
                m_goLabels[i].pivot = UIWidget.Pivot.TopLeft;
                break;
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Right:
                m_goLabels[i].pivot = UIWidget.Pivot.Left;
                break;
            case UIWidget.Pivot.BottomLeft:
            case UIWidget.Pivot.Bottom:
            case UIWidget.Pivot.BottomRight:
                m_goLabels[i].pivot = UIWidget.Pivot.BottomLeft;
                break;
            }

            m_trans[i] = m_goLabels[i].transform;
        }
    }

    void LateUpdate()
    {
        float fTotalWidth = 0f;
        for (int i = 0; i < m_goLabels.Length; i++)
        {
            fTotalWidth += m_goLabels[i].printedSize.x;
        }
        // Example: widths 30 and 50 with spacing 10 give 90, so the labels start at -45 and -5 and
        // the row ends at 45.
        fTotalWidth += m_spacing * (m_goLabels.Length - 1);

        float posX = -fTotalWidth / 2f;
        for (int i = 0; i < m_goLabels.Length; i++)
        {
            Vector3 pos = m_trans[i].localPosition;
            pos.x = posX;
            m_trans[i].localPosition = pos;

            posX += m_goLabels[i].printedSize.x + m_spacing;
        }
    }
}
