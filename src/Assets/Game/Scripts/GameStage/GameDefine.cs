//------------------------------------------------------------------------------
// GameDefine : the size of the game board
//------------------------------------------------------------------------------
public static class GameDefine
{
    /// <summary>
    /// Cells per row; each random row takes seven cells from the shuffled list.
    /// </summary>
    public const int BlockListWidth = 7;
    /// <summary>
    /// The last row, index 8, is where a box ends the turn with the continue popup.
    /// </summary>
    public const int BlockListHeight = 9;
    public const float BlockWidth = 154f;
    public const float BlockHeight = 154f;
}
