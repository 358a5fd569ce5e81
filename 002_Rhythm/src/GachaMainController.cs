/*
 * Runs the gacha screen as a frame-driven state machine that pairs server requests with screen
 * modes. Awake finds and wires the header and footer, gacha main panel, connection indicator, UI
 * camera and dialog, and Start sets the step to NO. Each Update waits for a session key, runs a
 * one-time action when m_step changes (issuing the requests for the current m_mode), advances the
 * NO, WAIT and CONNECT steps, and turns a pending mode written to m_preMode through Mode or
 * SetReturn into a new CONNECT round. The interface, when set, is told when requests complete,
 * finish, and when a mode change begins.
 */
using UnityEngine;

/// <summary>
/// ガチャ メインコントローラー
/// </summary>
public class GachaMainController : Base
{
	/// <summary>
	/// シーンへの登録名
	/// </summary>
	public string scene_name;

	/// <summary>
	/// デバッグモードを使用するかどうか
	/// </summary>
	public bool DebugMode;
	
	//モード
	private GachaMainController.MODE m_mode;
	//モード 前回
	private GachaMainController.MODE m_preMode;
	// 比較前のモードを記録しておく
	private GachaMainController.MODE m_rateBeforeMode;

	/// <summary>
	/// 贈り物ボックスのチェック
	/// </summary>
	public bool m_checkPresentBox;

	//ステップ
	private GachaMainController.MODE m_step;
	//ステップ 前回
	private GachaMainController.MODE m_stepHis = GachaMainController.MODE.MAX;
	// ヘッダー,フッター
	private MenuCommonDisp m_menuDisp;
	// ダイアログ処理
	private SimpleDialogCtrl	m_dialogCtrl;
	// UIカメラ
	private Transform			m_camera;
	// 過去のレベル
	private static MenuCommonDisp.LEVEL_ID m_preLevel = MenuCommonDisp.LEVEL_ID.MENU;
	// ガチャメイン
	private GachaMain m_gachaMain;
	// 通信中表示標識
	private GameObject m_goConnect;

	/// <summary>
	/// 現在のモード
	/// </summary>
	public GachaMainController.MODE Mode {
		// Mode reads and writes m_preMode, the requested mode; writing a different value makes the
		// next Update call onRequestAdvanced and start a CONNECT round that issues that mode's
		// requests.
		get { return this.m_preMode; }
		set { this.m_preMode = value; }
	}

	/// <summary>
	/// 比較前のモードを記録
	/// </summary>
	public GachaMainController.MODE RateBeforeMode {
		// Mode to return to when leaving LINEUP_RATE_INFO through SetReturn, which then resets it
		// to NO; Start also sets it to NO.
		get { return this.m_rateBeforeMode; }
		set { this.m_rateBeforeMode = value; }
	}

	/// <summary>
	/// ダイアログ取得用プロパティ
	/// </summary>
	public SimpleDialogCtrl dialogCtrl {
		get { return this.m_dialogCtrl; }
	}

	/// <summary>
	/// UIカメラのtransformを取得する為のプロパティ
	/// </summary>
	public Transform UIRootCamera {
		get { return this.m_camera; }
	}

	/// <summary>
	/// ガチャメインのクラスを取得するプロパティ
	/// </summary>
	public GachaMain gachaMainClass {
		get { return this.m_gachaMain; }
	}

	/// <summary>
	/// Optional listener; each call to it in Update is skipped while it is null.
	/// </summary>
	private GachaMainControllerInterface mInterface;

	/// <summary>
	/// ガチャメインコントローラーインターフェースの設定
	/// </summary>
	/// <param name="_interface">Interface.</param>
	public void SetInterface(GachaMainControllerInterface _interface)
	{
		mInterface = _interface;
	}

	/// <summary>
	/// バッジ状態を更新する
	/// </summary>
	public void UpdateBadge()
	{
		if(this.m_menuDisp != null) {
			this.m_menuDisp.FooterBadgeCheck();
		}
	}

