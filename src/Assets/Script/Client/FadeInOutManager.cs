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

    public void SetFadeOut()
    {
        throw new System.NotImplementedException();
    }

    public void SetFadeIn()
    {
        throw new System.NotImplementedException();
    }

    public void SetLobbyOut()
    {
        throw new System.NotImplementedException();
    }

    public void SetLobbyIn()
    {
        throw new System.NotImplementedException();
    }
}
