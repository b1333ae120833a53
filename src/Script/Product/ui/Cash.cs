/*
 * Shows the user's cash every frame and opens the cash shop popup when clicked.
 */
using UnityEngine;

public class Cash : MonoBehaviour {
    public UILabel m_goCashText;

    void LateUpdate() {
        m_goCashText.SetParam(UserData.Inst.cash);
    }

    public void OnClicked() {
        PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.CashShop, null), false);
    }



    
}
