/*
 * Runs one skill slot button: InitSkill sets the slot's index, status and skill data, and shows
 * the icon, no-equip or lock marker from the status. m_skillStep counts the charge steps still
 * left, and 0 means ready. SetUsed sets it, SetSkillStep replaces it and SetNextSkillStep counts
 * it down. Each of these ends in SetUI, which draws the icon fill from the remaining steps and
 * toggles the ready effect. When the button is active and has scale tweens, SetUsed and
 * SetSkillStep refresh through the UpdateIcon coroutine instead. OnClicked passes a ready slot's
 * index and skill key to GameStage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SkillButton : MonoBehaviour
{
	public GameObject					m_goIcon;
	public UISprite						m_goIconSprite;
	public UISprite						m_goIconSpriteDisable;
	public GameObject					m_goNoEquip;
	public GameObject					m_goLocked;
	public SkillLevel					m_goSkillLevel;
	public EffectParticle				m_goEffectSkillEnable;
	public EffectParticle				m_goEffectSkillCharge;
	public TweenController				m_goTweenLock;
	public EffectParticle				m_goEffectLock;
	public EffectParticle				m_goEffectLockDisable;

	/// <summary>
	/// Scale tweens found on the two icon sprites in Awake; when the list is empty, step changes
	/// refresh the UI at once instead of through UpdateIcon.
	/// </summary>
	private List<TweenScale>			m_tweenScale		= new List<TweenScale>();
	private bool						m_isLocked			= false;
	private CSVSkillInfo				m_csv;
	private int							m_skillIdx			= 0;
	private Const.SkillSlotStatus		m_status			= Const.SkillSlotStatus.Locked;
	/// <summary>
	/// Remaining charge steps: 0 makes isUsed false; SetUsed(true) raises it to the skill's
	/// challengeStep, or to 1 for a slot with no data.
	/// </summary>
	private int							m_skillStep			= 0;
	private bool						m_waiting			= false;

	public bool isLocked	{ get { return m_isLocked; } }
	public CSVSkillInfo csv	{ get { return m_csv; } }
	public int skillIdx		{ get { return m_skillIdx; } }
	public int skillStep	{ get { return m_skillStep; } }
	public bool isUsed		{ get { return m_skillStep > 0; } }
	public bool isWaiting	{ get { return m_waiting; } }


	void Awake()
	{
		if( m_goIconSprite != null ) {
			TweenScale tweenScale = m_goIconSprite.GetComponent<TweenScale>();
			if( tweenScale != null ) {
				m_tweenScale.Add( tweenScale );
			}
		}
		if( m_goIconSpriteDisable != null ) {
			TweenScale tweenScale = m_goIconSpriteDisable.GetComponent<TweenScale>();
			if( tweenScale != null ) {
				m_tweenScale.Add( tweenScale );
			}
		}
	}


	/// <summary>
	/// Clears waiting and step, then stores the data through SetUsed, so an empty slot (null csv)
	/// starts used with step 1 and a filled slot starts ready. The level display reads m_csv, so
	/// Equipped status expects a non-null csv.
	/// </summary>
	public void InitSkill( int skillIdx, Const.SkillSlotStatus status, CSVSkillInfo csv )
	{
		m_skillIdx = skillIdx;
		m_status = status;
		m_waiting = false;
		m_skillStep = 0;

		//----------------------------------------------------------
		// 빈칸
		if( csv == null ) {
			m_csv = null;
			SetUsed( true );
		}
		//----------------------------------------------------------
		// 스킬 존재
		else {
			m_csv = csv;
			SetUsed( false );
			m_goIconSprite.spriteName = m_csv.spriteNameOn;
			if( m_goIconSpriteDisable ) {
				m_goIconSpriteDisable.spriteName = m_csv.spriteNameOff;
			}
		}

		// Status
		m_goIcon.SetActive( status == Const.SkillSlotStatus.Equipped );
		m_goNoEquip.SetActive( status == Const.SkillSlotStatus.Open );
		m_goLocked.SetActive( status == Const.SkillSlotStatus.Locked );
		if( m_goIconSpriteDisable ) {
			m_goIconSpriteDisable.gameObject.SetActive( status == Const.SkillSlotStatus.Equipped );
		}

		// 레벨업
		if( m_goSkillLevel != null && status == Const.SkillSlotStatus.Equipped ) {
			m_goSkillLevel.gameObject.SetActive( true );
			m_goSkillLevel.InitSkillLevel( m_csv.level, m_csv.levelMax );
		}

		if( m_goTweenLock != null ) {
			SetLockEnable( false );
		}
	}


	/// <summary>
	/// Update UI Icon, Effect
	/// </summary>
	void SetUI()
	{
		// A slot with no data or with key 1 gets the lock frame sprite and no ready effect; other
		// slots show progress as fill amount.
		if( m_csv == null ||
			m_csv.key == 1 ) {
			//--------------------------------------------------------------
			// Blocking, 아무것도 없는상태
			m_goIconSprite.spriteName = "lobby_skill_frame_lock";
			if( m_goEffectSkillEnable != null ) {
				m_goEffectSkillEnable.gameObject.SetActive( false );
			}
		}
		else {
			//--------------------------------------------------------------
			// 비율 설정
			if( m_csv.challengeStep > 0 ) {
				// Fill grows as steps are used up: with challengeStep 4 and 3 steps left, fill is
				// (4 - 3) / 4 = 0.25; at step 0 it is 1.
				float nFillRate = 1.0f * ( m_csv.challengeStep - m_skillStep ) / m_csv.challengeStep;
				m_goIconSprite.fillAmount = nFillRate;
			}
			else {
				m_goIconSprite.fillAmount = 1;
			}

			// Effect
			UpdateEffectEnable();
		}
	}

	void PlayEffectCharge()
	{
		if( m_goEffectSkillCharge != null ) {
			m_goEffectSkillCharge.gameObject.SetActive( true );
			m_goEffectSkillCharge.Play();
		}
	}


	/// <summary>
	/// The ready effect plays only while step is 0, the slot is Equipped, not waiting and not
	/// locked; any other case hides it.
	/// </summary>
	void UpdateEffectEnable()
	{
		if( m_goEffectSkillEnable != null ) {
			// 사용 가능 상태라면
			if( m_skillStep == 0 && m_status == Const.SkillSlotStatus.Equipped && 
				m_waiting == false && m_isLocked == false ) {
				m_goEffectSkillEnable.gameObject.SetActive( true );
				m_goEffectSkillEnable.Play();
			}
			else {
				m_goEffectSkillEnable.gameObject.SetActive( false );
			}
		}
	}


	public void SetUsed( bool isUsed )
	{
		if( isUsed ) {
			if( csv != null ) {
				m_skillStep = csv.challengeStep;
			}
			else {
				m_skillStep = 1;
			}
		}
		else {
			m_skillStep = 0;
		}

		// UI Tween
		if( isActiveAndEnabled && m_tweenScale.Count > 0 ) {
			StopCoroutine( "UpdateIcon" );
			StartCoroutine( "UpdateIcon" );
		}
		// 인게임 로딩시이므로 체크
		else {
			SetUI();
		}
	}


	public void SetWaiting( bool waiting )
	{
		m_waiting = waiting;
		UpdateEffectEnable();
	}


	public void SetSkillStep( int step )
	{
		m_skillStep = step;
		if( isActiveAndEnabled && m_tweenScale.Count > 0 ) {
			StopCoroutine( "UpdateIcon" );
			StartCoroutine( "UpdateIcon" );
		}
		else {
			SetUI();
		}
	}


	/// <summary>
	/// Restarts every icon scale tween and refreshes the icon halfway through; the wait uses the
	/// duration of the last tween in the list.
	/// </summary>
	IEnumerator UpdateIcon()
	{
		float duration = 0.0f;
		for( int i = 0; i < m_tweenScale.Count; i++ ) {
			duration = m_tweenScale[i].duration;
			m_tweenScale[i].enabled = true;
			m_tweenScale[i].ResetToBeginning();
		}

		yield return new WaitForSeconds( duration / 2.0f );
		SetUI();
	}


	public void OnClicked()
	{
		// Clicks on a slot with steps left are ignored; otherwise GameStage decides whether the
		// skill at this index may be used.
		if( isUsed == true ) {
			return;
		}

		if( GameStage.Inst.CanUseSkill( m_skillIdx ) == true ) {
			GameStage.Inst.UseSkill( m_skillIdx, m_csv.key );
		}
	}


	/// <summary>
	/// Counts the charge down by count, clamped at 0, so step 2 with count 3 becomes 0. A ready
	/// slot is left untouched and plays no charge effect; otherwise the UI refreshes without the
	/// tween and the charge effect plays.
	/// </summary>
	public void SetNextSkillStep( int count )
	{
		if( m_skillStep == 0 ) {
			return;
		}

		m_skillStep -= count;
		if( m_skillStep < 0 ) {
			m_skillStep = 0;
		}
		SetUI();

		PlayEffectCharge();
	}


	/// <summary>
	/// Logs an error and changes nothing when no lock tween is assigned. Locking plays the lock
	/// tween and lock effect; unlocking hides them and plays the unlock effect. The ready effect is
	/// then rechecked, since the lock flag is part of its condition.
	/// </summary>
	public void SetLockEnable( bool isLocked )
	{
		if( m_goTweenLock == null ) {
			Debug.LogError( "[SkillButton] m_goTweenLock == null" );
			return;
		}

		m_isLocked = isLocked;

		if( isLocked == true ) {
			m_goTweenLock.gameObject.SetActive( true );
			m_goTweenLock.PlayTweenOpenAnim();

			m_goEffectLock.gameObject.SetActive( true );
			m_goEffectLock.Play();

			m_goEffectLockDisable.gameObject.SetActive( false );
		}
		else {
			m_goEffectLock.Stop();
			m_goEffectLock.gameObject.SetActive( false );

			m_goTweenLock.gameObject.SetActive( false );

			m_goEffectLockDisable.gameObject.SetActive( true );
			m_goEffectLockDisable.Play();
		}

		UpdateEffectEnable();
	}
}
