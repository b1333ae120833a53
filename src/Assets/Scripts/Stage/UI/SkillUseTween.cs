/*
 * Restarts a skill icon's tweens over the given duration. PlaySelect moves it toward x = 15 and
 * also restarts the scale tween, while PlayLeft moves it toward x = 30 with position only.
 */
using UnityEngine;

public class SkillUseTween : MonoBehaviour
{
	public TweenScale					m_goTweenScale;
	public TweenPosition				m_goTweenPosition;
	private const int					SelectPosX = 15;
	private const int					LeftPosX = 30;
	

	public void PlaySelect( float duration )
	{
		m_goTweenPosition.duration = duration;
		m_goTweenPosition.to = new Vector3( SelectPosX, 0.0f, 0.0f );
		m_goTweenPosition.enabled = true;
		m_goTweenPosition.ResetToBeginning();

		m_goTweenScale.duration = duration;
		m_goTweenScale.enabled = true;
		m_goTweenScale.ResetToBeginning();
	}


	public void PlayLeft( float duration )
	{
		m_goTweenPosition.duration = duration;
		m_goTweenPosition.to = new Vector3( LeftPosX, 0.0f, 0.0f );
		m_goTweenPosition.enabled = true;
		m_goTweenPosition.ResetToBeginning();
	}
}
