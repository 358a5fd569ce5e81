/*
 * Runs the shared menu frame that menu scenes sit inside: header status readouts, footer function
 * buttons, return button, title frame, background and fade-out scene changes. ObjectSetting caches
 * child objects by path once. Init and InitTitle then choose which parts show; while a fade filter
 * is still fading in, their arguments are stored and OnFinishedFadeIn replays them. Header numbers
 * come from the UserStatus singleton, and SetAp keeps the AP label and countdown current every
 * frame while m_updateAp is set. Navigation runs either a per-level override from
 * m_changeWorkTable or ExecFadeOut, which fades, records the previous and current level in static
 * fields that outlive scene loads, clears that level's badge and loads its scene.
 */
using UnityEngine;
using System.Collections;

public class MenuCommonDisp : MenuBase
{
	private UITexture m_bgTex = null;
	private TextureAssetCallBack m_bgCb = null;
	private GameObject m_BtnReturnBase = null;
	private GameObject m_BtnReturnObject = null;
	/// <summary>
	/// Tracks whether the return button is shown or sliding in. The open and close paths compare
	/// against this flag instead of activeSelf, because a closing button stays active until its
	/// reverse tween finishes.
	/// </summary>
	private bool m_bReturnEnable;
	private GameObject m_TitleFrameBase = null;
	private GameObject m_HeadObject = null;
	private GameObject m_FootObject = null;
	private GameObject m_BtnHomeObject = null;
	private Transform m_trHead = null;
	private UILabel m_strLv = null;
	private UISprite m_gageLp = null;
	private UISprite m_gageAp = null;
	private UILabel m_labelApTime = null;
	private UILabel m_labelAp = null;
	private UILabel m_strName = null;
	private UILabel m_strFp = null;
	private UILabel m_strEp = null;
	private GameObject m_EpObject = null;
	private GameObject m_TpObject = null;
	private DispTweenCtrl m_dispEpBase = null;
	private DispTweenCtrl m_dispTensionBase = null;
	private UILabel m_strTp = null;
	private UISprite m_gageTp = null;
	private UILabel m_strPresent = null;
	/// <summary>
	/// The tween on the return button whose tweenGroup is 1, found in ObjectSetting and replayed by
	/// OnPressReturn on each click; it stays null when no such tween exists.
	/// </summary>
	private TweenPosition m_pressDownTp = null;
	private UILabel m_strStone = null;
	/// <summary>
	/// NGUI color tag put before the parts of the AP label; SetAp uses a different tag for the
	/// current value when Sp exceeds SpMax.
	/// </summary>
	private const string m_tempString = "[FFFFFF]";
	private PanelFadeAction m_fadeFilter = null;
	private MenuDialogCtrl m_menuDialog = null;
	private MenuFunctionBtnCtrl m_menuFuncBtnCtrl = null;
	private ProfileCtrl m_profileCtrl = null;
	private UILabel m_tensionMax = null;
	private UILabel m_expMax = null;
	private Transform m_dispExp = null;
	private UILabel m_dispExpLabel = null;
	private UIButtonCustom m_helpBtn = null;
	private MenuShopBtnCtrl m_shopBtn = null;
	private UIButtonCustom m_bingoCheckBtn = null;
	
	private WebViewWindow m_webViewWindow = null;
	/// <summary>
	/// Exposes the web view window that ObjectSetting finds; it is null until setup has run.
	/// </summary>
	public WebViewWindow WebView { get { return m_webViewWindow; } }
	
	/// <summary>
	/// GUI camera for this object's layer, found in ObjectSetting. Update projects buttons to
	/// screen space through it and skips Escape handling while it is null.
	/// </summary>
	private Camera m_guiCamera = null;

	private bool m_isObjectInit = false;

	/// <summary>
	/// Maps a LEVEL_ID to an EventDelegate registered through SetChangeWork. When a level has an
	/// entry, the navigation handlers run that delegate instead of fading out.
	/// </summary>
	private Hashtable m_changeWorkTable = null;
	/// <summary>
	/// Target of the fade in progress, set by ExecFadeOut and read by OnFinishedFadeOut once the
	/// fade ends.
	/// </summary>
	private LEVEL_ID m_nextLevel;
	/// <summary>
	/// Static, so it survives scene loads and the next scene's frame still knows where
	/// FadeToLoadPrevLevel should return.
	/// </summary>
	private static LEVEL_ID m_prevLevel = LEVEL_ID.MENU;
	/// <summary>
	/// Static as well: the level the last transition loaded, which Update checks to decide whether
	/// Escape on the home button quits.
	/// </summary>
	private static LEVEL_ID m_nowLevel = LEVEL_ID.MENU;
	private RequestCtrl m_requestCtrl = null;
	
	public bool isShopBtnActive = true;
	public AllowDispCtrl InfoMessage;
	/// <summary>
	/// Gate checked by every navigation handler and by ExecFadeOut; SetFuncBtnActive(false) blocks
	/// all transitions started from this frame.
	/// </summary>
	private bool m_isFuncBtnActive = true;

	//フェード前
	private bool init_btn_return = false;
	/// <summary>
	/// The init_* fields hold the last Init and InitTitle arguments, so InitUpdate and
	/// InitTitleUpdate can apply them either at once or after the fade-in ends.
	/// </summary>
	private bool init_header = false;
	private bool init_footer = false;
	private bool init_title_enable = false;
	private string init_title_label = string.Empty;
	private bool init_tpdisp_flag = false;
	/// <summary>
	/// Set when the fade filter reports that fade-in is done, or at setup when there is no
	/// FadeFilter child. Until then, Init and InitTitle defer their work by default.
	/// </summary>
	private bool finished_fadein = false;

	// ヘッダーの単発EP表示管理フラグ
	private bool m_bHeaderEpEnable = true;

	//---------------------------------------------
	// 背景アセット設定.
	private static string m_bgAssetName = "CommonPlaneGray";
	
