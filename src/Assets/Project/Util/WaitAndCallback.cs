/*
 * Calls a callback with a stored volumn value after a delay. Each SetCallback first stops any
 * pending wait by name, so only the latest request fires.
 */
using UnityEngine;
using System.Collections;

public class WaitAndCallback : MonoBehaviour {

    public delegate void Callback(float volumn);

    float m_time;
    float m_volumn;
    Callback m_onCallback;

    public void SetCallback(float time, float volumn, Callback func)
    {
        m_time = time;
        m_volumn = volumn;
        m_onCallback = func;

        StopCoroutine("WaitTime");
        StartCoroutine("WaitTime");
    }

    IEnumerator WaitTime()
    {
        yield return new WaitForSeconds(m_time);
        m_onCallback(m_volumn);
    }
}
