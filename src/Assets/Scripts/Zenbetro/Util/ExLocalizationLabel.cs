using System.Collections.Generic;
using System.Runtime.CompilerServices;

//------------------------------------------------------------------------------
// ExLocalizationLabel : the game's localization helpers on NGUI's UILabel
//------------------------------------------------------------------------------
public static class ExLocalizationLabel
{
    private class KeyArgs
    {
        public string key;
        public string format;
        public object[] args = new object[0];
    }

    // the text key each label shows, with the args it was last formatted with
    private static readonly ConditionalWeakTable<UILabel, KeyArgs> m_keys = new ConditionalWeakTable<UILabel, KeyArgs>();

    // shows the text of the key and remembers the key; an empty key leaves the label with no key
    public static void SetKey(this UILabel label, string key)
    {
        m_keys.Remove(label);
        if (string.IsNullOrEmpty(key))
        {
            label.text = string.Empty;
            return;
        }
        m_keys.Add(label, new KeyArgs { key = key });
        label.text = ExLocalization.Instance.GetString(key);
    }

    // formats the key's text with the args; a label with no key formats the text its prefab gave it
    // ("{0}:{1:00}"), or else shows its args
    public static void SetParam(this UILabel label, params object[] args)
    {
        args = args ?? new object[0];
        KeyArgs keyArgs;
        if (m_keys.TryGetValue(label, out keyArgs) == false)
        {
            if (label.text.Contains("{0") == false)
            {
                label.text = string.Join(" ", args);
                return;
            }
            keyArgs = new KeyArgs { format = label.text };
            m_keys.Add(label, keyArgs);
        }
        keyArgs.args = args;
        Show(label, keyArgs);
    }

    // shows each live label's key again in the current language
    public static void Refresh()
    {
        foreach (KeyValuePair<UILabel, KeyArgs> pair in m_keys)
        {
            if (pair.Key != null)
            {
                Show(pair.Key, pair.Value);
            }
        }
    }

    private static void Show(UILabel label, KeyArgs keyArgs)
    {
        string text = keyArgs.key == null ? keyArgs.format : ExLocalization.Instance.GetString(keyArgs.key);
        label.text = keyArgs.args.Length == 0 ? text : string.Format(text, keyArgs.args);
    }
}
