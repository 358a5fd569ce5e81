/*
 * Drives the group chat panel, which switches between a group list and a friend picker used to
 * form a new group. OnEnable opens the panel with the group list shown and the picker hidden and
 * emptied, then loads the character icon and picks the speech text. The new group button swaps to
 * the picker filled from the player's friends. The submit button reads the selection and returns
 * to the group list. Opening and closing use ActiveTweeners the same way as the approval panel.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class FriendGroupChatMain : MenuBase {
	public UITweener[] ActiveTweeners;
	public GameObject m_CharaIcon;
	public GameObject m_CharaTalk;

	public FriendGroupSelect m_GroupSelect;
	public FriendGroupFriendSelect m_FriendSelect;

	private bool			m_bInitCharaIcon;
	private TextureAssetCallBack		m_CharaIconTexCb;
	private UITexture		m_CharaIconTex;

	//////////////////////////////////////////////////////////////////////
	public void SetEnd()
	{
		SetEndAnim();
	}
	void SetBeginAnim()
	{
		foreach(var tw in ActiveTweeners) {
			tw.Play(true);
			tw.ResetToBeginning();
			tw.Play(true);
		}
	}
	void SetEndAnim()
	{
		foreach(var tw in ActiveTweeners) {
			tw.Play(false);
			tw.ResetToBeginning();
			tw.Play(false);
		}

		m_CharaIcon.SetActive(false);
		m_CharaTalk.SetActive(false);
		m_GroupSelect.SetEnd();
		m_FriendSelect.SetEnd();

		EventDelegate myEv = new EventDelegate();
		myEv.Set(this, "EventSetActiveFalse");
		// A one-shot handler on the first tweener deactivates the panel after the closing tween;
		// the icon, speech text and both sub-panels are ended before that.
		EventDelegate.Add(ActiveTweeners[0].onFinished, myEv, true);
	}
	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		SetBeginAnim();
		gameObject.SetActive(false);
	}

    void OnEnable()
	{
		SetBeginAnim();

		m_GroupSelect.gameObject.SetActive(true);
		m_FriendSelect.gameObject.SetActive(false);

		// Clears any friend list left in the picker from an earlier visit.
		m_FriendSelect.DeleteFriendList( );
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
	}

	void InitCharaIcon( )
	{
		m_CharaIcon.SetActive(false);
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
		// The text depends on whether the group list is active at the moment of the call, so
		// callers change visibility first.
		if( m_GroupSelect.gameObject.activeSelf ) {
			text = TextResourceManager.GetInstance().GetText("FriendTamaMesGroupNew").Replace("[br]","\n");
		} else {
			text = TextResourceManager.GetInstance().GetText("FriendTamaMesGroupSel").Replace("[br]","\n");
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

	public void OnClickNewGroupBtn( )
	{
		m_GroupSelect.SetEnd();
		m_FriendSelect.gameObject.SetActive(true);
		// The picker is filled from the full playerFriends collection in UserStatus.
		m_FriendSelect.Init( UserStatus.GetInstance().playerFriends );
		InitCharaTalk();
	}

	public void OnClickSubmitBtn( )
	{
		// The selection is read before SetEnd is called on the picker.
		List<ulong> reqFriendList = m_FriendSelect.GetSelectFriendList();
		m_FriendSelect.SetEnd();

		m_GroupSelect.gameObject.SetActive(true);
		InitCharaTalk();
	}
}
