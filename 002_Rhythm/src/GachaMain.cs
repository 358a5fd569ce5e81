/*
 * Runs the gacha menu: one root object holds several sub-panels (gacha list, lineup, box lineup,
 * box reset, step-up performer choice, rate table, full lineup, draw animation, result), and only
 * one of them is shown at a time. Start hides every child, shows the top panel, and hands the
 * dialog controller and this object to each panel component. Panels report presses back through
 * the public handlers. Those handlers check the pull with the button data, open confirmation or
 * error dialogs, and store the chosen gacha, button and check result in fields. A confirmed choice
 * sets m_Controller.Mode, and onRequestFinished reads the stored fields to initialise the target
 * panel and cross-fade to it.
 */
using System.Collections.Generic;
using UnityEngine;

public class GachaMain : MenuBase, GachaMainInterface, GachaMainControllerInterface
{
	public UITweener[] ActiveTweeners;
	/// <summary>
	/// Switched on at the start of every mode change in onRequestAdvanced, and switched off only
	/// when onRequestFinished either skips the transition or finishes the fade.
	/// </summary>
	public GameObject GuardMask = null;

	/// <summary>
	/// onRequestFinished checks these panel roots in declaration order and treats the first active
	/// one as the panel to fade out.
	/// </summary>
	public GameObject gachaMainTopBase = null;				//	拡散ガチャ
	public GameObject gachaLinenapBase = null;				//	マイグレーションガチャ
	public GameObject gachaBoxLineupBase = null;			//	BOXガチャ　演出・演者設定
	public GameObject gachaBoxResetBase;					//	BOXガチャ　リセット
	public GameObject gachaDetailListBase = null;
	public GameObject gachaAnimeBase = null;
	public GameObject gachaResultBase = null;
	public GameObject gachaStepCharaSelectBase = null;
	public GameObject gachaLineupRateBase = null;

	/// <summary>
	/// Assigning its Mode is how every handler here asks for a panel change.
	/// </summary>
	public GachaMainController m_Controller = null;
	/// <summary>
	/// A single tween field is reused for every fade-in and fade-out, for the menu root and for the
	/// panels.
	/// </summary>
	TweenAlpha					m_AlphaAnim;
	MenuCommonDisp				m_menuDisp;
	SimpleDialogCtrl			m_dialogCtrl;
	CardDetailDisp				m_cardDetailDisp;
	GachaMainTopBaseV2			m_gachaMainTopV2;
	GachaLinenapBaseV2			m_gachaLinenapV2;
	GachaBoxLineupBase			m_gachaBoxLineup;
	GachaBoxResetBase			m_gachaBoxReset;
	GachaStepCharaSelectBase	m_gachaStepCharaSelect;
	GachaLineupRateBase			m_gachaLineupRateBase; // 提供機率
	GachaDetailListBase			m_gachaDetailList;
	GachaAnimeBase				m_gachaAnime;
	GachaResultBaseV2			m_gachaResultV2;
	/// <summary>
	/// These three IDs are static, so they outlive any one GachaMain and are shared by all
	/// instances; the properties below are their only wrappers.
	/// </summary>
	static int					m_playGachaButtonID;
	static int					m_playGachaId;
	static int					m_playStepCharaSelectID;
	/// <summary>
	/// Holds the current selection; the pull handlers set it, onRequestFinished reads it, and
	/// panels read it through the Select* properties.
	/// </summary>
	GachaData.CheckResultData	mResultData	= null;
	GachaData					mGachaData	= null;
	GachaData.GachaButtonData mGachaButtonData = null;

	public int playGachaButtonID { get { return m_playGachaButtonID; }	set { m_playGachaButtonID = value; } }
	public int playGachaId { get { return m_playGachaId; }	set { m_playGachaId = value; } }
	public int playStepCharaSelectID { get { return m_playStepCharaSelectID; } set { m_playStepCharaSelectID = value; } }
	/// <summary>
	/// Copied from the chosen button's drawCounts when a pull is picked, and set to 0 when the
	/// performer confirmation is cancelled.
	/// </summary>
	private int kGachaDrawCount = 1;

