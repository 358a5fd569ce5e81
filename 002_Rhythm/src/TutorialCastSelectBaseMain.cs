/*
 * Runs the tutorial sequence of choosing a main character, showing the gacha-style reveal of the
 * starting deck and explaining team building, then marks the scene finished. Awake reads startMode
 * from m_controller, fetches only the objects that mode uses and, except in ALL_IN, starts that
 * mode's first stage. Stages chain through fade callbacks on m_fadeFillter: a fade-out callback
 * swaps what is shown and starts a fade-in, whose callback enables input or queues a message.
 * Character messages run through a small state machine in Update, driven by m_step and m_msgMode
 * and advanced by OnClickText bound to m_checkTouch. The chosen character ID is handed between
 * stages through TutorialCastSelectController.decideMainCastId.
 */
using UnityEngine;
using System.Collections.Generic;

public class TutorialCastSelectBaseMain : MonoBehaviour {

	/// <summary>
	/// Number of voice columns in each row of deatilPlayVoiceName; OnClickPlayVoice cycles each
	/// character's index modulo this value.
	/// </summary>
	const int	PLAY_VOICE_MAX	= 4; // 全て違う発声にするため

	/// <summary>
	/// Read at the very start of Awake, so it must be assigned before this component awakes.
	/// </summary>
	[System.NonSerialized]public TutorialCastSelectController	m_controller;

	private FadeCtrl2				m_fadeFillter;
	private CommonDialogCtrl		m_dialogCtrl;
	private TutorialCastSelectMainBaseMain			m_castSelectBaseMain;
	private GachaAnimeBase			m_gatyaAnimeBaseMain;
	private GachaShowResultAll		m_gatyaShowResultAllMain;
	private CharaMsgWndCtrl			m_charaMsgWndCtrl;
	private Transform				m_castingBaseMain;
	private CardDeckFrame			m_cardDeckFrameMain;

	private CheckTouch				m_checkTouch;

	private int						m_mainCharaId;

	private RequestCtrl				m_requestCtrl;

	private OrderData.GachaResultData	m_cardResult;

	private	Transform				m_attentionArrow;
	private	Transform				m_attentionArea;
	private	MaskLayerCtrl			m_maskLayerCtrl;

	/// <summary>
	/// Next voice column for each of the seven characters, indexed by detail page; every entry
	/// starts at 0.
	/// </summary>
	int[]		m_playVoiceIdxList;
	/// <summary>
	/// Handle of the voice last started by OnClickPlayVoice, or null when none is held; it is
	/// stopped before the next voice starts.
	/// </summary>
	CriAtomExPlayback?	m_voiceCtrl;

	/// <summary>
	/// Update opens entry 0 for OPEN_GACHA, 1 for OPEN_CASTING_0, 2 for OPEN_CASTING_1 and 3 for
	/// OPEN_TO_MUSICAL.
	/// </summary>
	string[] TutorialMessageList = {
		"[chara:4][face:1][black]嗚哇～聚集了很棒的演員了呢～！[wait:30][br]" +
			"[black]接下來我會為你說明隊伍組成的內容喔☆[wait:30][br]",

		"[chara:4][face:1][black]演出音樂劇時需要有由７位演員組成的[wait:30][br]" +
			"[red]隊伍[black]喔～☆[wait:30][br]",

		"[chara:4][face:1][black]隊伍的[red]演技越高[black]，就能獲得越多的[red]SCORE[black]！[wait:30][br]" +
			"[black]過關時的獎勵也會增加喔！[wait:30][br]",

		"[chara:4][face:4][black]這次我先幫你用剛才獲得的演員組好隊伍了。[wait:30][br]" +
			"[black]以後的[red]隊伍組成[black]就交給大姊姊你啦，請多指教囉♪[wait:30][br]",
	};

	/// <summary>
	/// Rows are detail pages 0 to 6, and columns are the four voices cycled through by
	/// m_playVoiceIdxList.
	/// </summary>
	string[,] deatilPlayVoiceName = {
		{ "sv_01005","sv_01314","sv_01401","sv_01105" },		// 京
		{ "sv_02008","sv_02315","sv_02105","sv_02104" },		// 庵
		{ "sv_03004","sv_03217","sv_03401","sv_03105" },		// 奏聖
		{ "sv_04005","sv_04103","sv_04401","sv_04105" },		// 向日葵
		{ "sv_05004","sv_05103","sv_05404","sv_05106" },		// 巧人
		{ "sv_06103","sv_06005","sv_06409","sv_06104" },		// 茜音
		{ "sv_07007","sv_07313","sv_07409","sv_07105" },		// 昴
	};

