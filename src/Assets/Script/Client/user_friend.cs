/*
 * StageRankData holds one row of a stage ranking: whether the row is the local player, the game
 * points, the user name, the icon name and a profile texture. All five values are set once in the
 * constructor and exposed through read-only properties, so a row never changes after it is built.
 */
using System.Linq;	// Linq
using UnityEngine;


////////////////////////////////////////////////////////////////////////////////////////////////////
// StageRank info
//

public class StageRankData
{
	private bool m_myself = false;
	private int m_gamePoint;
	private string m_userName;
	private string m_iconName;
	private Texture2D m_profile;

	public StageRankData(bool myself, int gamePoint, string userName, string iconName, Texture2D profile)
	{
		m_myself = myself;
		m_gamePoint = gamePoint;
		m_userName = userName;
		m_iconName = iconName;
		m_profile = profile;
	}

	//--------------------------------------------------------------------------------
	public bool myself				{ get { return m_myself; } }
	public string iconName			{ get { return m_iconName; } }
	public string userName			{ get { return m_userName; } }
	public Texture2D profile		{ get { return m_profile; } }
	public int gamePoint			{ get { return m_gamePoint; } }
}
