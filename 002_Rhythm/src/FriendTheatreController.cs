/*
 * Drives the friend-theatre scene through the SceneCtrlBase boot and scene hooks. At boot it
 * queues player, character, avatar, gift, card, deck and master requests, then publishes a friend
 * record built from testFriendId and isFriend as the starting friend-theatre data. Scene init
 * fetches the UI components from sceneMain and registers the common menu display on the shared
 * TheaterComponent. After the scene requests finish, a coroutine sends the friend-visit requests
 * one after another. OnUpdateScene then moves m_sceneMode from SETTING_THEATRE through the theatre
 * load and a white fade-in to MAIN.
 */
using UnityEngine;

public class FriendTheatreController : SceneCtrlBase
{
	/// <summary>
	/// Copied into the friend record's friend flag at boot. FriendTheatreMenuMain.Setting receives
	/// it through that record and uses it to choose between the friend and non-friend footer.
	/// </summary>
	public bool isFriend;

	private MenuCommonDisp m_menuCommonDisp;
	private FriendTheatreBaseMain m_friendTheatreBaseMain;
	private TheatreController.FriendTheaterData m_friendTheaterData;
	private FriendTheatreMenuMain m_friendTheaterMenu;
	private MiniTutorialCtrl m_miniTutorialCtrl;

	/// <summary>
	/// Starts at WAIT_REQUEST, the default value. CoroutineSetWaitRequest, OnFinishedTheaterLoad
	/// and OnUpdateScene advance it, and OnUpdateScene only acts on SETTING_THEATRE and
	/// START_SCENE.
	/// </summary>
	private FriendTheatreController.SCENE_MODE m_sceneMode;

	/// <summary>
	/// Id written into the friend record built in OnFinishedRequestBoot. The visit requests later
	/// cast that id back to int.
	/// </summary>
	public int testFriendId = 3753;

	public MenuCommonDisp MenuCommonDispCtrl
	{
		get
		{
			return this.m_menuCommonDisp;
		}
	}

