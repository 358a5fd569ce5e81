using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Rows of the friends that have one status, built from UserStatus.playerFriends. The Yes and No
/// buttons of a row send FriendListYesOnClickID / FriendListNoOnClickID to the owner panel with the
/// friend's index in playerFriends.
/// </summary>
public class FriendList : MonoBehaviour {
	public GameObject			m_FriendFramePrefab;
	public GameObject			m_NoneLabel;
	public float				m_FrameHeight = 120.0f;

	private PlayerData.FRIEND_STAT	m_stat;
	private GameObject			m_owner;
	// Keyed by the index in playerFriends.
	private Dictionary<int, GameObject>	m_frameDict = new Dictionary<int, GameObject>();
	private int					m_acceptCount;

	/// <summary>
	/// Friends who asked to be friends and wait for this player's answer.
	/// </summary>
	public int AcceptCount {
		get { return m_acceptCount; }
	}

	//////////////////////////////////////////////////////////////////////
	public void Init(PlayerData.FRIEND_STAT _stat, GameObject _owner)
	{
		m_stat = _stat;
		m_owner = _owner;
		DeleteFrames();

		List<PlayerData.Friend> friends = UserStatus.GetInstance().playerFriends;
		if( friends != null ) {
			for( int i = 0; i < friends.Count; i++ ) {
				if( friends[i].stat == m_stat ) {
					m_frameDict.Add(i, CreateFrame(friends[i], i));
				}
			}
		}
		CountViewFriendList();
	}

	public void SetEnd()
	{
		DeleteFrames();
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Recounts after a status change: rows whose friend left this status are dropped and the
	/// others close up.
	/// </summary>
	public void CountViewFriendList()
	{
		List<PlayerData.Friend> friends = UserStatus.GetInstance().playerFriends;
		m_acceptCount = 0;
		if( friends != null ) {
			foreach( PlayerData.Friend friend in friends ) {
				if( friend.stat == PlayerData.FRIEND_STAT.ACCEPT ) {
					m_acceptCount++;
				}
			}
		}

		List<int> keys = new List<int>(m_frameDict.Keys);
		keys.Sort();
		int row = 0;
		foreach( int key in keys ) {
			if( friends == null || key >= friends.Count || friends[key].stat != m_stat ) {
				Destroy(m_frameDict[key]);
				m_frameDict.Remove(key);
				continue;
			}
			m_frameDict[key].transform.localPosition = new Vector3(0.0f, -m_FrameHeight * row, 0.0f);
			row++;
		}
		if( m_NoneLabel != null ) {
			m_NoneLabel.SetActive(row == 0);
		}
	}

	/// <summary>
	/// Shrinks the row of the friend at _id away and destroys it.
	/// </summary>
	public void SetRemoveAnim(int _id)
	{
		GameObject frame;
		if( !m_frameDict.TryGetValue(_id, out frame) ) {
			return;
		}
		m_frameDict.Remove(_id);
		TweenScale tw = TweenScale.Begin(frame, 0.2f, new Vector3(1.0f, 0.0f, 1.0f));
		EventDelegate.Add(tw.onFinished, () => { Destroy(frame); }, true);
	}

	//////////////////////////////////////////////////////////////////////
	GameObject CreateFrame(PlayerData.Friend _friend, int _id)
	{
		GameObject frame = (GameObject)Instantiate(m_FriendFramePrefab);
		frame.transform.parent = transform;
		frame.transform.localScale = Vector3.one;
		frame.name = "Friend" + _id;
		frame.SetActive(true);

		frame.transform.FindChild("LabelName").GetSafeComponent<UILabel>().text = _friend.name;
		frame.transform.FindChild("LabelRank").GetSafeComponent<UILabel>().text = "Rank:" + _friend.level;
		frame.transform.FindChild("LabelMsg").GetSafeComponent<UILabel>().text = _friend.message;
		UITexture icon = frame.transform.FindChild("IconTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref icon, _friend.iconS);

		SetButton(frame.transform.FindChild("BtnYes"), "FriendListYesOnClickID", _id);
		SetButton(frame.transform.FindChild("BtnNo"), "FriendListNoOnClickID", _id);
		return frame;
	}

	void SetButton(Transform _btn, string _function, int _id)
	{
		// Rows of a list without answers have no buttons.
		if( _btn == null ) {
			return;
		}
		BtnMessageOnClickID trigger = _btn.GetSafeComponent<BtnMessageOnClickID>();
		trigger.ID = _id;
		trigger.OnClickNotify = m_owner;
		trigger.FunctionName = _function;
	}

	void DeleteFrames()
	{
		foreach( GameObject frame in m_frameDict.Values ) {
			Destroy(frame);
		}
		m_frameDict.Clear();
	}
}
