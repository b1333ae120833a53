/*
 * Language list popup that builds seventeen selectable rows once in Awake, one per Language value
 * 0 to 16. On each Init it scrolls so the current language sits near the top.
 */
using UnityEngine;
using System.Collections.Generic;

public class LanguagePopup : Popup 
{
	public GameObject m_parent;
	public GameObject m_prefab;
	public UIScrollView m_scroll;
	public UIGrid m_grid;
	
	private List<SelectLanguage> m_languages = new List<SelectLanguage>();
	private bool m_isFirst = true;
	
	public override void Awake()
	{
		base.Awake();

		// 프리팹 넣기
		for(int i=0; i<17; ++i)
		{
			GameObject go = NGUITools.AddChild(m_parent, m_prefab);
			UIDragScrollView scroll = go.GetComponent<UIDragScrollView>();
			if(scroll == null)
			{
				scroll = go.AddComponent<UIDragScrollView>();
			}
			scroll.scrollView = m_scroll;
			
			SelectLanguage sl = go.GetComponent<SelectLanguage>();
			sl.Init((ExLocalization.Language)i, this);
			m_languages.Add(sl);
		}
	}

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		
		// Puts the scroll panel one depth above the popup's panel so the list draws over it.
		m_scroll.panel.depth = panelDepth + 1;
		
		// 리포지션 한번만
		if(m_isFirst)
		{
			m_grid.Reposition();
			m_isFirst = false;
		}

		// 스크롤 위치
		int iFrameTop = Mathf.Max(0, (int)ExLocalization.Instance.CurrentLanguage-3);
		float posMin = 0f;
		float posMax = m_grid.cellHeight * 17f;
		float itemHeight = Mathf.Max(0, m_grid.cellHeight - m_languages[0].renderHeight);
		float grabHeight = m_scroll.panel.height;
		float posEnd = posMax - itemHeight - grabHeight;
		float posStep = iFrameTop * m_grid.cellHeight + 20f;
		posStep = Mathf.Max(posMin, posStep);
		posStep = Mathf.Min(posStep, posEnd);
		Vector3 vPos = new Vector3(0,posStep,0);

		SpringPanel.Begin(m_scroll.panel.gameObject, vPos, 10000);
	}
}
