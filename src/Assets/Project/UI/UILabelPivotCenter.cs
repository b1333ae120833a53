/*
 * Keeps two optional objects beside an NGUI label, one before its printed text and one after, each
 * at a set spacing. LateUpdate compares the label's printed width and both spacings with the
 * values last applied. It calls UpdateUI only when one of them has changed. UpdateUI saves the new
 * values and moves only the x of each object.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelPivotCenter : MonoBehaviour {

    public UILabel m_goLabel;

    public GameObject m_goFront;
    public GameObject m_goEnd;

    private Transform m_trans;
    private Transform m_transFront;
    private Transform m_transEnd;

    public float m_spacingFront;
    public float m_spacingEnd;

    // Previous value
    private float m_lastTextWidth;
    private float m_lastSpacingFront;
    private float m_lastSpacingEnd;

    void Awake()
    {
        m_trans = m_goLabel.transform;

        if (m_goFront != null)
            m_transFront = m_goFront.transform;

        if (m_goEnd != null)
            m_transEnd = m_goEnd.transform;
    }

    void LateUpdate ()
    {
        if(m_goLabel.printedSize.x != m_lastTextWidth ||
            m_lastSpacingFront != m_spacingFront ||
            m_lastSpacingEnd != m_spacingEnd)
        {
            UpdateUI();
        }
    }

    /// <summary>
    /// Can also be run by hand from the component's context menu in the editor.
    /// </summary>
    [ContextMenu("Execute")]
    private void UpdateUI()
    {
        // Save to compare
        m_lastTextWidth = m_goLabel.printedSize.x;
        m_lastSpacingFront = m_spacingFront;
        m_lastSpacingEnd = m_spacingEnd;

        // Dynamic left, right
        float left = 0f;
        float right = 0f;
        // Edges are measured from the label's pivot. For a centered label 100 wide with spacing 5
        // on each side, left is -55 and right is 55. A left pivot gives -5 and 105.
        switch (m_goLabel.pivot)
        {
        case UIWidget.Pivot.TopLeft:
        case UIWidget.Pivot.Left:
        case UIWidget.Pivot.BottomLeft:
            left = -m_spacingFront;
            right = m_lastTextWidth + m_spacingEnd;
            break;
        case UIWidget.Pivot.TopRight:
        case UIWidget.Pivot.Right:
        case UIWidget.Pivot.BottomRight:
            left = -m_lastTextWidth - m_spacingFront;
            right = m_spacingEnd;
            break;
        case UIWidget.Pivot.Top:
        case UIWidget.Pivot.Center:
        case UIWidget.Pivot.Bottom:
            left = -m_lastTextWidth / 2f - m_spacingFront;
            right = m_lastTextWidth / 2f + m_spacingEnd;
            break;
        }

        if (m_transFront != null)
        {
            // Y and z keep their current values.
            Vector3 newPos = m_transFront.localPosition;
            newPos.x = left;
            m_transFront.localPosition = newPos;
        }

        if (m_transEnd != null)
        {
            Vector3 newPos = m_transEnd.localPosition;
            newPos.x = right;
            m_transEnd.localPosition = newPos;
        }
    }
}
