/*
 * Drives the tutorial home scene through hook overrides. The boot request hook queues master-data
 * records and player requests. The scene init hook starts BGM, prepares the dialog builder and
 * finds MenuCommonDisp, and the scene request hook refreshes player state. When scene requests
 * finish, the leader character is read from the first card of the first deck. A coroutine then
 * requests basic info and the banner list in turn, waiting for RequestManager to go idle after
 * each. Its completion either starts the scene main at once or, under isTestLogin, first binds the
 * common CPK files and refreshes voice data.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// チュートリアル ホーム画面 コントローラ
/// </summary>
public class TutorialHomeController : SceneCtrlBase
{
	// =========================================================
	// フィールド
	// =========================================================
	#region フィールド

    /// <summary>
    /// 音声管理
    /// </summary>
    public AdxSoundManager	adxSoundMngr;

	/// <summary>
	/// メニュー全体の状態を管理するコントローラです.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp = null;

	/// <summary>
	/// リーダーキャラクターのID
	/// </summary>
	private CharacterData.ID m_leaderCharaId;

	#endregion

	// =========================================================
	// プロパティ
	// =========================================================
	#region プロパティ
	
	public MenuCommonDisp MenuCommonDisp
	{
		// Returns null until OnInitScene has looked up the MenuCommonDisp component.
		get { return this.m_menuCommonDisp; }
	}
	
	#endregion
	
	#region SceneCtrlBase実装
    /// <summary>
    /// シーン開始前の初期化.
    /// </summary>
    protected override void OnInitBoot()
    {
    }

    /// <summary>
    /// ブート用リクエスト
    /// </summary>
    protected override void OnRequestBoot()
    {
		// マスターデータ取得
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);		// ユーザーデータ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST);	// コレクションツリー構造
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST);	// コレクションツリー詳細情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER);			// メンバーごとのストーリー情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY);			// メンバーラブリーストーリー情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);					// カードマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);			// カードスキルマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);		// カードスキル詳細マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);	// リーダースキルマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);	// リーダースキル詳細マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);		// スキル発動条件(継続系)
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);		// スキル発動条件(対象系)
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);			// スキル発動条件(発動数系)		

		// イベント
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG);				// イベント・バトル情報マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER);						// イベント情報マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS);			// イベント・ポイントブースト条件情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP);				// イベント・ポイントブースト演目グループ情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER);			// イベント・ポイントブースト情報マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP);				// イベント・ポイント演目報酬ドロップマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM);				// イベント・ポイント演目報酬アイテム情報マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE);			// イベント・ランキング演目報酬入手条件情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM);			// イベント・ランキング演目報酬アイテム情報マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE);			// イベント・ランキング演目報酬範囲別獲得報酬
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD);			// イベント中の効果のあるカードに関するマスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD);				// イベント・ストーリー進行度報酬情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);				// イベント・ストーリー報酬受け取る条件情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK);				// イベント・ストーリー報酬アンロック進行度情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG);						// イベント・ストーリーパート一個一個の情報マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS);					// イベント・ストーリーページ情報マスタ

		// 公演用マスタ
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST);					// 演目情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM);				// 公演システム情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD);		// 演目公開MC情報
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP);		// 演目MC情報

		// CPKファイルバージョン
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);

		///////////////////////////////////////////////
		// 通信開始
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();				// プレイヤー基本情報
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();				// プレイヤーステータス情報
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail();				// プレイヤー詳細情報
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);			// プレイヤーステータス情報
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true);		// キャラデータ情報
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true);			// アバター情報
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true);			// プレゼント確認
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true);				// カード一覧
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true);			// デッキ一覧
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(true);				// 所持アイテムリスト
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true);	// コレクション解放情報リスト
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true);		// ストーリ情報リスト
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true);		// 24-0　図鑑カードを公開中のカード取得処理（一括）
    }

    /// <summary>
    /// ブート用リクエスト終了
    /// </summary>
    protected override void OnFinishedRequestBoot()
    {
    }
    #endregion SceneCtrlBase実装

    #region シーン開始前の初期化  オーバーライド

	/// <summary>
	/// シーン開始前の初期化.
	/// </summary>
	protected override void OnInitScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");

		SetController(this);
        // The UIButtonCustom component is added first and then every dialog part is deactivated,
        // so the dialog starts hidden with the component already in place.
        DialogBuilder().AppendComponent<UIButtonCustom>();
		DialogBuilder().PartsAllActive(false);	
		// Found by a path relative to sceneMain; this is the value the MenuCommonDisp property
		// exposes to other code.
		m_menuCommonDisp	= sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		
		// Uses white, the same colour TutorialMenuBaseMain's Awake passes to BeginGuardFadeIn.
		SetGuardFadeOut(Color.white);
	}
	
	
	/// <summary>
	/// シーン開始用リクエスト
	/// </summary>
	protected override void OnRequestScene()
	{
		// Only player state is refreshed at scene start; the rest of the player data was queued in
		// OnRequestBoot.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
	}
	

	/// <summary>
	/// シーン開始用リクエスト終了
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		// Requires at least one deck whose card list has at least one entry. Index 0 on an empty
		// deck list or empty card list throws, and a null entry fails on the next line.
		DeckData.DeckDetail deckDetail1 = Singleton<UserStatus>.GetInstance().playerDecks[0].cardList[ 0 ];
		CardData cardData = deckDetail1.cardData;
		// characterId is cast straight to CharacterData.ID with no range check, so whatever value
		// it holds is stored as is.
		m_leaderCharaId = (CharacterData.ID)cardData.characterId;

		// Starts the request chain through the Coroutine helper, passing
		// OnFinishedCoroutineSetWaitRequest as the completion handler and null for the value_
		// parameter.
		this.Coroutine( CoroutineSetWaitRequest,
			this.OnFinishedCoroutineSetWaitRequest, null );
	}
	
	/// <summary>
	/// Runs the two requests strictly one after the other: the banner list is requested only after
	/// RequestManager reports nothing in flight following RequestPlayerBasic.
	/// </summary>
	private IEnumerator CoroutineSetWaitRequest( object value_ )
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true);
		
		// StartCoroutine with a string looks the method up by name on this MonoBehaviour, so
		// renaming CoroutineWaitRequest breaks this call without a compile error. Yielding the
		// returned Coroutine suspends here until that poll ends.
		yield return this.StartCoroutine( "CoroutineWaitRequest" );
		
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(true);
		
		yield return this.StartCoroutine( "CoroutineWaitRequest" );
	}
	
	/// <summary>
	/// Polls RequestManager once per frame and ends as soon as GetIsRequesting is false, which can
	/// happen on the first check with no frame waited. It keeps waiting for as long as the flag
	/// stays true.
	/// </summary>
	private IEnumerator CoroutineWaitRequest()
	{
		while( true )
		{
			if( false == MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() )
				yield break;
			
			yield return null;
		}
	}

	/// <summary>
	/// Normal logins start the scene main at once. Test logins first bind CPK files and reach
	/// StartSceneMain through OnFinishedCoroutineBindCPK.
	/// </summary>
	private void OnFinishedCoroutineSetWaitRequest()
	{
		// テストログインの時はCPKバインド処理
		if(!isTestLogin)
		{
			StartSceneMain();
		}
		else
		{
			this.Coroutine( CoroutineBindCPK,
				this.OnFinishedCoroutineBindCPK, null );
		}
	}
	
	/// <summary>
	/// Requests the CPK version master, refreshes the stage table and binds the COMMON stage's CPK
	/// list. It then waits frame by frame until every bind is done before refreshing voice data.
	/// </summary>
	private IEnumerator CoroutineBindCPK( object value_ )
	{
		// CPKファイルバージョン
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);
		AdxFileManager.GetInstance(true).UpdateStageTable();
		
		// 全CPKをバインドしておく
		AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.COMMON);
		
		// Checked once per frame at end of frame; the loop ends only when IsBindCpkFileAll returns
		// true.
		while(!AdxFileManager.GetInstance(true).IsBindCpkFileAll())
		{
			yield return new WaitForEndOfFrame();
		}

		// adxSoundMngr is a public field assigned outside this class; if it is left unset, this
		// line throws a NullReferenceException.
		adxSoundMngr.UpdateVoiceData();
		
		Debug.Log("CPK Bind Finished.");
	}
	
	private void OnFinishedCoroutineBindCPK()
	{
		StartSceneMain();
	}


	/// <summary>
	/// シーン更新処理
	/// </summary>
	protected override bool OnUpdateScene()
	{
		// YmCmnLib is ticked on every scene update, and the false result is handed back to the
		// base class.
		Singleton<YmCmnLib>.GetInstance().Update();

		return false;
	}


    #endregion
}