	public GachaData.CheckResultData	SelectCheckResultData	{ get { return mResultData; }	}
	public GachaData					SelectGachaData			{ get { return mGachaData; }	}
	public int							SelectGachaDrawCount	{ get { return kGachaDrawCount; }	}
	public GachaData.GachaButtonData	SelectGachaButtonData	{ get { return mGachaButtonData; }	}

	public delegate void Callback();
	GachaMain.Callback	mCallback	= null;

	//============================================
	//	ここからView制御
	//============================================

	public void SetEnd()
	{
		// The flag stays set until EventSetActiveFalse runs at the end of the fade; meanwhile
		// PressChangeSubMode is ignored and GetIsReturn returns false.
		m_isDecide = true;
		SetEndAnim();
	}

	/// <summary>
	/// The target is activated before its alpha runs 0 to 1 over 0.2 s, so the fade is visible;
	/// with no argument the whole menu fades in.
	/// </summary>
	void SetBeginAnim( GameObject toGameObj=null )
	{
		if( toGameObj == null ){
			toGameObj = this.gameObject;
		}
		toGameObj.SetActive( true );
		SetTweenAlpha( toGameObj, ref m_AlphaAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn );
	}

	/// <summary>
	/// Fades the target from 1 to 0 over 0.2 s; without a callback, the root's own
	/// EventSetActiveFalse is queued on the tween's finish, otherwise only the given callback runs.
	/// </summary>
	void SetEndAnim( GameObject fromGameObj=null, EventDelegate.Callback _callback=null )
	{
		if( fromGameObj == null ){
			fromGameObj = this.gameObject;
		}
		SetTweenAlpha( fromGameObj, ref m_AlphaAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn );
		if( _callback == null )
		{
			EventDelegate del	= new EventDelegate();
			// The handler is bound by its method name string, so renaming EventSetActiveFalse
			// breaks this binding without a compile error.
			del.Set( this, "EventSetActiveFalse" );
			EventDelegate.Add ( m_AlphaAnim.onFinished, del );
		}
		else
		{
			EventDelegate.Add ( m_AlphaAnim.onFinished, _callback );
		}
	}

