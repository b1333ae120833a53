using UnityEngine;
using System.Collections.Generic;

//------------------------------------------------------------------------------
// ExLocalization : the game's texts by key in the current language
//------------------------------------------------------------------------------
public class ExLocalization
{
    // in LanguagePopup's order
    public enum Language
    {
        English = 0,
        Korean,
        Japanese,
        ChineseSimplified,
        ChineseTraditional,
        German,
        French,
        Spanish,
        Italian,
        Portuguese,
        Russian,
        Turkish,
        Thai,
        Indonesian,
        Vietnamese,
        Arabic,
        Dutch,
    }

    // the text table: key<TAB>English[<TAB>Korean...] in Language order; "\n" breaks a line
    private const string TextTablePath = "Localization/Texts";
    private const string PrefsKeyLanguage = "ExLocalization_Language";

    private static ExLocalization m_instance = null;
    private Dictionary<string, string[]> m_texts = null;     // key -> the line's columns

    public static ExLocalization Instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ExLocalization();
            }
            return m_instance;
        }
    }

    // kept in PlayerPrefs across starts; a switch shows the labels' keys in the new language
    public Language CurrentLanguage
    {
        get { return (Language)PlayerPrefs.GetInt(PrefsKeyLanguage, (int)Language.English); }
        set
        {
            PlayerPrefs.SetInt(PrefsKeyLanguage, (int)value);
            PlayerPrefs.Save();
            ExLocalizationLabel.Refresh();
        }
    }

    // the key's text in the current language (English when it has none); the key itself when the table lacks it
    public string GetString(string key)
    {
        if (m_texts == null)
        {
            LoadTexts();
        }

        string[] texts;
        if (m_texts.TryGetValue(key, out texts) == false)
        {
            Debug.LogError("[ExLocalization] GetString, no text for key : " + key);
            return key;
        }

        int column = 1 + (int)CurrentLanguage;
        return (column < texts.Length && texts[column].Length > 0) ? texts[column] : texts[1];
    }

    private void LoadTexts()
    {
        m_texts = new Dictionary<string, string[]>();
        TextAsset asset = Resources.Load(TextTablePath, typeof(TextAsset)) as TextAsset;
        if (asset == null)
        {
            Debug.LogError("[ExLocalization] LoadTexts, no text table : " + TextTablePath);
            return;
        }

        foreach (string line in asset.text.Split('\n'))
        {
            string[] columns = line.TrimEnd('\r').Replace("\\n", "\n").Split('\t');
            if (columns.Length < 2 || line.StartsWith("#"))
            {
                continue;
            }
            m_texts[columns[0]] = columns;
        }
    }
}
