/*
 * Plays a dragon-fire projectile. Init aims a particle icon, tweens the object from start to
 * target and runs a trail effect. OnCallbackTweenEnd then swaps to a hit effect for 1.7 seconds
 * and deactivates the object. isPlaying is true from Init until that sequence ends or the object
 * is disabled.
 */
using UnityEngine;
using System.Collections;

public class DragonFire : MonoBehaviour {

	#region property
	public GameObject		m_parentEffect;
	public TweenPosition	m_goTweenMove;
	#endregion
	
	#region variable	
	private EffectParticle m_effectDefault;	
	private EffectParticle m_effectAttack;
	public ParticleSystem m_icon;	
	#endregion
	
	#region property2
	public bool isPlaying { get { return m_isPlaying; } }
	#endregion
	
	#region unity event
	void Awake()
	{
		Const.Inst.LoadEffect(Const.EffectType.DraonFireDefault, m_parentEffect, GameStage.Inst.effectDepth, out m_effectDefault);
		Const.Inst.LoadEffect(Const.EffectType.DraonFireAttack, m_parentEffect, GameStage.Inst.effectDepth, out m_effectAttack);
		
		// Reuses or adds a RenderQueueModifier so the icon renders at the back relative to the
		// stage's top effect depth.
		RenderQueueModifier modifire = m_icon.gameObject.GetComponent<RenderQueueModifier>();
		if(modifire == null)
		{
			modifire = m_icon.gameObject.AddComponent<RenderQueueModifier>();
		}
		modifire.target = GameStage.Inst.m_effectDepthTop;
		modifire.type = RenderQueueModifier.renderType.back;

	}
	
	void OnDisable()
	{
		m_isPlaying = false;
	}
	#endregion
	
	//======================================
	
	bool m_isPlaying = false;
	private Vector2	m_posFrom = new Vector2();
	private Vector2	m_posTo = new Vector2();
	
	#region define method
	public void Init(Vector3 from, Vector3 to)
	{
		m_posFrom = from;
		m_posTo = to;
		
		Vector3 diff = to - from;
		Vector2 refVec = new Vector2(0, 1);
		float angle = Vector2.Angle(refVec, diff);
		// Vector2.Angle is unsigned (0 to 180), so the sign is set from the x direction, giving an
		// angle measured counterclockwise from up.
		if(diff.x > 0)
		{
			angle = -angle;
		}
		
		m_icon.gameObject.SetActive(true);
		// Converts degrees to radians with the sign flipped; aiming right, angle 90 becomes -90,
		// so startRotation is π/2.
		m_icon.startRotation = -(Mathf.PI*2)*angle/360;
		
		//======================================
		
		float diffLength = diff.magnitude;
		// Speed is 1095 units per second; a 2190-unit trip takes 2 seconds.
		float flyDuration = diffLength / 1095;
		m_goTweenMove.from = from;
		m_goTweenMove.to = to;
		m_goTweenMove.duration = flyDuration;
		m_goTweenMove.enabled = true;
		m_goTweenMove.ResetToBeginning();
		
		//======================================
		
		m_effectDefault.gameObject.SetActive(true);
		m_effectDefault.Play();
		
		m_effectAttack.Stop();
		m_effectAttack.gameObject.SetActive(false);
		
		m_isPlaying = true;
	}
	
	public void OnCallbackTweenEnd()
	{		
		StartCoroutine("ShowEffectDiscount");
	}
	
	IEnumerator ShowEffectDiscount()
	{		
		yield return null;
		
		m_effectDefault.Stop();
		m_effectDefault.gameObject.SetActive(false);
		
		m_icon.Stop();
		m_icon.gameObject.SetActive(false);
		
		
		m_effectAttack.gameObject.SetActive(true);
		m_effectAttack.Play();
		
		//======================================
		yield return new WaitForSeconds(1.7f);		
		
		// No yield follows, so the lines below still run in this step after the object is
		// deactivated.
		gameObject.SetActive(false);
		m_effectAttack.Stop();
		m_effectAttack.gameObject.SetActive(false);
		
		m_isPlaying = false;
	}
	#endregion
}