	/// <summary>
	/// Must stay public because it is found by name; it clears the decide flag before deactivating
	/// the root.
	/// </summary>
	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		this.gameObject.SetActive ( false );
	}

	//============================================
	//	ここからView初期化
	//============================================

	// Use this for initialization
	void Awake()
	{
		// Start is also called here, so the panel wiring runs during Awake, which comes before
		// OnEnable's fade.
		m_isDecide	= false;
		Start();
	}

	void OnEnable()
	{
		// Each activation fades the menu in and switches on the sound manager's concurrency limit;
		// OnDisable puts the default back.
		SetBeginAnim();
		AdxSoundManager.GetInstance(true).limitConcurrentEnable = true;
	}

	void OnDisable()
	{
		// The reset is skipped when GetInstance(false) returns null.
		if(AdxSoundManager.GetInstance(false) != null) {
			AdxSoundManager.GetInstance(true).limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;
		}
	}

	public void SetMenuDisp( MenuCommonDisp _menuDisp )
	{
		m_menuDisp = _menuDisp;
	}

	/// <summary>
	/// Start passes this controller to every panel, so it has to be set before Start runs or the
	/// panels receive null.
	/// </summary>
	public void SetDialogCtrl( SimpleDialogCtrl _dialog )
	{
		m_dialogCtrl = _dialog;
	}

	public void SetDetailDisp( CardDetailDisp _detail )
	{
		m_cardDetailDisp = _detail;
	}

	void Start()
	{
		// Registers this object with the controller, which then calls the onRequest* methods
		// below.
		m_Controller.SetInterface( this );

		int i = 0;
		// Hiding every direct child and re-showing only the top panel leaves exactly one active
		// panel for onRequestFinished's scan.
		for( i=0; i < this.transform.childCount; ++i )
		{
			this.transform.GetChild( i ).gameObject.SetActive( false );
		}
		gachaMainTopBase.SetActive( true );

		// Only the top, lineup and result components are null-checked; the other panel roots must
		// carry their component or the calls below throw.
		m_gachaMainTopV2 = gachaMainTopBase.GetComponent<GachaMainTopBaseV2>();
		if ( m_gachaMainTopV2 != null ) {
			m_gachaMainTopV2.SetDialogCtrl( m_dialogCtrl );
			m_gachaMainTopV2.SetGachaMainInterface( this );
		}

		m_gachaLinenapV2 = gachaLinenapBase.GetComponent<GachaLinenapBaseV2>();
		if ( m_gachaLinenapV2 != null ) {
			m_gachaLinenapV2.SetDialogCtrl( m_dialogCtrl );
			m_gachaLinenapV2.SetGachaMainInterface( this );
		}

		m_gachaBoxLineup = gachaBoxLineupBase.GetComponent<GachaBoxLineupBase>();
		m_gachaBoxLineup.SetDialogCtrl( m_dialogCtrl );
		m_gachaBoxLineup.SetGachaMainInterface( this );

		m_gachaBoxReset = gachaBoxResetBase.GetComponent<GachaBoxResetBase>();
		m_gachaBoxReset.SetDialogCtrl( m_dialogCtrl );
		m_gachaBoxReset.SetGachaMainInterface( this );

		m_gachaStepCharaSelect = gachaStepCharaSelectBase.GetComponent<GachaStepCharaSelectBase>();
		m_gachaStepCharaSelect.SetDialogCtrl( m_dialogCtrl );
		m_gachaStepCharaSelect.SetGachaMainInterface( this );

		m_gachaLineupRateBase = gachaLineupRateBase.GetComponent<GachaLineupRateBase>();
		m_gachaLineupRateBase.SetDialogCtrl( m_dialogCtrl );
		m_gachaLineupRateBase.SetGachaMainInterface( this );

		m_gachaDetailList = gachaDetailListBase.GetComponent<GachaDetailListBase>();
		m_gachaDetailList.SetDialogCtrl( m_dialogCtrl );
		m_gachaDetailList.SetGachaMainInterface( this );

		m_gachaAnime = gachaAnimeBase.GetComponent<GachaAnimeBase>();
		m_gachaAnime.SetDialogCtrl( m_dialogCtrl );
		m_gachaAnime.SetGachaMainInterface( this );

		m_gachaResultV2 = gachaResultBase.GetComponent<GachaResultBaseV2>();
		if ( m_gachaResultV2 != null ) {
			m_gachaResultV2.SetDialogCtrl( m_dialogCtrl );
			m_gachaResultV2.SetGachaMainInterface( this );
		}
	}

	void Update()
	{

	}

	//============================================
	//	ここまでView初期化
	//============================================


	//============================================
	//	GachaMainInterface
	//============================================
	public void PressChangeSubMode()
	{
		if( m_isDecide == false ){
			m_Controller.Mode = GachaMainController.MODE.MAIN;
		}
	}

	public bool GetIsReturn()
	{
		if( m_isDecide == false ){
			return true;
		}
		return false;
	}

	//============================================
	//	GachaMainControllerInterface
	//============================================
	public void onRequestAdvanced( GachaMainController.MODE preMode, GachaMainController.MODE mode )
	{
		// When the mode being left is LINENAP, BOX_LINENAP or BOX_RESET, the top panel's current
		// selection becomes mGachaData before the new panel is built.
		GuardMask.SetActive(true);

		switch( preMode )
		{
		case GachaMainController.MODE.MAIN:
			break;

		case GachaMainController.MODE.LINENAP:
			if( m_gachaMainTopV2 ){
				mGachaData	= m_gachaMainTopV2.GachaSelected;
			}
			break;

		case GachaMainController.MODE.DETAIL_LIST:
			break;

		case GachaMainController.MODE.BOX_LINENAP:
			if( m_gachaMainTopV2 != null ){
				mGachaData	= m_gachaMainTopV2.GachaSelected;
			}
			break;

		case GachaMainController.MODE.BOX_RESET:
			if( m_gachaMainTopV2 != null ){
				mGachaData	= m_gachaMainTopV2.GachaSelected;
			}
			break;

		case GachaMainController.MODE.STEPUP_CHARA_SELECT:
			break;

		case GachaMainController.MODE.LINEUP_RATE_INFO:
			break;

		case GachaMainController.MODE.ANIME:
			break;

		case GachaMainController.MODE.RESULT:
			break;
		}
	}

	public void onRequestCompleted( GachaMainController.MODE mode )
	{
		// Every case is empty, so a completed request changes nothing here.
		switch( mode )
		{
		case GachaMainController.MODE.MAIN:
			break;

		case GachaMainController.MODE.LINENAP:
			break;

		case GachaMainController.MODE.DETAIL_LIST:
			break;

		case GachaMainController.MODE.BOX_LINENAP:
			break;

		case GachaMainController.MODE.BOX_RESET:
			break;

		case GachaMainController.MODE.STEPUP_CHARA_SELECT:
			break;

		case GachaMainController.MODE.LINEUP_RATE_INFO:
			break;

		case GachaMainController.MODE.ANIME:
			break;

		case GachaMainController.MODE.RESULT:
			break;
		}
	}

	/// <summary>
	/// Finds the visible panel, sets up the header flags and initialises the target panel for the
	/// new mode, then cross-fades between them.
	/// </summary>
	public void onRequestFinished( GachaMainController.MODE mode )
	{
		GameObject	activeObj	= null;
		GameObject	showObj		= null;
		string		menuTitleStr	= null;
		bool		menuReturnFlg	= false;
		bool		menuHeaderFlg	= false;
		bool		menuFooterFlg	= false;

		// mCallback is cleared here and invoked inside the fade callback below.
		mCallback	= null;

		if (gachaMainTopBase.activeSelf)
		{
			activeObj	= gachaMainTopBase;
		}
		else if (gachaLinenapBase.activeSelf)
		{
			activeObj	= gachaLinenapBase;
		}
		else if (gachaBoxLineupBase.activeSelf)
		{
			activeObj	= gachaBoxLineupBase;
		}
		else if (gachaBoxResetBase.activeSelf)
		{
			activeObj	= gachaBoxResetBase;
		}
		else if (gachaStepCharaSelectBase.activeSelf)
		{
			activeObj	= gachaStepCharaSelectBase;
		}
		else if (gachaLineupRateBase.activeSelf)
		{
			activeObj	= gachaLineupRateBase;
		}
		else if (gachaDetailListBase.activeSelf)
		{
			activeObj	= gachaDetailListBase;
		}
		else if (gachaAnimeBase.activeSelf)
		{
			activeObj	= gachaAnimeBase;
		}
		else if (gachaResultBase.activeSelf)
		{
			activeObj	= gachaResultBase;
		}


		// The footer flag is never set to true in any case; each case picks the title, the return
		// and header flags, and the panel to show.
		switch( mode )
		{
		case GachaMainController.MODE.MAIN:	//	拡散ガチャ
			menuTitleStr	= "徵選會場";
			menuReturnFlg	= true;
			menuHeaderFlg	= true;
			if( m_gachaMainTopV2 != null ){
				m_gachaMainTopV2.Init();
			}
			showObj	= gachaMainTopBase;
			break;

		case GachaMainController.MODE.LINENAP:	//	LineUp系ガチャ
			menuTitleStr	= "新LINE UP ";
			menuReturnFlg	= true;
			menuHeaderFlg	= true;
			if( m_gachaLinenapV2 != null ){
				m_gachaLinenapV2.Init( mGachaData );
			}
			showObj = gachaLinenapBase;
			break;

		case GachaMainController.MODE.DETAIL_LIST:	//	LineUp系ガチャ 詳細
			menuTitleStr	= "全LINE UP ";
			menuReturnFlg	= true;
			// The full lineup gets the user's whole gacha list plus the currently selected gacha.
			m_gachaDetailList.Init( Singleton<UserStatus>.GetInstance().gachaDataList, SelectGachaData );
			showObj = gachaDetailListBase;
			break;
		
		case GachaMainController.MODE.BOX_LINENAP:	//	「内容確認」「マイ演員」
			menuTitleStr	= "内容確認";
			menuReturnFlg	= true;
			menuHeaderFlg	= true;
			if( m_gachaBoxLineup != null ){
				m_gachaBoxLineup.Init( SelectGachaData );
			}
			showObj = gachaBoxLineupBase;
			break;

		case GachaMainController.MODE.BOX_RESET:	//	ポップアップ
			menuTitleStr	= "重置";
			menuReturnFlg	= true;
			if( m_gachaBoxReset != null ){
				m_gachaBoxReset.Init( SelectGachaData );
			}
			showObj = gachaBoxResetBase;
			// The reset panel is shown and the "reset done" dialog opens at once; closing that
			// dialog reloads the gacha menu through PressBoxGachaResetAfter.
			BoxResetAfterDialog( SelectGachaData );
			break;

		case GachaMainController.MODE.STEPUP_CHARA_SELECT:	//	演者選択画面
			menuTitleStr	= "演員選擇";
			menuReturnFlg	= true;
			if( m_gachaStepCharaSelect != null ){
				m_gachaStepCharaSelect.Init( SelectGachaData );
			}
			showObj = gachaStepCharaSelectBase;
			break;

		case GachaMainController.MODE.LINEUP_RATE_INFO:		// 恒常の提供機率
			menuTitleStr	= "確認提供機率";
			menuReturnFlg	= true;
			if( m_gachaLineupRateBase != null ){
				GachaRateData gachaRateDataList = Singleton<UserStatus>.GetInstance().GetGachaRateData ();
				m_gachaLineupRateBase.Init( gachaRateDataList );
			}
			showObj = gachaLineupRateBase;
			break;

		// ANIME leaves the title null and all flags false, so InitTitle is told to show no title
		// and the header is off.
		case GachaMainController.MODE.ANIME:	//	演出画面
			m_gachaAnime.Init( Singleton<UserStatus>.GetInstance().orderGachaResult );
			showObj = gachaAnimeBase;
			break;

		case GachaMainController.MODE.RESULT:	//	結果画面
			menuTitleStr	= "徵選結果";
			menuReturnFlg	= true;
			if( m_gachaResultV2 != null ){
				// Reads mGachaButtonData.buttonID, so a pull must have stored its button data
				// before RESULT is reached.
				m_gachaResultV2.Init( Singleton<UserStatus>.GetInstance().orderGachaResult, mGachaData, mGachaButtonData.buttonID );
			}
			showObj = gachaResultBase;
			break;
		}

		// No fade happens if the mode has no panel or its panel is already visible; the guard is
		// released at once.
		if( showObj == null || showObj.activeSelf == true )
		{
			GuardMask.SetActive(false);
			return;
		}

		// The menu bar is rebuilt only after the old panel has fully faded out, just before the
		// new panel fades in.
		SetEndAnim( activeObj, () => {
			m_menuDisp.Init		( menuReturnFlg, menuHeaderFlg, menuFooterFlg, true );
			m_menuDisp.InitTitle( (menuTitleStr != null), menuTitleStr, true );

			if (mCallback != null) {
				mCallback.Invoke();
			}

			GuardMask.SetActive(false);
			activeObj.SetActive	( false	);
			SetBeginAnim		( showObj );
		});
	}


	//============================================
	//	イベントコール
	//============================================
	public void PressJewelShop( int idx )
	{
		// Dialog callback; index 0 is the single purchase button, which shows the "ShopDialog"
		// child of the common menu display, found by name.
		if( idx == 0 )
		{
			Transform shopDialogTrancform = m_menuDisp.transform.FindChild( "ShopDialog" );
			shopDialogTrancform.gameObject.SetActive ( true );
		}
	}

	/// <summary>
	/// Index 0 is the single HOME button of the box-limit dialog.
	/// </summary>
	public void PressGotoTheater( int idx )
	{
		if( idx == 0 )
		{
			m_menuDisp.SetChangeHome( true );
		}
	}

	/// <summary>
	/// Index 0 and 1 follow the order the two buttons were added in the card-limit dialog; each
	/// replaces a different list with an empty one, then both open the deck menu.
	/// </summary>
	public void PressGotoCasting( int idx )
	{
		if( idx == 0 )
		{
			Singleton<UserStatus>.GetInstance().gachaResultBuyList		= new List<ulong>();	//	NEWカード戻しパーティ編成へ
			m_menuDisp.SetChangeDeckMenu( true );
		}
		else if( idx == 1 )
		{
			Singleton<UserStatus>.GetInstance().gachaResultMergList	= new List<ulong>();	//	合成カード戻しパーティ編成へ
			m_menuDisp.SetChangeDeckMenu( true );
		}
	}


	/// <summary>
	/// Buttons are added NEGATIVE then POSITIVE, so index 1 is "OK"; cancel does nothing and leaves
	/// the stored selection in place.
	/// </summary>
	public void PressGachaPlay( int idx )
	{
		if(  idx == 1 ){
			m_Controller.Mode = GachaMainController.MODE.ANIME;
		}
	}

	/// <summary>
	/// The mode being left is saved in RateBeforeMode before switching to the rate screen.
	/// </summary>
	public void OnPressGachaRateButton ( GachaData _gachaData )
	{
		//提供機率ボタン反応
		m_Controller.RateBeforeMode = m_Controller.Mode;
		m_Controller.Mode	= GachaMainController.MODE.LINEUP_RATE_INFO;
		mGachaData			= _gachaData;
		playGachaId			= _gachaData.gachaID;

	}

	/// <summary>
	/// Opens a dialog with one close button and a fixed 680x300 size.
	/// </summary>
	public void DispWarningDialog ( string _title, string _msg )
	{
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnlist = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		btnlist.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "關閉"));	// ＯＫdialog
		m_dialogCtrl.Open( _title, _msg, btnlist, false, null, null, new Vector2(680, 300));
	}


	/// <summary>
	/// A step-up gacha that has a non-empty performer list and no performer chosen yet (static ID
	/// 0) goes straight to performer selection with no dialog; every other valid pull gets a
	/// confirmation dialog, and a failed check gets an error dialog.
	/// </summary>
	public void OnPressGachaSelect ( GachaData _gachaData, GachaData.GachaButtonData _gachaButtonData )
	{
		GachaData.CheckResultData _resultData	= new GachaData.CheckResultData();
		GachaData.CONDITIONTYPE condType = _gachaButtonData.GetConditionType ();
		bool isExec = _gachaButtonData.CheckGachaExec ( condType, ref _resultData );

		if(     isExec == true
			&&	_gachaData.GachaKind == GachaData.Kind.StepUp
			&&	_gachaData.stepupCardList != null
			&&	_gachaData.stepupCardList.Count > 0
			&&	playStepCharaSelectID == 0
		)
		{
			//演者一覧テーブルがなかったらスルー
			m_Controller.Mode					= GachaMainController.MODE.STEPUP_CHARA_SELECT;
			// These values are kept for OnPressStepCharaDecision; mResultData is assigned only on
			// this path, and it later supplies the extra dialog text.
			kGachaDrawCount	= _gachaButtonData.drawCounts;
			mGachaData						= _gachaData;
			mGachaButtonData				= _gachaButtonData;
			mResultData						= _resultData;
			playGachaId							= _gachaData.gachaID;
		}
		else
		{
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnlist = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();

			// Confirm dialog: cancel, then OK; index 1 reaches PressGachaPlay and switches to
			// ANIME.
			if( isExec == true )
			{
				btnlist.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));//CANCEL dialog
				btnlist.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));	// ＯＫdialog
				kGachaDrawCount						= _gachaButtonData.drawCounts;
				mGachaData						= _gachaData;
				mGachaButtonData				= _gachaButtonData;
				m_dialogCtrl.Open( _resultData.dialogTitle, _resultData.dialogMsg, btnlist, false, PressGachaPlay, (Color32)Color.white );
			}
			else
			{
				// Error types with no case here open no dialog at all.
				switch( _resultData.errType )
				{
				// Both jewel shortages open a dialog with one purchase button, whose index 0 opens
				// the shop through PressJewelShop.
				case GachaData.ERROR_TYPE.SHORTAGE_JEWEL:
				case GachaData.ERROR_TYPE.SHORTAGE_TOLL_JEWEL:
					btnlist	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					btnlist.Add(	new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購買夢石")	);

					m_dialogCtrl.Open( _resultData.dialogTitle, _resultData.dialogMsg, btnlist, true, PressJewelShop, null, new Vector2(680, 300));
					break;
				case GachaData.ERROR_TYPE.SHORTAGE_POINT:
				case GachaData.ERROR_TYPE.SHORTAGE_TICKET:
				case GachaData.ERROR_TYPE.LIMIT_NUMBER:
				case GachaData.ERROR_TYPE.LIMIT_TIME:
				case GachaData.ERROR_TYPE.LIMIT_REMAIN_BOX:
				case GachaData.ERROR_TYPE.LIMIT_REMAIN_RESET_BOX:
					btnlist		= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					btnlist.Add(	new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ")	);
					m_dialogCtrl.Open( _resultData.dialogTitle, _resultData.dialogMsg, btnlist, false, null, null, new Vector2(680, 300));
					break;
				// Two MOVE_SCENE buttons; PressGotoCasting tells them apart by index 0 and 1.
				case GachaData.ERROR_TYPE.LIMIT_CARD:
					btnlist	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					btnlist.Add(	new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "退團")			);
					btnlist.Add(	new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "強化練習")		);
					m_dialogCtrl.Open( _resultData.dialogTitle, _resultData.dialogMsg, btnlist, true, PressGotoCasting, null, null);
					break;
				case GachaData.ERROR_TYPE.LIMIT_BOX:
					btnlist	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					btnlist.Add(	new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "ＨＯＭＥ")		);
					m_dialogCtrl.Open( _resultData.dialogTitle, _resultData.dialogMsg, btnlist, true, PressGotoTheater, null, null);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Button data is cleared because a reset is not a pull; OK (index 1) in PressBoxGachaReset
	/// moves to BOX_RESET.
	/// </summary>
	public void OnPressBoxGachaReset ( GachaData _gachaData )
	{
		mGachaData					= _gachaData;
		mGachaButtonData			= null;
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnlist	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		btnlist.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消" ) );	//CANCEL dialog
		btnlist.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ" ) );		// ＯＫdialog
		m_dialogCtrl.Open( "確認重置", "\n重置轉蛋内容 \n選擇重置後LINE UP將會變更\n轉蛋内的演員數將會次到初期設定 \n確定執行嗎？", btnlist, false, PressBoxGachaReset );
	}

	/// <summary>
	/// Any index other than 1 drops the whole selection, including the static gacha ID.
	/// </summary>
	public void PressBoxGachaReset( int idx )
	{
		if( idx == 1 )
		{
			m_Controller.Mode	= GachaMainController.MODE.BOX_RESET;
		}
		else
		{
			playGachaId			= 0;
			mGachaData			= null;
			mGachaButtonData	= null;
		}
	}

	/// <summary>
	/// Called from onRequestFinished's BOX_RESET case; the selection is stored again and button
	/// data stays null.
	/// </summary>
	public void BoxResetAfterDialog ( GachaData _gachaData )
	{
		mGachaData					= _gachaData;
		mGachaButtonData			= null;
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnlist	= new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		btnlist.Add( new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>( SimpleDialogCtrl.BTN_TYPE.POSITIVE, "關閉" ) );	//OK dialog
		m_dialogCtrl.Open( "確認重置", "\n已重置。", btnlist, false, PressBoxGachaResetAfter, null, new Vector2(680, 300));
	}

	/// <summary>
	/// Every button index reloads the gacha menu through the controller's menu display.
	/// </summary>
	public void PressBoxGachaResetAfter( int idx )
	{
		m_Controller.GetMenuCommonDisp ().SetChangeGacha( true );
	}

	/// <summary>
	/// Stores the chosen performer in the static ID, so the next step-up pull skips the selection
	/// screen until PressStepCharaSelected resets it.
	/// </summary>
	public void OnPressStepCharaDecision	( GachaData.StepupCardData _stepupCardData )
	{
		playStepCharaSelectID			= _stepupCardData.selectId;
		// The table lookup is cast to CardData, so the id must exist in cardPictorialTable as a
		// CardData.
		CardData card = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[_stepupCardData.id];		//書き下ろしカード
		List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> btnlist = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
		btnlist.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));//CANCEL dialog
		btnlist.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));	// ＯＫdialog
		// The [rrggbb] ... [-] tags are NGUI colour markup that open and close a text colour.
		string dialogMsg				=  "\n[000000]"+card.nameMain+"\n獲得以公演員[-]\n";
		int	restDrawCount				= 0;
		if( mGachaButtonData != null )
		{
			// One draw is the chosen performer; for example drawCounts 10 gives 9 in the red line,
			// while drawCounts 1 gives 0 and no red line.
			restDrawCount				= mGachaButtonData.drawCounts - 1;
		}
		if( restDrawCount > 0 )
		{
			dialogMsg					= dialogMsg+"[ff0000]※剩下的"+restDrawCount+"人將以一般機率出現[-]";
		}

		Color32 dialogTitleColor		= new Color32( 255,255,255,255 );
		Vector2 dialogSize				= new Vector2(670, 560);

		// Appends the check message captured in OnPressGachaSelect's step-up branch.
		dialogMsg						= dialogMsg+"\n\n[000000]" + SelectCheckResultData.dialogMsg;
		m_dialogCtrl.Open(	"演員確認", dialogMsg, btnlist, false, PressStepCharaSelected, dialogTitleColor, dialogSize );	//ok
	}

	/// <summary>
	/// OK (index 1) starts the animation; cancel zeroes the draw count and the performer ID, so the
	/// next selection opens the performer screen again.
	/// </summary>
	public void PressStepCharaSelected ( int idx )
	{
		if( idx == 1 )
		{
			m_Controller.Mode			= GachaMainController.MODE.ANIME;
		}
		else
		{
			kGachaDrawCount= 0;
			playStepCharaSelectID		= 0;
		}

	}

	#region ShopDialog
	//	商店Dialogのイベント
	public void OnFinishedShopDialog ()
	{
		if ( m_gachaMainTopV2 != null )
		{
			m_gachaMainTopV2.OnFinishedShopDialog ();
		}
		if ( m_gachaResultV2 != null )
		{
			m_gachaResultV2.OnFinishedShopDialog ();
		}
	}
	#endregion ShopDialog
}
