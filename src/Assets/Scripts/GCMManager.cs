/*
 * Connects a Unity object to the current Android activity, asking it to fetch a registration id
 * and keeping any non-empty id passed to SetRegistrationId.
 */
using UnityEngine;

public class GCMManager : MonoBehaviour {
    public static GCMManager Instance = null;
	private AndroidJavaObject m_curActivity;
    private string m_regId = string.Empty;
	
	// Use this for initialization
	void Awake() {
        // Only the first instance becomes Instance; later ones still keep their own activity
        // reference.
        if (Instance == null) {
            Instance = this;
        }

        AndroidJavaClass jClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        m_curActivity = jClass.GetStatic<AndroidJavaObject>("currentActivity");
    }
	
	void OnDestroy() {
        if (Instance == this) {
            Instance = null;
        }
    }

    public string RegId {
        get{ return m_regId; }
        set{ m_regId = value; }
    }

    public void GetRegistrationId() {
        if (m_curActivity != null) {
            m_curActivity.Call("GetRegistrationId");    
        }
    }

    public void SetRegistrationId(string arg) {
        // Empty input keeps the previous id, but null passes this check and replaces it.
        if (arg != string.Empty) {
            RegId = arg;
        }
    }

    public void Destroy() {
        if (m_curActivity != null) {
            m_curActivity.Call("Destroy");    
        }    
    }
}
