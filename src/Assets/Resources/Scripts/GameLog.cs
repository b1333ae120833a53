/*
 * Holds one game record as twelve integers (a time, type, stage index, game point, result,
 * character index, three skill indices and three skill usage values). The constructor sets them
 * once, and after that they are only read through getters. ToString writes all twelve on one line
 * for logging.
 */
using UnityEngine;

public class GameLog {

	int m_time;
	int m_type;
	int m_stageIdx;
	int m_gamePoint;
	int m_result;
	int m_charIdx;
	int m_skillIdx1;
	int m_skillIdx2;
	int m_skillIdx3;
	int m_skillUsed1;
	int m_skillUsed2;
	int m_skillUsed3;
	

	/// <summary>
	/// Each argument goes into the field of the same name, so callers must pass them in this exact
	/// order; swapping two ints still compiles but stores wrong values.
	/// </summary>
	public GameLog(int time, int type, int stageIdx, int gamePoint, int result, int charIdx, 
		int skillIdx1, int skillIdx2, int skillIdx3, 
		int skillUsed1, int skillUsed2, int skillUsed3) {
		m_time = time;
		m_type = type;
		m_stageIdx = stageIdx;
		m_gamePoint = gamePoint;
		m_result = result;
		m_charIdx = charIdx;
		m_skillIdx1 = skillIdx1;
		m_skillIdx2 = skillIdx2;
		m_skillIdx3 = skillIdx3;
		m_skillUsed1 = skillUsed1;
		m_skillUsed2 = skillUsed2;
		m_skillUsed3 = skillUsed3;
	}
	
	public int time {get{return m_time;}}
	public int type {get{return m_type;}}
	public int stageIdx {get{return m_stageIdx;}}
	public int gamePoint {get{return m_gamePoint;}}
	public int result {get{return m_result;}}
	public int charIdx {get{return m_charIdx;}}
	public int skillIdx1 {get{return m_skillIdx1;}}
	public int skillIdx2 {get{return m_skillIdx2;}}
	public int skillIdx3 {get{return m_skillIdx3;}}
	public int skillUsed1 {get{return m_skillUsed1;}}
	public int skillUsed2 {get{return m_skillUsed2;}}
	public int skillUsed3 {get{return m_skillUsed3;}}
	
	
	public override string ToString () {
		// The placeholders {0} to {11} follow the field order, so a new field needs both a label
		// and a new index here.
		return string.Format("[GameLog] time:{0} type:{1} stage:{2}, gamepoint:{3}, result:{4}, char:{5}, skill1:{6}, skill2:{7}, skill3:{8}, skillUsed1:{9}, skillUsed2:{10}, skillUsed3:{11}", m_time , m_type , m_stageIdx, m_gamePoint, m_result, m_charIdx, m_skillIdx1, m_skillIdx2, m_skillIdx3, m_skillUsed1, m_skillUsed2, m_skillUsed3 );
	}
	
}
