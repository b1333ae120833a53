using UnityEngine;

public class BlockBoxDrill : BlockBox
{
    public enum Direction
    {
        Up = 0,
        Right,
        Down,
        Left,
    }

    public static readonly float[] DirectionAngle = { 0f, -90f, 180f, 90f };
}
