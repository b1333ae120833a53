using UnityEngine;

//------------------------------------------------------------------------------
// BlockBoxIce : a box that ices over Param02 turns (BoxStateIce); frozen, it takes no hits for a turn, then ices again
//------------------------------------------------------------------------------
public class BlockBoxIce : BlockBox
{
    public BoxStateIce m_goIce;

    public override void Init(BlockInfo info, int initDuration, int duration)
    {
        base.Init(info, initDuration, duration);
        SetIce();
    }

    public override bool Discount(int count)
    {
        // While frozen, a hit takes nothing and never breaks the box.
        return !m_goIce.IsFrozen() && base.Discount(count);
    }

    public override void NextTurn()
    {
        // A frozen box thaws at the end of its turn and starts icing again.
        if (m_goIce.IsFrozen())
        {
            SetIce();
        }
        else
        {
            m_goIce.SetNextTurn();
        }
    }

    private void SetIce()
    {
        // Reset comes before SetIce so each cycle starts fresh.
        m_goIce.Reset();
        m_goIce.SetIce(info.csv.param[(int)CSVBlockInfo.Param.Param02].Data - 1);
    }
}
