/*
 * Shows a tutorial direction bar at a given angle. Each frame it switches the bar between its
 * disabled and enabled sprites, depending on whether the single current force from GameStage
 * points within a configured angle of the bar's direction.
 */
using System;
using UnityEngine;


public class TutorialBar : MonoBehaviour
{
	public GameObject					m_parent;
	public UISprite						m_goBarDisable;
	public UISprite						m_goBarEnable;
	private Vector2						m_force			= new Vector2( 0.0f, 0.0f );
	private bool						m_isEnable		= false;

	public Vector2	force		{ get { return m_force; } }
	public bool		isEnable	{ get { return m_isEnable && gameObject.activeSelf; } }


	public void InitAngle( float angle, float length )
	{
		// Degrees to unit vector: an angle of 90 gives (0, 1).
		m_force.Set( Mathf.Cos( 2.0f * Mathf.PI * angle / 360.0f ),
					 Mathf.Sin( 2.0f * Mathf.PI * angle / 360.0f ) );
		m_force.Normalize();

		m_parent.transform.localRotation = Quaternion.identity;
		m_parent.transform.Rotate( 0, 0, angle );

		// bar Sprite Size
		m_goBarDisable.height = (int)(length);
		m_goBarEnable.height = (int)(length);

		// Update Enable
		UpdateEnable();

		// Cleared after the sprites are set, so isEnable reads false until the next LateUpdate
		// recomputes it.
		m_isEnable = false;

		// tutorial이 아닌경우 바로 적용
		if( Const.Inst.tutorialBarUpdate == false ) {
			Const.Inst.tutorialBarAngle = angle;
			Const.Inst.tutorialBarLength = length;
		}
	}

	void LateUpdate()
	{
		UpdateEnable();
	}
	void UpdateEnable()
	{
		m_isEnable = false;
		// Needs exactly one force; Vector2.Angle is unsigned, from 0 to 180.
		if( m_force != Vector2.zero && GameStage.Inst.force.Count == 1 ) {
			float enableAngle = Const.Inst.GetSystemValue( CSVSystemValue.Key.TutorialBarAngleRange );
			float angleDiff = Vector2.Angle( GameStage.Inst.force[ 0 ], m_force );
			if( Mathf.Abs( angleDiff ) <= enableAngle ) {
				m_isEnable = true;
			}
		}

		m_goBarDisable.gameObject.SetActive( !m_isEnable );
		m_goBarEnable.gameObject.SetActive( m_isEnable );
	}


	/// <summary>
	/// Both angles are unsigned from +x, so (0, 1) and (0, -1) both give 90; the result can be
	/// negative.
	/// </summary>
	public float GetAngleDiff( Vector2 pos )
	{
		float angle1 = Vector2.Angle( pos, new Vector2( 1.0f, 0.0f ) );
		float angle2 = Vector2.Angle( m_force, new Vector2( 1.0f, 0.0f ) );
		return ( angle1 - angle2 );
	}
}