	/// <summary>
	/// In Update, MSG_SHOW opens the text for m_msgMode, MSG_WAIT idles until OnClickText sets
	/// CHECK_NEXT, and CHECK_NEXT picks the next stage; WAIT does nothing.
	/// </summary>
	enum TUTORIAL_STEP{
		WAIT,
		MSG_SHOW,
		MSG_WAIT,
		CHECK_NEXT,
	}

	/// <summary>
	/// The order matters, because Update steps from OPEN_CASTING_0 to OPEN_CASTING_1 with ++.
	/// </summary>
	enum MSG_MODE{
		OPEN_GACHA,
		OPEN_CASTING_0,
		OPEN_CASTING_1,
		OPEN_TO_MUSICAL,
	}

	TUTORIAL_STEP	m_step;
	MSG_MODE		m_msgMode;
	/// <summary>
	/// Seconds Update still waits before handling m_step; while this is positive, nothing else in
	/// Update runs.
	/// </summary>
	float			m_msgWait;
	void Awake()
	{
		// 先に取っておく
		m_fadeFillter		= m_controller.GetFadeCtrl();
		m_dialogCtrl		= m_controller.GetDialogCtrl();
		m_requestCtrl		= transform.SafeFind("RequestCtrl").GetSafeComponent<RequestCtrl>();
		m_checkTouch		= m_controller.GetCheckTouchCtrl();

		m_step		= TUTORIAL_STEP.WAIT;

		// モードによって使うものを初期化する
		switch( m_controller.startMode )
		{
		// ALL_IN only gathers every object here and starts no stage; each of the other three modes
		// gathers its subset and starts its stage at once.
		case TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN:
			// ベース
			m_castSelectBaseMain		= transform.SafeFind("TutorialCastSelectMainBase").GetSafeComponent<TutorialCastSelectMainBaseMain>();

			// ガチャ
			m_gatyaAnimeBaseMain		= transform.SafeFind("GachaAnimeBase").GetSafeComponent<GachaAnimeBase>();
			m_gatyaShowResultAllMain	= transform.SafeFind("Card10").GetSafeComponent<GachaShowResultAll>();

			// メッセージウィンドウ
			m_charaMsgWndCtrl			= transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback( OnFinishedDispCharaMsg );

			// 編成
			m_castingBaseMain			= transform.SafeFind("CastingBase");
			m_cardDeckFrameMain			= m_castingBaseMain.SafeFind("DeckFrame").GetSafeComponent<CardDeckFrame>();
			m_attentionArrow			= m_castingBaseMain.SafeFind("AttentionArrow");
			m_attentionArea				= m_castingBaseMain.SafeFind("AttentionArea");

			m_maskLayerCtrl				= transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();
			break;
		// In SELECT mode only the base is fetched; after the deck request,
		// OnFinishedRequestOrderCreateCardDeck sets FINISH instead of entering the gacha.
		case TutorialCastSelectController.CAST_SELECT_MODE.SELECT:
			m_castSelectBaseMain		= transform.SafeFind("TutorialCastSelectMainBase").GetSafeComponent<TutorialCastSelectMainBaseMain>();
			SettingSelect();
			break;
		// GACHA mode fetches no casting objects; after its message,
		// OnFinishedFadeOutDispGachaTutorialMessage sets FINISH instead of calling SettingTeam.
		case TutorialCastSelectController.CAST_SELECT_MODE.GACHA:
			m_gatyaAnimeBaseMain		= transform.SafeFind("GachaAnimeBase").GetSafeComponent<GachaAnimeBase>();
			m_gatyaShowResultAllMain	= transform.SafeFind("Card10").GetSafeComponent<GachaShowResultAll>();
			m_charaMsgWndCtrl			= transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback( OnFinishedDispCharaMsg );
			SettingGacha();
			break;
		case TutorialCastSelectController.CAST_SELECT_MODE.DECK:
			// メッセージウィンドウ
			m_charaMsgWndCtrl			= transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
			m_charaMsgWndCtrl.SetDispFinishCallback( OnFinishedDispCharaMsg );

			// 編成
			m_castingBaseMain			= transform.SafeFind("CastingBase");
			m_cardDeckFrameMain			= m_castingBaseMain.SafeFind("DeckFrame").GetSafeComponent<CardDeckFrame>();
			m_attentionArrow			= m_castingBaseMain.SafeFind("AttentionArrow");
			m_attentionArea				= m_castingBaseMain.SafeFind("AttentionArea");

			m_maskLayerCtrl				= transform.SafeFind("MaskLayer").GetSafeComponent<MaskLayerCtrl>();

			SettingTeam();
			break;
		}

		// キャストの発声用変数を初期化
		m_playVoiceIdxList	= new int[7];
	}

