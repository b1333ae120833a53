/*
 * Drives a box's icon display: two icon objects (shown and hidden form) plus up to three particle
 * effects, one per Effect value. Awake loads the effects once. Init/SetShow, SetHide and
 * SetStartAttack each choose which icon is visible and call ShowEffect, so at most one effect
 * plays at a time.
 */
using UnityEngine;

public class BoxIcon : MonoBehaviour {
		
	#region define
	/// <summary>
	/// Values double as indices into m_effectType, m_effectPos and m_effect; Max is the slot count,
	/// 3.
	/// </summary>
	private enum Effect
	{
		Default = 0,
		StartAttack = 1,
		DestroyBefore = 2,
		
		Max,
	}
	#endregion

	#region property
	public GameObject		m_effectParent;
	public Const.EffectType[]	m_effectType;
	public Vector3[]		m_effectPos;
	#endregion

	#region variable
	private EffectParticle[] m_effect = new EffectParticle[(int)Effect.Max];
	
	public GameObject		m_showIcon;
	public GameObject		m_hideIcon;
	#endregion
	
	#region unity event
	void Awake()
	{
		// A wrong length is only logged; the loop below still reads all three slots of both
		// arrays.
		if(m_effectType.Length != (int)Effect.Max)
		{
			Debug.LogError(string.Format("[BoxIcon] Error m_effectType.Length {0}/{1}", m_effectType.Length, (int)Effect.Max));
		}
		if(m_effectPos.Length != (int)Effect.Max)
		{
			Debug.LogError(string.Format("[BoxIcon] Error m_effectPos.Length {0}/{1}", m_effectPos.Length, (int)Effect.Max));
		}
		
		for(int i = 0; i < (int)Effect.Max; i++)
		{
			// A None slot stays null, and every later loop skips nulls, so that state simply shows
			// no effect.
			if(m_effectType[i] == Const.EffectType.None)
			{
				m_effect[i] = null;
			}
			else
			{
				Const.Inst.LoadEffect(m_effectType[i], m_effectParent, GameStage.Inst.effectDepth, out m_effect[i]);
				// Each effect is placed at the matching m_effectPos offset and starts hidden until
				// ShowEffect picks it.
				m_effect[i].transform.localPosition = m_effectPos[i];
				m_effect[i].gameObject.SetActive(false);
			}
		}

	}
	
	void OnDisable()
	{
		for(int i = 0; i < (int)Effect.Max; i++)
		{
			if(m_effect[i] != null)
			{
				m_effect[i].gameObject.SetActive(false);
			}
		}
	}
	#endregion
	
	#region define method
	public void Init()
	{
		m_showIcon.gameObject.SetActive(true);
		m_hideIcon.gameObject.SetActive(false);
		ShowEffect(Effect.Default);		
	}
	
	void ShowEffect(Effect effectType)
	{
		// Turns on and restarts the chosen slot and hides all others; if the chosen slot is null,
		// every effect ends up hidden.
		for(int i = 0; i < (int)Effect.Max; i++)
		{
			if(m_effect[i] != null)
			{
				if(i == (int)effectType)
				{
					m_effect[i].gameObject.SetActive(true);
					m_effect[i].Play();
				}
				else
				{
					m_effect[i].gameObject.SetActive(false);
				}
			}
		}
	}
	
	public void SetShow()
	{
		m_showIcon.gameObject.SetActive(true);
		m_hideIcon.gameObject.SetActive(false);
		ShowEffect(Effect.Default);
	}
	
	public void SetHide()
	{
		m_showIcon.gameObject.SetActive(false);
		m_hideIcon.gameObject.SetActive(true);
		
		ShowEffect(Effect.DestroyBefore);
	}
	
	/// <summary>
	/// Both icons go dark, leaving only the StartAttack effect visible.
	/// </summary>
	public void SetStartAttack()
	{
		m_showIcon.gameObject.SetActive(false);
		m_hideIcon.gameObject.SetActive(false);
		ShowEffect(Effect.StartAttack);
	}
	#endregion
}
