/*
 * Shows the background music and sound effect switches and opens the language popup. Each toggle
 * flips its flag in UserStuff, saves it and hands it to SoundManager. It then redraws both on/off
 * pairs from the stored flags, so the shown state follows UserStuff rather than the click.
 */
using UnityEngine;

//===========================
// OptionPopup : the bgm and sfx switches and the language
//===========================
public class OptionPopup : Popup
{
	//======================
	// UI
	//======================
	public GameObject m_goBgmOn;
	public GameObject m_goBgmOff;
	public GameObject m_goSfxOn;
	public GameObject m_goSfxOff;

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);
		UpdateSwitch();
	}

	/// <summary>
	/// Exactly one object of each on/off pair is active at a time.
	/// </summary>
	private void UpdateSwitch()
	{
		UserStuff stuff = UserData.Inst.userStuff;
		m_goBgmOn.SetActive(stuff.bgmOn);
		m_goBgmOff.SetActive(!stuff.bgmOn);
		m_goSfxOn.SetActive(stuff.sfxOn);
		m_goSfxOff.SetActive(!stuff.sfxOn);
	}

	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public void OnClickedBgm()
	{
		UserStuff stuff = UserData.Inst.userStuff;
		stuff.bgmOn = !stuff.bgmOn;
		stuff.Save();
		SoundManager.Inst.SetEnableBgm(stuff.bgmOn);
		UpdateSwitch();
	}

	public void OnClickedSfx()
	{
		UserStuff stuff = UserData.Inst.userStuff;
		stuff.sfxOn = !stuff.sfxOn;
		stuff.Save();
		SoundManager.Inst.SetEnableSfx(stuff.sfxOn);
		UpdateSwitch();
	}

	public void OnClickedLanguage()
	{
		PopupManager.Inst.AddPopup(new PopupParam(PopupManager.PopupType.Language));
	}
}
