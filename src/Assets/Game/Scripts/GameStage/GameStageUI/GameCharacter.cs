/*
 * Places a character marker at a position and animates it moving sideways. Init chooses between
 * the icon sprites and a loaded animation prefab, and picks a facing and one of two anchor points
 * by comparing x with 1080 minus the icon width. MovePosition starts a coroutine that first flips
 * the character to face away from the direction of travel. It then tweens both the character and
 * the anchor offset at 1080 units per second, and finally flips to match the destination side. The
 * coroutines are started by name so that Init can stop them by name.
 */
using UnityEngine;
using System.Collections;

public class GameCharacter : MonoBehaviour 
{
	public GameObject[] m_goArrowPos = null;
	public TweenPosition m_goTweenCharacterPos = null;
	public TweenPosition m_goTweenArrowPos = null;
	public TweenScale m_goTweenCharacterScale = null;
	public GameObject m_goCharacter = null;
    public GameObject m_goCharacterStand = null;
    public UISprite[] m_goCharacterIcon = null;
    public GameObject m_parentCharAni = null;

    /// <summary>
    /// Holds the width of the last icon after MakePixelPerfect, or 0 if there are no icons. It is
    /// used in the 1080 edge tests in Init and UpdateMovePosition.
    /// </summary>
    private int m_characterWidth = 0;
    private CharAni m_characterAni = null;
	
	/// <summary>
	/// These values are used as indexes into m_goArrowPos, so that array needs Left at index 0 and
	/// Right at index 1.
	/// </summary>
	private enum LeftRight
	{
		Left,
		Right,
	};

	private LeftRight m_arrowCharPos = LeftRight.Right;
    
    public GameObject character { get { return m_goCharacter; } }
		
	public void Init(CSVCharInfo csv, Vector3 pos)
	{
		// StopCoroutine by string only stops coroutines that were started by the same string,
		// which is how MovePosition and UpdateMovePosition start them.
		StopCoroutine("UpdateMovePosition");
		StopCoroutine("UpdateArrowCharPos");

        m_goTweenCharacterPos.enabled = false;
        m_goTweenArrowPos.enabled = false;
        m_goTweenCharacterScale.enabled = false;

        string spriteName = string.Format ("{0}_00", csv.charSpriteName);

        m_characterWidth = 0;

        for (int i = 0; i < m_goCharacterIcon.Length; ++i)
        {
            m_goCharacterIcon[i].spriteName = spriteName;
            m_goCharacterIcon[i].MakePixelPerfect ();

            m_goCharacterIcon[i].transform.localPosition = new Vector3 (csv.iconPosX, csv.iconPosY);

            // Each icon overwrites this value. For example, with a width of 100, any pos.x above
            // 980 counts as the right edge below.
            m_characterWidth = m_goCharacterIcon[i].width;
        }

        this.transform.localPosition = pos;

		int charwidth = m_characterWidth;

        if (pos.x > 1080 - charwidth)
		{
			// At the right edge, the character is mirrored with a 180° Y rotation and sits at the
			// Left anchor.
			m_goCharacter.transform.localRotation = Quaternion.identity;
			m_goCharacter.transform.Rotate (new Vector3(0, 180, 0));
			m_arrowCharPos = LeftRight.Left;
		}
		else
		{
			m_goCharacter.transform.localRotation = Quaternion.identity;
			m_arrowCharPos = LeftRight.Right;
		}

		m_goCharacter.transform.localPosition = m_goArrowPos[(int)m_arrowCharPos].transform.localPosition;

		m_goTweenCharacterScale.transform.localScale = Vector3.one;

        // The value "None" selects the plain icon sprites. Any other value names a prefab under
        // Resources/Prefabs.
        if (csv.prefabCharAni != "None")
        {
            if (m_characterAni != null)
            {
                // The previous animation instance is destroyed so that re-initialising does not
                // stack copies under m_parentCharAni.
                NGUITools.DestroyImmediate (m_characterAni.gameObject);
                m_characterAni = null;
            }

            GameObject go = Resources.Load ("Prefabs/" + csv.prefabCharAni, typeof(GameObject)) as GameObject;
            // If the prefab fails to load, m_characterAni stays null while the icons are still
            // hidden, and SetAnimation does nothing.
            if (go != null)
            {
                GameObject goAni = NGUITools.AddChild (m_parentCharAni, go);
                m_characterAni = goAni.GetComponent<CharAni> ();
            }

            for (int i=0; i<m_goCharacterIcon.Length; ++i)
            {
                m_goCharacterIcon[i].gameObject.SetActive(false);
            }

            if (m_characterAni != null)
            {
                m_characterAni.gameObject.SetActive (true);
            }

            SetAnimation (CharAni.AnimationState.Default);
        }
        else
        {
            for (int i=0; i<m_goCharacterIcon.Length; ++i)
            {
                m_goCharacterIcon[i].gameObject.SetActive(true);
            }

            if (m_characterAni != null)
            {
                m_characterAni.gameObject.SetActive(false);
            }
        }
	}
	
