/*
 * Caps the frame rate at 60 at startup and controls whether the screen may sleep, either at once
 * through SetNoSleep or after a delay scheduled with SetTimeNoSpeed and applied from LateUpdate.
 * Focus changes are forwarded to UserData as connection logs.
 */
using UnityEngine;
//------------------------------------------------------------------------------
public class SystemManager : MonoBehaviour
{
    private static SystemManager m_inst = null;

    private bool m_nextNoSleep;
    private float m_nextNoSleepTime;

    public static SystemManager Inst
    {
        get
        {
            if (m_inst == null)
            {
                GameObject go = GameObject.Find("SystemManager");
                m_inst = go.GetComponent<SystemManager>();
            }

            return m_inst;
        }
    }

    private void Awake()
    {
        // 프레임 제한(for 인앱 결제창 UI 멈춤현상)
        Application.targetFrameRate = 60;
    }

    private void LateUpdate()
    {
        // 화면 꺼짐 설정 타임 체크
        if (m_nextNoSleepTime > 0 && Time.time > m_nextNoSleepTime)
        {
            // A time of 0 means nothing is scheduled; applying the change clears the schedule, so
            // it fires once.
            SetNoSleep(m_nextNoSleep);
        }
    }

    public void SetNoSleep(bool noSleep)
    {
        if (noSleep)
        {
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
        }
        else
        {
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
        }
        // Clearing here also cancels any pending scheduled change when this is called directly.
        m_nextNoSleep = false;
        m_nextNoSleepTime = 0f;
    }

    /// <summary>
    /// Schedules a sleep change changeTime seconds from now, replacing any earlier schedule; e.g.
    /// at Time.time 5 with changeTime 10 it is applied on the first LateUpdate after 15.
    /// </summary>
    public void SetTimeNoSpeed(bool noSleep, float changeTime)
    {
        m_nextNoSleep = noSleep;
        m_nextNoSleepTime = Time.time + changeTime;
    }

    private void OnApplicationFocus(bool hasFocus)
    {
        UserData.Inst.ConnectLog(hasFocus);
    }

    private void OnApplicationPause(bool pauseStatus)
    {
    }
}