	void SettingSelect()
	{
		m_castSelectBaseMain.gameObject.SetActive(true);
		m_castSelectBaseMain.ChangeDispSelect();
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGM( "bgm_title01" );
	}

	public void OnFinishedDispCharaMsg()
	{
	}

	/// <summary>
	/// キャラ選択
	/// </summary>
	public void OnClickCast()
	{
	}

	/// <summary>
	/// キャラ詳細表示に移動
	/// </summary>
	public void OnClickCastDetail()
	{
		// guardMask acts as a busy flag: it is active from the click until the fade-in completes,
		// so clicks during the fade are ignored.
		if( guardMask.activeSelf ){
			return;
		}
		m_fadeFillter.Out( OnFinishedFadeOutToDetail, 0.0f );
		guardMask.SetActive(true);
	}
	/// <summary>
	/// Must be assigned, since the click and fade handlers read and toggle it.
	/// </summary>
	public GameObject	guardMask;
	/// <summary>
	/// キャラ詳細にフェードインするよ
	/// </summary>
	public void OnFinishedFadeOutToDetail()
	{
		// The view is swapped while the screen is faded out, then faded back in.
		m_castSelectBaseMain.ChangeDispDetail();
		m_fadeFillter.In( OnFinishedFadeInDetail, 0.0f );
	}
	void OnFinishedFadeInDetail()
	{
		guardMask.SetActive(false);
	}

	/// <summary>
	/// キャラ選択に移動
	/// </summary>
	public void OnClickCastSelect()
	{
		// Same guard as OnClickCastDetail.
		if( guardMask.activeSelf ){
			return;
		}
		m_fadeFillter.Out( OnFinishedFadeOutToSelect, 0.0f );
		guardMask.SetActive(true);
	}
	/// <summary>
	/// キャラ選択にフェードインするよ
	/// </summary>
	public void OnFinishedFadeOutToSelect()
	{
		m_castSelectBaseMain.ChangeDispSelect();
		m_fadeFillter.In( OnFinishedFadeInSelect, 0.0f );
	}
	void OnFinishedFadeInSelect()
	{
		guardMask.SetActive(false);
	}

	/// <summary>
	/// ボイス再生
	/// </summary>
	public void OnClickPlayVoice()
	{
		// もし再生中なら一旦止める
		if( m_voiceCtrl != null ){
			if( m_voiceCtrl != null ){
				// Cuts off the voice still held in m_voiceCtrl before a new one starts.
				m_voiceCtrl.Value.Stop();
				m_voiceCtrl				= null;
			}
		}
		// For example, on page 2 with index 3, column 3 of row 2 plays and the index wraps to
		// (3+1)%4 = 0.
		int page	= m_castSelectBaseMain.GetDetailPageNow();
		m_voiceCtrl		= Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( deatilPlayVoiceName[ page , m_playVoiceIdxList[page] ], AdxSoundManager.CueSheetType.VOICE );

		// インデックスを進める
		m_playVoiceIdxList[page]	= ( m_playVoiceIdxList[page] + 1 ) % PLAY_VOICE_MAX;
	}


	/// <summary>
	/// 決定ボタン
	/// </summary>
	public void OnClickCastDecide()
	{
		// ダイアログ表示
		m_dialogCtrl.Open(OnClosedDialogCallback);
	}

	public void OnClickCastSelectDecide()
	{
		// ダイアログ表示
		m_dialogCtrl.Open(OnClosedDialogCallbackSelectDecide);
	}

	/// <summary>
	/// ダイアログ閉じた後の処理 
	/// </summary>
	public void OnClosedDialogCallback()
	{
		// Only DecideBtn acts; CancelBtn, CloseBtn and any other name leave the screen as it is.
		string btn_name	= m_dialogCtrl.GetClickBtnName();
		switch( btn_name ){
		case "DecideBtn":
			DecideMainCast();
			break;
		case "CancelBtn":
			// 何もしない
			break;
		case "CloseBtn":
			// 何もしない
			break;
		}
	}

