/*
 * Drives the home scene through the boot and scene phases of its base class. Boot queues
 * master-data and player-data requests. Scene init starts the music, registers this controller and
 * finds the menu display and bingo button. The scene request refreshes player state. When scene
 * requests finish, the leader IDs are recorded, and a coroutine then requests home data and waits
 * for RequestManager to go idle. After that it shows the bingo button and starts the scene main,
 * binding sound CPK files first when isTestLogin is set. The public methods are button handlers
 * that play a sound and open a web view, a browser or another level through MenuCommonDisp.
 */
using System.Collections;

public class HomeController : SceneCtrlBase
{
	/// <summary>
	/// Set outside this class, and used in this file only by the test-login CPK path to refresh
	/// voice data.
	/// </summary>
	public AdxSoundManager			adxSoundMngr	= null;
	MenuCommonDisp					m_menuCommonDisp = null;
	/// <summary>
	/// Both IDs stay DUMMY until OnFinishedRequestScene runs. The card one comes from the deck
	/// lookup and the other from playerState.LeaderCharacter, so a reader of LeaderCardCharaId that
	/// runs earlier sees DUMMY.
	/// </summary>
	CharacterData.ID				m_leaderCardCharaId = CharacterData.ID.DUMMY;
	CharacterData.ID				m_leaderCharaId		= CharacterData.ID.DUMMY;

	public MenuCommonDisp MenuCommonDisp { get{return m_menuCommonDisp; }}
	public CharacterData.ID LeaderCardCharaId{get{ return m_leaderCardCharaId; }}
	public CharacterData.ID LeaderCharaId{get{ return m_leaderCharaId; }}

	BingoButtonCtrl					m_bingoBtn = null;

	protected override void OnInitBoot()
	{
	}

