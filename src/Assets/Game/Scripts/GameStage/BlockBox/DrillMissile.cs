/*
 * Runs a drill missile that travels in a straight line from a box to the grid edge. Init turns the
 * direction into an end cell and screen position, starts a position tween and sounds, then starts
 * AttackDrillMissile. That coroutine walks the grid one cell per SpeedForBlock seconds, in step
 * with the tween. It applies a falling discount percent to each enabled box it passes, then plays
 * an explosion effect and deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DrillMissile : MonoBehaviour {

	#region property
	public GameObject		m_parentEffect;
	public GameObject		m_goIcon;
	public GameObject		m_parentIconEffect;
	public TweenPosition	m_goTweenMove;
	
	/// <summary>
	/// Fixed per shot by Init and read by the coroutine.
	/// </summary>
	private BlockBoxDrill.Direction m_direction;
	private int m_paramDiscountPercent;
	private int m_paramDiffPercent;
	#endregion
	
	#region variable
	private EffectParticle m_effectStart;
	private EffectParticle m_effectDefault;
	private EffectParticle m_effectDestroy;
	#endregion
	
	#region property2
	public bool isPlaying { get { return m_isPlaying; } }
	#endregion
	
	#region unity event
	void Awake()
	{
		Const.Inst.LoadEffect(Const.EffectType.BoxDrillMissileStart, 	m_parentIconEffect, GameStage.Inst.effectDepth, out m_effectStart);
		Const.Inst.LoadEffect(Const.EffectType.BoxDrillMissileDefault, 	m_parentIconEffect, GameStage.Inst.effectDepth, out m_effectDefault);
		Const.Inst.LoadEffect(Const.EffectType.BoxDrillDestroy, 		m_parentEffect, GameStage.Inst.effectDepth, out m_effectDestroy);
	}
	
	void OnDisable()
	{
		m_isPlaying = false;
		
		if(m_soundMoveIdx != -1)
		{
			SoundManager.Inst.StopSfx(m_soundMoveIdx);
		}
	}
	#endregion
	
	//======================================
	
	bool m_isPlaying = false;
	/// <summary>
	/// Seconds per cell: both the tween duration and each coroutine wait use it.
	/// </summary>
	const float SpeedForBlock = 0.5f;
	
	Vector2 m_posInBlockListFrom = new Vector2();
	Vector2 m_posInBlockListTo = new Vector2();
	int m_soundMoveIdx		= -1;
	
	#region define method
	public void Init(Vector3 from, Vector2 posInBlockListFrom, BlockBoxDrill.Direction direction, int paramDiscountPercent, int paramDiffPercent)
	{		
		Vector3 posInBlockListTo = posInBlockListFrom;
		
		// The end cell keeps the start's row or column; the other coordinate is set to a fixed
		// edge index (row 0 or 8, column 0 or 6).
		switch(direction)	
		{
		case BlockBoxDrill.Direction.Up:
			posInBlockListTo.y = 0;
			break;
		case BlockBoxDrill.Direction.Down:
			posInBlockListTo.y = 8;
			break;
		case BlockBoxDrill.Direction.Right:
			posInBlockListTo.x = 6;
			break;
		case BlockBoxDrill.Direction.Left:
			posInBlockListTo.x = 0;
			break;
		}
		
		// Rows grow downward on screen, hence the negative y.
		Vector3 posOnScreenTo = new Vector3(GameDefine.BlockWidth*posInBlockListTo.x, -GameDefine.BlockHeight*posInBlockListTo.y, 0);
		
		m_direction = direction;
		m_posInBlockListFrom = posInBlockListFrom;
		m_posInBlockListTo = posInBlockListTo;
		m_paramDiscountPercent = paramDiscountPercent;
		m_paramDiffPercent = paramDiffPercent;
		
		Vector3 diff = posOnScreenTo - from;
		m_goIcon.SetActive(true);
		m_goIcon.transform.localRotation = Quaternion.identity;
		m_goIcon.transform.Rotate(new Vector3(0f, 0f, BlockBoxDrill.DirectionAngle[(int)direction]));
		
		float diffLength		= diff.magnitude;
		// Half a second per BlockWidth of distance; three block widths give 1.5 s.
		float flyDuration 		= diffLength / GameDefine.BlockWidth * SpeedForBlock;
		
		m_goTweenMove.from = from;
		m_goTweenMove.to = posOnScreenTo;
		
		float flyCount = (m_posInBlockListTo - m_posInBlockListFrom).magnitude;
		m_goTweenMove.duration = flyDuration;
		m_goTweenMove.enabled = true;
		m_goTweenMove.ResetToBeginning();
		
		//======================================
		
		m_effectStart.gameObject.SetActive(true);
		m_effectStart.Play();
		
		m_effectDefault.gameObject.SetActive(true);
		m_effectDefault.Play();
		
		m_effectDestroy.gameObject.SetActive(false);		
		m_effectDestroy.Stop();
		
		SoundManager.Inst.PlaySfx(Const.SoundType.BoxDrillShoot);
		m_soundMoveIdx = SoundManager.Inst.PlaySfx(Const.SoundType.BoxDrillMove);
		
		//======================================
				
		m_isPlaying = true;
		
		StartCoroutine("AttackDrillMissile");
	}
	
	IEnumerator AttackDrillMissile()
	{
		Vector2 add = Vector2.zero;
		switch(m_direction)	
		{
		case BlockBoxDrill.Direction.Up:
			// Up moves to a lower row index, matching the downward screen rows above.
			add.x = 0; add.y = -1;
			break;
		case BlockBoxDrill.Direction.Right:
			add.x = 1; add.y = 0;
			break;
		case BlockBoxDrill.Direction.Down:
			add.x = 0; add.y = 1;
			break;
		case BlockBoxDrill.Direction.Left:
			add.x = -1; add.y = 0;
			break;
		}
		
		Vector2 pos = m_posInBlockListFrom;
		int discountPercent = m_paramDiscountPercent;
		
		while(true)
		{
			// The wait comes before each step, so the first cell checked is the start's neighbour,
			// never the start cell.
			yield return new WaitForSeconds(SpeedForBlock);
			pos = pos + add;
			
			// The loop exits only on leaving the grid. From row 3 going Up, rows 2, 1 and 0 are
			// checked, and the fourth wait reaches row -1 and ends the loop, about 2 s after
			// launch.
			if(pos.x < 0 || pos.x >= GameDefine.BlockListWidth
				|| pos.y < 0 || pos.y >= GameDefine.BlockListHeight)
			{
				Debug.Log(string.Format("[debug] DrillMissile End ({0},{1}) : {2}", (int)pos.x, (int)pos.y, discountPercent));
				break;
			}
			
			List<BlockInfo> blockList = GameStage.Inst.BlockList.GetBlockBoxEnableList((int)pos.x, (int)pos.x, (int)pos.y, (int)pos.y);
			// Empty or disabled cells do not use up the discount.
			if(blockList.Count > 0)
			{
				Debug.Log(string.Format("[debug] DrillMissile Attack ({0},{1}) : {2}", (int)pos.x, (int)pos.y, discountPercent));
				
				GameStage.Inst.BlockList.SetBlockDiscountPercent((int)pos.x, (int)pos.y, discountPercent);
				// With a start of 50 and a diff of 10, successive boxes hit get 50, 40 and 30; the
				// cap at 100 only applies when diff is negative.
				discountPercent = discountPercent - m_paramDiffPercent;
				if(discountPercent > 100)
				{
					discountPercent = 100;
				}
			}
		}
		
		//======================================
		
		yield return null;
		
		// Hides the missile and trail, plays the explosion for 1 s, and swaps the move sound for
		// the explosion sound.
		m_goIcon.SetActive(false);
		
		m_effectStart.gameObject.SetActive(false);
		m_effectStart.Stop();
		
		m_effectDefault.gameObject.SetActive(false);
		m_effectDefault.Stop();
		
		m_effectDestroy.gameObject.SetActive(true);
		m_effectDestroy.Play();
		
		if(m_soundMoveIdx != -1)
		{
			SoundManager.Inst.StopSfx(m_soundMoveIdx);
		}
		SoundManager.Inst.PlaySfx(Const.SoundType.BoxDrillExplosion);
		
		//======================================
		yield return new WaitForSeconds(1.0f);
		
		m_effectDestroy.Stop();
		m_effectDestroy.gameObject.SetActive(false);
		
		gameObject.SetActive(false);
		m_isPlaying = false;
	}
	#endregion
}
