using UnityEngine;

public class SelectLanguage : MonoBehaviour
{
    public float renderHeight
    {
        get { throw new System.NotImplementedException(); }
    }

    public void Init(ExLocalization.Language language, LanguagePopup popup)
    {
        throw new System.NotImplementedException();
    }
}
