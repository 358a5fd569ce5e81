/*
 * Scene controller for the socket test scene, driven by SceneCtrlBase's boot and scene hooks. The
 * boot hook queues many master-data and player-data requests. Scene init plays BGM, registers this
 * controller, and adds input and button support to the shared dialog. When the scene requests
 * finish, a coroutine binds the common CPK files and polls each frame until all are bound; only
 * then does StartSceneMain run. After that, each update ticks YmCmnLib.
 */
using System;
using System.Collections;
using UnityEngine;


//	Scene Controller.
public class SocketTestController : SceneCtrlBase
{
    //  Member.
    MenuCommonDisp     m_menuCommonDisp = null;
    /// <summary>
    /// Read-only access to the MenuCommonDisp found in OnInitScene; it is null before that runs.
    /// </summary>
    public MenuCommonDisp MenuCommonDisp { get { return this.m_menuCommonDisp; } }


    //***============================================================================================
    //  General function.
    //***===========================
    //  SystemCtrlBase method.
    //	起動
    protected override void OnInitBoot() {
    }			//	OnInitBoot

    /// <summary>
    /// Queues master-data loads; every call passes false and null as its other arguments.
    /// </summary>
    protected override void OnRequestBoot()    {
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null);
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null);
        
        
        // Player-data requests follow the master records in the order queued here.
        RequestManager.GetInstance().RequestPlayerBasic(false, true, true);
        RequestManager.GetInstance().RequestPlayerState(false, true, true, true);
        RequestManager.GetInstance().RequestPlayerDetail(false, true, true);
        // RequestPlayerState is queued twice, first with false and then with true as its first
        // argument.
        RequestManager.GetInstance().RequestPlayerState(true, true, true, true);
        RequestManager.GetInstance().RequestCharacterDataList(true, true, true);
        RequestManager.GetInstance().RequestTheatreAvatar(true, true, true);
        RequestManager.GetInstance().RequestGiftItemList(true, true, true);
        RequestManager.GetInstance().RequestCardList(true, true, true);
        RequestManager.GetInstance().RequestGetDeckList(true, true, true);
        RequestManager.GetInstance().RequestItemList(true, true, true);
        RequestManager.GetInstance().RequestCollectionTreeUnlockList(true, true, true);
        RequestManager.GetInstance().RequestStoryDataList(true, true, true);
        RequestManager.GetInstance().RequestCardPictorial(true, true, true);
    }    //	OnRequestBoot

    protected override void OnFinishedRequestBoot()    {
    }		//	OnFinishedRequestBoot


    //      Scene.
    //  シーンが開始された時に呼ばれる初期化処理.
    protected override void OnInitScene() {
        //	BGM変更
        DORVELIOCmnLib.GetInstance().PlayBGMStrong("bgm_home01");
        // Registers this controller so other code can reach it.
        SetController(this);		//	他から自分を参照する為のAPI.
        //  Generate Dialog
        //  Add Composition.
        this.DialogBuilder().AppendComponent< UIButtonCustom >();
        // UIButtonCustom and UIInput components are appended to the dialog; the client's address
        // prompt reads its InputLabel through AccessComponent<UIInput>.
        this.DialogBuilder().AppendComponent< UIInput >();
        // Starts with every dialog part hidden.
        this.DialogBuilder().PartsAllActive( false );

        //  今回はメニューシーンなのでglobal-nav-bar上でメニューは出さない.
        m_menuCommonDisp    = sceneMain.SafeFind( "MenuCommonDisp" ).GetSafeComponent<MenuCommonDisp>();
    }		//	OnInitScene

    //  シーンデータのリクエストをできるだけまとめて送信.
    protected override void OnRequestScene() {
        //  シーンのスタート地点がMenuSceneなため、直接ここを参照してもらう.
        RequestManager.GetInstance().RequestPlayerState(true, true, true, true);
    }

    //  シーンデータのリクエストが完了した時に呼ばれる.
    protected override void OnFinishedRequestScene()
    {
        // Starts the CPK bind coroutine; the scene starts only from its finish callback.
        Coroutine( CoroutineBindCPK, OnFinishedCoroutineBindCPK, null );
    }
    //  CPKをバインド.
    IEnumerator CoroutineBindCPK( System.Object value_ )
    {
        // Requests the CPK_FILE_VERSION master again before binding, even though OnRequestBoot
        // already queued it.
        MasterManager.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null );
        //---
        AdxFileManager.GetInstance(true).UpdateStageTable();
        // The stage table is updated first, then the COMMON stage's CPK list is bound.
        AdxFileManager.GetInstance(true).BindCpkListMaster( AdxFileManager.STAGE.COMMON );
        //---
        while( !AdxFileManager.GetInstance(true).IsBindCpkFileAll() )
        {
            // Waits one frame at a time until every CPK file is bound; if binding never completes,
            // the scene never starts.
            yield return new WaitForEndOfFrame();
        }
        //---
        Debug.Log("CPK Bind Finished.");
    }
    /// <summary>
    /// Runs after the coroutine ends and starts the scene main.
    /// </summary>
    void OnFinishedCoroutineBindCPK()
    {
        //  やる事ないから、普通に開始。
        StartSceneMain();
    }


    //      Update.
	protected override bool OnUpdateScene()	{
        // Ticks the common library each frame.
        YmCmnLib.GetInstance().Update();
        // Returns false on every update.
        return false;
	}		//	OnUpdateScene
}     //  class SocketTestController
