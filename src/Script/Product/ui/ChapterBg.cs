/*
 * Exposes the background's road anchors, which Chapter indexes by bonus-stage position to place
 * glow effects.
 */
using UnityEngine;

public class ChapterBg : MonoBehaviour {

    public GameObject[] m_goRoads;

    

    public GameObject[] goRoads {
        get { return m_goRoads; }
    }
}
