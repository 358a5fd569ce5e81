/*
 * Runs the event top screen. At boot it copies the inspector start mode into a shared static mode
 * and requests player data and master tables. At scene start it finds the menu, footer, background
 * texture and error dialog, then requests player state, the card pictorial and active bingo cards.
 * After those finish it makes a second, mode-dependent request and activates the matching layout,
 * loading a per-event background before starting the scene. A pending story-completion reward
 * found in that step is shown in a dialog once the background loads, and the button handlers share
 * one event-availability check that falls back to an error dialog.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Overrides the SceneCtrlBase hooks; later steps are chained through Request completion callbacks,
/// asset-load callbacks and fade callbacks, not called in sequence.
/// </summary>
public class EventAllTopController : SceneCtrlBase
{
    //---------------------------------------------------------------
    public enum EVENT_TOP_MODE
    {
        /// <summary>
        /// In OnFinishedRequestEventData, only SCORE and DRAMA load a per-event background and
        /// check the bingo button; the other handled modes activate a layout, or nothing, and start
        /// at once.
        /// </summary>
        NONE = 0,
        SCORE,
        DRAMA,
        TREE,
        SNS,

        /// <summary>
        /// The _TEST modes are handled only on the event-available path and skip both the
        /// background load and the bingo check.
        /// </summary>
        SCORE_TEST,
        DRAMA_TEST,
        SNS_TEST,

        /// <summary>
        /// MAX is not used by any switch in this class.
        /// </summary>
        MAX
    }

    //---------------------------------------------------------------
    public EventAllTopCardNewbieMain cardNewbieMain;

    //---------------------------------------------------------------
    public EVENT_TOP_MODE startTopMode = EVENT_TOP_MODE.SCORE;
    /// <summary>
    /// Static, so its value is shared by every instance and persists across scene loads; request,
    /// layout and button logic all read this rather than startTopMode.
    /// </summary>
    public static EVENT_TOP_MODE topMode = EVENT_TOP_MODE.SCORE;

    //---------------------------------------------------------------
    private MenuCommonDisp m_menuCommonDisp = null;
    /// <summary>
    /// Passed by ref to TextureAssetCallBack, which loads the event background into it.
    /// </summary>
    private UITexture m_bgTex = null;
    /// <summary>
    /// Kept hidden until the background has finished loading; see OnFinishedBgAssetLoad.
    /// </summary>
    private TweenPositionDisp m_footer = null;

    //---------------------------------------------------------------
    private AssetData.Asset m_endingReward = null;

    //---------------------------------------------------------------
    private EventAllTopCardNewbieMain m_cardNewbieMain = null;

    //---------------------------------------------------------------
    private CommonDialogCtrl m_errorDlg = null;

  /**************************************************************************/
  protected override void OnInitBoot()
  {
    // Runs at boot, so each boot resets the shared mode to this scene's inspector value before any
    // request reads it.
    topMode = startTopMode;
  }

  /**************************************************************************/
  protected override void OnRequestBoot()
  {
    // Player state is requested again in OnRequestScene with a different first flag.
    MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);   // プレイヤー基本情報のリクエスト
    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false, true, true, true);  // プレイヤー状態のリクエスト

    // Fetches each master table used by the event screens: performances, cards and skills, event
    // rewards, story, battle and agreements. A mode that needs another table must add its request
    // here.
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST, false, null);
    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT, false, null);
  }

  /**************************************************************************/
  protected override void OnFinishedRequestBoot()
  {
  }

  /**************************************************************************/
  protected override void OnInitScene()
  {
    // The white guard fade-out set here keeps the screen covered until one of the BeginGuardFadeIn
    // calls below.
    Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");
    SetGuardFadeOut(Color.white);
    Boot.DebugInit(false);

    SetController(this);

    // Dialog parts are hidden here and switched back on only in SettingDialog when an ending
    // reward is shown.
    DialogBuilder().AppendComponent<UIButtonCustom>();
    DialogBuilder().PartsAllActive(false);

    //---------------------------------------------------------------
    m_menuCommonDisp = sceneMain.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
    // Searched under the menu object, so it depends on m_menuCommonDisp being assigned on the line
    // above.
    m_footer = m_menuCommonDisp.transform.SafeFind("Footer").GetSafeComponent<TweenPositionDisp>();

    //---------------------------------------------------------------
    m_bgTex = sceneMain.SafeFind("BgTex").GetSafeComponent<UITexture>();

    //---------------------------------------------------------------
    m_errorDlg = sceneMain.SafeFind("EventErrorDialog").GetSafeComponent<CommonDialogCtrl>();
  }

  /**************************************************************************/
  protected override void OnRequestScene()
  {
    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);    // プレイヤー状態のリクエスト
    MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);  // カードのリクエスト
    // Active bingo cards are fetched before BingoButtonCtrl.CheckShow runs, in
    // OnFinishedRequestEventData.
    MonoSingleton<RequestManager>.GetInstance().RequestgetActiveBingoCardList(false, false, true, true);   // アクティブなビンゴカードの取得
  }

  /**************************************************************************/
  protected override void OnFinishedRequestScene()
  {
    // Defers the mode-dependent request until the scene requests are done;
    // OnFinishedRequestEventData runs after it completes.
    Request(RequestEventData, OnFinishedRequestEventData);
  }

  /**************************************************************************/
  private void RequestEventData()
  {
    // SCORE requests the music list; DRAMA also requests story contents, but only while the event
    // is enabled; TREE and all other modes request nothing.
    switch (topMode)
    {
      case EVENT_TOP_MODE.SCORE:
        {
          MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(false, true, true);          // 楽曲一覧のリクエスト
        }
        break;
      case EVENT_TOP_MODE.DRAMA:
        {
          MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(false, true, true);          // 楽曲一覧のリクエスト
          if (EventDataAccessor.Common.isEventEnable == true)
          {
            MonoSingleton<RequestManager>.GetInstance().RequestGetEventStoryContentsList(EventDataAccessor.Common.eventMstID, true, true, true);   // イベントストーリー一覧
          }
        }
        break;
      case EVENT_TOP_MODE.TREE:
        {
        }
        break;
    }
  }

  /**************************************************************************/
  private void OnFinishedRequestEventData()
  {
    // A test login skips the availability check entirely. For example, with topMode TREE it
    // activates TypeTreeBase, fades in over 0.1 and starts the scene; modes other than SCORE,
    // DRAMA and TREE do nothing here and return.
    if (isTestLogin == true)
    {
      switch (topMode)
      {
        case EVENT_TOP_MODE.SCORE:
          // The texture name is built from the event id, e.g. eventMstID 12 gives
          // "event_top_bg_12". The scene for this mode starts only in the load callback.
          new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
          sceneMain.SafeFind("TypeScoreBase").gameObject.SetActive(true);
          // ビンゴ
          sceneMain.SafeFind("TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo").GetSafeComponent<BingoButtonCtrl>().CheckShow();
          break;
        case EVENT_TOP_MODE.DRAMA:
          new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
          sceneMain.SafeFind("TypeDramaBase").gameObject.SetActive(true);
          // ビンゴ
          sceneMain.SafeFind("TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo").GetSafeComponent<BingoButtonCtrl>().CheckShow();
          break;
        case EVENT_TOP_MODE.TREE:
          sceneMain.SafeFind("TypeTreeBase").gameObject.SetActive(true);
          BeginGuardFadeIn(0.1f, Color.white);
          StartSceneMain();
          break;
      }
      return;
    }
    // This is equivalent to isEventEnable || isFollowTime. With enable false and follow true it
    // passes; with both false it takes the error branch below.
    if (EventDataAccessor.Common.isEventEnable == true || (EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true))
    {
      //報酬がstack中が残っているか検証
      if (topMode == EVENT_TOP_MODE.DRAMA && EventDataAccessor.Common.isEventEnable == true && Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward != null)
      {
        List<DramaData.EventStory.Contents> li = Singleton<UserStatus>.GetInstance().eventStoryContents.contents;

        // Only the first stacked reward is kept. Setting the list to null afterwards stops the
        // same reward from being shown again on a later entry.
        m_endingReward = Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward[0];
        Singleton<UserStatus>.GetInstance().eventStoryContents.completeReward = null;
      }

      switch (topMode)
      {
        case EVENT_TOP_MODE.SCORE:
          new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
          sceneMain.SafeFind("TypeScoreBase").gameObject.SetActive(true);
          // ビンゴ
          sceneMain.SafeFind("TypeScoreBase/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo").GetSafeComponent<BingoButtonCtrl>().CheckShow();
          break;
        case EVENT_TOP_MODE.DRAMA:
          new TextureAssetCallBack(ref m_bgTex, "event_top_bg_" + EventDataAccessor.Common.eventMstID.ToString(), OnFinishedBgAssetLoad);
          sceneMain.SafeFind("TypeDramaBase").gameObject.SetActive(true);
          // ビンゴ
          sceneMain.SafeFind("TypeDramaBase/TopPanel/TargetEvPtBase/TargetEvPtBaseSpr/BtnBingo").GetSafeComponent<BingoButtonCtrl>().CheckShow();
          break;
        case EVENT_TOP_MODE.SNS:
          break;

        // Test layouts fade in and start immediately, with no background texture or bingo check.
        case EVENT_TOP_MODE.SCORE_TEST:
          sceneMain.SafeFind("TypeScoreBase").gameObject.SetActive(true);
          BeginGuardFadeIn(0.1f, Color.white);
          StartSceneMain();
          break;
        case EVENT_TOP_MODE.DRAMA_TEST:
          sceneMain.SafeFind("TypeDramaBase").gameObject.SetActive(true);
          BeginGuardFadeIn(0.1f, Color.white);
          StartSceneMain();
          break;
        case EVENT_TOP_MODE.SNS_TEST:
          BeginGuardFadeIn(0.1f, Color.white);
          StartSceneMain();
          break;
      }
    }
    else
    {
      // Fades in first and then opens the error dialog. Closing that dialog loads the Title scene.
      BeginGuardFadeIn(0.1f, Color.white, OnFinishedFadeToErrorDialog);
    }
  }

  /**************************************************************************/
  private void OnFinishedFadeToErrorDialog()
  {
    m_errorDlg.Open(OnClosedEventDataErrorDialog);
  }

  /**************************************************************************/
  private void OnFinishedBgAssetLoad(UITexture tex_)
  {
    // The footer appears and the scene starts only once the background is ready. The reward dialog
    // opens after StartSceneMain, so it appears over the started scene.
    m_footer.Disp(true);

    BeginGuardFadeIn(0.1f, Color.white);
    StartSceneMain();

    if (m_endingReward != null)
    {
      SettingDialog();
    }
  }
        
  private void SettingDialog()
  {
    // EventDelegate.Set replaces any earlier handlers on the button, so reopening the dialog does
    // not stack click callbacks.
    EventDelegate.Set(DialogBuilder().AccessComponent<UIButtonCustom>("BtnBase").onClick, OnClickEndingRewardDecide);

    string name = "道具名稱";
    // Non-card rewards take their name from the local master; cards are labeled with their rarity
    // string instead of a name.
    if (m_endingReward.AssetType != AssetData.TYPE.CARD) //カード以外
      name = Singleton<DORVELIOCmnLib>.GetInstance().GetNameFromLocalMaster(m_endingReward.AssetType, m_endingReward.assetId);
    else
      name = "演員（" + Singleton<DORVELIOCmnLib>.GetInstance().GetCardRarityString(m_endingReward) + "）";

    // Re-enables the parts hidden in OnInitScene, fills in the icon and name, and registers
    // OnCloseEndingRewardDecide to run when the dialog closes.
    DialogBuilder().PartsAllActive(true)
    //一旦素材に変更（サムネにすると制服等がちんまり入るため）
      .ChangeTexture("DispItemIconTex", m_endingReward.fileIconS) //fileThumbnailファイル名付きパスが返ってる
      .ChangeLabel("DispItemNameLabel", name)
      .SetCloseCallback(OnCloseEndingRewardDecide)
      .Open(0.2f);
    Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_36", AdxSoundManager.CueSheetType.COMMON_SE);
  }
  /**************************************************************************/
  private void OnClickEndingRewardDecide()
  {
    // Confirming does not close the dialog directly. It first refreshes cards, items, avatars,
    // gifts and player state so that the granted reward is reflected.
    Request(RequestDataRenew, OnFinishedRequestDataRenew);
  }

  /**************************************************************************/
  private void RequestDataRenew()
  {
    MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);      // カード一覧のリクエスト
    MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);      // アイテム一覧のリクエスト
    MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);  // 公演アバターのリクエスト
    MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);   // プレゼントアイテム一覧のリクエスト
    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);   // プレイヤー状態のリクエスト
  }

  /**************************************************************************/
  private void OnFinishedRequestDataRenew()
  {
    // Closing here runs the close callback registered in SettingDialog, so the card follow-up
    // happens only after the refresh has completed.
    DialogBuilder().Close();
  }

  /**************************************************************************/
  private void OnCloseEndingRewardDecide()
  {
    // Only card rewards need follow-up. The card is looked up in cardPictorialTable by assetId and
    // cast to CardData.
    if (m_endingReward.AssetType == AssetData.TYPE.CARD)
    {
      CardData cardData = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[m_endingReward.assetId];
      // A nonzero storyNewbieMstId sends the card to the inspector-assigned cardNewbieMain and
      // starts a 0.5 white fade-out. The pictorial entry is added on the next line whether or not
      // that happens, and before the fade ends.
      if (cardData.storyNewbieMstId != 0)
      {
        cardNewbieMain.SetNewbieCard(cardData);
        BeginGuardFadeOut(0.5f, Color.white, OnFinishedFadeToOpenNewbie);
      }
      Singleton<UserStatus>.GetInstance().AddCardPictorial(cardData);
    }
  }

  /**************************************************************************/
  private void OnFinishedFadeToOpenNewbie()
  {
    // Hides the whole scene root so that only the newbie view remains active.
    sceneMain.gameObject.SetActive(false);
    cardNewbieMain.gameObject.SetActive(true);
  }

  /**************************************************************************/
  public void OnClickRanking()
  {
    Debug.Log("EventEnable = " + EventDataAccessor.Common.isEventEnable);
    Debug.Log("FollowTime = " + EventDataAccessor.Common.isFollowTime);
    // This uses the same availability rule as OnFinishedRequestEventData, so buttons are checked
    // again at click time because the event may have ended since the scene opened.
    if (EventDataAccessor.Common.isEventEnable == true || (EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true))
    {
      switch (topMode)
      {
        case EVENT_TOP_MODE.SCORE:
          // SCORE opens the vote ranking when voting is enabled and the plain score ranking
          // otherwise. DRAMA has one ranking, and SNS and other modes do nothing.
          if (EventDataAccessor.Common.isEnableVoteRanking == true)
          {
            m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_RANK_SCORE_VOTE);
          }
          else
          {
            m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_RANK_SCORE);
          }
          break;
        case EVENT_TOP_MODE.DRAMA:
          m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_RANK_DRAMA);
          break;
        case EVENT_TOP_MODE.SNS:
          break;
      }
    }
    else
    {
      // Unlike the load path, the dialog opens here without a fade.
      m_errorDlg.Open(OnClosedEventDataErrorDialog);
    }
  } 

  /**************************************************************************/
  private void OnClosedEventDataErrorDialog()
  {
    // Leaving the event screen through any error dialog always reloads the Title scene by name.
    Application.LoadLevel("Title");
  } 
    
  /**************************************************************************/
  public void OnClickManual()
  {
    if (EventDataAccessor.Common.isEventEnable == true || (EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true))
    {
      // The how-to page URL is the fixed web path plus an event_mst_id query. For example, event
      // 12 gives the query "event_mst_id=12".
      string url = WebViewWindow.CreateAccessURL("symfony/web/app.php/event_web/howto/", "event_mst_id=" + EventDataAccessor.Common.eventMstID.ToString());
      m_menuCommonDisp.WebView.OpenURL(url);
      return;
    }
    else
    {
      m_errorDlg.Open(OnClosedEventDataErrorDialog);
    }
  }

  /**************************************************************************/
  public void OnClickReward()
  {
    if (EventDataAccessor.Common.isEventEnable == true || (EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true))
    {
      // Switches the menu to the event reward view; the flag passed is true.
      m_menuCommonDisp.SetChangeEventReward(true);
    }
    else
    {
      m_errorDlg.Open(OnClosedEventDataErrorDialog);
    }
  }

    /**************************************************************************/
    /*!
     * 公演開始（detailへ）
     */
  public void OnClickStartPerform()
    {
    if (EventDataAccessor.Common.isEventEnable == true || (EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true))
    {
    // Stores the event's current target musical id as an int in the shared rhythm data before
    // switching to music select.
    Singleton<Rhythm.RhythmRamData>.GetInstance().playMusicalId = (int)EventDataAccessor.Common.TargetMusicalCurrentId;
    m_menuCommonDisp.SetChangeMusicSel(true);

    }
    else
    {
      m_errorDlg.Open(OnClosedEventDataErrorDialog);
    }
  }

  /**************************************************************************/
    /*!* ハコイリ手帳へ
     */
    public void OnClickStartDCTCollection()
    {

    }

  /**************************************************************************/
  public void OnClickBingo()
  {
    if (EventDataAccessor.Common.isEventEnable == true || (EventDataAccessor.Common.isEventEnable == false && EventDataAccessor.Common.isFollowTime == true))
    {
      // Plays the sound effect before the fade so it is heard as the transition to the bingo card
      // scene begins.
      Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE);
      m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BINGO_CARD_MAIN);
    }
    else
    {
      m_errorDlg.Open(OnClosedEventDataErrorDialog);
    }
  }
}