	/// <summary>
	/// ダイアログ閉じた後の処理 
	/// </summary>
	public void OnClosedDialogCallbackSelectDecide()
	{
		// Handled like OnClosedDialogCallback, but DecideBtn takes the page from the select view.
		string btn_name	= m_dialogCtrl.GetClickBtnName();
		switch( btn_name ){
		case "DecideBtn":
			DecideMainSelectCast();
			break;
		case "CancelBtn":
			// 何もしない
			break;
		case "CloseBtn":
			// 何もしない
			break;
		}
	}

	// メインキャラを決定するよ
	void DecideMainCast()
	{
		// 表示中のキャラクター情報 + 1で決定。CharacterData.ID的にな
		m_mainCharaId = m_castSelectBaseMain.GetDetailPageNow()+1;

		// 次に使う値を格納
		TutorialCastSelectController.decideMainCastId	= m_mainCharaId;

		// The deck request waits until the fade-out has completed; OnFinishedFadeOutToGatya starts
		// it.
		m_fadeFillter.Out( OnFinishedFadeOutToGatya, 0.0f );

	}
	void DecideMainSelectCast()
	{
		// 表示中のキャラクター情報 + 1で決定。CharacterData.ID的にな
		m_mainCharaId = m_castSelectBaseMain.GetSelectPageNow()+1;

		// 次に使う値を格納
		TutorialCastSelectController.decideMainCastId	= m_mainCharaId;

		// Differs from DecideMainCast only in reading GetSelectPageNow; page 0 gives ID 1.
		m_fadeFillter.Out( OnFinishedFadeOutToGatya, 0.0f );

	}

	/// <summary>
	/// ガチャ通信をリクエストする
	/// </summary>
	public void OnFinishedFadeOutToGatya()
	{
		// ガチャ通信に挟む
		m_requestCtrl.OrderRequest( OnRequestOrderCreateCardDeck, OnFinishedRequestOrderCreateCardDeck, true );
	}
	// ガチャ通信を送る
	void OnRequestOrderCreateCardDeck()
	{
		// コールバックなしで契約
		MonoSingleton<RequestManager>.GetInstance().RequestOrderCreateCardDeck( m_mainCharaId, true, true, false );
		// Sent after the deck request, with the same ID.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar( m_mainCharaId, true, true, false );
	}
	/// <summary>
	/// Runs when the request phase completes; ALL_IN continues into the gacha reveal in this scene,
	/// and every other mode leaves through FINISH.
	/// </summary>
	void OnFinishedRequestOrderCreateCardDeck()
	{
		// ベースを切るだけ
		m_castSelectBaseMain.gameObject.SetActive(false);

		// ガチャに移行
		switch( m_controller.startMode ){
		case TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN:
			SettingGacha();
			break;

		default:
			// 通信でシーンを抜けます
			m_controller.SceneMode		= TutorialCastSelectController.SCENE_MODE.FINISH;
			break;
		}
	}

	/// <summary>
	/// Builds a gacha result from the seven cards of the first player deck, or test card 0 for all
	/// seven when playerDecks is null, then starts the reveal animation.
	/// </summary>
	void SettingGacha()
	{
		// Read back from the static field because GACHA mode reaches here straight from Awake,
		// with no decision made in this component.
		m_mainCharaId	= TutorialCastSelectController.decideMainCastId;

		// カード情報を作る

		// OrderData.GachaResultDataの作成
		m_cardResult			= new OrderData.GachaResultData();
		m_cardResult.getBox		= new System.Collections.Generic.List<OrderData.GachaResultData.GetBox>();

		// 表示するカード一覧
		for( int i=0; i<7; i++ ){
			// カードデータを取得、ユーザーデータ、キャラの決定、ローカルデータで表示。
			CardData		card	= null;
			if( Singleton<UserStatus>.GetInstance().playerDecks != null ){
				// Deck 0 must hold at least seven cards; card i becomes box index i+1, so the
				// indices run from 1 to 7.
				DeckData.DeckDetail	main		= Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[i];
				card	= main.cardData;
			}
			else{
				card	= CardData.getTestData(0);
			}

			OrderData.GachaResultData.GetBox	box		= new OrderData.GachaResultData.GetBox();
			box.card	= card;
			box.isNew	= true;
			box.index	= i+1;
			m_cardResult.getBox.Add(box);
		}

		// 999999999で固定
		m_cardResult.type_v2	= 999999999;

		// 実行
		m_gatyaAnimeBaseMain.Init(m_cardResult);
		// The finish callback is registered before the object is activated and faded in.
		m_gatyaAnimeBaseMain.SetFinishedCallback( OnFinishedAnimationGacha );
		m_gatyaAnimeBaseMain.gameObject.SetActive(true);
		m_fadeFillter.In( OnFinishedFadeInStartGacha, 0.0f );
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGM( "bgm_home01" );
	}

