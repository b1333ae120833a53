/*
 * Serializable settings for stepping through an atlas's sprites in edit mode. Each SpriteView
 * entry records a sprite name, a position and preview and current flags.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpriteView
{
    public bool noPreview;
    public bool current;
    public string spriteName = string.Empty;
    public Vector3 pos = new Vector3();
}

[ExecuteInEditMode]
public class UISpriteViewer : MonoBehaviour {

    private string m_atlasName;

    public bool m_load;
    public bool m_save;

    public UIAtlas m_goAtlas;
    public bool m_reloadAtlas;
    public UISprite m_goSprite;

    public bool m_left;
    public bool m_right;
    private int m_index;

    public List<SpriteView> m_spriteList;
}
