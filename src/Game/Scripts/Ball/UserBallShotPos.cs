/*
 * Tracks where the player's ball launcher sits and shows a ball sprite on it. Awake records the
 * start position; SetNextPos moves the launcher, shows the sprite and raises a flag that ShotBall
 * clears while hiding the sprite. InitBall sizes the sprite from the character table, and
 * SetGuideBallForce tilts it toward the aim when skill type is 9.
 */
using UnityEngine;

public class UserBallShotPos : MonoBehaviour
{
	public UISprite m_goBallSprite;

	Vector2 m_ballStartPos = new Vector3();

	//초기 시작위치
	public Vector2 ballStartPos
	{
		get
		{
			return m_ballStartPos;
		}
	}

	//발사기 위치를 바꿨을때 다음 발사기 위치
	public Vector2 ballNextPos
	{
		get
		{
			return transform.localPosition;
		}
	}

	bool m_isSetNextBallShotPos;

	public bool isSetNextBallShotPos
	{
		get
		{
			return m_isSetNextBallShotPos;
		}
		set
		{
			m_isSetNextBallShotPos = value;
		}
	}

	void Awake()
	{
		m_ballStartPos = transform.localPosition;
	}

	public void InitPos(Vector2 pos)
	{
		gameObject.SetActive(true);
		transform.localPosition = pos;
	}

	public void SetNextPos(Vector2 pos)
	{
		gameObject.SetActive(true);
		transform.localPosition = pos;
		m_goBallSprite.gameObject.SetActive(true);
		m_isSetNextBallShotPos = true;
	}

	public void ShotBall()
	{
		m_goBallSprite.gameObject.SetActive(false);
		m_isSetNextBallShotPos = false;
	}

	public void InitBall(int charId)
	{
		CSVCharInfo csvCharInfo;
		if(CSVManager.Inst.charInfo.TryGetValue(charId,out csvCharInfo) == false)
		{
			Debug.LogError("[Ball] Init Invalid CharInfoKey : "+charId);
			// An unknown id leaves the previous sprite name and size unchanged.
			return;
		}
		m_goBallSprite.spriteName = csvCharInfo.ballSpriteName;
		m_goBallSprite.SetDimensions(csvCharInfo.size,csvCharInfo.size);
	}

	public void ResetForce()
	{
		m_goBallSprite.transform.localRotation = Quaternion.identity;
	}

	public void SetGuideBallForce(System.Collections.Generic.List<Vector2> force)
	{
		if(GameStage.Inst.csvSkillInfo.skillType == 9)
		{
			if(force.Count == 1)
			{
				float angle = Vector2.Angle(force[0],new Vector2(0,1));
				// Vector2.Angle is unsigned, so right-pointing aims are negated: force (1,1) gives
				// 45, then -45.
				if(force[0].x > 0)
					angle = -angle;
				// Rotate is relative, so resetting first keeps angles from stacking across calls.
				m_goBallSprite.transform.localRotation = Quaternion.identity;
				m_goBallSprite.transform.Rotate(new Vector3(0,0,angle));
			}
			else
			{
				m_goBallSprite.transform.localRotation = Quaternion.identity;
			}
		}
	}
}
