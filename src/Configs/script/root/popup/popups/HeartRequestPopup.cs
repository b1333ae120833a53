/*
 * Lists the given friends by name in a grid and, when the request button is pressed, asks the
 * server for a heart from all of them at once. Init fills m_friendNids in the same order as the
 * labels. OnClickedRequest sends that whole list in one ProtocolManager coroutine. Its callback
 * closes the popup through OnClickedOk on success, or queues a protocol error notice and leaves
 * the popup open.
 */
using UnityEngine;
using System.Collections.Generic;

//===========================
// HeartRequestPopup : the friends given; Request asks each of them for a heart
//===========================
public class HeartRequestPopup : Popup
{
	//======================
	// UI
	//======================
	public UIGrid m_grid;
	public GameObject m_prefabFriend;		// a friend's name

	private List<int> m_friendNids = new List<int>();

	///////////////////////////////////
	// Init
	///////////////////////////////////
	public override void Init(int panelDepth, PopupParam param)
	{
		base.Init(panelDepth, param);

		HeartFriendParam _param = (HeartFriendParam)param;
		for (int i = 0; i < _param.friends.Count; ++i)
		{
			GameObject go = NGUITools.AddChild(m_grid.gameObject, m_prefabFriend);
			go.GetComponent<UILabel>().SetParam(_param.friends[i].name);
			m_friendNids.Add(_param.friends[i].nid.Data);
		}
		m_grid.Reposition();
	}

	///////////////////////////////////
	// Callback
	///////////////////////////////////
	public void OnClickedRequest()
	{
		// The coroutine runs on ProtocolManager, not on this popup, so it is not tied to this
		// popup's GameObject.
		ProtocolManager.Inst.StartCoroutine(ProtocolManager.Inst.RequestHeart(m_friendNids, OnCallbackRequestHeart));
	}

	private void OnCallbackRequestHeart(int ret, ProtocolError error, int errorCode)
	{
		if ((ProtocolState)ret == ProtocolState.Ok)
		{
			OnClickedOk();
		}
		else
		{
			PopupManager.Inst.AddProtocolErroNotice((int)Protocol.RequestHeart, (int)error, errorCode, null);
		}
	}
}
