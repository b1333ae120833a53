/*
 * Each frame, sets the sorting order of every renderer below this object to one above (front) or
 * one below (back) its target widget's depth, and skips the work while that order is unchanged.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// RenderQueueModifier : draws the renderers below it just in front of (or behind) the target's widget
//------------------------------------------------------------------------------
public class RenderQueueModifier : MonoBehaviour
{
    public enum renderType
    {
        front,
        back,
    }

    public GameObject target;
    public renderType type = renderType.front;

    /// <summary>
    /// Starts at int.MinValue so that the first frame with a widget applies the order.
    /// </summary>
    private int m_lastOrder = int.MinValue;

    void LateUpdate()
    {
        UIWidget widget = (target != null) ? target.GetComponent<UIWidget>() : null;
        if (widget == null)
        {
            return;
        }

        // For example, depth 5 gives 6 for front and 4 for back.
        int order = widget.depth + ((type == renderType.front) ? 1 : -1);
        if (order == m_lastOrder)
        {
            return;
        }

        m_lastOrder = order;
        foreach (Renderer r in GetComponentsInChildren<Renderer>(true))
        {
            r.sortingOrder = order;
        }
    }
}
