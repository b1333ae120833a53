using UnityEngine;

public class BlockBoxChessPawn : BlockBoxNormal
{
    public void SetParent(BlockBoxChessKing king) { throw new System.NotImplementedException(); }
}
