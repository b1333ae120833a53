using System.Runtime.CompilerServices;

//------------------------------------------------------------------------------
// ExLocalizationLabel : the game's localization helpers on NGUI's UILabel
//------------------------------------------------------------------------------
public static class ExLocalizationLabel
{
    // the text key each label shows
    private static readonly ConditionalWeakTable<UILabel, string> m_keys = new ConditionalWeakTable<UILabel, string>();

    // shows the text of the key and remembers the key; an empty key leaves the label with no key
    public static void SetKey(this UILabel label, string key)
    {
        m_keys.Remove(label);
        if (string.IsNullOrEmpty(key))
        {
            label.text = string.Empty;
            return;
        }
        m_keys.Add(label, key);
        label.text = ExLocalization.Instance.GetString(key);
    }

    // formats the key's text with the args; a label with no key shows its args
    public static void SetParam(this UILabel label, params object[] args)
    {
        args = args ?? new object[0];
        string key;
        if (m_keys.TryGetValue(label, out key) == false)
        {
            label.text = string.Join(" ", args);
            return;
        }
        string text = ExLocalization.Instance.GetString(key);
        label.text = args.Length == 0 ? text : string.Format(text, args);
    }
}
