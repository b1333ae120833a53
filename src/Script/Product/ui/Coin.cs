/*
 * Shows the user's coin count every frame and opens the lobby shop page when clicked.
 */
using UnityEngine;

public class Coin : MonoBehaviour {
    public UILabel m_goCoinText;

    void LateUpdate() {
        m_goCoinText.SetParam(UserData.Inst.coin);
    }

    public void OnClicked() {
        LobbyStage.Inst.SetPage(LobbyStage.Page.Shop);
    }
}
