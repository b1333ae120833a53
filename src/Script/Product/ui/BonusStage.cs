/*
 * A clickable bonus-stage marker that checks the user's saved status for its chapter and index
 * every frame, and updates its button, visuals and glow effect when that status changes. Init sets
 * the chapter and index used for the lookup. InitEffect creates the glow particle, which plays
 * only while the status is Enable. A click re-reads the status and opens the reward popup only
 * when it is Enable.
 */
using UnityEngine;

public class BonusStage : MonoBehaviour {
    public UIButton m_button;

    int m_chapterNum;
    int m_index;
    /// <summary>
    /// Starts as None, so the first LateUpdate after Init applies the stored status unless that
    /// status is also None.
    /// </summary>
    Const.BonusStageStatus m_status = Const.BonusStageStatus.None;

    public GameObject m_goLockedOrEnable;   // 열지않았거나 열수있거나
    public GameObject m_goRewarded;         // 보상 받은 상태

    EffectParticle m_particle;

    public void Init(int chapterNum, int index) {
        m_chapterNum = chapterNum;
        m_index = index;

    }

    void LateUpdate() {
        // This runs every frame, but UpdateStatus is called only when the status changes, so the
        // SetActive and Play/Stop calls are not repeated each frame.
        Const.BonusStageStatus status = UserData.Inst.GetBonusStageStatus(m_chapterNum, m_index);
        if (m_status != status) {
            UpdateStatus(status);
        }
    }


    public void InitEffect(GameObject parent, GameObject effectDepth) {
        GameObject prefabEff = CSVManager.Inst.GetEffectPrefab(Const.EffectType.StageBonus);
        GameObject obj = NGUITools.AddChild(parent, prefabEff);
        EffectParticle particle = obj.GetComponent<EffectParticle>();
        particle.goInitTarget = effectDepth;
        particle.InitRenderQ();
        particle.Stop();
        particle.transform.position = transform.position;
        m_particle = particle;

        // The effect may be created after the status has already become Enable. UpdateStatus will
        // not run again in that case, so playback starts here.
        if (m_status == Const.BonusStageStatus.Enable) {
            m_particle.Play();
        }
    }

    public void ReleaseEffect() {
        NGUITools.DestroyImmediate(m_particle.gameObject);
        m_particle = null;
    }

    void UpdateStatus(Const.BonusStageStatus status) {
        m_status = status;
        switch (status) {
            case Const.BonusStageStatus.Locked:

                m_button.isEnabled = false;

                m_goLockedOrEnable.SetActive(true);
                m_goRewarded.SetActive(false);


                // The particle exists only between InitEffect and ReleaseEffect, so a status
                // change outside that window just updates the visuals.
                if (m_particle) {
                    m_particle.Stop();
                }

                break;

            case Const.BonusStageStatus.Enable:
                m_button.isEnabled = true;

                m_goLockedOrEnable.SetActive(true);
                m_goRewarded.SetActive(false);

                if (m_particle) {
                    m_particle.Play();
                }

                break;

            case Const.BonusStageStatus.Rewarded:
                m_button.isEnabled = false;

                m_goLockedOrEnable.SetActive(false);
                m_goRewarded.SetActive(true);

                if (m_particle) {
                    m_particle.Stop();
                }

                break;
        }
    }

    public void OnClicked() {
        // Checks the live status rather than m_status, so a change made earlier in the same frame
        // is respected.
        if (UserData.Inst.GetBonusStageStatus(m_chapterNum, m_index) == Const.BonusStageStatus.Enable) {
            // 여기로온거면 열수있는 상태
            PopupManager.Inst.AddPopup(new BonusStageRewardParam(PopupManager.PopupType.BonusStageReward, m_chapterNum, m_index, null), false);
        }
    }
}
