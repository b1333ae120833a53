/*
 * Maps single characters to sprite names for image-based number text through one lazily created
 * shared instance. The first access to Inst builds the instance and runs Load, which fills a fixed
 * list of char and sprite pairs and copies it into a dictionary; GetSpriteName then looks
 * characters up there.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ImageCharInfo
{
    public ImageCharInfo(char value, string spriteName)
    {
        this.value = value;
        this.spriteName = spriteName;
    }

    public char value;
    public string spriteName;
}

public class UIImageFont
{
    private System.Collections.Generic.List<ImageCharInfo> m_imageCharInfo = new List<ImageCharInfo>();
    private Dictionary<char, string> m_list = new Dictionary<char, string>();

    private static UIImageFont m_inst = null;
    public static UIImageFont Inst
    {
        get
        {
            // Created on first access only, so Load runs once and the dictionary is filled before
            // any lookup.
            if(m_inst == null)
            {
                m_inst = new UIImageFont();
                m_inst.Load();
            }
            return m_inst;
        }
    }

    private void Load()
    {
        m_imageCharInfo.Add(new ImageCharInfo( '0', "indi_block_count_0" ));
        m_imageCharInfo.Add(new ImageCharInfo( '1', "indi_block_count_1" ));
        m_imageCharInfo.Add(new ImageCharInfo( '2', "indi_block_count_2" ));
        m_imageCharInfo.Add(new ImageCharInfo( '3', "indi_block_count_3" ));
        m_imageCharInfo.Add(new ImageCharInfo( '4', "indi_block_count_4" ));
        m_imageCharInfo.Add(new ImageCharInfo( '5', "indi_block_count_5" ));
        m_imageCharInfo.Add(new ImageCharInfo( '6', "indi_block_count_6" ));
        m_imageCharInfo.Add(new ImageCharInfo( '7', "indi_block_count_7" ));
        m_imageCharInfo.Add(new ImageCharInfo( '8', "indi_block_count_8" ));
        m_imageCharInfo.Add(new ImageCharInfo( '9', "indi_block_count_9" ));
        m_imageCharInfo.Add(new ImageCharInfo( '+', "indi_block_count_get" ));

        // Duplicate characters keep their first sprite name; later entries are logged and dropped.
        for(int i=0 ; i<m_imageCharInfo.Count ; i++)
        {
            if(m_list.ContainsKey(m_imageCharInfo[i].value))
            {
                Debug.LogError(string.Format("[UIImageFont] already has char in ImageCharInfo[{0}] : {1}", i, m_imageCharInfo[i].value));
            }
            else
            {
                m_list.Add(m_imageCharInfo[i].value, m_imageCharInfo[i].spriteName);
            }
        }
    }

    /// <summary>
    /// Returns the mapped sprite name, or logs and returns an empty string for any character not
    /// loaded, such as a letter or '-'; only the ten digits and '+' are mapped.
    /// </summary>
    public string GetSpriteName(char value)
    {
        string spriteName = string.Empty;
        if (m_list.TryGetValue(value, out spriteName))
            return spriteName;

        Debug.LogError("[UIImageFont] Invalid char : " + value);
        return string.Empty;
    }
}
