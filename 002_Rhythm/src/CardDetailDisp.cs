/*
 * Drives a card detail dialog: it finds its child widgets once, fills labels, icons and the card
 * texture from a CardData, and lets the player page through a list of cards with arrows or flicks.
 * Callers run Init, which runs InitHierarchy, and then Setting or SettingGachaCharaSelect. Every
 * page change goes through SettingInternal. In album mode it fetches the before-awakening,
 * after-awakening and max-parameter variants and lets the tabs pick one; in other modes
 * CardDataSetting renders the card directly. The buy, lock and show-type buttons pass a
 * RequestCallbackType to the coroutine the caller supplied, and closing fades the dialog out with
 * its TweenAlpha before destroying it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CardDetailDisp : MonoBehaviour {
	private readonly static Color DefaultLevelLabelColor = Color.black;
	private readonly static Color OverLimitLevelLabelColor = new Color32( 255, 255,   0, 255 );
	private readonly static Color OverLimitLevelLabelEffectColor = new Color32( 152,  35,  75, 255);

	/// <summary>
	/// Coroutine supplied by the caller that handles a button request. PressBtnInternal yields on
	/// it, so the dialog waits for it before deciding whether to close. It is stored only when
	/// Setting receives one, and only then are the buy, lock and special buttons switched on.
	/// </summary>
	public delegate IEnumerator onRequestCoroutine( RequestCallbackType rct );
	private onRequestCoroutine m_onRequestCoroutine = null;

	private TextureAssetCallBackCustom m_TextureAssetCallBackCustom = new TextureAssetCallBackCustom();

	public Transform HeaderFrame;				//ヘッダーフレーム
	public Transform MainFrame;					//メインフレーム
	public TabButtonManager TabButtonMng;		//タブ切揺り位置
	private Transform DetailFrame = null;
	private Transform VoiceFrame = null;
	private Transform DramaFrame = null;
	private Transform VoicePlayer = null;
	private Transform CastOptionFrame = null;	//演員オプションフレーム
	private Transform AlbumOptionFrame = null;	//アルバムオプションフレーム
	private Transform GachaOptionFrame = null;	//ガチャ出演選択オプションフレーム
	/// <summary>
	/// Indexed by LABEL_LIST_ID cast to int, so the inspector array must hold the labels in exactly
	/// the enum's order, with at least as many entries as the enum has members.
	/// </summary>
	public UILabel[] LabelList = null;

	public enum DetailType
	{
		NONE = 0,
		DEFAULT,
		CAST,
		ALBUM,
		GACHA_SELECT,

	}
	/// <summary>
	/// NONE means InitHierarchy has not yet stored a type; once a type other than NONE is stored,
	/// later InitHierarchy calls return at once.
	/// </summary>
	private DetailType m_detailType = DetailType.NONE;

	enum LABEL_LIST_ID
	{
		NAME = 0,
		LV_NOW,
		LV_MAX,
		LV_UP,
		PERFORM,
		PERFORM_UP,
		STAMINA,
		STAMINA_UP,
		LOVE_LV,
		LOVE_UP,
		FRIEND_NOW,
		FRIEND_MAX,
		FRIEND_UP,
		SKL_NAME,
		SKL_LV_NOW,
		SKL_LV_MAX,
		SKL_LV_UP,
		SKL_DETAIL,
		LSKL_NAME,
		LSKL_DETAIL,
		LOCK_BTN_DETAIL,
		SUB_NAME,
		SPECIAL_BTN_DETAIL,
		EVE_BONUS_POINT_UP,
		EVE_BONUS_TICKET_UP,
		LV_TITLE,
		LV_SLASH,
		
	}

	enum RESULT_ANIM_TYPE
	{
		RESULT = 0,
		LEVELUP,
	}

	private UILabel m_TitleLabel;				//タイトルラベル
	private UILabel m_RarityUpLabel;			//レアリティアップ率
	private UITexture m_TexChara;				//キャラクターテクスチャ
	private UISprite m_TypeIcon;				//カードタイプアイコン
	private UISprite m_RarityLabel;				//レアリティアイコン
	private UISprite m_RarityStar;				//レアリティ星アイコン
	private UISprite m_LockIcon;				//カード固定された際のアイコンスプライト
	private UISprite m_LockIconSub;				//カード固定表示用（オプションボタン用）
	private UISprite m_ExpGageSprite;			//経験値ゲージスプライト
	private UISprite m_SkillIcon;				//スキルアイコン
	private UISprite m_LeaderSkillIcon;			//リーダースキルアイコン
	private UISprite m_ShowTypeIcon;			//演出タイプアイコン
	private UISprite m_ShowTypeIconSub;			//演出タイプアイコン（オプションボタン用）
	private UISprite m_SpriteSubIcon;			//サブネームアイコン（シリーズ表示）
	private UISprite m_SpriteEventBonus;		//イベントボーナス表示フレーム
	private UILabel m_LabelEventBonusPointTitle;//イベントボーナス表示ラベル
	private UILabel m_LabelEventBonusTicketTitle;//イベントボーナス表示ラベル
	private GameObject m_CombiCardIcon;			//コンビカードアイコン(連動演出)

	private Transform m_LimitBreakFrame;		//限界突破フレーム
	private UILabel	m_LabelNameSub;				//サブネームラベル
	private UIButtonCustom m_BuyButton;			//購入ボタン
	private UIButtonCustom m_LockButton;		//固定ボタン
	private UIButtonCustom m_SpecialButton;		//演出ボタン
	private UIButton m_ArrowLeftButton;			//フレーム左カーソルボタン
	private UIButton m_ArrowRightButton;		//フレーム右カーソルボタン
	private UIButtonCustom m_GachaCharaSelectButton;		//ガチャ出演者選択ボタン
	private GameObject m_GachaBase;
	//カード表示（テクスチャ）フレーム関連
	private UIButtonCustom m_CardFrameButton;	//カードテクスチャ
	private GameObject m_frontGuardMask;		//ボタン連打防止マスク(カード詳細上から複数回出来るので、それを阻止するため使用）
	private UITexture cardDispTex;				//カードアップ表示テクスチャー
	private List<UITweener> cardDispTweenList;	//カードアップ用UITweenerリスト

	private CardDetailVoice m_cardDetailVoice;	//ボイスウィンドウ
	private CardDetailDrama m_cardDetailDrama;	//ドラマウィンドウ

	/// <summary>
	/// Working copy of the card's isLock value (1 locked, 0 not). CardDataSetting loads it and
	/// OnPressLock flips it before the request is sent, so the button and lock icon change
	/// immediately.
	/// </summary>
	private int m_isLockByLocal;				//固定情報ローカル保持
	/// <summary>
	/// Current page of m_dispCardList; valid only after Setting or SettingGachaCharaSelect has
	/// stored a list and an index.
	/// </summary>
	public CardData DispCardData{ 
		get{
			return m_dispCardList[m_dispCardIndex];
		}
	}
	private List<CardData> m_dispCardList;
	private int m_dispCardIndex = 0;
	//モード切替用
	public enum INFO_MODE
	{
		AWAKE_BEFORE		= 0,
		AWAKE_AFTER,
		ORIGINAL,
		ORIGINAL_MAX,
		SPECIAL,
		DRAMA
	}
	/// <summary>
	/// Filled only in album mode by SettingInternal. CardDataSetting renders one of these instead
	/// of DispCardData when m_infoMode is ORIGINAL_MAX, AWAKE_BEFORE or AWAKE_AFTER.
	/// </summary>
	private CardData m_origMaxCardData = null;
	private CardData m_awakeBefCardData = null;
	private CardData m_awakeAftCardData = null;
	private INFO_MODE m_infoMode = INFO_MODE.ORIGINAL;

	private enum TAB_INFO_MODE
	{
		STATUS = 0,
		VOICE,
		DRAMA,
	}

	public enum RequestCallbackType
	{
		NONE = 0,
		BUY,			//購入する
		BUY_NG,			//購入しようとしたが固定カードなのでキャンセルして固定解除をかける
		BUY_NG2,		//購入しようとしたがデッキに設定中のカードなのでキャンセル
		LOCK,			//固定する
		UNLOCK,			//固定しない
		SPECIAL_SHOW_ON,// 覚醒後演出
		SPECIAL_SHOW_OFF,// 覚醒前演出
		SPECIAL_SHOW_NG,// 演出を変更しようとしたが、カードが覚醒していなかったのでキャンセル
		SPECIAL_SHOW_NG2,// 演出を変更しようとしたが、カードが進化カードなのでキャンセル
		SPECIAL_SHOW_NG3,// 覚醒前演出へ変更しようとしたが、カードが進化前カードなので覚醒後演出になってしまうのでキャンセル
	}
	/// <summary>
	/// True when the shown card's dataId appears in any player deck. It is recomputed on every
	/// render, and a buy attempt is refused with BUY_NG2 while it is set.
	/// </summary>
	private bool m_isDeckCard = false;

	private bool bStartActive;
	private CardDispExtraBaseMain m_extraBaseMain;
	private CardDispMulti m_cardDispMulti;
	private CardDispARBaseMain m_arBaseMain;

	private void Awake()
	{
	}

	//========================================================================
	private void Start()
	{
		// If the creator already called Init with a specific DetailType, this call's InitHierarchy
		// returns early, so the first type stored wins; the reparenting and fade reset still run
		// again.
		Init();	//カードデフォルト表示

	}
	private void Update()
	{
	}
	
	public void OnClickCursor()
	{
		// Both arrows route here: the right arrow moves forward one card and any other sender
		// moves back. m_isChangeAction drops presses while a slide is running.
		if( !m_isChangeAction )
		{
			StartCoroutine( ChangeMainFrame( UIButton.current == m_ArrowRightButton ? 1 : -1 ) );
		}
	}

	public void OnFlickFrameL()
	{
		// Flicks are ignored when only one card is shown; the arrows are hidden then, because
		// Setting enables them only for lists longer than one.
		if( m_dispCardList.Count > 1 && !m_isChangeAction )
		{
			StartCoroutine( ChangeMainFrame( -1 ) );
		}
	}

	public void OnFlickFrameR()
	{
		if( m_dispCardList.Count > 1 && !m_isChangeAction )
		{
			StartCoroutine( ChangeMainFrame( 1 ) );
		}
	}
	
	/// <summary>
	/// Set for the whole of ChangeMainFrame, so cursor and flick input cannot start overlapping
	/// slides.
	/// </summary>
	private bool m_isChangeAction = false;

	public UIButtonCustom GetCardFrameButton()
	{
		return m_CardFrameButton;
	}

	/// <summary>
	/// A clone of MainFrame keeps showing the old card and slides out, while the real MainFrame,
	/// already refilled with the next card, slides in from the opposite side. For moveIndex 1,
	/// moveVec is -1, so MainFrame starts 1148 units right of basePosition and tweens back to it,
	/// while the copy tweens from basePosition to 1148 units left.
	/// </summary>
	private IEnumerator ChangeMainFrame( int moveIndex )
	{
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_09", false );
		
		m_isChangeAction = true;
		int moveVec = moveIndex > 0 ? -1 : 1;

		Vector3 basePosition = MainFrame.transform.localPosition;

		// The clone is taken before SettingInternal runs, so it still holds the outgoing card's
		// widgets.
		GameObject FrameCopy = Instantiate( MainFrame.gameObject ) as GameObject;
		FrameCopy.transform.parent = MainFrame.transform.parent;
		FrameCopy.transform.localScale = Vector3.one;
		FrameCopy.transform.localPosition = basePosition;
		MainFrame.transform.localPosition = basePosition - new Vector3 ( 1148f * moveVec , 0, 0 );
		
		// Adding Count before the modulo keeps the result non-negative when stepping back from
		// index 0. With 3 cards, index 0 and moveIndex -1 give (3 + 0 - 1) % 3 = 2, the last card;
		// stepping forward from index 2 gives 6 % 3 = 0.
		int nextIndex = m_dispCardList.Count + m_dispCardIndex + moveIndex;
		nextIndex %= m_dispCardList.Count;
		SettingInternal( nextIndex );

		TweenPosition _tp = MainFrame.transform.GetSafeComponent<TweenPosition>();
		_tp.from = MainFrame.transform.localPosition;
		_tp.to = basePosition;
		_tp.ResetToBeginning();
		_tp.PlayForward();

		_tp = FrameCopy.transform.GetSafeComponent<TweenPosition>();
		_tp.from = FrameCopy.transform.localPosition;
		_tp.to = basePosition - new Vector3( -1148f * moveVec, 0, 0);
		// Instantiate also copies the tween's callbacks; clearing them stops the clone from
		// running the original frame's finish handlers.
		_tp.onFinished = null;
		_tp.ResetToBeginning();
		_tp.PlayForward();

		// Only the clone's tween is polled. Both tweens start in the same frame, and the clone is
		// destroyed once its slide ends.
		while ( _tp.enabled ) {
			yield return null;
		}

		Destroy( FrameCopy );
	
		yield return null;

		// In album mode, assets no longer referenced are released after the old page's clone has
		// been destroyed.
		if ( m_detailType == DetailType.ALBUM ) {
			AssetbundleLoader.UnloadUnusedAssets();
		}
		
		m_isChangeAction = false;
	}
	
	#region モード設定
	/// <summary>
	/// Looks up every widget the dialog uses by hierarchy path and shows only the option frame that
	/// matches detailType. In album mode the voice and drama wrappers are instantiated and their
	/// wrapper components removed, and the created children are found by their "(Clone)" names. In
	/// every other mode m_cardDetailVoice and m_cardDetailDrama stay null.
	/// </summary>
	public void InitHierarchy( DetailType detailType )
	{
		if ( m_detailType != DetailType.NONE ) {
			return;
		}

		m_detailType = detailType;

		CastOptionFrame = base.transform.SafeFind( "CastOption" );
		AlbumOptionFrame = base.transform.SafeFind( "AlbumOption" );
		GachaOptionFrame = base.transform.SafeFind( "GachaOption" );

		DetailFrame = MainFrame.SafeFind( "InfoFrame/DetailFrame" );
		VoiceFrame = MainFrame.SafeFind( "VoiceFrame" );
		DramaFrame = MainFrame.SafeFind( "DramaFrame" );
		VoicePlayer = MainFrame.SafeFind( "VoicePlayer" );

		m_TitleLabel		= HeaderFrame.SafeFind( "TitleFrameBase/TitleFrame/TitleLabel" ).GetSafeComponent<UILabel>();
		m_TexChara			= MainFrame.SafeFind( "CardFrame/Card/TexChara" ).GetSafeComponent<UITexture>();
		m_RarityUpLabel		= MainFrame.SafeFind( "InfoFrame/NameFrame/UpFrameLabel/UpValueLabel" ).GetSafeComponent<UILabel>();
		m_TypeIcon			= MainFrame.SafeFind( "InfoFrame/NameFrame/ImgType" ).GetSafeComponent<UISprite>();
		m_RarityLabel		= MainFrame.SafeFind( "InfoFrame/NameFrame/ImgRarity" ).GetSafeComponent<UISprite>();
		m_RarityStar		= MainFrame.SafeFind( "InfoFrame/NameFrame/ImgRarityStar" ).GetSafeComponent<UISprite>();
		m_LockIcon			= MainFrame.SafeFind( "CardFrame/Card/ImgLock" ).GetSafeComponent<UISprite>();
		m_LockIconSub		= CastOptionFrame.SafeFind( "LockBtn/ButtonImage/SpriteIcon" ).GetSafeComponent<UISprite>();
		m_ExpGageSprite		= MainFrame.SafeFind( "InfoFrame/DetailFrame/LvFrame/StatusBaseFrame/GaugeExpBase/GaugeExpNow" ).GetSafeComponent<UISprite>();
		m_SkillIcon			= MainFrame.SafeFind( "InfoFrame/DetailFrame/SklFrame/ImgType" ).GetSafeComponent<UISprite>();
		m_LeaderSkillIcon	= MainFrame.SafeFind( "InfoFrame/DetailFrame/LeaderSklFrame/ImgType" ).GetSafeComponent<UISprite>();
		m_ShowTypeIcon		= MainFrame.SafeFind( "CardFrame/Card/ImgShowType" ).GetSafeComponent<UISprite>();
		m_ShowTypeIconSub	= CastOptionFrame.SafeFind( "SpecialBtn/ButtonImage/SpriteIcon" ).GetSafeComponent<UISprite>();
		m_SpriteSubIcon		= MainFrame.SafeFind( "InfoFrame/NameFrame/SpriteSubName/SpriteSubIcon" ).GetSafeComponent<UISprite>();
		m_SpriteEventBonus		= MainFrame.SafeFind( "InfoFrame/DetailFrame/StatusFrame/EventBonusFrame" ).GetSafeComponent<UISprite>();
		m_LabelEventBonusPointTitle		= MainFrame.SafeFind( "InfoFrame/DetailFrame/StatusFrame/EventBonusFrame/LabelPointBonusTitle" ).GetSafeComponent<UILabel>();
		m_LabelEventBonusTicketTitle	= MainFrame.SafeFind( "InfoFrame/DetailFrame/StatusFrame/EventBonusFrame/LabelTicketBonusTitle" ).GetSafeComponent<UILabel>();
		m_CombiCardIcon = MainFrame.SafeFind( "InfoFrame/NameFrame/CombiIcon" ).gameObject;
		m_LimitBreakFrame	= MainFrame.SafeFind( "InfoFrame/DetailFrame/LvFrame/LimitBreakFrame" );
		m_LabelNameSub		= MainFrame.SafeFind( "InfoFrame/NameFrame/SpriteSubName/LabelSubName" ).GetSafeComponent<UILabel>();
		m_BuyButton			= CastOptionFrame.SafeFind( "BuyBtn" ).GetSafeComponent<UIButtonCustom>();
		m_LockButton		= CastOptionFrame.SafeFind( "LockBtn" ).GetSafeComponent<UIButtonCustom>();
		m_SpecialButton		= CastOptionFrame.SafeFind( "SpecialBtn" ).GetSafeComponent<UIButtonCustom>();
		m_GachaCharaSelectButton = GachaOptionFrame.SafeFind( "CharaSelectBtn" ).GetSafeComponent<UIButtonCustom>();
		m_ArrowLeftButton	= base.transform.SafeFind( "BtnArrowLeft" ).GetComponent<UIButton>();
		m_ArrowRightButton	= base.transform.SafeFind( "BtnArrowRight" ).GetComponent<UIButton>();
		m_CardFrameButton = MainFrame.FindChild( "CardFrame/Card" ).GetComponent<UIButtonCustom>();
		m_frontGuardMask = base.transform.FindChild( "FrontGuardMask" ).gameObject;

		Transform cardDispBase = base.transform.SafeFind( "CardDispBase/CardBase" );
		cardDispTweenList = new List<UITweener>();
		cardDispTweenList.Add( cardDispBase.GetSafeComponent<TweenPosition>() );
		cardDispTweenList.Add( cardDispBase.GetSafeComponent<TweenScale>() );
		cardDispTweenList.Add( cardDispBase.GetSafeComponent<TweenRotation>() );
		cardDispTex = cardDispBase.SafeFind( "CardDispTex" ).GetSafeComponent<UITexture>();

		m_extraBaseMain = base.transform.SafeFind( "CardDispBase/ExtraBase" ).GetSafeComponent<CardDispExtraBaseMain>();
		m_cardDispMulti = base.transform.SafeFind("MultiCardDispBase").GetSafeComponent<CardDispMulti>();
		m_arBaseMain = base.transform.SafeFind( "ARCardDispBase" ).GetSafeComponent<CardDispARBaseMain>();

		// The event bonus frame starts hidden; CardDataSetting shows it only when an event is
		// enabled and the card has a special effect entry.
		m_SpriteEventBonus.gameObject.SetActive(false);
		// ボイスウィンドウ生成
		if ( m_detailType == DetailType.ALBUM ) {
			MainFrame.SafeFind("VoiceFrame").GetComponent<NguiPrefabWrapper>().Create();
			GameObject.Destroy( MainFrame.SafeFind("VoiceFrame").GetComponent<NguiPrefabWrapper>() );
			m_cardDetailVoice = MainFrame.SafeFind("VoiceFrame/DetailVoiceFrame(Clone)").GetComponent<CardDetailVoice>();

			MainFrame.SafeFind("DramaFrame").GetComponent<NguiPrefabWrapper>().Create();
			GameObject.Destroy( MainFrame.SafeFind("DramaFrame").GetComponent<NguiPrefabWrapper>() );
			m_cardDetailDrama = MainFrame.SafeFind("DramaFrame/DetailDramaFrame(Clone)").GetComponent<CardDetailDrama>();

			VoicePlayer.gameObject.SetActive( true );
		} else {
			VoicePlayer.gameObject.SetActive( false );
		}
		// Tab clicks reach OnClickModeTab, which maps the tab index to an INFO_MODE and
		// re-renders.
		TabButtonMng.switchEvent = new TabButtonManager.SwitchDelegate( OnClickModeTab );

		switch( m_detailType )
		{
			case DetailType.DEFAULT:
				CastOptionFrame.gameObject.SetActive( false );
				AlbumOptionFrame.gameObject.SetActive( false );
				GachaOptionFrame.gameObject.SetActive( false );
				break;
			case DetailType.ALBUM:
				CastOptionFrame.gameObject.SetActive( false );
				AlbumOptionFrame.gameObject.SetActive( true );
				GachaOptionFrame.gameObject.SetActive( false );
				break;
			case DetailType.CAST:
				CastOptionFrame.gameObject.SetActive( true );
				AlbumOptionFrame.gameObject.SetActive( false );
				GachaOptionFrame.gameObject.SetActive( false );
				break;
			case DetailType.GACHA_SELECT:
				CastOptionFrame.gameObject.SetActive( false );
				AlbumOptionFrame.gameObject.SetActive( false );
				GachaOptionFrame.gameObject.SetActive( true );
				break;
		}
	}

	#endregion
	
	//========================================================================
	/// <summary>
	/// 初期化関数
	/// </summary>
	public void Init( DetailType detailType = DetailType.DEFAULT )
	{
		InitHierarchy( detailType );
		//アンカー設定
		Transform uiRoot = GameObject.Find( "UI Root (2D)" ).transform;
		
		// Reparents the dialog under the Camera child of the object named "UI Root (2D)".
		Transform cameraParent = uiRoot.Find( "Camera" ).transform;
		
		this.transform.parent = cameraParent;

		// Position and scale are reset after reparenting so the dialog sits at the camera origin
		// at unit size. The TweenAlpha reset that follows rewinds the fade that the close path
		// later plays in reverse.
		this.transform.localPosition = new Vector3( 0, 0, 0 );
		this.transform.localScale = new Vector3( 1, 1, 1 );

		//ダイアログ生成アニメーションの再生
		GetComponent<TweenAlpha>().ResetToBeginning();
	}
	/// <summary>
	/// カードデータセット関数
	/// </summary>
	/// <param name='_data'>
	/// 詳細を表示したいカードのCardDataオブジェクト
	/// </param>
	public void Setting( CardData _data, onRequestCoroutine rc = null )
	{
		// Wraps one card in a one-element list, so a single card takes the same path as a paged
		// list, at index 0 and with the arrows left off.
		List<CardData> list = new List<CardData>();
		list.Add( _data );
		Setting( list, 0, rc );
	}

	/// <summary>
	/// The list is kept by reference, not copied. This method only ever switches the option buttons
	/// and the arrows on, so a later call without rc, or with one card, leaves them as they were.
	/// </summary>
	public void Setting( List<CardData> _dataList, int currentIndex, onRequestCoroutine rc = null )
	{
		if ( rc != null ) {
			m_onRequestCoroutine = rc;
			m_BuyButton.gameObject.SetActive( true );
			m_LockButton.gameObject.SetActive( true );
			m_SpecialButton.gameObject.SetActive( true );
		}

		if ( _dataList.Count > 1 ) {
			m_ArrowLeftButton.gameObject.SetActive( true );
			m_ArrowRightButton.gameObject.SetActive( true );
		}

		m_dispCardList = _dataList;

		SettingInternal( currentIndex );
	}

	/// <summary>
	/// Gacha variant: it stores the object that receives the chosen card and shows the select
	/// button. No request coroutine is stored, so the buy, lock and special paths have nothing to
	/// call.
	/// </summary>
	public void SettingGachaCharaSelect( List<CardData> _dataList, int _currentIndex, GameObject _obj)
	{
		m_GachaBase = _obj;
		m_GachaCharaSelectButton.gameObject.SetActive( true );
		
		if ( _dataList.Count > 1 ) {
			m_ArrowLeftButton.gameObject.SetActive( true );
			m_ArrowRightButton.gameObject.SetActive( true );
		}
		
		m_dispCardList = _dataList;
		
		SettingInternal( _currentIndex );
	}

	private void SettingInternal( int _setIndex )
	{
		m_dispCardIndex = _setIndex;
		CardData _data = DispCardData;


		if(_data.GetMasterCopyrightGroupMstId() != 0 && WebCamTex.isMountCamDevice() && m_detailType == DetailType.ALBUM){
			base.transform.SafeFind("AROnBtn").gameObject.SetActive(true);
		}
		else{
			base.transform.SafeFind("AROnBtn").gameObject.SetActive(false);
		}

		
		if ( m_detailType == DetailType.ALBUM ) {
			// For an unawakened card, its own mstId gives the before entry and awakeAfterId, when
			// nonzero, the after entry. For an awakened card the roles swap, and awakeOriginalId
			// gives the before entry.
			if ( _data.awake == 0 ) {
				m_awakeBefCardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.mstId];
				if( _data.awakeAfterId != 0 ){
					m_awakeAftCardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeAfterId];
				} else {
					m_awakeAftCardData = null;
				}
			} else {
				m_awakeAftCardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.mstId];
				if( _data.awakeOriginalId != 0 ){
					m_awakeBefCardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeOriginalId];
				} else {
					m_awakeBefCardData = null;
				}
			}
			m_origMaxCardData = CardMainCalcUtil.GetMaxParamCardData( _data.mstId );
			UpdateModeTab();
		} else {
			CardDataSetting();
		}
	}

	/// <summary>
	/// Renders the card chosen by m_infoMode into every label, icon and frame. ORIGINAL, SPECIAL
	/// and DRAMA fall into the default case and use DispCardData. The voice and drama windows exist
	/// only in album mode, which is why they are null-checked.
	/// </summary>
	private void CardDataSetting()
	{
		CardData _data = null;
		switch( m_infoMode )
		{
			case INFO_MODE.AWAKE_AFTER:
				_data = m_awakeAftCardData;
				break;
				
			case INFO_MODE.AWAKE_BEFORE:
				_data = m_awakeBefCardData;
				break;
			case INFO_MODE.ORIGINAL_MAX:
				_data = m_origMaxCardData;
				break;
			default:
				_data = DispCardData;
				break;
		}
		m_extraBaseMain.SetCardData( _data );
		m_arBaseMain.SetCardData( _data );

		if ( m_cardDetailVoice != null ) {
			m_cardDetailVoice.Setup( _data.mstId );
		}
		if ( m_cardDetailDrama != null ) {
			m_cardDetailDrama.Setup( _data.mstId );
		}

		//カードがデッキの設定されていれば　演員に登録状況表示を行うようにフラグの初期化
		m_isDeckCard = false;
		//デッキカード配列を回し、チェック
		for ( int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++ )
		{
			DeckData deck = Singleton<UserStatus>.GetInstance().playerDecks[i];
			for ( int j = 0; j < deck.cardList.Count; j++ )
			{
				DeckData.DeckDetail card = deck.cardList[j];
				// Matched by dataId, not mstId, so other cards that share this card's mstId do not
				// mark it as a deck card.
				if ( card.cardDataId == _data.dataId )
				{
					m_isDeckCard = true;
					break;
				}
			}
			//ループ中表示した時になったらbreak
			if ( m_isDeckCard ) {
				break;
			}
		}

		//タイトルラベルテキスト
		m_TitleLabel.text = "演員詳細資訊";
		
		//カードの固定情報初期化
		m_isLockByLocal = _data.isLock;
		
		CardData.Skill skill = null;
		CardData.LeaderSkill lskill = null;
		
		//スキルリストが空ではなかったら取得
		if( (_data.skill != null && _data.skill.Count > 0) ){
			// Only the first entry of each skill list is shown. A null or empty list leaves the
			// variable null, and the placeholder branches below fill in "--" and "---".
			skill = _data.skill[0];
		}
		
		//リーダースキルリストが空ではなかったら取得
		if( (_data.leaderSkill!= null && _data.leaderSkill.Count > 0) ){
			lskill = _data.leaderSkill[0];
		}
		//カードのテクスチャの読み込み

		if ( m_TexChara != null ) {
			m_TexChara.gameObject.SetActive( true );
			Transform loadImg = m_TexChara.transform.FindChild( "LoadingIcon" );
			if( loadImg != null )
				loadImg.gameObject.SetActive( true );

			// The texture stays disabled, with the loading icon visible, until OnFinishedLoadTex
			// runs. OnClickCard checks enabled, so the card cannot be opened while loading.
			// fileIconLByShowType makes the picture follow the card's show type.
			m_TexChara.enabled = false;
			m_TextureAssetCallBackCustom.RequestLoad( ref m_TexChara, _data.fileIconLByShowType, OnFinishedLoadTex);
		}
			
		//カード名ラベルテキスト
		LabelList[ (int)LABEL_LIST_ID.NAME ].text = _data.nameMain;

		if(_data.nameSub != null && _data.nameSub != string.Empty){

			// The sub name is offset 20 units right and capped at 390 wide, and the series icon
			// sits flush to its left. With a 300-wide label and a 40-wide icon, the icon's x is 20
			// - 150 - 20 = -150. The icon is shown only when seriesMstId is nonzero.
			m_LabelNameSub.transform.localPosition = new Vector3(LabelNameSubHosei, 0, 0);

			//サブネーム
			LabelList[ (int)LABEL_LIST_ID.SUB_NAME ].text = _data.nameSub;
			m_LabelNameSub.AssumeNaturalSize();

			if(m_LabelNameSub.width > LabelNameSubDefaultWidth) {
				m_LabelNameSub.width = LabelNameSubDefaultWidth;
			}

			Vector3 subIconPos = m_LabelNameSub.transform.localPosition;
			subIconPos.x = subIconPos.x - m_LabelNameSub.width / 2 - m_SpriteSubIcon.width / 2;

			if(_data.seriesMstId != 0){
				m_SpriteSubIcon.transform.localPosition = subIconPos;
				m_SpriteSubIcon.gameObject.SetActive( true );
			}else{
				m_SpriteSubIcon.gameObject.SetActive( false );
			}

		} else {
			// With no sub name, the label is recentred, shows "---", and the series icon is
			// hidden.
			m_LabelNameSub.transform.localPosition = new Vector3(0, 0 , 0);
			LabelList[ (int)LABEL_LIST_ID.SUB_NAME ].text = "---";
			m_SpriteSubIcon.gameObject.SetActive( false );
		}

		//現在レベルラベルテキスト
		LabelList[ (int)LABEL_LIST_ID.LV_NOW ].text = _data.levelNum.ToString();
		LabelList[ (int)LABEL_LIST_ID.LV_MAX ].text = _data.levelMax.ToString();
		//比較用レベルラベル
		LabelList[ (int)LABEL_LIST_ID.LV_UP ].gameObject.SetActive( false );
		
		// One limit-over flag recolours the current level, max level, level title and slash labels
		// together.
		bool isLevelLimitOver = _data.IsLvLimitOver();

		CardMainCalcUtil.SetLevelLabelColor( LabelList[ (int)LABEL_LIST_ID.LV_NOW ],   isLevelLimitOver, CardMain.LevelLabelColorSetting );
		CardMainCalcUtil.SetLevelLabelColor( LabelList[ (int)LABEL_LIST_ID.LV_MAX ],   isLevelLimitOver, CardMain.LevelLabelColorSetting );
		CardMainCalcUtil.SetLevelLabelColor( LabelList[ (int)LABEL_LIST_ID.LV_TITLE ], isLevelLimitOver, CardMain.LevelLabelColorSetting );
		CardMainCalcUtil.SetLevelLabelColor( LabelList[ (int)LABEL_LIST_ID.LV_SLASH ], isLevelLimitOver, CardMain.LevelLabelColorSetting );
		
		//パフォーマンスラベルテキスト
		LabelList[ (int)LABEL_LIST_ID.PERFORM ].text = _data.performance.ToString();
		//比較用パフォーマンスラベル
		LabelList[ (int)LABEL_LIST_ID.PERFORM_UP ].gameObject.SetActive( false );
		
		//体力ラベルテキスト
		LabelList[ (int)LABEL_LIST_ID.STAMINA ].text = _data.toughness.ToString();
		//比較用体力ラベル
		LabelList[ (int)LABEL_LIST_ID.STAMINA_UP ].gameObject.SetActive( false );
				
		//好感度ラベルテキスト
		CharacterData characterData = Singleton<UserStatus>.GetInstance().GetCharaData(_data.characterId);
		// Affection comes from the character record, not from the card; if no record is found,
		// "--" is shown.
		LabelList[ (int)LABEL_LIST_ID.LOVE_LV ].text = characterData != null ? characterData.lovelyLvNum.ToString() : "--";
		//比較用好感度ラベル
		LabelList[ (int)LABEL_LIST_ID.LOVE_UP ].gameObject.SetActive( false );
		
		//仲良し度ラベルテキスト
		LabelList[ (int)LABEL_LIST_ID.FRIEND_NOW ].text = _data.friendlyNum.ToString();
		LabelList[ (int)LABEL_LIST_ID.FRIEND_MAX ].text = _data.friendlyMax.ToString();

		//比較用仲良し度ラベル
		LabelList[ (int)LABEL_LIST_ID.FRIEND_UP ].gameObject.SetActive( false );
		
		//現在のスキルラベルと、比較用Lvのスキルラベルのテキスト（スキルを確認して、Nullオブジェクト参照エラー回避する）
		if( skill != null ){
			//スキル名ラベルテキスト
			LabelList[ (int)LABEL_LIST_ID.SKL_NAME ].text = skill.name;
			//スキルレベル最大ラベルテキスト
			LabelList[ (int)LABEL_LIST_ID.SKL_LV_MAX ].text = skill.max_lv.ToString();
			//比較用スキルレベルラベル
			LabelList[ (int)LABEL_LIST_ID.SKL_LV_UP ].gameObject.SetActive( false );
			// A skill level of 0 is displayed as level 1, with the effect text that
			// GetGrowSkillText produces for level 1.
			if( skill.level > 0 ){
				//スキルレベル現在ラベルテキスト
				LabelList[ (int)LABEL_LIST_ID.SKL_LV_NOW ].text = skill.level.ToString();
				//スキル効果ラベルテキスト
				LabelList[ (int)LABEL_LIST_ID.SKL_DETAIL ].text = skill.effectText;
			}else{
				LabelList[ (int)LABEL_LIST_ID.SKL_LV_NOW ].text = 1.ToString();
				LabelList[ (int)LABEL_LIST_ID.SKL_DETAIL ].text = skill.GetGrowSkillText( 1 );
			}
		}else{
			LabelList[ (int)LABEL_LIST_ID.SKL_NAME ].text = string.Empty;
			LabelList[ (int)LABEL_LIST_ID.SKL_LV_NOW ].text = "--";
			LabelList[ (int)LABEL_LIST_ID.SKL_LV_MAX ].text = "--";
			LabelList[ (int)LABEL_LIST_ID.SKL_LV_UP ].gameObject.SetActive( false );
			LabelList[ (int)LABEL_LIST_ID.SKL_DETAIL ].text = "---";
		}
		
		//リーダースキル名のテキスト
		if( lskill != null ){
			//リーダースキル速度ラベルテキスト
			LabelList[ (int)LABEL_LIST_ID.LSKL_NAME ].text = lskill.name;
			//リーダースキル目標スコアラベルテキスト
			LabelList[ (int)LABEL_LIST_ID.LSKL_DETAIL ].text = lskill.text;
		}else{
			LabelList[ (int)LABEL_LIST_ID.LSKL_NAME ].text = string.Empty;
			LabelList[ (int)LABEL_LIST_ID.LSKL_DETAIL ].text = "---";
		}

		//限界突破フレーム
		CardMainCalcUtil.ShowLimitBreakStatus( _data, m_LimitBreakFrame.SafeFind( "LimitStepBase" ), true );

		//覚醒前カードの場合は"限界突破"の文字を消す
		//覚醒後カードの場合は"限界突破後"の表記にする
		if( _data.awake > 0 ) {
			m_LimitBreakFrame.SafeFind("ImgTitle").gameObject.SetActive(true);
		}else {
			m_LimitBreakFrame.SafeFind("ImgTitle").gameObject.SetActive(false);
		}

		// When no event is enabled, the bonus frame is left as it was; InitHierarchy hides it at
		// startup.
		if( EventDataAccessor.Common.isEventEnable )
		{
			MasterData.EventSpecialEffectCard esec = EventDataAccessor.Common.GetEventSpecialEffectCard( _data.mstId );
			if( esec != null )
			{
				m_SpriteEventBonus.gameObject.SetActive(true);

				// Multipliers are shown as the gain over 1 with two decimals: a point_magni of 1.5
				// gives "+0.50". A value of 0 or less hides the value label and its title.
				if (esec.point_magni > 0 ) {
					m_LabelEventBonusPointTitle.gameObject.SetActive(true);
					LabelList[ (int) LABEL_LIST_ID.EVE_BONUS_POINT_UP ].gameObject.SetActive(true);
					LabelList[ (int) LABEL_LIST_ID.EVE_BONUS_POINT_UP ].text = System.String.Format( "+{0}", (esec.point_magni-1).ToString("f2") );
				} else {
					m_LabelEventBonusPointTitle.gameObject.SetActive(false);
					LabelList[ (int) LABEL_LIST_ID.EVE_BONUS_POINT_UP ].gameObject.SetActive(false);
				}

				if (esec.ticket_magni > 0 ) {
					m_LabelEventBonusTicketTitle.gameObject.SetActive(true);
					LabelList[ (int) LABEL_LIST_ID.EVE_BONUS_TICKET_UP ].gameObject.SetActive(true);
					LabelList[ (int) LABEL_LIST_ID.EVE_BONUS_TICKET_UP ].text = System.String.Format( "+{0}", (esec.ticket_magni-1).ToString("f2") );
				} else {
					m_LabelEventBonusTicketTitle.gameObject.SetActive(false);
					LabelList[ (int) LABEL_LIST_ID.EVE_BONUS_TICKET_UP ].gameObject.SetActive(false);
				}
			}
			else
			{
				m_SpriteEventBonus.gameObject.SetActive(false);
			}
		}

		// Passes true, so the large attribute icons are used here.
		UpdateCardInfoIcon( m_RarityLabel, m_RarityStar, m_TypeIcon, _data, true );

		//EXPゲージ反映
		float expRate = _data.expMax != 0 ? ((float)_data.expNum / (float)_data.expMax) : 0f;
		m_ExpGageSprite.transform.localScale = new Vector3( expRate, 1, 1 );

		//スキルとリーダースキルアイコンタイプ表示
		if( _data.isSkillEnable ){
			m_SkillIcon.gameObject.SetActive( true );
			m_SkillIcon.spriteName = MusicalGameUtill.SkillType2SprName( _data.skill[0].type ); 
		}else{
			m_SkillIcon.gameObject.SetActive( true );
			m_SkillIcon.spriteName = "musical_icon_skill_empty";
		}

		if( _data.isLeaderSkillEnable ){
			m_LeaderSkillIcon.gameObject.SetActive( true );
			m_LeaderSkillIcon.spriteName = MusicalGameUtill.LeaderSkillType2SprName( _data.leaderSkill[0].type ); 
		}else{
			m_LeaderSkillIcon.gameObject.SetActive( true );
			m_LeaderSkillIcon.spriteName = "musical_icon_skill_empty";
		}

		//演員に追加/演員から削除　セット
		UpdateLockBtnDetail( );

		//演出 切り替えボタン
		UpdateSpecialBtnDetail( );

		// Exactly one of the detail, voice and drama frames ends up active: SPECIAL shows voice,
		// DRAMA shows drama, and every other mode shows the detail frame. The shown frame's scale
		// is reset to one.
		switch ( m_infoMode )
		{
			case INFO_MODE.SPECIAL:
				DetailFrame.gameObject.SetActive( false );
				VoiceFrame.transform.localScale = Vector3.one;
				VoiceFrame.gameObject.SetActive( true );
				DramaFrame.gameObject.SetActive( false );
				break;
			case INFO_MODE.DRAMA:
				DetailFrame.gameObject.SetActive( false );
				DramaFrame.transform.localScale = Vector3.one;
				DramaFrame.gameObject.SetActive( true );
				VoiceFrame.gameObject.SetActive( false );
				break;
			default:
				DetailFrame.localScale = Vector3.one;
				DetailFrame.gameObject.SetActive( true );
				VoiceFrame.gameObject.SetActive( false );
				DramaFrame.gameObject.SetActive( false );
				break;
		}
		// The same positive combine group test makes OnClickCard open the multi-card view instead
		// of the single view.
		m_CombiCardIcon.SetActive( _data.GetCombineGroupMstId() > 0 );
	}

	//UExLoad
	public void OnFinishedLoadTex( UITexture tex_ ) {
		// Called by the texture loader: it hides the loading icon under the loaded texture and
		// re-enables m_TexChara, which also lets OnClickCard respond again.
		Transform loadImg = tex_.transform.FindChild( "LoadingIcon" );
		if( loadImg != null )
			loadImg.gameObject.SetActive( false );
		if ( m_TexChara != null ) {
			m_TexChara.enabled = true;
		}
	}
	//カードのテクスチャの読み込み
	public void UpdateCardImageByCasting() {

		// Reloads the image for DispCardData itself, not the mode-selected variant, and refreshes
		// the show type button, so both match the card's current showType.
		if ( m_TexChara != null ) {
			m_TexChara.gameObject.SetActive( true );
			Transform loadImg = m_TexChara.transform.FindChild( "LoadingIcon" );
			if( loadImg != null )
				loadImg.gameObject.SetActive( true );
			
			m_TexChara.enabled = false;
			m_TextureAssetCallBackCustom.RequestLoad( ref m_TexChara, DispCardData.fileIconLByShowType, OnFinishedLoadTex);
		}
		UpdateSpecialBtnDetail();
	}
	
	//カードレア度＆カードタイプアイコン表示
	public static void UpdateCardInfoIcon( UISprite rareIcn, UISprite rareStar, 
	                                       UISprite attribute, CardData cardData, bool attrIconBig = true )
	{
		//カードレアリティのスプライト差し替え
		switch( cardData.rarity )
		{
			// Each rarity sets its rarity sprite plus a star sprite: the "b" star when awake is
			// above 0, the "a" star otherwise. A rarity outside these four cases leaves both
			// sprites unchanged.
			case CardData.RARITY.N:
				ChangeSprite( rareIcn, "cast_Rarity_N" );
				if( cardData.awake > 0 ) {
					ChangeSprite( rareStar, "cast_star_1b" );
				} else {
					ChangeSprite( rareStar, "cast_star_1a" );
				}
				break;
			case CardData.RARITY.R:
				ChangeSprite( rareIcn, "cast_Rarity_R" );
				if( cardData.awake > 0 ) {
					ChangeSprite( rareStar, "cast_star_2b" );
				} else {
					ChangeSprite( rareStar, "cast_star_2a" );
				}
				break;
			case CardData.RARITY.SR:
				ChangeSprite( rareIcn, "cast_Rarity_SR" );
				if( cardData.awake > 0 ) {
					ChangeSprite( rareStar, "cast_star_3b" );
				} else {
					ChangeSprite( rareStar, "cast_star_3a" );
				}
				break;
			case CardData.RARITY.UR:
				ChangeSprite( rareIcn, "cast_Rarity_UR" );
				if( cardData.awake > 0 ) {
					ChangeSprite( rareStar, "cast_star_4b" );
				} else {
					ChangeSprite( rareStar, "cast_star_4a" );
				}
				break;
		}
		//カード属性のスプライト差し替え
		switch( cardData.attribute )
		{
			// attrIconBig picks the large common icon or the small variant. An attribute outside
			// these cases leaves the icon unchanged.
			case CardData.ATTRIBUTE.MUSIC:
				ChangeSprite( attribute, attrIconBig ? "common_music_icon" : "musical_attribute_music_s" );
				break;
			case CardData.ATTRIBUTE.DANCE:
				ChangeSprite( attribute, attrIconBig ? "common_dance_icon" : "musical_attribute_dance_s" );
				break;
			case CardData.ATTRIBUTE.STORY:
				ChangeSprite( attribute, attrIconBig ? "common_story_icon" : "musical_attribute_story_s" );
				break;
			case CardData.ATTRIBUTE.ALL:
				ChangeSprite( attribute, attrIconBig ? "common_all_icon" : "musical_attribute_story_s" );
				break;
		}
	}
	
	//NGUIスプライトデータ入れ替え
	public static void ChangeSprite( UISprite spr_, string name_ )
	{
		// After the sprite name is set, the widget is resized to the atlas sprite's own width and
		// height, so each swapped icon keeps its native size.
		spr_.spriteName = name_;
		UISpriteData sd = spr_.GetAtlasSprite() ;	
		spr_.width = sd.width;
		spr_.height = sd.height;
	}
	
	//決定ボタンを押した時の挙動
	public void OnPressDecide( )
	{
		StartCoroutine( PressBtnInternal() );
	}

	/// <summary>
	/// Shared by PressBtnInternal and PressGachaCharaSelectBtnInternal, so a press that arrives
	/// while either is running is dropped. It is cleared only when the dialog stays open; on the
	/// closing path it stays set while the fade plays.
	/// </summary>
	bool isActiveByCoroutine = false;

	/// <summary>
	/// Type 0 closes the dialog, 1 buys, 2 sends the lock state and 3 toggles the show type. Types
	/// 1 to 3 yield on m_onRequestCoroutine, which exists only if Setting received one.
	/// </summary>
	IEnumerator PressBtnInternal( int type = 0 )
	{
		if ( isActiveByCoroutine ) {
			yield break;
		}
		isActiveByCoroutine = true;

		bool isClose = false;

		switch( type ){
		case 0:
			//ダイアログを閉じる
			isClose = true;
			break;
		case 1:
			// A locked card is refused with BUY_NG, and a deck card with BUY_NG2. Otherwise BUY is
			// sent, and the dialog then closes only if no entry with the card's dataId remains in
			// cardStock.
			if( m_isLockByLocal == 1 ){
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG ) );
			} else if( m_isDeckCard ){
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY_NG2 ) );
			} else {
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.BUY ) );
				isClose = Singleton<UserStatus>.GetInstance().cardStock.Find( ( item ) => {
					return item.dataId == DispCardData.dataId;
				} ) == null;
			}
			break;
		case 2:
			// OnPressLock has already flipped m_isLockByLocal, so a value of 1 here means the
			// player has just locked the card, and LOCK is sent.
			yield return StartCoroutine( m_onRequestCoroutine( m_isLockByLocal == 1 ? RequestCallbackType.LOCK : RequestCallbackType.UNLOCK ) );
			break;

		case 3:
			CardData _data = DispCardData;
			// Only NORMAL (pre-awakening character) cards can switch show type. Unawakened ones are refused before
			// any request is made.
			if( _data.cardType != CardData.CARD_TYPE.NORMAL )
			{
				yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_NG ) );
			}
			else
			{
				// NVブロック除去（覚醒していない場合は除去できないので500エラー発生）
				if( _data.awake == 0 )
				{
					yield return StartCoroutine( m_onRequestCoroutine( RequestCallbackType.SPECIAL_SHOW_NG2 ) );
				}
				else
				{
					// A showType of 0 requests SPECIAL_SHOW_ON; any other value requests
					// SPECIAL_SHOW_OFF.
					yield return StartCoroutine( m_onRequestCoroutine( _data.showType == 0 ? RequestCallbackType.SPECIAL_SHOW_ON : RequestCallbackType.SPECIAL_SHOW_OFF ) );
				}
			}
			break;
		}

		if ( isClose ) {
			// The guard mask blocks further taps during the fade. When the reversed alpha tween
			// finishes, the BGM volume is restored from the "ADXSoundVolumeBGM" preference if it
			// differs, and the dialog destroys itself.
			m_frontGuardMask.gameObject.SetActive( true );
			TweenAlpha anime = this.gameObject.GetComponent<TweenAlpha>();
			anime.AddOnFinished( new EventDelegate( delegate(){

				if ( AdxSoundManager.GetInstance().m_volumeBGM != PlayerPrefs.GetFloat( "ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME ) ) {
					AdxSoundManager.GetInstance().m_volumeBGM = PlayerPrefs.GetFloat( "ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME );
					AdxSoundManager.GetInstance().UpdateVolume();
				}


				Destroy( this.gameObject );
			}));
			anime.PlayReverse();
		} else {
			isActiveByCoroutine = false;
		}
	}

	/// <summary>
	/// Most header and footer handlers do nothing; decide forwards to the empty return handler, and
	/// rhythm loads the "SelRhythm" scene.
	/// </summary>
	public void PressHeaderReturn(){  }
	public void PressHeaderArrowLeft(){  }
	public void PressHeaderArrowRight(){  }
	public void PressFooterFavorite(){  }
	public void PressFooterDecide(){ PressHeaderReturn(); }
	public void PressFooterBuy(){  }
	public void PressFooterRhythm(){ Application.LoadLevel( "SelRhythm" ); }

	//購入ボタンを押した時の挙動
	public void OnPressBuy( )
	{
		StartCoroutine( PressBtnInternal( 1 ) );
	}
	
	//固定ボタンを押した時の挙動
	public void OnPressLock( )
	{
		// Toggles between 0 and 1 and updates the button before the request runs, so the new state
		// shows while waiting.
		m_isLockByLocal = ( m_isLockByLocal == 0 ) ? 1 : 0;
		UpdateLockBtnDetail( );

		StartCoroutine( PressBtnInternal( 2 ) );
	}
	
	public void OnPressSpecial()
	{
		StartCoroutine( PressBtnInternal( 3 ) );
	}
	
	public void OnPressGachaCharaSelect()
	{
		StartCoroutine( PressGachaCharaSelectBtnInternal( 0 ) );
	}

	/// <summary>
	/// Fades the dialog out; when the fade finishes, the dialog destroys itself and sends the shown
	/// card to the stored gacha object through "PressCharaSelectButton". Destroy takes effect at
	/// the end of the frame, so DispCardData can still be read for the message. The type argument
	/// is not read.
	/// </summary>
	private IEnumerator PressGachaCharaSelectBtnInternal( int type = 0 )
	{
		if ( isActiveByCoroutine ) {
			yield break;
		}
		isActiveByCoroutine = true;
			
		m_frontGuardMask.gameObject.SetActive( true );
		TweenAlpha anime = this.gameObject.GetComponent<TweenAlpha>();
		anime.AddOnFinished( new EventDelegate( delegate(){
			Destroy( this.gameObject );
			m_GachaBase.SendMessage( "PressCharaSelectButton", DispCardData );
		}));
		anime.PlayReverse();
	}

	//固定ボタン更新
	public void UpdateLockBtnDetail(  )
	{
		// The lock icon on the card shows only when the card is locked. The button label and its
		// sub icon share one colour: 255,89,167 when unlocked and black when locked.
		m_LockIcon.gameObject.SetActive( m_isLockByLocal == 1 );
		LabelList[ (int)LABEL_LIST_ID.LOCK_BTN_DETAIL ].text = ( m_isLockByLocal == 0 ) ? "喜愛 登錄" : "喜愛 解除";

		Color32 col = ( m_isLockByLocal == 0 ) ? new Color32(255,89,167,255) : new Color32(0,0,0,255);
		LabelList[ (int)LABEL_LIST_ID.LOCK_BTN_DETAIL ].color = col;
		m_LockIconSub.color = col;
	}

	//演出表示ボタン更新
	public void UpdateSpecialBtnDetail(  )
	{
		// 覚醒前の進化可能カードのとき
		CardData _data = DispCardData;
		// Only awakened NORMAL cards get an active button. Everything else shows grey,
		// and non-evolution cards show "---".
		if( _data.awake != 0 && _data.cardType == CardData.CARD_TYPE.NORMAL )
		{
			// An awakened NORMAL card gets the white button sprite, a label naming the current
			// show type, and the card's show-type icon only when showType is 1. Every other card
			// gets the black sprite, grey label and sub icon, and a hidden show-type icon.
			m_SpecialButton.transform.FindChild("ButtonImage").GetComponent<UISprite>().spriteName = "cmn_win_button_white";

			LabelList[ (int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL ].color = Color.black;
			LabelList[ (int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL ].text = _data.showType == 1 ? "覺醒後演出" : "覺醒前演出";

			Color32 col = ( _data.showType == 0 ) ? new Color32(255,89,167,255) : new Color32(0,0,0,255);
			LabelList[ (int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL ].color = col;
			m_ShowTypeIconSub.color = col;
			
			m_ShowTypeIcon.gameObject.SetActive( _data.showType == 1 );
		}
		else
		{
			m_SpecialButton.transform.FindChild("ButtonImage").GetComponent<UISprite>().spriteName = "layout_button_black";
			LabelList[ (int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL ].text = _data.cardType == CardData.CARD_TYPE.NORMAL ? "覺醒後演出" :  "---";
			LabelList[ (int)LABEL_LIST_ID.SPECIAL_BTN_DETAIL ].color = new Color32(197,197,197,255);

			m_ShowTypeIconSub.color = new Color32(197,197,197,255);
			m_ShowTypeIcon.gameObject.SetActive( false );
		}
	}
	
	//カードテクスチャ表示
	public void OpenCardSingleView()
	{
		// Copies the already loaded card texture into the enlarged view and activates the tweened
		// base's parent. It then plays the position, scale and rotation tweens forward and opens
		// the extra panel.
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );

		cardDispTex.mainTexture = m_TexChara.mainTexture;
		cardDispTex.transform.parent.parent.gameObject.SetActive( true );

		foreach( UITweener tw in cardDispTweenList )
		{
			tw.PlayForward();
		}

		m_extraBaseMain.Open();
	}

	public void OnClickCard()
	{
		// Acts only once the texture has loaded. The tweened base's x scale tells the state. At
		// exactly 0.6, the scale the view returns to, the card opens: in the multi-card view for
		// combi cards, the single view otherwise. At exactly 1.22 all tweens reverse and the extra
		// panel closes. At any other scale, such as mid-tween, the click is ignored.
		if ( m_TexChara != null && m_TexChara.enabled )
		{
			if ( cardDispTex.transform.parent.localScale.x == 0.6f ) {
				if ( DispCardData.GetCombineGroupMstId() > 0 ) {
					m_cardDispMulti.SetCardData( DispCardData );
					m_cardDispMulti.OpenView();
				} else {
					OpenCardSingleView();
				}
			}
			else if ( cardDispTex.transform.parent.localScale.x == 1.22f )
			{
				AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );

				// カードアップ画面を全部戻す
				foreach( UITweener tw in cardDispTweenList )
				{
					tw.PlayReverse();
				}
				
				m_extraBaseMain.Close();

			}
			
		}
	}
	//瞳ショット画面アニメ終了後に呼ばれる
	public void OnFinishedTweenCardDisp()
	{
		// カードアップ画面から戻った時、widget に CardDispBase が覆い被さってボタンが押せなくなったのでキャンセル
		if( cardDispTex.transform.parent.localScale.x == 0.6f )
		{
			// Runs whenever the card tweens finish, in either direction; the view's base is
			// deactivated only when the scale is back at 0.6.
			cardDispTex.transform.parent.parent.gameObject.SetActive( false );
		}
	}
	
	#region 変更項目ターン演出
	/// <summary>
	/// 変更情報ボタンが押された際の挙動
	/// </summary>
	/// <remark>
	/// 変更情報ボタンが押されたら、詳細を表示しているフレームを移動させてアニメーションを行う。
	/// </remark>
	public void OnClickChangeInfo()
	{
		//再生中の場合は変更しない
		if( MainFrame.animation.isPlaying == false )
		{
			// direction is fixed at 0, so the clip is set to its end at speed -1 and plays
			// backwards.
			int direction = 0;
			
			if( direction == 0 )
			{
				//アニメーション再生向き反転
				//アニメーションがステートの遷移により終了時間が変化した場合に
				//動的に再生時間設定を行いたいので、animationにしている
				MainFrame.animation[ MainFrame.animation.clip.name ].time 
					= MainFrame.animation.clip.length;
				MainFrame.animation[ MainFrame.animation.clip.name ].speed = -1.0f;
			}
			else
			{
				MainFrame.animation[ MainFrame.animation.clip.name ].time = 0.0f;
				MainFrame.animation[ MainFrame.animation.clip.name ].speed = 1.0f;
			}
			
			//アニメーション再生
			MainFrame.animation.Play();
		}
	}
	#endregion
	
	/// <summary>
	/// Width cap and x offset used by CardDataSetting to lay out the sub name label and the series
	/// icon beside it.
	/// </summary>
	private readonly int LabelNameSubDefaultWidth = 390;
	private readonly float LabelNameSubHosei = 20f;

	private void OnClickModeTab( int index )
	{
		AdxSoundManager.GetInstance().PlayAdx( AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false );
		SetModeTab( index );
	}

	/// <summary>
	/// Maps a tab index to a mode: 0 (status) to ORIGINAL_MAX, so the status tab shows the
	/// max-parameter variant; 1 (voice) to SPECIAL; and 2 (drama) to DRAMA. Any other index is cast
	/// straight to INFO_MODE. The card is then re-rendered with CardDataSetting.
	/// </summary>
	private void SetModeTab( int index )
	{
		INFO_MODE tempMode = (INFO_MODE)index;
		switch( (TAB_INFO_MODE)index )
		{
			case TAB_INFO_MODE.STATUS:
				tempMode = INFO_MODE.ORIGINAL_MAX;
				break;

			case TAB_INFO_MODE.VOICE:
				tempMode = INFO_MODE.SPECIAL;
				break;

			case TAB_INFO_MODE.DRAMA:
				tempMode = INFO_MODE.DRAMA;
				break;
		}
		m_infoMode = tempMode;
		CardDataSetting();
	}

	/// <summary>
	/// Restores the tab selection after a page change. It reads all three tabs' switch flags first
	/// and re-enables all three. If none was on, status is selected. Otherwise every tab that was
	/// on is re-applied in the order status, drama, voice. Each SetModeTab call re-renders, so the
	/// last tab applied decides the mode. m_tabSwitchActionList must hold at least three entries.
	/// </summary>
	private void UpdateModeTab()
	{
		CardData _data = DispCardData;
		bool isTabStautsSwitchOn = TabButtonMng.m_tabSwitchActionList[0].SwitchFlag;
		bool isTabVoiceSwitcyOn  = TabButtonMng.m_tabSwitchActionList[1].SwitchFlag;
		bool isTabDramaSwitchOn  = TabButtonMng.m_tabSwitchActionList[2].SwitchFlag;

		TabButtonMng.m_tabSwitchActionList[0].Disable( false );
		TabButtonMng.m_tabSwitchActionList[1].Disable( false );
		TabButtonMng.m_tabSwitchActionList[2].Disable( false );

		bool isDisableAwake = false;
		if( Singleton<UserStatus>.GetInstance().cardPictorialTable != null 
		 && Singleton<UserStatus>.GetInstance().cardPictorialTable.Count > 0 ){
			if( _data.awakeAfterId == 0 || ((CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[_data.awakeAfterId]).totalNum == 0) {
				isDisableAwake = true;
			}
		} else {
			isDisableAwake = true;
		}

		if( isTabStautsSwitchOn == false && isTabVoiceSwitcyOn == false && isTabDramaSwitchOn == false )
		{
			TabButtonMng.m_tabSwitchActionList[0].SwitchOn();
			TabButtonMng.m_tabSwitchActionList[2].SwitchOff();
			TabButtonMng.m_tabSwitchActionList[1].SwitchOff();
			SetModeTab( 0 );
			TabButtonMng.SetCurrentTab( 0 );
		} else {
			if( isTabStautsSwitchOn )
			{
				TabButtonMng.m_tabSwitchActionList[0].SwitchOn();
				SetModeTab( 0 );
				TabButtonMng.SetCurrentTab( 0 );
			}
			else
			{
				TabButtonMng.m_tabSwitchActionList[0].SwitchOff();
			}

			if( isTabDramaSwitchOn )
			{
				TabButtonMng.m_tabSwitchActionList[2].SwitchOn();
				SetModeTab( 2 );
				TabButtonMng.SetCurrentTab( 2 );
			}
			else
			{
				TabButtonMng.m_tabSwitchActionList[2].SwitchOff();
			}

			if( isTabVoiceSwitcyOn )
			{
				TabButtonMng.m_tabSwitchActionList[1].SwitchOn();
				SetModeTab( 1 );
				TabButtonMng.SetCurrentTab( 1 );
			}
			else
			{
				TabButtonMng.m_tabSwitchActionList[1].SwitchOff();
			}
		}
	}
}