	/// <summary>
	/// Only records the name and finds the background UITexture, first on Bg and then on
	/// Bg/Texture. The texture or animation itself is created when Init calls InitBg. The name is
	/// static, so a value set before a scene load is used by the next scene's frame.
	/// </summary>
	public void SetBgAsset( string _file )
	{
		m_bgAssetName = _file;
		
		// 読み込まれてなかったら見つける.
		if( m_bgTex == null ){
			GameObject _obj = this.transform.FindChild("Bg").gameObject;
			if( _obj!=null ){
				m_bgTex = _obj.GetComponent<UITexture>();
			}
			if( m_bgTex == null ){
				_obj = this.transform.FindChild("Bg/Texture").gameObject;
				if( _obj!=null ){
					m_bgTex = _obj.GetComponent<UITexture>();
				}
			}
			if( _obj!=null && m_bgTex!=null ){
				_obj.SetActive(true);
			}
		}
		else{
			m_bgTex.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Needs m_bgTex to be set, which ObjectSetting does during Awake.
	/// </summary>
	public void SetBgColorTint( Color _color )
	{
		m_bgTex.color = _color;
	}
	
	public void SetActiveBg(bool _flg)
	{
		m_bgTex.gameObject.SetActive(_flg);
	}
	
	/// <summary>
	/// Resets the static transition history to Home, so the next FadeToLoadPrevLevel goes to the
	/// Home scene.
	/// </summary>
	public static void ClearTempolary()
	{
		m_prevLevel = LEVEL_ID.MENU;
		m_nowLevel = LEVEL_ID.MENU;
	}
	
	public static LEVEL_ID GetLastSeqLevel()
	{
		return( m_prevLevel );
	}
	
	/// <summary>
	/// Lets another scene overwrite the return target. OnFinishedFadeOut replaces it on the next
	/// transition unless the current level is one of the pass-through screens.
	/// </summary>
	public static void SetLastSeqLevel( LEVEL_ID _preLevel )
	{
		m_prevLevel = _preLevel;
	}
	//---------------------------------------------

	// 背景アニメーション制御
	private enum BG_ANIM_TYPE
	{
		/// <summary>
		/// Each value picks one prefab in CreateBgAnim: YELLOW loads BgIdle1 and BLUE loads
		/// BgIdle2.
		/// </summary>
		YELLOW,
		BLUE,
	}
	/// <summary>
	/// Root of the instantiated background animation. It is named after m_bgAssetName so
	/// CreateBgAnim can skip rebuilding the same animation.
	/// </summary>
	private Transform m_bgAnimObj = null;

	/**
	 *	@enum	LEVEL_ID
	 *	@brief	遷移情報
	 */
	public enum LEVEL_ID
	{
		/// <summary>
		/// Only SAMPLE has an explicit value; each later member takes the next integer in order.
		/// OnFinishedFadeOut maps them to scene loaders, and ClearTempolary uses MENU as the
		/// default.
		/// </summary>
		SAMPLE = 0,				//!< サンプルフェード先
		SELRHTHM,				//!< 楽曲選択
		RHTHM,					//!< リズムゲーム
		STORY_MAIN,				//!< ストーリー
		FRIEND,					//!< フレンド
		MENU,					//!< ホーム画面
		DECK_MENU,				//!< カード確認画面
		ETC_MENU,				//!< その他（option）
		ALBUM,					//!< 図鑑（キャラ）
		TROPHY,					//!< 図鑑（称号）
		GACHA,					//!< カード召喚
		GOODS_SHOP,				//!< グッズ
		CHARA_PROFILE,			//!< プロフィール
		BACKSTAGE,				//!< バックステージ
		ITEM_SELECT,			//!< 交換アイテム
		REWARD_QUEST,			//!< 限定クエスト
		OPTION_MENU,			//!< オプション画面
		EVENT_TOP_SCORE,		//!< 楽曲周年イベント
		EVENT_TOP_DRAMA,		//!< ストーリー周年イベント
		EVENT_TOP_SNS,			//!< 生誕イベント
		PRESENT_BOX,			//!< プレゼントボックス
		EVENT_RANK_SCORE,		//!< 楽曲周年イベントランキング
		EVENT_RANK_SCORE_FAVORITE,	//!< 楽曲周年イベントランキング(favorite)
		EVENT_RANK_DRAMA,		//!< ストーリー周年イベントランキング
		EVENT_RANK_SNS,			//!< 生誕イベントランキング
		EVENT_REWARD,			//!< イベント報酬
		EVENT_STORY_VIEW,		//!< イベントストーリー
		MENU_FRIEND,			// ホームフレンド画面
		BINGO_CARD_MAIN,		//!< ビンゴカードメイン
		CAST_TREE,				//!< Cast Tree
		EVENT_RANK_SCORE_VOTE,	//!< 楽曲周年イベントランキング(vote)
		SHOP_ALL_TOP,			//!< ショップTOP
		ITEM_SHOP,				//!< アイテムショップ
		ALBUM_TOP,				//!< キャラクター図鑑TOP
		CAST_TREE_MENU,			//!< キャストアウェイクメイン
		CAST_TREE_REWARD,		//!< キャストアウェイク報酬
		THEATRE,				//!< シアター
		TITLE_LOAD,				//!< タイトル画面(ゲームログイン)
	}
	
	
	// Use this for initialization
	void Awake () {
		// Setup runs in Awake so that cached references exist before other scripts' Start calls
		// Init. ObjectSetting is public and guarded, so an earlier explicit call turns this one
		// into a no-op.
		ObjectSetting();
	}

	//オブジェクト初期設定
	public void ObjectSetting()
	{
		// This guard makes setup run once, even when other code calls it before Awake.
		if( m_isObjectInit ) return;
		
		m_isFuncBtnActive = true;
		
		m_profileCtrl = this.transform.SafeFind("ProfileLayer").GetSafeComponent<ProfileCtrl>();

		GameObject _obj = null;
		_obj = this.transform.FindChild("LeftAnchor/BtnReturnBase").gameObject;
		m_BtnReturnBase = _obj;
		// Keeps the button if SetReturnDelegate already found it before setup ran.
		if( m_BtnReturnObject == null ){
			m_BtnReturnObject = m_BtnReturnBase.transform.FindChild("ButtonReturn").gameObject;
		}
		// The return button and title frame start hidden; Init and InitTitle bring them in with
		// tweens.
		m_BtnReturnBase.SetActive(false);

		_obj = this.transform.FindChild("LeftAnchor/TitleFrameBase").gameObject;
		m_TitleFrameBase = _obj;
		m_TitleFrameBase.SetActive(false);
		// Must match the hidden state just set, or InitUpdate and OpenBtnReturn would skip the
		// show tween.
		m_bReturnEnable = false;

		m_helpBtn = _obj.transform.SafeFind("HelpBtn").GetComponent<UIButtonCustom>();
		m_bingoCheckBtn = _obj.transform.SafeFind("BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		
		_obj = this.transform.FindChild("Bg/Texture").gameObject;
		// Only filled when SetBgAsset has not already found a texture.
		if( m_bgTex == null ){
			m_bgTex = _obj.GetComponent<UITexture>();
		}
		
		_obj = this.transform.FindChild("Footer").gameObject;
		m_FootObject = _obj;
		m_BtnHomeObject = m_FootObject.transform.FindChild("FunctionFrame/BtnHome").gameObject;

		_obj = this.transform.FindChild("Header").gameObject;
		m_HeadObject = _obj;
		m_requestCtrl = m_HeadObject.transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();

		Transform _tfTmp = null;

		// Header.
		m_trHead = _obj.transform;
		
		_tfTmp = m_trHead.SafeFind ("StatusBase/GageAp");
		m_gageAp = _tfTmp.GetSafeComponent<UISprite>();
		_tfTmp = m_trHead.SafeFind ("StatusBase/LabelApRemain");
		m_labelApTime = _tfTmp.GetSafeComponent<UILabel>();
		_tfTmp = m_trHead.SafeFind ("StatusBase/LabelAp");
		m_labelAp = _tfTmp.GetSafeComponent<UILabel>();
		
		_tfTmp = m_trHead.SafeFind ("StatusBase/LabelPresent");
		m_strPresent = _tfTmp.GetSafeComponent<UILabel>();
		
		_tfTmp = m_trHead.SafeFind ("NameBase/LabelLv");
		m_strLv = _tfTmp.GetSafeComponent<UILabel>();
		
		_tfTmp = m_trHead.SafeFind ("NameBase/LabelName");
		m_strName = _tfTmp.GetSafeComponent<UILabel>();
		
		_tfTmp = m_trHead.SafeFind ("NameBase/GageLp");
		m_gageLp = _tfTmp.GetSafeComponent<UISprite>();

		_tfTmp = m_trHead.SafeFind("NameBase/LabelMax");
		m_expMax = _tfTmp.GetSafeComponent<UILabel>();
		
		
		_tfTmp = m_trHead.SafeFind ("EpBase");
		
		m_strEp = _tfTmp.SafeFind("LabelEp").GetSafeComponent<UILabel>();
		
		m_EpObject = _tfTmp.gameObject;
		m_dispEpBase = _tfTmp.GetSafeComponent<DispTweenCtrl>();
		
		
		_tfTmp = m_trHead.SafeFind ("StoneBase/LabelSt");
		m_strStone = _tfTmp.GetSafeComponent<UILabel>();

		_tfTmp = m_trHead.SafeFind("TensionGageBase");
		m_strTp = _tfTmp.SafeFind("LabelTe").GetSafeComponent<UILabel>();
		m_gageTp = _tfTmp.SafeFind("GageTe").GetSafeComponent<UISprite>();
		m_tensionMax = _tfTmp.SafeFind("LabelMax").GetSafeComponent<UILabel>();

		m_TpObject = _tfTmp.gameObject;
		m_dispTensionBase = _tfTmp.GetSafeComponent<DispTweenCtrl>();

		m_dispExp = m_trHead.SafeFind("NameBase/DispExp");
		m_dispExpLabel = m_trHead.SafeFind("NameBase/DispExp/DispExpLabel").GetSafeComponent<UILabel>();

		m_shopBtn = m_trHead.SafeFind("ShopBtnBase").GetSafeComponent<MenuShopBtnCtrl>();
		// Applies the public isShopBtnActive flag, so the value serialized on the component
		// decides the shop button's starting state.
		m_shopBtn.SetActive(isShopBtnActive);
		
		
		// お戻り関数割り当て.
		if( m_changeWorkTable == null ){
			// Created here unless SetChangeWork already made it. The navigation handlers read it
			// without a null check, so it must exist before any click.
			m_changeWorkTable = new Hashtable();
		}
		// 押下時のTween取得.
		TweenPosition[] _tween = m_BtnReturnObject.GetComponents<TweenPosition>();
		
		// If several tweens have tweenGroup 1, the last one found wins.
		foreach(TweenPosition _tp in _tween){
			if(_tp.tweenGroup == 1){
				m_pressDownTp = _tp;
			}
		} 
		
		// Without a FadeFilter child there is no fade-in to wait for, so finished_fadein starts
		// true and Init applies at once. With a filter, OnFinishedFadeIn is registered to release
		// the deferred work.
		Transform _tf = this.transform.FindChild("FadeFilter");
		if( _tf != null ){
			_tf.gameObject.SetActive(true);
			m_fadeFilter = _tf.GetSafeComponent<PanelFadeAction>();
			m_fadeFilter.SetCallback( OnFinishedFadeIn );
			finished_fadein = false;
		}else{
			finished_fadein = true;
		}
		
		//Dialog
		m_menuDialog = this.transform.SafeFind( "MenuDialog" ).GetSafeComponent<MenuDialogCtrl>();
		
		//Function Menu
		m_menuFuncBtnCtrl = this.transform.SafeFind( "Footer/FunctionFrame" ).GetSafeComponent<MenuFunctionBtnCtrl>();
		
		m_webViewWindow = this.transform.SafeFind("WebViewWindow").GetSafeComponent<WebViewWindow>();

		// GUI's Main camera
		m_guiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		
		m_isObjectInit = true;
	}
	
	// Use this for initialization
	void Start () {
		// Badges are first drawn here, after every Awake has run; InitPlayerStateDisp draws them
		// again.
		FooterBadgeCheck();
	}

	// アプリケーションポーズ.
	void OnApplicationPause(bool pauseStatus_)
	{
		// Only resuming triggers a status refresh; going to the background just logs.
		if (pauseStatus_)
		{
			Debug.Log("To Background.");
		}
		else
		{
			Debug.Log("From Background.");

			// ヘッダー非表示なら何もしない.
			if(m_HeadObject.activeSelf == false ){
				return;
			}
			
			// An enabled RequestCtrl counts as a request already running, so a second resume while
			// one is pending does not queue another.
			if( m_requestCtrl.enabled ){
				// リクエスト中.
				return;
			}
			
			// ポーズ解除、リクエスト送信をキック.
			m_requestCtrl.OrderRequest(RequestRenewStatus, OnFinishedRequestRenewStatus, true );
		}
	}
	
	// アプリケーション中断後のリクエスト.
	void RequestRenewStatus()
	{
		// Given to OrderRequest together with OnFinishedRequestRenewStatus. It sends the player
		// state request first and then the basic info request.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true,false,false,true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true,false,false);
	}
	
	// アプリケーション中断後のリクエスト完了.
	void OnFinishedRequestRenewStatus()
	{
		// Recomputes AP from the refreshed state before rescheduling the local notification, which
		// reads the same state.
		SetAp();
		
		// AP回復完全ローカル通知バージョン対応.
		SetLocalApNotification();
	}
	
	// アプリケーション中断後のリクエスト(上層が使用する関数).
	public void RequestRenewStatusOnApplicationPause()
	{
		// Same refresh as on resume, but without the header-visibility check, for callers that
		// handle pausing themselves.
		if( m_requestCtrl.enabled ){
			// リクエスト中.
			return;
		}
		
		// ポーズ解除、リクエスト送信をキック.
		m_requestCtrl.OrderRequest(RequestRenewStatus, OnFinishedRequestRenewStatus, true );
	}

	/// <summary>
	/// ショップボタンを押した時に呼ばれる関数
	/// ショップのTOP画面に遷移する。
	/// </summary>
	public void OnClickShopBtn()
	{
		// Goes through FadeToLoadLevel, so it ignores m_changeWorkTable and is blocked only by
		// m_isFuncBtnActive.
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );
		
		FadeToLoadLevel( LEVEL_ID.SHOP_ALL_TOP );
	}
	
	/// <summary>
	/// ジュエルショップ画面のダイアログを開く
	/// </summary>
	public void OpenJewelShopDialog()
	{
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );
		
		// Looks up the dialog base under MenuDialog on every call instead of caching it.
		MenuDialogBaseCtrl _dialogCtrl = m_menuDialog.transform.SafeFind("MenuDialogBase").GetSafeComponent<MenuDialogBaseCtrl>();
		_dialogCtrl.OpenJewelShop();
	}
	
	/// <summary>
	/// ジュエルボタンの有効、無効を制御する
	/// </summary>
	/// <param name="isActive_">true = active / false = deactive.</param>
	public void JewelShopBtnActive( bool isActive_ )
	{
		// Disabling the UIButton on StoneBase blocks taps on the jewel display while the stone
		// count stays visible.
		m_trHead.SafeFind("StoneBase").GetSafeComponent<UIButton>().enabled = isActive_;
	}

	// EXP押下時表示.
	public void OnPressExp()
	{
		if( Singleton<UserStatus>.GetInstance().playerState == null ){
			return;
		}

		// Shows the EXP still needed: with expMax 120 and exp 30, the label shows the prefix
		// followed by 90.
		m_dispExpLabel.text = "還有" + ( Singleton<UserStatus>.GetInstance().playerState.expMax - Singleton<UserStatus>.GetInstance().playerState.exp ).ToString();
		m_dispExp.gameObject.SetActive(true);
	}
	
	// EXP解除時表示.
	public void OnReleaseExp()
	{
		// Uses the same null check as OnPressExp, so the popup is hidden only when player state
		// exists.
		if( Singleton<UserStatus>.GetInstance().playerState == null ){
			return;
		}

		m_dispExp.gameObject.SetActive(false);
	}
	
	public void FooterBadgeCheck()
	{
		// Leaves every badge unchanged until both player state and badge info are loaded.
		if( Singleton<UserStatus>.GetInstance().playerState == null ){
			return;
		}
		if( Singleton<UserStatus>.GetInstance().badgeInfo == null ){
			return;
		}
		
		PlayerData.BadgeInfo badgeInfo = Singleton<UserStatus>.GetInstance().badgeInfo;
		
		m_menuFuncBtnCtrl.DispBadge( MenuFunctionBtnCtrl.SCENE_ID.MUSICAL, badgeInfo.musical );
		m_menuFuncBtnCtrl.DispBadge( MenuFunctionBtnCtrl.SCENE_ID.DRAMA, badgeInfo.story );
		m_menuFuncBtnCtrl.DispBadge( MenuFunctionBtnCtrl.SCENE_ID.CAST, badgeInfo.awake );
		// The friend flag can only switch the MENU footer badge on here; a false value leaves that
		// badge as it was.
		if( badgeInfo.friend ){
			m_menuFuncBtnCtrl.DispBadge(MenuFunctionBtnCtrl.SCENE_ID.MENU, true );
		}
		
		// The friend badge on the menu dialog follows the flag in both directions.
		m_menuDialog.DispBadge( MenuDialogBaseCtrl.MENU_ID.FRIEND, badgeInfo.friend );

		m_menuFuncBtnCtrl.CheckBadgeDCTCollection();
	}
	
	/// <summary>
	/// CAST & Awakeのバッジチェックを行う
	/// </summary>
	public void FooterBadgeCheckCastAwake()
	{
		m_menuFuncBtnCtrl.CheckBadgeCastAwake();
	}

	/// <summary>
	/// While true, Update calls SetAp every frame so the AP countdown keeps moving. InitUpdate
	/// clears it when the header is hidden.
	/// </summary>
	private bool m_updateAp = false;
	
	/// <summary>
	/// Re-enabling the object turns per-frame AP updates back on, so the countdown is recomputed
	/// instead of showing the value from before it was disabled.
	/// </summary>
	void OnEnable()
	{
		// 無条件で開くと残りAP時間の表示がおかしくなら場合がある.
		m_updateAp=true;
	}
	
	/// <summary>
	/// Derives the shown AP and the time to the next point from Sp, SpMax, SpHealSec and SpTime. It
	/// writes the results back as localSp and remainSec on the shared player state, then draws the
	/// label, gauge and countdown. It returns early while the label or player data is missing.
	/// </summary>
	private void SetAp()
	{
		if(m_labelAp == null){
			return;
		}
		
		if( Singleton<UserStatus>.GetInstance().playerState == null ||
			Singleton<UserStatus>.GetInstance().playerBasic == null ){
			return;
		}

		// 最大値上回っている場合の表示反映レスポンスを良くする為に情報保持.
		if( Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax ){
			Singleton<UserStatus>.GetInstance().playerState.localSp = Singleton<UserStatus>.GetInstance().playerState.Sp;

			string tempString_ = m_tempString;
			if( Singleton<UserStatus>.GetInstance().playerState.Sp > Singleton<UserStatus>.GetInstance().playerState.SpMax ){
				tempString_ = "[FFF100]";
			}else{
				tempString_ = m_tempString;
			}
			m_labelAp.text = tempString_ + Singleton<UserStatus>.GetInstance().playerState.Sp + "/" + m_tempString + Singleton<UserStatus>.GetInstance().playerState.SpMax;
			m_labelApTime.text = string.Format("0:00");
			YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageAp,new Vector2(120,12),1,false);
			return;
		}

		// GetElapSec on SpTime is negated, so elap works as the seconds left until AP is full.
		// When it is not positive, the code treats AP as fully recovered.
		int elap = Utility.GetElapSec( Singleton<UserStatus>.GetInstance().playerState.SpTime ) * -1;

		// 最大値を上回っている場合.
		if( Singleton<UserStatus>.GetInstance().playerState.Sp >= Singleton<UserStatus>.GetInstance().playerState.SpMax ){
			elap = 0;
		}

		int timePerRecover = Singleton<UserStatus>.GetInstance().playerState.SpHealSec;
		int max = Singleton<UserStatus>.GetInstance().playerState.SpMax;
		int maxDiff = max - Singleton<UserStatus>.GetInstance().playerState.Sp;
		int totalRecover = 0;
		int totalRemainSec = 0;
		// Example: Sp 45, SpMax 50, SpHealSec 100, elap 250. ceil(250/100) = 3 points are still
		// missing, so totalRecover = 5 - 3 = 2, sp = 47, and remainSec = 250 % 100 = 50, shown as
		// 0:50. SpHealSec must be nonzero whenever elap is positive, because the modulo is integer
		// arithmetic.
		if(elap>0)
		{
			totalRecover = maxDiff - (int)System.Math.Ceiling((float)elap/(float)timePerRecover);
			totalRemainSec = elap%timePerRecover;
			
		}
		else
		{
			// With no time left, AP has reached the cap, so the whole gap to SpMax is added.
			totalRecover = Singleton<UserStatus>.GetInstance().playerState.SpMax - Singleton<UserStatus>.GetInstance().playerState.Sp;
			totalRemainSec = 0;
		}
		
		int sp = Singleton<UserStatus>.GetInstance().playerState.Sp + totalRecover;

		// Max超過は上限値.
		if( sp > max ){
			sp = max;
		}
		
		Singleton<UserStatus>.GetInstance().playerState.localSp = sp;
		Singleton<UserStatus>.GetInstance().playerState.remainSec = totalRemainSec;

		m_labelAp.text = Singleton<UserStatus>.GetInstance().playerState.localSp + "/" + max;
		// The gauge fraction is localSp over max, for example 47/50 = 0.94. A max of 0 draws an
		// empty gauge instead of dividing by zero.
		if( max > 0 ){
			float _gage = ((float)(Singleton<UserStatus>.GetInstance().playerState.localSp)/(float)max);
			YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageAp,new Vector2(120,12),_gage,false);
		}
		else{
			YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageAp,new Vector2(120,12),0,false);
		}
		
		// remainSec is split into minutes and two-digit seconds, so 125 becomes 2:05. When localSp
		// equals max, the text is forced to 0:00 whatever remainSec holds.
		int min = (int)(totalRemainSec/60);
		int sec = totalRemainSec%60;
		
		// 最大値に達した場合の時間を0:00で表記
		if( Singleton<UserStatus>.GetInstance().playerState.localSp == max )
		{
			m_labelApTime.text = string.Format("0:00");
		}
		else
		{
			m_labelApTime.text = string.Format("{0}:{1:D2}", min, sec);
		}
	}
	
	// ALローカル通知AP対応(完全ローカル).
	public void SetLocalApNotification()
	{
		// Schedules the AP recovery local notification from SpTime only when the option key reads
		// 1 (which is also its value when never saved) and AP is below the cap. At or above the
		// cap, nothing is scheduled here.
		if( Singleton<UserStatus>.GetInstance().playerState == null ||
			Singleton<UserStatus>.GetInstance().playerBasic == null ){
			return;
		}
		// TOP詳細画面オプションPN情報.
		if( PlayerPrefs.GetInt( "OptionPnoteByApRecover", 1 ) == 1
			&& Singleton<UserStatus>.GetInstance().playerState.Sp < Singleton<UserStatus>.GetInstance().playerState.SpMax ){
			pNoteSupport.localSetMessageTheatreAP( Singleton<UserStatus>.GetInstance().playerState.SpTime );
		}
	}
	
	/// <summary>
	/// Overwrites the name label; the next InitUpdate with the header on replaces it from
	/// playerBasic.
	/// </summary>
	public void SetName(string name_)
	{
		m_strName.text = name_;
	}
	
	//タイトル・EP・Tp、リターンを出現させる初期処理
	public void Init(bool _btn_return, bool _header, bool _footer, bool _fadedelay = true)
	{
		// Stores the flags, then applies them at once when _fadedelay is false or the fade-in has
		// already ended. Otherwise set_init_param makes OnFinishedFadeIn replay them, and the EP
		// and TP setters also wait until then. InitBg runs immediately either way, so the
		// background starts loading during the fade.
		Debug.Log("MenuCommonDisp : Init("+_btn_return+","+_header+","+_footer+")");
		if( m_trHead == null ){
			gameObject.SetActive(true);
		}
		
		init_btn_return = _btn_return;
		init_header = _header;
		init_footer = _footer;
		if( !_fadedelay || finished_fadein ){
			InitUpdate();
			set_init_param = false;
		}else{
			set_init_param = true;
		}

		InitBg();
	}
	/// <summary>
	/// True while Init's arguments are waiting for the fade-in. The EP and TP setters read it to
	/// decide whether to apply now or wait.
	/// </summary>
	private bool set_init_param = false;
	
	//初期化の更新処理
	private void InitUpdate()
	{
		bool _btn_return = init_btn_return;
		bool _header = init_header;
		bool _footer = init_footer;
		Debug.Log("MenuCommonDisp : InitUpdate("+_btn_return+","+_header+","+_footer+")");
		if( m_trHead == null ){
			gameObject.SetActive(true);
		}
		
		// Shows only on a change from hidden to shown. Clearing onFinished drops any SetDisable
		// left by an earlier hide, so the header is not switched off when that old tween ends. The
		// first Play sets the direction, ResetToBeginning rewinds to that direction's start, and
		// the second Play runs from there.
		if( m_HeadObject.activeSelf == false && _header ){
			UITweener _tween = m_HeadObject.GetSafeComponent<UITweener>();
			_tween.onFinished.Clear();
			_tween.Play(true);
			_tween.ResetToBeginning();
			_tween.Play(true);
			m_HeadObject.SetActive(true);
		}else if( m_HeadObject.activeSelf == true && _header == false ){
			UITweener _tween = m_HeadObject.GetSafeComponent<UITweener>();
			_tween.Play(false);
			_tween.ResetToBeginning();
			_tween.Play(false);
			
			EventDelegate _ed = new EventDelegate();
			_ed.Set(m_HeadObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			_tween.onFinished.Add(_ed);
		}
		
		
		// The footer follows the same show and hide rules as the header.
		if( m_FootObject.activeSelf == false && _footer ){
			UITweener _tween = m_FootObject.GetSafeComponent<UITweener>();
			_tween.onFinished.Clear();
			_tween.Play(true);
			_tween.ResetToBeginning();
			_tween.Play(true);
			m_FootObject.SetActive(true);
		}else if( m_FootObject.activeSelf == true && _footer == false ){
			UITweener _tween = m_FootObject.GetSafeComponent<UITweener>();
			_tween.Play(false);
			_tween.ResetToBeginning();
			_tween.Play(false);
			
			EventDelegate _ed = new EventDelegate();
			_ed.Set(m_FootObject.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			_tween.onFinished.Add(_ed);
		}
		
		// The return button is checked with m_bReturnEnable rather than activeSelf, so a button
		// still sliding out counts as hidden and can be shown again straight away.
		if( m_bReturnEnable == false && _btn_return ){
			m_bReturnEnable = true;
			UITweener _tween = m_BtnReturnBase.GetSafeComponent<UITweener>();
			_tween.onFinished.Clear();
			_tween.Play(true);
			_tween.ResetToBeginning();
			_tween.Play(true);
			m_BtnReturnBase.SetActive(true);
		}
		else if( m_bReturnEnable == true && _btn_return == false ){
			m_bReturnEnable = false;
			UITweener _tween = m_BtnReturnBase.GetSafeComponent<UITweener>();
			_tween.onFinished.Clear();
			_tween.Play(false);
			_tween.ResetToBeginning();
			_tween.Play(false);
			EventDelegate _ed = new EventDelegate();
			_ed.Set(m_BtnReturnBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			_tween.onFinished.Add(_ed);
		}
		
		// Header values read playerState and playerBasic without null checks, so Init with _header
		// true needs both loaded.
		if( _header ){
		
			m_strLv.text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
			
			float _gageLp = 0;
			// An expMax of 0 shows the LabelMax marker and an empty gauge. Otherwise the gauge is
			// exp/expMax, for example 30/120 = 0.25.
			if(Singleton<UserStatus>.GetInstance().playerState.expMax == 0){
				_gageLp = 0;
				m_expMax.gameObject.SetActive(true);
			}else{
				_gageLp = (float)((float)Singleton<UserStatus>.GetInstance().playerState.exp/(float)Singleton<UserStatus>.GetInstance().playerState.expMax);
				m_expMax.gameObject.SetActive(false);
			}

			m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
			
			YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageLp,new Vector2(120,12),_gageLp,false);
			
			// An empty name falls back to the player id with an ID: prefix.
			if(Singleton<UserStatus>.GetInstance().playerBasic.name == string.Empty){
				m_strName.text = "ID:"+Singleton<UserStatus>.GetInstance().playerBasic.id.ToString();
			}else{
				m_strName.text = Singleton<UserStatus>.GetInstance().playerBasic.name;
			}
			
			int tensionUsed = Singleton<UserStatus>.GetInstance().playerState.tensionUsed;
			// EP text is clamped to 0..9999999, so the label never shows a negative or larger
			// number.
			m_strEp.text = Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.emotional,0,9999999).ToString();
			// The TP count is the number of whole multiples of tensionUsed, and the gauge is the
			// remaining fraction. tension 7 with tensionUsed 3 gives 2 and a gauge of 1/3.
			// tensionUsed 0 shows 0 and an empty gauge.
			if( tensionUsed != 0 ){
				m_strTp.text = (Singleton<UserStatus>.GetInstance().playerState.tension/tensionUsed).ToString();
			}else{
				m_strTp.text = "0";
			}
			
			if( tensionUsed != 0 ){
				float tensionRemain = Singleton<UserStatus>.GetInstance().playerState.tension%tensionUsed;
				float _gageTp = tensionRemain * (1.0f/tensionUsed);
				YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageTp,new Vector2(120,12),_gageTp,false);
			}
			else{
				YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageTp,new Vector2(120,12),0,false);
			}

			// The MAX marker shows only when tension equals tensionLimit exactly.
			if( Singleton<UserStatus>.GetInstance().playerState.tension == Singleton<UserStatus>.GetInstance().playerState.tensionLimit ){
				m_tensionMax.gameObject.SetActive(true);
			}else{
				m_tensionMax.gameObject.SetActive(false);
			}
			
			// SetAp draws AP immediately, and m_updateAp keeps Update redrawing it every frame.
			SetAp();
			m_updateAp = true;

			// AP回復完全ローカル通知バージョン対応.
			SetLocalApNotification();

			m_strPresent.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString();	
		}else{
			// A hidden header needs no AP refresh, so the per-frame SetAp stops.
			m_updateAp = false;
		}
	}

	// 背景の初期化処理
	private void InitBg()
	{
		// Three asset names map to animated prefabs, with YELLOW used for two of them. Any other
		// name is loaded into m_bgTex through TextureAssetCallBack. The load is skipped when the
		// texture already shown has that name, so repeated Init calls do not reload it.
		switch( m_bgAssetName )
		{
		case "cast_bg_common_yellow": CreateBgAnim( BG_ANIM_TYPE.YELLOW ); break;
		case "cast_bg_commn_blue":    CreateBgAnim( BG_ANIM_TYPE.BLUE ); break;
		case "cmn_bg_musical01":	  CreateBgAnim( BG_ANIM_TYPE.YELLOW ); break;
		default:
			if( m_bgTex != null ){
				
				if( m_bgTex.mainTexture && m_bgTex.mainTexture.name.CompareTo(m_bgAssetName) == 0 ){
					return;
				}
				// The loader is kept in m_bgCb, and OnFinishedLoadBgTex is its completion
				// callback.
				m_bgCb = new TextureAssetCallBack( ref m_bgTex, m_bgAssetName, OnFinishedLoadBgTex );
				m_bgTex.enabled = true;
			}				
			break;
		}		
	}
	
	/// <summary>
	/// 背景読み込みが完了
	/// </summary>
	/// <param name="tex_">Tex.</param>
	public void OnFinishedLoadBgTex( UITexture tex_ )
	{
		// Switches the loaded background to the named shader; Shader.Find returns null when that
		// shader is not included in the build.
		tex_.shader = Shader.Find ("Unlit/ChromaPack Opaque");
	}	
	
	/// <summary>
	/// 背景にアニメーションをさせる
	/// </summary>
	private void CreateBgAnim( BG_ANIM_TYPE type_ )
	{
		// Without a background texture there is no parent to attach the animation to, so nothing
		// is created.
		if( m_bgTex == null ){ return; }
		
		// The static texture is hidden first, even when the early return below keeps the existing
		// animation.
		m_bgTex.transform.gameObject.SetActive(false);
		
		// 以前のアニメーションがあれば破棄する
		if( m_bgAnimObj != null )
		{
			// Names match only when the same asset name is requested again. Two names that map to
			// the same prefab still cause a rebuild.
			if( m_bgAssetName == m_bgAnimObj.name ){ return; }
			
			Destroy( m_bgAnimObj.gameObject );
		}
		
		// 指定の背景アニメーションを生成
		GameObject bg_ = null;
		switch( type_ )
		{
		case BG_ANIM_TYPE.YELLOW:
			bg_ = (GameObject)Instantiate( Resources.Load("DORVELIO/Common/Bg/BgIdle1") );
			break;
			
		case BG_ANIM_TYPE.BLUE:
			bg_ = (GameObject)Instantiate( Resources.Load("DORVELIO/Common/Bg/BgIdle2") );
			break;
		}
		
		// 背景アニメーションを生成し、調整
		Transform tfParent_ = m_bgTex.transform.parent;
		bg_.transform.parent = tfParent_;
		bg_.transform.localScale = Vector3.one;
		bg_.transform.localPosition = Vector3.zero;
		// The early-return comparison above depends on naming the instance after the asset.
		bg_.name = m_bgAssetName;
		
		bg_.SetActive(true);
		
		m_bgAnimObj = bg_.transform;
	}
	
	
	//タイトル表示設定
	public void InitTitle(bool _enable,string _label="", bool _fadedelay = true)
	{
		// Uses the same deferral as Init: it applies now when _fadedelay is false or the fade-in
		// has ended. Otherwise OnFinishedFadeIn replays it after InitUpdate, so the title position
		// sees the final return-button state.
		init_title_enable = _enable;
		init_title_label = _label;
		if( !_fadedelay || finished_fadein ){
			InitTitleUpdate();
			set_init_title_param = false;
		}else{
			set_init_title_param = true;
		}
	}
	/// <summary>
	/// True while InitTitle's arguments are waiting for the fade-in.
	/// </summary>
	private bool set_init_title_param = false;
	
	//タイトル初期化の更新処理
	private void InitTitleUpdate()
	{
		bool _enable = init_title_enable;
		string _label = init_title_label;
		if( _enable ){
			OpenTitleFrame();
			// A null or empty label keeps the current text. The label tween replays only when the
			// text actually changes.
			if( _label != null && _label != string.Empty ){
				GameObject _obj = m_TitleFrameBase.transform.FindChild("TitleFrame/TitleLabel").gameObject;
				UILabel _title = _obj.GetSafeComponent<UILabel>();
				if( _title.text != _label ){
					_title.text = _label;
					UITweener _tween = _obj.GetSafeComponent<UITweener>();
					_tween.PlayForward();
					_tween.ResetToBeginning();
					_tween.PlayForward();
				}
			}
		}else{
			CloseTitleFrame();
		}
	}
	

	/// <summary>
	/// EP,Tp,Apの初期化処理
	/// </summary>
	public void InitPlayerStateDisp()
	{
		{
			// Redraws the header from player state whatever the header's visibility or the fade
			// state, using the same EXP, TP and AP rules as InitUpdate, and ends with
			// FooterBadgeCheck.
			m_strLv.text = Singleton<UserStatus>.GetInstance().playerState.level.ToString();
			
			float _gageLp = 0;
			if(Singleton<UserStatus>.GetInstance().playerState.expMax == 0){
				_gageLp = 0;
				m_expMax.gameObject.SetActive(true);
			}else{
				_gageLp = (float)((float)Singleton<UserStatus>.GetInstance().playerState.exp/(float)Singleton<UserStatus>.GetInstance().playerState.expMax);
				m_expMax.gameObject.SetActive(false);
			}

			m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();

			YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageLp,new Vector2(120,12),_gageLp,false);
			
			m_strName.text = Singleton<UserStatus>.GetInstance().playerBasic.name;

			m_strEp.text = Mathf.Clamp(Singleton<UserStatus>.GetInstance().playerState.emotional, 0, 9999999).ToString();
			
			int tensionUsed = Singleton<UserStatus>.GetInstance().playerState.tensionUsed;
			
			if( tensionUsed != 0 ){
				m_strTp.text = (Singleton<UserStatus>.GetInstance().playerState.tension/tensionUsed).ToString();
			}else{
				m_strTp.text = "0";
			}
			
			if( tensionUsed != 0 ){
				float tensionRemain = Singleton<UserStatus>.GetInstance().playerState.tension%tensionUsed;
				float _gageTp = tensionRemain * (1.0f/tensionUsed);
				YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageTp,new Vector2(120,12),_gageTp,false);
			}else{
				YmCmnLib.GetInstance().SpriteUVScaleNGUI(m_gageTp,new Vector2(120,12),0,false);
			}
			
			if( Singleton<UserStatus>.GetInstance().playerState.tension == Singleton<UserStatus>.GetInstance().playerState.tensionLimit ){
				m_tensionMax.gameObject.SetActive(true);
			}else{
				m_tensionMax.gameObject.SetActive(false);
			}
			
			SetAp();
			// Turns on the per-frame AP redraw here even when the header is hidden.
			m_updateAp = true;

			// AP回復完全ローカル通知バージョン対応.
			SetLocalApNotification();

			m_strPresent.text = Singleton<UserStatus>.GetInstance().playerState.giftSendNum.ToString();
			
			FooterBadgeCheck();
		}
	}

	/// <summary>
	/// 所持ジュエル表示更新
	/// </summary>
	public void RenewDispStoneNum()
	{
		// Does nothing until setup has found the label.
		if( m_strStone != null ){
			m_strStone.text = Singleton<UserStatus>.GetInstance().playerState.jewel.ToString();
		}
	}
	
	/// <summary>
	/// プレゼント数表示更新
	/// </summary>
	public void RenewPresentNum(int dec_ = 0)
	{
		// dec_ only changes the number shown: giftSendNum 5 with dec_ 2 shows 3 and leaves
		// giftSendNum at 5.
		int _num = Singleton<UserStatus>.GetInstance().playerState.giftSendNum;
		_num -= dec_;
		m_strPresent.text = _num.ToString();
	}

	//EP表示の有り無し
	public void SetHeaderEpDisp(bool _flag)
	{
		// The flag is always stored. It is applied now unless Init is waiting for the fade-in, in
		// which case OnFinishedFadeIn applies it.
		init_epdisp_flag = _flag;
		if( !set_init_param ){
			SetHeaderEpDispUpdate();
		}
	}
	/// <summary>
	/// Defaults to true, so EP stays visible if SetHeaderEpDisp is never called.
	/// </summary>
	private bool init_epdisp_flag = true;
	public void SetHeaderEpDispUpdate()
	{
		bool _flag = init_epdisp_flag;
		// While the header is inactive, the show or hide tween does not run; only the flag below
		// is recorded.
		if( m_HeadObject.activeSelf ){
			if( _flag ){
				m_dispEpBase.Show();
			}else{
				m_dispEpBase.Hide();
			}
		}
		// Recorded even while the header is hidden, because SetHeaderTpDispUpdate reads it to
		// place the TP block.
		m_bHeaderEpEnable = _flag;
	}

	// TP表示の有り無し
	public void SetHeaderTpDisp(bool _flag)
	{
		// Uses the same store-then-apply rule as SetHeaderEpDisp. init_tpdisp_flag starts false,
		// so TP stays hidden until it is requested.
		init_tpdisp_flag = _flag;
		if( !set_init_param ){
			SetHeaderTpDispUpdate();
		}
	}
	public void SetHeaderTpDispUpdate()
	{
		bool _flag = init_tpdisp_flag;
		if( m_HeadObject.activeSelf ){
			if( _flag ){
				// The TP block goes to x 275 next to a visible EP block, or to x 480 when EP is
				// off. Tweens in group 0 end there and the others start there, so showing and
				// hiding both use that spot. Run this after the EP update, as OnFinishedFadeIn
				// does.
				float _x = 0;
				if( m_bHeaderEpEnable ){
					_x = 275;
				}else{
					_x = 480;
				}

				TweenPosition[] tweens = m_TpObject.GetComponents<TweenPosition>();
				foreach(TweenPosition tt in tweens){
					if(tt.tweenGroup == 0){
						tt.to.x = _x;
					}else{
						tt.from.x = _x;
					}
				}

				m_dispTensionBase.Show();
			}else{
				m_dispTensionBase.Hide();
			}
		}
	}
	
	// リターンボタンの表示
	public void OpenBtnReturn(){
		// m_bReturnEnable is updated here, so later Init calls compare against this state.
		if( !m_bReturnEnable ){
			m_bReturnEnable = true;
			UITweener _tween = m_BtnReturnBase.GetSafeComponent<UITweener>();
			// Clearing onFinished removes a pending SetDisable from a close that is still playing,
			// so the button is not switched off after being reopened.
			_tween.onFinished.Clear();
			_tween.PlayForward();
			_tween.ResetToBeginning();
			_tween.PlayForward();
			m_BtnReturnBase.SetActive(true);
		}
	}

	// リターンボタンの非表示
	public void CloseBtnReturn(){
		if( m_bReturnEnable ){
			m_bReturnEnable = false;
			UITweener _tween = m_BtnReturnBase.GetSafeComponent<UITweener>();
			// SetDisable is added as a one-shot delegate, so it fires when this reverse slide ends
			// and is then removed.
			_tween.PlayReverse();
			_tween.ResetToBeginning();
			_tween.PlayReverse();
			EventDelegate _ed = new EventDelegate();
			_ed.Set(m_BtnReturnBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			EventDelegate.Add(_tween.onFinished, _ed, true);
		}
	}
	
	// タイトルの表示
	public void OpenTitleFrame(){
		// Slides from wherever the frame is now: to x 0 when the return button is on, or x -110
		// when it is off, keeping y. Call it after the return-button state is settled, because
		// m_bReturnEnable picks the target.
		m_TitleFrameBase.SetActive(true);
		
		TweenPosition _tween = m_TitleFrameBase.GetSafeComponent<TweenPosition>();
		// Clearing onFinished cancels a SetDisable left by CloseTitleFrame.
		_tween.onFinished.Clear();

		_tween.SetStartToCurrentValue();
		if(m_bReturnEnable){
			_tween.to     = new Vector3(0,m_TitleFrameBase.transform.localPosition.y,0);
		}else{
			_tween.to     = new Vector3(-110,m_TitleFrameBase.transform.localPosition.y,0);
		}
		_tween.ResetToBeginning();
		_tween.PlayForward();
		
	}
	// タイトルの削除
	public void CloseTitleFrame(){
		// Slides to x -340 from the current position and then deactivates through a one-shot
		// SetDisable; does nothing if the frame is already inactive.
		if( m_TitleFrameBase.activeSelf ){
			TweenPosition _tween = m_TitleFrameBase.GetSafeComponent<TweenPosition>();
			_tween.SetStartToCurrentValue();
			_tween.to     = new Vector3(-340,m_TitleFrameBase.transform.localPosition.y,0);
			_tween.ResetToBeginning();
			_tween.PlayForward();
			
			EventDelegate _ed = new EventDelegate();
			_ed.Set(m_TitleFrameBase.GetSafeComponent<ActiveCtrl>(), "SetDisable");
			EventDelegate.Add(_tween.onFinished, _ed, true);
		}
	}

	public bool GetIsReceivedAssets()
	{
		// True once the background UITexture has a texture assigned; the animated background is
		// not considered.
		if( m_bgTex.mainTexture == null ){
			return false;
		}
		return true;
	}
	
	// Update is called once per frame
	void Update () {
		// The per-frame AP redraw keeps the countdown moving while the header is shown.
		if( m_updateAp){
			SetAp();
		}
		
		// 戻るキー押下時アクション.
		if( Input.GetKeyDown( KeyCode.Escape ) 
			&& m_guiCamera != null
			&& !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false)
			&& !SystemDialogController.GetInstance().IsActiveDialog() )
		{
			// Escape acts only when there is a GUI camera, no request in flight and no system
			// dialog open. The return button takes priority over the home button. Each is pressed
			// only if a UI raycast at its screen position hits its own collider, so a button
			// covered by another widget is not triggered.
			if( m_BtnReturnObject != null
				&& m_BtnReturnObject.activeInHierarchy
				&& m_bReturnEnable
				)
			{
				// 戻るボタン有効なら戻るボタンを検出.
				Vector3 pos = m_guiCamera.WorldToScreenPoint( m_BtnReturnObject.transform.position );
				if (UICamera.Raycast(pos) && UICamera.lastHit.collider == m_BtnReturnObject.collider){
					m_BtnReturnObject.SendMessage("OnClick");
				}
			}else if( m_BtnHomeObject != null
				&& m_BtnHomeObject.activeInHierarchy
				)
			{
				Vector3 pos = m_guiCamera.WorldToScreenPoint( m_BtnHomeObject.transform.position );
				if (UICamera.Raycast(pos) && UICamera.lastHit.collider == m_BtnHomeObject.collider){

					//ホーム画面で戻るキーを押した場合はアプリを終了する。
					if(m_nowLevel == LEVEL_ID.MENU)
					{
						// Escape on the Home level asks for confirmation, and only the OK choice
						// quits the application; cancel has no callback.
						SystemDialogController.GetInstance().Open("確認","結束程式");
			            SystemDialogController.GetInstance().SetBtn(
			            			"取消",null
			            			,"OK",new SystemDialogController.CallBack(()=>{Application.Quit();})
			                        );
					}
					else{
						// ホーム画面に戻る.
						SetChangeHome ();
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Adds the target method to the return button's onClick, plus OnPressReturn when a press tween
	/// exists. Nothing is cleared first, so each call adds another handler. The button is looked up
	/// here if setup has not run yet.
	/// </summary>
	public void SetReturnDelegate( MonoBehaviour _target, string _func){
		EventDelegate _ed = new EventDelegate();
		_ed.Set(_target, _func);
		if( m_BtnReturnObject == null ){
			m_BtnReturnObject = this.transform.FindChild("LeftAnchor/BtnReturnBase/ButtonReturn").gameObject;
		}
		EventDelegate.Add(m_BtnReturnObject.GetComponent<UIButtonCustom>().onClick,_ed);
		
		if( m_pressDownTp != null )
		{
			EventDelegate.Add(m_BtnReturnObject.GetComponent<UIButtonCustom>().onClick, OnPressReturn );
		}
	}
	
	/// <summary>
	/// Relies on m_pressDownTp being set; SetReturnDelegate wires this method in only in that case.
	/// </summary>
	public void OnPressReturn(){
		m_pressDownTp.ResetToBeginning();
		m_pressDownTp.PlayForward();
	}
	
	/// <summary>
	/// 選択している機能ボタンを移行先に切り替える
	/// </summary>
	/// <param name="id_">Identifier.</param>
	public void SetActiveFuncButton(MenuFunctionBtnCtrl.SCENE_ID id_)
	{
		// Only changes which footer button is highlighted; no transition happens.
		m_menuFuncBtnCtrl.Change(id_);
	}
	
// ====================================================================================

	public void SetChangeWork(LEVEL_ID levelName_,EventDelegate.Callback cb_)
	{
		// Rebuilds the callback as a target plus a method name, so cb_ must be an instance method
		// on a MonoBehaviour or the cast throws. Hashtable.Add throws when the level already has
		// an entry, so each level can be overridden only once on this instance.
		EventDelegate _ed = new EventDelegate();
		_ed.Set((MonoBehaviour)cb_.Target, cb_.Method.Name);
		if( m_changeWorkTable == null ){
			m_changeWorkTable = new Hashtable();
		}
		m_changeWorkTable.Add(levelName_,_ed);
	}

	public void OpenProfileOwn(){
		m_profileCtrl.Setting();
	}

	public void OpenProfileFriend(PlayerData.Friend fdata_){
		m_profileCtrl.Setting(fdata_);
	}
	
// ====================================================================================
	// お戻りボタンからの処理は直下で処理を記載
	
	//ビンゴ
	public void SetChangeBingo()
	{
		// This pattern is shared by the handlers below: stop when function buttons are off,
		// optionally play the click sound, then run the level's override from m_changeWorkTable or
		// fall back to ExecFadeOut for that level. Bingo plays no sound.
		if (!m_isFuncBtnActive)
			return;
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.BINGO_CARD_MAIN ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.BINGO_CARD_MAIN );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.BINGO_CARD_MAIN];
			_ed.Execute();
		}
	}
	
	//ガシャ
	public void OnClickGacha(){
		// サウンド追加.
		if (!m_isFuncBtnActive)
			return;
		
		// The OnClick variants always play the sound; the SetChange variants let callers mute it
		// with isMuteSE.
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.GACHA ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.GACHA );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.GACHA];
			_ed.Execute();
		}
	}
	public void SetChangeGacha(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.GACHA ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.GACHA );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.GACHA];
			_ed.Execute();
		}
	}
	/// <summary>
	/// The ChangeLevel methods load scenes directly, with no fade and no history update;
	/// OnFinishedFadeOut calls them after recording history.
	/// </summary>
	public void ChangeLevelGacha()
	{
		Application.LoadLevel("GachaMain");
	}
	
	//サンプル.
	public void ChangeLevelSample(){
		Application.LoadLevel("Sample");
	}

	//曲選択.
	public void OnClickMusicSel(){
		// サウンド追加.
		if (!m_isFuncBtnActive)
			return;
		
		AdxSoundManager.GetInstance(true).PlayAdx (AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false);
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.SELRHTHM ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.SELRHTHM );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.SELRHTHM];
			_ed.Execute();
		}
	}
	public void SetChangeMusicSel(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.SELRHTHM ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.SELRHTHM );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.SELRHTHM];
			_ed.Execute();
		}
	}
	public void ChangeLevelMusicSel()
	{
		// チュートリアルタイプを切り替える	
		if( Input.GetKey( KeyCode.Alpha2 ) ){ Rhythm.RhythmRamData.GetInstance().tutorialType = 2; }
		// Holding 2 or 3 while this runs sets tutorialType to that number; with both held, 3 wins
		// because it is checked last.
		if( Input.GetKey( KeyCode.Alpha3 ) ){ Rhythm.RhythmRamData.GetInstance().tutorialType = 3; }
		
		Application.LoadLevel("SelRhythm");
	}
	
	//ミュージックリズム
	public void SetChangeMusicPlay(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.RHTHM ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.RHTHM );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.RHTHM];
			_ed.Execute();
		}
	}
	public void ChangeLevelMusicPlay()
	{
		Application.LoadLevel("Rhythm");
	}

	public void OnClickStorySel(){
		// サウンド追加.
		if (!m_isFuncBtnActive)
			return;
		
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.STORY_MAIN ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.STORY_MAIN );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.STORY_MAIN];
			_ed.Execute();
		}
	}
	public void SetChangeStorySel(bool isMuteSE = false)
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.STORY_MAIN ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.STORY_MAIN );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.STORY_MAIN];
			_ed.Execute();
		}
	}
	public void ChangeLevelStoryMain()
	{
		Application.LoadLevel("StoryMain");
	}

	public void OnClickDeckMenu(){
		// サウンド追加.
		if (!m_isFuncBtnActive)
			return;
		
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.DECK_MENU ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.DECK_MENU );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.DECK_MENU];
			_ed.Execute();
		}
	}
	public void SetChangeDeckMenu(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.DECK_MENU ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.DECK_MENU );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.DECK_MENU];
			_ed.Execute();
		}
	}
	public void ChangeLevelDeckMenu()
	{
		Application.LoadLevel("CardMain");
	}

	public void SetChangeFriend(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.FRIEND ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.FRIEND );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.FRIEND];
			_ed.Execute();
		}
	}
	/// <summary>
	/// The friend and option screens share the EtcMenu scene; currentModeType, set before loading,
	/// selects which one opens.
	/// </summary>
	public void ChangeLevelFriend(){
		Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.FRIEND;
		Application.LoadLevel("EtcMenu");
	}

	public void SetChangeOptionMenu(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.OPTION_MENU ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.OPTION_MENU );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.OPTION_MENU];
			_ed.Execute();
		}
	}
	public void ChangeLevelOptionMenu(){
		Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
		Application.LoadLevel("EtcMenu");
	}

	public void SetChangeEventReward(bool isMuteSE = false){
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.EVENT_REWARD ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.EVENT_REWARD );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.EVENT_REWARD];
			_ed.Execute();
		}
	}
	public void ChangeLevelEventReward(){
		Application.LoadLevel("EventReward");
	}
	public void ChangeLevelEventStoryView(){
		Application.LoadLevel("EventStoryView");
	}

	/// <summary>
	/// Home uses the same override check, so a scene can take over the home button by registering a
	/// MENU entry.
	/// </summary>
	public void OnClickHome()
	{
		// サウンド追加.
		if (!m_isFuncBtnActive)
			return;
		
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.MENU ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.MENU );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU];
			_ed.Execute();
		}
	}
	public void SetChangeHome(bool isMuteSE = false)
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.MENU ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.MENU );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU];
			_ed.Execute();
		}
	}
	public void ChangeLevelHome(){
		Application.LoadLevel("Home");
	}

	public void OnClickTheatre(){
		// サウンド追加.
		if (!m_isFuncBtnActive)
			return;
		
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );

		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.THEATRE ) )
		{
			ExecFadeOut( LEVEL_ID.THEATRE );
		} else {
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.THEATRE];
			_ed.Execute();
		}
	}
	public void SetChangeTheatre(bool isMuteSE = false)
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.THEATRE ) )
		{
			ExecFadeOut( LEVEL_ID.THEATRE );
		} else {
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.THEATRE];
			_ed.Execute();
		}
	}
	/// <summary>
	/// Sends the player to the tutorial scene while MiniTutorialCtrl reports that the theatre
	/// tutorial is still to be shown.
	/// </summary>
	public void ChangeLevelTheatre()
	{
		// まだシアターチュートリアルを通ってなかったらチュートリアルを挟ませる
		if( MiniTutorialCtrl.IsDispTutorial( MiniTutorialCtrl.TYPE.THEATRE ) ){
			Application.LoadLevel("TutorialTheatre");
		}else{
			Application.LoadLevel("Theatre");
		}
	}
	
	
	public void SetChangeHomeFriend(bool isMuteSE = false)
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.MENU_FRIEND ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.MENU_FRIEND );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.MENU_FRIEND];
			_ed.Execute();
		}
	}
	public void ChangeLevelHomeFriend(){
		Application.LoadLevel("FriendTheatre");
	}
	
	public void SetChangeBackstage(bool isMuteSE = false)
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		if( !m_changeWorkTable.ContainsKey( LEVEL_ID.BACKSTAGE ) )
		{
			//key情報がない場合(通常)
			ExecFadeOut( LEVEL_ID.BACKSTAGE );
		} else {
			//key情報があった場合は、上位に任せる
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.BACKSTAGE];
			_ed.Execute();
		}
	}
	public void ChangeLevelBackstage(){
		Application.LoadLevel("Backstage");
	}

	/// <summary>
	/// Never fades out. It activates the menu dialog, highlights the MENU footer button and runs
	/// the ETC_MENU override if one is registered; without one, only those visual changes happen.
	/// </summary>
	public void OnClickEtcMenu()
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );

		// メニュー展開時に明示的に開く(EtcMenuのStartの後に開く場合があるから)
		m_menuDialog.gameObject.SetActive( true );

		// EtcMenuボタンの見た目を変更しておく
		m_menuFuncBtnCtrl.Change( MenuFunctionBtnCtrl.SCENE_ID.MENU );

		if( m_changeWorkTable.ContainsKey( LEVEL_ID.ETC_MENU ) ){
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
			_ed.Execute();
		}
	}
	public void SetChangeEtcMenu(bool isMuteSE = false)
	{
		if (!m_isFuncBtnActive)
			return;
		
		// サウンド追加.
		if( !isMuteSE )
		{
			AdxSoundManager.GetInstance(true).PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_03", false );
		}
		
		// メニュー展開時に明示的に開く(EtcMenuのStartの後に開く場合があるから)
		m_menuDialog.gameObject.SetActive( true );
		
		// EtcMenuボタンの見た目を変更しておく
		m_menuFuncBtnCtrl.Change( MenuFunctionBtnCtrl.SCENE_ID.MENU );

		if( m_changeWorkTable.ContainsKey( LEVEL_ID.ETC_MENU ) ){
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
			_ed.Execute();
		}
	}
	public void ChangeLevelEtcMenu(){
		Application.LoadLevel("EtcMenu");
	}
	
	// EtcMenuのフルスクリーン画面表示後処理.
	public void OnFinishedMenu()
	{
		// Calls PreviewSet on the footer, then runs the same ETC_MENU override as OnClickEtcMenu.
		m_menuFuncBtnCtrl.PreviewSet();
		
		if( m_changeWorkTable.ContainsKey( LEVEL_ID.ETC_MENU ) ){
			EventDelegate _ed = (EventDelegate)m_changeWorkTable[LEVEL_ID.ETC_MENU];
			_ed.Execute();
		}
	}
	
	public void ChangeLevelAlbum(){
		Application.LoadLevel("Album");
	}

	public void ChangeLevelTrophy(){
		Application.LoadLevel("Trophy");
	}
	
	public void ChangeLevelGoodsShop(){
		Application.LoadLevel("GoodsShop");
	}

	public void ChangeLevelCharaProfile(){
		Application.LoadLevel("CharaProfile");
	}
	
	public void ChangeLevelItemSelect(){
		Application.LoadLevel("ItemSelect");
	}
	
	public void ChangeLevelRewardQuest(){
		Application.LoadLevel("RewardQuest");
	}


	/// <summary>
	/// The event top screens share the EventAllTop scene; the static topMode set before loading
	/// selects score, drama or SNS.
	/// </summary>
	public void ChangeLevelEventTopScore(){
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.SCORE;
		Application.LoadLevel("EventAllTop");
	}
	public void ChangeLevelEventTopDrama(){
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.DRAMA;
		Application.LoadLevel("EventAllTop");
	}
	public void ChangeLevelEventTopSns(){
		EventAllTopController.topMode = EventAllTopController.EVENT_TOP_MODE.SNS;
		Application.LoadLevel("EventAllTop");
	}
	
	public void ChangeLevelPresentBox(){
		Application.LoadLevel("PresentBox");
	}
	/// <summary>
	/// The ranking screens share the EventAllRanking scene; the rank mode is set before the load.
	/// </summary>
	public void ChangeLevelEventRankScore(){
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.SCORE_PT);
		Application.LoadLevel("EventAllRanking");
	}
	public void ChangeLevelEventRankScoreFavorite(){
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.FAVORITE_PT);
		Application.LoadLevel("EventAllRanking");
	}
	public void ChangeLevelEventRankScoreVote(){
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.VOTE_PT);
		Application.LoadLevel("EventAllRanking");
	}
	public void ChangeLevelEventRankDrama(){
		EventAllRankingController.SetRankMode(EventAllRankingController.RANK_MODE.DRAMA_PT);
		Application.LoadLevel("EventAllRanking");
	}
	public void ChangeLevelEventRankSns(){
		Application.LoadLevel("EventAllTop");
	}
	public void ChangeLevelBingoCardMain(){
		Application.LoadLevel("BingoCardMain");
	}
	
	public void ChangeLevelCastTree(){
		Application.LoadLevel("CastTree");
	}
	
	public void ChangeLevelShopAllTop(){
		Application.LoadLevel("ShopAllTop");
	}
	public void ChangeLevelItemShop(){
		Application.LoadLevel("ItemShop");
	}
	public void ChangeLevelAlbumTop(){
		Application.LoadLevel("AlbumTop");
	}
	
	public void ChangeLevelCastTreeMenu(){
		Application.LoadLevel("CastTreeMenu");
	}
	public void ChangeLevelCastTreeReward(){
		Application.LoadLevel("CastTreeReward");
	}
	
	public void ChangeLevelTitleLoad(){
		// スキップタイトル設定.
		TitleController.SetSkipTitleMain();
		Application.LoadLevel("Title");
	}
	
