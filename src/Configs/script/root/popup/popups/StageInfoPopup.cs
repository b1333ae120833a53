using UnityEngine;

//===========================
// StageInfoPopup : a stage's number, best point and stars; Play starts it
//===========================
public class StageInfoPopup : Popup
{
	//======================
	// UI
	//======================
	public UILabel m_goStageNum;
	public UILabel m_goPoint;
	public IconStar[] m_goStar;

	private int m_stageNum;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		StageInfoParam _param = (StageInfoParam)param;
		m_stageNum = _param.stageNum;
		m_goStageNum.SetParam(_param.stageNum);
		m_goPoint.SetParam(_param.point);
		for (int i = 0; i < m_goStar.Length; ++i)
		{
			m_goStar[i].SetStatus(i < _param.star ? IconStar.Status.Enable : IconStar.Status.Disable);
		}
	}

	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public void OnClickedPlay()
	{
		OnClickedOk();
		StageInfo.PlayStage(m_stageNum);
	}
}
