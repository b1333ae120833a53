using UnityEngine;

public class ProfileTexture : MonoBehaviour
{
	// 하위로 외부에서 접근할 필요는 딱히...
	public GameObject m_goDefault;
	public GameObject m_goProfile;
	public UITexture m_goTexture;
	private float m_lastCheckTime = 0;
	
	private string m_facebookId = string.Empty;
	
	public void Reset() {
		m_facebookId = string.Empty;
	}
	
	public void Init(string facebookId) {
		m_facebookId = facebookId;
		
		// self default
		if(m_facebookId == UserData.Inst.account.facebookUniqueID) {
			Texture2D profileTexture = UserData.Inst.account.profile;
			if(profileTexture == null) {
				InitDefault();
				UserData.Inst.account.LoadFacebookProfile();
			}
			else {
				InitProfile(profileTexture);
			}
		}
		// friend
		else {
			Texture2D profileTexture = UserData.Inst.friend.GetProfileTexture(m_facebookId);
			if(profileTexture == null) {
				InitDefault();
				UserData.Inst.friend.RequestProfileTexture(m_facebookId);
			}
			else {
				InitProfile(profileTexture);
			}
			
			m_lastCheckTime = Time.time;
		}
	}
	
	private void InitDefault() {
		m_goDefault.SetActive(true);
		m_goProfile.SetActive(false);
	}
	
	private void InitProfile(Texture2D texture) {
		m_goDefault.SetActive(false);
		m_goProfile.SetActive(true);
		
		m_goTexture.mainTexture = texture;
	}
	
	/// <summary>
	/// prefab으로 만들어진 곳이 없이 넣었다빼도 들어있어서... Init이 호출되는지도 잘 모르겠어...
	/// Init이 호출되었다면 spring connection의 도움을 얻어...(.?) 2초에 한번씩만 갱신해보자
	/// 동시에 너무 많은 게 갱신되어 패킷을 보내는 것을 방지
	/// </summary>
	private void LateUpdate() {
		// 아직 default 아바타라면
		if(m_facebookId != string.Empty && m_goDefault.activeSelf && (Time.time - m_lastCheckTime) > 2f) {
			m_lastCheckTime = Time.time;
			
			// self default
			if(m_facebookId == UserData.Inst.account.facebookUniqueID) {
				Texture2D profileTexture = UserData.Inst.account.profile;
				if(profileTexture != null) {
					InitProfile(profileTexture);
				}
			}
			// friend
			else {
				Texture2D profileTexture = UserData.Inst.friend.GetProfileTexture(m_facebookId);
				if(profileTexture != null) {
					InitProfile(profileTexture);
				}
			}
		}
	}
}
