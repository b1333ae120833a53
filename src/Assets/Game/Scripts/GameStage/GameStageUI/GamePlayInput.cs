/*
 * Turns NGUI press and drag events on this object into positions local to this transform and
 * forwards them to GameStage.Inst.
 */
using UnityEngine;

public class GamePlayInput : MonoBehaviour  
{
    void OnPress(bool pressOn)
    {
        if(pressOn)
        {
            UICamera.MouseOrTouch t = UICamera.currentTouch;
            if(t == null)
            {
                return;
            }

            // The screen position is converted to world space through the UI camera, then to this
            // transform's local space.
            Vector2 downPos   = UICamera.currentCamera.ScreenToWorldPoint(t.pos);
            Vector2 localPos  = transform.InverseTransformPoint(downPos);

            GameStage.Inst.Press(true, localPos);
        }
        else
        {
            // A release sends no position; Vector2.zero stands in.
            GameStage.Inst.Press(false, Vector2.zero);
        }
    }

    void OnDrag(Vector2 delta)
    {
        UICamera.MouseOrTouch t = UICamera.currentTouch;

        if (t == null)
        {
            Debug.LogError ("[GameStage] OnDrag MouseOrTouch is null!!");
            return;
        }

        Vector2 downPos = UICamera.currentCamera.ScreenToWorldPoint(t.pos);
        Vector2 localPos = transform.InverseTransformPoint(downPos);

        GameStage.Inst.Drag(localPos);
    }
}
