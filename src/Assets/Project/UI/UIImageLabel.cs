/*
 * Lays out a string as a row of UIImageChar objects made from a prefab under m_parent. SetText
 * grows the m_words pool when the text is longer, fills glyphs in order and deactivates the rest.
 * It then places each glyph by measured width, margin and pivot.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class UIImageLabel : MonoBehaviour {

    public enum Pivot
    {
        Left,
        Center,
        Right
    }

    public GameObject m_parent;
    public GameObject m_prefab;
    public int m_depth;
    public Pivot m_pivot = Pivot.Center;
    public string m_text;
    private string m_lastText;
    public Color m_color = Color.white;
    public int m_margin;
    public bool m_outline;
    public Color m_outlineColor = Color.white;
    public bool m_reset;

    private float m_width;

    private List<UIImageChar> m_words = new List<UIImageChar>();

    #region Interface

    /// <summary>
    /// Setting it lays the text out again only when the value differs from the last text shown.
    /// </summary>
    public string text
    {
        set
        {
            m_text = value;
            if(m_lastText != m_text)
            {
                SetText(m_text);
            }
        }
        get { return m_text; }
    }

    public Pivot pivot
    {
        get
        {
            return m_pivot;
        }
    }

    public Color outlineColor
    {
        set
        {
            m_outlineColor = value;
            SetText(m_text);
        }
    }

    public float width
    {
        get { return m_width; }
    }

    #endregion

    void Awake()
    {
        Reset();
    }

    private void Reset()
    {
        m_text = string.Empty;
        m_lastText = string.Empty;
        m_width = 0f;
        for (int i = 0; i < m_words.Count; i++)
        {
            NGUITools.DestroyImmediate(m_words[i].gameObject);
        }
        m_words.Clear();

        // Also destroys UIImageChar children the pool does not track, so the label starts with no
        // glyphs.
        UIImageChar[] chars = m_parent.GetComponentsInChildren<UIImageChar>();
        for (int i = 0; i < chars.Length; i++)
        {
            NGUITools.DestroyImmediate(chars[i].gameObject);
        }
    }

    public void SetText(string text)
    {
        m_text = text;
        m_lastText = text;

        // The pool only grows. For "abc" with four pooled glyphs, loop is negative, nothing is
        // added, and the fourth glyph is deactivated below. The text must not be null.
        int loop = text.Length - m_words.Count;
        for(int i=0 ; i<loop ; i++)
        {
            GameObject go = NGUITools.AddChild(m_parent, m_prefab);
            m_words.Add(go.GetComponent<UIImageChar>());
        }
        
        // Width is each glyph's width plus the margin, minus one trailing margin. For example,
        // widths 10 and 12 with margin 2 give 12 + 14 - 2 = 24. Empty text with a positive margin
        // goes negative and is clamped to 0.
        m_width = 0f;
        for(int i=0 ; i<m_text.Length ; i++)
        {
            m_width += m_words[i].GetWidth(m_text[i]) + m_margin;
        }

        m_width -= m_margin;
        if (m_width < 0f)
            m_width = 0f;

        // The start x puts the pivot at the origin. With width 24, Center starts at -12 and Right
        // at -24.
        Vector3 pos = new Vector3();
        switch(m_pivot)
        {
        case Pivot.Left:  pos.x = 0f;           break;
        case Pivot.Center: pos.x -= width / 2f;   break;
        case Pivot.Right: pos.x -= width;       break;
        }

        for(int i=0 ; i<m_words.Count ; i++)
        {
            if(i < m_text.Length)
            {
                m_words[i].Set(m_depth, m_text[i], m_color, m_outline, m_outlineColor);
                m_words[i].gameObject.transform.localPosition = pos;
                m_words[i].gameObject.SetActive(true);
                pos.x += m_words[i].GetWidth(m_text[i]) + m_margin;
            }
            else
            {
                m_words[i].gameObject.SetActive(false);
            }
        }
    }
}
