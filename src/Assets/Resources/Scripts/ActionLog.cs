/*
 * Holds one logged action: a time, a type and three integer values. The constructor sets them once
 * and the read-only properties return them; ToString prints all five on one line.
 */
using UnityEngine;

public class ActionLog {

	int m_time;
	int m_type;
	int m_log1;
	int m_log2;
	int m_log3;

	public ActionLog(int time, int type, int log1, int log2, int log3) {
		m_time = time;
		m_type = type;
		m_log1 = log1;
		m_log2 = log2;
		m_log3 = log3;
	}

	public int time {get{return m_time;}}
	public int type {get{return m_type;}}
	public int log1 {get{return m_log1;}}
	public int log2 {get{return m_log2;}}
	public int log3 {get{return m_log3;}}

	public override string ToString () {
		return string.Format("[ActionLog] time:{0} type:{1} log1:{2} log2:{3} log3:{4}", m_time, m_type, m_log1, m_log2, m_log3);
	}
}
