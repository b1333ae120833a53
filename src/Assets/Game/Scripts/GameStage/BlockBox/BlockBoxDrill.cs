using UnityEngine;

//------------------------------------------------------------------------------
// BlockBoxDrill : every Param04 turns a DrillMissile from its cell in its direction (blockIndex)
// that cuts the boxes on its way by Param02 percent, Param03 less each box
//------------------------------------------------------------------------------
public class BlockBoxDrill : BlockBoxAttack
{
    public enum Direction
    {
        Up = 0,
        Right,
        Down,
        Left,
    }

    /// <summary>
    /// Angles by Direction index, so this order must follow the enum.
    /// </summary>
    public static readonly float[] DirectionAngle = { 0f, -90f, 180f, 90f };

    public GameObject m_prefabDrillMissile;

    protected override void Attack()
    {
        // The row's blockIndex is cast to Direction, so it must be 0 to 3.
        GameStage.Inst.GetEffect<DrillMissile>(m_prefabDrillMissile).Init(transform.localPosition, new Vector2(info.x, info.y), (Direction)info.csv.blockIndex,
            GetParam(CSVBlockInfo.Param.Param02), GetParam(CSVBlockInfo.Param.Param03));
    }
}
