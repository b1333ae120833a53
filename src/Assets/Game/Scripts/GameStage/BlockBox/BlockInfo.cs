using UnityEngine;

//------------------------------------------------------------------------------
// BlockInfo : one cell of the board and the block in it
//------------------------------------------------------------------------------
public class BlockInfo
{
    /// <summary>
    /// x and y must match the cell of BlockList that holds this; MoveDown keeps y in step.
    /// </summary>
    public int x;
    public int y;
    public CSVBlockInfo csv;
    /// <summary>
    /// This is a BlockBox for box kinds and a UISprite for items and coins, as ChangeBlock sets it.
    /// </summary>
    public MonoBehaviour block;
}
