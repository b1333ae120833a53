/*
 * Flies a fireball to a target cell and, on arrival, sets fire infection on the normal box there.
 * Init starts the position tween and trail effect. OnCallbackTweenEnd runs ShowEffectAttack, which
 * stops the trail, infects the box and deactivates the object, keeping isPlaying true until then.
 */
using UnityEngine;
using System.Collections;

public class FireBall : MonoBehaviour {

	#region property
	public GameObject		m_parentEffect;
	public TweenPosition	m_goTweenMove;
	/// <summary>
	/// Infection value; truncated to int when applied.
	/// </summary>
	private float			m_param;
	#endregion
	
	#region variable	
	private EffectParticle m_effectDefault;
	#endregion
	
	#region property2
	public bool isPlaying { get { return m_isPlaying; } }
	#endregion
	
	private Vector2	m_posInBlockListFrom = new Vector2();
	private Vector2	m_posInBlockListTo = new Vector2();

	#region unity event
	void Awake()
	{
		Const.Inst.LoadEffect(Const.EffectType.FireBallDefault, m_parentEffect, GameStage.Inst.effectDepth, out m_effectDefault);
	}
	
	void OnDisable()
	{
		m_isPlaying = false;
	}
	#endregion
	
	//======================================
	
	bool m_isPlaying = false;
	
	#region define method
	public void Init(Vector3 from, Vector3 to, Vector2 posInBlockListFrom, Vector2 posInBlockListTo, float param)
	{		
		
		m_param = param;
		m_posInBlockListFrom = posInBlockListFrom;
		m_posInBlockListTo = posInBlockListTo;		
		
		Vector3 diff = to - from;
		
		//======================================
		float diffLength = diff.magnitude;
		// Speed is 365 units per second; a 730-unit trip takes 2 s.
		float flyDuration = diffLength / 365;
		m_goTweenMove.from = from;
		m_goTweenMove.to = to;
		m_goTweenMove.duration = flyDuration;
		m_goTweenMove.enabled = true;
		m_goTweenMove.ResetToBeginning();
		
		//======================================
		
		m_effectDefault.gameObject.SetActive(true);
		m_effectDefault.Play();
		
	
		//======================================
		m_isPlaying = true;
	}
	
	public void OnCallbackTweenEnd()
	{		
		StartCoroutine("ShowEffectAttack");
	}
	
	IEnumerator ShowEffectAttack()
	{		
		yield return null;
		
		m_effectDefault.Stop();
		m_effectDefault.gameObject.SetActive(false);
		
		
		//======================================
		
		System.Collections.Generic.List<BlockInfo> blockList = GameStage.Inst.BlockList.GetBlockBoxNormalEnableList((int)m_posInBlockListTo.x, (int)m_posInBlockListTo.x, (int)m_posInBlockListTo.y, (int)m_posInBlockListTo.y);
		if(blockList.Count > 0)
		{
			
			BlockBoxNormal boxNormal = (BlockBoxNormal)blockList[0].block;
			if(boxNormal != null)
			{
				boxNormal.SetFireInfection((int)m_param);
			}
			
			// Keeps isPlaying true for 0.7 s longer when a box was infected.
			yield return new WaitForSeconds(0.7f);
		}
		
		//======================================
		
		gameObject.SetActive(false);
		
		m_isPlaying = false;
	}
	#endregion
}
