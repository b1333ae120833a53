using UnityEngine;
using System.Collections;

//------------------------------------------------------------------------------
// BlockBoxDragon : every Param04 turns a DragonFire to a normal box, which cuts it by Param02 percent where it lands
//------------------------------------------------------------------------------
public class BlockBoxDragon : BlockBoxAttack
{
    public GameObject m_prefabDragonFire;

    protected override void Attack()
    {
        // Pawns may be targets.
        BlockInfo target = GetTarget(true);
        if (target != null)
        {
            DragonFire fire = GameStage.Inst.GetEffect<DragonFire>(m_prefabDragonFire);
            fire.Init(transform.localPosition, target.block.transform.localPosition);
            fire.StartCoroutine(Burn(fire, target.x, target.y, GetParam(CSVBlockInfo.Param.Param02)));
        }
    }

    // runs on the fire, which outlives this box
    private static IEnumerator Burn(DragonFire fire, int x, int y, int percent)
    {
        // The hit waits until the fire's move ends. It then strikes whatever box is in that cell,
        // and nothing if the cell is empty by then.
        while (fire.m_goTweenMove.enabled)
        {
            yield return null;
        }
        GameStage.Inst.BlockList.SetBlockDiscountPercent(x, y, percent);
    }
}