	public void OnFinishedFadeInStartGacha()
	{
		// The first touch after the fade-in goes to OnClickToStartGacha.
		EventDelegate.Set( m_checkTouch.GetDelegate(),  OnClickToStartGacha );
		m_checkTouch.enabled	= true;
	}

	/// <summary>
	/// ガチャを開始する。
	/// </summary>
	public void OnClickToStartGacha()
	{
		// Turns touch off and rebinds it to OnClickText for the messages that follow; touch stays
		// off until Update's MSG_SHOW step enables it again.
		m_checkTouch.enabled				= false;
		EventDelegate.Set( m_checkTouch.GetDelegate(), OnClickText );
	}

	/// <summary>
	/// チュートリアル用ガチャ終わった後の処理
	/// </summary>
	public void OnFinishedAnimationGacha()
	{
		// フェードアウトでガチャ結果へ
		m_fadeFillter.Out( OnFinishedFadeOutToGachaTutorial, 0.0f );

	}
	public void OnFinishedFadeOutToGachaTutorial()
	{
		// ホワイトフィルターを非表示
		m_gatyaAnimeBaseMain.transform.SafeFind("WhiteFillter").gameObject.SetActive( false );

		List<CardData>	cardList	= new List<CardData>();
		m_gatyaShowResultAllMain.Init( m_cardResult.getBox, m_cardResult.getBox );

		m_gatyaShowResultAllMain.gameObject.SetActive(true);
		m_fadeFillter.In( OnFinishedFadeInToGachaTutorialMessage, 0.0f );

	}

	public void OnFinishedFadeInToGachaTutorialMessage()
	{
		// Update waits these 2 seconds, then opens message 0.
		m_msgWait	= 2.0f;
		m_msgMode	= MSG_MODE.OPEN_GACHA;
		m_step		= TUTORIAL_STEP.MSG_SHOW;
	}

	/// <summary>
	/// チュートリアル用ガチャ終わったとき
	/// </summary>
	public void OnFinishedDispGachaTutorialMessage()
	{
		// Closes the window before fading out over 0.5 seconds.
		m_charaMsgWndCtrl.Close();

		m_fadeFillter.Out( OnFinishedFadeOutDispGachaTutorialMessage, 0.5f );
	}
	public void OnFinishedFadeOutDispGachaTutorialMessage()
	{
		// ガチャ結果を非表示にする
		m_gatyaShowResultAllMain.gameObject.SetActive(false);

		// GACHA mode ends the scene here; only ALL_IN continues to team building.
		switch( m_controller.startMode ){
		case TutorialCastSelectController.CAST_SELECT_MODE.ALL_IN:
			// 編成へ移動
			SettingTeam();
			break;

		default:
			// 通信でシーンを抜けます
			m_controller.SceneMode		= TutorialCastSelectController.SCENE_MODE.FINISH;
			break;
		}

	}


		
	#region 編成
	/// <summary>
	/// Shows the casting screen with the player's deck 0, or test deck data when playerDecks is
	/// null, and binds touch to OnClickText before fading in.
	/// </summary>
	void SettingTeam()
	{
		// メインキャラ作成
		m_mainCharaId = TutorialCastSelectController.decideMainCastId;

		// 操作可能にして、編成ベースを表示して、チュートリアル用のテキストを表示。
		EventDelegate.Set( m_checkTouch.GetDelegate(), OnClickText );
		m_checkTouch.enabled	= true;
		m_castingBaseMain.gameObject.SetActive(true);
		if( Singleton<UserStatus>.GetInstance().playerDecks != null ){
			m_cardDeckFrameMain.Init( Singleton<UserStatus>.GetInstance().playerDecks[0], CardDeckFrame.TYPE.SELECT );
		}
		else{
			// デッキデータ作成
			m_cardDeckFrameMain.Init( DeckData.getTestData(), CardDeckFrame.TYPE.SELECT );
		}
		m_fadeFillter.In( OnFinishedFadeInDispCasting, 0.0f );
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGM( "bgm_home01" );

	}

