// Stand-in for NGUI: scroll views, drag forwarding, grids, NGUITools, UICamera's touches and RealTime.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class RealTime
{
    public static float time { get { return Time.unscaledTime; } }
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public class UIScrollView : MonoBehaviour
{
    /// <summary>
    /// Custom moves like Unrestricted in Drag and like Vertical in Scroll here, whereas in NGUI it
    /// follows the customMovement vector.
    /// </summary>
    public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
    public delegate void OnDragNotification();

    public Movement movement = Movement.Horizontal;
    public bool restrictWithinPanel = true;
    public float scrollWheelFactor = 0.25f;
    [NonSerialized] public OnDragNotification onDragStarted;
    [NonSerialized] public OnDragNotification onDragFinished;

    /// The offset that the last restriction found: how far the content was out of the panel.
    [NonSerialized] public Vector3 lastConstraint;

    bool mPressed;
    bool mDragStarted;
    bool mOriginSet;
    Vector3 mOrigin;
    Vector2 mOriginClip;

    public UIPanel panel { get { return GetComponent<UIPanel>() ?? gameObject.AddComponent<UIPanel>(); } }

    void Awake() { RememberOrigin(); }
    void RememberOrigin()
    {
        if (mOriginSet) return;
        mOriginSet = true;
        mOrigin = transform.localPosition;
        mOriginClip = panel.clipOffset;
    }

    /// Back to where the content started.
    public void ResetPosition()
    {
        RememberOrigin();
        SpringPanel sp = GetComponent<SpringPanel>();
        if (sp != null) sp.enabled = false;
        transform.localPosition = mOrigin;
        panel.clipOffset = mOriginClip;
    }

    public void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        panel.clipOffset = panel.clipOffset - new Vector2(relative.x, relative.y);
    }

    public void Press(bool pressed)
    {
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            SpringPanel sp = GetComponent<SpringPanel>();
            if (sp != null) sp.enabled = false;
            return;
        }
        bool dragged = mPressed && mDragStarted;
        mPressed = false;
        if (restrictWithinPanel) RestrictWithinBounds(false);
        if (dragged) onDragFinished?.Invoke();
    }

    public void Drag()
    {
        if (!mPressed || UICamera.currentTouch == null) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            onDragStarted?.Invoke();
        }
        Vector2 d = UICamera.currentTouch.delta;
        // The content follows the touch delta directly, with no momentum or drag effect, unlike
        // NGUI's scroll view.
        Vector3 offset = movement == Movement.Horizontal ? new Vector3(d.x, 0f, 0f)
            : movement == Movement.Vertical ? new Vector3(0f, d.y, 0f) : new Vector3(d.x, d.y, 0f);
        MoveRelative(offset);
    }

    public void Scroll(float delta)
    {
        Vector3 offset = movement == Movement.Horizontal ? new Vector3(delta * 100f * scrollWheelFactor, 0f, 0f)
            : new Vector3(0f, delta * 100f * scrollWheelFactor, 0f);
        MoveRelative(offset);
    }

    /// Moves the content back inside the panel's clip region; false when it already was.
    public bool RestrictWithinBounds(bool instant)
    {
        if (!Bounds(out Vector2 min, out Vector2 max)) { lastConstraint = Vector3.zero; return false; }
        Vector4 clip = panel.finalClipRegion;
        Vector2 minArea = new Vector2(clip.x - clip.z / 2f, clip.y - clip.w / 2f);
        Vector2 maxArea = new Vector2(clip.x + clip.z / 2f, clip.y + clip.w / 2f);
        Vector2 c = ConstrainRect(min, max, minArea, maxArea);
        if (movement == Movement.Horizontal) c.y = 0f;
        else if (movement == Movement.Vertical) c.x = 0f;
        lastConstraint = new Vector3(c.x, c.y, 0f);
        if (c.sqrMagnitude <= 0.1f) return false;
        if (instant) MoveRelative(lastConstraint);
        else SpringPanel.Begin(gameObject, transform.localPosition + lastConstraint, 13f);
        return true;
    }

    /// The rectangle of the active widgets under the scroll view, in its own space.
    public bool Bounds(out Vector2 min, out Vector2 max)
    {
        min = new Vector2(float.MaxValue, float.MaxValue);
        max = new Vector2(float.MinValue, float.MinValue);
        bool any = false;
        foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
        {
            Vector4 d = w.drawingDimensions;
            foreach (Vector3 corner in new[] { new Vector3(d.x, d.y), new Vector3(d.z, d.w) })
            {
                Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(corner));
                min = new Vector2(Mathf.Min(min.x, p.x), Mathf.Min(min.y, p.y));
                max = new Vector2(Mathf.Max(max.x, p.x), Mathf.Max(max.y, p.y));
                any = true;
            }
        }
        return any;
    }

    public static Vector2 ConstrainRect(Vector2 minRect, Vector2 maxRect, Vector2 minArea, Vector2 maxArea)
    {
        Vector2 offset = Vector2.zero;
        float contentX = maxRect.x - minRect.x, contentY = maxRect.y - minRect.y;
        float areaX = maxArea.x - minArea.x, areaY = maxArea.y - minArea.y;
        if (contentX > areaX) { float diff = contentX - areaX; minArea.x -= diff; maxArea.x += diff; }
        if (contentY > areaY) { float diff = contentY - areaY; minArea.y -= diff; maxArea.y += diff; }
        if (minRect.x < minArea.x) offset.x += minArea.x - minRect.x;
        if (maxRect.x > maxArea.x) offset.x -= maxRect.x - maxArea.x;
        if (minRect.y < minArea.y) offset.y += minArea.y - minRect.y;
        if (maxRect.y > maxArea.y) offset.y -= maxRect.y - maxArea.y;
        return offset;
    }
}

