using UnityEngine;

//------------------------------------------------------------------------------
// BlockBoxFire : every Param04 turns a FireBall to a normal box, which burns it over the next Param02 turns
//------------------------------------------------------------------------------
public class BlockBoxFire : BlockBoxAttack
{
    public GameObject m_prefabFireBall;

    protected override void Attack()
    {
        BlockInfo target = GetTarget(true);
        if (target != null)
        {
            // Both cells, this box's and the target's, go with the effect, along with Param02 as
            // the turns of the burn.
            GameStage.Inst.GetEffect<FireBall>(m_prefabFireBall).Init(transform.localPosition, target.block.transform.localPosition,
                new Vector2(info.x, info.y), new Vector2(target.x, target.y), GetParam(CSVBlockInfo.Param.Param02));
        }
    }
}
