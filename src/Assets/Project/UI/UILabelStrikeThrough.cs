/*
 * Stretches and positions a strike-through sprite over a label's printed text, in the editor as
 * well as in play. LateUpdate relays out only when the printed width or either spacing differs
 * from what UpdateUI saved last; UpdateUI hides the sprite for empty text, otherwise sizes it and
 * moves it to the text's horizontal centre.
 */
using UnityEngine;

[ExecuteInEditMode]
public class UILabelStrikeThrough : MonoBehaviour {

    public UILabel m_goLabel;
    public UISprite m_goStrikeThrough;

    private Transform m_transLabel;
    private Transform m_transStrikeThrough;

    public float m_spacingFront;
    public float m_spacingEnd;

    // Previous value
    private float m_lastTextWidth;
    private float m_lastSpacingFront;
    private float m_lastSpacingEnd;

    void Awake()
    {
        // Both references must be assigned; neither is null-checked here or in UpdateUI.
        m_transLabel = m_goLabel.transform;
        m_transStrikeThrough = m_goStrikeThrough.transform;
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

    [ContextMenu("Execute")]
    private void UpdateUI()
    {
        // Save to compare
        m_lastTextWidth = m_goLabel.printedSize.x;
        m_lastSpacingFront = m_spacingFront;
        m_lastSpacingEnd = m_spacingEnd;

        if (m_lastTextWidth == 0f)
        {
            m_goStrikeThrough.gameObject.SetActive(false);
        }
        else
        {
            m_goStrikeThrough.gameObject.SetActive(true);

            float width = m_lastTextWidth + m_lastSpacingFront + m_lastSpacingEnd;
            // Width is the text width plus both spacings, truncated to int: 80 + 5 + 5 = 90.
            m_goStrikeThrough.width = (int)width;

            Vector3 pos = m_transLabel.localPosition;
            switch (m_goLabel.pivot)
            {
            case UIWidget.Pivot.TopLeft:
            case UIWidget.Pivot.Left:
            case UIWidget.Pivot.BottomLeft:
                // Shifts from the label's pivot to the text centre: a left-pivot label at x = 10
                // with width 80 gives 50, a right-pivot one gives -30.
                pos.x += m_lastTextWidth / 2f;
                break;
            case UIWidget.Pivot.Top:
            case UIWidget.Pivot.Center:
            case UIWidget.Pivot.Bottom:
                break;
            case UIWidget.Pivot.TopRight:
            case UIWidget.Pivot.Right:
            case UIWidget.Pivot.BottomRight:
                pos.x -= m_lastTextWidth / 2f;
                break;
            }
            m_transStrikeThrough.localPosition = pos;
        }
    }
}
