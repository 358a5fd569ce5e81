/*
 * Sets up an event ranking scene in one of several ranking modes and fetches the data that mode
 * needs before starting the scene's main component. The mode is normally set through SetRankMode
 * before the scene loads, but the inspector field startMode takes precedence whenever it is not
 * NONE. Boot requests load player data and card, skill and event master tables; character modes
 * also fetch one character's top ranking at that stage. Scene requests fetch user rankings for the
 * drama, score, favorite and vote modes. OnInitScene hands the resolved mode to
 * EventAllRankingBase, and OnFinishedRequestScene starts the scene main.
 */
using UnityEngine;

public class EventAllRankingController : SceneCtrlBase
{
    /// <summary>
    /// NONE means no mode has been chosen, and it lets the static value decide. Each CHARA_n value
    /// is mapped to CharacterData.ID.MAIN_n by the switch in OnFinishedRequestBoot.
    /// </summary>
    public enum RANK_MODE
    {
        NONE = 0,
        DRAMA_PT,
        SCORE_PT,
        // Chara系は、ID index 数字と合わせて
        CHARA_0_PT,
        CHARA_1_PT,
        CHARA_2_PT,
        CHARA_3_PT,
        CHARA_4_PT,
        CHARA_5_PT,
        CHARA_6_PT,
        FAVORITE_PT,
        VOTE_PT,
    }
    /// <summary>
    /// Inspector override: any value other than NONE wins over the SetRankMode value, both in
    /// OnFinishedRequestBoot and in OnInitScene.
    /// </summary>
    public RANK_MODE startMode;
    // 実際に呼び出す文に使用
    static RANK_MODE m_startMode;
    /// <summary>
    /// Must be called before the scene boots, because OnFinishedRequestBoot and OnInitScene read
    /// the stored value.
    /// </summary>
    public static void SetRankMode(RANK_MODE mode_)
    {
        m_startMode = mode_;
    }

    /// <summary>
    /// Both are looked up in OnInitScene and stay null until then.
    /// </summary>
    MenuCommonDisp m_menuCommonDisp;
    EventAllRankingBase m_sceneBase;

    protected override void OnInitBoot()
    {
    }

    /// <summary>
    /// These requests do not depend on the mode, so every ranking mode loads the same player data
    /// and master tables.
    /// </summary>
    protected override void OnRequestBoot()
    {
        // MasterData
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);

        // 名前/ステータスの表示用に、Card, Perform関係のみ。
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);


        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false);

        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false);

        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false);

        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false);
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false);

        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false);

        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST, false);
    }

    protected override void OnFinishedRequestBoot()
    {
        // This switches on the inspector field, or on m_startMode when the field is NONE. It fetches the first 100
        // entries (offset 0) of one character's ranking.
        switch (startMode != RANK_MODE.NONE ? startMode : m_startMode)
        {
            // Every case passes the same arguments except the character ID. DRAMA_PT, SCORE_PT,
            // FAVORITE_PT, VOTE_PT and NONE match no case and request nothing at boot.
            case RANK_MODE.CHARA_0_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_0, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
            case RANK_MODE.CHARA_1_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_1, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
            case RANK_MODE.CHARA_2_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_2, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
            case RANK_MODE.CHARA_3_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_3, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
            case RANK_MODE.CHARA_4_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_4, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
            case RANK_MODE.CHARA_5_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_5, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
            case RANK_MODE.CHARA_6_PT:
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, CharacterData.ID.MAIN_6, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false);
                break;
        }


    }

    /// <summary>
    /// Writes the inspector override into the static field, so that OnRequestScene and
    /// OnFinishedRequestScene, which read only m_startMode, see the same mode as
    /// OnFinishedRequestBoot.
    /// </summary>
    protected override void OnInitScene()
    {
        SetGuardFadeOut(Color.white);
        Boot.DebugInit(false);

        if (startMode != RANK_MODE.NONE)
        {
            m_startMode = startMode;
        }
        // The path is relative to sceneMain; the return button depends on this component.
        m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
        m_sceneBase = sceneMain.GetSafeComponent<EventAllRankingBase>();
        // The scene base receives the resolved mode here, before any scene data has been
        // requested.
        m_sceneBase.SetMode(m_startMode);
    }

    /// <summary>
    /// Only the four non-character modes request anything here, because character modes got their
    /// data at boot. DRAMA_PT and SCORE_PT make the same user-ranking call. FAVORITE_PT and VOTE_PT
    /// also fetch the character ranking list that FavoritePtRankingMain reads from UserStatus.
    /// </summary>
    protected override void OnRequestScene()
    {
        switch (m_startMode)
        {
            case RANK_MODE.DRAMA_PT:
                Debug.Log("Request Ranking Drama.");
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
                break;
            case RANK_MODE.SCORE_PT:
                Debug.Log("Request Ranking Score.");
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
                break;
            case RANK_MODE.FAVORITE_PT:
                Debug.Log("Request Ranking Favorite.");
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForChar(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
                break;
            case RANK_MODE.VOTE_PT:
                Debug.Log("Request Ranking Vote.");
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
                MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForChar(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex);
                break;
        }
    }

    protected override void OnFinishedRequestScene()
    {
        Debug.Log("RankMode = " + m_startMode);
        // The null and count checks are for logging only. StartSceneMain runs either way, so the
        // scene must cope with a null or empty user list.
        if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList == null)
        {
            Debug.Log("eventRankingUserUserList is null.");
        }
        else
        {
            Debug.Log("eventRankingUserUserList.Count = " + Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count);
        }

        StartSceneMain();
    }

    /// <summary>
    /// Ticks the shared YmCmnLib once per frame and does no other per-frame work.
    /// </summary>
    protected override bool OnUpdateScene()
    {
        Singleton<YmCmnLib>.GetInstance().Update();
        return false;
    }

    public void OnClickReturn()
    {
        // Relies on m_menuCommonDisp, which is set only in OnInitScene.
        m_menuCommonDisp.FadeToLoadPrevLevel();
    }

}