	protected override void OnRequestBoot()
	{
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
		//ユーザー情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false);			//ゲストの出演作品 作品基本情報一覧
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false);	//ゲストの出演作品 ポイント報酬一覧
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false);				//メンバーストーリー基本情報一覧
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false);				//ラブリーストーリー基本情報一覧
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);					//カード基本情報一覧
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);				//スキルマスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);			//スキル詳細マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);		//リーダースキルマスタ	
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);		//リーダースキル詳細マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);			//スキル効果時間マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);			//スキル効果対象マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);			//スキル効果確率マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false);			//共闘イベント基本情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false);				//対象共闘ストーリーイベント情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS, false);	//イベントポイント加算情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP, false);		//イベントポイント加算ブロック情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, false);		//イベントポイント加算勧誘管理情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false);		//イベントポイント報酬提供情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false);		//イベントポイント報酬情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false);	//イベント決定ランキング報酬情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false);	//イベントランキング報酬情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false);	//イベントランキング報酬提供情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, false);	//共闘イベントストーリー召喚補正説明文
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false);	//共闘イベントクリア報酬アイテム情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS,	false);	//共闘イベントクリアターゲット情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK,	false);	//共闘イベントシナリオ開放条件
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false);			//共闘イベントクリア報酬アイテム情報
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false);		//共闘イベント報酬アイテム情報

		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false);			//公演基本情報マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false);			//公演公演者情報マスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false);	//固定フォーメーションマスタ
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false);	//公演ユニット情報マスタ

		// The CPK_FILE_VERSION master is requested again in CoroutineBindCPK just before binding.
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);		//サウンドCPKデータマスタ
		
		// RequestPlayerState is queued twice, first with false and then with true as its first
		// argument, with RequestPlayerDetail in between.
		MonoSingleton< RequestManager >.GetInstance().RequestPlayerBasic(false, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestPlayerState(false, true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestPlayerDetail(false, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestCharacterDataList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestTheatreAvatar(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestGiftItemList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestCardList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestGetDeckList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestItemList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestCollectionTreeUnlockList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestStoryDataList(true, true, true);
		MonoSingleton< RequestManager >.GetInstance().RequestCardPictorial(true, true, true);
	}


	/// <summary>
	/// ブートのリクエストを完了した時
	/// </summary>
	protected override void OnFinishedRequestBoot()
	{
	}

	protected override void OnInitScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");

		// 自身のセット (最初に必ず実行すること)
		this.SetController( this );
		
		// ダイアログ内で存在するボタン登録・初期化
		this.DialogBuilder().AppendComponent< UIButtonCustom >();
		
		// 現在のダイアログを初期化
		this.DialogBuilder().PartsAllActive( false );

		// テンポラリの削除
		MenuCommonDisp.ClearTempolary();


		// The button handlers, OpenNews and OpenEventNotification use m_menuCommonDisp without a
		// null check, so this lookup must succeed before any of them runs.
		m_menuCommonDisp = this.sceneMain.SafeFind( "MenuCommonDispPanel/MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();

		// Read in OnFinishedCoroutineSetWaitRequest, which calls CheckShow only after all home
		// data has arrived.
		m_bingoBtn = this.sceneMain.SafeFind( "UIPanel/RightAnchor/BoxBtnBase/BtnBingo" ).GetSafeComponent<BingoButtonCtrl>();

		// フリップをセット
		this.SetGuardFadeOut( UnityEngine.Color.white );
	}

	protected override void OnRequestScene()
	{
		// プレイヤーのステータス
		MonoSingleton< RequestManager >.GetInstance().RequestPlayerState( true, true, true, true );
	}


	/// <summary>
	/// シーンのリクエストを完了した時
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		// キャラクターIDを取得
		string deckName = "";
		// GetLeaderCharacterId also fills deckName through ref, but only the returned ID is kept,
		// cast through int to CharacterData.ID.
		m_leaderCardCharaId = (CharacterData.ID)(int)Singleton<DORVELIOCmnLib>.GetInstance().GetLeaderCharacterId(ref deckName);
		m_leaderCharaId	= (CharacterData.ID)Singleton< UserStatus >.GetInstance().playerState.LeaderCharacter;

		Singleton<DORVELIOCmnLib>.GetInstance().SetRandomReaderCharacterId();


		// Pairs the wait coroutine with OnFinishedCoroutineSetWaitRequest, which continues the
		// startup once the data is in.
		this.Coroutine( CoroutineSetWaitRequest, OnFinishedCoroutineSetWaitRequest );
	}

	IEnumerator CoroutineSetWaitRequest( System.Object value_ )
	{
		// 全ての情報を取得
		MonoSingleton< RequestManager >.GetInstance().RequestHomeSceneData( 0, true, true, true );

		// StartCoroutine by string looks the method up by name, so renaming CoroutineWaitRequest
		// breaks these waits without a compile error. The wait runs twice in a row, so a request
		// that is queued after the first wait ends is also awaited.
		yield return StartCoroutine( "CoroutineWaitRequest" );

		yield return StartCoroutine( "CoroutineWaitRequest" );
	}

	IEnumerator CoroutineWaitRequest()
	{
		while( true )
		{
			// Polls once per frame with no timeout, so if GetIsRequesting stays true the scene
			// never starts.
			if( !MonoSingleton< RequestManager >.GetInstance().GetIsRequesting() )
				yield break;

			yield return null;
		}
	}

	void OnFinishedCoroutineSetWaitRequest()
	{
		m_bingoBtn.CheckShow();

		// CPKのバインド
		if( !this.isTestLogin )
		{
			this.StartSceneMain();
		}
		else
		{
			this.Coroutine( CoroutineBindCPK, OnFinishedCoroutineBindCPK );
		}
	}
	
	// CPKのバインドをコルーチンで行う
	IEnumerator CoroutineBindCPK( System.Object value_ )
	{
		MonoSingleton< MasterManager >.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false );

		// Steps run in order: refresh the stage table, bind the COMMON stage list, then check at
		// the end of each frame until every file is bound. Voice data is refreshed only after
		// that.
		AdxFileManager.GetInstance( true ).UpdateStageTable();
		AdxFileManager.GetInstance( true ).BindCpkListMaster( AdxFileManager.STAGE.COMMON );
		while( !AdxFileManager.GetInstance( true ).IsBindCpkFileAll() )
		{
			yield return new UnityEngine.WaitForEndOfFrame();
		}
		
		this.adxSoundMngr.UpdateVoiceData();
		
		UnityEngine.Debug.Log( "CPK Bind Finished." );
	}

	void OnFinishedCoroutineBindCPK()
	{
		// シーンのメイン開始
		this.StartSceneMain();
	}
	
	protected override bool OnUpdateScene()
	{
		// Advances the shared YmCmnLib state once per scene update.
		Singleton< YmCmnLib >.GetInstance().Update();
		return false;
	}




	/// <summary>
	/// お知らせWebView表示処理
	/// </summary>
	public void OpenNews( EventDelegate cb_ = null, int info_mst_id_ = 0 )
	{
		// A positive ID opens the single-item detail page with it as the query, so 12 gives
		// "info_mst_id=12", while zero or a negative value opens the index page.
		var accessURL = (info_mst_id_ > 0)
			? WebViewWindow.CreateAccessURL( "symfony/web/app.php/news_info/detail_single/", "info_mst_id="+info_mst_id_ )
			: WebViewWindow.CreateAccessURL( "symfony/web/app.php/news_info/index/" );
		// The close callback is assigned before opening, so a null cb_ replaces any callback left
		// from an earlier call.
		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL( accessURL , false, false );
	}

	/// <summary>
	/// イベント告知WebView表示処理
	/// </summary>
	public void OpenEventNotification( EventDelegate cb_ = null, int info_mst_id_ = 0 )
	{
		// Builds exactly the same URLs as OpenNews, so both methods show the same page for the
		// same ID.
		var accessURL = (info_mst_id_ > 0)
			? WebViewWindow.CreateAccessURL( "symfony/web/app.php/news_info/detail_single/", "info_mst_id="+info_mst_id_ )
			: WebViewWindow.CreateAccessURL( "symfony/web/app.php/news_info/index/" );
		m_menuCommonDisp.WebView.closeCallback = cb_;
		m_menuCommonDisp.WebView.OpenURL( accessURL , false, false );
	}

	/// <summary>
	/// ブラウザを開く処理
	/// </summary>
	public void OpenBrowser( string url_ )
	{

		// Opens url_ in the platform's external browser rather than in the in-game web view.
		UnityEngine.Application.OpenURL( url_ );

	}	



	/// <summary>
	/// お知らせボタンのクリックイベント
	/// </summary>
	public void OnClickInformation()
	{
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE( "sv_01009", AdxSoundManager.CueSheetType.COMMON_SE, false);
		// Passing 0 makes OpenNews show the news index rather than a single item.
		this.OpenNews( null, 0 );

	}
	
	/// <summary>
	/// プレゼントボックスへボタンのクリックイベント
	/// </summary>
	public void OnClickPresent()
	{
		// Present, bingo and DCT all play "yt_03" and then fade to their level.
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);

		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.PRESENT_BOX );
	}
	
	/// <summary>
	/// ビンゴボタンのクリックイベント
	/// </summary>
	public void OnClickBingo()
	{
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN );
	}
	
	/// <summary>
	/// 劇場版ボタンのクリックイベント
	/// </summary>
	public void OnClickDCT()
	{
		Singleton< DORVELIOCmnLib >.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);

		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CAST_TREE_MENU );
	}
	
	/// <summary>
	/// TPJシアターボタンのクリックイベント
	/// </summary>
	public void OnClickTheatre()
	{
		// Unlike the other level buttons, this one plays no sound effect.
		m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.THEATRE );
	}
}
