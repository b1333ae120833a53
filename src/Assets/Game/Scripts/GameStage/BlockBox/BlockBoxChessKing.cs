using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// BlockBoxChessKing : every Param04 turns a ChessKingAttack that turns a normal box into its pawn
// (the BlockInfo of Param03) with Param02 percent of the box's first duration more; its pawns fall with it
//------------------------------------------------------------------------------
public class BlockBoxChessKing : BlockBoxAttack
{
    public GameObject m_prefabChessKingAttack;

    private List<BlockBoxChessPawn> m_pawns = new List<BlockBoxChessPawn>();

    public void AddChessPawn(BlockBoxChessPawn pawn)
    {
        m_pawns.Add(pawn);
    }

    public void RemoveChessPawn(BlockBoxChessPawn pawn)
    {
        m_pawns.Remove(pawn);
    }

    protected override void Attack()
    {
        // Pawns are left out, so a box that is already a pawn is never taken again.
        BlockInfo target = GetTarget(false);
        if (target != null)
        {
            GameStage.Inst.GetEffect<ChessKingAttack>(m_prefabChessKingAttack).Init(transform.localPosition, target.block.transform.localPosition, new Vector2(target.x, target.y),
                GetParam(CSVBlockInfo.Param.Param02), CSVManager.Inst.blockInfo[GetParam(CSVBlockInfo.Param.Param03)], this);
        }
    }

    public override bool Discount(int count)
    {
        // The pawns fall only on the hit that breaks the king.
        if (!base.Discount(count))
        {
            return false;
        }
        // Each pawn that breaks removes itself from m_pawns, so the loop runs over a copy. The
        // null test skips pawn objects that Unity has already destroyed.
        foreach (BlockBoxChessPawn pawn in m_pawns.ToArray())
        {
            if (pawn != null)
            {
                // The pawn's whole duration, without sound, so each pawn breaks.
                GameStage.Inst.BlockList.Discount(pawn, pawn.duration, false);
            }
        }
        return true;
    }
}
