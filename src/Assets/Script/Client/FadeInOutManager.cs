using UnityEngine;

//------------------------------------------------------------------------------
// FadeInOutManager : fades between the stages, found by name
//------------------------------------------------------------------------------
public class FadeInOutManager : MonoBehaviour
{
    private static FadeInOutManager m_inst = null;

    public static FadeInOutManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("FadeInOutManager");
                m_inst = go.GetComponent<FadeInOutManager>();
            }
            return m_inst;
        }
    }

    // the cover over the screen that fades in and out
    public UISprite m_goFade;

    private const float FadeTime = 0.5f;    // StageManager waits this long after a fade out
    private const float LobbyTime = 0.7f;   // and this long after the login's fade to the lobby

    public void SetFadeOut()
    {
        Fade(1f, FadeTime);
    }

    public void SetFadeIn()
    {
        Fade(0f, FadeTime);
    }

    public void SetLobbyOut()
    {
        Fade(1f, LobbyTime);
    }

    public void SetLobbyIn()
    {
        Fade(0f, LobbyTime);
    }

    void Fade(float alpha, float duration)
    {
        TweenAlpha tween = UITweener.Begin<TweenAlpha>(m_goFade.gameObject, duration);
        tween.from = m_goFade.alpha;
        tween.to = alpha;
    }
}
