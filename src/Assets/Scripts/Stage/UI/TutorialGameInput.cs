/*
 * Shows one tutorial hint object per input step, indexed by the Step value. Awake logs an error if
 * the array length differs from Max (4) and hides everything, and SetStep then shows only the
 * matching object.
 */
using UnityEngine;


public class TutorialGameInput : MonoBehaviour
{
	public enum Step
	{
		TouchDown =  0,
		DragLeft =  1,
		DragRight =  2,
		TouchOut =  3,
		Max =  4
	}
	public GameObject[]						m_goStep;
	private Step							m_currStep		= Step.Max;
	public GameObject						m_goTouchDownBack;


	public Step currStep	{ get { return m_currStep; } }


	void Awake()
	{
		if( m_goStep.Length != (int)Step.Max ) {
			Debug.LogError( string.Format( "[TutorialGameInput] Check m_goStep.Length {0}/{1}", m_goStep.Length, (int)Step.Max ) );
		}

		Reset();
	}

	public void Reset()
	{
		for( int i = 0; i < m_goStep.Length; i++ ) {
			m_goStep[ i ].SetActive( false );
		}

		m_goTouchDownBack.SetActive( false );
	}

	/// <summary>
	/// Step.Max matches no index, so it hides every hint; the touch-down backdrop shows only for
	/// TouchDown.
	/// </summary>
	public void SetStep( Step step )
	{
		m_currStep = step;
		for( int i = 0; i < m_goStep.Length; i++ ) {
			m_goStep[ i ].SetActive( (i == (int)step) );
		}

		if( m_currStep == Step.TouchDown ) {
			m_goTouchDownBack.SetActive( true );
		}
		else {
			m_goTouchDownBack.SetActive( false );
		}
	}
}