	/// <summary>
	/// 初期化処理
	/// </summary>
	private void Awake()
	{
		// When DebugMode is set, Boot.DebugInit(true) runs before any scene object is looked up.
		if (this.DebugMode) {
			Boot.DebugInit(true);
		}

		// Panels are found by fixed object names, so renaming GachaMainPanel, MenuCommonDisp,
		// GachaMain, UI Root (2D), Indicator or Camera in the scene breaks these lookups.
		Transform baseUIPanel = GameObject.Find("GachaMainPanel").transform;

		// ヘッダーとフッター
		this.m_menuDisp = baseUIPanel.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		this.m_menuDisp.SetBgAsset("cast_bg_common_yellow");
		// The return button reaches SetReturn by its name, so renaming that method breaks back
		// handling.
		this.m_menuDisp.SetReturnDelegate(this, "SetReturn");
		
		MenuCommonDisp.LEVEL_ID seqLevel = MenuCommonDisp.GetLastSeqLevel();
		// m_preLevel is static and only takes levels other than GACHA, so reloading this scene
		// from itself keeps the level the player came from, which SetReturn restores on exit.
		if(seqLevel != MenuCommonDisp.LEVEL_ID.GACHA) {
			m_preLevel = seqLevel;
		}
		
		this.m_gachaMain = baseUIPanel.Find("GachaMain").GetComponent<GachaMain>();
		// Kept hidden until the WAIT step's entry action activates it together with the menu.
		this.m_gachaMain.gameObject.SetActive(false);

		// インジケータの初期化
		Transform uiroot = GameObject.Find("UI Root (2D)").transform;
		Transform indicator = Utility.FindChild(uiroot, "Indicator");
		this.m_goConnect = indicator.SafeFind("IndConnect").gameObject;
		this.m_goConnect.SetActive(false);
		
		// UIカメラ
		this.m_camera = uiroot.Find("Camera").transform;

		// ダイアログ
		Transform transDialog = this.m_camera.FindChild("DialogPanelSimple/Dialog");
		this.m_dialogCtrl = transDialog.GetComponent<SimpleDialogCtrl>();

		this.m_gachaMain.SetMenuDisp(this.m_menuDisp);
		this.m_gachaMain.SetDialogCtrl(this.m_dialogCtrl);

		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();

	}

	/// <summary>
	/// MenuCommonDispのGetMethod
	/// </summary>
	/// <returns>The menu common disp.</returns>
	public MenuCommonDisp GetMenuCommonDisp()
	{
		return this.m_menuDisp;
	}

	/// <summary>
	/// オブジェクトが有効になったとき
	/// </summary>
	private void OnEnable()
	{
	}

	/// <summary>
	/// ガチャメインの初期化
	/// </summary>
	private void Start ()
	{
		// m_stepHis starts at MAX, so the first Update sees a change and runs the NO entry action,
		// which issues the NO requests because m_mode defaults to NO.
		this.m_step = MODE.NO;

		m_rateBeforeMode = MODE.NO;
	}

