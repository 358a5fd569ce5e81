/*
 * Runs the overlay menu shown while visiting a friend's theatre: header, footer, cheer button,
 * stamp picker, cheer reward animation and friend-request dialog. Setting must be called before
 * the other handlers, because it caches every child under fixed paths and chooses the friend or
 * non-friend footer; in the non-friend case the cheer button fields stay null. A cheer goes from
 * OnClickedCheer, which opens the stamp picker, to ExecCheer, which sends the request and sets
 * m_requestType. Update waits for RequestManager to go idle, then shows the reward animation
 * filled by SetCheerReword or disables the button. A touch after the animation restores header,
 * footer and button state.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FriendTheatreMenuMain : SystemCtrlBase
{
	private enum ORDER_FRIEND_RESULT
	{
		REQUEST,
		REQUESTED,
		OVER_OWN,
		OVER_TGT
	}

	/// <summary>
	/// The pending request that Update handles once RequestManager is idle. NONE makes Update
	/// return at once.
	/// </summary>
	private enum REQUEST_TYPE
	{
		NONE,
		CHEER,
		ORDER_FRIEND
	}

	/// <summary>
	/// The single reward SetCheerReword displays. ITEM wins over AP, and AP wins over GATYA_PT.
	/// </summary>
	private enum REWORD_TYPE
	{
		GATYA_PT,
		AP,
		ITEM
	}

	/// <summary>
	/// Hidden together with header and footer by OnClickedTheatreLook, and shown again by
	/// CheckTapLookFinish.
	/// </summary>
	public TweenAlphaDisp m_dispComment;

	private AnimationFinishCallback m_cheerAnimation;
	private TweenPositionDisp m_dispHeader;
	private TweenPositionDisp m_dispFooter;
	private TweenPositionDisp m_dispOtherBtn;
	private CheckTouch m_checkTouch;
	private BoxCollider m_cheerBtnCollider;
	private UISprite m_cheerBtn;
	private UISprite m_cheerCover;
	private Transform m_cheerBtnEffect;
	/// <summary>
	/// True while friendData.cheer is false. It is cleared once the cheer animation is dismissed.
	/// </summary>
	private bool m_isEnableCheer;
	private string m_userName;
	private UITexture m_cardTexBg;
	private UITexture m_cardTexChara;
	private UITexture m_cardTexFrame;
	private UITexture m_itemIconTex;
	private TheatreController m_menuCtrl;
	private Transform m_cheerGuardMask;
	private FriendTheatreStampSelectMain m_stampSelectMain;

	private FriendTheatreMenuMain.REQUEST_TYPE m_requestType;

	/// <summary>
	/// Indexed by event-title rarity. Index 0 has no plate sprite; rarities 1 to 3 select the
	/// copper, silver and gold plates.
	/// </summary>
	private string[] titlePlateSpriteName = new string[]
	{
		string.Empty,
		"common_plate_copper",
		"common_plate_silver",
		"common_plate_gold"
	};

	/// <summary>
	/// Label effect colours that match titlePlateSpriteName entry for entry, indexed by the same
	/// rarity value.
	/// </summary>
	private Color[] titlePlateShadowColor = new Color[]
	{
		default(Color),
		Singleton<YmCmnLib>.GetInstance().Color(243, 214, 196, 255),
		Singleton<YmCmnLib>.GetInstance().Color(250, 255, 255, 255),
		Singleton<YmCmnLib>.GetInstance().Color(255, 253, 145, 255)
	};

	/// <summary>
	/// Speech-bubble sprites for friendly levels 1 to 3, read in SetCheerReword at index level
	/// minus one.
	/// </summary>
	private static string[] cheerBackSpriteNameList = new string[]
	{
		"Visit_Fukidasi_1",
		"Visit_Fukidasi_2",
		"Visit_Fukidasi_3"
	};

	/// <summary>
	/// Caches child components under fixed paths, so it must run before any other handler. With
	/// isFriend_ true it activates FunctionFriend, finds the cheer button parts and loads the
	/// friend leader card's large icon into the cheer animation frame. Otherwise it shows
	/// FunctionOther and leaves collider and cover null, which turns EnableCheerBtn into a no-op.
	/// </summary>
	public void Setting(bool isFriend_)
	{
		this.m_menuCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		this.m_cheerAnimation = base.transform.SafeFind("CheerAnimation").GetComponent<AnimationFinishCallback>();
		this.m_dispHeader = base.transform.SafeFind("Header").GetSafeComponent<TweenPositionDisp>();
		this.m_dispFooter = base.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();
		this.m_dispOtherBtn = this.m_dispFooter.transform.SafeFind("FunctionFriend/BtnOtherBase").GetSafeComponent<TweenPositionDisp>();
		this.m_cheerGuardMask = base.transform.SafeFind("CheerGuardMask");
		this.m_stampSelectMain = base.transform.SafeFind("StampSelect").GetSafeComponent<FriendTheatreStampSelectMain>();
		if (isFriend_)
		{
			Transform functionFriend = this.m_dispFooter.transform.SafeFind("FunctionFriend");
			functionFriend.gameObject.SetActive(true);
			this.m_cheerBtnCollider = functionFriend.SafeFind("BtnCheer").GetComponent<BoxCollider>();
			this.m_cheerBtn = functionFriend.SafeFind("BtnCheer/ButtonImage").GetSafeComponent<UISprite>();
			this.m_cheerCover = this.m_cheerBtnCollider.transform.SafeFind("Cover").GetSafeComponent<UISprite>();
			this.m_cheerBtnEffect = this.m_cheerBtnCollider.transform.SafeFind("Effect");
			Transform cheerAnimationTransform = this.m_cheerAnimation.transform;
			string fileIconL = TheatreController.GetFriendTheaterData().friendData.leaderCardData.fileIconL;
			this.m_cardTexFrame = cheerAnimationTransform.SafeFind("LeaderCardBase").SafeFind("TexFrame").GetSafeComponent<UITexture>();
			// Loads the texture named fileIconL into m_cardTexFrame. The created object is not
			// stored.
			new TextureAssetCallBack(ref this.m_cardTexFrame, fileIconL, null);
		}
		else
		{
			this.m_dispFooter.transform.SafeFind("FunctionOther").gameObject.SetActive(true);
			this.m_cheerBtnCollider = null;
			this.m_cheerCover = null;
		}
		// When the cheer animation finishes, CheckTouch is enabled, and the touch then runs
		// OnTouchFinishedAnimation. EventDelegate.Set replaces the delegate list rather than
		// adding to it.
		this.m_cheerAnimation.SetCallback(new EventDelegate.Callback(this.OnFinishedAnimation));
		this.m_checkTouch = base.transform.GetSafeComponent<CheckTouch>();
		EventDelegate.Set(this.m_checkTouch.GetDelegate(), new EventDelegate.Callback(this.OnTouchFinishedAnimation));
		this.m_isEnableCheer = !TheatreController.GetFriendTheaterData().friendData.cheer;
		this.EnableCheerBtn(this.m_isEnableCheer);
		base.transform.SafeFind("Header/Title/Name").GetSafeComponent<UILabel>().text = TheatreController.GetFriendTheaterData().friendData.name;
		this.m_userName = TheatreController.GetFriendTheaterData().friendData.name;
		base.transform.SafeFind("Header/Title/Rank").GetSafeComponent<UILabel>().text = TheatreController.GetFriendTheaterData().friendData.level.ToString();
		// An agreeId of 0 means there is no event title. Otherwise the title's rarity selects both
		// the plate sprite and the label effect colour, so it must be 0 to 3 to index those
		// arrays.
		if (TheatreController.GetFriendTheaterData().friendData.agreeId != 0)
		{
			DORVELIOCmnLib.EVENT_TITLE_INFO eventTitleInfo = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(TheatreController.GetFriendTheaterData().friendData.agreeId);
			base.transform.SafeFind("Footer/EventTitleBase").gameObject.SetActive(true);
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(base.transform.SafeFind("Footer/EventTitleBase/TitleSpr").GetSafeComponent<UISprite>(), this.titlePlateSpriteName[(int)eventTitleInfo.rarity]);
			base.transform.SafeFind("Footer/EventTitleBase/TitleSpr/TitleLabel").GetSafeComponent<UILabel>().text = eventTitleInfo.name;
			base.transform.SafeFind("Footer/EventTitleBase/TitleSpr/TitleLabel").GetSafeComponent<UILabel>().effectColor = this.titlePlateShadowColor[(int)eventTitleInfo.rarity];
		}
		base.gameObject.SetActive(true);
	}

	/// <summary>
	/// Fills the cheer animation from UserStatus.orderCheer and returns early when that is null.
	/// friendlyLevel is clamped to 1..3, so level 0 shows the first bubble and level 5 the third.
	/// Asset amounts are summed per type; for example, GACHA assets of 10 and 5 give 15. For ITEM
	/// assets, the last one's names are kept.
	/// </summary>
	private void SetCheerReword()
	{
		if (Singleton<UserStatus>.GetInstance().orderCheer == null)
		{
			return;
		}
		Transform transform = this.m_cheerAnimation.transform;
		int friendlyLevel = Mathf.Clamp(Singleton<UserStatus>.GetInstance().orderCheer.friendlyLevel, 1, 3);
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(transform.SafeFind("Comment").GetSafeComponent<UISprite>(), FriendTheatreMenuMain.cheerBackSpriteNameList[friendlyLevel - 1]);
		string talkText = Singleton<UserStatus>.GetInstance().orderCheer.talkText;
		if (talkText == null)
		{
			talkText = "未設定靜態表資料";
		}
		transform.SafeFind("Comment/Label").GetSafeComponent<UILabel>().text = talkText;
		int gachaPt = 0;
		int stamina = 0;
		string itemAssetName = null;
		string itemName = null;
		foreach (AssetData.Asset asset in Singleton<UserStatus>.GetInstance().orderCheer.assets)
		{
			AssetData.TYPE assetType = (AssetData.TYPE)asset.assetType;
			if (assetType != AssetData.TYPE.GACHA)
			{
				if (assetType != AssetData.TYPE.STAMINA)
				{
					if (assetType == AssetData.TYPE.ITEM)
					{
						itemAssetName = Singleton<DORVELIOCmnLib>.GetInstance().GetAssetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId);
						itemName = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster((AssetData.TYPE)asset.assetType, asset.assetId, false);
					}
				}
				else
				{
					stamina += asset.assetNum;
				}
			}
			else
			{
				gachaPt += asset.assetNum;
			}
		}
		// Picks in priority order: gacha points by default, AP if any stamina was granted, and
		// item if an item asset was found. For example, gachaPt 20 with stamina 3 shows AP with 3.
		FriendTheatreMenuMain.REWORD_TYPE rewordType = FriendTheatreMenuMain.REWORD_TYPE.GATYA_PT;
		int rewordNum = gachaPt;
		if (stamina > 0)
		{
			rewordNum = stamina;
			rewordType = FriendTheatreMenuMain.REWORD_TYPE.AP;
		}
		if (itemAssetName != null)
		{
			rewordNum = stamina;
			rewordType = FriendTheatreMenuMain.REWORD_TYPE.ITEM;
		}
		UILabel labelFront = transform.SafeFind("InfoGet/LabelFront").GetSafeComponent<UILabel>();
		UILabel labelNum = transform.SafeFind("InfoGet/LabelNum").GetSafeComponent<UILabel>();
		UILabel labelBack = transform.SafeFind("InfoGet/LabelBack").GetSafeComponent<UILabel>();
		switch (rewordType)
		{
		case FriendTheatreMenuMain.REWORD_TYPE.GATYA_PT:
			// When no item is shown, the InfoItem node is marked by prefixing its name with '!'.
			// The ITEM case leaves InfoItem alone and marks InfoGet only when the count is zero.
			transform.SafeFind("InfoItem").name = "!" + transform.SafeFind("InfoItem").name;
			labelFront.text = "轉蛋Ｐｔ";
			labelNum.text = rewordNum.ToString();
			labelBack.text = "ＧＥＴ！";
			break;
		case FriendTheatreMenuMain.REWORD_TYPE.AP:
			transform.SafeFind("InfoItem").name = "!" + transform.SafeFind("InfoItem").name;
			labelNum.text = rewordNum.ToString();
			break;
		case FriendTheatreMenuMain.REWORD_TYPE.ITEM:
			if (rewordNum == 0)
			{
				transform.SafeFind("InfoGet").name = "!" + transform.SafeFind("InfoGet").name;
			}
			labelNum.text = rewordNum.ToString();
			transform.SafeFind("InfoItem/LabelInfo").GetSafeComponent<UILabel>().text = "「" + itemName + "」ＧＥＴ！";
			this.m_itemIconTex = transform.SafeFind("InfoItem/IconItem").GetSafeComponent<UITexture>();
			new TextureAssetCallBack(ref this.m_itemIconTex, itemAssetName, null);
			break;
		}
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(Singleton<UserStatus>.GetInstance().orderCheer.voice, AdxSoundManager.CueSheetType.VOICE, false);
	}

	/// <summary>
	/// Enabling turns the collider on and hides the cover; disabling turns the collider off and
	/// shows the cover. In non-friend mode Setting left the collider null, so this returns without
	/// effect.
	/// </summary>
	private void EnableCheerBtn(bool isEnable_)
	{
		if (this.m_cheerBtnCollider == null)
		{
			return;
		}
		if (isEnable_)
		{
			this.m_cheerBtnCollider.enabled = true;
			this.m_cheerCover.gameObject.SetActive(false);
		}
		else
		{
			this.m_cheerBtnCollider.enabled = false;
			this.m_cheerCover.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Only touches the collider, with no null check and no cover change. It needs the friend-mode
	/// setup from Setting.
	/// </summary>
	public void EnableCheerCollider(bool isEnable_)
	{
		this.m_cheerBtnCollider.enabled = isEnable_;
	}

	/// <summary>
	/// Toggles the stamp picker. Opening swaps the button to the cancel sprite and hides the header
	/// and other buttons. Closing restores the cheer sprite and shows them again.
	/// </summary>
	public void OnClickedCheer()
	{
		if (!this.m_stampSelectMain.IsOpen())
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_cheerBtn, "Visit_Btn_Cancel");
			this.m_stampSelectMain.Open();
			this.HeaderClose();
			this.OtherBtnClose();
		}
		else
		{
			Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_cheerBtn, "Visit_Btn_Cheer");
			this.m_stampSelectMain.Close();
			this.OtherBtnOpen();
			this.HeaderOpen();
		}
	}

	/// <summary>
	/// Sends the cheer with the stamp id and position chosen in the picker, then marks CHEER as
	/// pending. The guard mask blocks input until Update either shows the reward animation or, if
	/// orderCheer is null, hides the mask and disables the button.
	/// </summary>
	public void ExecCheer()
	{
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.EFC_CHEER, false, false);
		FriendTheatreStampSelectMain.SET_STAMP_INFO setStampInfo = this.m_stampSelectMain.GetSetStampInfo();
		MonoSingleton<RequestManager>.GetInstance().RequestOrderCheerFriendTheatre((int)TheatreController.GetFriendTheaterData().friendData.id, setStampInfo.stampId, setStampInfo.posX, setStampInfo.posY, false, true, true);
		this.m_requestType = FriendTheatreMenuMain.REQUEST_TYPE.CHEER;
		this.m_cheerGuardMask.gameObject.SetActive(true);
	}

	/// <summary>
	/// Only enables touch detection; the dismissal itself happens in OnTouchFinishedAnimation.
	/// </summary>
	public void OnFinishedAnimation()
	{
		this.m_checkTouch.enabled = true;
	}

	/// <summary>
	/// Dismisses the cheer reward by hiding the animation and the mask. It disables further
	/// cheering for this visit and brings back the other buttons, header and footer.
	/// </summary>
	public void OnTouchFinishedAnimation()
	{
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUI(this.m_cheerBtn, "Visit_Btn_Cheer");
		this.m_cheerAnimation.gameObject.SetActive(false);
		this.m_cheerGuardMask.gameObject.SetActive(false);
		this.m_isEnableCheer = false;
		this.EnableCheerBtn(this.m_isEnableCheer);
		this.OtherBtnOpen();
		this.HeaderOpen();
		this.Open();
	}

	public void Open()
	{
		this.m_dispFooter.Show();
	}

	public void Close()
	{
		this.m_dispFooter.Hide();
	}

	public void HeaderOpen()
	{
		this.m_dispHeader.Show();
	}

	public void HeaderClose()
	{
		this.m_dispHeader.Hide();
	}

	public void OtherBtnOpen()
	{
		this.m_dispOtherBtn.Show();
	}

	public void OtherBtnClose()
	{
		this.m_dispOtherBtn.Hide();
	}

	public void OnClickedReturn()
	{
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.THEATRE);
	}

	public void OnClickedProfile()
	{
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp.OpenProfileFriend(TheatreController.GetFriendTheaterData().friendData);
	}

	public void OnClickedNextFriend()
	{
		this.SceneMainComponent<FriendTheatreBaseMain>().OpenFriendList();
	}

	/// <summary>
	/// Finds the current friend in playerFriends and takes the next one, wrapping to index 0 after
	/// the last. With three friends and the current one at index 2, it picks index 0. The choice is
	/// stored as the new friend theatre data before SetChangeHomeFriend is called. Nothing happens
	/// when playerFriends is null.
	/// </summary>
	public void OnClickedNextFriendAuto()
	{
		PlayerData.Friend friend = null;
		if (Singleton<UserStatus>.GetInstance().playerFriends != null)
		{
			for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerFriends.Count; i++)
			{
				PlayerData.Friend friend2 = Singleton<UserStatus>.GetInstance().playerFriends[i];
				if (friend2.id == TheatreController.GetFriendTheaterData().friendData.id)
				{
					if (i + 1 < Singleton<UserStatus>.GetInstance().playerFriends.Count)
					{
						friend = Singleton<UserStatus>.GetInstance().playerFriends[i + 1];
					}
					else
					{
						friend = Singleton<UserStatus>.GetInstance().playerFriends[0];
					}
					break;
				}
			}
			TheatreController.SetFriendTheaterData(new TheatreController.FriendTheaterData
			{
				friendData = friend
			});
			Singleton<TheaterComponent>.GetInstance().menuCommonDisp.SetChangeHomeFriend(false);
		}
	}

	/// <summary>
	/// Enters a look mode that hides header, footer and comment. It registers CheckTapLookFinish as
	/// a task to bring them back.
	/// </summary>
	public void OnClickedTheatreLook()
	{
		this.m_dispHeader.Hide();
		this.m_dispFooter.Hide();
		this.m_dispComment.Hide(null);
		this.AddTask(new UpdateSystemCtrl.TaskDelegate(this.CheckTapLookFinish), null, null);
	}

	/// <summary>
	/// Task callback; returning false keeps it scheduled. It waits until neither display component
	/// is enabled and then for a tap. It then shows all three displays and returns true to end the
	/// task.
	/// </summary>
	private bool CheckTapLookFinish(object value_)
	{
		if (this.m_dispHeader.enabled || this.m_dispFooter.enabled)
		{
			return false;
		}
		if (!Singleton<YmCmnLib>.GetInstance().IsTapTrigger())
		{
			return false;
		}
		this.m_dispHeader.Show();
		this.m_dispFooter.Show();
		this.m_dispComment.Show(null);
		return true;
	}

	/// <summary>
	/// Runs RequestOrderFriendReq through the base Request helper with
	/// OnFinishedRequestOrderFriendReq as its completion handler. The guard mask blocks input until
	/// that handler hides it.
	/// </summary>
	public void OnClickedOrderFriend()
	{
		this.Request(new EventDelegate.Callback(this.RequestOrderFriendReq), new EventDelegate.Callback(this.OnFinishedRequestOrderFriendReq));
		this.m_cheerGuardMask.gameObject.SetActive(true);
	}

	private void RequestOrderFriendReq()
	{
		// The request takes a list of ids, but only the visited friend's id is sent. The handler
		// therefore reads the result from index 0 of orderFriendReq.
		List<ulong> list = new List<ulong>();
		TheatreController.FriendTheaterData friendTheaterData = TheatreController.GetFriendTheaterData();
		list.Add(friendTheaterData.friendData.id);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFriendReq(list, PlayerData.FRIEND_REQ_STAT.SEARCH, false, true, true);
	}

	private void OnFinishedRequestOrderFriendReq()
	{
		this.m_cheerGuardMask.gameObject.SetActive(false);
		// BtnBase's click handler is replaced on every call, so the button only closes the dialog.
		// Each listed result opens one message dialog; a result not listed opens none, though the
		// mask is still hidden.
		EventDelegate.Set(base.DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, new EventDelegate.Callback(this.OnDecideFriendOrderResultDialog));
		switch (Singleton<UserStatus>.GetInstance().orderFriendReq[0])
		{
		case OrderData.FRIEND_RESULT.NO:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "無法送出好友申請。\n請在連線環境良好的地方重新登入。").Open(0.2f);
			break;
		case OrderData.FRIEND_RESULT.SUCCESS:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "向" + this.m_userName + "\n送出好友申請。").Open(0.2f);
			break;
		case OrderData.FRIEND_RESULT.REQUESTED:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "已發送過好友申請。").Open(0.2f);
			break;
		case OrderData.FRIEND_RESULT.OVER_BY_SELF:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "因好友數已達上限\n故無法發送申請。").Open(0.2f);
			break;
		case OrderData.FRIEND_RESULT.OVER_BY_FRIEND:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "因" + this.m_userName + "的好友數\n已達上限故無法發送申請。").Open(0.2f);
			break;
		case OrderData.FRIEND_RESULT.ALREADY:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "已是好友的USER。").Open(0.2f);
			break;
		case OrderData.FRIEND_RESULT.ERROR:
			base.DialogBuilder().PartsAllActive(true).ChangeLabel("MessageBaseLabel", "發生錯誤。請在連線環境良好的地方重新登入。").Open(0.2f);
			break;
		}
	}

	private void OnDecideFriendOrderResultDialog()
	{
		base.DialogBuilder().Close();
	}

	/// <summary>
	/// Polls every frame for a pending request and waits while RequestManager is busy. It then
	/// handles CHEER and resets m_requestType to NONE, so a result is processed only once.
	/// </summary>
	private void Update()
	{
		if (this.m_requestType == FriendTheatreMenuMain.REQUEST_TYPE.NONE)
		{
			return;
		}
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			return;
		}
		if (this.m_requestType == FriendTheatreMenuMain.REQUEST_TYPE.CHEER)
		{
			if (Singleton<UserStatus>.GetInstance().orderCheer == null)
			{
				this.EnableCheerBtn(false);
				this.m_cheerGuardMask.gameObject.SetActive(false);
			}
			else
			{
				this.SetCheerReword();
				this.m_cheerAnimation.gameObject.SetActive(true);
			}
		}
		this.m_requestType = FriendTheatreMenuMain.REQUEST_TYPE.NONE;
	}
}
