using UnityEngine;

//------------------------------------------------------------------------------
// BlockBoxChessPawn : a normal box that a chess king took; it leaves its king when it breaks
//------------------------------------------------------------------------------
public class BlockBoxChessPawn : BlockBoxNormal
{
    private BlockBoxChessKing m_parent;

    public void SetParent(BlockBoxChessKing king)
    {
        m_parent = king;
    }

    public override bool Discount(int count)
    {
        // Only a pawn that breaks unhooks itself, so the king's list keeps the pawns still
        // standing.
        if (!base.Discount(count))
        {
            return false;
        }
        // A pawn with no king set just breaks.
        if (m_parent != null)
        {
            m_parent.RemoveChessPawn(this);
        }
        return true;
    }
}