	/// <summary>
	/// ガチャメインの更新処理
	/// </summary>
	private void Update ()
	{
		// Until a session key exists nothing advances, including the connection indicator.
		if(Singleton<UserStatus>.GetInstance().sKey == null) {
			//	まだ準備できていないので、何もしない
			return;
		}

		//ステップ遷移
		if (this.m_step != this.m_stepHis)
		{
			// Recording the step first makes each entry action run once per change; setting the
			// step to its current value does not repeat its requests.
			this.m_stepHis = this.m_step;

			switch(this.m_step)
			{
			// NO and CONNECT both issue the requests chosen by m_mode; WAIT shows the panels and
			// the remaining steps do nothing on entry.
			case MODE.NO:
				this.SetRequest();
				break;
			case MODE.CONNECT:
				this.SetRequest();
				break;
			case MODE.WAIT:
				this.m_gachaMain.gameObject.SetActive(true);
				this.m_menuDisp.gameObject.SetActive(true);
				break;
			case MODE.MAIN:
				break;
			case MODE.LINENAP:
				break;
			case MODE.DETAIL_LIST:
				break;
			case MODE.BOX_LINENAP:
				break;
			case MODE.BOX_RESET:
				break;
			case MODE.STEPUP_CHARA_SELECT:
				break;
			case MODE.LINEUP_RATE_INFO:
				break;
			case MODE.ANIME:
				break;
			case MODE.RESULT:
				break;
			}
		}

		//コネクト
		switch (this.m_step)
		{
		// Start-up trace: the first frame's NO entry requests player and master data; once no
		// request is running, m_preMode becomes WAIT and the step CONNECT, the mode check below
		// sets m_mode to WAIT, and the next frame's CONNECT entry issues the WAIT requests.
		case MODE.NO:
			//ここでの待ち処理が無いと最初処理が行われない
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				this.m_preMode = MODE.WAIT;
				this.m_menuDisp.Init(true,true,false,true);
				this.m_menuDisp.SetHeaderEpDisp(false);
				//タイトル設定
				this.m_menuDisp.InitTitle(true,"徵選會場",true);
				this.m_step = MODE.CONNECT;
			}
			break;
		// WAIT lasts one frame: it requests MAIN, which only sends the player-state request, and
		// that CONNECT round then lands on MAIN.
		case MODE.WAIT:
			this.m_preMode = MODE.MAIN;
			this.m_step = MODE.CONNECT;
			break;
		// Acts on responses only after all requests have ended and the menu has received its
		// assets.
		case MODE.CONNECT:
			//通信完了しているかどうか?
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()
				&& this.m_menuDisp.GetIsReceivedAssets() == true)
			{

				//モードのインターフェース呼び出し
				if(mInterface != null){
					mInterface.onRequestCompleted(this.m_mode);
				}

				switch(this.m_mode)
				{
				case MODE.WAIT:
					this.m_step = MODE.WAIT;
					break;
				case MODE.MAIN:
					this.m_step = MODE.MAIN;
					break;
				case MODE.LINENAP:
					this.m_step = MODE.LINENAP;
					break;
				case MODE.DETAIL_LIST:
					this.m_step = MODE.DETAIL_LIST;
					break;
				case MODE.BOX_LINENAP:
					this.m_step = MODE.BOX_LINENAP;
					break;
				case MODE.BOX_RESET:
					// BOX_RESET and ANIME fall back to MAIN when the order data is missing; a
					// successful reset also sets the after-reset gacha as the one to play.
					if(Singleton<UserStatus>.GetInstance().orderBoxGachaReset != null){
						this.m_step = MODE.BOX_RESET;

						GachaData gachaData = Singleton<UserStatus>.GetInstance().orderBoxGachaReset.afterData;
						gachaMainClass.playGachaId = gachaData.gachaID;

					}else{
						this.m_step = MODE.MAIN;
					}
					break;
				case MODE.STEPUP_CHARA_SELECT:
					this.m_step = MODE.STEPUP_CHARA_SELECT;
					break;
				case MODE.LINEUP_RATE_INFO:
					// Without rate data the step is left at CONNECT.
					if(Singleton<UserStatus>.GetInstance().gachaRateData != null){
						this.m_step = MODE.LINEUP_RATE_INFO;
					}
					break;
				case MODE.ANIME:
					if(Singleton<UserStatus>.GetInstance().orderGachaResult != null){
						this.m_step = MODE.ANIME;
					}else{
						this.m_step = MODE.MAIN;
					}
					break;
				case MODE.RESULT:
					this.m_step = MODE.RESULT;
					break;
				}

				//モードのインターフェース呼び出し
				if(mInterface != null){
					mInterface.onRequestFinished(this.m_step);
				}
				// Step, pending mode and mode are made equal, so the mode check below sees no
				// change this frame.
				this.m_preMode = this.m_step;
				this.m_mode = this.m_preMode;

			}
			break;
		}
		
		//モードの切り替わりを反映		
		if (this.m_mode != this.m_preMode)
		{
			//モードのインターフェース呼び出し
			if(mInterface != null){
				// First argument is the newly requested mode, second the mode being left.
				mInterface.onRequestAdvanced(this.m_preMode, this.m_mode);
			}

			// The new mode is copied into m_mode on the next line, so the following frame's
			// step-change check calls SetRequest for that mode.
			this.m_step = MODE.CONNECT;
		}
		this.m_mode = this.m_preMode;

		//通信中表示の更新
		this.SetDispConnect();
	}
	/// <summary>
	/// 戻るボタン押下
	/// </summary>
	public void SetReturn ()
	{
		// Back handling writes only the pending mode (or leaves the scene), so the switch itself
		// happens in the next Update.
		switch(this.m_step)
		{
		case MODE.MAIN:
			// Leaves the scene only when the gacha main allows it, restoring the saved previous
			// level first.
			if(this.m_gachaMain.GetIsReturn()) {
				MenuCommonDisp.SetLastSeqLevel(m_preLevel);
				this.m_menuDisp.FadeToLoadPrevLevel();
			}
			break;
		case MODE.DETAIL_LIST:
			this.m_preMode = MODE.LINENAP;
			break;
		case MODE.LINENAP:
		case MODE.BOX_LINENAP:
		case MODE.BOX_RESET:
		case MODE.STEPUP_CHARA_SELECT:
		case MODE.ANIME:
		case MODE.RESULT:
			// m_preMode equals RESULT here only while the result screen is current and no other
			// mode is pending; then the menu is flagged with SetChangeGacha instead of returning
			// to MAIN.
			if(this.m_preMode == MODE.RESULT)
			{
				this.m_menuDisp.SetChangeGacha(true);
			}
			else
			{
				this.m_preMode = MODE.MAIN;
			}
			break;
		case MODE.LINEUP_RATE_INFO:
			// Returns to the mode recorded before the rate screen and clears the record.
			this.m_preMode = this.RateBeforeMode;
			this.RateBeforeMode = MODE.NO;
			break;
		}
	}

	/// <summary>
	/// 通信中用のインジケータの状態を更新
	/// </summary>
	private void SetDispConnect ()
	{
		// Shows or hides the indicator only when its state differs from whether a request is
		// running.
		if(MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
		{
			if(!this.m_goConnect.activeSelf)
			{
				this.m_goConnect.SetActive(true);
			}
		}
		else
		{
			if(this.m_goConnect.activeSelf)
			{
				this.m_goConnect.SetActive(false);
			}
		}
	}

	/// <summary>
	/// リクエストのセット
	/// </summary>
	private void SetRequest ()
	{
		// Chooses requests by m_mode, which Update has already set to the target mode before the
		// CONNECT step begins.
		switch(this.m_mode)
		{
		case MODE.NO:
			//プレイヤーデータの取得
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
			//カードリスト
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
			//カードスキル
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
			//カードスキル詳細
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
			//カードリーダースキル
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
			//カードリーダースキル詳細
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
			//カードリーダースキル条件：継続
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
			//カードリーダースキル条件：ターゲット
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
			//カードリーダースキル条件：発動
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
			break;
		case MODE.WAIT:
			//プレイヤー
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
			//コンプデータ
			MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);
			//アイテムリストの取得
			MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
			//ガチャリストの取得
			MonoSingleton<RequestManager>.GetInstance().RequestGachaV2DataList(false, true, true);
			//プレゼントボックスの未取得枚数取得
			MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(false, true, true);
			//ガチャシステム情報
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.GACHA_SYSTEM, false, null);
			//ガチャコマーシャル情報
			MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.GACHA_COMMERCIAL, false, null);

			break;
		case MODE.MAIN:
			break;
		case MODE.LINENAP:
			break;
		case MODE.DETAIL_LIST:
			break;
		case MODE.BOX_LINENAP:
			break;
		// Uses the gacha and box of the selected gacha data, so SelectGachaData must be set before
		// BOX_RESET is requested.
		case MODE.BOX_RESET:
			//ガチャBOXの回数リセット
			MonoSingleton<RequestManager>.GetInstance().RequestBoxGachaReset(
				this.m_gachaMain.SelectGachaData.gachaID, 
				this.m_gachaMain.SelectGachaData.BoxID, 
				false, true, true);
			break;
		case MODE.STEPUP_CHARA_SELECT:
			break;
		case MODE.LINEUP_RATE_INFO:
			MonoSingleton<RequestManager>.GetInstance().RequestGachaRate(this.m_gachaMain.SelectGachaData.gachaID, false, true, true);
			break;
		// Sale flag is 1 when the button's cost is below its default, e.g. cost 250 against 300
		// gives 1 and 300 against 300 gives 0.
		case MODE.ANIME:
			//リクエストパラメータの設定
			OrderData.GachaResultRequestParam param = new OrderData.GachaResultRequestParam();
			// ガチャIDの設定
			param.gachaID = this.m_gachaMain.SelectGachaData.gachaID;
			// ガチャボタンIDの設定
			param.buttonID = this.m_gachaMain.SelectGachaButtonData.buttonID;
			// ガチャセールフラグの設定
			param.isSale = (this.m_gachaMain.SelectGachaButtonData.cost < this.m_gachaMain.SelectGachaButtonData.costDefault) ? 1 : 0;
			// A chosen character is sent only for gachas with a step-up card list and a positive
			// selected ID.
			if(this.m_gachaMain.SelectGachaData.stepupCardList != null && this.m_gachaMain.playStepCharaSelectID > 0)
			{
				param.selectCharaId = this.m_gachaMain.playStepCharaSelectID;
			}
			// Marks that a draw was requested, so the RESULT round also refreshes the unclaimed
			// present count.
			m_checkPresentBox = true;

			//ガチャの結果
			MonoSingleton<RequestManager>.GetInstance().RequestOrderGachaV2Result(param, 
				false, //前回のデータを消すかどうか
				true,
				true);
			break;
		case MODE.RESULT:
			if(m_checkPresentBox) {
				MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(false, true, true);
			}
			break;
		}
		//プレイヤーステートは必ずリクエストする
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
	}

	/// <summary>
	/// お知らせ画面を表示する 
	/// </summary>
	public void OpenEventNotification (string _url, EventDelegate _cb = null)
	{
		string url;
		//SymfonyのURLを作る
		if(!string.IsNullOrEmpty(_url)) {
			// A non-empty value is passed to the single-article page; null or empty opens the news
			// index instead.
			url =
				WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/detail_single/", _url);
		} else {
			url =
				WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/", null);
		}

		// The close callback is set before the page opens, replacing any earlier one, including
		// with null.
		this.m_menuDisp.WebView.closeCallback = _cb;
		this.m_menuDisp.WebView.OpenURL(url, false, false);
	}

	/// <summary>
	/// モード
	/// </summary>
	public enum MODE
	{
		/// <summary>
		/// ノーリクエスト
		/// </summary>
		NO = 0,
		/// <summary>
		/// 通信状態
		/// </summary>
		CONNECT = 1,
		/// <summary>
		/// 待機状態
		/// </summary>
		WAIT = 2,
		/// <summary>
		/// メイン
		/// </summary>
		MAIN = 3,
		/// <summary>
		/// ラインナップ
		/// </summary>
		LINENAP = 4,
		/// <summary>
		/// 排出率リストページ
		/// </summary>
		DETAIL_LIST = 5,
		/// <summary>
		/// BOXラインナップ
		/// </summary>
		BOX_LINENAP = 6,
		/// <summary>
		/// BOXリセット
		/// </summary>
		BOX_RESET = 7,
		/// <summary>
		/// 演出選択
		/// </summary>
		STEPUP_CHARA_SELECT = 8, 
		/// <summary>
		/// ラインナップ排出率
		/// </summary>
		LINEUP_RATE_INFO = 9,
		/// <summary>
		/// アニメーション
		/// </summary>
		ANIME = 10,
		/// <summary>
		/// 結果
		/// </summary>
		RESULT = 11,
		/// <summary>
		/// 最大
		/// </summary>
		MAX = 12,
	};
}
