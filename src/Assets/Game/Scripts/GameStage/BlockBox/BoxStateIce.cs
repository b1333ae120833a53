/*
 * Tracks an ice countdown on a box and animates it with two alpha tweens. SetIce arms it at step
 * Half01, each SetNextTurn advances one step, and IsFrozen turns true once the step passes the
 * turn limit. Reset, also run on Awake and OnDisable, clears it all.
 */
using UnityEngine;

public class BoxStateIce : MonoBehaviour {
	
	#region define
	/// <summary>
	/// Steps are handled as plain ints so SetNextTurn can move past Full; values above 2 fall to
	/// the default case.
	/// </summary>
	private enum Step
	{
		None	= -1,
		Half01	= 0,
		Half02	= 1,
		Full	= 2,
	}
	
	private enum TweenStep
	{
		ToHalf = 0,
		ToFull = 1,
	}
	#endregion
	
	#region property
	public TweenAlpha[] m_goTweenStep;	
	#endregion
	
	#region variable		
	private int m_iceTurnMax;	
	private int m_step;
	private int m_stepMax;
	private bool m_isIced;
	#endregion
	
	#region property2
	public int iceTurnMax
	{
		get { return m_iceTurnMax; }			
	}
	
	public int step
	{
		get { return m_step; }			
	}
	#endregion
	
	#region unity event
	void Awake()
	{
		Reset();		
	}
	
	void OnDisable()
	{
		Reset();
	}
	
	public void Reset()
	{
		// With m_isIced false, IsFrozen stays false whatever the step.
		m_stepMax = 1;
		m_isIced = false;
		SetStep((int)Step.None);
	}
	#endregion
	
	//======================================
	
	#region define method
	public void SetStep(int step)
	{
		m_step = step;
		switch((Step)step)
		{
		case Step.None:
			for(int i = 0; i < m_goTweenStep.Length; i++)
			{
				m_goTweenStep[i].gameObject.SetActive(false);
			}
			break;
			
		// Fades the ToHalf overlay in from alpha 0 to 1 over 0.7 seconds.
		case Step.Half01:
			m_goTweenStep[(int)TweenStep.ToHalf].gameObject.SetActive(true);
			m_goTweenStep[(int)TweenStep.ToHalf].from = 0f;
			m_goTweenStep[(int)TweenStep.ToHalf].to = 1f;
			m_goTweenStep[(int)TweenStep.ToHalf].duration = 0.7f;
			m_goTweenStep[(int)TweenStep.ToHalf].enabled = true;
			m_goTweenStep[(int)TweenStep.ToHalf].ResetToBeginning();
			break;
			
		// Half02 leaves the overlays as they are.
		case Step.Half02:
			break;
			
		// Fades ToHalf back out while ToFull fades in, both over 0.7 seconds.
		case Step.Full:
			m_goTweenStep[(int)TweenStep.ToHalf].gameObject.SetActive(true);
			m_goTweenStep[(int)TweenStep.ToHalf].from = 1f;
			m_goTweenStep[(int)TweenStep.ToHalf].to = 0f;
			m_goTweenStep[(int)TweenStep.ToHalf].duration = 0.7f;
			m_goTweenStep[(int)TweenStep.ToHalf].enabled = true;
			m_goTweenStep[(int)TweenStep.ToHalf].ResetToBeginning();
			
			m_goTweenStep[(int)TweenStep.ToFull].gameObject.SetActive(true);
			m_goTweenStep[(int)TweenStep.ToFull].from = 0f;
			m_goTweenStep[(int)TweenStep.ToFull].to = 1f;
			m_goTweenStep[(int)TweenStep.ToFull].duration = 0.7f;
			m_goTweenStep[(int)TweenStep.ToFull].enabled = true;
			m_goTweenStep[(int)TweenStep.ToFull].ResetToBeginning();
			break;
			
		default:
			for(int i = 0; i < m_goTweenStep.Length; i++)
			{
				m_goTweenStep[i].gameObject.SetActive(false);
			}
			break;
		}
	}
	
	public void SetIce(int iceTurnMax)
	{
		m_isIced = true;		
		m_iceTurnMax = iceTurnMax;
		
		m_stepMax = iceTurnMax;
		SetStep((int)Step.Half01);
	}
	
	public void SetNextTurn()
	{
		// Trace with SetIce(2): step 0, then 1, 2 (Full), 3. At 3 the default case hides every
		// overlay and IsFrozen reports true since 3 > 2. Further calls stop advancing because 3 <=
		// 2 fails.
		if(m_step <= m_stepMax)
		{
			SetStep(m_step + 1);
		}
	}
	
	public bool IsIced()
	{
		return m_isIced;
	}
	
	public bool IsFrozen()
	{
		if(m_isIced && m_step > m_stepMax)
		{
			return true;
		}
		
		return false;
	}
	#endregion
}
