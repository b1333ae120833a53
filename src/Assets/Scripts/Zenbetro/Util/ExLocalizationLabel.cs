//------------------------------------------------------------------------------
// ExLocalizationLabel : the game's localization helpers on NGUI's UILabel
//------------------------------------------------------------------------------
public static class ExLocalizationLabel
{
    // shows the text of the key
    public static void SetKey(this UILabel label, string key)
    {
        throw new System.NotImplementedException();
    }

    // formats the key's text with the args; a label with no key shows its args
    public static void SetParam(this UILabel label, params object[] args)
    {
        throw new System.NotImplementedException();
    }
}
