/*
 * A coming-soon chapter panel that measures its height once from its background sprite and offers
 * Facebook and challenge buttons.
 */
using UnityEngine;

public class ChapterComing : MonoBehaviour {
    public UISprite m_goBgSprite;

    int m_height;
    public int height {
        get { return m_height; }
    }

    void Awake() {
        // drawingDimensions holds left, bottom, right, top, so w minus y is the drawn height,
        // truncated to an int.
        m_height = (int)(m_goBgSprite.drawingDimensions.w - m_goBgSprite.drawingDimensions.y);
    }

    public void OnClickedFacebook() {
        Application.OpenURL(NetworkManager.Inst.FacebookURL);
    }

    public void OnClickedChallenge() {
        LobbyStage.Inst.SetPage(LobbyStage.Page.Challenge);
    }
}
