using UnityEngine;

//------------------------------------------------------------------------------
// BlockBoxNormal : a plain box (box, triangle, double boxes); a fire ball may infect it
//------------------------------------------------------------------------------
public class BlockBoxNormal : BlockBox
{
    private int m_fireTurn = 0;

    // the infection burns one of the duration at the end of each of the next turns
    public void SetFireInfection(int turn)
    {
        // A new infection replaces the turns left; it does not add to them.
        m_fireTurn = turn;
    }

    public override void NextTurn()
    {
        if (m_fireTurn > 0)
        {
            --m_fireTurn;
            // The count drops before the hit. The hit can break this box, and then
            // BlockList.Discount removes it.
            GameStage.Inst.BlockList.Discount(this, 1, false);
        }
    }
}
