/*
 * Draws one stage of the chapter map from the user's saved progress and routes taps on it.
 * SetStageInfo reads the star count and status from UserData and then calls SetStageStatus.
 * SetStageStatus enables the button unless the stage is Locked and shows one of the three status
 * objects. Stars are lit by count but shown only when the stage is Cleared. PlayStage is static
 * and is shared with StageButton.
 */
using UnityEngine;

//------------------------------------------------------------------------------
// StageInfo : a stage on the chapter map: its number, status and stars
//------------------------------------------------------------------------------
public class StageInfo : MonoBehaviour {
    public UIButton m_button;
    public UILabel m_goStageNum;

    public GameObject m_goLocked;
    public GameObject m_goOpen;
    public GameObject m_goCleared;
    public IconStar[] m_goStar;             // the stars of a cleared stage

    int m_stageNum;
    Const.StageInfoStatus m_status = Const.StageInfoStatus.Locked;

    public int stageNum {
        get { return m_stageNum; }
    }

    public void SetStageInfo(int stageNum) {
        m_stageNum = stageNum;
        m_goStageNum.SetParam(stageNum);

        StageData data = UserData.Inst.GetStageData(stageNum);
        // A stage with no saved data counts as zero stars, so every star icon is disabled.
        int starCount = (data != null) ? data.starCount : 0;
        for (int i = 0; i < m_goStar.Length; i++) {
            // With 2 stars and three icons, icons 0 and 1 are enabled and icon 2 is disabled.
            m_goStar[i].SetStatus(i < starCount ? IconStar.Status.Enable : IconStar.Status.Disable);
        }

        SetStageStatus(UserData.Inst.GetStageStatus(stageNum));
    }

    public void SetStageStatus(Const.StageInfoStatus status) {
        m_status = status;
        m_button.isEnabled = (status != Const.StageInfoStatus.Locked);

        m_goLocked.SetActive(status == Const.StageInfoStatus.Locked);
        m_goOpen.SetActive(status == Const.StageInfoStatus.Open);
        m_goCleared.SetActive(status == Const.StageInfoStatus.Cleared);
        for (int i = 0; i < m_goStar.Length; i++) {
            // The enabled or disabled look set in SetStageInfo is kept, but the stars stay hidden
            // for any status other than Cleared.
            m_goStar[i].gameObject.SetActive(status == Const.StageInfoStatus.Cleared);
        }
    }

    // the stage's info popup, whose Play plays it
    public void OnClicked() {
        if (m_status != Const.StageInfoStatus.Locked) {
            // SendMessage finds a ShowStageInfo method on the parent PageChapter by name; with its
            // default options, Unity logs an error if nothing receives it.
            GetComponentInParent<PageChapter>().SendMessage("ShowStageInfo", m_stageNum);
        }
    }

    // as the challenge's Play: no heart opens the heart charge, else the game of the stage
    public static void PlayStage(int stageNum) {
        // Only a count of exactly zero hearts opens the charge popup; otherwise the stage loads
        // before the scene switches to the game.
        if (UserData.Inst.GetHeartCount() == 0) {
            PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.HeartCharge));
            return;
        }

        GameStage.Inst.LoadStage(stageNum);
        StageManager.Inst.ChangeStage(StageManager.StageType.Game);
    }
}