	/// <summary>
	/// Returns at once; the flip, move and second flip run over later frames.
	/// </summary>
	public void MovePosition(Vector3 pos)
	{
		StartCoroutine ("UpdateMovePosition", pos);
	}

    public void SetAnimation(CharAni.AnimationState state)
    {
        if (m_characterAni != null)
        {
            m_characterAni.SetAnimation (state, false);
        }
    }
	
	/// <summary>
	/// Flips the character by shrinking X scale from 1 to 0 over 0.125 s, rotating 180° on Y while
	/// it is invisible, then growing back over the same time. That is 0.25 s in total, or it
	/// returns at once if the facing already matches.
	/// </summary>
	private IEnumerator UpdateArrowCharPos(LeftRight target)
	{
		if (m_arrowCharPos != target)
		{
			float duration = 0.125f;

			Transform charTrans = m_goCharacter.transform;
			m_goTweenCharacterScale.from = new Vector3(1.0f, 1.0f, 1.0f);
			m_goTweenCharacterScale.to   = new Vector3(0.0f, 1.0f, 1.0f);
			m_goTweenCharacterScale.duration = duration;
			m_goTweenCharacterScale.enabled = true;
			m_goTweenCharacterScale.ResetToBeginning();

			yield return new WaitForSeconds (duration);

			charTrans.Rotate(new Vector3(0, 180, 0));
			m_arrowCharPos = target;

			m_goTweenCharacterScale.from = new Vector3(0.0f, 1.0f, 1.0f);
			m_goTweenCharacterScale.to   = new Vector3(1.0f, 1.0f, 1.0f);
			m_goTweenCharacterScale.duration = duration;
			m_goTweenCharacterScale.enabled = true;
			m_goTweenCharacterScale.ResetToBeginning();

			yield return new WaitForSeconds (duration);
		}

		yield return null;
	}
	
	private IEnumerator UpdateMovePosition(Vector3 pos)
	{
		// A zero or positive x change counts as Right. The requested facing is the opposite, so
		// moving left asks for Right, which is the unrotated facing.
		LeftRight arrowMove = (pos.x - this.gameObject.transform.localPosition.x) < 0.0f ? LeftRight.Left : LeftRight.Right;
		yield return StartCoroutine ("UpdateArrowCharPos", arrowMove == LeftRight.Left ? LeftRight.Right : LeftRight.Left);

		float SpeedPerSec = 1080f;
        float duration = 0.0f;

        {
            Vector3 from = this.gameObject.transform.localPosition;
            float moveX = UnityEngine.Mathf.Abs(pos.x - from.x);
            // The duration scales with horizontal distance only. For example, a 540-unit move
            // takes 0.5 s, and a move of 0 units gives 0 s.
            duration = moveX / SpeedPerSec;
        }
        {
            Vector3 from = this.gameObject.transform.localPosition;
            Vector3 to   = pos;
            m_goTweenCharacterPos.from = from;
            m_goTweenCharacterPos.to   = to;
        }

		m_goTweenCharacterPos.duration = duration;
		m_goTweenCharacterPos.enabled = true;
		m_goTweenCharacterPos.ResetToBeginning();

		Vector3 arrowFrom = m_goCharacter.transform.localPosition;
		Vector3 arrowTo   = arrowFrom;

        int charWidth = m_characterWidth;
        // Uses the same edge rule as Init on the destination, so the anchor and the final facing
        // match what Init would choose there.
        LeftRight arrowCharPos = pos.x > 1080 - charWidth ? LeftRight.Left : LeftRight.Right;
        arrowTo = m_goArrowPos [(int)(arrowCharPos)].transform.localPosition;

		m_goTweenArrowPos.from = arrowFrom;
		m_goTweenArrowPos.to   = arrowTo;
		m_goTweenArrowPos.duration = duration;
		m_goTweenArrowPos.enabled = true;
		m_goTweenArrowPos.ResetToBeginning();

		yield return new WaitForSeconds (duration);

		// The final flip waits until the move's duration has passed.
		yield return StartCoroutine ("UpdateArrowCharPos", arrowCharPos);
	}
}
