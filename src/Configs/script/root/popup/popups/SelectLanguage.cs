using UnityEngine;

//------------------------------------------------------------------------------
// SelectLanguage : a language of the LanguagePopup; a tap switches to it and closes the popup
//------------------------------------------------------------------------------
public class SelectLanguage : MonoBehaviour
{
	public UISprite m_goBg;
	public UILabel m_goName;
	public GameObject m_goSelected;

	private ExLocalization.Language m_language;
	private LanguagePopup m_popup;

	// the height the item draws, inside its grid cell
	public float renderHeight
	{
		get { return m_goBg.height; }
	}

	public void Init(ExLocalization.Language language, LanguagePopup popup)
	{
		m_language = language;
		m_popup = popup;
		m_goName.text = language.ToString();
	}

	void LateUpdate()
	{
		m_goSelected.SetActive(ExLocalization.Instance.CurrentLanguage == m_language);
	}

	public void OnClicked()
	{
		ExLocalization.Instance.CurrentLanguage = m_language;
		((PageSkill)LobbyStage.Inst.pageList.pageList[(int)LobbyStage.Page.Skill]).RefreshSkillInfo();
		m_popup.ClosePopup();
	}
}
