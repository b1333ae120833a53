using UnityEngine;

//------------------------------------------------------------------------------
// CharAni : a character's frame animation in the game (GameCharacter); the frames of a state
// are the sprites <m_spriteName>_<state>_<frame>, m_frameTime seconds each
//------------------------------------------------------------------------------
public class CharAni : MonoBehaviour
{
    public enum AnimationState
    {
        Default = 0,
    }

    public UISprite m_goSprite;
    public string m_spriteName;
    public int m_frameCount = 1;
    public float m_frameTime = 0.1f;

    private AnimationState m_state = AnimationState.Default;
    private bool m_loop = false;
    private float m_startTime = 0f;

    // plays the state's frames from the first; without loop the last frame stays
    public void SetAnimation(AnimationState state, bool loop)
    {
        m_state = state;
        m_loop = loop;
        m_startTime = Time.time;
        UpdateFrame();
    }

    void Update()
    {
        UpdateFrame();
    }

    private void UpdateFrame()
    {
        int frame = (int)((Time.time - m_startTime) / m_frameTime);
        frame = m_loop ? frame % m_frameCount : Mathf.Min(frame, m_frameCount - 1);
        m_goSprite.spriteName = string.Format("{0}_{1:00}_{2:00}", m_spriteName, (int)m_state, frame);
    }
}
