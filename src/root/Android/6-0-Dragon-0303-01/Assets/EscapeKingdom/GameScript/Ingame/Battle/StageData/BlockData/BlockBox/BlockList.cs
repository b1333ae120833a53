using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// BlockList : the game board, GameDefine.BlockListWidth x BlockListHeight cells
//------------------------------------------------------------------------------
public class BlockList : MonoBehaviour
{
    public List<BlockInfo> GetBlockBoxEnableList(int xMin, int xMax, int yMin, int yMax) { throw new System.NotImplementedException(); }
    public List<BlockInfo> GetBlockBoxNormalEnableList(int xMin, int xMax, int yMin, int yMax) { throw new System.NotImplementedException(); }
    public void SetBlockDiscountPercent(int x, int y, int percent, bool showEffect = true) { throw new System.NotImplementedException(); }
    public GameObject ChangeBlock(int x, int y, CSVBlockInfo csv, int initDuration, int duration) { throw new System.NotImplementedException(); }
}
