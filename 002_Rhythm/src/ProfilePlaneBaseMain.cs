/*
 * Drives a profile screen with three tabbed panels: the player's profile with a top-three rank
 * list, two message texts, and an invite card showing the deck and a character model. Setting
 * fills every label and starts texture loads. The tab, return and edit handlers then swap panels
 * by fading TweenAlpha components, whose finish callbacks deactivate hidden panels. A confirmed
 * edit updates its label and queues one request order. Update sends that order on the next frame
 * and holds a guard mask until the RequestManager stops requesting.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ProfilePlaneBaseMain : MonoBehaviour
{
	/// <summary>
	/// Tab toggles. A tab change calls Switch on the new tab and again on the previous one, so
	/// exactly one stays on.
	/// </summary>
	private TabSwitchAction m_profileTab;
	private TabSwitchAction m_commentTab;
	private TabSwitchAction m_inviteTab;
	/// <summary>
	/// Fading panels. The profile panel comes in with PlayReverse and leaves with PlayForward; the
	/// comment and invite panels run the other way.
	/// </summary>
	private TweenAlpha m_dispProfileInfo;
	private TweenAlpha m_dispCommentInfo;
	private TweenAlpha m_dispInvite;
	private UILabel m_dispProfileLabel;
	private UILabel m_dispCommentGoLabel;
	private UILabel m_dispCommentWelcomeLabel;
	private UILabel m_dispNameLabel;
	private UILabel m_dispNameCharaLabel;
	private UILabel m_dispRankLabel;
	private UITexture m_charaTex;
	/// <summary>
	/// Rank slots for the top three entries; Setting always fills index 0 to 2.
	/// </summary>
	private UITexture[] m_rankCharaTex;
	private UILabel[] m_rankNameLabel;
	private UILabel[] m_rankPointLabel;
	private UIButtonCustom m_nameChangeBtn;
	private ProfileInputCtrl m_inputDlgCtrl;
	private Transform m_tabFrame;
	/// <summary>
	/// The five edit buttons, hidden together when a friend's profile is shown.
	/// </summary>
	private Transform[] m_btnList;
	/// <summary>
	/// Shown from the frame the edit requests are sent until RequestManager reports that it is
	/// idle.
	/// </summary>
	private Transform m_connectGuardMask;
	private MenuCommonDisp m_menuCommonDisp;
	private UILabel m_dispInviteNameLabel;
	private UILabel m_dispInviteRankLabel;
	private UILabel m_dispInviteIDLabel;
	private UILabel m_dispInviteProfileLabel;
	private UITexture[] m_inviteRankCharaTex;
	private UILabel[] m_inviteRankNameLabel;
	private UILabel[] m_inviteRankPointLabel;
	private SDCharaCtrl m_inviteSDCharaCtrl;
	private Transform m_bgTr;
	private UITexture m_inviteBgTex;
	/// <summary>
	/// Seven deck card slots, named CardTex_0 to CardTex_6 in the hierarchy.
	/// </summary>
	private UITexture[] m_inviteDeckCardTexList;
	private INFO_MODE m_infoMode;
	private INPUT_MODE m_inputMode;
	/// <summary>
	/// Rebuilt on each confirmed edit, so it only ever holds the most recent field.
	/// </summary>
	private List<REQUEST_ORDER> m_requestOrder;
	private MODE m_mode;
	/// <summary>
	/// Indexed directly by a rank entry's charaId, so charaId must lie from 0 to 7.
	/// </summary>
	private string[] charaIconAssetName = new string[] { string.Empty, "pchara_s_01", "pchara_s_02", "pchara_s_03", "pchara_s_04", "pchara_s_05", "pchara_s_06", "pchara_s_07" };
	/// <summary>
	/// Two entries, matching the 0..1 range produced by Random.Range in Setting.
	/// </summary>
	private string[] bgTexAssetName = new string[] { "backstage_bg", "gacha_bg_common_base" };

	public void Setting(ProfileCtrl.PROFILE_INFO info_, bool isFriend_)
	{
		// The null check on m_inputDlgCtrl makes all lookups run once. Later calls reuse the
		// cached references and only refresh the displayed data.
		if (m_inputDlgCtrl == null)
		{
			m_inputDlgCtrl = transform.parent.SafeFind("InputDialogBase").GetSafeComponent<ProfileInputCtrl>();
			m_charaTex = transform.SafeFind("LeaderCardTex").GetSafeComponent<UITexture>();
			m_profileTab = transform.SafeFind("InfoFrame/TabFrame/ProfileTab").GetSafeComponent<TabSwitchAction>();
			m_commentTab = transform.SafeFind("InfoFrame/TabFrame/CommentTab").GetSafeComponent<TabSwitchAction>();
			m_inviteTab = transform.SafeFind("InfoFrame/TabFrame/InviteTab").GetSafeComponent<TabSwitchAction>();

			m_dispProfileInfo = transform.SafeFind("InfoFrame/StatusFrame/ProfileInfoBase").GetSafeComponent<TweenAlpha>();
			Transform profileTr = m_dispProfileInfo.transform;
			m_dispNameLabel = profileTr.SafeFind("NameBase/NameLabel").GetSafeComponent<UILabel>();
			m_dispNameCharaLabel = profileTr.SafeFind("NameBase/NameCharaLabel").GetSafeComponent<UILabel>();
			m_dispRankLabel = profileTr.SafeFind("NameBase/RankLabel").GetSafeComponent<UILabel>();
			m_nameChangeBtn = profileTr.SafeFind("NameBase/NameChangeBtn").GetSafeComponent<UIButtonCustom>();
			m_dispProfileLabel = profileTr.SafeFind("EditBase/CommentLabel").GetSafeComponent<UILabel>();

			m_rankCharaTex = new UITexture[3];
			m_rankNameLabel = new UILabel[3];
			m_rankPointLabel = new UILabel[3];
			for (int i = 0; i < 3; i++)
			{
				string rankPath = "RankBase/Rank_" + (i + 1).ToString();
				m_rankCharaTex[i] = profileTr.SafeFind(rankPath + "/LeaderTex").GetSafeComponent<UITexture>();
				m_rankNameLabel[i] = profileTr.SafeFind(rankPath + "/NameLabel").GetSafeComponent<UILabel>();
				m_rankPointLabel[i] = profileTr.SafeFind(rankPath + "/LoveLabel").GetSafeComponent<UILabel>();
			}

			m_dispCommentInfo = transform.SafeFind("InfoFrame/StatusFrame/CommentInfoBase").GetSafeComponent<TweenAlpha>();
			Transform commentTr = m_dispCommentInfo.transform;
			m_dispCommentGoLabel = commentTr.SafeFind("GoMessageEditBase/Board/Label").GetSafeComponent<UILabel>();
			m_dispCommentWelcomeLabel = commentTr.SafeFind("WelcomeMessageEditBase/Board/Label").GetSafeComponent<UILabel>();

			m_tabFrame = transform.SafeFind("InfoFrame/TabFrame");
			m_btnList = new Transform[]
			{
				profileTr.SafeFind("NameBase/NameChangeBtn"),
				profileTr.SafeFind("NameBase/NameCharaChangeBtn"),
				profileTr.SafeFind("EditBase/CommentChangeBtn"),
				commentTr.SafeFind("GoMessageEditBase/GoMsgChangeBtn"),
				commentTr.SafeFind("WelcomeMessageEditBase/WelcomeMsgChangeBtn")
			};
			m_connectGuardMask = transform.parent.SafeFind("ConnectGuardMask");

			m_dispInvite = transform.SafeFind("InfoFrame/StatusFrame/InviteBase").GetSafeComponent<TweenAlpha>();
			Transform inviteTr = m_dispInvite.transform;
			m_dispInviteNameLabel = inviteTr.SafeFind("NameBase/NameLabel").GetSafeComponent<UILabel>();
			m_dispInviteRankLabel = inviteTr.SafeFind("NameBase/RankLabel").GetSafeComponent<UILabel>();
			m_dispInviteIDLabel = inviteTr.SafeFind("NameBase/IDLabel").GetSafeComponent<UILabel>();
			m_dispInviteProfileLabel = inviteTr.SafeFind("EditBase/CommentLabel").GetSafeComponent<UILabel>();
			m_inviteDeckCardTexList = new UITexture[7];
			for (int i = 0; i < m_inviteDeckCardTexList.Length; i++)
			{
				m_inviteDeckCardTexList[i] = inviteTr.SafeFind("DeckBase/CardBase/CardTex_" + i).GetSafeComponent<UITexture>();
			}
			m_inviteSDCharaCtrl = inviteTr.SafeFind("CharaBase/SDChara").GetSafeComponent<SDCharaCtrl>();
			m_menuCommonDisp = transform.parent.parent.GetComponent<MenuCommonDisp>();
		}

		// For a friend's profile, the tab frame and every edit button are hidden, so only the
		// profile panel can be reached.
		bool editable = !isFriend_;
		m_tabFrame.gameObject.SetActive(editable);
		foreach (Transform btn in m_btnList)
		{
			btn.gameObject.SetActive(editable);
		}

		// A leaderCardId of -1 skips the load. Otherwise the texture stays disabled until
		// OnFinishedLoadTex enables it, which keeps the old image from showing during the load.
		if (info_.leaderCardId != -1)
		{
			m_charaTex.enabled = false;
			new TextureAssetCallBack(ref m_charaTex, CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.C, info_.leaderCardId), new TextureAssetCallBack.CallBack(OnFinishedLoadTex));
		}
		m_dispNameLabel.text = info_.name;
		m_dispNameCharaLabel.text = info_.charaName;
		m_dispRankLabel.text = info_.rank.ToString();
		// Empty texts leave whatever the label already shows. The same applies to the two message
		// labels below.
		if (info_.profileText != string.Empty)
		{
			m_dispProfileLabel.text = info_.profileText;
		}
		if (info_.goOutText != string.Empty)
		{
			m_dispCommentGoLabel.text = info_.goOutText;
		}
		if (info_.welcomeText != string.Empty)
		{
			m_dispCommentWelcomeLabel.text = info_.welcomeText;
		}
		if (info_.rankList != null)
		{
			// Reads rankList[0] to rankList[2], so a non-null list needs at least three entries.
			for (int i = 0; i < 3; i++)
			{
				var rank = info_.rankList[i];
				m_rankCharaTex[i].enabled = false;
				// Each rank icon stays hidden, along with its loading child, until
				// OnFinishedLoadIcon runs.
				new TextureAssetCallBack(ref m_rankCharaTex[i], charaIconAssetName[rank.charaId], new TextureAssetCallBack.CallBack(OnFinishedLoadIcon));
				m_rankNameLabel[i].text = rank.name;
				m_rankPointLabel[i].text = rank.lovePt.ToString();
			}
		}

		UserStatus userStatus = Singleton<UserStatus>.GetInstance();
		m_dispInviteNameLabel.text = info_.name;
		m_dispInviteRankLabel.text = info_.rank.ToString();
		// The ID shown is the local user's public ID from UserStatus, not taken from info_.
		m_dispInviteIDLabel.text = "[000000]你的USERID：" + Utility.ColorMainPinkUpStr + userStatus.playerBasic.publicId.ToString();
		if (info_.profileText != string.Empty)
		{
			m_dispInviteProfileLabel.text = info_.profileText;
		}
		// Slot i of the deck card list gets card i, so the list may hold at most seven entries.
		// Null entries leave their slot untouched, and no completion callback is passed.
		for (int i = 0; i < info_.mainDeckCardList.Count; i++)
		{
			var card = info_.mainDeckCardList[i];
			if (card == null)
			{
				continue;
			}
			new TextureAssetCallBack(ref m_inviteDeckCardTexList[i], CardData.GetCardImageFileName(CardData.CARD_IMAGE_TYPE.M, card.mstId), null);
			Transform limitBreakFrame = m_inviteDeckCardTexList[i].transform.SafeFind("LimitBreakFrame");
			CardMainCalcUtil.ShowLimitBreakStatus(card, limitBreakFrame, true);
		}
		// The model is built from the local user's leader character. OnClickTab only calls
		// ChangeIdolModel if this left no model.
		m_inviteSDCharaCtrl.CreateReserveModel(userStatus.playerState.LeaderCharacter);

		m_bgTr = transform.SafeFind("Bg/BgIdle1");
		m_inviteBgTex = transform.SafeFind("Bg/InviteBgTex").GetSafeComponent<UITexture>();
		// The int overload excludes its upper bound, so the result is 0 or 1 and picks one of the
		// two background names. This runs on every call, outside the cached block.
		int bgIndex = UnityEngine.Random.Range(0, 2);
		new TextureAssetCallBack(ref m_inviteBgTex, bgTexAssetName[bgIndex], null);

		// Every Setting call resets the screen to the profile tab in EDIT mode.
		m_infoMode = INFO_MODE.PROFILE;
		m_profileTab.SwitchOn();
		m_mode = MODE.EDIT;
	}

	private void OnFinishedLoadTex(UITexture tex_)
	{
		tex_.enabled = true;
	}

	private void OnFinishedLoadIcon(UITexture tex_)
	{
		// The texture must have a LoadingIcon child; it is hidden as the icon appears.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
		tex_.enabled = true;
	}

	/// <summary>
	/// Mapping: comment takes the go-out label and thxComment takes the welcome label, as they are sent.
	/// </summary>
	public SETTING_TEXT GetSettingText()
	{
		// Values are read straight from the labels. After an edit they hold the new text, even
		// while its request is still in flight.
		SETTING_TEXT settingText = new SETTING_TEXT();
		settingText.name = m_dispNameLabel.text;
		settingText.nameReal = m_dispNameCharaLabel.text;
		settingText.myselfComment = m_dispProfileLabel.text;
		settingText.thxComment = m_dispCommentWelcomeLabel.text;
		settingText.comment = m_dispCommentGoLabel.text;
		return settingText;
	}

	/// <summary>
	/// Queues all five fields at once, unlike Update, which sends only the edited field. It neither
	/// shows the guard mask nor changes m_mode.
	/// </summary>
	public void AllRequest()
	{
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		requestManager.RequestOrderEntryPlayerName(m_dispNameLabel.text, true, true, true);
		requestManager.RequestOrderEntryPlayerNameReal(m_dispNameCharaLabel.text, true, true, true);
		requestManager.RequestOrderEntryPlayerMyselfComment(m_dispProfileLabel.text, true, true, true);
		requestManager.RequestOrderEntryPlayerComment(m_dispCommentGoLabel.text, true, true, true);
		requestManager.RequestOrderEntryPlayerThxComment(m_dispCommentWelcomeLabel.text, true, true, true);
	}

	public void OnClickTab()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);
		INFO_MODE prevMode = m_infoMode;
		string tabName = UIButton.current.name;
		// The clicked tab is identified by the name of its GameObject. Clicking the tab that is
		// already active returns early, so the toggle pairs never fall out of step.
		if (tabName == "ProfileTab")
		{
			if (m_infoMode == INFO_MODE.PROFILE)
			{
				return;
			}
			// The invite branch hides TitleEditBase. Leaving invite through this branch or the
			// comment branch shows it again, but only when the agreement list is non-empty.
			ShowTitleEditIfAgreed();
			m_profileTab.Switch();
			if (prevMode == INFO_MODE.COMMENT)
			{
				m_commentTab.Switch();
			}
			else if (prevMode == INFO_MODE.INVITE)
			{
				m_inviteTab.Switch();
			}
			m_infoMode = INFO_MODE.PROFILE;
			// The panel may have been deactivated by OnFinishedAlphaProfileInfo after fading out,
			// so it is reactivated before its tween plays.
			m_dispProfileInfo.gameObject.SetActive(true);
			// Example, comment to profile: the comment tab switches off, the profile panel fades
			// in by PlayReverse, and the comment panel fades out by its own PlayReverse.
			m_dispProfileInfo.PlayReverse();
			if (prevMode == INFO_MODE.COMMENT)
			{
				m_dispCommentInfo.PlayReverse();
			}
			else if (prevMode == INFO_MODE.INVITE)
			{
				HideInvite();
			}
		}
		else if (tabName == "CommentTab")
		{
			if (m_infoMode == INFO_MODE.COMMENT)
			{
				return;
			}
			ShowTitleEditIfAgreed();
			m_commentTab.Switch();
			if (prevMode == INFO_MODE.PROFILE)
			{
				m_profileTab.Switch();
			}
			else if (prevMode == INFO_MODE.INVITE)
			{
				m_inviteTab.Switch();
			}
			m_infoMode = INFO_MODE.COMMENT;
			m_dispCommentInfo.gameObject.SetActive(true);
			m_dispCommentInfo.PlayForward();
			if (prevMode == INFO_MODE.PROFILE)
			{
				m_dispProfileInfo.PlayForward();
			}
			else if (prevMode == INFO_MODE.INVITE)
			{
				HideInvite();
			}
		}
		else if (tabName == "InviteTab")
		{
			if (m_infoMode == INFO_MODE.INVITE)
			{
				return;
			}
			UserStatus userStatus = Singleton<UserStatus>.GetInstance();
			transform.SafeFind("TitleEditBase").gameObject.SetActive(false);
			// The invite card's name and comment are refreshed from the local player's current
			// data. These can differ from the info_ values Setting wrote.
			m_dispInviteNameLabel.text = userStatus.playerBasic.name;
			m_dispInviteProfileLabel.text = userStatus.playerBasic.myselfComment;
			if (!m_inviteSDCharaCtrl.IsCreateModel())
			{
				m_inviteSDCharaCtrl.ChangeIdolModel(userStatus.playerState.LeaderCharacter, false);
			}
			m_inviteTab.Switch();
			if (prevMode == INFO_MODE.PROFILE)
			{
				m_profileTab.Switch();
			}
			else if (prevMode == INFO_MODE.COMMENT)
			{
				m_commentTab.Switch();
			}
			m_infoMode = INFO_MODE.INVITE;
			m_dispInvite.gameObject.SetActive(true);
			m_dispInvite.PlayForward();
			if (prevMode == INFO_MODE.PROFILE)
			{
				m_dispProfileInfo.PlayForward();
			}
			else if (prevMode == INFO_MODE.COMMENT)
			{
				// Leaving the comment panel for invite fades it out, the same as the profile and
				// return paths do.
				m_dispCommentInfo.PlayReverse();
			}
		}
	}

	private void ShowTitleEditIfAgreed()
	{
		UserStatus userStatus = Singleton<UserStatus>.GetInstance();
		// A null or empty agreement list leaves TitleEditBase as it is; this method never hides
		// it.
		if (userStatus.agreeDataList != null && userStatus.agreeDataList.Count > 0)
		{
			transform.SafeFind("TitleEditBase").gameObject.SetActive(true);
		}
	}

	private void HideInvite()
	{
		// The idle background is restored at once, while the invite panel is still fading out.
		m_bgTr.gameObject.SetActive(true);
		m_inviteBgTex.gameObject.SetActive(false);
		m_dispInvite.PlayReverse();
	}

	public void OnFinishedAlphaProfileInfo()
	{
		// Only a fully transparent panel is deactivated. The reactivation steps in OnClickTab and
		// OnClickReturn depend on this.
		if (m_dispProfileInfo.value != 1f && m_dispProfileInfo.value == 0f)
		{
			m_dispProfileInfo.gameObject.SetActive(false);
		}
	}

	public void OnFinishedAlphaCommentInfo()
	{
		if (m_dispCommentInfo.value != 1f && m_dispCommentInfo.value == 0f)
		{
			m_dispCommentInfo.gameObject.SetActive(false);
		}
	}

	public void OnFinishedAlphaInvite()
	{
		// At full alpha the idle background is swapped for the random invite background chosen in
		// Setting. At zero alpha the panel is deactivated.
		if (m_dispInvite.value == 1f)
		{
			m_bgTr.gameObject.SetActive(false);
			m_inviteBgTex.gameObject.SetActive(true);
		}
		else if (m_dispInvite.value == 0f)
		{
			m_dispInvite.gameObject.SetActive(false);
		}
	}

	public void OnClickReturn()
	{
		// Ignored while an edit request is being sent or awaited, which keeps panel state from
		// changing under the guard mask.
		if (m_mode != MODE.EDIT)
		{
			return;
		}
		if (m_infoMode == INFO_MODE.COMMENT)
		{
			m_commentTab.SwitchOff();
			m_infoMode = INFO_MODE.PROFILE;
			m_dispProfileInfo.gameObject.SetActive(true);
			m_dispProfileInfo.PlayReverse();
			m_dispCommentInfo.PlayReverse();
		}
		else if (m_infoMode == INFO_MODE.INVITE)
		{
			m_bgTr.gameObject.SetActive(true);
			m_inviteBgTex.gameObject.SetActive(false);
			ShowTitleEditIfAgreed();
			m_inviteTab.SwitchOff();
			m_infoMode = INFO_MODE.PROFILE;
			m_dispProfileInfo.gameObject.SetActive(true);
			m_dispProfileInfo.PlayReverse();
			m_dispInvite.PlayReverse();
		}
		else
		{
			// On the profile panel, return only switches the profile tab off and no panel changes.
			m_profileTab.SwitchOff();
		}
	}

	public void OnClickEditBtn()
	{
		// The clicked button is found through the parent of the current tweener. An unmatched name
		// keeps the previous m_inputMode and passes an empty text.
		string btnName = UITweener.current.gameObject.transform.parent.name;
		string currentText = string.Empty;
		switch (btnName)
		{
		case "NameChangeBtn":
			m_inputMode = INPUT_MODE.NAME;
			currentText = m_dispNameLabel.text;
			break;
		case "NameCharaChangeBtn":
			m_inputMode = INPUT_MODE.CHARA_NAME;
			currentText = m_dispNameCharaLabel.text;
			break;
		case "CommentChangeBtn":
			m_inputMode = INPUT_MODE.COMMENT;
			currentText = m_dispProfileLabel.text;
			break;
		case "GoMsgChangeBtn":
			m_inputMode = INPUT_MODE.GO;
			currentText = m_dispCommentGoLabel.text;
			break;
		case "WelcomeMsgChangeBtn":
			m_inputMode = INPUT_MODE.WELCOME;
			currentText = m_dispCommentWelcomeLabel.text;
			break;
		}
		// The dialog receives the field's current text and calls OnFinishedEdit back once input is
		// confirmed.
		m_inputDlgCtrl.Setting(m_inputMode, currentText, new EventDelegate.Callback(OnFinishedEdit));
	}

	public void OnFinishedEdit()
	{
		// The label is overwritten before the server is asked, so the screen shows the new text
		// while the request runs.
		string result = m_inputDlgCtrl.inputResult;
		m_requestOrder = new List<REQUEST_ORDER>();
		switch (m_inputMode)
		{
		case INPUT_MODE.NAME:
			m_dispNameLabel.text = result;
			m_requestOrder.Add(REQUEST_ORDER.NAME);
			break;
		case INPUT_MODE.CHARA_NAME:
			m_dispNameCharaLabel.text = result;
			m_requestOrder.Add(REQUEST_ORDER.CHARA_NAME);
			break;
		case INPUT_MODE.COMMENT:
			m_dispProfileLabel.text = result;
			m_requestOrder.Add(REQUEST_ORDER.COMMENT);
			break;
		case INPUT_MODE.GO:
			m_dispCommentGoLabel.text = result;
			m_requestOrder.Add(REQUEST_ORDER.GO);
			break;
		case INPUT_MODE.WELCOME:
			m_dispCommentWelcomeLabel.text = result;
			m_requestOrder.Add(REQUEST_ORDER.WELCOME);
			break;
		}
		// Sending is deferred to the next Update rather than done here.
		m_mode = MODE.REQUEST;
	}

	private void Update()
	{
		RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
		switch (m_mode)
		{
		case MODE.EDIT:
			break;
		case MODE.REQUEST:
			// REQUEST lasts one frame: each queued order is issued once, then the mask goes up and
			// the state moves to CONNECT.
			foreach (REQUEST_ORDER order in m_requestOrder)
			{
				switch (order)
				{
				case REQUEST_ORDER.NAME:
					requestManager.RequestOrderEntryPlayerName(m_dispNameLabel.text, true, true, true);
					break;
				case REQUEST_ORDER.CHARA_NAME:
					requestManager.RequestOrderEntryPlayerNameReal(m_dispNameCharaLabel.text, true, true, true);
					break;
				case REQUEST_ORDER.COMMENT:
					requestManager.RequestOrderEntryPlayerMyselfComment(m_dispProfileLabel.text, true, true, true);
					break;
				case REQUEST_ORDER.GO:
					requestManager.RequestOrderEntryPlayerComment(m_dispCommentGoLabel.text, true, true, true);
					break;
				case REQUEST_ORDER.WELCOME:
					requestManager.RequestOrderEntryPlayerThxComment(m_dispCommentWelcomeLabel.text, true, true, true);
					break;
				}
			}
			m_connectGuardMask.gameObject.SetActive(true);
			m_mode = MODE.CONNECT;
			break;
		case MODE.CONNECT:
			// GetIsRequesting is polled every frame, and the screen stays masked until it returns
			// false.
			if (requestManager.GetIsRequesting(false))
			{
				return;
			}
			Debug.Log("Profile Change Finished");
			m_connectGuardMask.gameObject.SetActive(false);
			if (m_menuCommonDisp != null)
			{
				// The shared menu display gets the name label even when another field was the one
				// edited.
				m_menuCommonDisp.SetName(m_dispNameLabel.text);
			}
			m_mode = MODE.EDIT;
			break;
		}
	}

	/// <summary>
	/// Kept in the same order as REQUEST_ORDER; OnFinishedEdit maps each input mode to its matching
	/// order.
	/// </summary>
	public enum INPUT_MODE
	{
		NAME,
		CHARA_NAME,
		COMMENT,
		GO,
		WELCOME
	}

	[Serializable]
	public class SETTING_TEXT
	{
		public string name;
		public string myselfComment;
		public string thxComment;
		public string nameReal;
		public string comment;
	}

	private enum INFO_MODE
	{
		PROFILE,
		COMMENT,
		INVITE
	}

	/// <summary>
	/// Request cycle run by Update: EDIT waits, REQUEST sends, and CONNECT waits for completion
	/// before returning to EDIT.
	/// </summary>
	private enum MODE
	{
		EDIT,
		REQUEST,
		CONNECT,
		NG_WORD
	}

	private enum REQUEST_ORDER
	{
		NAME,
		CHARA_NAME,
		COMMENT,
		GO,
		WELCOME
	}
}
