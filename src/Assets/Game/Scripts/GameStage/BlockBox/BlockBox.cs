using UnityEngine;

//------------------------------------------------------------------------------
// BlockBox : a block with a duration that the balls count down; the base of the box kinds
//------------------------------------------------------------------------------
public class BlockBox : MonoBehaviour
{
    public UISprite m_goBox;
    public UILabel m_goDuration;

    private BlockInfo m_info;
    private int m_initDuration;
    private int m_duration;

    public BlockInfo info { get { return m_info; } }
    public int initDuration { get { return m_initDuration; } }
    public int duration { get { return m_duration; } }

    /// <summary>
    /// initDuration stays the base that percent hits count from; duration is what is left, and only
    /// it is shown on the label.
    /// </summary>
    public virtual void Init(BlockInfo info, int initDuration, int duration)
    {
        m_info = info;
        m_initDuration = initDuration;
        m_goBox.spriteName = info.csv.name;
        SetDuration(duration);
    }

    // takes count from the duration; true when the box breaks
    public virtual bool Discount(int count)
    {
        // A count larger than what is left takes the duration below zero, and the label shows that
        // value; any result at or under zero breaks the box.
        SetDuration(m_duration - count);
        return m_duration <= 0;
    }

    private void SetDuration(int duration)
    {
        m_duration = duration;
        m_goDuration.text = duration.ToString();
    }

    // the end of a turn: the kinds that act over the turns do it here
    public virtual void NextTurn()
    {
    }
}
