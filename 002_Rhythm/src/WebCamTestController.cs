/*
 * Scene controller built on SceneCtrlBase's boot and scene hooks. The boot request hook queues a
 * long list of master data records and then player data requests through the two manager
 * singletons. Scene init looks up MenuCommonDisp and sets a white guard fade-out. Once scene
 * requests finish, the scene main is started. Each frame only ticks the shared YmCmnLib instance.
 */
using UnityEngine;

public class WebCamTestController : SceneCtrlBase
{
    /// <summary>
    /// Stays null until OnInitScene assigns it.
    /// </summary>
    private MenuCommonDisp m_menuCommonDisp = null;

    public WebCamTestController()
    {
    }

    /// <summary>
    /// Read-only access to the display found in OnInitScene; callers reading it earlier get null.
    /// </summary>
    public MenuCommonDisp MenuCommonDisp
    {
        get { return this.m_menuCommonDisp; }
    }

    /// <summary>
    /// Empty override: this scene adds no work at boot init.
    /// </summary>
    protected override void OnInitBoot()
    {
    }

    protected override void OnRequestBoot()
    {
        // マスターデータ取得
        MasterManager masterManager = MonoSingleton<MasterManager>.GetInstance();
        // Every master record is requested with the same false and null arguments; only the record
        // type varies.
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM                                , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST                             , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST                       , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER                                    , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY                                    , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST                                        , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST                                  , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL                               , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST                           , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL                        , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE                            , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET                              , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC                                , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG                             , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER                                   , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS                      , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP                         , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER                       , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP                         , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM                         , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE                      , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM                       , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE                      , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD                       , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD                        , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS                         , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK                        , false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false, null);
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null);
        // This ends the master data list; the player data requests below are queued after it.
        masterManager.RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null);

        // プレイヤーデータ取得
        RequestManager requestManager = MonoSingleton<RequestManager>.GetInstance();
        // The first three player requests pass false as the first argument and every later one
        // passes true.
        requestManager.RequestPlayerBasic                   (false, true, true);
        requestManager.RequestPlayerState                   (false, true, true, true);
        requestManager.RequestPlayerDetail                  (false, true, true);
        // RequestPlayerState is queued twice, differing only in its first argument.
        requestManager.RequestPlayerState                   (true, true, true, true); // パーティ編成情報取得
        requestManager.RequestCharacterDataList             (true, true, true);
        requestManager.RequestTheatreAvatar(true, true, true);
        requestManager.RequestGiftItemList                  (true, true, true);         // プレゼントアイテムリスト情報取得
        requestManager.RequestCardList                      (true, true, true);
        requestManager.RequestGetDeckList                   (true, true, true);
        requestManager.RequestItemList                      (true, true, true);         // アイテム所持情報取得
        requestManager.RequestCollectionTreeUnlockList      (true, true, true);
        requestManager.RequestStoryDataList                 (true, true, true);
        // This is the last queued request; OnFinishedRequestBoot adds nothing after the boot
        // requests end.
        requestManager.RequestCardPictorial                 (true, true, true);
    }

    /// <summary>
    /// Empty override: nothing extra happens when the boot requests end.
    /// </summary>
    protected override void OnFinishedRequestBoot()
    {
    }

    protected override void OnInitScene()
    {
        // Looked up under sceneMain, so sceneMain must already exist when this hook runs.
        this.m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

        // The guard fade-out is set to white before the scene starts.
        this.SetGuardFadeOut(Color.white);
    }

    /// <summary>
    /// This scene queues no scene-level requests of its own.
    /// </summary>
    protected override void OnRequestScene()
    {
    }

    /// <summary>
    /// The scene main is started only after the scene request stage has finished.
    /// </summary>
    protected override void OnFinishedRequestScene()
    {
        this.StartSceneMain();
    }

    protected override bool OnUpdateScene()
    {
        // The shared YmCmnLib instance is ticked from this scene's update.
        Singleton<YmCmnLib>.GetInstance().Update();
        // This scene always returns false to SceneCtrlBase.
        return false;
    }
}
