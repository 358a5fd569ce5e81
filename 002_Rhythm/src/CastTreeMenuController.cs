/*
 * Drives the cast tree menu scene through the SceneCtrlBase hooks. Boot requests fetch player data
 * plus the cast tree, story member, card and skill master records. Scene init starts the BGM,
 * registers this controller, hides all dialog parts and caches the common menu display and its
 * header. Scene requests fetch the user's characters, items, tree unlocks, card pictorial and
 * story data; when they finish, the common display and title are set up and StartSceneMain hands
 * control to the scene main. The public methods are called from the scene main or the UI to show
 * the menu frame, show or hide the header, go back or load another level.
 */
using UnityEngine;

// キャスツリートップコントローラー
public class CastTreeMenuController : SceneCtrlBase {
    private MenuCommonDisp m_menuCommonDisp;
    private TweenPositionDisp m_headerDisp;

    /**
     *  開始 OnInitBoot
     *  リクエスト OnRequestBoot
     *  リクエスト後 OnFinishedRequestBoot
     *  シーン開始 OnInitScene
     *  シーンリクエスト OnRequestScene
     *  シーンリクエスト後 OnFinishedRequestScene
     *  更新 OnUpdateScene
     *  ブート終了 BootFinish
     *  シーン終了 SceneFinish
     */
    protected override void OnInitBoot() { }

    /// <summary>
    /// Queues the boot-time fetches; the card, skill and skill-term masters here are the same list
    /// that CastTreeRewardController requests, which adds one more master for short dramas.
    /// </summary>
    protected override void OnRequestBoot() {
        // プレイヤ情報を要求
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( false, true, true );
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( false, true, true, true );

        // ユーザデータシステムマスターを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false );

        //キャスツリー用マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false );

        //キャスツリー用トップナビゲーションを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false );

        //中の人表示用
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_MEMBER, false );
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.STORY_LOVELY, false );

        // カードマスターデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_MST, false );

        // カードスキルマスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_MST, false );

        // カードスキル詳細マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false );

        // カードリーダースキルマスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false );

        // カードリーダースキル詳細マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false );

        // スキル説明（条件）マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false );

        // スキル説明（対象）マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false );

        // スキル説明（発動）マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false );
    }

    protected override void OnFinishedRequestBoot() { }

    /// <summary>
    /// Caches m_menuCommonDisp and m_headerDisp by hierarchy path; every public method below
    /// dereferences them, so none may be called before this hook has run. The header is found under
    /// the common display, so it is the same Header child that StartMenuCommonDisp switches on and
    /// off.
    /// </summary>
    protected override void OnInitScene() {
        Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong( "bgm_dressroom01" );

        // アンカー設定
        SetController( this );

        // カスタムダイアログ
        DialogBuilder().AppendComponent<UIButtonCustom>();

        // ダイアログ全て消す
        DialogBuilder().PartsAllActive( false );

        // 表示
        m_menuCommonDisp = sceneMain.SafeFind( "MenuCommonDispPanel/MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();

        // ヘッダー
        m_headerDisp = m_menuCommonDisp.transform.SafeFind( "Header" ).GetSafeComponent<TweenPositionDisp>();

        // フェードアウトガード
        SetGuardFadeOut( Color.white );
    }

    protected override void OnRequestScene() {
        // ユーザのキャラクタデータリストを要求
        MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList( false, true, true );

        // アイテム一覧を要求
        MonoSingleton<RequestManager>.GetInstance().RequestItemList( true, true, true );

        //ユーザのキャスツリー解放情報リストを要求
        MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList( true, true, true );

        //ユーザのカード図鑑情報を要求
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( true, true, true );

        //ユーザのストーリーデータリストを取得
        MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList( true, true, true );
    }

    /// <summary>
    /// The common display is initialised and given its title string before StartSceneMain, so the
    /// scene main starts with the menu frame already set up.
    /// </summary>
    protected override void OnFinishedRequestScene() {
        m_menuCommonDisp.Init( true, true, true, true );
        m_menuCommonDisp.InitTitle( true, "DCTCollection", true );
        StartSceneMain();
    }

    /// <summary>
    /// Always returns false; the only work done on each update is the YmCmnLib update.
    /// </summary>
    protected override bool OnUpdateScene() {
        // 音声再生と呟き更新
        Singleton<YmCmnLib>.GetInstance().Update();
        return false;
    }

    /// <summary>
    /// 共通表示の開始
    /// </summary>
    public void StartMenuCommonDisp(bool isDisp_) {
        // Switches LeftAnchor, Header and Footer together with SetActive, with no tween;
        // DispHeader is the way to show or hide the header alone through its TweenPositionDisp.
        m_menuCommonDisp.transform.SafeFind( "LeftAnchor" ).gameObject.SetActive( isDisp_ );
        m_menuCommonDisp.transform.SafeFind( "Header" ).gameObject.SetActive( isDisp_ );
        m_menuCommonDisp.transform.SafeFind( "Footer" ).gameObject.SetActive( isDisp_ );
    }

    /// <summary>
    /// ヘッダーの開始
    /// </summary>
    public void DispHeader( bool isDisp_ ) {
        // Delegates to the header's TweenPositionDisp Show and Hide instead of calling SetActive
        // here, so the active state set by StartMenuCommonDisp is not touched by this method.
        if (isDisp_) {
            m_headerDisp.Show();
        } else {
            m_headerDisp.Hide();
        }
    }

    public void OnClickReturn() {
        // The back button depends on the scene main's mode: from the tree itself it fades back to
        // the previous level, from the list view it stays in this scene and returns to the tree
        // display, and any other mode value does nothing.
        CastTreeMenuBaseMain castTreeMain = SceneMainComponent<CastTreeMenuBaseMain>();

        switch (castTreeMain.Mode) {
            // キャスツリー
            case CastTreeMenuBaseMain.MODE.MAIN:
                m_menuCommonDisp.FadeToLoadPrevLevel();
                break;
            // リスト画面
            case CastTreeMenuBaseMain.MODE.LIST:
                castTreeMain.ReturnMainDisp();
                break;
        }
    }

    /// <summary>
    /// キャスツリーシーンへ遷移
    /// </summary>
    public void LoadLevelCastTree() {
        // Both level loads go through MenuCommonDisp.FadeToLoadLevel, so each uses its fade; only
        // the target LEVEL_ID differs.
        m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CAST_TREE );
    }

    /// <summary>
    /// アルバムシーンへ遷移
    /// </summary>
    public void LoadLevelAlbum() {
        m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.ALBUM_TOP );
    }
}
