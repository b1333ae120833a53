// Stand-in for NGUI: widgets (labels, sprites, textures), atlases, panels, buttons and callbacks.
// Nothing is drawn: widgets keep their size, depth, colour, alpha, pivot, text and sprite names.
using System;
using System.Collections.Generic;
using UnityEngine;

[assembly: UnityStandIn.StandInAssembly]

/// <summary>
/// Holds only a target and a method name. NGUI's EventDelegate can also carry parameters and
/// one-shot entries, and its Execute removes those entries once it has called them.
/// </summary>
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;

    EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName) { this.target = target; this.methodName = methodName; }

    public void Execute()
    {
        if (target != null && !string.IsNullOrEmpty(methodName)) UnityStandIn.Engine.Invoke(target, methodName, null);
    }

    public static void Execute(List<EventDelegate> list)
    {
        if (list == null) return;
        foreach (EventDelegate d in list.ToArray()) d?.Execute();
    }
}

public class UIWidget : MonoBehaviour
{
    public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

    [SerializeField] protected int mWidth = 100;
    [SerializeField] protected int mHeight = 100;
    [SerializeField] protected int mDepth;
    [SerializeField] protected Color mColor = Color.white;
    [SerializeField] protected Pivot mPivot = Pivot.Center;

    public int width { get { return mWidth; } set { mWidth = Math.Max(2, value); } }
    public int height { get { return mHeight; } set { mHeight = Math.Max(2, value); } }
    public int depth { get { return mDepth; } set { mDepth = value; } }
    public Color color { get { return mColor; } set { mColor = value; } }
    public float alpha { get { return mColor.a; } set { mColor.a = value; } }
    public Pivot pivot { get { return mPivot; } set { mPivot = value; } }
    public virtual Texture mainTexture { get; set; }

    /// The widget's rectangle around its pivot: (left, bottom, right, top).
    public Vector4 drawingDimensions
    {
        get
        {
            Vector2 offset = pivotOffset;
            float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight;
            return new Vector4(x0, y0, x0 + mWidth, y0 + mHeight);
        }
    }

    /// 0..1 position of the pivot inside the widget, from the bottom left.
    public Vector2 pivotOffset
    {
        get
        {
            float x = mPivot == Pivot.TopLeft || mPivot == Pivot.Left || mPivot == Pivot.BottomLeft ? 0f
                : mPivot == Pivot.TopRight || mPivot == Pivot.Right || mPivot == Pivot.BottomRight ? 1f : 0.5f;
            float y = mPivot == Pivot.BottomLeft || mPivot == Pivot.Bottom || mPivot == Pivot.BottomRight ? 0f
                : mPivot == Pivot.TopLeft || mPivot == Pivot.Top || mPivot == Pivot.TopRight ? 1f : 0.5f;
            return new Vector2(x, y);
        }
    }

    public void SetDimensions(int w, int h) { width = w; height = h; }
    /// <summary>
    /// This does nothing in the stub. NGUI's UIWidget rounds the local position to whole units and
    /// sets the local scale to plus or minus one on each axis.
    /// </summary>
    public virtual void MakePixelPerfect() { }
}

public class UILabel : UIWidget
{
    [SerializeField] string mText = string.Empty;
    [SerializeField] int mFontSize = 30;
    [SerializeField] int mSpacingX;

    public string text { get { return mText; } set { mText = value ?? string.Empty; } }

    /// The size the text takes: each character half the font size wide, one font size per line.
    public Vector2 printedSize
    {
        get
        {
            if (mText.Length == 0) return Vector2.zero;
            string[] lines = mText.Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * (mFontSize * 0.5f + mSpacingX), lines.Length * mFontSize);
        }
    }
    public override void MakePixelPerfect()
    {
        Vector2 size = printedSize;
        width = Mathf.CeilToInt(size.x);
        height = Mathf.CeilToInt(size.y);
    }
}

public class UISpriteData
{
    public string name = "Sprite";
    public int width, height;
}

/// A blank atlas: the project ships no art, so every sprite name gives a sprite of one size.
public class UIAtlas : MonoBehaviour
{
    public const int DefaultSpriteSize = 64;
    [NonSerialized] readonly Dictionary<string, UISpriteData> m_sprites = new Dictionary<string, UISpriteData>();


    /// <summary>
    /// NGUI returns null for a name the atlas does not hold. Here an unknown name gets a new
    /// DefaultSpriteSize square entry, and later calls return that same entry.
    /// </summary>
    public UISpriteData GetSprite(string name)
    {
        if (string.IsNullOrEmpty(name)) return null;
        if (!m_sprites.TryGetValue(name, out UISpriteData sd))
            m_sprites[name] = sd = new UISpriteData { name = name, width = DefaultSpriteSize, height = DefaultSpriteSize };
        return sd;
    }
}

public class UISprite : UIWidget
{
    [SerializeField] string mSpriteName = string.Empty;
    [SerializeField] float mFillAmount = 1f;
    [SerializeField] UIAtlas mAtlas;

    public string spriteName { get { return mSpriteName; } set { mSpriteName = value ?? string.Empty; } }
    public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

    static UIAtlas s_blankAtlas;

    /// The sprite's atlas; a sprite that has none uses the blank one.
    public UIAtlas atlas
    {
        get
        {
            if (mAtlas != null) return mAtlas;
            if (s_blankAtlas == null) s_blankAtlas = UnityStandIn.Prefabs.NewPlaceholder("BlankAtlas").GetComponent<UIAtlas>();
            return s_blankAtlas;
        }
    }
    public UISpriteData GetAtlasSprite() { return atlas.GetSprite(mSpriteName); }
    public override void MakePixelPerfect()
    {
        UISpriteData sd = GetAtlasSprite();
        if (sd != null) SetDimensions(sd.width, sd.height);
    }
}

public class UITexture : UIWidget
{
    [SerializeField] Texture mTexture;
    public override Texture mainTexture { get { return mTexture; } set { mTexture = value; } }
    public override void MakePixelPerfect()
    {
        if (mTexture != null) SetDimensions(mTexture.width, mTexture.height);
    }
}

public class UIPanel : MonoBehaviour
{
    [SerializeField] int mDepth;
    [SerializeField] float mAlpha = 1f;
    [SerializeField] Vector2 mClipOffset;
    [SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 1080f, 1920f);     // centre x, centre y, width, height

    public int depth { get { return mDepth; } set { mDepth = value; } }
    public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
    public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }
    /// The clip region's height.
    public float height { get { return mClipRange.w; } }
    public Vector4 finalClipRegion
    {
        get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
    }
}

public class UIButton : MonoBehaviour
{
    public static UIButton current;

    [SerializeField] bool mIsEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    /// <summary>
    /// NGUI reads this from whether the button's collider is enabled, and setting it turns that
    /// collider on or off. This stub keeps a flag of its own instead.
    /// </summary>
    public bool isEnabled { get { return mIsEnabled && enabled; } set { mIsEnabled = value; } }

    void OnClick()
    {
        if (!isEnabled) return;
        current = this;
        EventDelegate.Execute(onClick);
        current = null;
    }
}
