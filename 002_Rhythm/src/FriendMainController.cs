/*
 * Runs the friends screen: three tabs (own friends, incoming requests, search) fill one scroll
 * list from friend lists held in the UserStatus singleton, and one shared dialog handles both
 * confirmations and results. Network work is a small state machine: a handler sends a
 * RequestManager call and sets m_connectStatus, then every Update runs ObserverConnect.
 * ObserverConnect waits until no request is in flight and the dialog tween has stopped, reads the
 * result from UserStatus, opens a result dialog and calls OnClickTabInternal to rebuild the list.
 * On enable, the chain BASIC, HAVE_LIST, PENDING_LIST loads the profile, then friends, then
 * pending requests, before the saved tab is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// Token: 0x02000142 RID: 322
public class FriendMainController : MonoBehaviour
{
	// Token: 0x02000143 RID: 323
	public enum CmnWindowType
	{
		// Token: 0x0400133C RID: 4924
		NONE,
		// Token: 0x0400133D RID: 4925
		REQUEST_FRIEND,
		// Token: 0x0400133E RID: 4926
		REQUEST_FRIEND_OK,
		// Token: 0x0400133F RID: 4927
		REQUEST_FRIEND_NG_OVER_BY_FRIEND,
		// Token: 0x04001340 RID: 4928
		REQUEST_FRIEND_NG_OVER_BY_SELF,
		// Token: 0x04001341 RID: 4929
		REQUEST_FRIEND_NG_REQUESTED,
		// Token: 0x04001342 RID: 4930
		REQUEST_FRIEND_NG_ALREADY,
		// Token: 0x04001343 RID: 4931
		REQUEST_FRIEND_NG_OTHER,
		// Token: 0x04001344 RID: 4932
		PENDING_FRIEND_ACCEPT,
		// Token: 0x04001345 RID: 4933
		PENDING_FRIEND_ACCEPT_OK,
		// Token: 0x04001346 RID: 4934
		PENDING_FRIEND_ACCEPT_NG_OVER_BY_FRIEND,
		// Token: 0x04001347 RID: 4935
		PENDING_FRIEND_ACCEPT_NG_OVER_BY_SELF,
		// Token: 0x04001348 RID: 4936
		PENDING_FRIEND_ACCEPT_NG_ALREADY,
		// Token: 0x04001349 RID: 4937
		PENDING_FRIEND_ACCEPT_NG_OTHER,
		// Token: 0x0400134A RID: 4938
		PENDING_FRIEND_REJECT,
		// Token: 0x0400134B RID: 4939
		PENDING_FRIEND_REJECT_OK,
		// Token: 0x0400134C RID: 4940
		PENDING_ALL_FRIEND_REJECT,
		// Token: 0x0400134D RID: 4941
		PENDING_ALL_FRIEND_REJECT_OK,
		// Token: 0x0400134E RID: 4942
		HAVE_FRIEND_DELETE,
		// Token: 0x0400134F RID: 4943
		HAVE_FRIEND_DELETE_OK,
		// Token: 0x04001350 RID: 4944
		HAVE_FRIEND_DELETE_NG_OVER_LIMIT
	}

	// Token: 0x02000144 RID: 324
	public enum INFO_MODE
	{
		// Token: 0x04001352 RID: 4946
		NONE = -1,
		// Token: 0x04001353 RID: 4947
		HAVE,
		// Token: 0x04001354 RID: 4948
		PENDING,
		// Token: 0x04001355 RID: 4949
		SEARCH,
		// Token: 0x04001356 RID: 4950
		MAX
	}

	// Token: 0x02000145 RID: 325
	private enum ConnectStatus
	{
		// Token: 0x04001358 RID: 4952
		NONE,
		// Token: 0x04001359 RID: 4953
		BASIC,
		// Token: 0x0400135A RID: 4954
		HAVE_LIST,
		// Token: 0x0400135B RID: 4955
		AUTO_SEARCH_LIST,
		// Token: 0x0400135C RID: 4956
		INPUT_ID_SEARCH_LIST,
		// Token: 0x0400135D RID: 4957
		INPUT_NAME_SEARCH_LIST,
		// Token: 0x0400135E RID: 4958
		HAVE_FRIEND_DELETE,
		// Token: 0x0400135F RID: 4959
		REQUEST_FRIEND,
		// Token: 0x04001360 RID: 4960
		PENDING_LIST,
		// Token: 0x04001361 RID: 4961
		PENDING_FRIEND_ACCEPT,
		// Token: 0x04001362 RID: 4962
		PENDING_FRIEND_REJECT
	}

	private UIInput m_searchInput;
	private Transform m_infoPanel;
	private Transform m_searchPanel;
	private Transform m_resultPanel;
	private UILabel m_friendNumLabel;
	private UILabel m_pendingNumLabel;
	private UISprite m_titleLabelOption;
	private UIButtonCustom m_returnButton;
	private MenuCommonDisp m_menuDisp;
	private GameObject m_guardMask;
	/// <summary>
	/// Shared level-label style (white, no effect styles), built once in the static constructor and
	/// passed to SetLevelLabelColor for every cell.
	/// </summary>
	private static readonly CardMainCalcUtil.LevelLabelColorSetting LevelLabelColorSetting;
	/// <summary>
	/// Current step of the request state machine. NONE means idle; any other value keeps the guard
	/// mask up (Update) and makes OnClickTab ignore tab presses.
	/// </summary>
	private ConnectStatus m_connectStatus;
	private GameObject m_tabBadgeByHave;
	private GameObject m_tabBadgeByPending;
	private ScrollListBuilder m_scrollView;
	private Transform m_cmnWindow;
	private TweenScale m_windowScale;
	/// <summary>
	/// Friend picked by the last cell button press. OpenCmnWindow reads it for the name in the
	/// dialog text, OnClickWindowButton sends its id, and ObserverConnect removes it from lists
	/// after a result. It is null when the pressed row has no entry.
	/// </summary>
	private PlayerData.Friend m_currentFriendData;
	private SortPanelController m_sortPanel;
	/// <summary>
	/// Dialog type opened last; OnClickWindowButton uses it to decide which request a confirm press
	/// sends.
	/// </summary>
	private CmnWindowType m_currentWindowType;

	/// <summary>
	/// Tab object names indexed by INFO_MODE value (HAVE, PENDING, SEARCH). Awake finds the tabs by
	/// these names, and OnClickTab maps a pressed button name back to a mode.
	/// </summary>
	private readonly string[] MODE_STRING = new string[] { "TabHave", "TabPending", "TabSearch" };

	/// <summary>
	/// Sort labels for each mode, in INFO_MODE order. The selected string is also the key that
	/// SetTargetInfoList and UpdateFriendPanel switch on, so these labels and those case strings
	/// must match exactly. The pending row starts with the key that uses statUpdateTime; the other
	/// two rows start with the key that uses time.
	/// </summary>
	private readonly List<List<string>> SortTextList = new List<List<string>>
	{
		new List<string> { "最後登入", "Rank", "演技", "韌性" },
		new List<string> { "申請時間", "Rank", "演技", "韌性" },
		new List<string> { "最後登入", "Rank", "演技", "韌性" }
	};

	/// <summary>
	/// Selected sort index for each mode, used as an index into that mode's SortTextList row. It
	/// defaults to 0 and is kept across tab switches.
	/// </summary>
	private int[] m_sortIndexList = new int[3];
	/// <summary>
	/// Stays NONE (-1) until the first tab is shown. Code that indexes SortTextList,
	/// m_sortIndexList or m_tabList with it needs a real tab first.
	/// </summary>
	private INFO_MODE m_infoMode = INFO_MODE.NONE;
	private TabSwitchAction[] m_tabList = new TabSwitchAction[3];
	/// <summary>
	/// Filtered and sorted entries of the current tab, replaced by SetTargetInfoList on every
	/// refresh. Scroll cells and button handlers index into it.
	/// </summary>
	private ArrayList m_targetInfoList = new ArrayList();
	/// <summary>
	/// Set back to true at the end of every OnEnable, so a false value skips only the next reload.
	/// </summary>
	private bool m_isReset = true;
	/// <summary>
	/// Ids of friends once seen with isNew. The list lives as long as the component, so the new
	/// marker and the badge stay after the server stops flagging those friends.
	/// </summary>
	private List<ulong> m_newFriendList = new List<ulong>();

	/// <summary>
	/// Builds the shared level-label setting once for the type.
	/// </summary>
	static FriendMainController()
	{
		LevelLabelColorSetting = new CardMainCalcUtil.LevelLabelColorSetting();
		LevelLabelColorSetting.defaultColor = Color.white;
		LevelLabelColorSetting.defaultEffectStyle = UILabel.Effect.None;
		LevelLabelColorSetting.overLimitEffectStyle = UILabel.Effect.None;
	}

	/// <summary>
	/// Fixed cap shown as the denominator of the pending count label, for example "3 / 50". Nothing
	/// here enforces it.
	/// </summary>
	public static int PendingMaxNum
	{
		get
		{
			return 50;
		}
	}

	/// <summary>
	/// Looks up the header return button on the first read and caches it for later reads.
	/// </summary>
	public UIButtonCustom ReturnButton
	{
		get
		{
			if (m_returnButton == null)
			{
				m_returnButton = transform.Find("Header/ReturnBtn").GetComponent<UIButtonCustom>();
			}
			return m_returnButton;
		}
	}

	/// <summary>
	/// False only while the scroll view is active but has not finished initialising. Tab changes
	/// and sort panel collisions wait until it is ready. When the scroll view is inactive this is
	/// true.
	/// </summary>
	private bool IsUpdateEnable
	{
		get
		{
			return !(m_scrollView.gameObject.activeInHierarchy && !m_scrollView.IsInit);
		}
	}

	/// <summary>
	/// True only when search results exist and the first entry has a nonzero id. A list whose first
	/// id is 0 counts as an empty result, so the SEARCH tab shows the result panel instead of the
	/// list.
	/// </summary>
	private bool IsEnableByFindFriends
	{
		get
		{
			UserStatus userStatus = Singleton<UserStatus>.GetInstance();
			return userStatus.findFriends != null && userStatus.findFriends.Count > 0 && userStatus.findFriends[0].id != 0;
		}
	}

	/// <summary>
	/// Caches scene objects by hierarchy path, so these paths must match the prefab. It registers
	/// OnInitCellInfo before any Build call and hides both count headers until a tab is chosen.
	/// </summary>
	private void Awake()
	{
		m_menuDisp = Extensions.GetSafeComponent<MenuCommonDisp>(GameObject.Find("MenuCommonDisp").transform);
		m_sortPanel = transform.Find("SortPanel").GetComponent<SortPanelController>();
		m_infoPanel = Extensions.SafeFind(transform, "InfoPanel");
		m_searchPanel = Extensions.SafeFind(transform, "SearchPanel");
		m_resultPanel = Extensions.SafeFind(transform, "ResultPanel");
		m_scrollView = Extensions.GetSafeComponent<ScrollListBuilder>(Extensions.SafeFind(m_infoPanel, "ScrollListBuilder/ScrollListBuilderBase"));
		m_scrollView.SetCellSettingInitDelegate(new ScrollListBuilder.CellSettingDelegate(OnInitCellInfo));
		m_cmnWindow = Extensions.SafeFind(transform, "CmnWindowPanel");
		m_windowScale = Extensions.GetSafeComponent<TweenScale>(Extensions.SafeFind(m_cmnWindow, "BaseSprite"));
		m_friendNumLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(transform, "Header/HaveBaseSprite/NumLabel"));
		m_pendingNumLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(transform, "Header/PendingBaseSprite/NumLabel"));
		m_friendNumLabel.transform.parent.gameObject.SetActive(false);
		m_pendingNumLabel.transform.parent.gameObject.SetActive(false);
		m_titleLabelOption = Extensions.GetSafeComponent<UISprite>(m_menuDisp.transform.FindChild("LeftAnchor/TitleFrameBase/TitleFrameBaseSub").transform);
		m_titleLabelOption.gameObject.SetActive(true);
		m_searchInput = m_searchPanel.FindChild("BaseSprite/SearchInputPanel/TextInput/Input").GetComponent<UIInput>();
		// Tabs are looked up in MODE_STRING order, so the m_tabList index equals the INFO_MODE
		// value.
		for (int i = 0; i < 3; i++)
		{
			m_tabList[i] = Extensions.GetSafeComponent<TabSwitchAction>(Extensions.SafeFind(transform, MODE_STRING[i]));
		}
		m_tabBadgeByHave = m_tabList[0].transform.FindChild("Badge").gameObject;
		m_tabBadgeByPending = m_tabList[1].transform.FindChild("Badge").gameObject;
		// The guard mask is a sibling of this object under the same parent, not a child.
		m_guardMask = transform.parent.FindChild("GuardMask").gameObject;
	}

	/// <summary>
	/// The scroll list calls this with the cells it needs filled. Each cell's ContentsNo is a raw
	/// row number, and UpdateFriendPanel maps it to data. All three cell buttons go to
	/// OnClickFriendButton, which tells them apart by the pressed button's name. Returns true to
	/// the list.
	/// </summary>
	private bool OnInitCellInfo(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.AppendComponent<UIButtonCustom>();
			UpdateFriendPanel(cell.Contents, cell.ContentsNo);
			UpdateFriendButton(cell.Contents, cell.ContentsNo);
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("LeftBtn").onClick, new ScrollListBuilderObject.OnClickDelegate(OnClickFriendButton));
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("RightBtn").onClick, new ScrollListBuilderObject.OnClickDelegate(OnClickFriendButton));
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("SubButton").onClick, new ScrollListBuilderObject.OnClickDelegate(OnClickFriendButton));
		}
		return true;
	}

	/// <summary>
	/// On a reset, it asks for the basic profile and enters BASIC, so ObserverConnect continues the
	/// load chain once the response arrives. It clears search results so the SEARCH tab reopens on
	/// the search form, and hides the info panel until a list is loaded.
	/// </summary>
	private void OnEnable()
	{
		if (m_isReset)
		{
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
			m_connectStatus = ConnectStatus.BASIC;
			Singleton<UserStatus>.GetInstance().findFriends = null;
			m_infoPanel.gameObject.SetActive(false);
			Singleton<YmCmnLib>.GetInstance().Update();
		}
		m_isReset = true;
	}

	/// <summary>
	/// Resets the mode to NONE, so the first OnClickTabInternal treats any tab as a change and
	/// switches that tab on. Unity runs OnEnable before Start, so the BASIC request is already
	/// pending by this point.
	/// </summary>
	private void Start()
	{
		m_infoMode = INFO_MODE.NONE;
		if (m_scrollView.IsInit)
		{
			m_scrollView.Build(m_targetInfoList.Count);
		}
		m_searchPanel.gameObject.SetActive(false);
		m_resultPanel.gameObject.SetActive(false);
		m_menuDisp.Init(false, true, true, true);
		m_menuDisp.SetHeaderEpDisp(false);
		m_menuDisp.SetHeaderTpDisp(false);
		m_menuDisp.InitTitle(true, "好友", true);
	}

	/// <summary>
	/// The guard mask follows m_connectStatus, so input stays blocked for the whole request chain.
	/// It drops again on the frame after the state returns to NONE.
	/// </summary>
	private void Update()
	{
		m_sortPanel.collisionEnable = IsUpdateEnable;
		m_guardMask.gameObject.SetActive(m_connectStatus != ConnectStatus.NONE);
		Singleton<YmCmnLib>.GetInstance().Update();
		ObserverConnect();
	}

	/// <summary>
	/// Keeps only the first line, caps it at 13 characters, and appends an ellipsis when anything
	/// was dropped. "Hi\nthere" gives "Hi…"; a 20-character single line gives its first 13
	/// characters plus "…"; "Hi" comes back unchanged. The message must be non-null.
	/// </summary>
	public static string MessageConvert(string message)
	{
		string result = message;
		bool isCut = false;
		int newLineIndex = result.IndexOf("\n");
		if (newLineIndex != -1)
		{
			result = result.Substring(0, newLineIndex);
			isCut = true;
		}
		if (result.Length > 13)
		{
			result = result.Substring(0, 13);
			isCut = true;
		}
		if (isCut)
		{
			result += "…";
		}
		return result;
	}

	/// <summary>
	/// Maps a row to an entry. On PENDING, row 0 maps to Count (out of range) and row n maps to
	/// n-1. With 3 requests and 5 rows built, rows 0 to 4 map to 3, 0, 1, 2, 3, so rows 0 and 4
	/// show the empty sub frame. Other modes map rows directly; SEARCH builds one extra row, which
	/// also gets the sub frame.
	/// </summary>
	private void UpdateFriendPanel(SystemCtrlObject panel, int infoIndex)
	{
		if (m_infoMode == INFO_MODE.PENDING)
		{
			infoIndex = infoIndex > 0 ? infoIndex - 1 : m_targetInfoList.Count;
		}
		PlayerData.Friend friend = infoIndex < m_targetInfoList.Count ? (PlayerData.Friend)m_targetInfoList[infoIndex] : null;
		if (friend != null)
		{
			panel.SetActiveObject<UISprite>("InfoFrameMain", true);
			panel.SetActiveObject<UISprite>("InfoFrameSub", false);
			// The new marker appears only on the HAVE tab, based on ids collected by
			// UpdateBadgeHave.
			panel.SetActiveObject<UISprite>("SpriteNew", m_infoMode == INFO_MODE.HAVE && m_newFriendList.Contains(friend.id));
			panel.ChangeLabel("RankLabel", "Rank:" + friend.level.ToString());
			if (friend.name == null)
			{
				panel.ChangeLabel("TitleLabel", "NULL@ID" + friend.id.ToString());
			}
			else
			{
				panel.ChangeLabel("TitleLabel", friend.name.ToString());
			}
			string message = MessageConvert(friend.message);
			panel.ChangeLabel("DetailLabel", message);
			panel.ChangeSprite("SpriteMainCharaPanel", MusicalGameUtill.ElementType2FriendSprName(friend.leaderCardDataForDebug.attribute), false);
			panel.ChangeTexture("SpriteMainCharaIcon", friend.leaderCardDataForDebug.fileIconS, new TextureAssetCallBack.CallBack(OnFinishedLoadTex));
			panel.ChangeLabel("LabelMainCharaLevel", friend.leaderCardDataForDebug.levelNum.ToString());
			CardMainCalcUtil.SetLevelLabelColor(panel.AccessComponent<UILabel>("LabelMainCharaLevel"), friend.leaderCardDataForDebug.IsLvLimitOver(), LevelLabelColorSetting);
			CardMainCalcUtil.ShowLimitBreakStatus(friend.leaderCardDataForDebug, panel.AccessComponent<UISprite>("Step0").transform.parent, false);
			// The bottom label follows the active sort key, so m_infoMode must be HAVE, PENDING or
			// SEARCH here. The Rank key shows a time: the request time (statUpdateTime) on
			// PENDING, and time on the other tabs. The performance and toughness keys show the
			// leader card's value.
			switch (SortTextList[(int)m_infoMode][m_sortIndexList[(int)m_infoMode]])
			{
			case "最後登入":
			{
				string elapsed = string.Empty;
				Utility.GetElapTime(friend.time, out elapsed);
				panel.ChangeLabel("RimitLabel", "最後登入：" + elapsed + "前");
				break;
			}
			case "申請時間":
			{
				string elapsed = string.Empty;
				Utility.GetElapTime(friend.statUpdateTime, out elapsed);
				panel.ChangeLabel("RimitLabel", "申請時間：" + elapsed + "前");
				break;
			}
			case "Rank":
				if (m_infoMode == INFO_MODE.PENDING)
				{
					string elapsed = string.Empty;
					Utility.GetElapTime(friend.statUpdateTime, out elapsed);
					panel.ChangeLabel("RimitLabel", "申請時間：" + elapsed + "前");
				}
				else
				{
					string elapsed = string.Empty;
					Utility.GetElapTime(friend.time, out elapsed);
					panel.ChangeLabel("RimitLabel", "最後登入：" + elapsed + "前");
				}
				break;
			case "演技":
				panel.ChangeLabel("RimitLabel", "演技：" + friend.leaderCardDataForDebug.performance.ToString());
				break;
			case "韌性":
				panel.ChangeLabel("RimitLabel", "韌性：" + friend.leaderCardDataForDebug.toughness.ToString());
				break;
			}
		}
		else
		{
			panel.SetActiveObject<UISprite>("InfoFrameMain", false);
			panel.SetActiveObject<UISprite>("InfoFrameSub", true);
		}
	}

	/// <summary>
	/// Sets the cell buttons for the mode from the raw row number. HAVE shows only the red right
	/// button. SEARCH shows the right request button and a re-search sub button. PENDING shows
	/// reject (left) and accept (right), plus a reject-all sub button on every row except row 0,
	/// which shows SubPanel instead.
	/// </summary>
	private void UpdateFriendButton(SystemCtrlObject panel, int infoIndex)
	{
		switch (m_infoMode)
		{
		case INFO_MODE.HAVE:
			panel.SetActiveObject<UIButtonCustom>("LeftBtn", false);
			panel.SetActiveObject<UIButtonCustom>("RightBtn", true);
			panel.ChangeSprite("RightButtonImage", "cmn_win_button_red", false);
			panel.ChangeLabel("RightButtonLabel", "解除");
			break;
		case INFO_MODE.SEARCH:
			panel.SetActiveObject<UIButtonCustom>("LeftBtn", false);
			panel.SetActiveObject<UIButtonCustom>("RightBtn", true);
			panel.ChangeSprite("RightButtonImage", "cmn_win_button_blue", false);
			panel.ChangeLabel("RightButtonLabel", "申請");
			panel.SetActiveObject<UIButtonCustom>("SubButton", true);
			panel.SetActiveObject<UISprite>("SubPanel", false);
			panel.ChangeSprite("SubButtonImage", "cmn_win_button_blue", false);
			panel.ChangeLabel("SubButtonLabel", "重新搜尋");
			break;
		case INFO_MODE.PENDING:
			panel.SetActiveObject<UIButtonCustom>("LeftBtn", true);
			panel.ChangeSprite("LeftButtonImage", "cmn_win_button_red", false);
			panel.ChangeLabel("LeftButtonLabel", "拒絕");
			panel.SetActiveObject<UIButtonCustom>("RightBtn", true);
			panel.ChangeSprite("RightButtonImage", "cmn_win_button_blue", false);
			panel.ChangeLabel("RightButtonLabel", "承認");
			if (infoIndex != 0)
			{
				panel.SetActiveObject<UIButtonCustom>("SubButton", true);
				panel.SetActiveObject<UISprite>("SubPanel", false);
				panel.ChangeSprite("SubButtonImage", "cmn_win_button_red", false);
				panel.ChangeLabel("SubButtonLabel", "全部拒絕");
			}
			else
			{
				panel.SetActiveObject<UIButtonCustom>("SubButton", false);
				panel.SetActiveObject<UISprite>("SubPanel", true);
			}
			break;
		}
	}

	/// <summary>
	/// Texture load callback. It hides the child named LoadingIcon under the loaded texture.
	/// </summary>
	public void OnFinishedLoadTex(UITexture tex_)
	{
		Extensions.SafeFind(tex_.transform, "LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// Fills the empty-state panel for the current mode. The center button is hidden on PENDING; on
	/// the other tabs, pressing it goes to OnClickResultButton.
	/// </summary>
	private void UpdateResultPanel(ref Transform panel)
	{
		Transform centerButton = Extensions.SafeFind(panel.transform, "CenterButton");
		UILabel buttonLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(centerButton, "ButtonImage/ButtonLabel"));
		UILabel resultLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(panel, "BaseSprite/ResultLabel"));
		switch (m_infoMode)
		{
		case INFO_MODE.HAVE:
			centerButton.gameObject.SetActive(true);
			buttonLabel.text = "推薦搜尋";
			resultLabel.text = "沒有好友。\n從推薦搜尋中挑選玩家並發送好友申請！";
			break;
		case INFO_MODE.PENDING:
			centerButton.gameObject.SetActive(false);
			resultLabel.text = "沒有好友申請。";
			break;
		case INFO_MODE.SEARCH:
			centerButton.gameObject.SetActive(true);
			buttonLabel.text = "重新搜尋";
			resultLabel.text = "沒有符合條件的USER。\n請改變條件後重新搜尋。";
			break;
		}
	}

	/// <summary>
	/// Runs one step of the request state machine each frame. It returns early while the dialog
	/// tween is playing or a request is in flight, so each state reads UserStatus only after its
	/// response is stored. Badge work is collected in the four flags and applied at the end.
	/// </summary>
	private void ObserverConnect()
	{
		if (m_windowScale.enabled || MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			return;
		}
		bool updateHaveBadge = false;
		bool haveBadgeOffOnly = false;
		bool updatePendingBadge = false;
		bool pendingBadgeOffOnly = false;
		switch (m_connectStatus)
		{
		case ConnectStatus.AUTO_SEARCH_LIST:
		case ConnectStatus.INPUT_ID_SEARCH_LIST:
		case ConnectStatus.INPUT_NAME_SEARCH_LIST:
			// A usable result, or any auto or name search, shows the SEARCH tab with the player's
			// own entry removed. An id search with no usable result falls back to a name search on
			// the same input (offset 0, 20 results). The state then becomes name search, so the
			// next pass shows whatever that search returns.
			if (IsEnableByFindFriends || m_connectStatus != ConnectStatus.INPUT_ID_SEARCH_LIST)
			{
				ulong myUid = (ulong)Singleton<UserStatus>.GetInstance().playerBasic.id;
				Singleton<UserStatus>.GetInstance().findFriends.RemoveAll((PlayerData.Friend item) => item.id == myUid);
				OnClickTabInternal(INFO_MODE.SEARCH);
				m_connectStatus = ConnectStatus.NONE;
			}
			else
			{
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendsByName(m_searchInput.value, 0, 20, false, true, true);
				m_connectStatus = ConnectStatus.INPUT_NAME_SEARCH_LIST;
			}
			break;
		// Profile loaded: request the friend list next and write the player's own public id into
		// the search panel.
		case ConnectStatus.BASIC:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(true, true, true, true);
			m_connectStatus = ConnectStatus.HAVE_LIST;
			Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(m_searchPanel, "BaseSprite/PublicIdPanel/DispIdSprite/PublicIdLabel")).text = Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString();
			break;
		case ConnectStatus.REQUEST_FRIEND:
			// Only the first result code is read; a missing result list is reported as a generic
			// failure. On SUCCESS the friend is removed from the results, and an emptied list is
			// set to null so the SEARCH tab returns to the search form instead of the empty-result
			// panel.
			if (Singleton<UserStatus>.GetInstance().orderFriendReq != null)
			{
				Debug.Log(Singleton<UserStatus>.GetInstance().orderFriendReq[0]);
				switch (Singleton<UserStatus>.GetInstance().orderFriendReq[0])
				{
				case OrderData.FRIEND_RESULT.SUCCESS:
					OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_OK);
					Singleton<UserStatus>.GetInstance().findFriends.Remove(m_currentFriendData);
					if (Singleton<UserStatus>.GetInstance().findFriends.Count == 0)
					{
						Singleton<UserStatus>.GetInstance().findFriends = null;
					}
					OnClickTabInternal(INFO_MODE.SEARCH);
					break;
				case OrderData.FRIEND_RESULT.OVER_BY_SELF:
					OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_SELF);
					break;
				case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
					OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_FRIEND);
					break;
				case OrderData.FRIEND_RESULT.REQUESTED:
					OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_REQUESTED);
					break;
				case OrderData.FRIEND_RESULT.ALREADY:
					OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_ALREADY);
					break;
				default:
					OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OTHER);
					break;
				}
			}
			else
			{
				OpenCmnWindow(CmnWindowType.REQUEST_FRIEND_NG_OTHER);
			}
			m_connectStatus = ConnectStatus.NONE;
			break;
		// Friends loaded: mark the have badge for update and request the pending list.
		case ConnectStatus.HAVE_LIST:
			updateHaveBadge = true;
			m_connectStatus = ConnectStatus.PENDING_LIST;
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends(true, true, true, true);
			break;
		// Last step of the load chain. It shows the tab stored in EtcMenuData, so the screen
		// reopens on that tab.
		case ConnectStatus.PENDING_LIST:
			updatePendingBadge = true;
			m_connectStatus = ConnectStatus.NONE;
			OnClickTabInternal(Singleton<EtcMenuData>.GetInstance().currentModeByFriend);
			break;
		case ConnectStatus.PENDING_FRIEND_ACCEPT:
		{
			m_connectStatus = ConnectStatus.NONE;
			// A missing result list counts as NO and falls to the generic failure. SUCCESS and
			// ALREADY remove the entry from the local pending list; the over-limit and other
			// failures keep it there.
			OrderData.FRIEND_RESULT result = OrderData.FRIEND_RESULT.NO;
			if (Singleton<UserStatus>.GetInstance().orderFriendAdmit != null)
			{
				result = Singleton<UserStatus>.GetInstance().orderFriendAdmit[0];
			}
			bool isRemove = false;
			switch (result)
			{
			case OrderData.FRIEND_RESULT.SUCCESS:
				updateHaveBadge = true;
				pendingBadgeOffOnly = true;
				isRemove = true;
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_OK);
				break;
			case OrderData.FRIEND_RESULT.OVER_BY_SELF:
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_SELF);
				break;
			case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_FRIEND);
				break;
			case OrderData.FRIEND_RESULT.ALREADY:
				isRemove = true;
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_ALREADY);
				break;
			default:
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OTHER);
				break;
			}
			if (isRemove)
			{
				Singleton<UserStatus>.GetInstance().playerAcceptFriends.Remove(m_currentFriendData);
			}
			OnClickTabInternal(INFO_MODE.PENDING);
			break;
		}
		// A non-null current friend is treated as a single rejection and removed. Null is treated
		// as reject-all: the whole pending list is cleared and the all-rejected message is shown.
		case ConnectStatus.PENDING_FRIEND_REJECT:
			m_connectStatus = ConnectStatus.NONE;
			pendingBadgeOffOnly = true;
			if (m_currentFriendData != null)
			{
				Singleton<UserStatus>.GetInstance().playerAcceptFriends.Remove(m_currentFriendData);
				OnClickTabInternal(INFO_MODE.PENDING);
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_REJECT_OK);
			}
			else
			{
				Singleton<UserStatus>.GetInstance().playerAcceptFriends.Clear();
				OnClickTabInternal(INFO_MODE.PENDING);
				OpenCmnWindow(CmnWindowType.PENDING_ALL_FRIEND_REJECT_OK);
			}
			break;
		// The HAVE list is redrawn before the result dialog opens. DELETE_OVER shows the
		// daily-limit failure; any other code is reported as success.
		case ConnectStatus.HAVE_FRIEND_DELETE:
		{
			haveBadgeOffOnly = true;
			m_connectStatus = ConnectStatus.NONE;
			OnClickTabInternal(INFO_MODE.HAVE);
			Debug.Log(Singleton<UserStatus>.GetInstance().orderFriendDel[0]);
			OrderData.FRIEND_RESULT deleteResult = Singleton<UserStatus>.GetInstance().orderFriendDel[0];
			if (deleteResult == OrderData.FRIEND_RESULT.DELETE_OVER)
			{
				OpenCmnWindow(CmnWindowType.HAVE_FRIEND_DELETE_NG_OVER_LIMIT);
			}
			else
			{
				OpenCmnWindow(CmnWindowType.HAVE_FRIEND_DELETE_OK);
			}
			break;
		}
		}
		// Off-only means the badge may only be turned off. For pending, the badge is set only when
		// no isNew entry remains, so after accepting one of two new requests the badge stays as it
		// was. Without off-only, it is set to whether any isNew entry exists.
		if (updateHaveBadge || haveBadgeOffOnly)
		{
			UpdateBadgeHave(haveBadgeOffOnly);
		}
		if (updatePendingBadge || pendingBadgeOffOnly)
		{
			List<PlayerData.Friend> acceptFriends = Singleton<UserStatus>.GetInstance().playerAcceptFriends;
			bool hasNew = acceptFriends != null && acceptFriends.FindIndex((PlayerData.Friend item) => item.isNew) >= 0;
			if (!pendingBadgeOffOnly || !hasNew)
			{
				m_tabBadgeByPending.SetActive(hasNew);
			}
		}
	}

	/// <summary>
	/// Adds the id of each friend flagged isNew to m_newFriendList on first sighting. hasNew is
	/// true when any current friend is in that list. With isOffOnly, the badge is only hidden when
	/// no new friend remains; for example, one new friend left means the badge is untouched.
	/// </summary>
	private void UpdateBadgeHave(bool isOffOnly)
	{
		bool hasNew = false;
		List<PlayerData.Friend> friends = Singleton<UserStatus>.GetInstance().playerFriends;
		if (friends != null)
		{
			foreach (PlayerData.Friend friend in friends)
			{
				if (m_newFriendList.Contains(friend.id))
				{
					hasNew = true;
				}
				else if (friend.isNew)
				{
					hasNew = true;
					m_newFriendList.Add(friend.id);
				}
			}
		}
		if (!isOffOnly || !hasNew)
		{
			m_tabBadgeByHave.SetActive(hasNew);
		}
	}

	/// <summary>
	/// Static: it uses only its parameters, not instance state. It fills the detail text for the
	/// type, wrapping the friend's name in a colour tag. buttonType 1 shows a single center button
	/// for results and 2 shows left/right for confirmations; no case selects 3. It plays the open
	/// tween and turns taps off via YmCmnLib until OnFinishedWindowScale turns them back on.
	/// </summary>
	public static void OpenCmnWindowSP(CmnWindowType cwt, Transform cmnWindow, PlayerData.Friend friend)
	{
		cmnWindow.gameObject.SetActive(true);
		Extensions.SafeFind(cmnWindow, "DialogGuardMask").gameObject.SetActive(true);
		Extensions.SafeFind(cmnWindow, "BaseSprite/TitleLabel").gameObject.SetActive(false);
		Extensions.SafeFind(cmnWindow, "BaseSprite/DetailLabel").gameObject.SetActive(true);
		UILabel detailLabel = Extensions.GetSafeComponent<UILabel>(Extensions.SafeFind(cmnWindow, "BaseSprite/DetailLabel"));
		int buttonType = 1;
		switch (cwt)
		{
		case CmnWindowType.REQUEST_FRIEND:
			buttonType = 2;
			detailLabel.text = Utility.ColorDefaultTextStr + "確定要向 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 發出好友申請嗎？[-]";
			break;
		case CmnWindowType.PENDING_FRIEND_ACCEPT:
			buttonType = 2;
			detailLabel.text = Utility.ColorDefaultTextStr + "確定要向 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 的好友申請嗎？[-]";
			break;
		case CmnWindowType.PENDING_FRIEND_REJECT:
			buttonType = 2;
			detailLabel.text = Utility.ColorDefaultTextStr + "確定要拒絕 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 的好友申請嗎？[-]";
			break;
		case CmnWindowType.PENDING_ALL_FRIEND_REJECT:
			buttonType = 2;
			detailLabel.text = Utility.ColorDefaultTextStr + "確定要拒絕所有的好友申請嗎？[-]";
			break;
		case CmnWindowType.HAVE_FRIEND_DELETE:
			buttonType = 2;
			detailLabel.text = Utility.ColorDefaultTextStr + "確定要解除與 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 的好友關係嗎？[-]";
			break;
		case CmnWindowType.REQUEST_FRIEND_OK:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "向 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 發出好友申請。[-]";
			break;
		case CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_FRIEND:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請失敗。[-]\n[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "   的好友數已達上限。[-]";
			break;
		case CmnWindowType.REQUEST_FRIEND_NG_OVER_BY_SELF:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請失敗。[-]\n" + Utility.ColorDefaultTextStr + "好友數已達上限。[-]";
			break;
		case CmnWindowType.REQUEST_FRIEND_NG_ALREADY:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請失敗。[-]\n" + Utility.ColorDefaultTextStr + "與 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 已經是好友。[-]";
			break;
		case CmnWindowType.REQUEST_FRIEND_NG_REQUESTED:
		{
			// Chooses the message by direction: if the friend's id is in the incoming list, it
			// says they already sent a request; otherwise it says the player already sent one.
			List<PlayerData.Friend> acceptFriends = Singleton<UserStatus>.GetInstance().playerAcceptFriends;
			bool isRequestedByFriend = acceptFriends != null && acceptFriends.FindIndex((PlayerData.Friend item) => item.id == friend.id) >= 0;
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請失敗。[-]\n" + (isRequestedByFriend ? "[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "   已向你發送好友申請。[-]" : Utility.ColorDefaultTextStr + "你已向 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 發送好友申請。[-]");
			break;
		}
		case CmnWindowType.REQUEST_FRIEND_NG_OTHER:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請失敗。[-]\n" + Utility.ColorDefaultTextStr + "無法向 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 發送好友申請。[-]";
			break;
		// ALREADY shares the success text.
		case CmnWindowType.PENDING_FRIEND_ACCEPT_OK:
		case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_ALREADY:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "承認 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 向你發送的好友申請。[-]";
			break;
		case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_SELF:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請承認失敗。[-]\n" + Utility.ColorDefaultTextStr + "好友數已達上限。[-]";
			break;
		case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OVER_BY_FRIEND:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請承認失敗。[-]\n[ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + "   的好友數已達上限。[-]";
			break;
		case CmnWindowType.PENDING_FRIEND_ACCEPT_NG_OTHER:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友申請承認失敗。[-]\n";
			break;
		case CmnWindowType.PENDING_FRIEND_REJECT_OK:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "已拒絕 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 向你發出的好友申請。[-]";
			break;
		case CmnWindowType.PENDING_ALL_FRIEND_REJECT_OK:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "已拒絕所有的好友申請。[-]";
			break;
		case CmnWindowType.HAVE_FRIEND_DELETE_OK:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "已解除與 [-][ED549B]" + friend.name + "[-] " + Utility.ColorDefaultTextStr + " 的 \n好友關係。[-]";
			break;
		case CmnWindowType.HAVE_FRIEND_DELETE_NG_OVER_LIMIT:
			buttonType = 1;
			detailLabel.text = Utility.ColorDefaultTextStr + "好友關係解除失敗。\n已達１日內可解除上限。[-]";
			break;
		}
		switch (buttonType)
		{
		case 1:
			Extensions.SafeFind(cmnWindow, "BaseSprite/LeftBtn").gameObject.SetActive(false);
			Extensions.SafeFind(cmnWindow, "BaseSprite/RightBtn").gameObject.SetActive(false);
			Extensions.SafeFind(cmnWindow, "BaseSprite/CenterBtn").gameObject.SetActive(true);
			break;
		case 2:
			Extensions.SafeFind(cmnWindow, "BaseSprite/LeftBtn").gameObject.SetActive(true);
			Extensions.SafeFind(cmnWindow, "BaseSprite/RightBtn").gameObject.SetActive(true);
			Extensions.SafeFind(cmnWindow, "BaseSprite/CenterBtn").gameObject.SetActive(false);
			break;
		case 3:
			Extensions.SafeFind(cmnWindow, "BaseSprite/LeftBtn").gameObject.SetActive(true);
			Extensions.SafeFind(cmnWindow, "BaseSprite/RightBtn").gameObject.SetActive(true);
			Extensions.SafeFind(cmnWindow, "BaseSprite/CenterBtn").gameObject.SetActive(true);
			break;
		}
		TweenScale windowScale = Extensions.GetSafeComponent<TweenScale>(Extensions.SafeFind(cmnWindow, "BaseSprite"));
		windowScale.PlayForward();
		Singleton<YmCmnLib>.GetInstance().SetTapInvalid(true);
	}

	/// <summary>
	/// Records the type so OnClickWindowButton knows which request a confirm press sends.
	/// </summary>
	private void OpenCmnWindow(CmnWindowType cwt)
	{
		m_currentWindowType = cwt;
		OpenCmnWindowSP(cwt, m_cmnWindow, m_currentFriendData);
	}

	public void OnClickReturn()
	{
	}

	/// <summary>
	/// Stores the index for the current mode and refreshes. The mode is unchanged, so
	/// OnClickTabInternal skips the tab switch and only rebuilds the sorted list. Returns true to
	/// the sort panel.
	/// </summary>
	public bool OnClickSortButton(int selectIndex)
	{
		m_sortIndexList[(int)m_infoMode] = selectIndex;
		OnClickTabInternal(m_infoMode);
		return true;
	}

	/// <summary>
	/// Reads the row number from the name of the hovered object's great-grandparent, which must
	/// parse as an integer. Pending rows are shifted by one, as elsewhere, and out-of-range rows
	/// are ignored.
	/// </summary>
	public void OnLongPressFrientPanel()
	{
		if (UICamera.hoveredObject != null && UICamera.hoveredObject.transform.parent != null)
		{
			string cellName = UICamera.hoveredObject.transform.parent.parent.parent.name;
			int index;
			if (int.TryParse(cellName, out index))
			{
				if (m_infoMode == INFO_MODE.PENDING)
				{
					index--;
				}
				PlayerData.Friend friend = index < m_targetInfoList.Count && index >= 0 ? (PlayerData.Friend)m_targetInfoList[index] : null;
				if (friend != null)
				{
					m_menuDisp.OpenProfileFriend(friend);
				}
			}
		}
	}

	public void OnClickCopyPublicId()
	{
		CopyClipBoardPlugin.SetClipBoard(Singleton<UserStatus>.GetInstance().playerBasic.publicId.ToString());
	}

	/// <summary>
	/// HAVE with no friends starts an auto search, and ObserverConnect later shows the results on
	/// the SEARCH tab. On SEARCH it clears the results, returning to the search form.
	/// </summary>
	public void OnClickResultButton()
	{
		switch (m_infoMode)
		{
		case INFO_MODE.HAVE:
			MonoSingleton<RequestManager>.GetInstance().RequestFindAutoFriends(false, true, true);
			m_connectStatus = ConnectStatus.AUTO_SEARCH_LIST;
			break;
		case INFO_MODE.SEARCH:
			Singleton<UserStatus>.GetInstance().findFriends = null;
			OnClickTabInternal(INFO_MODE.SEARCH);
			break;
		}
	}

	/// <summary>
	/// The guard mask is raised right away, even when nothing is sent because the input is empty.
	/// In that case the state stays NONE and Update lowers the mask on the next frame.
	/// </summary>
	public void OnClickSearchButton()
	{
		string buttonName = UIButtonCustom.current.name;
		if (buttonName == "AutoSearchButton")
		{
			MonoSingleton<RequestManager>.GetInstance().RequestFindAutoFriends(false, true, true);
			m_connectStatus = ConnectStatus.AUTO_SEARCH_LIST;
		}
		else if (buttonName == "InputSearchButton" && m_searchInput.value != string.Empty)
		{
			MonoSingleton<RequestManager>.GetInstance().RequestFindFriendByPublicId(m_searchInput.value, false, true, true);
			m_connectStatus = ConnectStatus.INPUT_ID_SEARCH_LIST;
		}
		m_guardMask.gameObject.SetActive(true);
	}

	/// <summary>
	/// Resolves the row with the same pending offset and stores the friend before any dialog opens,
	/// since the dialog text and the later request both read it.
	/// </summary>
	public void OnClickFriendButton(ScrollListBuilderObject obj_)
	{
		string buttonName = UIButtonCustom.current.name;
		int index = obj_.ContentsNo;
		if (m_infoMode == INFO_MODE.PENDING)
		{
			index--;
		}
		m_currentFriendData = index < m_targetInfoList.Count && index >= 0 ? (PlayerData.Friend)m_targetInfoList[index] : null;
		switch (m_infoMode)
		{
		case INFO_MODE.HAVE:
			if (buttonName == "RightBtn")
			{
				OpenCmnWindow(CmnWindowType.HAVE_FRIEND_DELETE);
			}
			break;
		case INFO_MODE.SEARCH:
			if (buttonName == "RightBtn")
			{
				OpenCmnWindow(CmnWindowType.REQUEST_FRIEND);
			}
			else if (buttonName == "SubButton")
			{
				Singleton<UserStatus>.GetInstance().findFriends = null;
				OnClickTabInternal(INFO_MODE.SEARCH);
			}
			break;
		case INFO_MODE.PENDING:
			if (buttonName == "RightBtn")
			{
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_ACCEPT);
			}
			else if (buttonName == "LeftBtn")
			{
				OpenCmnWindow(CmnWindowType.PENDING_FRIEND_REJECT);
			}
			else if (buttonName == "SubButton")
			{
				OpenCmnWindow(CmnWindowType.PENDING_ALL_FRIEND_REJECT);
			}
			break;
		}
	}

	/// <summary>
	/// Handles every dialog button. Only RightBtn on a confirmation type sends a request and sets
	/// the state; every press plays the close tween. ObserverConnect waits while the tween runs, so
	/// the result dialog opens only after the confirmation has closed.
	/// </summary>
	public void OnClickWindowButton()
	{
		string buttonName = UIButtonCustom.current.name;
		List<ulong> idList = new List<ulong>();
		switch (m_currentWindowType)
		{
		case CmnWindowType.HAVE_FRIEND_DELETE:
			if (buttonName == "RightBtn")
			{
				idList.Add(m_currentFriendData.id);
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendDel(idList, false, true, true);
				m_connectStatus = ConnectStatus.HAVE_FRIEND_DELETE;
			}
			break;
		case CmnWindowType.REQUEST_FRIEND:
			if (buttonName == "RightBtn")
			{
				idList.Add(m_currentFriendData.id);
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(idList, PlayerData.FRIEND_REQ_STAT.SEARCH, false, true, true);
				m_connectStatus = ConnectStatus.REQUEST_FRIEND;
			}
			break;
		case CmnWindowType.PENDING_FRIEND_ACCEPT:
			if (buttonName == "RightBtn")
			{
				idList.Add(m_currentFriendData.id);
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendAccept(idList, false, true, true);
				m_connectStatus = ConnectStatus.PENDING_FRIEND_ACCEPT;
			}
			break;
		case CmnWindowType.PENDING_FRIEND_REJECT:
			if (buttonName == "RightBtn")
			{
				idList.Add(m_currentFriendData.id);
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReject(idList, false, true, true);
				m_connectStatus = ConnectStatus.PENDING_FRIEND_REJECT;
			}
			break;
		case CmnWindowType.PENDING_ALL_FRIEND_REJECT:
			if (buttonName == "RightBtn")
			{
				// Collects the ids of every pending entry in UserStatus, including entries that
				// SetTargetInfoList left out for a null name or leader card.
				foreach (PlayerData.Friend friend in Singleton<UserStatus>.GetInstance().playerAcceptFriends)
				{
					idList.Add(friend.id);
				}
				MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReject(idList, false, true, true);
				m_connectStatus = ConnectStatus.PENDING_FRIEND_REJECT;
			}
			break;
		}
		m_windowScale.PlayReverse();
	}

	/// <summary>
	/// Tween-finished callback. It acts only when the window has fully closed (scale x is 0),
	/// turning taps back on and hiding the dialog mask; the end of the open tween is ignored.
	/// </summary>
	public void OnFinishedWindowScale()
	{
		if (m_windowScale.value.x == 0f)
		{
			Singleton<YmCmnLib>.GetInstance().SetTapInvalid(false);
			Extensions.SafeFind(m_cmnWindow, "DialogGuardMask").gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Ignored while the scroll view is initialising or a request step is pending. A button name
	/// not in MODE_STRING keeps the current mode, which just refreshes it.
	/// </summary>
	public void OnClickTab()
	{
		if (!IsUpdateEnable)
		{
			return;
		}
		if (m_connectStatus != ConnectStatus.NONE)
		{
			return;
		}
		string buttonName = UIButton.current.name;
		INFO_MODE targetMode = m_infoMode;
		for (int i = 0; i < 3; i++)
		{
			if (buttonName == MODE_STRING[i])
			{
				targetMode = (INFO_MODE)i;
				break;
			}
		}
		OnClickTabInternal(targetMode);
	}

	/// <summary>
	/// Central refresh. On a mode change it toggles the old and new tabs, sets up the sort panel
	/// and hides the badge of the tab being left. It then updates the count labels and shows the
	/// list, search form or empty panel. Rows built: HAVE uses Count, PENDING uses Count+2, SEARCH
	/// uses Count+1.
	/// </summary>
	private void OnClickTabInternal(INFO_MODE targetInfo)
	{
		if (!IsUpdateEnable)
		{
			return;
		}
		if (targetInfo != m_infoMode)
		{
			if (m_infoMode != INFO_MODE.NONE)
			{
				m_tabList[(int)m_infoMode].Switch();
			}
			m_tabList[(int)targetInfo].Switch();
			m_sortPanel.Setting(SortTextList[(int)targetInfo], new SortPanelController.SortCallBack(OnClickSortButton), m_sortIndexList[(int)targetInfo]);
			// m_infoMode still holds the old mode here, so the badge cleared is the one for the
			// tab being left. For example, leaving HAVE for SEARCH hides the have badge.
			if (m_infoMode == INFO_MODE.HAVE)
			{
				m_tabBadgeByHave.SetActive(false);
			}
			if (m_infoMode == INFO_MODE.PENDING)
			{
				m_tabBadgeByPending.SetActive(false);
			}
		}
		m_infoMode = targetInfo;
		UserStatus userStatus = Singleton<UserStatus>.GetInstance();
		int friendCount = userStatus.playerFriends != null ? userStatus.playerFriends.Count : 0;
		m_friendNumLabel.text = friendCount.ToString() + " / " + userStatus.playerState.friendMax.ToString();
		// playerAcceptFriends must be non-null here, since its Count is read directly.
		m_pendingNumLabel.text = userStatus.playerAcceptFriends.Count.ToString() + " / " + PendingMaxNum;
		switch (m_infoMode)
		{
		case INFO_MODE.HAVE:
			SetTargetInfoList(userStatus.playerFriends);
			if (m_targetInfoList.Count > 0)
			{
				m_infoPanel.gameObject.SetActive(true);
				m_searchPanel.gameObject.SetActive(false);
				m_resultPanel.gameObject.SetActive(false);
			}
			else
			{
				m_infoPanel.gameObject.SetActive(false);
				m_searchPanel.gameObject.SetActive(false);
				m_resultPanel.gameObject.SetActive(true);
				UpdateResultPanel(ref m_resultPanel);
			}
			m_scrollView.Build(m_targetInfoList.Count);
			m_friendNumLabel.transform.parent.gameObject.SetActive(true);
			m_pendingNumLabel.transform.parent.gameObject.SetActive(false);
			m_titleLabelOption.width = 130;
			break;
		case INFO_MODE.PENDING:
			SetTargetInfoList(userStatus.playerAcceptFriends);
			if (m_targetInfoList.Count > 0)
			{
				m_infoPanel.gameObject.SetActive(true);
				m_searchPanel.gameObject.SetActive(false);
				m_resultPanel.gameObject.SetActive(false);
				// Two extra rows: 3 requests build 5 rows, where rows 1 to 3 hold entries and rows
				// 0 and 4 are empty frames (see UpdateFriendPanel).
				m_scrollView.Build(m_targetInfoList.Count + 2);
			}
			else
			{
				m_infoPanel.gameObject.SetActive(false);
				m_searchPanel.gameObject.SetActive(false);
				m_resultPanel.gameObject.SetActive(true);
				m_scrollView.Build(0);
				UpdateResultPanel(ref m_resultPanel);
			}
			m_friendNumLabel.transform.parent.gameObject.SetActive(true);
			m_pendingNumLabel.transform.parent.gameObject.SetActive(true);
			m_titleLabelOption.width = 240;
			break;
		case INFO_MODE.SEARCH:
			if (IsEnableByFindFriends)
			{
				m_infoPanel.gameObject.SetActive(true);
				m_searchPanel.gameObject.SetActive(false);
				m_resultPanel.gameObject.SetActive(false);
				SetTargetInfoList(userStatus.findFriends);
				// One extra trailing row with no entry, shown as an empty frame.
				m_scrollView.Build(m_targetInfoList.Count + 1);
			}
			else if (userStatus.findFriends == null)
			{
				m_infoPanel.gameObject.SetActive(false);
				m_searchPanel.gameObject.SetActive(true);
				m_resultPanel.gameObject.SetActive(false);
				SetTargetInfoList(null);
			}
			else
			{
				m_infoPanel.gameObject.SetActive(false);
				m_searchPanel.gameObject.SetActive(false);
				m_resultPanel.gameObject.SetActive(true);
				SetTargetInfoList(null);
				UpdateResultPanel(ref m_resultPanel);
			}
			m_friendNumLabel.transform.parent.gameObject.SetActive(true);
			m_pendingNumLabel.transform.parent.gameObject.SetActive(false);
			m_titleLabelOption.width = 130;
			break;
		}
		// The sort panel is shown only while the list panel is.
		m_sortPanel.gameObject.SetActive(m_infoPanel.gameObject.activeSelf);
	}

	/// <summary>
	/// Null gives an empty list. Otherwise it copies the list, leaving the UserStatus list
	/// untouched, drops entries with a null name or null leaderCardData, and sorts descending by
	/// the active key. For example, times 100 and 250 put 250 first. List.Sort is not stable, so
	/// entries with equal keys may appear in any order.
	/// </summary>
	private void SetTargetInfoList(List<PlayerData.Friend> list)
	{
		if (list == null)
		{
			m_targetInfoList = new ArrayList();
			return;
		}
		List<PlayerData.Friend> sortedList = new List<PlayerData.Friend>(list);
		sortedList.RemoveAll((PlayerData.Friend item) => item.name == null);
		sortedList.RemoveAll((PlayerData.Friend item) => item.leaderCardData == null);
		switch (SortTextList[(int)m_infoMode][m_sortIndexList[(int)m_infoMode]])
		{
		case "最後登入":
			sortedList.Sort((PlayerData.Friend a, PlayerData.Friend b) => b.time != a.time ? b.time - a.time : 0);
			break;
		case "申請時間":
			sortedList.Sort((PlayerData.Friend a, PlayerData.Friend b) => b.statUpdateTime != a.statUpdateTime ? b.statUpdateTime - a.statUpdateTime : 0);
			break;
		case "Rank":
			sortedList.Sort((PlayerData.Friend a, PlayerData.Friend b) => b.level != a.level ? b.level - a.level : 0);
			break;
		case "演技":
			sortedList.Sort((PlayerData.Friend a, PlayerData.Friend b) => b.leaderCardDataForDebug.performance != a.leaderCardDataForDebug.performance ? b.leaderCardDataForDebug.performance - a.leaderCardDataForDebug.performance : 0);
			break;
		case "韌性":
			sortedList.Sort((PlayerData.Friend a, PlayerData.Friend b) => b.leaderCardDataForDebug.toughness != a.leaderCardDataForDebug.toughness ? b.leaderCardDataForDebug.toughness - a.leaderCardDataForDebug.toughness : 0);
			break;
		}
		m_targetInfoList = new ArrayList(sortedList);
	}
}
