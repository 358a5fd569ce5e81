/*
 * Drives the album top menu through the SceneCtrlBase hooks. The boot request asks for player
 * basic data, player state and the system user-data master record. Scene init plays the BGM and
 * finds the shared MenuCommonDisp, and the finished scene request sets up the menu's title before
 * starting the scene. Button handlers then leave through MenuCommonDisp: back to the previous
 * level, to the album, or to the cast tree reward screen after choosing which reward type it
 * shows.
 */
using UnityEngine;

public class AlbumTopController : SceneCtrlBase {
    private MenuCommonDisp m_menuCommonDisp;
    
    protected override void OnInitBoot()
    {

    }
    protected override void OnRequestBoot()
    {
        //必要な情報をリクエストお願いします
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);

    }

    protected override void OnFinishedRequestBoot()
    {
    }

    //ここからシーンLv確認開始
    protected override void OnInitScene() 
    {
        //全シーンBGM再生
        Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_dressroom01");
        SetController( this );
        DialogBuilder().AppendComponent<UIButtonCustom>();
        DialogBuilder().PartsAllActive(false);

        //各UI初期化
        m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        SetGuardFadeOut(Color.white);
    }

    protected override void OnRequestScene()
    {

    }

    protected override void OnFinishedRequestScene()
    {
        // Menu setup happens before StartSceneMain, so the title is in place when the scene main
        // starts.
        m_menuCommonDisp.Init(true, true, true, true);
        m_menuCommonDisp.InitTitle(true, "相簿", true);
       
        this.StartSceneMain();
    }

    protected override bool OnUpdateScene()
    {
        Singleton<YmCmnLib>.GetInstance().Update();
        return false;
    }

    /// <summary>
    /// One flag toggles all three parts together, and AlbumTopBaseMain passes true once its fade-in
    /// finishes.
    /// </summary>
    public void StartMenuCommonDisp(bool isDisp_) {
        m_menuCommonDisp.transform.SafeFind ("LeftAnchor").gameObject.SetActive (isDisp_);
        m_menuCommonDisp.transform.SafeFind ("Header").gameObject.SetActive (isDisp_);
        m_menuCommonDisp.transform.SafeFind ("Footer").gameObject.SetActive (isDisp_);
        
    }
    
    public void OnClickReturn() {
        m_menuCommonDisp.FadeToLoadPrevLevel();
    }

    // アルバム画面へ送る
    public void OnClickCast()
    {
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ALBUM);
    }
    
    // CVのツリー開放報酬確認画面へ送る
    public void OnClickVoice() {
        // Each reward button differs only in the type passed to SetType, and the type is set
        // before the level load is requested.
        CastTreeRewardController.SetType(CastTreeRewardController.TYPE.VOICE);
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
    }
    
    // SNSのツリー開放報酬確認画面へ送る
    public void OnClickSnapshot() {
        CastTreeRewardController.SetType(CastTreeRewardController.TYPE.SNAPSHOT);
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
    }
    
    // ショートストーリーのツリー開放報酬確認画面へ送る
    public void OnClickLittleStory() {
        CastTreeRewardController.SetType(CastTreeRewardController.TYPE.LITTLESTORY);
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
    }
    
    // ジャケットのツリー開放報酬確認画面へ送る
    public void OnClickJacket() {
        CastTreeRewardController.SetType(CastTreeRewardController.TYPE.JACKET);
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
    }
    
    // その他のツリー開放報酬確認画面へ送る
    public void OnClickOther() {
        CastTreeRewardController.SetType(CastTreeRewardController.TYPE.OTHER);
        m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.CAST_TREE_REWARD);
    }
    
}