public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    void OnPress(bool pressed) { if (scrollView != null && NGUITools.GetActive(this)) scrollView.Press(pressed); }
    void OnDrag(Vector2 delta) { if (scrollView != null && NGUITools.GetActive(this)) scrollView.Drag(); }
    void OnScroll(float delta) { if (scrollView != null && NGUITools.GetActive(this)) scrollView.Scroll(delta); }
}

/// Lays out its active children in cells, row by row (or column by column).
public class UIGrid : MonoBehaviour
{
    /// <summary>
    /// CellSnap is laid out like Horizontal by Reposition here, whereas NGUI snaps each child to
    /// its nearest cell.
    /// </summary>
    public enum Arrangement { Horizontal, Vertical, CellSnap }
    public delegate void OnReposition();

    public Arrangement arrangement = Arrangement.Horizontal;
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public bool hideInactive = true;
    [NonSerialized] public OnReposition onReposition;

    bool mReposition;
    public bool repositionNow { set { if (value) { mReposition = true; enabled = true; } } }

    void Start() { Reposition(); }
    void Update()
    {
        if (mReposition) Reposition();
        enabled = false;
    }

    public List<Transform> GetChildList()
    {
        var list = new List<Transform>();
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
        }
        return list;
    }

    /// <summary>
    /// Children are placed in child order, with no sorting, pivot offset or smooth animation, all
    /// of which NGUI's grid offers.
    /// </summary>
    public void Reposition()
    {
        mReposition = false;
        int x = 0, y = 0;
        foreach (Transform t in GetChildList())
        {
            float z = t.localPosition.z;
            t.localPosition = arrangement == Arrangement.Vertical
                ? new Vector3(cellWidth * y, -cellHeight * x, z)
                : new Vector3(cellWidth * x, -cellHeight * y, z);
            if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
        }
        onReposition?.Invoke();
    }
}

public static class NGUITools
{
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab);
        if (go != null && parent != null) Attach(go, parent);
        return go;
    }

    static void Attach(GameObject go, GameObject parent)
    {
        Transform t = go.transform;
        t.SetParent(parent.transform, true);
        t.localPosition = Vector3.zero;
        t.localRotation = Quaternion.identity;
        t.localScale = Vector3.one;
        go.layer = parent.layer;
    }

    public static void Destroy(UnityEngine.Object obj)
    {
        if (obj == null) return;
        if (obj is GameObject go) go.transform.SetParent(null, true);
        UnityEngine.Object.Destroy(obj);
    }

    public static void DestroyImmediate(UnityEngine.Object obj)
    {
        if (obj != null) UnityEngine.Object.DestroyImmediate(obj);
    }

    public static bool GetActive(Behaviour mb) { return mb != null && mb.enabled && mb.gameObject.activeInHierarchy; }

    /// Saves bytes to a file in the persistent data folder; null bytes delete it.
    public static bool Save(string fileName, byte[] bytes)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        if (bytes == null) { if (File.Exists(path)) File.Delete(path); return true; }
        try { File.WriteAllBytes(path, bytes); return true; }
        catch (Exception e) { Debug.LogError(e.Message); return false; }
    }

    public static byte[] Load(string fileName)
    {
        string path = Path.Combine(Application.persistentDataPath, fileName);
        return File.Exists(path) ? File.ReadAllBytes(path) : null;
    }
}

/// NGUI's event system. The touch screen is the player's: it sets the current touch and
/// sends OnPress, OnDrag and OnClick through Notify.
public class UICamera : MonoBehaviour
{
    public class MouseOrTouch
    {
        public Vector2 pos;
        public Vector2 lastPos;
        public Vector2 delta;
        public Vector2 totalDelta;
        public GameObject current;
        public GameObject pressed;
        public GameObject dragged;
    }

    public static MouseOrTouch currentTouch;

    static Camera s_camera;
    public static Camera currentCamera
    {
        get
        {
            // Gives a placeholder camera here, whereas in NGUI this is the camera that sent the
            // current event.
            if (s_camera == null) s_camera = UnityStandIn.Prefabs.NewPlaceholder("UICamera").GetComponent<Camera>();
            return s_camera;
        }
    }

    public static void Notify(GameObject go, string funcName, object obj)
    {
        if (go != null && go.activeInHierarchy) go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
    }
}
