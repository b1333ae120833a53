/*
 * Announces a new skill. Init finds the level 1 row for the requested skill type, shows its icon
 * as Locked and plays the open tween. OnCallbackTweenScaleZero then redraws the icon as
 * LevelUpAndUnequip with the same row.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewInvenSkillPopup : Popup 
{
	//=============================
	// UI
	//=============================
	public InvenSkill m_goIcon;
	public TweenController m_tweenShowOpen;
	
	//=============================
	// Members
	//=============================
	public CSVSkillInfo m_csv;


	//===========================
	// Init
	//===========================
	public override void Init(int panelDepth, PopupParam param)
	{
		// 기본처리
		base.Init(panelDepth, param);

		// Caching
		NewInvenSkillParam _param = (NewInvenSkillParam)param;
		// Takes the first match in dictionary enumeration order; a skill type with no level 1 row
		// is logged and Init stops before the icon and tween.
		foreach (KeyValuePair<int, CSVSkillInfo> pair in CSVManager.Inst.skillInfo)
		{
			CSVSkillInfo csvInfo = pair.Value;
			if (csvInfo.skillType == _param.skillType && csvInfo.level == 1)
			{
				m_csv = csvInfo;
				break;
			}
		}
		if (m_csv == null)
		{
			Debug.LogError("[NewInvenSkillPopup] Invalid skillType : " + _param.skillType);
			return;
		}
		
		
		// 보유상태로 만들기
		m_goIcon.Init(Const.InvenSkillStatus.Locked, m_csv);

		// 팝업이 이미 떠있다면 플레이되지 않는 것을 확인하였음. callback 전까지만 기다려보자
		if (m_tweenShowOpen != null)
		{
			m_tweenShowOpen.PlayTweenOpenAnim();
		}
	}
	
	//===============================
	// Callback
	//===============================
	public void OnCallbackTweenScaleZero()
	{
		m_goIcon.Init(Const.InvenSkillStatus.LevelUpAndUnequip, m_csv);
	}
}
