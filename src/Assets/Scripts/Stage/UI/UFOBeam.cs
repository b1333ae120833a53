/*
 * Plays a beam's scale tween and particle effect, then stops and hides the effect 4 seconds later.
 * Calling Init again restarts the coroutine by name, so the timer starts over.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFOBeam : MonoBehaviour
{
#region INSPECTOR
	public EffectParticle					m_goEffect;
	public TweenScale						m_goTween;
#endregion // INSPECTOR


	public void Init()
	{
		m_goTween.enabled = true;
		m_goTween.ResetToBeginning();

		m_goEffect.gameObject.SetActive( true );
		m_goEffect.Play();

		StopCoroutine( "WaitAttackEnd" );
		StartCoroutine( "WaitAttackEnd" );
	}


	IEnumerator WaitAttackEnd()
	{
		yield return new WaitForSeconds( 4.0f );
		m_goEffect.Stop();
		m_goEffect.gameObject.SetActive( false );
	}
}
