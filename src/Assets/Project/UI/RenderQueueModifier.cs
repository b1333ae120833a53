using UnityEngine;

public class RenderQueueModifier : MonoBehaviour
{
    public enum renderType
    {
        front,
        back,
    }

    public GameObject target;
    public renderType type = renderType.front;
}
