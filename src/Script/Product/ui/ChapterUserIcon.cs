/*
 * Shows the player's icon on the chapter map, switching from the default image to the Facebook
 * profile picture once the account is linked and the picture is loaded. It also fades in and out
 * through its tweens.
 */
using UnityEngine;

public class ChapterUserIcon : MonoBehaviour {
    public TweenController[]    m_tween;

    public GameObject           m_goDefault;
    public GameObject           m_goFacebook;
    public UITexture            m_goFacebookProfile;

    public void Init() {
        if (UserData.Inst.isFacebookId && UserData.Inst.account.profile != null) {
            m_goDefault.SetActive(false);
            m_goFacebook.SetActive(true);

            m_goFacebookProfile.mainTexture = UserData.Inst.account.profile;
        }
        else {
            m_goDefault.SetActive(true);
            m_goFacebook.SetActive(false);
        }
    }

    /// <summary>
    /// The profile picture can arrive after Init, so this checks each frame until the Facebook view
    /// is active. Nothing here switches it back to the default.
    /// </summary>
    void LateUpdate() {
        if (m_goFacebook.activeSelf == false &&
            UserData.Inst.isFacebookId && UserData.Inst.account.profile != null) {

            m_goDefault.SetActive(false);
            m_goFacebook.SetActive(true);

            m_goFacebookProfile.mainTexture = UserData.Inst.account.profile;
        }
    }

    /// <summary>
    /// Runs the close animation on every tween in the array.
    /// </summary>
    public void PlayAlphaZero() {
        for (int i = 0; i < m_tween.Length; i++) {
            m_tween[i].PlayTweenCloseAnim();
        }
    }

    public void PlayAlphaFull() {
        for (int i = 0; i < m_tween.Length; i++) {
            m_tween[i].PlayTweenOpenAnim();
        }
    }
}
