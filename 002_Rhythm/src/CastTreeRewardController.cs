/*
 * Scene controller for the cast tree reward screen, which shows one kind of reward chosen by TYPE.
 * Boot requests load player data and the same master records as the cast tree menu, plus the short
 * drama script master. Scene init registers the controller, hides dialogs and caches the common
 * menu display; scene requests fetch the user's characters, tree unlocks, items, story and card
 * pictorial data. When they finish, the static type set through SetType overrides the Type field
 * and picks the menu title before StartSceneMain. ListInfo holds the tree cell being shown, and
 * OnClickCastTreeMove uses it to return to that tree.
 */
using UnityEngine;

public class CastTreeRewardController : SceneCtrlBase {
    /// <summary>
    /// NONE is the unset value: a static m_type of NONE leaves Type unchanged, and NONE has no case
    /// in the title switch here or the panel switch in CastTreeRewardBaseMain.
    /// </summary>
    public enum TYPE {
        NONE = 0,
        VOICE,              //ボイス
        SNAPSHOT,           //設定資料
        LITTLESTORY,        //リトルストーリー
        JACKET,             //ジャケット
        OTHER,              //ドラマ
    }

    /// <summary>
    /// Public field, so Unity serializes it and it can be set on the component; it acts as the
    /// default, replaced in OnFinishedRequestScene whenever the static m_type is not NONE.
    /// </summary>
    public TYPE Type;

    private MenuCommonDisp m_menuCommonDisp;

    /// <summary>
    /// Static, so a value set through SetType outlives any one instance and is read by whichever
    /// controller next finishes its scene requests; nothing in this class sets it back to NONE, so
    /// it keeps overriding Type on later loads until SetType is called again.
    /// </summary>
    static TYPE m_type = TYPE.NONE;
    public static void SetType( TYPE type_ ) {
        m_type = type_;
    }

    // 現在表示しているアセットデータリスト情報
    private ListInfo m_currentListInfo;
    /// <summary>
    /// Must be set before OnClickCastTreeMove runs, which reads treeId and treeGroupHashKey from it
    /// with no null check.
    /// </summary>
    public ListInfo CurrentListInfo {
        get { return m_currentListInfo; }
        set { m_currentListInfo = value; }
    }
    /// <summary>
    /// リスト情報
    /// </summary>
    public class ListInfo {
        /// <summary>
        /// treeId and treeGroupHashKey are passed to CastTreeBaseMain.SetSettingTreeInfo when
        /// returning to the tree; cellState supplies the reward asset.
        /// </summary>
        public int treeId;
        public int treeGroupHashKey;
        public FolderTreeCellState cellState;

        // アセットデータ
        public ColectionTreeAssetData AssetData {
            // Reads through cellState on every access, so it throws a NullReferenceException if
            // cellState is null.
            get { return cellState.reward; }
        }
    }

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

        //中の人用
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

        // 短編ドラマ詳細マスタデータを更新
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.COMMON_SD_COMMERCIAL_SCRIPT_MST, false );

    }

    protected override void OnFinishedRequestBoot() { }

    /// <summary>
    /// Unlike the menu controller, no header TweenPositionDisp is cached, so this scene has no
    /// method that shows or hides the header alone.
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

        // フェードアウトガード
        SetGuardFadeOut( Color.white );
    }

    protected override void OnRequestScene() {
        // ユーザのキャラクタデータリストを要求
        MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList( false, true, true );

        // ユーザのキャスツリー解放情報リストを要求
        MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList( true, true, true );

        // アイテム一覧を要求
        MonoSingleton<RequestManager>.GetInstance().RequestItemList( true, true, true );

        // ユーザのストーリーデータリストを要求
        MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList( false, true, true );

        //ユーザのカード図鑑情報を要求
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial( true, true, true );

        //ユーザのストーリーデータリストを取得
        MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList( true, true, true );

    }

    protected override void OnFinishedRequestScene() {

        // Copies the static type only when one was set, so the component's Type is the fallback;
        // this must run before the switch below picks the title.
        if(m_type != TYPE.NONE ) {
            Type = m_type;
        }
      
        m_menuCommonDisp.Init( true, true, true, true );
        // Each type gets its own title string; with NONE no case matches and InitTitle is not
        // called, though Init above has already run.
        switch (Type) {
            //ジャケット
            case TYPE.JACKET:
                m_menuCommonDisp.InitTitle( true, "海報", true );
                break;
            //設定資料
            case TYPE.SNAPSHOT:
                m_menuCommonDisp.InitTitle( true, "設定資料", true);
                break;
            //ボイス
            case TYPE.VOICE:
                m_menuCommonDisp.InitTitle( true, "語音", true);
                break;
            //リトルストーリー
            case TYPE.LITTLESTORY:
                m_menuCommonDisp.InitTitle( true, "主題", true);
                break;
            //ドラマ
            case TYPE.OTHER:
                m_menuCommonDisp.InitTitle( true, "其他", true);
                break;
        }

        // シーンメイン開始
        StartSceneMain();
    }

    /// <summary>
    /// Always returns false; as in the menu controller, the YmCmnLib update is the only work done
    /// here on each update.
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
        // CastTreeRewardBaseMain calls this with true once its fade-in ends, revealing these three
        // children together.
        m_menuCommonDisp.transform.SafeFind( "LeftAnchor" ).gameObject.SetActive( isDisp_ );
        m_menuCommonDisp.transform.SafeFind( "Header" ).gameObject.SetActive( isDisp_ );
        m_menuCommonDisp.transform.SafeFind( "Footer" ).gameObject.SetActive( isDisp_ );


    }

    public void OnClickReturn() {
        // Unlike the menu controller, back has a single behaviour whatever the type: fade to the
        // previous level.
        m_menuCommonDisp.FadeToLoadPrevLevel();
    }

    /// <summary>
    /// キャスツリーへ遷移
    /// </summary>
    public void OnClickCastTreeMove() {
        // The tree id and group hash key are handed over through a static setter before the level
        // load starts, so they are in place when the cast tree scene reads them.
        CastTreeBaseMain.SetSettingTreeInfo( CurrentListInfo.treeId, CurrentListInfo.treeGroupHashKey );

        m_menuCommonDisp.FadeToLoadLevel( MenuCommonDisp.LEVEL_ID.CAST_TREE );
    }
    
}