	public void OnFinishedFadeInDispCasting()
	{
		// After 1 second Update shows message 1. Its CHECK_NEXT then steps to OPEN_CASTING_1,
		// which shows the arrow, the attention area and the mask before message 2.
		m_msgWait	= 1.0f;
		m_msgMode	= MSG_MODE.OPEN_CASTING_0;
		m_step		= TUTORIAL_STEP.MSG_SHOW;
	}


	/// <summary>
	/// 編成チュートリアル終わったとき
	/// </summary>
	public void OnFinishedDispCastingTutorialMessage()
	{
		// Reached from Update's CHECK_NEXT; the MSG_SHOW set here is kept, so the next frame opens
		// message 3.
		m_msgMode	= MSG_MODE.OPEN_TO_MUSICAL;
		m_step		= TUTORIAL_STEP.MSG_SHOW;
	}

	public void OnFinishedDispToMusicalMessage()
	{
		m_charaMsgWndCtrl.Close();

		m_fadeFillter.Out( OnFinishedFadeOutToMusical, 0.5f );
	}
	public void OnFinishedFadeOutToMusical()
	{
		// 次のシーンへ
		m_controller.SceneMode		= TutorialCastSelectController.SCENE_MODE.FINISH;
	}

	#endregion

	/// <summary>
	/// A touch while text is still appearing reveals it all and keeps touch enabled for another
	/// press. A touch after the text is complete sets CHECK_NEXT for Update. The click sound plays
	/// in both cases.
	/// </summary>
	public void OnClickText()
	{
		if( !m_charaMsgWndCtrl.IsDispFinished() ){
			m_charaMsgWndCtrl.SetDispAllMes();
			m_checkTouch.enabled	= true;
		}
		else{
			m_step		= TUTORIAL_STEP.CHECK_NEXT;
		}

		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_01", AdxSoundManager.CueSheetType.COMMON_SE );
	}

	/// <summary>
	/// 更新
	/// </summary>
	void Update()
	{
		// For example, an m_msgWait of 2.0 at 60 frames per second runs out after about 120
		// frames.
		if( m_msgWait > 0.0f ){
			m_msgWait	-= Time.deltaTime;
			return;
		}

		switch( m_step ){
		case TUTORIAL_STEP.WAIT:
			break;

		case TUTORIAL_STEP.MSG_SHOW:
			{
				switch( m_msgMode ){
				case MSG_MODE.OPEN_GACHA:
					m_charaMsgWndCtrl.Open( TutorialMessageList[0] );
					break;

				case MSG_MODE.OPEN_CASTING_0:
					m_charaMsgWndCtrl.Open( TutorialMessageList[1] );
					break;

				case MSG_MODE.OPEN_CASTING_1:
					{
						m_attentionArrow.gameObject.SetActive(true);
						Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( "yt_79", AdxSoundManager.CueSheetType.COMMON_SE );
						m_attentionArea.gameObject.SetActive(true);
						m_maskLayerCtrl.Setting(new Rect(-372, 171, 290, 100 ));
						m_charaMsgWndCtrl.Open( TutorialMessageList[2] );
					}
					break;

				case MSG_MODE.OPEN_TO_MUSICAL:
					m_charaMsgWndCtrl.Open( TutorialMessageList[3] );
					break;
				}
				// Touch is enabled with each opened message so that OnClickText can advance it.
				m_checkTouch.enabled	= true;
				m_step	= TUTORIAL_STEP.MSG_WAIT;
			}
			break;

		case TUTORIAL_STEP.MSG_WAIT:
			break;

		case TUTORIAL_STEP.CHECK_NEXT:
			{
				switch( m_msgMode ){
				case MSG_MODE.OPEN_GACHA:
					OnFinishedDispGachaTutorialMessage();
					break;

				case MSG_MODE.OPEN_CASTING_0:
					// Relies on enum order: OPEN_CASTING_0 + 1 is OPEN_CASTING_1, which is shown
					// on the next frame.
					m_msgMode++;
					m_step	= TUTORIAL_STEP.MSG_SHOW;
					break;

				case MSG_MODE.OPEN_CASTING_1:
					OnFinishedDispCastingTutorialMessage();
					break;

				case MSG_MODE.OPEN_TO_MUSICAL:
					OnFinishedDispToMusicalMessage();
					break;
				}

				// A handler that queued another message leaves MSG_SHOW in place; otherwise the
				// step falls back to WAIT, so the handler runs only once while its fade plays.
				if(m_step == TUTORIAL_STEP.CHECK_NEXT){
					m_step	= TUTORIAL_STEP.WAIT;
				}
			}
			break;
		}
	}
}
