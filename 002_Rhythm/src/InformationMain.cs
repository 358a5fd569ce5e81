/*
 * Drives an information screen with two tabs, management notices and friend messages, that share
 * one scroll view with a reused pool of cells. Awake loads both data sets and builds the friend
 * list from playerAcceptFriends. OnEnable and OnClickTab point the scroll view's init and renew
 * callbacks at OnInitCellInfo and OnRenewCellInfo, which read whichever list m_infoMode selects.
 * OnRenewCellInfo names each visible cell after its data index, and OnClickCell parses that name
 * back to open the matching entry. m_infoMode is updated before the scroll view is reconfigured,
 * so any callback it triggers reads the right list.
 */
using System;
using System.Collections;
using UnityEngine;

public class InformationMain : MonoBehaviour
{
	private enum INFO_MODE
	{
		MANAGEMENT,
		FRIEND
	}

	private Transform m_infoPanel;

	private GameObject m_infoFrame;

	private ArrayList m_infoFrameList;

	private InformationMain.INFO_MODE m_infoMode;

	private TabSwitchAction m_manageTab;

	private TabSwitchAction m_friendTab;

	private UILabel m_manageBadgeLabel;

	private UILabel m_friendBadgeLabel;

	private LoadScrollView m_scrollView;

	private ArrayList m_managementInfoList;

	private ArrayList m_friendMessageInfoList;

	private Hashtable m_friendMessageTable;

	private DetailPanelMain m_detailPanelMain;

	private UILabel m_manageNoneLabel;

	private UILabel m_friendNoneLabel;

	private TweenPosition m_titleTween;

	private TweenPosition m_returnTween;

