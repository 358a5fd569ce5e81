/*
 * Drives the panel that lists incoming friend requests and lets the player accept or decline each
 * one. A Yes or No tap from the list records the chosen entry, sends an accept or reject order
 * through RequestManager and raises a flag. Update polls that flag until no request is in flight,
 * then shows a result window. On success the window's callback removes the row, updates the
 * entry's stat and refreshes the speech text. Opening and closing are animated by ActiveTweeners,
 * and the panel deactivates itself once the first tweener finishes closing.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendApprovalMain : MenuBase {
    public UITweener[] ActiveTweeners;
    public GameObject m_CharaIcon;
    public GameObject m_CharaTalk;
    public FriendList m_FriendList;

    /// <summary>
    /// Set by SendFriendAdmit and cleared by ReciveFriendAdmit; while it is true, Update checks
    /// each frame whether the request has finished.
    /// </summary>
    public bool				m_bApprovalFriendAdmit;		// 承認通信中
    public bool				m_bApprovalFriendReject;	// 承認拒否中

    /// <summary>
    /// True from InitCharaIcon until CheckCharaIcon has shown the icon after its texture became
    /// ready.
    /// </summary>
    private bool			m_bInitCharaIcon;
    private TextureAssetCallBack		m_CharaIconTexCb;
    private UITexture		m_CharaIconTex;

    /// <summary>
    /// The entry and its index in playerFriends chosen by the last Yes or No tap; the index is
    /// reused to remove the matching row after a successful reply.
    /// </summary>
    private PlayerData.Friend m_ApprovalFriend;
    private int				m_ApprovalFriendID;

	//////////////////////////////////////////////////////////////////////
	// Animation.

	public void SetEnd()
	{
		SetEndAnim();
	}
	void SetBeginAnim()
	{
		// The first Play fixes the forward direction, so ResetToBeginning rewinds to the forward
		// start and the second Play runs the tween from there.
		foreach(var tw in ActiveTweeners) {
			tw.Play(true);
			tw.ResetToBeginning();
			tw.Play(true);
		}
	}
	void SetEndAnim()
	{
		// Same pattern in reverse: each tweener runs back from its end state to hide the panel.
		foreach(var tw in ActiveTweeners) {
			tw.Play(false);
			tw.ResetToBeginning();
			tw.Play(false);
		}

		EventDelegate myEv = new EventDelegate();
		myEv.Set(this, "EventSetActiveFalse");
		// Only the first tweener's finish is hooked, as a one-shot delegate, so
		// EventSetActiveFalse runs once after closing; ActiveTweeners must hold at least one
		// entry.
		EventDelegate.Add(ActiveTweeners[0].onFinished, myEv, true);

		m_CharaIcon.SetActive(false);
		m_CharaTalk.SetActive(false);
		m_FriendList.SetEnd();
	}

	public void EventSetActiveFalse()
	{
		// Replays the opening tweens before deactivating, so the object is left in its opened pose
		// for the next activation.
		m_isDecide = false;
		SetBeginAnim();
		gameObject.SetActive(false);
	}

    void OnEnable()
	{
		SetBeginAnim();

		m_FriendList.gameObject.SetActive(true);
		// Builds the list from ACCEPT-status friends; InitCharaTalk below reads AcceptCount, so it
		// has to run after this call.
		m_FriendList.Init(PlayerData.FRIEND_STAT.ACCEPT, gameObject);

		InitCharaIcon( );
		InitCharaTalk( );
	}

    void Awake()
    {
        m_CharaIconTex = m_CharaIcon.GetSafeComponent<UITexture>();
	}

	void Start()
	{
		m_isDecide = false;
		SetBeginAnim();
	}

	void Update()
	{
		CheckCharaIcon( );

		// 通信終了
		if( m_bApprovalFriendAdmit && !RequestManager.GetInstance().GetIsRequesting( false ) ) {
			ReciveFriendAdmit( );
		}
		if( m_bApprovalFriendReject && !RequestManager.GetInstance().GetIsRequesting( false ) ) {
			ReciveFriendReject( );
		}
	}

	void InitCharaIcon( )
	{
		m_CharaIcon.SetActive(false);
		// Starts loading the character texture into m_CharaIconTex; the icon stays hidden until
		// CheckCharaIcon sees IsReady.
		m_CharaIconTexCb = new TextureAssetCallBack(
								ref m_CharaIconTex,
                                "menu_chara_tama",
                                null
                                );
		m_bInitCharaIcon = true;
	}

	void InitCharaTalk( )
	{
		UILabel label = m_CharaTalk.transform.FindChild("Label").GetComponent<UILabel>();
		String text = "";
		// One text is used when at least one request is waiting and another when none is; [br]
		// markers in the resource text become line breaks.
		if( m_FriendList.AcceptCount > 0 ) {
			text = TextResourceManager.GetInstance().GetText("FriendTamaMesApprovalNorm").Replace("[br]","\n");
		} else {
			text = TextResourceManager.GetInstance().GetText("FriendTamaMesApprovalEmpty").Replace("[br]","\n");
		}
		label.text = text;
	}

	void CheckCharaIcon( )
	{
		if( m_bInitCharaIcon && m_CharaIconTexCb.IsReady ) {
			m_CharaIcon.SetActive(true);
			UITweener tw = m_CharaIcon.GetComponent<UITweener>();
			tw.ResetToBeginning();
			tw.Play(true);
			m_CharaTalk.SetActive(true);
			tw = m_CharaTalk.GetComponent<UITweener>();
			tw.ResetToBeginning();
			tw.Play(true);
			m_bInitCharaIcon = false;
		}
	}

	public void FriendListYesOnClickID(int _id)
	{
		// _id serves both as the index into playerFriends and as the row index later passed to
		// SetRemoveAnim.
		m_ApprovalFriend = UserStatus.GetInstance().playerFriends[_id];
		m_ApprovalFriendID = _id;
		SendFriendAdmit( );
	}
	void SendFriendAdmit( )
	{
		List<ulong> reqFriendList = new List<ulong>();
		reqFriendList.Add(m_ApprovalFriend.id);
		RequestManager.GetInstance().RequestOrderFriendAccept( reqFriendList, true, true, true );
		m_bApprovalFriendAdmit = true;
	}
	void ReciveFriendAdmit( )
	{
		var cw = MonoSingleton<CommonWindow>.GetInstance();
		// Only the first result entry is checked, matching the one-id list sent. On success the
		// window body is prefixed with the friend's name, so name A and body B show as AB. On
		// failure an error window opens with no callback and the list is left unchanged.
		if( UserStatus.GetInstance().orderFriendAdmit != null
		&& UserStatus.GetInstance().orderFriendAdmit[0] == OrderData.FRIEND_RESULT.SUCCESS )
		{
			cw.Open("FriendCnfApprovalAdmit",new CommonWindow.CallBack(AnimFriendAdmit),null);
			String bodyStr = cw.GetBodyStr().Clone().ToString();
			bodyStr = m_ApprovalFriend.name + bodyStr;
			cw.SetBodyStr(bodyStr);
		}else{
			cw.Open("FriendErrApprovalAdmit",null,null);
		}
		// Cleared whatever the result, so Update stops polling.
		m_bApprovalFriendAdmit = false;
	}
	public void AnimFriendAdmit( )
	{
		m_FriendList.SetRemoveAnim(m_ApprovalFriendID);
		// The local entry is set to FRIEND before the list is recounted and the speech text
		// refreshed.
		m_ApprovalFriend.stat = PlayerData.FRIEND_STAT.FRIEND;
		m_FriendList.CountViewFriendList();
		InitCharaTalk();
	}

	public void FriendListNoOnClickID(int _id)
	{
		m_ApprovalFriend = UserStatus.GetInstance().playerFriends[_id];
		m_ApprovalFriendID = _id;
		SendFriendReject( );
	}
	void SendFriendReject( )
	{
		List<ulong> reqFriendList = new List<ulong>();
		reqFriendList.Add(m_ApprovalFriend.id);
		RequestManager.GetInstance().RequestOrderFriendReject( reqFriendList, true, true, true );
		m_bApprovalFriendReject = true;
	}
	/// <summary>
	/// Mirrors ReciveFriendAdmit for the reject order, using the reject window keys and
	/// AnimFriendReject as the callback.
	/// </summary>
	void ReciveFriendReject( )
	{
		var cw = MonoSingleton<CommonWindow>.GetInstance();
		if( UserStatus.GetInstance().orderFriendReject != null
		&& UserStatus.GetInstance().orderFriendReject[0] == OrderData.FRIEND_RESULT.SUCCESS )
		{
			cw.Open("FriendCnfApprovalReject",new CommonWindow.CallBack(AnimFriendReject),null);
			String bodyStr = cw.GetBodyStr().Clone().ToString();
			bodyStr = m_ApprovalFriend.name + bodyStr;
			cw.SetBodyStr(bodyStr);
		}else{
			cw.Open("FriendErrApprovalReject",null,null);
		}
		m_bApprovalFriendReject = false;
	}
	public void AnimFriendReject( )
	{
		m_FriendList.SetRemoveAnim(m_ApprovalFriendID);
		// A declined request is set back to stat NO.
		m_ApprovalFriend.stat = PlayerData.FRIEND_STAT.NO;
		m_FriendList.CountViewFriendList();
		InitCharaTalk();
	}

}
