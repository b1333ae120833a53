/*
 * Plays a UFO skill animation. Init checks and copies the target columns, builds five beam objects
 * once, hides them, and starts a move-in tween whose duration grows with distance.
 * OnCallbackMoveInTweenEnd then restarts a coroutine. That coroutine plays the beam-create effect,
 * shows a beam pattern chosen by the column count and applies the discount percent to every block
 * in those columns. It then tweens the UFO out. OnCallbackMoveOutTweenEnd hides the object and
 * clears the isPlaying flag that Init set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class UFO : MonoBehaviour
{
	public TweenPosition					m_goTweenMoveIn;
	public TweenPosition					m_goTweenMoveOut;
	public EffectParticle					m_goEffectBeamCreate;
	public GameObject						m_parent;
	public GameObject						m_prefabUFOBeam;
	public UIGrid							m_grid;
	private const int						UFOBeamMax = 5;
	private const int						UFOBeamAttackMax = 3;
	private List<UFOBeam>					m_ufoBeam = new List<UFOBeam>();
	/// <summary>
	/// The row index is the kept column count minus one, and each row marks which of the five beams
	/// are shown; for example, two columns use row 1 and show beams 1 and 3.
	/// </summary>
	private int[,]							UFOBeamAttackEnable = 
	{
		{ 0, 0, 1, 0, 0 },
		{ 0, 1, 0, 1, 0 },
		{ 1, 0, 1, 0, 1 }
	};
	private List<int>						m_attackLineX = new List<int>();
	private int								m_percent = 0;
	private bool							m_isPlaying = false;

	public bool		isPlaying	{ get { return m_isPlaying; } }


	public void Init( Vector3 to, List<int> attackLineX, int percent )
	{
		// invalid
		if( attackLineX.Count == 0 || attackLineX.Count > UFOBeamAttackMax ) {
			Debug.LogError( "[UFO] attackLineX Count Error : " + attackLineX.Count );
			return;
		}
		
		// Copy
		m_attackLineX.Clear();
		for( int i = 0; i < attackLineX.Count; i++ ) {
			int x = attackLineX[ i ];
			// Only columns 0 to 6 are kept; other entries are logged and dropped, so the stored
			// list can be shorter than the input.
			if( x < 0 || x >= 7 ) {
				Debug.LogError( "[UFO] Error attackLineX x:" + x );
				continue;
			}
			m_attackLineX.Add( attackLineX[ i ] );
		}

		m_percent = percent;

		// Make UFO Beam
		if( m_ufoBeam.Count == 0 ) {
			for( int i = 0; i < UFOBeamMax; i++ ) {
				GameObject goChild = NGUITools.AddChild( m_parent, m_prefabUFOBeam );
				UFOBeam ufoBeam = goChild.GetComponent<UFOBeam>();
				m_ufoBeam.Add( ufoBeam );
			}
			m_grid.Reposition();
		}

		// reset beam 
		for( int i = 0; i < UFOBeamMax; i++ ) {
			m_ufoBeam[ i ].gameObject.SetActive( false );
		}

		// Tween MoveIn
		Vector3 from = m_goTweenMoveIn.from;

		Vector3 diff = to - from;
		float distance = diff.magnitude;
		// Duration is distance divided by 839.5 units per second, so a 1679-unit move takes 2
		// seconds.
		float nSpeed = distance / 839.5f;
		m_goTweenMoveIn.from = from;
		m_goTweenMoveIn.to = to;
		m_goTweenMoveIn.duration = nSpeed;
		m_goTweenMoveIn.enabled = true;
		m_goTweenMoveIn.ResetToBeginning();

		// Tween MoveOut
		m_goTweenMoveOut.enabled = false;

		m_isPlaying = true;
	}


	IEnumerator ShowBeamAndAttackAndMoveOut()
	{
		// Activate UFO Begin
		m_goEffectBeamCreate.gameObject.SetActive( true );
		m_goEffectBeamCreate.Play();
		SoundManager.Inst.PlaySfx( Const.SoundType.SkillUfo );

		yield return new WaitForSeconds( 0.5f );

		// Activate Beam, attack
		for( int i = 0; i < UFOBeamMax; i++ ) {
			// The pattern row follows the count of kept columns, not the count passed to Init.
			if( UFOBeamAttackEnable[ m_attackLineX.Count - 1, i ] == 1 ) {
				m_ufoBeam[ i ].gameObject.SetActive( true );
				m_ufoBeam[ i ].Init();
			}
		}

		yield return new WaitForSeconds( 0.2f );

		// Activate UFO End
		m_goEffectBeamCreate.Stop();
		m_goEffectBeamCreate.gameObject.SetActive( false );

		yield return new WaitForSeconds( 0.5f );

		// Attack Update
		for( int i = 0; i < m_attackLineX.Count; i++ ) {
			int x = m_attackLineX[ i ];
			// Each kept column gets the discount on rows 0 to 8.
			for( int y = 0; y < 9; y++ ) {
				GameStage.Inst.BlockList.SetBlockDiscountPercent( x, y, m_percent, false );
			}
		}
		
		yield return new WaitForSeconds( 2.5f );

		// Tween Move Out
		Vector3 to = m_goTweenMoveOut.to;
		// The move-out starts from the current position, so its duration matches the distance
		// actually left to travel.
		Vector3 from = transform.localPosition;

		Vector3 diff = to - from;
		float distance = diff.magnitude;
		float nSpeed = distance / 839.5f;
		m_goTweenMoveOut.from = from;
		m_goTweenMoveOut.to = to;
		m_goTweenMoveOut.duration = nSpeed;
		m_goTweenMoveOut.enabled = true;
		m_goTweenMoveOut.ResetToBeginning();
	}

	public void OnCallbackMoveInTweenEnd()
	{
		// Stopping the coroutine by name first keeps a repeated callback from running two
		// sequences at once.
		StopCoroutine( "ShowBeamAndAttackAndMoveOut" );
		StartCoroutine( "ShowBeamAndAttackAndMoveOut" );
	}

	public void OnCallbackMoveOutTweenEnd()
	{
		gameObject.SetActive( false );
		m_isPlaying = false;
	}
}
