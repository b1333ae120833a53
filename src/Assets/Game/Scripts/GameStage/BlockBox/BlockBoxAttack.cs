using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// BlockBoxAttack : a box that acts every Param04 turns; its BoxIcon shows while it waits,
// hides with its warning in the turn before it acts and starts its attack effect when it acts
//------------------------------------------------------------------------------
public abstract class BlockBoxAttack : BlockBox
{
    public BoxIcon m_goIcon;

    private int m_turn;

    public override void Init(BlockInfo info, int initDuration, int duration)
    {
        base.Init(info, initDuration, duration);
        m_turn = 0;
        m_goIcon.Init();
    }

    /// <summary>
    /// Example with Param04 = 3: turn 1 shows the icon, turn 2 hides it, turn 3 attacks and the
    /// count starts again. With Param04 = 1 the box attacks every turn and the icon is never
    /// hidden.
    /// </summary>
    public override void NextTurn()
    {
        int interval = GetParam(CSVBlockInfo.Param.Param04);
        if (++m_turn >= interval)
        {
            m_turn = 0;
            m_goIcon.SetStartAttack();
            Attack();
        }
        else if (m_turn == interval - 1)
        {
            m_goIcon.SetHide();
        }
        else
        {
            m_goIcon.SetShow();
        }
    }

    protected abstract void Attack();

    /// <summary>
    /// The row's param list must hold an entry at this index.
    /// </summary>
    protected int GetParam(CSVBlockInfo.Param param)
    {
        return info.csv.param[(int)param].Data;
    }

    // a random normal box of the board (a pawn too with withPawn), null when there is none
    protected BlockInfo GetTarget(bool withPawn)
    {
        // The whole board, so any normal box in any row can be chosen.
        List<BlockInfo> list = GameStage.Inst.BlockList.GetBlockBoxNormalEnableList(0, GameDefine.BlockListWidth - 1, 0, GameDefine.BlockListHeight - 1);
        // With withPawn the predicate is false for every entry and nothing is removed.
        list.RemoveAll(target => !withPawn && target.block is BlockBoxChessPawn);
        return list.Count == 0 ? null : list[Random.Range(0, list.Count)];
    }
}
