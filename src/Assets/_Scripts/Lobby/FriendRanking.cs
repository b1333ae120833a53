/*
 * Fills one friend ranking row from a 1-based rank and a StageRankData, choosing badge, avatar and
 * background.
 */
using UnityEngine;

public class FriendRanking : MonoBehaviour {

	public UISprite m_goUserIcon;
	public UITexture m_goUserProfile;
	public UILabel m_goUserName;
	public UILabel m_goGamePoint;

	public GameObject[] m_goRanking;
	public GameObject[] m_goBg;


	public void Init(int rankNum, StageRankData rank) {

		for (int i = 0; i < m_goRanking.Length ; ++i) {
			// Rank 2 keeps only m_goRanking[1] on.
			m_goRanking[i].SetActive(i+1 == rankNum);
		}
			
		if ( rank.profile != null )
		{
			m_goUserProfile.gameObject.SetActive(true);
			m_goUserIcon.gameObject.SetActive(false);
			m_goUserProfile.mainTexture = rank.profile;
		}
		else
		{
			m_goUserProfile.gameObject.SetActive(false);	
			m_goUserIcon.gameObject.SetActive(true);
			m_goUserIcon.spriteName = rank.iconName;
		}	
		
		
		m_goUserName.SetParam(rank.userName);
		m_goGamePoint.SetParam(rank.gamePoint);


        if (m_goBg.Length > 0) {
            // Backgrounds repeat in a cycle: with 3 backgrounds, rank 5 gives (5-1)%3 = 1, the
            // second one; rank 0 gives -1 and shows none.
            int rankIdx = (rankNum - 1) % m_goBg.Length;
            for (int i = 0; i < m_goBg.Length; ++i) {
                m_goBg[i].SetActive(i == rankIdx);
            }
        }
	}
	

}
