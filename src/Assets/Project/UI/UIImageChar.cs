/*
 * Shows one character as an atlas sprite, with an optional outline sprite behind it. The sprite
 * name for a character comes from UIImageFont.Inst, and sizes come from that name's atlas entry.
 * This lets GetWidth and GetHeight measure a character without changing what is displayed.
 */
using UnityEngine;

public class UIImageChar : MonoBehaviour {

    public UISprite m_goSprite;
    public UISprite m_goSpriteOutline;

    /// <summary>
    /// Size of the sprite shown now, not of a given character.
    /// </summary>
    public int width { get { return m_goSprite.GetAtlasSprite().width; } }
    public int height { get { return m_goSprite.GetAtlasSprite().height; } }

    public int GetWidth(char value)
    {
        string spriteName = UIImageFont.Inst.GetSpriteName(value);
        // With no sprite name for the character, it measures 0 and adds no width to a label.
        if (spriteName == string.Empty)
            return 0;
        
        UISpriteData sd = m_goSprite.atlas.GetSprite(spriteName);
        return sd.width;
    }

    public int GetHeight(char value)
    {
        string spriteName = UIImageFont.Inst.GetSpriteName(value);
        if (spriteName == string.Empty)
            return 0;

        UISpriteData sd = m_goSprite.atlas.GetSprite(spriteName);
        return sd.height;
    }

    public void Set(int depth, char value, Color color, bool outline, Color outlineColor)
    {
        string spriteName = UIImageFont.Inst.GetSpriteName(value);

        m_goSprite.spriteName = spriteName;
        m_goSprite.color = color;
        m_goSprite.width = m_goSprite.atlas.GetSprite(spriteName).width;
        m_goSprite.height = m_goSprite.atlas.GetSprite(spriteName).height;
        m_goSprite.depth = depth + 1;
        m_goSprite.gameObject.SetActive(true);

        if (outline)
        {
            // The outline is found in the same atlas under the character's sprite name plus
            // "_strok" and sized from its own entry. It sits one depth below the character so it
            // draws behind it.
            m_goSpriteOutline.spriteName = string.Format("{0}_strok", spriteName);
            m_goSpriteOutline.color = outlineColor;
            m_goSpriteOutline.width = m_goSprite.atlas.GetSprite(m_goSpriteOutline.spriteName).width;
            m_goSpriteOutline.height = m_goSprite.atlas.GetSprite(m_goSpriteOutline.spriteName).height;
            m_goSpriteOutline.depth = depth;
            m_goSpriteOutline.gameObject.SetActive(true);
        }
        else
        {
            m_goSpriteOutline.gameObject.SetActive(false);
        }
    }
}