	protected override void OnInitBoot()
	{
	}

	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COMMON_NG_WORD, false, null);
	}

	protected override void OnFinishedRequestBoot()
	{
		// Builds the friend record from the inspector fields and CardData.getTestData(0) as leader
		// card. It is stored through TheatreController so that OnInitScene can read it back with
		// GetFriendTheaterData.
		TheatreController.FriendTheaterData friendTheaterData = new TheatreController.FriendTheaterData();
		friendTheaterData.friendData = new PlayerData.Friend();
		friendTheaterData.friendData.id = (ulong)this.testFriendId;
		friendTheaterData.friendData.leaderCardData = CardData.getTestData(0);
		friendTheaterData.friendData.thxComment = "謝謝你來參加測試";
		friendTheaterData.friendData.friend = this.isFriend;
		friendTheaterData.friendData.name = "來測試吧";
		friendTheaterData.friendData.level = 5;
		TheatreController.SetStartFriendTheaterMode(friendTheaterData);
	}

	protected override void OnInitScene()
	{
		// The scene starts behind a white guard. START_SCENE later fades it in with
		// BeginGuardFadeIn, also in white.
		base.SetGuardFadeOut(Color.white);
		Boot.DebugInit(false);
		// The shared dialog gets a UIButtonCustom and starts with every part hidden.
		// FriendTheatreMenuMain later reactivates the parts and wires BtnBase when it shows
		// friend-request results.
		base.DialogBuilder().AppendComponent<UIButtonCustom>();
		base.DialogBuilder().PartsAllActive(false);
		this.m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		this.m_friendTheatreBaseMain = this.sceneMain.GetSafeComponent<FriendTheatreBaseMain>();
		this.m_friendTheaterMenu = this.sceneMain.SafeFind("MenuPanel/TheaterMenuFriendMain").GetSafeComponent<FriendTheatreMenuMain>();
		// Reads back the record stored at boot. Every friend-specific request in
		// CoroutineSetWaitRequest uses its friendData.id.
		this.m_friendTheaterData = TheatreController.GetFriendTheaterData();
		this.m_miniTutorialCtrl = this.sceneMain.SafeFind("MenuPanel/MiniTutorial").GetSafeComponent<MiniTutorialCtrl>();
		// Clears both theatre controller slots on the shared TheaterComponent and registers this
		// scene's MenuCommonDisp there. The menu's return, profile and next-friend handlers reach
		// the display through that singleton.
		Singleton<TheaterComponent>.GetInstance().theatreCtrl = null;
		Singleton<TheaterComponent>.GetInstance().tutorialTheatreCtrl = null;
		Singleton<TheaterComponent>.GetInstance().menuCommonDisp = this.m_menuCommonDisp;
	}

	protected override void OnRequestScene()
	{
	}

	/// <summary>
	/// Sends each request, then waits until RequestManager reports it is idle before sending the
	/// next, so each call runs after the previous response. The friend id is narrowed from ulong to
	/// int for the friend-specific calls. Setting SETTING_THEATRE at the end hands control to
	/// OnUpdateScene, which starts the theatre load on its next call.
	/// </summary>
	private System.Collections.IEnumerator CoroutineSetWaitRequest()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		Debug.Log("Friend Theater : UserId = " + this.m_friendTheaterData.friendData.id);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderVisitFriendTheatre((int)this.m_friendTheaterData.friendData.id, false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreFriendAvatar((int)this.m_friendTheaterData.friendData.id, true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreFriendAvatarDeckData((int)this.m_friendTheaterData.friendData.id, 0, false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestUpdateFriendTheatreSpectator((int)this.m_friendTheaterData.friendData.id, false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false, true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends(false, true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestGetCheerStampAssetList(false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		this.m_sceneMode = FriendTheatreController.SCENE_MODE.SETTING_THEATRE;
		yield break;
	}

	/// <summary>
	/// Yields one frame at a time while RequestManager reports a request in progress. If nothing is
	/// pending, it ends on its first step.
	/// </summary>
	private System.Collections.IEnumerator CoroutineWaitRequest()
	{
		while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			yield return null;
		}
		yield break;
	}

	protected override void OnFinishedRequestScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");
		// The coroutine is started by name. The scene stays in WAIT_REQUEST, doing nothing each
		// update, until the chain ends.
		base.StartCoroutine("CoroutineSetWaitRequest");
	}

	/// <summary>
	/// Passed as the load-finished callback in SETTING_THEATRE. Moving to START_SCENE lets the next
	/// update start the scene and its fade-in.
	/// </summary>
	public void OnFinishedTheaterLoad()
	{
		this.m_sceneMode = FriendTheatreController.SCENE_MODE.START_SCENE;
	}

	/// <summary>
	/// Runs when the fade-in completes. It configures the menu with the record's friend flag and
	/// shows the mini tutorial if IsDispTutorial allows it. When the visit mission is cleared, it
	/// also stores bingo info for the menu.
	/// </summary>
	private void OnFinishedStartFade()
	{
		this.m_friendTheaterMenu.Setting(this.m_friendTheaterData.friendData.friend);
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.THEATER_FRIEND_GO))
		{
			this.m_miniTutorialCtrl.gameObject.SetActive(true);
		}
		if (Singleton<UserStatus>.GetInstance().visitFriend.isMissionClear)
		{
			Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(CharacterData.ID.MAX, null));
		}
	}

	/// <summary>
	/// Each state that starts work changes the mode straight away, so the load and the fade-in each
	/// begin only once. SETTING_THEATRE moves to SETTING_THEATRE_WAIT and START_SCENE moves to
	/// MAIN. The method always returns false.
	/// </summary>
	protected override bool OnUpdateScene()
	{
		Singleton<YmCmnLib>.GetInstance().Update();
		switch (this.m_sceneMode)
		{
		case FriendTheatreController.SCENE_MODE.WAIT_REQUEST:
			break;
		case FriendTheatreController.SCENE_MODE.SETTING_THEATRE:
			// Loads the friend theatre from the theatreDeck held by UserStatus.
			// OnFinishedTheaterLoad is passed as the completion callback.
			this.m_friendTheatreBaseMain.SettingLoadFriendTheatre(Singleton<UserStatus>.GetInstance().theatreDeck, new EventDelegate.Callback(this.OnFinishedTheaterLoad));
			this.m_sceneMode = FriendTheatreController.SCENE_MODE.SETTING_THEATRE_WAIT;
			break;
		case FriendTheatreController.SCENE_MODE.SETTING_THEATRE_WAIT:
			break;
		case FriendTheatreController.SCENE_MODE.START_SCENE:
			this.StartSceneMain();
			base.BeginGuardFadeIn(0.5f, Color.white, new EventDelegate.Callback(this.OnFinishedStartFade));
			this.m_sceneMode = FriendTheatreController.SCENE_MODE.MAIN;
			break;
		case FriendTheatreController.SCENE_MODE.MAIN:
			break;
		}
		return false;
	}

	/// <summary>
	/// Values are listed in the order the scene passes through them. WAIT_REQUEST is the field's
	/// default.
	/// </summary>
	private enum SCENE_MODE
	{
		WAIT_REQUEST,
		SETTING_THEATRE,
		SETTING_THEATRE_WAIT,
		START_SCENE,
		MAIN
	}
}
