using UnityEngine;

public class BlockBoxChessKing : BlockBox
{
    public void AddChessPawn(BlockBoxChessPawn pawn) { throw new System.NotImplementedException(); }
}
