/*
 * Animates one projectile that flies from a chess-king box to a target cell and turns the box
 * there into a pawn. Init stores the target and starts PlayFlying, which shows a create effect,
 * then a fly effect, then starts a position tween. OnCallbackTweenEnd launches AttackBlock, which
 * swaps the block, links the new pawn to the parent king and deactivates the object. A static
 * counter lets all instances in flight share one fly sound.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ChessKingAttack : MonoBehaviour {

	#region property
	/// <summary>
	/// Percent of the target box's initDuration that is added to its current duration when it
	/// becomes a pawn.
	/// </summary>
	private int m_durationPercent;
	private CSVBlockInfo m_csvChange;
	private BlockBoxChessKing m_parent;	
	
	public GameObject		m_parentEffect;
	public TweenPosition	m_goTweenMove;
	#endregion
	
	#region variable
	private EffectParticle m_effectCreate;
	private EffectParticle m_effectDefault;	
	private EffectParticle m_effectAttack;
	#endregion
	
	#region property2
	public bool isPlaying { get { return m_isPlaying; } }
	#endregion
	
	/// <summary>
	/// Grid cell of the target; cast to int in AttackBlock.
	/// </summary>
	private Vector2 m_posInBlockList = new Vector2();
	
	#region unity event
	void Awake()
	{
		Const.Inst.LoadEffect(Const.EffectType.ChessKingAttackCreate, m_parentEffect, GameStage.Inst.effectDepth, out m_effectCreate);
		Const.Inst.LoadEffect(Const.EffectType.ChessKingAttackDefault, m_parentEffect, GameStage.Inst.effectDepth, out m_effectDefault);
		Const.Inst.LoadEffect(Const.EffectType.ChessKingAttackAttack, m_parentEffect, GameStage.Inst.effectDepth, out m_effectAttack);
	}
	
	void OnDisable()
	{
		// Releases this instance's share of the fly sound, so a disabled projectile does not keep
		// the shared sound alive.
		StopSoundFly();
		m_isPlaying = false;
	}
	#endregion
	
	//======================================
	
	static int m_soundFlyCount = 0;
	static int m_soundFlyIdx = -1;
	int m_soundIdx = -1;
	bool m_isPlaying = false;
	Vector3 m_from;
	Vector3 m_to;
	
	#region define method
	public void Init(Vector3 from, Vector3 to, Vector2 posInBlockList, int durationPercent, CSVBlockInfo csvChange, BlockBoxChessKing parent)
	{
		m_from = from;
		m_to = to;
		m_posInBlockList = posInBlockList;
		m_durationPercent = durationPercent;
		m_csvChange = csvChange;
		m_parent = parent;
		
		transform.localPosition = from;
		
		// Stopping first means a repeated Init restarts the sequence instead of running two
		// copies.
		StopCoroutine("PlayFlying");
		StartCoroutine("PlayFlying");		
	}
	
	IEnumerator PlayFlying()
	{
		m_isPlaying = true;
		
		m_effectCreate.gameObject.SetActive(true);
		m_effectDefault.gameObject.SetActive(false);
		m_effectAttack.gameObject.SetActive(false);
		m_effectCreate.Play();
		SoundManager.Inst.PlaySfx(Const.SoundType.BoxDevilCreate);
		
		//======================================
		yield return new WaitForSeconds(0.4f);
		
		m_effectCreate.Stop();
		m_effectCreate.gameObject.SetActive(false);
		m_effectDefault.gameObject.SetActive(true);
		m_effectDefault.Play();
		PlaySoundFly();
		
		//======================================
		yield return new WaitForSeconds(0.3f);
		
		Vector3 diff = m_to - m_from;
		Vector2 refVec = new Vector2(0, 1);
		float angle = Vector2.Angle(refVec, diff);
		float diffLength = diff.magnitude;
		// Fly speed is 730 units per second; a 365-unit trip tweens for 0.5 s, after the 0.4 s and
		// 0.3 s waits above.
		float flyDuration = diffLength / 730;
		m_goTweenMove.from = m_from;
		m_goTweenMove.to = m_to;
		m_goTweenMove.duration = flyDuration;
		m_goTweenMove.enabled = true;
		m_goTweenMove.ResetToBeginning();
	}
	
	public void OnCallbackTweenEnd()
	{
		StartCoroutine("AttackBlock");
	}
	
	IEnumerator AttackBlock()
	{
		yield return null;
		
		StopSoundFly();
		m_effectDefault.Stop();
		m_effectDefault.gameObject.SetActive(false);
		
		// Queries only the one target cell; when it holds no enabled normal box, the attack is
		// skipped and the object is hidden at once.
		List<BlockInfo> blockList = GameStage.Inst.BlockList.GetBlockBoxNormalEnableList((int)m_posInBlockList.x, (int)m_posInBlockList.x, (int)m_posInBlockList.y, (int)m_posInBlockList.y);
		if(blockList.Count > 0)
		{
			SoundManager.Inst.PlaySfx(Const.SoundType.BoxDevilAttack);		
			m_effectAttack.gameObject.SetActive(true);
			m_effectAttack.Play();
			
			BlockBox box = (BlockBox)blockList[0].block;
			if(box != null)
			{
				int x = (int)m_posInBlockList.x;
				int y = (int)m_posInBlockList.y;												
				int initDuration = box.initDuration;				
				// Integer math: initDuration 15 and percent 33 give 15*33/100 = 4, so duration
				// grows by 4.
				int duration = box.duration + (initDuration*m_durationPercent/100);
				GameObject newPawn = GameStage.Inst.BlockList.ChangeBlock(x, y, m_csvChange, initDuration, duration);
				BlockBoxChessPawn newPawnScript = newPawn.GetComponent<BlockBoxChessPawn>();
				
				if(newPawnScript != null)
				{
					newPawnScript.SetParent(m_parent);
					m_parent.AddChessPawn(newPawnScript);
				}
			}
			
			m_effectAttack.gameObject.SetActive(true);
			m_effectAttack.Play();
			yield return new WaitForSeconds(1.0f);

		}		
		m_effectAttack.Stop();
		m_effectAttack.gameObject.SetActive(false);
		gameObject.SetActive(false);
		
		m_isPlaying = false;
	}
	
	void PlaySoundFly()
	{
		// Only the first projectile in flight starts the sound; later ones reuse its handle.
		if(m_soundFlyCount == 0)
		{
			m_soundFlyIdx = SoundManager.Inst.PlaySfx(Const.SoundType.BoxDevilFly);
		}
		
		m_soundFlyCount++;
		m_soundIdx = m_soundFlyIdx;
	}
	
	void StopSoundFly()
	{
		// An instance that never registered, or has already released, must not decrement the
		// shared count.
		if(m_soundIdx == -1) return;
		
		m_soundIdx = -1;
		m_soundFlyCount--;
		if(m_soundFlyCount < 0)
		{
			m_soundFlyCount = 0;
		}
		
		// The last projectile to release stops the sound.
		if(m_soundFlyCount == 0)
		{
			SoundManager.Inst.StopSfx(m_soundFlyIdx);
		}
	}
	#endregion
}
