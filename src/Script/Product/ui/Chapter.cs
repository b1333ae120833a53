/*
 * Builds one chapter of the stage-select map. It spawns stage and bonus-stage markers at stored
 * local positions, binds them to the chapter's stage-table rows and bonus indices, and loads or
 * unloads the chapter background and bonus glow effects as the chapter is shown or hidden. The
 * expected order is LoadStage to create the markers, then Reload to set the chapter number and
 * data. SetShow(true) then loads the background named by that chapter number and attaches the
 * effects to its road anchors.
 */
using UnityEngine;
using System.Collections.Generic;

public class Chapter : MonoBehaviour {

    // 스테이지 리스트
    public List<StageInfo> stageList {
        get { return m_stageList; }
    }

    int m_chapterNum;
    public List<StageInfo> m_stageList;

    // 보너스스테이지
    public List<BonusStage> m_goStageBonus;

    public GameObject m_prefabStage;
    public GameObject m_parentStage;

    public GameObject m_prefabBonusStage;
    public GameObject m_parentBonusStage;

    public bool m_gameObjectToPosition;
    public bool m_positionToGameObject;

    public List<Vector3> m_stageListPos = new List<Vector3>();
    public List<Vector3> m_stageBonusListPos = new List<Vector3>();

    /// <summary>
    /// Indexed in parallel with m_goStageBonus. True means the bonus stage at that index gets a
    /// glow effect under the matching background road, so the array needs at least as many entries
    /// as there are bonus stages.
    /// </summary>
    public bool[] m_stageBonusGlowEnable;  // 보너스 이펙트 스테이지 있는지 없는지

    bool m_show;                            // 챕터자체 활성화 켜졌는지
    public bool show {
        get { return m_show; }
    }
    public GameObject m_parent;             // 챕터배경 붙일 곳
    ChapterBg m_chapterBg;                  // 챕터배경

    /// <summary>
    /// Disabling the chapter hides it, which destroys its background and glow effects.
    /// </summary>
    void OnDisable() {
        SetShow(false);
    }

    void ReleaseGameObject() {
        for (int i = 0; i < m_stageList.Count; i++) {
            if (m_stageList[i] != null)
                NGUITools.DestroyImmediate(m_stageList[i].gameObject);
        }
        m_stageList.Clear();

        for (int i = 0; i < m_goStageBonus.Count; i++) {
            if (m_goStageBonus[i] != null)
                NGUITools.DestroyImmediate(m_goStageBonus[i].gameObject);
        }
        m_goStageBonus.Clear();
    }
    #region ||----------  Load, Reload Methods  ----------||
    /// <summary>
    /// Earlier markers are destroyed first, so repeated calls do not stack duplicates. One
    /// StageInfo is spawned per entry in m_stageListPos and one BonusStage per entry in
    /// m_stageBonusListPos, in list order.
    /// </summary>
    public void LoadStage() {
        ReleaseGameObject();

        m_stageList.Clear();
        for (int i = 0; i < m_stageListPos.Count; i++) {
            GameObject obj = NGUITools.AddChild(m_parentStage, m_prefabStage);
            Vector3 pos = m_stageListPos[i];
            obj.transform.localPosition = pos;

            m_stageList.Add(obj.GetComponent<StageInfo>());
        }

        m_goStageBonus.Clear();
        for (int i = 0; i < m_stageBonusListPos.Count; i++) {
            GameObject obj = NGUITools.AddChild(m_parentBonusStage, m_prefabBonusStage);
            Vector3 pos = m_stageBonusListPos[i];
            obj.transform.localPosition = pos;

            m_goStageBonus.Add(obj.GetComponent<BonusStage>());
        }
    }

    /// <summary>
    /// Each stage marker forwards drags to the given vertical scroll view. The drag component is
    /// added only if missing, before the stage and bonus data are bound.
    /// </summary>
    public void Reload(int chapterNum, UIScrollView scrollView) {
        m_chapterNum = chapterNum;
        for (int i = 0; i < m_stageList.Count; i++) {
            UIDragScrollViewDouble drag = m_stageList[i].GetComponent<UIDragScrollViewDouble>();
            if( drag == null ) {
                drag = m_stageList[i].gameObject.AddComponent<UIDragScrollViewDouble>();
            }
            drag.scrollViewVertical = scrollView;
        }

        LoadStageInfo();
        LoadStageBonus(chapterNum);
    }

