using UnityEngine;

public class CharAni : MonoBehaviour
{
    public enum AnimationState
    {
        Default = 0,
    }

    public void SetAnimation(AnimationState state, bool loop) { throw new System.NotImplementedException(); }
}
