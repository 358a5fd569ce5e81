/*
 * Shows a profile panel for the local player or a friend, and lets the local player pick a display
 * title. Setting() or Setting(friend) arms a state machine that Update steps once per frame. The
 * local path fetches player detail, builds PROFILE_INFO from UserStatus and fetches the owned
 * title list; SettingCore then passes the info to ProfilePlaneBaseMain and fades the panel in. The
 * friend path builds the info from the friend data and shows it at once. Deciding in the title
 * dialog sends m_currentAgreeId to the server and refreshes the plate. OnFinishedAlpha hides the
 * panel after the fade-out and runs the stored callback or re-enables tapping.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ProfileCtrl : MonoBehaviour {

	/// <summary>
	/// Sprite names here and label shadow colours below are both indexed by a title's rarity; with
	/// four entries each, rarity has to be 0 to 3.
	/// </summary>
	private readonly string[] titlePlateSpriteName = { string.Empty, "common_plate_copper", "common_plate_silver", "common_plate_gold" };
	private readonly Color[] titlePlateShadowColor = { new Color(), YmCmnLib.GetInstance().Color(243, 214, 196, 255), YmCmnLib.GetInstance().Color(250, 255, 255, 255), YmCmnLib.GetInstance().Color(255, 253, 145, 255)};

	public class PROFILE_LOVERANK_INFO {
		public int charaId;
		public string name;
		public int lovePt;
	}
	
	/// <summary>
	/// Everything the profile plane needs; SettingUser or SettingFriend fills it and SettingCore
	/// passes it to ProfilePlaneBaseMain.Setting.
	/// </summary>
	public class PROFILE_INFO {
		public string name;			// ニックネーム
		public string charaName;	// キャラネーム
		public int rank;			// ランク
		public int leaderCardId;	// リーダーカードID
		public string profileText;	// 自己紹介
		public string goOutText;	// 行ってきますコメント
		public string welcomeText;	// おかえりなさいコメント
		public List<PROFILE_LOVERANK_INFO> rankList;	// 好感度ランキング
		public List<CardData> mainDeckCardList;		// メインフレンド
	}
	
	//############################################################################################################
	// 演出部分
	//############################################################################################################
	private ProfilePlaneBaseMain m_baseMain;
	
	//--------------------------------------------------------
	// アルファ変更
	private TweenAlpha m_dispTween;			// アルファ回転
	//--------------------------------------------------------
	// コールバック
	private EventDelegate m_callback;

	//--------------------------------------------------------
	// 称号
	private GameObject m_eventTitleBase;
	private UISprite m_eventTitleSpr;
	private UILabel m_eventTitleLabel;
	private CommonDialogCtrl m_titleListDlg;
	/// <summary>
	/// Owned titles copied for the open dialog; a row's index here matches the number in its object
	/// name and its position in m_titleObjList.
	/// </summary>
	private List<DORVELIOCmnLib.EVENT_TITLE_INFO> m_titleList;
	private List<GameObject> m_titleObjList;
	/// <summary>
	/// Cursor object currently shown, so that selecting another row can hide it first; null when no
	/// row is selected.
	/// </summary>
	private GameObject m_prevTitleCursor;
	/// <summary>
	/// Title id chosen in the dialog, where 0 means no title; TITLE_SET_ORDER sends whatever this
	/// holds when the dialog is decided.
	/// </summary>
	private int m_currentAgreeId;
	private UISprite m_dispCurrentAgreeSpr;
	private UILabel m_dispCurrentAgreeLabel;

	//--------------------------------------------------------
	private PROFILE_INFO m_info;
	/// <summary>
	/// Step of the Update state machine; WAIT means idle until an entry point or a handler sets
	/// another step.
	/// </summary>
	private MODE m_mode;
	/// <summary>
	/// Friend to show, or null for the local player; it picks the branch taken in both ORDER and
	/// SETTING.
	/// </summary>
	private PlayerData.Friend m_orderFriendData;
	
	//--------------------------------------------------------
	public void SettingCore( PROFILE_INFO info_, bool isFriend_ = false, EventDelegate.Callback cb_ = null)
	{
		//--------------------------------------------------------
		// 取得
		if(this.m_baseMain == null){
			// Components are looked up once and cached, so repeated calls reuse them.
			this.m_baseMain = this.transform.SafeFind("ProfilePlaneBase").GetSafeComponent<ProfilePlaneBaseMain>();
		}
		if(this.m_dispTween == null){
			this.m_dispTween = this.transform.GetSafeComponent<TweenAlpha>();
		}

		if(this.m_titleListDlg == null){
			// The dialog's current-title sprite and label are cached together with the dialog,
			// since CreateTitleList and OnClickListTitle write to them.
			this.m_titleListDlg = this.transform.SafeFind("TitleListBase/TitleListDialog").GetSafeComponent<CommonDialogCtrl>();
			Transform tr = this.m_titleListDlg.transform.SafeFind("DialogPanel/InfoDialogBase/CurrentTitleSpr");
			this.m_dispCurrentAgreeSpr = tr.GetSafeComponent<UISprite>();
			this.m_dispCurrentAgreeLabel = tr.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}


		//--------------------------------------------------------
		// 各セッティング
		//--------------------------------------------------------
		// 演出のセット
		this.m_baseMain.Setting(info_, isFriend_);
		
		// 出現演出
		this.gameObject.SetActive(true);
		// 表示演出
		this.m_dispTween.PlayForward();
		// 閉じた後どうするか
		if(cb_ == null){
			// Without a callback the panel blocks taps while it is open; OnFinishedAlpha lifts
			// this after the fade-out.
			YmCmnLib.GetInstance().SetTapInvalid(true);
		}
		else{
			// The callback is stored as its target cast to MonoBehaviour plus its method name, and
			// OnFinishedAlpha runs it after the fade-out.
			this.m_callback = new EventDelegate();
			this.m_callback.Set(cb_.Target as MonoBehaviour, cb_.Method.Name);
		}
	}

	/// <summary>
	/// Builds the local player's PROFILE_INFO from UserStatus and DORVELIOCmnLib and fills the
	/// title plate. Display is left to the title-list step that this method schedules at its end.
	/// </summary>
	private void SettingUser()
	{
		PlayerData.Basic basicData			= Singleton<UserStatus>.GetInstance().playerBasic;
		PlayerData.State stateData			= Singleton<UserStatus>.GetInstance().playerState;
		System.Collections.Hashtable charaTable	= Singleton<UserStatus>.GetInstance().characterTable;

		//--------------------------------------------------------
		PROFILE_INFO settingInfo	= new PROFILE_INFO();
		settingInfo.name			= basicData.name;
		settingInfo.charaName		= basicData.nameReal;
		settingInfo.profileText		= basicData.myselfComment;
		settingInfo.goOutText		= basicData.comment;
		settingInfo.welcomeText		= basicData.thxComment;

		settingInfo.rank			= stateData.level;
		settingInfo.leaderCardId	= Singleton<DORVELIOCmnLib>.GetInstance().GetReaderMasterId();
		settingInfo.mainDeckCardList= Singleton<DORVELIOCmnLib>.GetInstance().GetMainDeckMasterId();
		// m_info holds this same object, so the rank list filled below is visible through it when
		// OnFinishedTitleListOrder passes it on.
		this.m_info					= settingInfo;

		//--------------------------------------------------------
		// 好感度取得
		settingInfo.rankList = new List<PROFILE_LOVERANK_INFO>();
		List<PROFILE_LOVERANK_INFO> lovelyList = new List<PROFILE_LOVERANK_INFO>();
		foreach(CharacterData cdat in stateData.lovelyRanking){
			PROFILE_LOVERANK_INFO info	= new PROFILE_LOVERANK_INFO();
			info.charaId				= cdat.characterId;
			// The character name comes from characterTable keyed by the id as a string; for
			// example, id 12 looks up "12".
			info.name					= (charaTable[cdat.characterId.ToString()] as CharacterData).name;
			info.lovePt					= cdat.lovelyExpTotal;
			lovelyList.Add(info);
		}

		// 降順に並び変える
		lovelyList.Sort(
			(PROFILE_LOVERANK_INFO datA, PROFILE_LOVERANK_INFO datB) => {
				// Subtracting puts higher love points first: for 120 and 80, the call with
				// datA=120 returns -40, so 120 sorts ahead.
				return datB.lovePt - datA.lovePt;
			}
		);

		// とり出す
		for(int i=0; i<3; i++){
			// Only the top three entries after sorting go into rankList.
			settingInfo.rankList.Add(lovelyList[i]);
		}

		//------------------------------------------------------------
		// 称号の取得
		ClearEventTitle();
		// agreeId 0 means no title, so the plate stays cleared; otherwise its name and rarity come
		// from the title master. The mode set after this block makes the next Update fetch the
		// owned titles before anything is shown.
		if(stateData.agreeId != 0){
			DORVELIOCmnLib.EVENT_TITLE_INFO dat = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(stateData.agreeId);
			this.SettingEventTitle(dat.name, dat.rarity);
			this.m_currentAgreeId = stateData.agreeId;
		}

		//--------------------------------------------------------
		this.m_mode = MODE.TITLE_LIST_ORDER;
	}
	
	//------------------------------------------------------------
	// ▼称号関連
	private void OnFinishedTitleListOrder()
	{
		// 称号編集可能かどうかの設定
		if((Singleton<UserStatus>.GetInstance().agreeDataList != null) 
		&& (Singleton<UserStatus>.GetInstance().agreeDataList.Count > 0)){
			// The edit area appears only when the fetched owned-title list has at least one entry.
			this.transform.SafeFind("ProfilePlaneBase/TitleEditBase").gameObject.SetActive(true);
		}
		else{
			this.transform.SafeFind("ProfilePlaneBase/TitleEditBase").gameObject.SetActive(false);
		}

		// 親機にて表示する
		this.SettingCore(this.m_info);
	}

	// 称号を破棄
	private void ClearEventTitle()
	{
		// The plate objects are found lazily here and in SettingEventTitle, whichever of the two
		// runs first.
		if(this.m_eventTitleBase == null){
			this.m_eventTitleBase = this.transform.SafeFind("ProfilePlaneBase/EventTitleBase").gameObject;
			this.m_eventTitleSpr = this.m_eventTitleBase.transform.SafeFind("TitleSpr").GetSafeComponent<UISprite>();
			this.m_eventTitleLabel = this.m_eventTitleSpr.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}
		this.m_eventTitleBase.SetActive(false);
	}

	// 称号を記入
	private void SettingEventTitle(string name_, int rarelity_)
	{
		if(this.m_eventTitleBase == null){
			this.m_eventTitleBase = this.transform.SafeFind("ProfilePlaneBase/EventTitleBase").gameObject;
			this.m_eventTitleSpr = this.m_eventTitleBase.transform.SafeFind("TitleSpr").GetSafeComponent<UISprite>();
			this.m_eventTitleLabel = this.m_eventTitleSpr.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
		}
		// ClearEventTitle is the only place that hides this plate again.
		this.m_eventTitleBase.SetActive(true);

		// 状態書き込み
		YmCmnLib.GetInstance().ChangeSpriteNGUI(this.m_eventTitleSpr, this.titlePlateSpriteName[rarelity_]);
		this.m_eventTitleLabel.text							= name_;
		this.m_eventTitleLabel.effectColor		= titlePlateShadowColor[rarelity_];
	}

	public void OnClickTitleListOpen()
	{
		// Activates the dialog's parent, which OnClosedTitleListDlg deactivates again, then builds
		// fresh rows and opens the dialog with OnClosedTitleListDlg as its close handler.
		this.m_titleListDlg.transform.parent.gameObject.SetActive(true);
		this.CreateTitleList();

		// 保有リスト表示
		this.m_titleListDlg.Open(this.OnClosedTitleListDlg);
	}


	// 称号を生成する
	private void CreateTitleList()
	{
		// 現在の称号が登録されている場合は、設定状態にしておく
		this.m_currentAgreeId = Singleton<UserStatus>.GetInstance().playerState.agreeId;
		// The dialog starts from the server-side title in playerState, so reopening drops any
		// selection that was not decided.
		if(this.m_currentAgreeId != 0){
			DORVELIOCmnLib.EVENT_TITLE_INFO dat = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(this.m_currentAgreeId);
			this.m_dispCurrentAgreeSpr.gameObject.SetActive(true);
			YmCmnLib.GetInstance().ChangeSpriteNGUI(this.m_dispCurrentAgreeSpr, this.titlePlateSpriteName[dat.rarity]);
			this.m_dispCurrentAgreeLabel.text					= dat.name;
			this.m_dispCurrentAgreeLabel.effectColor	= titlePlateShadowColor[dat.rarity];
		}
		else{
			this.m_dispCurrentAgreeSpr.gameObject.SetActive(false);
		}

		// 保有リストを取得する
		this.m_titleList = new List<DORVELIOCmnLib.EVENT_TITLE_INFO>();
		DORVELIOCmnLib.EVENT_TITLE_INFO tmpInfo = null;
		// Each owned id gets a fresh EVENT_TITLE_INFO with agreeId filled in, taking the name and
		// rarity from the master lookup.
		foreach(int id in Singleton<UserStatus>.GetInstance().agreeDataList){
			tmpInfo = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(id);
			DORVELIOCmnLib.EVENT_TITLE_INFO info = new DORVELIOCmnLib.EVENT_TITLE_INFO();
			info.agreeId = id;
			info.name = tmpInfo.name;
			info.rarity = tmpInfo.rarity;
			this.m_titleList.Add(info);
		}

		// 保有リストを列挙する
		Transform baseTM = this.m_titleListDlg.transform.SafeFind("DialogPanel/InfoDialogBase/TitleListOffsetBase/TitleListBase");
		// TitleSprBase is a template: each row is a clone of it parented to baseTM, and the
		// template itself is not changed.
		Transform titleSprBase = baseTM.SafeFind("TitleSprBase");
		// Cleared before the rows are rebuilt, because the old cursor belonged to rows that were
		// destroyed when the dialog closed.
		this.m_prevTitleCursor = null;
		this.m_titleObjList = new List<GameObject>();
		for(int i=0; i<this.m_titleList.Count; i++)
		{
			DORVELIOCmnLib.EVENT_TITLE_INFO info = this.m_titleList[i];
			GameObject ip = (GameObject)GameObject.Instantiate(titleSprBase.gameObject);
			ip.transform.parent = baseTM;
			// Rows are stacked 64 units apart going down: row 0 sits at y 0 and row 2 at y -128.
			ip.transform.localPosition = new Vector3(0.0f, -64 * i, 0.0f);
			ip.transform.localScale = Vector3.one;
			// OnClickListTitle recovers the row index from this "Title_i" name.
			ip.transform.name = "Title_" + i;

			UISprite titleSpr	= ip.transform.SafeFind("TitleSpr").GetSafeComponent<UISprite>();
			YmCmnLib.GetInstance().ChangeSpriteNGUI(titleSpr, this.titlePlateSpriteName[info.rarity]);
			
			UILabel titleLab	= ip.transform.SafeFind("TitleLabel").GetSafeComponent<UILabel>();
			titleLab.text=this.m_titleList[i].name;
			titleLab.effectColor = this.titlePlateShadowColor[info.rarity];

			// 現在の称号とIDが被っていたらカーソル表示
			if(this.m_currentAgreeId == info.agreeId){
				// Only the row matching the current title shows its cursor; if no row matches,
				// m_prevTitleCursor stays null.
				GameObject cursor = ip.transform.SafeFind("SelectCursor").gameObject;
				cursor.SetActive(true);
				this.m_prevTitleCursor = cursor;
			}

			ip.gameObject.SetActive(true);
			this.m_titleObjList.Add(ip);
		}
	}

	public void OnClickListTitle()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);

		// ボタンの名前から移動
		int index = int.Parse(UIButton.current.transform.name.Split("_"[0])[1]);

		// カーソルを移動させる
		if(this.m_prevTitleCursor != null){
			// The previous cursor is hidden first, so at most one row shows a cursor.
			this.m_prevTitleCursor.SetActive(false);
			this.m_prevTitleCursor = null;
		}
		// The index parsed from the clicked button's name picks both the row object and the title
		// entry. For example, "Title_3" splits on '_' to give "3". The names and the list order
		// must therefore stay in step.
		GameObject cursor = this.m_titleObjList[index].transform.SafeFind("SelectCursor").gameObject;
		cursor.SetActive(true);
		this.m_prevTitleCursor = cursor;

		// 称号を移動させる
		DORVELIOCmnLib.EVENT_TITLE_INFO info = this.m_titleList[index];
		// Only the local choice changes here; nothing is sent until the dialog closes through
		// DecideBtn.
		this.m_currentAgreeId = info.agreeId;

		this.m_dispCurrentAgreeSpr.gameObject.SetActive(true);
		YmCmnLib.GetInstance().ChangeSpriteNGUI(this.m_dispCurrentAgreeSpr, this.titlePlateSpriteName[info.rarity]);
		this.m_dispCurrentAgreeLabel.text					= info.name;
		this.m_dispCurrentAgreeLabel.effectColor	= titlePlateShadowColor[info.rarity];
	}

	public void OnClosedTitleListDlg()
	{
		// 作ったリストは破棄してしまう
		foreach(GameObject obj in this.m_titleObjList){
			// Rows are destroyed on every close, decided or not; CreateTitleList rebuilds them on
			// the next open.
			GameObject.Destroy(obj);
		}

		//ボタンの押された種類
		switch(this.m_titleListDlg.GetClickBtnName())
		{
		// Deciding hands m_currentAgreeId to the next Update, which sends it; closing leaves the
		// choice unsent.
		case "DecideBtn":
			this.m_mode = MODE.TITLE_SET_ORDER;
			break;
		case "CloseBtn":			
			break;
		}
		this.m_titleListDlg.transform.parent.gameObject.SetActive(false);
	}

	private void OnFinishedTitleSetOrder()
	{
		// Runs after the set-title request ends and redraws the plate from playerState.agreeId,
		// clearing the plate when that id is 0.
		if(Singleton<UserStatus>.GetInstance().playerState.agreeId != 0){
			DORVELIOCmnLib.EVENT_TITLE_INFO dat = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(Singleton<UserStatus>.GetInstance().playerState.agreeId);
			this.SettingEventTitle(dat.name, dat.rarity);
		}
		else{
			this.ClearEventTitle();
		}
	}

	/// <summary>
	/// Deselects every row and sets the choice to 0, so deciding afterwards sends 0 and the plate
	/// is then cleared.
	/// </summary>
	public void OnClickRemoveBtn()
	{
		// カーソルを移動させる
		if(this.m_prevTitleCursor != null){
			this.m_prevTitleCursor.SetActive(false);
			this.m_prevTitleCursor = null;
		}
		this.m_currentAgreeId = 0;
		this.m_dispCurrentAgreeSpr.gameObject.SetActive(false);
	}
	
	//------------------------------------------------------------
	// ▲称号関連
	//------------------------------------------------------------

	// フレンド情報から設定
	private void SettingFriend(PlayerData.Friend fdata_)
	{
		//--------------------------------------------------------
		System.Collections.Hashtable charaTable	= Singleton<UserStatus>.GetInstance().characterTable;
		PlayerData.Friend data				= fdata_;
		
		PROFILE_INFO settingInfo = new PROFILE_INFO();
		settingInfo.name					= data.name;
		// Friend profiles carry no character name and no go-out or welcome comments, so these
		// fields are empty.
		settingInfo.charaName				= string.Empty;
		settingInfo.rank					= data.level;
		settingInfo.profileText				= data.message;
		settingInfo.goOutText				= string.Empty;
		settingInfo.welcomeText				= string.Empty;
	
		//--------------------------------------------------------
		if(data.iconS != null){
			settingInfo.leaderCardId = data.leaderCardData.mstId;
		}
		else{
			settingInfo.leaderCardId = 10001;
		}

		// No friend deck cards are filled in: the list holds seven null entries.
		List<CardData> _mainFriendData=new List<CardData>(7);

		for (int i = 0; i < 7; i++)
			_mainFriendData.Add(null);

		settingInfo.mainDeckCardList = _mainFriendData;

		//--------------------------------------------------------
		// 好感度取得
		settingInfo.rankList = new List<PROFILE_LOVERANK_INFO>();
		List<PROFILE_LOVERANK_INFO> lovelyList = new List<PROFILE_LOVERANK_INFO>();
		foreach(CharacterData cdat in data.lovelyRanking){
			PROFILE_LOVERANK_INFO info	= new PROFILE_LOVERANK_INFO();
			info.charaId				= cdat.characterId;
			info.name					= (charaTable[cdat.characterId.ToString()] as CharacterData).name;
			info.lovePt					= cdat.lovelyExpTotal;
			lovelyList.Add(info);
		}
		
		// 降順に並び変える
		lovelyList.Sort(
			(PROFILE_LOVERANK_INFO datA, PROFILE_LOVERANK_INFO datB) => {
				return datB.lovePt - datA.lovePt;
			}
		);
		
		// とり出す
		for(int i=0; i<3; i++){
			settingInfo.rankList.Add(lovelyList[i]);
		}

		//----------------------------------------------
		// 称号取得
		this.ClearEventTitle();
		// A friend's title plate is drawn the same way, but m_currentAgreeId is left untouched.
		// The panel is shown at once with title editing hidden.
		if(data.agreeId != 0){
			DORVELIOCmnLib.EVENT_TITLE_INFO dat = Singleton<DORVELIOCmnLib>.GetInstance().GetEventTitleInfo(data.agreeId);
			this.SettingEventTitle(dat.name, dat.rarity);
		}
		
		//----------------------------------------------
		// 称号の編集は不可能
		this.transform.SafeFind("ProfilePlaneBase/TitleEditBase").gameObject.SetActive(false);
		
		//--------------------------------------------------------
		this.SettingCore(settingInfo, true);
	}
	
	//-----------------------------------------------------
	public void Setting(){
		// Entry point for the local player: clearing the friend makes ORDER fetch player detail
		// first.
		this.m_orderFriendData	= null;
		this.gameObject.SetActive(true);
		this.m_mode				= MODE.ORDER;
	}

	public void Setting(PlayerData.Friend fdata_){
		// Entry point for a friend: ORDER skips the request, and SETTING shows this friend.
		this.m_orderFriendData	= fdata_;
		this.gameObject.SetActive(true);
		this.m_mode				= MODE.ORDER;
	}

	public ProfilePlaneBaseMain.SETTING_TEXT GetSettingText()
	{
		return this.m_baseMain.GetSettingText();
	}

	public void AllRequest()
	{
		this.m_baseMain.AllRequest();
	}

 	public void OnClickReturn(){
		// The fade-out ends in OnFinishedAlpha, which finishes the close.
		this.m_dispTween.PlayReverse();
	}

	//------------------------------------------------------------------------------
	// 演出終わりユーザ情報表示イベント
	public void OnFinishedAlpha(){
		// Fires at both ends of the tween. Only value 0, the end of the reverse play, closes the
		// panel; 1, after the fade-in, does nothing.
		if(this.m_dispTween.value == 0.0f){
			if(this.m_callback != null){
				this.gameObject.SetActive(false);
				// The panel is deactivated before the callback runs.
				this.m_callback.Execute();
			}
			else{
				this.gameObject.SetActive(false);
				YmCmnLib.GetInstance().SetTapInvalid(false);
				// The badge renewal runs only when a theatre controller exists.
				if(TheaterComponent.GetInstance().theatreCtrl!=null)
				{
					TheaterComponent.GetInstance().theatreCtrl.OrderRenewRewardQuestBadge();
				}
			}
		}
		else if(this.m_dispTween.value == 1.0f){
			// 何もしない
		}
	}


	//****************************************
	// Update
	private void Update()
	{
		// WAIT returns at once; every other step advances by at most one step per frame.
		if(this.m_mode == MODE.WAIT){
			return;
		}

		switch(this.m_mode){
		case MODE.ORDER:{
			if(this.m_orderFriendData != null){
				this.m_mode = MODE.SETTING;
			}
			else{
				// For the local player, the detail is requested and CONNECT polls until the
				// request ends.
				RequestManager.GetInstance().RequestPlayerDetail(true, true, true);
				this.m_mode = MODE.CONNECT;
			}
		}
		break;

		case MODE.CONNECT:{
			// Polls the shared RequestManager flag, so any request still in progress holds this
			// step.
			if(RequestManager.GetInstance().GetIsRequesting()){
				return;
			}
			this.m_mode = MODE.SETTING;
		}
		break;

		case MODE.SETTING:{
			// Set to WAIT before building, because SettingUser overwrites the mode with
			// TITLE_LIST_ORDER afterwards, while SettingFriend leaves it idle.
			this.m_mode = MODE.WAIT;
			if(this.m_orderFriendData != null){
				this.SettingFriend(this.m_orderFriendData);
			}
			else{
				this.SettingUser();
			}
		}
		break;


		// Reached only from SettingUser; the owned-title list must arrive before
		// OnFinishedTitleListOrder shows the panel.
		case MODE.TITLE_LIST_ORDER:{
			RequestManager.GetInstance().RequestOrderGetUserAgreeList(true, true, true);
            this.m_mode = MODE.TITLE_LIST_ORDER_CONNECT;
		}
		break;

		case MODE.TITLE_LIST_ORDER_CONNECT:{
			if(RequestManager.GetInstance().GetIsRequesting()){
				return;
			}
			this.OnFinishedTitleListOrder();
			this.m_mode = MODE.WAIT;
		}
		break;


		case MODE.TITLE_SET_ORDER:{
			// Sends the id decided in the dialog, which is 0 when the title was removed.
			RequestManager.GetInstance().RequestOrderSetAgree(
				this.m_currentAgreeId,
				false, true, true);
            this.m_mode = MODE.TITLE_SET_ORDER_CONNECT;
		}
		break;

		case MODE.TITLE_SET_ORDER_CONNECT:{
			if(RequestManager.GetInstance().GetIsRequesting()){
				return;
			}
			// Redraws the plate once the set request is over.
			this.OnFinishedTitleSetOrder();
			this.m_mode = MODE.WAIT;
		}
		break;
		}
	}

	public enum MODE{
		WAIT = 0,
		ORDER,
		CONNECT,
		SETTING,
		TITLE_LIST_ORDER,
		TITLE_LIST_ORDER_CONNECT,
		TITLE_SET_ORDER,
		TITLE_SET_ORDER_CONNECT,
	}
}
