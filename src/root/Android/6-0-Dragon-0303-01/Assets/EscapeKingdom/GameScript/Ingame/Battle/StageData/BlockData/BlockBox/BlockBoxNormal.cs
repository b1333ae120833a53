using UnityEngine;

public class BlockBoxNormal : BlockBox
{
    public void SetFireInfection(int turn) { throw new System.NotImplementedException(); }
}