// ====================================================================================

	public void OnFinishedFadeIn()
	{
		// Fade filter callback. It replays deferred Init work, running EP before TP because TP
		// placement reads the EP flag. The title comes after InitUpdate so it sees the
		// return-button state. From then on nothing is deferred, since finished_fadein stays true.
		if( set_init_param ){
			InitUpdate();
			SetHeaderEpDispUpdate();
			SetHeaderTpDispUpdate();
		}
		if( set_init_title_param ){
			InitTitleUpdate();
		}
		finished_fadein = true;
		
		set_init_param = false;
		set_init_title_param = false;
	}
	
	/// <summary>
	/// フッター機能ボタンを押せるようにする
	/// </summary>
	/// <param name="flag_">true = active / false = deactive.</param>
	public void SetFuncBtnActive( bool flag_ )
	{
		// Turning it off blocks every navigation handler and ExecFadeOut, including Escape-to-home
		// through SetChangeHome.
		m_isFuncBtnActive = flag_;
	}
	
	/// <summary>
	/// Records the target and starts the fade with OnFinishedFadeOut as the completion callback.
	/// Without a fade filter, the whole transition runs within this call.
	/// </summary>
	private void ExecFadeOut( LEVEL_ID next_ )
	{
		if (!m_isFuncBtnActive)
			return;
		
		m_nextLevel = next_;
		
		if( m_fadeFilter == null ){
			// フェードフィルターがない場合.
			OnFinishedFadeOut();
		}else{
			m_fadeFilter.Begin(0,1,0.2f,new EventDelegate.Callback(OnFinishedFadeOut));
		}
	}
	
	/// <summary>
	/// Public entry point that skips m_changeWorkTable and the click sound but still respects
	/// m_isFuncBtnActive.
	/// </summary>
	public void FadeToLoadLevel(LEVEL_ID id_){
		ExecFadeOut (id_);
	}

	/// <summary>
	/// 前のシーンへ遷移する
	/// </summary>
	public void FadeToLoadPrevLevel(){

		// Returns to m_prevLevel. An event top screen is revisited only while the event is enabled
		// or in its follow time; otherwise m_prevLevel is reset to MENU and Home loads.
		if( m_prevLevel == LEVEL_ID.EVENT_TOP_DRAMA
				|| m_prevLevel == LEVEL_ID.EVENT_TOP_SCORE
				|| m_prevLevel == LEVEL_ID.EVENT_TOP_SNS )
		{
			if( EventDataAccessor.Common.isEventEnable
				|| (!EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.isFollowTime) )
			{
				ExecFadeOut( m_prevLevel );
			}else{
				// イベント終了後はホームへ.
				m_prevLevel = LEVEL_ID.MENU;
				ExecFadeOut( m_prevLevel );
			}
		}else{
			ExecFadeOut( m_prevLevel );
		}
	}

	//BadgeOff
	private void BadgeOff( LEVEL_ID id_ )
	{
		// Clears the badge tied to the level being entered before its scene loads. DECK_MENU
		// clears the AWAKE badge, and CAST_TREE_MENU hands off to CastTreeMenuBaseMain. Other
		// levels leave badges alone. The listed cases need badgeInfo to be loaded.
		switch ( id_ )
		{
		case LEVEL_ID.SELRHTHM:            Singleton<UserStatus>.GetInstance().badgeInfo.saveSet( PlayerData.BadgeInfo.ID.MUSICAL, false ); break;
		case LEVEL_ID.STORY_MAIN: 		   Singleton<UserStatus>.GetInstance().badgeInfo.saveSet( PlayerData.BadgeInfo.ID.STORY, false ); break;
		case LEVEL_ID.FRIEND: 		 	   Singleton<UserStatus>.GetInstance().badgeInfo.saveSet( PlayerData.BadgeInfo.ID.FRIEND, false ); break;
		case LEVEL_ID.BACKSTAGE:		   Singleton<UserStatus>.GetInstance().badgeInfo.saveSet( PlayerData.BadgeInfo.ID.BACKSTAGE, false ); break;
		case LEVEL_ID.CAST_TREE:		   Singleton<UserStatus>.GetInstance().badgeInfo.saveSet( PlayerData.BadgeInfo.ID.COLLECTION_TREE, false ); break;
		case LEVEL_ID.DECK_MENU:		   Singleton<UserStatus>.GetInstance().badgeInfo.saveSet( PlayerData.BadgeInfo.ID.AWAKE, false ); break;
			
		
		case LEVEL_ID.CAST_TREE_MENU:	CastTreeMenuBaseMain.BadgeOffDCTCollection();	break;
		}
	}
	
	//フェード完了後行き先ロード.
	public void OnFinishedFadeOut()
	{
		// History is updated first: the current level becomes m_prevLevel unless it is a
		// pass-through screen. Example: Home to SHOP_ALL_TOP sets prev to MENU. SHOP_ALL_TOP to
		// ITEM_SHOP leaves prev at MENU, so going back from the item shop returns Home.
		switch(m_nowLevel){
			case LEVEL_ID.CAST_TREE:
			case LEVEL_ID.SHOP_ALL_TOP:
			case LEVEL_ID.ITEM_SHOP:
			case LEVEL_ID.CAST_TREE_MENU:
			case LEVEL_ID.RHTHM:
			case LEVEL_ID.GOODS_SHOP:
				// こいつらは経由するだけで、戻るボタンの遷移先にはしない.
				break;
			default:
				m_prevLevel = m_nowLevel;
				break;
		}
		// m_nowLevel is static, so the new scene's frame starts from this value.
		m_nowLevel = m_nextLevel;
		
		// バッジのoffと同時に遷移を開始
		BadgeOff( m_nextLevel );
		
		// Every LEVEL_ID has a case here. A new level needs a loader method and a case, otherwise
		// the history updates but no scene loads.
		switch(m_nextLevel){
			case LEVEL_ID.SAMPLE:
				ChangeLevelSample();
				break;
			case LEVEL_ID.SELRHTHM:
				ChangeLevelMusicSel();
				break;
			case LEVEL_ID.RHTHM:
				ChangeLevelMusicPlay();
				break;
			case LEVEL_ID.STORY_MAIN:
				ChangeLevelStoryMain();
				break;
			case LEVEL_ID.DECK_MENU:
				ChangeLevelDeckMenu();
				break;
			case LEVEL_ID.FRIEND:
				ChangeLevelFriend();
				break;
			case LEVEL_ID.MENU:
				{
					ChangeLevelHome();
					break;
				}
			case LEVEL_ID.ETC_MENU:
				ChangeLevelEtcMenu();
				break;
			case LEVEL_ID.ALBUM:
				ChangeLevelAlbum();
				break;
			case LEVEL_ID.TROPHY:
				ChangeLevelTrophy();
				break;
			case LEVEL_ID.GACHA:
				ChangeLevelGacha();
				break;
			case LEVEL_ID.GOODS_SHOP:
				ChangeLevelGoodsShop();
				break;
			case LEVEL_ID.CHARA_PROFILE:
				ChangeLevelCharaProfile();
				break;
			case LEVEL_ID.BACKSTAGE:
				ChangeLevelBackstage();
				break;
			case LEVEL_ID.ITEM_SELECT:
				ChangeLevelItemSelect();
				break;
			case LEVEL_ID.REWARD_QUEST:
				ChangeLevelRewardQuest();
				break;
			case LEVEL_ID.OPTION_MENU:
				ChangeLevelOptionMenu();
				break;
			case LEVEL_ID.EVENT_TOP_SCORE:
				ChangeLevelEventTopScore();
				break;
			case LEVEL_ID.EVENT_TOP_DRAMA:
				ChangeLevelEventTopDrama();
				break;
			case LEVEL_ID.EVENT_TOP_SNS:
				ChangeLevelEventTopSns();
				break;
			case LEVEL_ID.PRESENT_BOX:
				ChangeLevelPresentBox();
				break;
			case LEVEL_ID.EVENT_RANK_SCORE:
				ChangeLevelEventRankScore();
				break;
			case LEVEL_ID.EVENT_RANK_SCORE_FAVORITE:
				ChangeLevelEventRankScoreFavorite();
				break;
			case LEVEL_ID.EVENT_RANK_DRAMA:
				ChangeLevelEventRankDrama();
				break;
			case LEVEL_ID.EVENT_RANK_SNS:
				ChangeLevelEventRankSns();
				break;
			case LEVEL_ID.EVENT_REWARD:
				ChangeLevelEventReward();
				break;
			case LEVEL_ID.EVENT_STORY_VIEW:
				ChangeLevelEventStoryView();
				break;
			case LEVEL_ID.MENU_FRIEND:
				ChangeLevelHomeFriend();
				break;
			case LEVEL_ID.BINGO_CARD_MAIN:
				ChangeLevelBingoCardMain();
				break;
			case LEVEL_ID.CAST_TREE:
				ChangeLevelCastTree();
				break;
			case LEVEL_ID.EVENT_RANK_SCORE_VOTE:
				ChangeLevelEventRankScoreVote();
				break;
			case LEVEL_ID.TITLE_LOAD:
				ChangeLevelTitleLoad();
				break;
			
			case LEVEL_ID.SHOP_ALL_TOP:
				ChangeLevelShopAllTop();
				break;
			case LEVEL_ID.ITEM_SHOP:
				ChangeLevelItemShop();
				break;
			case LEVEL_ID.ALBUM_TOP:
				ChangeLevelAlbumTop();
				break;
			case LEVEL_ID.CAST_TREE_MENU:
				ChangeLevelCastTreeMenu();
				break;
			case LEVEL_ID.CAST_TREE_REWARD:
				ChangeLevelCastTreeReward();
				break;
			
			case LEVEL_ID.THEATRE:
				ChangeLevelTheatre();
				break;
			
		}
	}

	/// <summary>
	/// ヘルプボタンの有効化、表示を行う
	/// </summary>
	/// <param name="_callback">Callback.</param>
	public void SetHelpBtnActive( EventDelegate.Callback _callback )
	{
		// Clears earlier handlers first, so only the latest callback runs on a tap.
		m_helpBtn.onClick.Clear();
		EventDelegate.Add( m_helpBtn.onClick, _callback );
		m_helpBtn.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// ヘルプボタンの無効化、非表示を行う
	/// </summary>
	public void SetHelpBtnDeactive()
	{
		m_helpBtn.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// ビンゴ確認ボタンを表示する
	/// </summary>
	public void SetBingoCheckBtnActive()
	{
		// The button is looked up here in case setup has not run; the path is the same one
		// ObjectSetting uses under TitleFrameBase.
		if( m_bingoCheckBtn == null ){
			m_bingoCheckBtn = this.transform.SafeFind("LeftAnchor/TitleFrameBase/BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		}
		
		m_bingoCheckBtn.gameObject.SetActive( true );
	}
	
	/// <summary>
	/// ビンゴ確認ボタンを非表示
	/// </summary>
	public void SetBingoCheckBtnDeactive()
	{
		if( m_bingoCheckBtn == null ){
			m_bingoCheckBtn = this.transform.SafeFind("LeftAnchor/TitleFrameBase/BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		}
		
		m_bingoCheckBtn.gameObject.SetActive( false );
	}
	
	/// <summary>
	/// ビンゴ確認ボタンを押せないようにする
	/// </summary>
	/// <param name="isActive_">true = enable / false = disable.</param>
	public void SetBingoCheckBtnInvalid( bool isActive_ = false )
	{
		if( m_bingoCheckBtn == null ){
			m_bingoCheckBtn = this.transform.SafeFind("LeftAnchor/TitleFrameBase/BingoCheckOpenBtn").GetComponent<UIButtonCustom>();
		}
		
		// Turns off both the collider and the component, so taps are neither received nor handled
		// while the button stays visible.
		m_bingoCheckBtn.transform.GetComponent<BoxCollider>().enabled = isActive_;
		
		m_bingoCheckBtn.enabled = isActive_;
	}
}
