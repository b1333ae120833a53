/*
 * Draws the lobby heart bar: up to five heart icons, then exactly one of the full, charge-timer or
 * surplus panels, chosen by heart count.
 */
using UnityEngine;

public class LobbyHeart : MonoBehaviour {
	
	public GameObject[] m_goHearts ;

	public GameObject m_goHeartFull;
	public GameObject m_goHeartTime;
	public GameObject m_goHeartOver;

	public UILabel m_goHeartTimeLeftTime;
	public UILabel m_goHeartOverCount;
	
	private void Awake()
	{
		// The loops below index five hearts, so any other array length is logged at startup.
		if( 5 != m_goHearts.Length )
		{
			Debug.LogError( string.Format("[PageChapter] m_goHearts.Length Error!! {0}/{1}", m_goHearts.Length, 5 ));
		}
	}
	


	public void SetHeartUI(int heartCount, bool showDiscountHeart)
	{
		// Reset
		for( int i = 0 ; i < 5 ; ++i )
		{
			// Counts of five or more light every icon, while 3 lights the first three.
			m_goHearts[i].SetActive( i < heartCount );
		}

		// 하트 UI 그리기
		if( 5 == heartCount )
		{
            if (showDiscountHeart)
            {
                m_goHeartFull.SetActive(false);
                m_goHeartOver.SetActive(true);

                // heartCount is 5 here, so the surplus label shows 0.
                int overCount = heartCount - 5;
                m_goHeartOverCount.SetParam(overCount);
            }
            else
            {
                m_goHeartFull.SetActive(true);
                m_goHeartOver.SetActive(false);
            }
			m_goHeartTime.SetActive(false);
		}
		else if( 5 < heartCount )
		{
			m_goHeartFull.SetActive(false);
			m_goHeartTime.SetActive(false);
			m_goHeartOver.SetActive(true);

			// For example, 7 hearts show a surplus of 2.
			int overCount = heartCount - 5;
			m_goHeartOverCount.SetParam(overCount);
		}
		else
		{
			m_goHeartFull.SetActive(false);
			m_goHeartTime.SetActive(true);
			m_goHeartOver.SetActive(false);

			int leftTime = UserData.Inst.GetHeartChargeLeftTime();
			// Seconds left split into minutes and seconds, so 125 becomes 2 and 5.
			int leftMinute = leftTime / 60;
			int leftMSecond = leftTime % 60;
			m_goHeartTimeLeftTime.SetParam(leftMinute, leftMSecond);
		}
	}
}
