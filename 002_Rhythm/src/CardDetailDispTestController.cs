/*
 * Drives the card detail test scene through SceneCtrlBase's hooks. At boot it requests the
 * player's basic and state data and a set of master tables, and the boot init and boot result
 * hooks do nothing. For the scene it requests the card list, the card pictorial and the deck list.
 * When those finish, it starts the scene main. Each scene update ticks YmCmnLib and returns false.
 */
using UnityEngine;

//********************************************************************************
/// <summary>
/// カード詳細表示テストシーンの基幹クラス.
/// </summary>
//********************************************************************************
public class CardDetailDispTestController : SceneCtrlBase
{

    //================================================================================
    // 初期化処理周り
    //================================================================================
    /// <summary>
    /// 起動画面初期化処理.
    /// </summary>
    protected override void OnInitBoot()
    {
        // none.
    }

    /// <summary>
    /// 起動時リクエスト.
    /// </summary>
    protected override void OnRequestBoot()
    {
        // プレイヤー情報.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true,true);
        // The two player requests differ only in their flags: player state takes four booleans
        // where player basic takes three.
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true,true);


        // マスター.
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
        // Master tables for cards, card and leader skills, skill terms and performance data are
        // requested in a fixed sequence, each with false and no callback, so nothing here reacts
        // to a single table arriving.
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false, null);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null);
        // CPK_FILE_VERSION is requested last, with the same arguments as the other tables.
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false, null);
    }

    /// <summary>
    /// 起動時リクエストリザルト.
    /// </summary>
    protected override void OnFinishedRequestBoot()
    {
        // none.
    }

    /// <summary>
    /// シーン初回初期化.
    /// </summary>
    protected override void OnInitScene()
    {
        // none.
    }

    /// <summary>
    /// シーンリクエスト.
    /// </summary>
    protected override void OnRequestScene()
    {
        // カード一覧を送受信.
        MonoSingleton<RequestManager>.GetInstance().RequestCardList(false, true, true);

        // カード図鑑を送受信.
        MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);

        // デッキリストを送受信.
        MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false, true, true);
    }

    /// <summary>
    /// シーンリクエストリザルト.
    /// </summary>
    protected override void OnFinishedRequestScene()
    {
        // シーンメインの開始.
        this.StartSceneMain( );
    }
    
    /// <summary>
    /// シーンメイン.
    /// </summary>
    /// <returns></returns>
    protected override bool OnUpdateScene()
    {
        // YmCmnLib's per-frame update is driven from here, so it runs only while this scene's
        // update hook is called.
        YmCmnLib.GetInstance().Update();

        // The result is false on every frame.
        return false;
    }
};
