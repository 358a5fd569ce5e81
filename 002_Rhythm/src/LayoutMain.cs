/*
 * Drives the theatre decoration screen. The player browses stage, wall, floor, chair and interior
 * items in a horizontal strip of frames, previews a choice on the live theatre, confirms it, and
 * may buy whatever the new layout needs. Setting must run first: it loads the user's item lists
 * and deck, finds every scene object the class touches, and fills the shared LayoutCtrlPrm, which
 * holds the current tab, selection and running prices. Three layouts are kept. The saved deck is
 * touched only when a layout is completed. A clone holds the accepted but unsaved layout, and a
 * temporary copy holds the pick being previewed. RenewBuyPrice compares the clone with the deck to
 * decide what must be bought, and OnClickBtnDecide and OnLayoutCompleteCallback turn that into a
 * dialog and then a request.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// デコレーション用のメインクラス
/// </summary>
public class LayoutMain : MonoBehaviour {
	//==============================================================
	// 定義
	//==============================================================

	/// <summary>
	/// 購入するアバターのクラス
	/// </summary>
	public class BuyAvator {
		/// <summary>
		/// Catalog indices of the stage, wall, floor and chair to buy. The constructor sets each to
		/// -1, meaning nothing of that kind is bought.
		/// </summary>
		public int stageId = 0;
		public int wallId = 0;
		public int floorId = 0;
		public int chairId = 0;
		/// <summary>
		/// Indexed by interior catalog index, not by placement slot. RenewBuyPrice stores the
		/// number of copies to buy, so -1 means none and 3 means three copies.
		/// </summary>
		public int[] interiorId = null;

		/// <summary>
		/// コンストラクタ
		/// </summary>
		/// <param name="interiorListNum_"></param>
		public BuyAvator(int interiorListNum_){
			// Every id starts at -1 so that only the entries RenewBuyPrice fills count as
			// purchases.
			stageId = -1;
			wallId = -1;
			floorId = -1;
			chairId = -1;
			// One entry per interior catalog item. OnClickBtnDecide and MakeRequestParamAvatorData
			// walk the whole array, so it must be as long as interiorList.
			this.interiorId = new int[interiorListNum_];
			for (int i = 0; i < this.interiorId.Length; i++) {
				this.interiorId[i] = -1;
			}
		}
	}
	
	/// <summary>
	/// アバターのオブジェクトのクラス
	/// </summary>
	public class AvatorObject {
		/// <summary>
		/// Widgets found inside one instantiated frame. Entry i of avatorObjectList describes the
		/// GameObject at position i of avatorList.
		/// </summary>
		public UITexture avatorTex = null;
		/// <summary>
		/// Kept only so the pending texture load stays referenced. ChangeAvatorFrame replaces it
		/// when a frame is reused for another item.
		/// </summary>
		public TextureAssetCallBack avatorTexCb = null;
		public UILabel priceLabel = null;
		public UILabel numLabel = null;
		public Transform epIcon = null;
		public UISprite epIconSpr = null;
		public Transform newIcon = null;
		public Transform saleIcon = null;
		public Transform sklIcon = null;

		/// <summary>
		/// Shown on the frame whose catalog index the accepted layout uses
		/// (SetAvatorFrameEquipFrame). hideFrame is shown for items that are not yet unlocked.
		/// </summary>
		public Transform equipFrame = null;
		public Transform hideFrame = null;
	}

	/// <summary>
	/// Filters cycled by OnClickFilterButton in declaration order. MAX is only the wrap-around
	/// marker and is never stored.
	/// </summary>
	public enum FILTER_ID {
		ALL,		//全て
		SKILL,		//スキル有
		NEW,		//新着
		EQUIP,		//設置中
		LOCK,		//ロック中
		SALE,		//特売
		MAX,
	};

	//==============================================================
	// 変数
	//==============================================================
	[HideInInspector]
	public LayoutLocalUserStatus m_userStatus = null;

	/// <summary>
	/// Rebuilt by CreateAvatorList and resized by ChangeAvatorList, so its length always equals
	/// avatorList.Count.
	/// </summary>
	private AvatorObject[] avatorObjectList = null;
	private BuyAvator buyAvator = null;
	/// <summary>
	/// Filled by OnClickBtnDecide, first with one ItemFrameInfo per purchase and then, on the
	/// no-cost path, with one placeholder per changed slot that only serves as a counter.
	/// </summary>
	private ArrayList buyItemList = null;

	/// <summary>
	/// Seventeen fixed texts with an empty entry at position 12. They are looked up by position, so
	/// the order must stay as it is.
	/// </summary>
	private static string[] placeMessage = 
	{
		"設置：擺設・牆壁左前方","設置：擺設・牆壁左後方","設置：擺設・牆壁右後方","設置：擺設・牆壁右前方",
		"設置：擺設・牆壁地板左前方","設置：擺設・牆壁地板左後方","設置：擺設・牆壁地板右後方","設置：擺設・牆壁地板右前方",
		"設置：擺設・地板左後方","設置：擺設・地板左前方","設置：擺設・地板右前方","設置：擺設・地板右後方",String.Empty,
		"設置：舞台","設置：牆壁","設置：地板","設置：椅子"
	};

	/// <summary>
	/// Three fixed texts looked up by position. Position 0 is the empty string.
	/// </summary>
	private static string[] skillMessageBase = 
	{
		String.Empty,
		"Fever觀眾的出現機率",
		"在休息室裡＊＊＊的出現機率"
	};

	// 絞込みの表示名
	private static string[] filterName = 
	{
		"全部","有效果","ＮＥＷ","設置中","鎖定","拍賣"
	};

	/// <summary>
	/// Both controllers are taken from the TheaterComponent singleton in Setting. Most mode changes
	/// and dialogs go through menuController.
	/// </summary>
	private TheatreController menuController = null;
	private TheaterMain theaterMain = null;

	/// <summary>
	/// Horizontal spacing between frames. SetAvatorList places frame i at x = -390 + 144 * i.
	/// </summary>
	public const float FRAME_W = 144f;

	//プールしている観客
	private ArrayList visitorPool = null;
	// 床のオブジェクト
	private Transform floor = null;

	private GameObject layoutPanel = null;		//レイアウトパネル
	private UILabel filterNameLabel = null;		//絞込み表示のラベル
	
	private UIScrollView scrollView = null;		//スクロールビュー

	private GameObject avatorFrame = null;		//アバターのフレーム
	private ArrayList avatorList = null;		//アバターリスト

	// 購入パネルのEPのラベル
	private UILabel buyPriceEpLabel = null;
	// 購入パネルのスタンプのラベル
	private UILabel buyPriceStoneLabel = null;
	
	/// <summary>
	/// Number of frames treated as one page. Up to seven frames hides the page arrows, and
	/// OnClickPageScroll moves by this many frames.
	/// </summary>
	private const int PAGE_ICON_NUM = 7;

	private bool isInit = false;
	private TweenPosition layoutAnim = null;	//アバター一覧の移動アニメーション

	private MenuDispCtrl dispAvatorSelect = null;
	private MenuDispCtrl dispInteriorInfo = null;

	// 項目を設置する時のエフェクト
	private GameObject effectFloor = null;
	private GameObject effectWall = null;
	private GameObject effectStage = null;
	private GameObject effectChair = null;
	// 購入パネルのEPのスプライト
	private GameObject buyStatusFrame = null;
	// 購入パネルのスタンプのスプライト
	private GameObject buyStatusFrameStone = null;

	private TabSwitchAction[] tabSwitchAction = null;	//表示切替タブのスプライト

	private UILabel[] tabBadgeLabelList;				//バッジのラベル配列

	private TweenPositionDisp dispHeader = null;		//ヘッダー

	private SkillInfoBarMain skillInfoBarMain = null;

	private Transform[] selectPlaceBtnList = null;

	private UIScrollBar scrollBar = null;
	private TweenParam scrollTween = null;

	private UILabel noSortLabel = null;

	private AllowDispCtrl allow_0 = null;
	private AllowDispCtrl allow_1 = null;

	/// <summary>
	/// The clone is the layout the player has accepted with OK but not yet saved. The temporary
	/// copy is re-cloned on every pick and becomes the clone only when OnClickBtnNext runs in
	/// LAYOUT_INTERIOR mode.
	/// </summary>
	private LayoutTheatreDeckData userLayoutClone = null;	//現在設置しているアバターのクローン
	private LayoutTheatreDeckData userLayoutTmp = null;		//アバター選択中のアバターのクローン

	private LayoutCtrlPrm layoutCtrlParam = null;

	/// <summary>
	/// Shared by CreateAvatorList and ChangeAvatorList. OnClickFilterButton is the only code here
	/// that changes it.
	/// </summary>
	private FILTER_ID filterId = FILTER_ID.ALL;

	//==============================================================
	// 関数
	//==============================================================

	/// <summary>
	/// 初期設定
	/// </summary>
	public void Setting(bool isFriend_) {
		// Loads lists and deck first, because the two clones below and every later method read
		// m_userStatus.
		this.m_userStatus = new LayoutLocalUserStatus();
		this.m_userStatus.Load(isFriend_);
		this.userLayoutClone = m_userStatus.theatreDeck.Clone();
		this.userLayoutTmp = this.userLayoutClone.Clone();

		this.layoutCtrlParam = new LayoutCtrlPrm();
		// Hands this instance to the shared parameter object before its widget fields are filled
		// in below.
		this.layoutCtrlParam.Setting(this);

		//劇場メニューのコントローラ
		this.menuController = Singleton<TheaterComponent>.GetInstance().theatreCtrl;
		//劇場コントローラ
		this.theaterMain = Singleton<TheaterComponent>.GetInstance().theaterTheatreCtrl;

		//床
		this.floor = this.menuController.GetFloorObjectsParent();
		// Three placement buttons for interiors. SetDispSelectPlaceBtn uses slot 0 for wall items
		// and slots 1 and 2 for floor items, and OnClickedSelectPlaceBtn reads the slot number
		// from the button name.
		this.selectPlaceBtnList = new Transform[3];
		Transform trans = this.floor.SafeFind("SelectPlaceBtn");
		this.selectPlaceBtnList[0] = trans.SafeFind("PlaceA");
		this.selectPlaceBtnList[1] = trans.SafeFind("PlaceB");
		this.selectPlaceBtnList[2] = trans.SafeFind("PlaceC");

		this.effectFloor = this.menuController.GetBackgroundParent().SafeFind("EffectChgFloor").gameObject;
		this.effectWall = this.transform.SafeFind("EffectChgWall").gameObject;
		this.effectStage = this.transform.SafeFind("EffectChgStage").gameObject;
		this.effectChair = this.transform.SafeFind("EffectChgChair").gameObject;

		Transform findObj = this.transform.SafeFind("AvatorSelect");
		this.layoutPanel = findObj.SafeFind("LayoutPanel").gameObject;
		this.filterNameLabel = findObj.SafeFind("CoverPanel/FilterBtn/ButtonImage/NameBase/FilterName").GetSafeComponent<UILabel>();
		this.scrollBar = findObj.SafeFind("ScrollBar").GetSafeComponent<UIScrollBar>();
		this.scrollTween = this.layoutPanel.transform.GetSafeComponent<TweenParam>();
		this.allow_0 = findObj.SafeFind("CoverPanel/ArrowBtn_0").GetSafeComponent<AllowDispCtrl>();
		this.allow_1 = findObj.SafeFind("CoverPanel/ArrowBtn_1").GetSafeComponent<AllowDispCtrl>();
		this.scrollView = this.layoutPanel.GetSafeComponent<UIScrollView>();
		this.avatorFrame = this.layoutPanel.transform.SafeFind("LayoutFrame").gameObject;
		this.layoutCtrlParam.dummyFrame = this.layoutPanel.transform.SafeFind("DummyFrame").gameObject;
		this.layoutAnim = this.transform.GetSafeComponent<TweenPosition>();
		this.dispHeader = this.transform.SafeFind("Header").GetSafeComponent<TweenPositionDisp>();
		this.skillInfoBarMain = this.dispHeader.transform.SafeFind("SkillInfoBar").GetSafeComponent<SkillInfoBarMain>();

		this.buyStatusFrame = this.dispHeader.transform.SafeFind("BuyStatusBase/BuyStatusFrame").gameObject;
		this.buyStatusFrameStone = this.dispHeader.transform.SafeFind("BuyStatusBase/BuyStatusFrameStone").gameObject;
		this.buyPriceEpLabel = this.dispHeader.transform.SafeFind("BuyStatusBase/EpBase/LabelEp").GetSafeComponent<UILabel>();
		// Both price labels start at zero until RenewBuyPrice writes the real totals.
		this.buyPriceEpLabel.text = "0";
		this.buyPriceStoneLabel = this.buyStatusFrameStone.transform.SafeFind("StoneBase/LabelStone").GetSafeComponent<UILabel>();
		this.buyPriceStoneLabel.text = "0";

		//アバター選択パネルの表示切り替え
		this.dispAvatorSelect = this.transform.SafeFind("AvatorSelect").GetSafeComponent<MenuDispCtrl>();
		//インテリア情報パネルの表示切り替え
		this.dispInteriorInfo = this.transform.SafeFind("InteriorInfo").GetSafeComponent<MenuDispCtrl>();

		// Five tabs, each stored at the position given by its TAB_ID. OnClickTab casts the number
		// after the first underscore of a tab's name to TAB_ID, so names such as TabWall_1 must
		// end with that tab's own value.
		this.tabSwitchAction = new TabSwitchAction[5];
		this.tabBadgeLabelList = new UILabel[5];
		this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.STAGE] = this.dispAvatorSelect.transform.SafeFind("TabStage_0").GetComponent<TabSwitchAction>();
		this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.STAGE] = this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.STAGE].transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
		this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.WALL] = this.dispAvatorSelect.transform.SafeFind("TabWall_1").GetComponent<TabSwitchAction>();
		this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.WALL] = this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.WALL].transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
		this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.FLOOR] = this.dispAvatorSelect.transform.SafeFind("TabFloor_2").GetComponent<TabSwitchAction>();
		this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.FLOOR] = this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.FLOOR].transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
		this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.CHAIR] = this.dispAvatorSelect.transform.SafeFind("TabChair_3").GetComponent<TabSwitchAction>();
		this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.CHAIR] = this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.CHAIR].transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();
		this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.INTERIOR] = this.dispAvatorSelect.transform.SafeFind("TabInterior_4").GetComponent<TabSwitchAction>();
		this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.INTERIOR] = this.tabSwitchAction[(int)LayoutCtrlPrm.TAB_ID.INTERIOR].transform.SafeFind("Badge/Label").GetSafeComponent<UILabel>();

		this.noSortLabel = this.dispAvatorSelect.transform.SafeFind("CoverPanel/NoSortLabel").GetSafeComponent<UILabel>();

		Transform bgParent = this.menuController.GetBackgroundParent();
		this.layoutCtrlParam.stageTex = bgParent.SafeFind("Theater/Stage").GetSafeComponent<UITexture>();
		this.layoutCtrlParam.wallTexL = bgParent.SafeFind("Theater/WallL").GetSafeComponent<UITexture>();
		this.layoutCtrlParam.wallTexR = bgParent.SafeFind("Theater/WallR").GetSafeComponent<UITexture>();
		this.layoutCtrlParam.floorTex = bgParent.SafeFind("Theater/Floor").GetSafeComponent<UITexture>();

		// The dummy is switched on only while its sprites are collected and switched off again
		// afterwards.
		Transform layoutChairDammy = this.floor.SafeFind("LayoutChairDammy");
		layoutChairDammy.gameObject.SetActive(true);
		UISprite[] chairSpr = layoutChairDammy.GetComponentsInChildren<UISprite>();

		// The buffer is half the sprite count, and every sprite not named BlobShadow is copied
		// into it. It therefore relies on at least half the sprites being shadows: 8 sprites with
		// 4 shadows fill all 4 places.
		UISprite[] tmp = new UISprite[chairSpr.Length/2];

		int idx = 0;
		for(int i=0;i<chairSpr.Length;i++){
			if(chairSpr[i].name == "BlobShadow"){
				continue;
			}
			tmp[idx] = chairSpr[i];
			idx++;
		}

		// Copies the buffer into an array of exactly the same size, so the order of the dummy's
		// children is kept.
		this.layoutCtrlParam.chairSprite = new UISprite[tmp.Length];
		for(int i=0;i<tmp.Length;i++){
			this.layoutCtrlParam.chairSprite[i] = tmp[i];
		}
		layoutChairDammy.gameObject.SetActive(false);


		//インテリアのテクスチャ
		Transform avatorObj = this.theaterMain.transform.SafeFind("Avator");
		UITexture[] avatorTextureSprite = avatorObj.GetComponentsInChildren<UITexture>();
		// Takes the first twelve UITextures under Avator and files each one at the position given
		// by the second underscore-separated part of its name. A texture named X_5 lands at
		// interiorTex[5], whatever order it was found in.
		for(int i=0;i<12;i++){
			this.layoutCtrlParam.interiorTex[int.Parse(avatorTextureSprite[i].name.Split("_"[0])[1])] = avatorTextureSprite[i];
		}

		Transform interiorInfo = this.transform.SafeFind("InteriorInfo");
		Transform interiorInfoFrame = interiorInfo.SafeFind("LayoutFrame");
		this.layoutCtrlParam.avatorTex = interiorInfoFrame.SafeFind("AvatorTex").GetSafeComponent<UITexture>();
		Transform interiorInfoBase = interiorInfo.SafeFind("InfomationBase");
		this.layoutCtrlParam.priceLabel = interiorInfoBase.SafeFind("PriceLabel").GetSafeComponent<UILabel>();
		this.layoutCtrlParam.priceIcon = interiorInfoBase.SafeFind("EpIcon").GetSafeComponent<UISprite>();
		this.layoutCtrlParam.numLabel = interiorInfoBase.SafeFind("NumLabel").GetSafeComponent<UILabel>();
		this.layoutCtrlParam.nameLabel = interiorInfoBase.SafeFind("NameLabel").GetComponent<UILabel>();
		this.layoutCtrlParam.setEffectLabel = interiorInfoBase.SafeFind("SetEffectLabel").GetComponent<UILabel>();
		this.layoutCtrlParam.seriesNameLabel = interiorInfoBase.SafeFind("SeriesNameLabel").GetComponent<UILabel>();
		this.layoutCtrlParam.seriesEffectLabel = interiorInfoBase.SafeFind("SeriesEffectLabel").GetComponent<UILabel>();



		//visitor
		GameObject[] visitorLines = this.theaterMain.GetVisitorLines();

		this.visitorPool = new ArrayList();

		int chairNumber = 0;
		for (int l = 0; l < visitorLines.Length; l++) {
			if (!visitorLines[l].activeSelf) {
				continue;
			}
			// Each active line must hold ten chairs numbered from the running counter. The pool is
			// later passed to the visitor atlas load when the chair changes.
			for (int c = 0; c < 10; c++) {
				this.visitorPool.Add(visitorLines[l].transform.SafeFind("chair_" + (chairNumber + c).ToString()).GetSafeComponent<UISprite>());
			}
			chairNumber += 10;
		}

		// The screen opens on the stage tab with catalog index 0 selected.
		this.layoutCtrlParam.tab = LayoutCtrlPrm.TAB_ID.STAGE;
		this.layoutCtrlParam.id = 0;
	}

	public void SettingLoadDisp(TheatreDeckData data_, EventDelegate.Callback cb_)
	{
		// Setting has not run if the parameter object is missing. Without this return every line
		// below would fail.
		if(this.layoutCtrlParam == null)
		{
			Singleton<LogCatcher>.GetInstance().LogError("LayoutMain: SettinLoad > layoutCtrl is null");
			return;
		}

		LayoutTheatreDeckData layoutTheatreDeckData = new LayoutTheatreDeckData();
		// The friend flag passed to LayoutTheatreDeckData.Setting is true only in FRIEND_TEATER
		// mode.
		if(this.menuController.TheaterMode != TheatreController.THEATER_MODE.FRIEND_TEATER)
		{
			layoutTheatreDeckData.Setting(data_, false);
		}
		else
		{
			layoutTheatreDeckData.Setting(data_, true);
		}

		// Draws every element of the given deck on the theatre and passes the callback along to
		// SetTheaterAvatorDispAll.
		this.layoutCtrlParam.SetTheaterAvatorDispAll(layoutTheatreDeckData, cb_);
	}

	/// <summary>
	/// スキルのバーを更新
	/// </summary>
	private void RenewSkillInfoBar(){

		string message = null;
		float value = 0f;

		// The text comes from the accepted clone, not the saved deck, so the bar shows the effect
		// of the pending layout.
		message = this.userLayoutClone.GetSkillBonusText();

		this.skillInfoBarMain.SetMessage(message);
	}

	/// <summary>
	/// Start runs after the first OnEnable, so the frames are built only here. Later enables
	/// refresh the existing frames instead.
	/// </summary>
	private void Start() {
		Singleton<LogCatcher>.GetInstance().Log("LayoutMain Setting Start");

		this.CreateAvatorList();
		this.SetAvatorList();
	}

	/// <summary>
	/// タブのバッジ更新
	/// </summary>
	private void RenewTabBadge(){
		// For each of the five categories, counts items with isNew set among those the list would
		// show, skipping items that cannot be bought and are not owned. The badge is hidden first
		// and shown with the count only when it is above zero.
		int num = 0;

		((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.STAGE].transform.parent).gameObject.SetActive(false);
		foreach(AvatarData data_ in this.m_userStatus.stageList){
			if(!data_.isBuy && data_.num == 0){
				continue;
			}
			if(data_.isNew){
				num++;
			}
		}
		if(num > 0){
			this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.STAGE].text = num.ToString();
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.STAGE].transform.parent).gameObject.SetActive(true);
		}

		num = 0;
		((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.WALL].transform.parent).gameObject.SetActive(false);
		foreach(AvatarData data_ in this.m_userStatus.wallList){
			if(!data_.isBuy && data_.num == 0){
				continue;
			}
			if(data_.isNew){
				num++;
			}
		}
		if(num > 0){
			this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.WALL].text = num.ToString();
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.WALL].transform.parent).gameObject.SetActive(true);
		}

		num = 0;
		((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.FLOOR].transform.parent).gameObject.SetActive(false);
		foreach(AvatarData data_ in this.m_userStatus.floorList){
			if(!data_.isBuy && data_.num == 0){
				continue;
			}
			if(data_.isNew){
				num++;
			}
		}
		if(num > 0){
			this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.FLOOR].text = num.ToString();
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.FLOOR].transform.parent).gameObject.SetActive(true);
		}

		num = 0;
		((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.CHAIR].transform.parent).gameObject.SetActive(false);
		foreach(AvatarData data_ in this.m_userStatus.chairList){
			if(!data_.isBuy && data_.num == 0){
				continue;
			}
			if(data_.isNew){
				num++;
			}
		}
		if(num > 0){
			this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.CHAIR].text = num.ToString();
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.CHAIR].transform.parent).gameObject.SetActive(true);
		}

		num = 0;
		((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.INTERIOR].transform.parent).gameObject.SetActive(false);
		foreach(AvatarData data_ in this.m_userStatus.interiorList){
			if(!data_.isBuy && data_.num == 0){
				continue;
			}
			if(data_.isNew){
				num++;
			}
		}
		if(num > 0){
			this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.INTERIOR].text = num.ToString();
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.INTERIOR].transform.parent).gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// タブのバッジ削除
	/// </summary>
	private void DeleteTabBadge(LayoutCtrlPrm.TAB_ID id_){

		// Hides only the badge of the given tab. The items' isNew flags are left untouched, so
		// RenewTabBadge can show it again.
		switch(id_){
		case LayoutCtrlPrm.TAB_ID.STAGE:
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.STAGE].transform.parent).gameObject.SetActive(false);
			break;
		case LayoutCtrlPrm.TAB_ID.WALL:
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.WALL].transform.parent).gameObject.SetActive(false);
			break;
		case LayoutCtrlPrm.TAB_ID.FLOOR:
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.FLOOR].transform.parent).gameObject.SetActive(false);
			break;
		case LayoutCtrlPrm.TAB_ID.CHAIR:
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.CHAIR].transform.parent).gameObject.SetActive(false);
			break;
		case LayoutCtrlPrm.TAB_ID.INTERIOR:
			((Transform)this.tabBadgeLabelList[(int)LayoutCtrlPrm.TAB_ID.INTERIOR].transform.parent).gameObject.SetActive(false);
			break;
		}
	}

	/// <summary>
	/// 起動後に呼ばれる
	/// </summary>
	private void OnEnable() {
		// Reloads the user data on every enable. The friend flag is true only in FRIEND_TEATER
		// mode, matching SettingLoadDisp.
		if(this.menuController.TheaterMode != TheatreController.THEATER_MODE.FRIEND_TEATER)
		{
			this.m_userStatus.Load(false);
		}
		else
		{
			this.m_userStatus.Load(true);
		}
		// Both working layouts are reset from the freshly loaded deck, which drops any pick left
		// unsaved from a previous session.
		this.userLayoutClone = this.m_userStatus.theatreDeck.Clone();
		this.userLayoutTmp = this.userLayoutClone.Clone();

		// Clearing the pending purchase makes OnClickBtnDecide go straight back to MAIN until
		// RenewBuyPrice runs again.
		this.buyAvator = null;

		this.buyPriceEpLabel.color = Singleton<YmCmnLib>.GetInstance().Color(255, 255, 255, 255);
		this.buyPriceStoneLabel.color = Singleton<YmCmnLib>.GetInstance().Color(255, 255, 255, 255);

		this.RenewSkillInfoBar();
		this.RenewTabBadge();

		//既にロードしていれば更新したものに戻す
		if(this.avatorList != null){
			List<AvatarData> tmp = null;
			switch(this.layoutCtrlParam.tab){
			case LayoutCtrlPrm.TAB_ID.STAGE: tmp = this.m_userStatus.stageList; break;
			case LayoutCtrlPrm.TAB_ID.WALL: tmp = this.m_userStatus.wallList; break;
			case LayoutCtrlPrm.TAB_ID.FLOOR: tmp = this.m_userStatus.floorList; break;
			case LayoutCtrlPrm.TAB_ID.CHAIR: tmp = this.m_userStatus.chairList; break;
			case LayoutCtrlPrm.TAB_ID.INTERIOR: tmp = this.m_userStatus.interiorList; break;
			}

			// Frames are refreshed from the current tab's list using the catalog index carried in
			// each frame name.
			for (int i = 0; i < this.avatorList.Count; i++) {
				// A frame named avatorFrame_2_7 sits at position 2 and shows catalog item 7, so
				// tmp[7] supplies its icons.
				int id = int.Parse(((GameObject)this.avatorList[i]).name.Split("_"[0])[2]);
				this.SetAvatorFrameStatusIcons(i,tmp[id]);
			}
			// Runs after the status icons because SetAvatorFrameStatusIcons hides every equip
			// frame and resets price colours.
			this.SetAvatorFrameEquipFrame();

		}
	}

	/// <summary>
	/// 設置方法をリセット
	/// </summary>
	public void ResetSetting(){
		// Drops both working layouts and restarts from the saved deck.
		this.userLayoutClone = this.m_userStatus.theatreDeck.Clone();
		this.userLayoutTmp = this.userLayoutClone.Clone();
		// The parameter reset, price-label zeroing and list rebuild run only when the current tab
		// is not STAGE. On the stage tab only the two layouts are reset.
		if(this.layoutCtrlParam.tab != LayoutCtrlPrm.TAB_ID.STAGE){
			this.layoutCtrlParam.Init();
			if(this.buyPriceEpLabel != null){
				this.buyPriceEpLabel.text = "0";
			}
			if(this.buyPriceStoneLabel != null){
				this.buyPriceStoneLabel.text = "0";
			}
			this.ChangeAvatorList();
		}

	}

	/// <summary>
	/// ヘッダーをセット
	/// </summary>
	public void SetDispHeader(bool flag_){
		this.dispHeader.Disp(flag_);
	}

	
	/// <summary>
	/// アバターのフレームの内容を変える
	/// 表示する購入情報などを変更する
	/// </summary>
	/// <param name="idx_">インデックス</param>
	/// <param name="data_">アバターのデータ</param>
	private void SetAvatorFrameStatusIcons(int idx_, AvatarData data_){

		// Every widget is first set to a default state and then changed below, so a reused frame
		// keeps nothing from the item it showed before.
		this.avatorObjectList[idx_].priceLabel.text = "ーーーー";

		//購入設定
		this.avatorObjectList[idx_].numLabel.gameObject.SetActive(true);
		this.avatorObjectList[idx_].numLabel.text = "x ９９９";

		((Transform)this.avatorObjectList[idx_].epIcon).gameObject.SetActive(true);
		// The sprite size is read from the atlas only when the sprite name actually changes,
		// because width and height must match the new sprite.
		if(this.avatorObjectList[idx_].epIconSpr.spriteName != "layout_icon_ep"){
			this.avatorObjectList[idx_].epIconSpr.spriteName = "layout_icon_ep";
			UISpriteData spriteData = this.avatorObjectList[idx_].epIconSpr.GetAtlasSprite();
			this.avatorObjectList[idx_].epIconSpr.width = spriteData.width;
			this.avatorObjectList[idx_].epIconSpr.height = spriteData.height;
		}

		((Transform)this.avatorObjectList[idx_].newIcon).gameObject.SetActive(false);
		((Transform)this.avatorObjectList[idx_].saleIcon).gameObject.SetActive(false);
		((Transform)this.avatorObjectList[idx_].sklIcon).gameObject.SetActive(false);
		((Transform)this.avatorObjectList[idx_].hideFrame).gameObject.SetActive(false);
		((Transform)this.avatorObjectList[idx_].equipFrame).gameObject.SetActive(false);

		this.avatorObjectList[idx_].priceLabel.color = Color.white;
		// Unlocked items show a price and the owned count. Locked items show the unlock caption in
		// yellow, hide the count and show the lock frame.
		if(data_.isOpen){
			//解放されている
			if(!data_.isBuy){
				//非売品
				this.avatorObjectList[idx_].priceLabel.text = "非賣品";
			}else{

				// Price sign picks the currency. Zero or more is shown as EP, and a negative price
				// means stones. A price of -30 switches the icon to the jewel sprite and shows 30.
				if(data_.price >= 0){
					//EP
					this.avatorObjectList[idx_].priceLabel.text = data_.price.ToString();
				}else{
					//STONE
					this.avatorObjectList[idx_].epIconSpr.spriteName = "layout_icon_jewel";
					UISpriteData spriteData = this.avatorObjectList[idx_].epIconSpr.GetAtlasSprite();
					this.avatorObjectList[idx_].epIconSpr.width = spriteData.width;
					this.avatorObjectList[idx_].epIconSpr.height = spriteData.height;
					this.avatorObjectList[idx_].priceLabel.text = (data_.price * -1).ToString();
				}

			}

			int num = data_.num;
			this.avatorObjectList[idx_].numLabel.text = "x " + num.ToString();
		
			if(data_.isNew){
				//new
				((Transform)this.avatorObjectList[idx_].newIcon).gameObject.SetActive(true);
			}
			if(data_.isSale){
				//sale
				((Transform)this.avatorObjectList[idx_].saleIcon).gameObject.SetActive(true);
			}
			// The same icon stands for both an item skill and a series effect, so either non-null
			// name turns it on.
			if(data_.skillName != null){
				//skl
				((Transform)this.avatorObjectList[idx_].sklIcon).gameObject.SetActive(true);
			}
			if(data_.seriesName != null){
				//skl
				((Transform)this.avatorObjectList[idx_].sklIcon).gameObject.SetActive(true);
			}

		}else{
			//解放条件
			this.avatorObjectList[idx_].numLabel.gameObject.SetActive(false);
			this.avatorObjectList[idx_].priceLabel.text = "解鎖條件";
			this.avatorObjectList[idx_].priceLabel.color = Color.yellow;

			//ロック表示
			((Transform)this.avatorObjectList[idx_].hideFrame).gameObject.SetActive(true);
			//設置表示
			((Transform)this.avatorObjectList[idx_].equipFrame).gameObject.SetActive(false);
		}

	}

	/// <summary>
	/// アバターフレームの設置中表示の更新
	/// </summary>
	private void SetAvatorFrameEquipFrame(){
		// For each frame, the catalog index in its name is compared with the accepted clone to
		// place the equip frame. The price turns red when the points already owed plus this item's
		// price exceed the player's points. With 500 owed, a price of 300 and 700 points, 800 >
		// 700 gives red.
		switch(this.layoutCtrlParam.tab){
		//舞台
		case LayoutCtrlPrm.TAB_ID.STAGE:
			for(int i=0;i<this.avatorList.Count;i++){
				int id = int.Parse(((GameObject)this.avatorList[i]).name.Split("_"[0])[2]);
				((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(false);
				if(id == this.userLayoutClone.stageId){
					((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(true);
				}
				//お金が足りなければ赤文字で価格表示
				this.avatorObjectList[i].priceLabel.color = Color.white;
				// Red marks an item whose price plus the points already owed exceeds the player's
				// points. The full list is indexed by the frame's catalog index.
				if(this.layoutCtrlParam.buyPriceEp + this.m_userStatus.stageList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional){
					this.avatorObjectList[i].priceLabel.color = Color.red;
				}
			}
			break;
		//壁紙
		case LayoutCtrlPrm.TAB_ID.WALL:
			for(int i=0;i<this.avatorList.Count;i++){
				int id = int.Parse(((GameObject)this.avatorList[i]).name.Split("_"[0])[2]);
				((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(false);
				if(id == this.userLayoutClone.wallId){
					((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(true);
				}
				//お金が足りなければ赤文字で価格表示
				this.avatorObjectList[i].priceLabel.color = Color.white;
				if(this.layoutCtrlParam.buyPriceEp + this.m_userStatus.wallList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional){
					this.avatorObjectList[i].priceLabel.color = Color.red;
				}
			}
			break;
		
		//床
		case LayoutCtrlPrm.TAB_ID.FLOOR:
			for(int i=0;i<this.avatorList.Count;i++){
				int id = int.Parse(((GameObject)this.avatorList[i]).name.Split("_"[0])[2]);
				((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(false);
				if(id == this.userLayoutClone.floorId){
					((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(true);
				}
				//お金が足りなければ赤文字で価格表示
				this.avatorObjectList[i].priceLabel.color = Color.white;
				if(this.layoutCtrlParam.buyPriceEp + this.m_userStatus.floorList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional){
					this.avatorObjectList[i].priceLabel.color = Color.red;
				}
			}
			break;
		
		//椅子
		case LayoutCtrlPrm.TAB_ID.CHAIR:
			for(int i=0;i<this.avatorList.Count;i++){
				int id = int.Parse(((GameObject)this.avatorList[i]).name.Split("_"[0])[2]);
				((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(false);
				if(id == this.userLayoutClone.chairId){
					((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(true);
				}
				//お金が足りなければ赤文字で価格表示
				this.avatorObjectList[i].priceLabel.color = Color.white;
				if(this.layoutCtrlParam.buyPriceEp + this.m_userStatus.chairList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional){
					this.avatorObjectList[i].priceLabel.color = Color.red;
				}
			}
			break;
		
		//デコレ
		case LayoutCtrlPrm.TAB_ID.INTERIOR:
			for(int i=0;i<this.avatorList.Count;i++){
				int id = int.Parse(((GameObject)this.avatorList[i]).name.Split("_"[0])[2]);
				((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(false);
				// Several slots may hold the same interior, so any matching slot marks the frame
				// as placed.
				for(int j = 0; j < this.userLayoutClone.interiorId.Length;j++){
					if(id == this.userLayoutClone.interiorId[j]){
						((Transform)this.avatorObjectList[i].equipFrame).gameObject.SetActive(true);
					}
				}
				//お金が足りなければ赤文字で価格表示
				this.avatorObjectList[i].priceLabel.color = Color.white;
				
				if(this.layoutCtrlParam.buyPriceEp + this.m_userStatus.interiorList[id].price > Singleton<UserStatus>.GetInstance().playerState.emotional){
					this.avatorObjectList[i].priceLabel.color = Color.red;
				}
				
			}
			break;
		}
	}

	/// <summary>
	/// Answers whether catalog index idx_ is used by the accepted clone for the given tab. Any tab
	/// not listed falls through to false.
	/// </summary>
	private bool CheckAvatorFrameEquipFrame(LayoutCtrlPrm.TAB_ID tab_, int idx_){
		switch(tab_){
		//舞台
		case LayoutCtrlPrm.TAB_ID.STAGE:
			if(idx_ == this.userLayoutClone.stageId){
				return true;
			}
			break;
		//壁紙
		case LayoutCtrlPrm.TAB_ID.WALL:
			if(idx_ == this.userLayoutClone.wallId){
				return true;
			}

			break;
		
		//床
		case LayoutCtrlPrm.TAB_ID.FLOOR:
			if(idx_ == this.userLayoutClone.floorId){
				return true;
			}
			break;
		
		//椅子
		case LayoutCtrlPrm.TAB_ID.CHAIR:
			if(idx_ == this.userLayoutClone.chairId){
				return true;
			}
			break;
		
		//デコレ
		case LayoutCtrlPrm.TAB_ID.INTERIOR:
			for(int i = 0; i < this.userLayoutClone.interiorId.Length;i++){
				if(idx_ == this.userLayoutClone.interiorId[i]){
					return true;
				}
			}
			break;
		}
		return false;
	}

	/// <summary>
	/// アバターのフレームを生成する
	/// </summary>
	/// <param name="data_">アバターのデータ</param>
	/// <param name="idx_">現在インデックス</param>
	/// <returns>アバターフレーム</returns>
	private GameObject CreateAvatorFrame(int idx_, AvatarData data_){
		// Clones the template frame under the layout panel. The name encodes the list position and
		// the catalog index, and OnDecideAvator, OnEnable and SetAvatorFrameEquipFrame parse both
		// back out.
		GameObject returnObj = (GameObject)GameObject.Instantiate(this.avatorFrame);
		returnObj.transform.parent = this.layoutPanel.transform;
		returnObj.transform.localScale = Vector3.one;
		returnObj.name = "avatorFrame_" + idx_.ToString() + "_" + data_.idx.ToString();

		//アバターオブジェクトを作って格納
		this.avatorObjectList[idx_] = new AvatorObject();

		//アバターのアセット読み込み
		this.avatorObjectList[idx_].avatorTex = returnObj.transform.SafeFind("AvatorTex").GetSafeComponent<UITexture>();
		((BoxCollider)this.avatorObjectList[idx_].avatorTex.transform.parent.GetComponent<BoxCollider>()).enabled = false;
		// The click collider and the texture stay off until OnFinishedLoadTex runs, so a frame
		// cannot be picked before its icon is ready.
		string assetName = "icon_" + data_.assetName;
		this.avatorObjectList[idx_].avatorTex.enabled = false;
		this.avatorObjectList[idx_].avatorTexCb = new TextureAssetCallBack(ref this.avatorObjectList[idx_].avatorTex, assetName,this.OnFinishedLoadTex);
		//説明ラベル系
		this.avatorObjectList[idx_].priceLabel = returnObj.transform.SafeFind("PriceLabel").GetSafeComponent<UILabel>();
		this.avatorObjectList[idx_].numLabel = returnObj.transform.SafeFind("NumLabel").GetSafeComponent<UILabel>();
		//アイコン系
		this.avatorObjectList[idx_].newIcon = returnObj.transform.SafeFind("NewIcon");
		this.avatorObjectList[idx_].saleIcon = returnObj.transform.SafeFind("SaleIcon");
		this.avatorObjectList[idx_].sklIcon = returnObj.transform.SafeFind("SklIcon");
		this.avatorObjectList[idx_].epIcon = returnObj.transform.SafeFind("EpIcon");
		this.avatorObjectList[idx_].epIconSpr = this.avatorObjectList[idx_].epIcon.GetSafeComponent<UISprite>();
		//表示状態アイコン
		this.avatorObjectList[idx_].hideFrame = returnObj.transform.SafeFind("LockFrame");
		this.avatorObjectList[idx_].equipFrame = returnObj.transform.SafeFind("EquipFrame");

		// Status icons are set only after every widget reference above has been filled in.
		this.SetAvatorFrameStatusIcons(idx_, data_);
		
		return returnObj;
	}

	/// <summary>
	/// Reuses an existing frame for another item. It shows the loading icon again, restarts the
	/// texture load, renames the frame with the new catalog index and resets its status icons.
	/// </summary>
	private void ChangeAvatorFrame(int idx_, AvatarData data_){

		string assetName = "icon_" + data_.assetName;
		((BoxCollider)this.avatorObjectList[idx_].avatorTex.transform.parent.GetComponent<BoxCollider>()).enabled = false;
		((Transform)this.avatorObjectList[idx_].avatorTex.transform.SafeFind("LoadingIcon")).gameObject.SetActive(true);
		this.avatorObjectList[idx_].avatorTex.enabled = false;
		this.avatorObjectList[idx_].avatorTexCb = new TextureAssetCallBack(ref this.avatorObjectList[idx_].avatorTex, assetName,this.OnFinishedLoadTex);

		// The frame GameObject is reached as the parent of the texture, which matches the layout
		// built in CreateAvatorFrame.
		GameObject returnObj = ((Transform)this.avatorObjectList[idx_].avatorTex.transform.parent).gameObject;
		returnObj.name = "avatorFrame_" + idx_.ToString() + "_" + data_.idx.ToString();

		this.SetAvatorFrameStatusIcons(idx_, data_);
		
	}

	/// <summary>
	/// テクスチャが読み込まれたら呼ばれるコールバック
	/// </summary>
	private void OnFinishedLoadTex(UITexture tex_){
		((Transform)tex_.transform.SafeFind("LoadingIcon")).gameObject.SetActive(false);
		((BoxCollider)tex_.transform.parent.GetComponent<BoxCollider>()).enabled = true;
		// Counterpart of the disabling done when a load starts. Hides the loading icon and turns
		// the collider and texture back on.
		tex_.enabled = true;
	}

	/// <summary>
	/// アバターのリストを作る
	/// </summary>
	private void CreateAvatorList() {
		GameObject avatorObject = null;

		List<AvatarData> dataList = null;
		// Picks the catalog list of the current tab. The filter below and the frame names use
		// positions in this list.
		switch(this.layoutCtrlParam.tab){
			case LayoutCtrlPrm.TAB_ID.STAGE:
				dataList = this.m_userStatus.stageList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.WALL:
				dataList = this.m_userStatus.wallList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.FLOOR:
				dataList = this.m_userStatus.floorList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.CHAIR:
				dataList = this.m_userStatus.chairList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.INTERIOR:
				dataList = this.m_userStatus.interiorList;
				break;
		}

		//フィルター適用
		ArrayList tmp = new ArrayList();
		for (int i = 0; i < dataList.Count; i++) {

			// Items that cannot be bought and are not owned are never listed, under any filter.
			if(!dataList[i].isBuy && dataList[i].num == 0){
				continue;
			}

			switch(this.filterId){
			case FILTER_ID.ALL:
				//何もしない
				break;
			case FILTER_ID.SKILL:
				if(dataList[i].skillName == null && dataList[i].seriesName == null){
					continue;
				}
				if(!dataList[i].isOpen){
					continue;
				}
				break;
			case FILTER_ID.NEW:
				if(!dataList[i].isNew){
					continue;
				}
				if(!dataList[i].isOpen){
					continue;
				}
				break;
			case FILTER_ID.EQUIP:
				//タブによって判定を変える
				if(!this.CheckAvatorFrameEquipFrame(this.layoutCtrlParam.tab, i)){
					continue;
				}
				break;
			case FILTER_ID.LOCK:
				if(dataList[i].isOpen){
					continue;
				}
				break;
			case FILTER_ID.SALE:
				if(!dataList[i].isSale){
					continue;
				}
				if(!dataList[i].isOpen){
					continue;
				}
				break;
			}
			// Writes the catalog index into the shared AvatarData. The frame name is built from it
			// and OnDecideAvator later reads it back as the id.
			dataList[i].idx = i;
			tmp.Add(dataList[i]);
		}
		dataList = new List<AvatarData>();
		for (int i = 0; i < tmp.Count; i++) {
			dataList.Add((AvatarData)tmp[i]);
		}

		int num = dataList.Count;

		this.avatorList = new ArrayList();
		this.avatorObjectList = new AvatorObject[num];

		for (int i = 0; i < num; i++) {
			avatorObject = this.CreateAvatorFrame(i, dataList[i]);
			this.avatorList.Add(avatorObject);
		}
		// Run after all frames exist, because it walks the whole of avatorList.
		this.SetAvatorFrameEquipFrame();

		//1ページに収まるときは矢印を隠す
		if(this.avatorList.Count <= PAGE_ICON_NUM){
			this.allow_0.gameObject.SetActive(false);
			this.allow_1.gameObject.SetActive(false);
		}else{
			this.allow_0.gameObject.SetActive(true);
			this.allow_1.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// アバターを配置する
	/// </summary>
	private void SetAvatorList() {

		// Frames are laid out left to right in list order: frame 0 at x = -390, frame 3 at -390 +
		// 432 = 42.
		for (int i = 0; i < this.avatorList.Count; i++) {

			GameObject go = (GameObject)this.avatorList[i];
			go.transform.localPosition = new Vector3(-390 + (FRAME_W * i), 27f, 0f);
			go.SetActive(true);
		}
		// The dummy frame is placed one step past the last frame. With 5 frames it sits at -390 +
		// 720 = 330.
		this.layoutCtrlParam.dummyFrame.transform.localPosition = new Vector3(-390 + (FRAME_W * this.avatorList.Count), 27f, 0f);
	}

	/// <summary>
	/// アバターのリストを更新
	/// </summary>
	private void ChangeAvatorList(){

		// Uses the same filter as CreateAvatorList but keeps the existing frames wherever it can
		// instead of rebuilding them all.
		List<AvatarData> dataList = null;
		switch(this.layoutCtrlParam.tab){
			case LayoutCtrlPrm.TAB_ID.STAGE:
				dataList = this.m_userStatus.stageList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.WALL:
				dataList = this.m_userStatus.wallList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.FLOOR:
				dataList = this.m_userStatus.floorList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.CHAIR:
				dataList = this.m_userStatus.chairList;
				break;
		
			case LayoutCtrlPrm.TAB_ID.INTERIOR:
				dataList = this.m_userStatus.interiorList;
				break;
		}

		
		//フィルター適用
		ArrayList tmp = new ArrayList();
		for (int i = 0; i < dataList.Count; i++) {

			if(!dataList[i].isBuy && dataList[i].num == 0){
				continue;
			}

			switch(this.filterId){
			case FILTER_ID.ALL:
				//何もしない
				break;
			case FILTER_ID.SKILL:
				if(dataList[i].skillName == null && dataList[i].seriesName == null){
					continue;
				}
				if(!dataList[i].isOpen){
					continue;
				}
				break;
			case FILTER_ID.NEW:
				if(!dataList[i].isNew){
					continue;
				}
				if(!dataList[i].isOpen){
					continue;
				}
				break;
			case FILTER_ID.EQUIP:
				if(!this.CheckAvatorFrameEquipFrame(this.layoutCtrlParam.tab, i)){
					continue;
				}
				break;
			case FILTER_ID.LOCK:
				if(dataList[i].isOpen){
					continue;
				}
				break;
			case FILTER_ID.SALE:
				if(!dataList[i].isSale){
					continue;
				}
				if(!dataList[i].isOpen){
					continue;
				}
				break;
			}
			dataList[i].idx = i;
			tmp.Add(dataList[i]);
		}
		dataList = new List<AvatarData>();
		for (int i = 0; i < tmp.Count; i++) {
			dataList.Add((AvatarData)tmp[i]);
		}

		int num = dataList.Count;
		AvatorObject[] tmpObj = new AvatorObject[num];
		// Keeps the widget records of the first min(old, new) frames. Records for new positions
		// are left null until CreateAvatorFrame fills them.
		for(int i=0;i<tmpObj.Length;i++){
			if(i < this.avatorObjectList.Length){
				tmpObj[i] = this.avatorObjectList[i];
			}else{
				break;
			}
		}
		this.avatorObjectList = tmpObj;

		ArrayList tmpAvatorList = new ArrayList();
		{
			GameObject go = null;
			// Positions that already have a frame are repointed to the new item. Positions past
			// the old end get a new frame. From 4 frames to 6, frames 0 to 3 are reused and 4 and
			// 5 created.
			for (int i = 0; i < num; i++) {
				if(i < this.avatorList.Count){
					this.ChangeAvatorFrame(i,dataList[i]);
					go = (GameObject)this.avatorList[i];
				}else{
					
					go = this.CreateAvatorFrame(i,dataList[i]);
				}
				tmpAvatorList.Add(go);
			}
		}

		// Frames past the new count are destroyed. Going from 10 to 6 destroys frames 6 to 9.
		for(int i=tmpAvatorList.Count;i<this.avatorList.Count;i++){
			GameObject.Destroy((GameObject)this.avatorList[i]);
		}
		this.avatorList = tmpAvatorList;


		// Equip marks and positions are set only after avatorList points at the new set of frames.
		this.SetAvatorFrameEquipFrame();
		this.SetAvatorList();

		// An empty result shows the label for a filter with no matches.
		if(this.avatorObjectList.Length == 0)
		{
			this.noSortLabel.gameObject.SetActive(true);
		}
		else
		{
			this.noSortLabel.gameObject.SetActive(false);
		}

		//1ページに収まるときは矢印を隠す
		if(this.avatorList.Count <= PAGE_ICON_NUM){
			this.allow_0.gameObject.SetActive(false);
			this.allow_1.gameObject.SetActive(false);
		}else{
			this.allow_0.gameObject.SetActive(true);
			this.allow_1.gameObject.SetActive(true);
		}

	}

	/// <summary>
	/// 選択中のアバターの情報を表示する
	/// </summary>
	public void SettingAvatorInfo() {
		// Redraws the theatre preview first and then the info panel, both from the shared
		// parameter object.
		this.layoutCtrlParam.RenewTheaterAvatorDisp();
		this.layoutCtrlParam.RenewAvatorInfoDisp();
	}

	/// <summary>
	/// 選択中のアバターのデータを取得
	/// </summary>
	/// <returns>アバターのデータ</returns>
	public AvatarData GetSelectAvatorData() {
		// Null after a locked item was clicked, because OnDecideAvator clears it on that path.
		return this.layoutCtrlParam.tgtData;
	}

	/// <summary>
	/// 床のカーソルの表示をONかOFFか
	/// </summary>
	public void DispFloorCursor(bool isActive_) {
		this.theaterMain.DispFloorCursor(isActive_);
	}

	/// <summary>
	/// 床のカーソルの表示のフレーム指定
	/// </summary>
	public void SetFloorCursorCellPos(Vector2 idx_){
		this.theaterMain.SetFloorCursorCellPos(idx_);
	}

	/// <summary>
	/// 床のトランスフォームを取得
	/// </summary>
	/// <returns>床のトランスフォーム</returns>
	public Transform GetFloor() {
		return this.floor;
	}

	/// <summary>
	/// アバターのセレクトパネルのトランスフォームを取得
	/// </summary>
	/// <returns>アバターのセレクトパネルのトランスフォーム</returns>
	public MenuDispCtrl GetDispAvatorSelect() {
		return this.dispAvatorSelect;
	}

	/// <summary>
	/// インテリアインフォパネルのトランスフォームを取得
	/// </summary>
	/// <returns>インテリアインフォパネルのトランスフォーム</returns>
	public MenuDispCtrl GetDispInteriorInfo() {
		return this.dispInteriorInfo;
	}

	/// <summary>
	/// 戻るボタンのテキストをセット
	/// </summary>
	/// <param name="text_">Text_.</param>
	public void SetBtnLookLabelText(string text_) {
	}

	/// <summary>
	/// アバターのセレクトパネルが移動したら呼ばれるコールバック
	/// </summary>
	public void OnFinishedAvatorSelectMove() {
		// Resets the scroll view once the select panel has finished moving.
		this.scrollView.ResetPosition();
	}

	/// <summary>
	/// フィルタボタンを選択された時
	/// </summary>
	public void OnClickFilterButton()
	{
		// Steps to the next filter and wraps from SALE back to ALL when it reaches MAX. The label
		// is indexed by the new value.
		this.filterId = (FILTER_ID)((int)this.filterId + 1);
		if(this.filterId == FILTER_ID.MAX){
			this.filterId = FILTER_ID.ALL;
		}
		this.filterNameLabel.text = filterName[(int)this.filterId];

		this.ChangeAvatorList();
		// The rebuilt list starts scrolled to the left.
		this.scrollBar.value = 0f;
	}

	/// <summary>
	/// エフェクトを作成
	/// </summary>
	/// <returns>Created effect.</returns>
	private GameObject CreateEffect(Transform parent_,GameObject prefab_){
		// Each call instantiates a fresh copy of the effect under the prefab's own parent, at the
		// prefab's local position.
		GameObject go = (GameObject)GameObject.Instantiate(prefab_);
		go.transform.parent = parent_;
		go.transform.localPosition = prefab_.transform.localPosition;
		go.transform.localScale = Vector3.one;
		go.SetActive(true);

		return go;
	}

	/// <summary>
	/// セットする方法を選択後にでるセットボタン群を
	/// セットするかしないか
	/// </summary>
	/// <param name="flag_">表示するか</param>
	public void SetDispSelectPlaceBtn(bool flag_){
		// Wall interiors use placement button 0 and floor interiors use buttons 1 and 2. Other
		// places change nothing.
		if(this.layoutCtrlParam.tgtData.interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_WALL){
			this.selectPlaceBtnList[0].gameObject.SetActive(flag_);
		}else if(this.layoutCtrlParam.tgtData.interiorPlace == AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR){
			this.selectPlaceBtnList[1].gameObject.SetActive(flag_);
			this.selectPlaceBtnList[2].gameObject.SetActive(flag_);
		}
	}

	/// <summary>
	/// 強制非表示
	/// </summary>
	public void HideSelectPlaceBtn(){
		this.selectPlaceBtnList[0].gameObject.SetActive(false);
		this.selectPlaceBtnList[1].gameObject.SetActive(false);
		this.selectPlaceBtnList[2].gameObject.SetActive(false);
	}

	/// <summary>
	/// オブジェクトがロックされている処理
	/// </summary>
	private void LockAvatorWork(AvatarData data_){
		//プレイヤーにメッセージ
		this.menuController.GetDialogCtrl().OpenMessageTall("解鎖條件", data_.unlockText);
		this.menuController.GetDialogCtrl().SetCloseCallback(this.OnClickLockDlgClose);
		this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;

	}
	
	public void OnClickLockDlgClose(){
		this.menuController.TheaterModeBack();
	}

	/// <summary>
	/// アバターを選択した時
	/// </summary>
	public void OnDecideAvator() {
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);

		//選択したインデックスを格納
		Transform parentObj = UIButton.current.transform;

		// The clicked frame's name gives both numbers. avatorFrame_2_7 yields idx 2, the list
		// position used for the frame's widgets, and id 7, the catalog index used for the data.
		this.layoutCtrlParam.idx = int.Parse(parentObj.name.Split("_"[0])[1]);
		this.layoutCtrlParam.id = int.Parse(parentObj.name.Split("_"[0])[2]);
		Debug.Log("click: idx=" + this.layoutCtrlParam.idx.ToString() + ": id=" + this.layoutCtrlParam.id.ToString());

		//選択中のアバターケース
		this.userLayoutTmp = this.userLayoutClone.Clone();

		switch(this.layoutCtrlParam.tab){
		case LayoutCtrlPrm.TAB_ID.STAGE:
			
			this.layoutCtrlParam.tgtData = this.m_userStatus.stageList[this.layoutCtrlParam.id];
			//ロックされているかチェック
			if(!this.layoutCtrlParam.tgtData.isOpen)
			{
				this.LockAvatorWork(this.layoutCtrlParam.tgtData);

				this.layoutCtrlParam.tgtData = null;
				return;
			}

			// Stage, wall, floor and chair picks are applied to the preview at once with an effect
			// and a sound. Interior picks only set tgtData here and are placed later through
			// OnClickedSelectPlaceBtn.
			this.userLayoutTmp.stageId = this.layoutCtrlParam.id;
			this.CreateEffect(this.effectStage.transform.parent,this.effectStage);
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.SET_AVATOR, false, false);
			break;

		case LayoutCtrlPrm.TAB_ID.WALL:
			this.layoutCtrlParam.tgtData = this.m_userStatus.wallList[this.layoutCtrlParam.id];
			//ロックされているかチェック
			if(!this.layoutCtrlParam.tgtData.isOpen)
			{
				this.LockAvatorWork(this.layoutCtrlParam.tgtData);
				
				this.layoutCtrlParam.tgtData = null;
				return;
			}

			this.userLayoutTmp.wallId = this.layoutCtrlParam.id;
			this.CreateEffect(this.effectWall.transform.parent,this.effectWall);
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.SET_AVATOR, false, false);
			break;

		case LayoutCtrlPrm.TAB_ID.FLOOR:
			this.layoutCtrlParam.tgtData = this.m_userStatus.floorList[this.layoutCtrlParam.id];
			//ロックされているかチェック
			if(!this.layoutCtrlParam.tgtData.isOpen)
			{
				this.LockAvatorWork(this.layoutCtrlParam.tgtData);
				
				this.layoutCtrlParam.tgtData = null;
				return;
			}

			this.userLayoutTmp.floorId = this.layoutCtrlParam.id;

			this.CreateEffect(this.effectFloor.transform.parent,this.effectFloor);
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.SET_AVATOR, false, false);
			break;

		case LayoutCtrlPrm.TAB_ID.CHAIR:
			this.layoutCtrlParam.tgtData = this.m_userStatus.chairList[this.layoutCtrlParam.id];
			//ロックされているかチェック
			if(!this.layoutCtrlParam.tgtData.isOpen)
			{
				this.LockAvatorWork(this.layoutCtrlParam.tgtData);
				
				this.layoutCtrlParam.tgtData = null;
				return;
			}
			
			this.userLayoutTmp.chairId = this.layoutCtrlParam.id;
			this.CreateEffect(this.effectChair.transform.parent,this.effectChair);
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.SET_AVATOR, false, false);
			break;

		case LayoutCtrlPrm.TAB_ID.INTERIOR:
			this.layoutCtrlParam.tgtData = this.m_userStatus.interiorList[this.layoutCtrlParam.id];
			//ロックされているかチェック
			if(!this.layoutCtrlParam.tgtData.isOpen)
			{
				this.LockAvatorWork(this.layoutCtrlParam.tgtData);
				this.layoutCtrlParam.tgtData = null;
				return;
			}
			break;
		}

		//NEWフラグを折る
		if(this.layoutCtrlParam.tgtData.isNew){
			this.layoutCtrlParam.tgtData.isNew = false;
			((Transform)this.avatorObjectList[this.layoutCtrlParam.idx].newIcon).gameObject.SetActive(false);
		}

		//draw Ep
		if(this.layoutCtrlParam.buyPriceStone > 0){
			this.buyStatusFrameStone.SetActive(true);
			this.buyStatusFrame.SetActive(false);
		}else{
			this.buyStatusFrameStone.SetActive(false);
			this.buyStatusFrame.SetActive(true);
		}
			
		this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_INTERIOR;
	}

	/// <summary>
	/// 現在の装備物の確認
	/// </summary>
	public void OnClickBtnLook(){

		//一覧表示
		if(this.menuController.TheaterMode != TheatreController.THEATER_MODE.LAYOUT_LOOK){
			// Opening the overview also toggles the current tab through its TabSwitchAction.
			// Pressing again while already in LAYOUT_LOOK returns to the previous mode.
			this.tabSwitchAction[(int)this.layoutCtrlParam.tab].Switch();
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_LOOK;
		}else{//一覧非表示
			this.menuController.TheaterModeBack();
		}
	}

	/// <summary>
	/// 購入ウィンドウにアバターの情報をセットする
	/// </summary>
	private void SetItemFrameInfoFromAvatorData(AvatarData.INTERIOR_PLACE place_, int id_, int num_ = 1){
		AvatarData data = null;
		
		// Maps the place value to a catalog list. Any other value adds nothing to the purchase
		// list.
		switch(place_){
			case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0:
				data = this.m_userStatus.stageList[id_];
				break;
			
			case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1:
				data = this.m_userStatus.wallList[id_];
				break;
			
			case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2:
				data = this.m_userStatus.floorList[id_];
				break;
			
			case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3:
				data = this.m_userStatus.chairList[id_];
				break;
			
			case AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_4:
				data = this.m_userStatus.interiorList[id_];
				break;
			default:
				return;
		}

		// Icon
		DialogCtrl.ItemFrameInfo info = new DialogCtrl.ItemFrameInfo();
		info.iconAssetName = data.assetName;
		// The count is shown without its sign, and the line cost is unit price times count. Two
		// copies at 120 EP give 240. A negative price is charged in stones by its size.
		info.msg = data.name + " x " + Mathf.Abs(num_).ToString();
		// EP & Stone
		if(data.price > 0){
			info.dispEp = (data.price * num_).ToString();
		}else{
			info.dispStone = (Mathf.Abs(data.price) * num_).ToString();
		}

		this.buyItemList.Add(info);
	}

	/// <summary>
	/// レイアウト確定ボタンを押した時のコールバック
	/// </summary>
	public void OnClickBtnDecide() {

		// buyAvator is null until RenewBuyPrice has run since the last enable, which means nothing
		// was accepted, so the screen goes straight back to MAIN.
		if(this.buyAvator == null){
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
			return;
		}

		LayoutTheatreDeckData data = this.m_userStatus.theatreDeck;
		this.buyItemList = new ArrayList();
		//購入リストを作成
		if(this.buyAvator.stageId != -1){
			this.SetItemFrameInfoFromAvatorData(AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, this.buyAvator.stageId, 1);
		}
		if(this.buyAvator.wallId != -1){
			this.SetItemFrameInfoFromAvatorData(AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, this.buyAvator.wallId, 1);
		}
		if(this.buyAvator.floorId != -1){
			this.SetItemFrameInfoFromAvatorData(AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, this.buyAvator.floorId, 1);
		}
		if(this.buyAvator.chairId != -1){
			this.SetItemFrameInfoFromAvatorData(AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3, this.buyAvator.chairId, 1);
		}
		// For interiors the loop index is the catalog index and the stored value is the number of
		// copies to buy.
		for(int i=0;i < this.buyAvator.interiorId.Length;i++){
			if(this.buyAvator.interiorId[i] != -1){
				this.SetItemFrameInfoFromAvatorData(AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_4, i, this.buyAvator.interiorId[i]);
			}
		}

		if(this.buyItemList.Count > 0){
			// The purchase dialog opens only when something costs EP or stones. Otherwise the code
			// falls through to the plain change check below.
			if(this.layoutCtrlParam.buyPriceEp > 0 ||
				this.layoutCtrlParam.buyPriceStone > 0){

				int ul = Singleton<UserStatus>.GetInstance().playerState.emotional - this.layoutCtrlParam.buyPriceEp;
				int uj = Singleton<UserStatus>.GetInstance().playerState.jewel - this.layoutCtrlParam.buyPriceStone;

				// Both balances must stay at zero or above after the purchase. With 1000 EP owing
				// 800, 200 remain. If either goes negative, OnLayoutBuyErrorCallback shows the
				// shortfall.
				if(ul >= 0 && uj >= 0){
					DialogCtrl.ItemFrameInfo[] list = new DialogCtrl.ItemFrameInfo[this.buyItemList.Count];

					for(int i=0;i<list.Length;i++){
						list[i] = (DialogCtrl.ItemFrameInfo)this.buyItemList[i];
					}

					this.menuController.GetDialogCtrl().OpenItemList("確認購買家具","要依現在的内容變更劇場佈置嗎？\n購買以下道具。",
								Singleton<UserStatus>.GetInstance().playerState.emotional,
								this.layoutCtrlParam.buyPriceEp,
								ul,
								Singleton<UserStatus>.GetInstance().playerState.jewel,
								this.layoutCtrlParam.buyPriceStone,
								uj,
								list);

					this.menuController.GetDialogCtrl().SetPositiveCallback(this.OnLayoutCompleteCallback);
					this.menuController.GetDialogCtrl().SetNegativeCallback(this.OnLayoutCancelCallback);
					this.menuController.GetDialogCtrl().SetCloseCallback(this.OnLayoutCancelCallback);
					this.menuController.GetDialogCtrl().SetBuyStoneCallback(this.OnLayoutBuyStoneCallback);

				}else{
					this.OnLayoutBuyErrorCallback();
				}
				this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
				return;

			}
		}

		

		// The list is reused only as a counter. One placeholder is added for each slot where the
		// accepted clone differs from the saved deck.
		this.buyItemList = new ArrayList();
		if(data.stageId != this.userLayoutClone.stageId){
			this.buyItemList.Add(1);
		}
		if(data.wallId != this.userLayoutClone.wallId){
			this.buyItemList.Add(1);
		}
		if(data.floorId != this.userLayoutClone.floorId){
			this.buyItemList.Add(1);
		}
		if(data.chairId != this.userLayoutClone.chairId){
			this.buyItemList.Add(1);
		}
		for(int i=0;i < data.interiorId.Length;i++){
			if(data.interiorId[i] != this.userLayoutClone.interiorId[i]){
				this.buyItemList.Add(1);
			}
		}

		// A layout with no changes goes back to MAIN without a dialog.
		if(this.buyItemList.Count > 0){
			this.menuController.GetDialogCtrl().OpenMessage2Button("變更劇場佈置","變更劇場佈置。\n確認執行嗎？");
			this.menuController.GetDialogCtrl().SetPositiveCallback(this.OnLayoutCompleteCallback);
			this.menuController.GetDialogCtrl().SetNegativeCallback(this.OnLayoutCancelCallback);
			this.menuController.GetDialogCtrl().SetCloseCallback(this.OnLayoutCancelCallback);
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
		}else{
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
		}
	}

	public void ChangeVisitorAtlas(){
		// Starts a visitor atlas load for the pooled chair sprites, using the asset name of the
		// chair in the accepted clone.
		VisitorAtlasAssetCallback visitorCallback = new VisitorAtlasAssetCallback(ref this.visitorPool, this.m_userStatus.chairList[this.userLayoutClone.chairId].assetName, null);
	}
	/// <summary>
	/// 戻るボタンを押したとき
	/// </summary>
	public void OnClickBtnCancel() {
		//メインメニューで呼ばれた場合はアラートを表示して
		//劇場装飾を抜ける
		if(this.menuController.TheaterMode == TheatreController.THEATER_MODE.LAYOUT){
			this.menuController.GetDialogCtrl().OpenMessage2Button("取消變更","結束劇場佈置回到劇場。\n確認執行嗎？");
			this.menuController.GetDialogCtrl().SetPositiveCallback(this.OnLayoutReturnCallback);
			this.menuController.GetDialogCtrl().SetNegativeCallback(this.OnLayoutCancelCallback);
			this.menuController.GetDialogCtrl().SetCloseCallback(this.OnLayoutCancelCallback);
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
		}else if(this.menuController.TheaterMode == TheatreController.THEATER_MODE.LAYOUT_INTERIOR){
			this.SetAvatorFrameEquipFrame();
			this.layoutCtrlParam.ResetTheaterAvatorDisp(this.userLayoutClone);
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
		}else{
			this.menuController.TheaterModeBack();
		}
	}

	/// <summary>
	/// アバター選択のOKボタン押した時のコールバック
	/// </summary>
	public void OnClickBtnNext() {
		// Accepting a pick copies the preview into the accepted clone. Prices, equip marks and the
		// skill bar are then recalculated from the clone.
		if(this.menuController.TheaterMode == TheatreController.THEATER_MODE.LAYOUT_INTERIOR){
			this.userLayoutClone = this.userLayoutTmp.Clone();
			this.RenewBuyPrice();
			this.SetAvatorFrameEquipFrame();
			this.RenewSkillInfoBar();
			this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
		}
	}

	/// <summary>
	/// 購入金額を加算
	/// </summary>
	private void AddPrice(AvatarData data_, int num_ = 1)
	{
		// A positive price adds price times count to the EP total. Any other price adds its size
		// to the stone total: -50 for two copies adds 100 stones, and 0 adds nothing.
		int price = data_.price;
		if(price > 0){
			//EP
			this.layoutCtrlParam.buyPriceEp += price * num_;
		}else{
			//STONE
			this.layoutCtrlParam.buyPriceStone += (price * -1) * num_;
		}
	}

	/// <summary>
	/// 購入確認する値段を更新
	/// </summary>
	public void RenewBuyPrice(){

		LayoutTheatreDeckData data = this.m_userStatus.theatreDeck;
		
		// Totals are recalculated from scratch on every call, so repeated calls never add an item
		// twice.
		this.layoutCtrlParam.buyPriceEp = 0;
		this.layoutCtrlParam.buyPriceStone = 0;

		this.buyAvator = new BuyAvator(this.m_userStatus.interiorList.Count);

		// A stage, wall, floor or chair is charged only when it differs from the saved deck and
		// the player owns none (num is 0).
		if(this.userLayoutClone.stageId != data.stageId && this.m_userStatus.stageList[this.userLayoutClone.stageId].num == 0){
			this.AddPrice(this.m_userStatus.stageList[this.userLayoutClone.stageId],1);
			this.buyAvator.stageId = this.userLayoutClone.stageId;
		}
		if(this.userLayoutClone.wallId != data.wallId && this.m_userStatus.wallList[this.userLayoutClone.wallId].num == 0){
			this.AddPrice(this.m_userStatus.wallList[this.userLayoutClone.wallId],1);
			this.buyAvator.wallId = this.userLayoutClone.wallId;
		}
		if(this.userLayoutClone.floorId != data.floorId && this.m_userStatus.floorList[this.userLayoutClone.floorId].num == 0){
			this.AddPrice(this.m_userStatus.floorList[this.userLayoutClone.floorId],1);
			this.buyAvator.floorId = this.userLayoutClone.floorId;
		}
		if(this.userLayoutClone.chairId != data.chairId && this.m_userStatus.chairList[this.userLayoutClone.chairId].num == 0){
			this.AddPrice(this.m_userStatus.chairList[this.userLayoutClone.chairId],1);
			this.buyAvator.chairId = this.userLayoutClone.chairId;
		}
		
		int remain;
		int[] interiorNum = new int[this.m_userStatus.interiorList.Count];
		for(int i=0;i < interiorNum.Length;i++){//init
			interiorNum[i] = 0;
		}
		// Counts placements per catalog index. Slots [5, 5, -1, ...] give interiorNum[5] = 2.
		for(int i=0;i < this.userLayoutClone.interiorId.Length;i++){//count
			if(this.userLayoutClone.interiorId[i] != -1){
				interiorNum[this.userLayoutClone.interiorId[i]]++;
			}
		}
		for(int i=0;i < interiorNum.Length;i++){
			if(interiorNum[i] == 0){
				continue;
			}
			// Buys the copies not covered by what is owned. With 2 placed and 1 owned, remain is
			// -1, so one copy is charged and buyAvator.interiorId[5] becomes 1.
			remain = this.m_userStatus.interiorList[i].num - interiorNum[i];
			if(remain < 0){
				this.AddPrice(this.m_userStatus.interiorList[i],remain * -1);
				this.buyAvator.interiorId[i] = remain * -1;
			}
		}
		this.buyPriceEpLabel.text = this.layoutCtrlParam.buyPriceEp.ToString();
		// Each total is shown in red when it exceeds the matching balance, and in white otherwise.
		if(this.layoutCtrlParam.buyPriceEp > Singleton<UserStatus>.GetInstance().playerState.emotional){
			this.buyPriceEpLabel.color = Singleton<YmCmnLib>.GetInstance().Color(255, 0, 0, 255);
		}else{
			this.buyPriceEpLabel.color = Singleton<YmCmnLib>.GetInstance().Color(255, 255, 255, 255);
		}
		this.buyPriceStoneLabel.text = this.layoutCtrlParam.buyPriceStone.ToString();
		if(this.layoutCtrlParam.buyPriceStone > Singleton<UserStatus>.GetInstance().playerState.jewel){
			this.buyPriceStoneLabel.color = Singleton<YmCmnLib>.GetInstance().Color(255, 0, 0, 255);
		}else{
			this.buyPriceStoneLabel.color = Singleton<YmCmnLib>.GetInstance().Color(255, 255, 255, 255);
		}
	}

	/// <summary>
	/// 指定のライトタブを押した時
	/// </summary>
	public void ExecSwitchTab(LayoutCtrlPrm.TAB_ID id_){
		// Toggles the switch animation of the given tab.
		this.tabSwitchAction[(int)id_].Switch();
	}

	/// <summary>
	/// 現在活動中のライトタブを押した時
	/// </summary>
	public void ExecSwitchTab(){
		this.tabSwitchAction[(int)this.layoutCtrlParam.tab].Switch();
	}

	/// <summary>
	/// ライトタブの解除
	/// </summary>
	public void ExecSwitchTabOffAll(){
		for(int i = 0; i < this.tabSwitchAction.Length;i++){
			this.tabSwitchAction[i].SwitchOff();
		}
	}

	/// <summary>
	/// ライトタブの動きを合わせる
	/// </summary>
	private void ExecSwitchTabAll(){
		// Toggles the current tab, then toggles again any other tab whose SwitchFlag is still set.
		for(int i = 0; i < this.tabSwitchAction.Length;i++){
			if(i == (int)this.layoutCtrlParam.tab){
				this.tabSwitchAction[i].Switch();
			}else{
				if(this.tabSwitchAction[i].SwitchFlag){
					this.ExecSwitchTab((LayoutCtrlPrm.TAB_ID)i);
				}
			}
		}
	}
	
	private void TabChange(LayoutCtrlPrm.TAB_ID id_){
		// Clicking the tab already shown does nothing. A real change rebuilds the list for the new
		// tab, resets the scroll and hides that tab's badge.
		if(this.layoutCtrlParam.tab != id_){
			this.layoutCtrlParam.tab = id_;
			this.ExecSwitchTabAll();
			this.ChangeAvatorList();
			this.scrollView.ResetPosition();
			this.DeleteTabBadge(this.layoutCtrlParam.tab);
		}
	}

	/// <summary>
	/// タブをクリックした時
	/// </summary>
	public void OnClickTab() {
		
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);

		string tmp = UIButton.current.gameObject.name;
		// Tab names end in their TAB_ID value: a button named TabFloor_2 selects the tab with
		// value 2.
		LayoutCtrlPrm.TAB_ID tgtType = (LayoutCtrlPrm.TAB_ID)(int.Parse(tmp.Split("_"[0])[1]));
		this.TabChange(tgtType);
	}

	/// <summary>
	/// セレクトプレイスキーのボタンが押された時
	/// </summary>
	public void OnClickedSelectPlaceBtn(){

		// The slot number is the part after the first underscore in the place button's name, for
		// example PlaceB_1 gives slot 1. The button name must have that form for the parse to
		// succeed.
		int idx = int.Parse(UIButton.current.name.Split("_"[0])[1]);

		AvatarData data = m_userStatus.interiorList[this.layoutCtrlParam.id];

		//同じIDならデフォに戻す
		if(this.userLayoutTmp.interiorId[idx] == this.layoutCtrlParam.id){
			
			this.userLayoutTmp.interiorId[idx] = -1;
			
		}else{
			//非売品の時の確認
			if(!data.isBuy)
			{
				int num = 0;

				//設置済みの数を数える
				for(int i = 0; i < this.userLayoutTmp.interiorId.Length; i++){
					if(this.userLayoutTmp.interiorId[i] == this.layoutCtrlParam.id){
						num++;
					}
				}

				if(num >= data.num){
					//max警告
					this.menuController.GetDialogCtrl().OpenMessage("本家具為非賣品", "非賣品的家具無法設置超過持有數。");
					this.menuController.GetDialogCtrl().SetCloseCallback(this.OnClickNotSaleInteriorDlgClose);
					this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT_CHECK;
					return;
				}
			}

			this.userLayoutTmp.interiorId[idx] = this.layoutCtrlParam.id;

			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.SET_AVATOR_INTERIOR, false, false);
		}

		// Whatever the branch, the slot's texture is redrawn from the preview value, which may be
		// -1 after clearing.
		this.layoutCtrlParam.ChangeInteriorTexture(idx, this.userLayoutTmp.interiorId[idx]);
	}

	/// <summary>
	/// 非売品ダイアログを閉じた時
	/// </summary>
	private void OnClickNotSaleInteriorDlgClose()
	{
		this.menuController.TheaterModeBack();
	}

	/// <summary>
	/// 購入する品物を規格に合わせてパラメータを作る
	/// </summary>
	private void MakeRequestParamAvatorData()
	{
		// Called after theatreDeck has been overwritten with the accepted layout, so the ids read
		// here are the new ones.
		LayoutTheatreDeckData theaterDeck = m_userStatus.theatreDeck;

		int mstId;
		TheatreController.RequestParamTheaterAvatar transData = new TheatreController.RequestParamTheaterAvatar();

		//ステージ
		mstId = m_userStatus.stageList[theaterDeck.stageId].id;
		transData.stage = mstId;
		// A master id goes into buyList only when RenewBuyPrice marked that category as bought.
		if(this.buyAvator.stageId != -1){
			transData.buyList.Add(mstId);
		}

		//ウォール
		mstId = m_userStatus.wallList[theaterDeck.wallId].id;
		transData.wall = mstId;
		if(this.buyAvator.wallId != -1){
			transData.buyList.Add(mstId);
		}

		//フロア
		mstId = m_userStatus.floorList[theaterDeck.floorId].id;
		transData.floor = mstId;
		if(this.buyAvator.floorId != -1){
			transData.buyList.Add(mstId);
		}

		//チェア
		mstId = m_userStatus.chairList[theaterDeck.chairId].id;
		transData.chair = mstId;
		if(this.buyAvator.chairId != -1){
			transData.buyList.Add(mstId);
		}

		for(int i = 0;i < theaterDeck.interiorId.Length;i++){

			// An empty slot is sent as master id 0, so the interiors list always has one entry per
			// slot.
			if(theaterDeck.interiorId[i] == -1){
				transData.interiors.Add(0);
				continue;
			}
			mstId = m_userStatus.interiorList[theaterDeck.interiorId[i]].id;
			transData.interiors.Add(mstId);
		}

		//インテリア
		for(int i = 0;i < this.buyAvator.interiorId.Length;i++){
			
			// Counts of zero or below mean nothing to buy. A count of 3 adds the same master id
			// three times.
			if(this.buyAvator.interiorId[i] <= 0){
				continue;
			}
			
			mstId = m_userStatus.interiorList[i].id;
			Debug.Log("add mstId = " + mstId);
			for(int j = 0;j < this.buyAvator.interiorId[i];j++){
				transData.buyList.Add(mstId);
			}
		}

		this.menuController.SetRequestParamTheaterAvatar(transData);
	}

	/// <summary>
	/// アバターレイアウト終了時のコールバック
	/// </summary>
	public void OnLayoutCompleteCallback() {

		// A purchase sound plays when anything costs EP or stones, and a plain decide sound
		// otherwise.
		if(this.layoutCtrlParam.buyPriceEp > 0 ||
			this.layoutCtrlParam.buyPriceStone > 0){
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.BUY_AVATOR, false, false);
		}else{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);
		}

		LayoutTheatreDeckData theaterDeck = this.m_userStatus.theatreDeck;

		//ビジター交換
		if(theaterDeck.chairId != this.userLayoutClone.chairId){
			this.ChangeVisitorAtlas();
		}

		// The purchase is applied to the status before the deck copy, and the request is built
		// after it, because it reads the new deck.
		this.layoutCtrlParam.RenewStatus(this.buyAvator);
		
		theaterDeck.Copy(this.userLayoutClone);

		//リクエストパラメータを変更する
		this.MakeRequestParamAvatorData();

		this.menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
	}
	
	/// <summary>
	/// キャンセルボタン押したときのコールバック
	/// </summary>
	public void OnLayoutCancelCallback() {
		// Cancelling the dialog returns to the plain layout mode and keeps the accepted clone and
		// prices.
		this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
	}

	/// <summary>
	/// 夢石購入ボタン押したときのコールバック
	/// </summary>
	public void OnLayoutBuyStoneCallback() {
		this.menuController.TheaterMode = TheatreController.THEATER_MODE.LAYOUT;
	}

	/// <summary>
	/// エラー表示
	/// </summary>
	public void OnLayoutBuyErrorCallback() {
		// The EP shortfall is checked first, so with both short only the EP message shows. With
		// 300 points and 450 owed, ul is -150 and the message shows 150.
		int ul = Singleton<UserStatus>.GetInstance().playerState.emotional - this.layoutCtrlParam.buyPriceEp;
		int uj = Singleton<UserStatus>.GetInstance().playerState.jewel - this.layoutCtrlParam.buyPriceStone;

		if(ul < 0){
			//EP不足
			ul = Singleton<UserStatus>.GetInstance().playerState.emotional - this.layoutCtrlParam.buyPriceEp;
			uj = Singleton<UserStatus>.GetInstance().playerState.jewel - this.layoutCtrlParam.buyPriceStone;
			this.menuController.GetDialogCtrl().OpenMessageNegative("☆不足！","因持有☆不足，故無法購買。\n不足☆： " + (ul * -1).ToString());
			this.menuController.GetDialogCtrl().SetNegativeCallback(this.OnLayoutCancelCallback);
			this.menuController.GetDialogCtrl().SetCloseCallback(this.OnLayoutCancelCallback);
		}else if(uj < 0){
			//夢石不足
			ul = Singleton<UserStatus>.GetInstance().playerState.emotional - this.layoutCtrlParam.buyPriceEp;
			uj = Singleton<UserStatus>.GetInstance().playerState.jewel - this.layoutCtrlParam.buyPriceStone;
			// The stone shortfall dialog also registers a buy-stones callback, which returns to
			// LAYOUT mode.
			this.menuController.GetDialogCtrl().OpenMessageBuyStone("夢石不足！","因持有夢石不足，故無法購買。\n夢石：不足數量" + (uj * -1).ToString());
			this.menuController.GetDialogCtrl().SetNegativeCallback(this.OnLayoutCancelCallback);
			this.menuController.GetDialogCtrl().SetCloseCallback(this.OnLayoutCancelCallback);
			this.menuController.GetDialogCtrl().SetBuyStoneCallback(this.OnLayoutBuyStoneCallback);
		}
	}

	/// <summary>
	/// 戻るボタン押したときのコールバック
	/// </summary>
	public void OnLayoutReturnCallback() {
		//アバター戻す
		
		this.layoutCtrlParam.ResetAllTheaterAvatorDisp(this.userLayoutClone);
		this.userLayoutClone = this.m_userStatus.theatreDeck.Clone();

		//設置している表示を更新
		this.SetAvatorFrameEquipFrame();

		this.menuController.TheaterMode = TheatreController.THEATER_MODE.MAIN;
	}

	/// <summary>
	/// クリックされた時ページスクロール
	/// </summary>
	public void OnClickPageScroll(){
		if(this.scrollTween == null){
			return;
		}
		// With seven or fewer frames there is nothing to page through, so only a cancel sound
		// plays.
		if(this.avatorList.Count <= PAGE_ICON_NUM){
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_CANCEL, false, false);
			return;
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_TAP, false, false);

		int idx = int.Parse(UIButton.current.gameObject.name.Split("_"[0])[1]);
		// One page is seven frames as a fraction of the scroll range. With 14 frames this is 0.5.
		// Button 0 scrolls left and any other button scrolls right.
		float value = (1f / this.avatorList.Count) * PAGE_ICON_NUM;
		if(idx == 0){
			value *= -1f;
		}

		this.scrollTween.ResetToBeginning();
		this.scrollTween.from = new Vector3(this.scrollBar.value,0,0);
		// The target is clamped to 0 to 1, so from 0.8 with a step of 0.5 the tween stops at 1.
		this.scrollTween.to = new Vector3(Mathf.Clamp(this.scrollBar.value + value,0f,1f),0,0);

		this.scrollTween.PlayForward();
	}
	
	/// <summary>
	/// スクロールアバターが移動を完了した時
	/// </summary>
	public void OnFinishedScrollTween()
	{
	}
	
	/// <summary>
	/// スクロールバーの数値が変更された時
	/// </summary>
	public void OnValueChangeScrollBar()
	{
	}

	//更新
	private void Update(){
		// While the page tween runs, its x value is copied into the scroll bar every frame. That
		// copy is what actually moves the list.
		if(this.scrollTween.enabled)
		{
			this.scrollBar.value = this.scrollTween.value.x;
		}
	}
}
