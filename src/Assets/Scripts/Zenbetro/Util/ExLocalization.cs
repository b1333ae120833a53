using UnityEngine;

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

    private static ExLocalization m_instance = null;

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

    public Language CurrentLanguage
    {
        get { throw new System.NotImplementedException(); }
        set { throw new System.NotImplementedException(); }
    }

    public string GetString(string key)
    {
        throw new System.NotImplementedException();
    }
}