    #endregion

    /// <summary>
    /// Returns false and does nothing when the chapter is already in the requested state, so a
    /// second background is never created.
    /// </summary>
    public bool SetShow(bool show) {
        if (m_show == show) {
            return false;
        }

        m_show = show;
        if (m_show) {
            // {0:00} pads the chapter number to two digits, e.g. chapter 3 loads
            // "Prefabs/LobbyStage/ChapterBg03" from Resources.
            string bgPath = string.Format("Prefabs/LobbyStage/ChapterBg{0:00}", m_chapterNum);
            GameObject bgPrefab = Resources.Load(bgPath) as GameObject;
            GameObject bgObj = NGUITools.AddChild(m_parent, bgPrefab);
            m_chapterBg = bgObj.GetComponent<ChapterBg>();

            LoadStageBonusEffect();

            bgPrefab = null;
            bgObj = null;
        }
        else {
            // Releases effects on the same indices where LoadStageBonusEffect created them,
            // skipping roads that are missing.
            for (int i = 0; i < m_goStageBonus.Count; i++) {
                if (m_chapterBg.goRoads[i] == null) {
                    continue;
                }
                if (m_stageBonusGlowEnable[i] == true) {
                    m_goStageBonus[i].ReleaseEffect();
                }
            }

            if (m_chapterBg != null) {
                NGUITools.DestroyImmediate(m_chapterBg.gameObject);
                m_chapterBg = null;
            }
        }

        return true;
    }

    void LoadStageBonusEffect() {       // 스테이지 로드비동기 다끝나고 불려야함!(예-스테이지선택 카메라가 서서히 이동이 끝나고)
        // 보너스 스테이지 세팅
        for (int i = 0; i < m_goStageBonus.Count; i++) {
            // Road i of the background corresponds to bonus stage i, and that road serves as both
            // the effect's parent and its depth target.
            if (m_chapterBg.goRoads[i] == null) {
                continue;
            }
            if (m_stageBonusGlowEnable[i] == true) {
                m_goStageBonus[i].InitEffect(m_chapterBg.goRoads[i], m_chapterBg.goRoads[i]);
            }
        }
    }

    #region || -------------  UPDATE METHODS  ------------- ||
    public void LoadStageInfo() {
        List<CSVStageTable> group;
        // A chapter with no table group leaves its markers exactly as they were.
        if (CSVManager.Inst.stageTableGroup.TryGetValue(m_chapterNum, out group))
        {
            // On a count mismatch, every marker is hidden first and only the first min(count) are
            // re-enabled. E.g. 10 markers and 8 rows leave markers 8 and 9 hidden.
            if (group.Count != m_stageList.Count)
            {
                Debug.LogError(string.Format("[Chapter] Reload ChapterNum : {0}, CSVStageTable Count Error!! {1}/{2}", m_chapterNum, m_stageList.Count, group.Count));
                for (int i = 0; i < m_stageList.Count; i++)
                {
                    m_stageList[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < m_stageList.Count && i < group.Count; i++)
            {
                m_stageList[i].gameObject.SetActive(true);
                m_stageList[i].SetStageInfo(group[i].stageNum);
            }
        }
    }

    void LoadStageBonus(int chapterNum) {
        for (int i = 0; i < m_goStageBonus.Count; i++) {
            if (m_goStageBonus[i]) {
                // The list position i becomes the bonus index that BonusStage uses for its
                // UserData lookups.
                m_goStageBonus[i].Init(chapterNum, i);
            }
        }
    }

    #endregion ------------------------------------------------------


    #region || -------------  PUBLIC METHODS  ------------- ||
    /// <summary>
    /// Stage 정보를 넣어준다.
    /// </summary>
    /// <param name="stageNum"> CSV에 저장될 Stage번호 </param>
    /// <param name="status"> Stage 상태 </param>
    public void SetStageInfo(int stageNum, Const.StageInfoStatus status) {
        // Only the first marker whose stageNum matches is updated.
        for (int i = 0; i < m_stageList.Count; i++) {
            if (m_stageList[i].stageNum == stageNum) {
                m_stageList[i].SetStageStatus(status);
                break;
            }
        }
    }
    #endregion ------------------------------------------------------

}
