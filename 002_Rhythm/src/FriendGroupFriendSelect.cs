using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Friend selection for a new chat group: one row per friend, a tap on a row checks or unchecks it. It
/// comes and goes as the group list view does; its rows stay until DeleteFriendList.
/// </summary>
public class FriendGroupFriendSelect : FriendGroupSelect {
	public GameObject m_FriendFramePrefab;
	public float m_FrameHeight = 120.0f;

	private List<PlayerData.Friend>	m_friendList = new List<PlayerData.Friend>();
	private List<GameObject>		m_frameList = new List<GameObject>();
	private List<ulong>				m_selectList = new List<ulong>();

	public void Init(List<PlayerData.Friend> _friends)
	{
		DeleteFriendList();
		if( _friends == null ) {
			return;
		}
		foreach( PlayerData.Friend friend in _friends ) {
			// Only accepted friends can join a group.
			if( friend.stat != PlayerData.FRIEND_STAT.FRIEND ) {
				continue;
			}
			GameObject frame = (GameObject)Instantiate(m_FriendFramePrefab);
			frame.transform.parent = transform;
			frame.transform.localScale = Vector3.one;
			frame.transform.localPosition = new Vector3(0.0f, -m_FrameHeight * m_frameList.Count, 0.0f);
			frame.name = "Friend" + m_frameList.Count;
			frame.SetActive(true);
			frame.transform.FindChild("LabelName").GetSafeComponent<UILabel>().text = friend.name;
			UITexture icon = frame.transform.FindChild("IconTex").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref icon, friend.iconS);
			frame.transform.FindChild("CheckMark").gameObject.SetActive(false);

			BtnMessageOnClickID trigger = frame.GetSafeComponent<BtnMessageOnClickID>();
			trigger.ID = m_frameList.Count;
			trigger.OnClickNotify = gameObject;
			trigger.FunctionName = "FriendSelectOnClickID";

			m_friendList.Add(friend);
			m_frameList.Add(frame);
		}
	}

	public void FriendSelectOnClickID(int _id)
	{
		ulong id = m_friendList[_id].id;
		bool isSelect = !m_selectList.Contains(id);
		if( isSelect ) {
			m_selectList.Add(id);
		} else {
			m_selectList.Remove(id);
		}
		m_frameList[_id].transform.FindChild("CheckMark").gameObject.SetActive(isSelect);
	}

	public List<ulong> GetSelectFriendList()
	{
		return new List<ulong>(m_selectList);
	}

	public void DeleteFriendList()
	{
		foreach( GameObject frame in m_frameList ) {
			Destroy(frame);
		}
		m_frameList.Clear();
		m_friendList.Clear();
		m_selectList.Clear();
	}
}
