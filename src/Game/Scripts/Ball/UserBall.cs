using UnityEngine;

public class UserBall : MonoBehaviour
{
    public static float TimeScaleAddAtShowPreBall = 0f;

    public void SetEnableCollisionWallBottom() { throw new System.NotImplementedException(); }
}
