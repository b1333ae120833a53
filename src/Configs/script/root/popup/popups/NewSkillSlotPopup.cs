using UnityEngine;

public class NewSkillSlotPopup : Popup 
{
	//=============================
	// UI
	//=============================
	public SkillSlot m_goSkillSlot;
	/// <summary>
	/// Optional; Init skips the open animation when this is unassigned.
	/// </summary>
	public TweenController m_tweenShowOpen;
	
	//===========================
	// Init
	//===========================
	public override void Init(int panelDepth, PopupParam param)
	{
		// 기본처리
		base.Init(panelDepth, param);

		// 보유상태로 만들기
		m_goSkillSlot.Init(Const.SkillSlotStatus.Locked, null, 0, 0);

		// 팝업이 이미 떠있다면 플레이되지 않는 것을 확인하였음. callback 전까지만 기다려보자
		if (m_tweenShowOpen)
		{
			m_tweenShowOpen.PlayTweenOpenAnim();
		}
	}
	
	//===============================
	// Callback
	//===============================
	public void OnCallbackTweenScaleZero()
	{
		// Switches the slot from Locked to Open only once the tween reports scale zero, so the
		// change happens mid-animation.
		m_goSkillSlot.Init(Const.SkillSlotStatus.Open, null, 0, 0);
	}
}
