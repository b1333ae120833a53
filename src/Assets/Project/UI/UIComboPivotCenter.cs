/*
 * Lays out an optional front widget, an image label and an optional end widget as one row centred
 * on local x = 0, in the editor as well as in play. LateUpdate relays out only when the label
 * width or either spacing differs from the values UpdateUI saved last, so a change in front or end
 * width alone does not trigger it.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UIComboPivotCenter : MonoBehaviour {

    public UIImageLabel m_goLabel;

    public UIWidget m_goFront;
    public UIWidget m_goEnd;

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
        // Needs m_goLabel assigned; front and end may be left empty, which leaves their transforms
        // null so they are skipped.
        m_trans = m_goLabel.transform;

        if (m_goFront != null)
            m_transFront = m_goFront.transform;

        if (m_goEnd != null)
            m_transEnd = m_goEnd.transform;
    }

    void LateUpdate ()
    {
        if (m_goLabel.width != m_lastTextWidth ||
            m_lastSpacingFront != m_spacingFront ||
            m_lastSpacingEnd != m_spacingEnd)
        {
            UpdateUI();
        }
    }

    [ContextMenu("Execute")]
    private void UpdateUI()
    {
        // Save to compare
        m_lastTextWidth = m_goLabel.width;
        m_lastSpacingFront = m_spacingFront;
        m_lastSpacingEnd = m_spacingEnd;

        // Dynamic left, right
        float frontWVal = 0f;
        float labelWVal = 0f;
        float endWVal = 0f;

        labelWVal = m_goLabel.width;

        if (m_goFront != null)
        {
            // Each side block counts its spacing plus its widget width; a missing widget
            // contributes 0, so the label then takes the whole row.
            frontWVal = m_spacingFront + m_goFront.width;
            m_goFront.pivot = UIWidget.Pivot.Left;
        }

        if (m_goEnd != null)
        {
            endWVal = m_spacingEnd + m_goEnd.width;
            m_goEnd.pivot = UIWidget.Pivot.Right;
        }

        float totalWVal = frontWVal + labelWVal + endWVal;

        // Example: front 20 + spacing 4 = 24, label 100, end 10 + spacing 6 = 16 give a total of
        // 140, so front's left edge sits at -70 and end's right edge at 70; a left-pivot label
        // goes to -46, a right-pivot one to 54, a centre-pivot one to (24 - 16) / 2 = 4, each
        // spanning -46 to 54.
        float totalLeft = -(totalWVal / 2);
        float labelPosX = 0f;
        float totalRight = totalWVal / 2;

        switch (m_goLabel.pivot)
        {
        case UIImageLabel.Pivot.Left:
            labelPosX = totalLeft + frontWVal;
            break;
        case UIImageLabel.Pivot.Right:
            labelPosX = totalRight - endWVal;
            break;
        case UIImageLabel.Pivot.Center:
            labelPosX = (frontWVal - endWVal) / 2f;
            break;
        }

        if (m_trans != null)
        {
            Vector3 newPos = m_trans.localPosition;
            newPos.x = labelPosX;
            m_trans.localPosition = newPos;
        }

        if (m_transFront != null)
        {
            Vector3 newPos = m_transFront.localPosition;
            newPos.x = totalLeft;
            m_transFront.localPosition = newPos;
        }

        if (m_transEnd != null)
        {
            Vector3 newPos = m_transEnd.localPosition;
            newPos.x = totalRight;
            m_transEnd.localPosition = newPos;
        }
    }
}