	/// <summary>
	/// Caches every child by path, so these hierarchy names must exist. Both info lists are loaded
	/// here once for the component's lifetime, not on each enable.
	/// </summary>
	private void Awake()
	{
		this.m_infoPanel = base.transform.SafeFind("InfoPanel");
		this.m_scrollView = this.m_infoPanel.GetSafeComponent<LoadScrollView>();
		this.m_infoFrame = this.m_infoPanel.SafeFind("InfoFrame").gameObject;
		this.m_infoFrameList = new ArrayList();
		this.m_manageTab = base.transform.SafeFind("ManageInfoTab").GetSafeComponent<TabSwitchAction>();
		this.m_manageBadgeLabel = this.m_manageTab.transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
		this.m_friendTab = base.transform.SafeFind("FriendInfoTab").GetSafeComponent<TabSwitchAction>();
		this.m_friendBadgeLabel = this.m_friendTab.transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
		this.m_detailPanelMain = base.transform.SafeFind("DetailPanel").GetSafeComponent<DetailPanelMain>();
		this.m_manageNoneLabel = base.transform.SafeFind("ManageNoneLabel").GetSafeComponent<UILabel>();
		this.m_friendNoneLabel = base.transform.SafeFind("FriendNoneLabel").GetSafeComponent<UILabel>();
		this.m_titleTween = base.transform.SafeFind("Header/Title").GetSafeComponent<TweenPosition>();
		this.m_returnTween = base.transform.SafeFind("Header/ReturnBtn").GetSafeComponent<TweenPosition>();
		Singleton<TestTheaterData>.GetInstance().LoadManagementInfo();
		Singleton<TestTheaterData>.GetInstance().LoadFriendMessageInfo();
		this.m_managementInfoList = Singleton<TestTheaterData>.GetInstance().GetManagementInfo();
		ArrayList arrayList = Singleton<TestTheaterData>.GetInstance().GetFriendMessageInfo();
		this.m_friendMessageInfoList = new ArrayList();
		int num = 0;
		// Each friend in playerAcceptFriends becomes a generated message entry. The break fires
		// once the 100th entry is added, so the list never holds more than 100.
		if (Singleton<UserStatus>.GetInstance().playerAcceptFriends != null)
		{
			foreach (PlayerData.Friend current in Singleton<UserStatus>.GetInstance().playerAcceptFriends)
			{
				TestTheaterData.FriendMessageInfo friendMessageInfo = new TestTheaterData.FriendMessageInfo();
				friendMessageInfo.message = "『" + current.name + " 』向你發出好友申請";
				this.m_friendMessageInfoList.Add(friendMessageInfo);
				num++;
				if (this.m_friendMessageInfoList.Count >= 100)
				{
					break;
				}
			}
		}
		// num always equals the list count here, so the badge shows at most 100. With no entries,
		// the badge's parent object is hidden rather than showing zero.
		if (num > 0)
		{
			this.m_friendBadgeLabel.text = num.ToString();
			this.m_friendBadgeLabel.parent.gameObject.SetActive(true);
		}
		else
		{
			this.m_friendBadgeLabel.parent.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Init callback for the scroll view. It fills cells from data index 0 without the top offset
	/// that OnRenewCellInfo applies, and it neither renames nor reactivates cells.
	/// </summary>
	public void OnInitCellInfo()
	{
		ArrayList cellList = this.m_scrollView.GetCellList();
		bool flag = false;
		int num = 0;
		if (this.m_infoMode == InformationMain.INFO_MODE.MANAGEMENT)
		{
			num = this.m_managementInfoList.Count;
		}
		else if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
		{
			num = this.m_friendMessageInfoList.Count;
		}
		for (int i = 0; i < cellList.Count; i++)
		{
			LoadScrollView.CellInfo cellInfo = (LoadScrollView.CellInfo)cellList[i];
			// Every cell past the data is hidden.
			if (i >= num)
			{
				cellInfo.obj.SetActive(false);
				continue;
			}
			if (this.m_infoMode == InformationMain.INFO_MODE.MANAGEMENT)
			{
				cellInfo.label[0].text = (this.m_managementInfoList[i] as TestTheaterData.ManagementInfo).title;
				flag = (this.m_managementInfoList[i] as TestTheaterData.ManagementInfo).isOpen;
			}
			else if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
			{
				cellInfo.label[0].text = (this.m_friendMessageInfoList[i] as TestTheaterData.FriendMessageInfo).message;
				flag = (this.m_friendMessageInfoList[i] as TestTheaterData.FriendMessageInfo).isOpen;
			}
			// flag holds the entry's isOpen. An entry not yet opened shows the iconNew child, and
			// an opened one hides it.
			if (!flag)
			{
				cellInfo.obj.transform.SafeFind("iconNew").gameObject.SetActive(true);
			}
			else
			{
				cellInfo.obj.transform.SafeFind("iconNew").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Renew callback: cell i shows entry topIdx + i. Example: topIdx 5 with 4 cells and 7 entries
	/// fills cells 0 and 1 with entries 5 and 6 and hides cells 2 and 3.
	/// </summary>
	public void OnRenewCellInfo()
	{
		int topIdx = this.m_scrollView.GetTopIdx();
		ArrayList cellList = this.m_scrollView.GetCellList();
		bool flag = false;
		int num = 0;
		if (this.m_infoMode == InformationMain.INFO_MODE.MANAGEMENT)
		{
			num = this.m_managementInfoList.Count;
		}
		else if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
		{
			num = this.m_friendMessageInfoList.Count;
		}
		for (int i = 0; i < cellList.Count; i++)
		{
			LoadScrollView.CellInfo cellInfo = (LoadScrollView.CellInfo)cellList[i];
			if (topIdx + i >= num)
			{
				cellInfo.obj.SetActive(false);
				continue;
			}
			// Cells hidden earlier are reactivated when scrolling brings them back into range.
			cellInfo.obj.SetActive(true);
			// The cell's name carries its data index. OnClickCell reads it back with int.Parse, so
			// it must stay a plain integer.
			cellInfo.obj.name = (topIdx + i).ToString();
			if (this.m_infoMode == InformationMain.INFO_MODE.MANAGEMENT)
			{
				cellInfo.label[0].text = (this.m_managementInfoList[topIdx + i] as TestTheaterData.ManagementInfo).title;
				flag = (this.m_managementInfoList[topIdx + i] as TestTheaterData.ManagementInfo).isOpen;
			}
			else if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
			{
				cellInfo.label[0].text = (this.m_friendMessageInfoList[topIdx + i] as TestTheaterData.FriendMessageInfo).message;
				flag = (this.m_friendMessageInfoList[topIdx + i] as TestTheaterData.FriendMessageInfo).isOpen;
			}
			if (!flag)
			{
				cellInfo.obj.transform.SafeFind("iconNew").gameObject.SetActive(true);
			}
			else
			{
				cellInfo.obj.transform.SafeFind("iconNew").gameObject.SetActive(false);
			}
		}
	}

	/// <summary>
	/// Each time the screen is enabled it restarts in management mode and replays the header tweens
	/// from their beginning.
	/// </summary>
	private void OnEnable()
	{
		this.m_infoMode = InformationMain.INFO_MODE.MANAGEMENT;
		this.m_friendNoneLabel.gameObject.SetActive(false);
		// An empty management list shows the placeholder label instead of configuring the scroll
		// view.
		if (this.m_managementInfoList.Count > 0)
		{
			this.m_manageNoneLabel.gameObject.SetActive(false);
			this.m_scrollView.SetInitCallback(new EventDelegate.Callback(this.OnInitCellInfo));
			this.m_scrollView.SetRenewCallback(new EventDelegate.Callback(this.OnRenewCellInfo));
			this.m_scrollView.Setting(this.m_managementInfoList.Count);
		}
		else
		{
			this.m_manageNoneLabel.gameObject.SetActive(true);
		}
		this.m_titleTween.ResetToBeginning();
		this.m_titleTween.PlayForward();
		this.m_returnTween.ResetToBeginning();
		this.m_returnTween.PlayForward();
	}

	/// <summary>
	/// Switch is called on the management tab once at start. Every later mode change calls Switch
	/// on both tabs together, keeping the pair in step with m_infoMode.
	/// </summary>
	private void Start()
	{
		this.m_manageTab.Switch();
	}

	public void OnClickReturn()
	{
		// Leaving from the friend tab switches both tabs back and resets the mode. This keeps the
		// tab state matching the management mode that OnEnable sets next time.
		if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
		{
			this.m_manageTab.Switch();
			this.m_friendTab.Switch();
			this.m_infoMode = InformationMain.INFO_MODE.MANAGEMENT;
		}
		for (int i = 0; i < this.m_infoFrameList.Count; i++)
		{
			UnityEngine.Object.Destroy((GameObject)this.m_infoFrameList[i]);
		}
		this.m_infoFrameList.Clear();
		AssetbundleLoader.UnloadUnusedAssets();
		// Hands control back to the theater controller by setting its mode to RETURN_INFORMATION.
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.RETURN_INFORMATION;
	}

	/// <summary>
	/// Both tab buttons route here, and the clicked button's GameObject name picks the tab. A tap
	/// on the tab already active only plays the tap sound.
	/// </summary>
	public void OnClickTab()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);
		string name = UIButton.current.name;
		if (name == "ManageInfoTab")
		{
			if (this.m_infoMode == InformationMain.INFO_MODE.MANAGEMENT)
			{
				return;
			}
			this.m_manageTab.Switch();
			this.m_friendTab.Switch();
			this.m_infoMode = InformationMain.INFO_MODE.MANAGEMENT;
			// A non-empty list re-points the callbacks and sizes the scroll view to the list
			// count. An empty list clears the callbacks and the cell list and hides the scroll
			// bar, so no cells from the other tab remain.
			if (this.m_managementInfoList.Count > 0)
			{
				this.m_manageNoneLabel.gameObject.SetActive(false);
				this.m_friendNoneLabel.gameObject.SetActive(false);
				this.m_scrollView.GetScrollBar().gameObject.SetActive(true);
				this.m_scrollView.SetInitCallback(new EventDelegate.Callback(this.OnInitCellInfo));
				this.m_scrollView.SetRenewCallback(new EventDelegate.Callback(this.OnRenewCellInfo));
				this.m_scrollView.Setting(this.m_managementInfoList.Count);
			}
			else
			{
				this.m_manageNoneLabel.gameObject.SetActive(true);
				this.m_friendNoneLabel.gameObject.SetActive(false);
				this.m_scrollView.GetScrollBar().gameObject.SetActive(false);
				this.m_scrollView.SetInitCallback(null);
				this.m_scrollView.SetRenewCallback(null);
				this.m_scrollView.ClearList();
			}
		}
		else if (name == "FriendInfoTab")
		{
			if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
			{
				return;
			}
			this.m_manageTab.Switch();
			this.m_friendTab.Switch();
			this.m_infoMode = InformationMain.INFO_MODE.FRIEND;
			if (this.m_friendMessageInfoList.Count > 0)
			{
				this.m_manageNoneLabel.gameObject.SetActive(false);
				this.m_friendNoneLabel.gameObject.SetActive(false);
				this.m_scrollView.GetScrollBar().gameObject.SetActive(true);
				this.m_scrollView.SetInitCallback(new EventDelegate.Callback(this.OnInitCellInfo));
				this.m_scrollView.SetRenewCallback(new EventDelegate.Callback(this.OnRenewCellInfo));
				this.m_scrollView.Setting(this.m_friendMessageInfoList.Count);
			}
			else
			{
				this.m_manageNoneLabel.gameObject.SetActive(false);
				this.m_friendNoneLabel.gameObject.SetActive(true);
				this.m_scrollView.GetScrollBar().gameObject.SetActive(false);
				this.m_scrollView.SetInitCallback(null);
				this.m_scrollView.SetRenewCallback(null);
				this.m_scrollView.ClearList();
			}
		}
	}

	/// <summary>
	/// The button name is the data index written by OnRenewCellInfo. A management entry opens the
	/// detail panel with its title and message. A friend entry instead records the friend menu mode
	/// with the PENDING view and fades to the friend level, so the index is not used there.
	/// </summary>
	public void OnClickCell()
	{
		int index = int.Parse(UIButton.current.name);
		if (this.m_infoMode == InformationMain.INFO_MODE.MANAGEMENT)
		{
			TestTheaterData.ManagementInfo managementInfo = (TestTheaterData.ManagementInfo)this.m_managementInfoList[index];
			this.m_detailPanelMain.Open(managementInfo.title, managementInfo.message);
		}
		else if (this.m_infoMode == InformationMain.INFO_MODE.FRIEND)
		{
			Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.FRIEND;
			Singleton<EtcMenuData>.GetInstance().currentModeByFriend = FriendMainController.INFO_MODE.PENDING;
			Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.FRIEND);
		}
	}
}
