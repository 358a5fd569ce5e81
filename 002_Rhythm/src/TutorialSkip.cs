/*
 * Runs a fixed sequence of server and asset steps, one step per scene update, and ends by loading
 * the Home scene. The sequence requests master data, asks for player creation when no tutorial
 * progress exists, sends the main tutorial IDs MAIN001 to MAIN007 and sets up deck 1. It then
 * brings the COMMON CPK files up to date. OnUpdateScene is a state machine keyed on count: while a
 * request is in flight or sKey is null it does nothing, otherwise it runs the step for count and
 * advances. The CPK steps wait by returning before the increment, and the public Event methods
 * pass download display actions to AdxFileManager.
 */
using UnityEngine;

public class TutorialSkip : SceneCtrlBase
{
    /// <summary>
    /// Download display: it is activated at step 14, and step 19 polls its isDownloadFinish.
    /// </summary>
    public DownloadDispMain m_downLoadMain;
    /// <summary>
    /// Shows the current step number and the request names it issued, so progress can be followed
    /// on screen.
    /// </summary>
    public UILabel stateLabel;

    /// <summary>
    /// Current step in OnUpdateScene. Values 15 and 21 have no case, so each of them only costs one
    /// passing update before count moves on.
    /// </summary>
    private int count;

    protected override void OnInitScene()
    {
        // count starts at 0, so step 0 runs on the first update that gets past both guards.
        StartSceneMain();
        count = 0;
    }

    protected override bool OnUpdateScene()
    {
        //リクエスト中は、何もしない
        if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
        {
            // Returning here skips the count++ below, so the next step only runs after
            // GetIsRequesting reports false.
            return false;
        }

        //SKEYが存在しないならば、何もしない
        if (Singleton<UserStatus>.GetInstance() != null &&
            Singleton<UserStatus>.GetInstance().sKey == null)
        {
            // Like the request guard, this holds count where it is until sKey is set.
            return false;
        }

        // Steps 0 to 14 issue requests and set up data, steps 16 to 20 handle CPK files, and step
        // 22 leaves for Home. Any count with no case, such as 15, 21 or anything past 22, falls
        // through to the increment.
        switch (count)
        {
            case 0:
                {
                    stateLabel.text = "count:0\nRequestPlayerBasic\nRequestOrderMstVersionMaster";
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
                    MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster();
                    
                }
                break;
            case 1:
                {
                    // Step 1 sends nothing. It only advances count, which adds one more pass
                    // through the request guard before the master records are fetched.
                    stateLabel.text = "count:1\n";
                }
                break;
            case 2:
                {
                    stateLabel.text = "count:2\nUpdateMasterRecode\nRequestMasterRecode";
                    // UpdateMasterRecode is called before the batch of RequestMasterRecode calls.
                    // The batch covers event, performance, user data, game logic and tutorial
                    // masters in a single step.
                    MonoSingleton<MasterManager>.GetInstance().UpdateMasterRecode();

                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST);
                    // ストーリーイベント情報
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_EVENT);
                    // ライブ演出
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SERIES_BONUS);
                    // ユーザーデータシステム
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);

                    //ゲームロジック用
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET);
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC);
                    // チュートリアル用
                    MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST);
                }
                break;
            case 3:
                {
                    // Master setup and player creation only happen when the main tutorial is at
                    // NONE. Otherwise step 3 does nothing and the later steps still run.
                    if (Singleton<UserStatus>.GetInstance().GetNowTutorialMain() == PlayerData.TutorialMainID.NONE)
                    {
                        UIMasterController masterCtrl = GetComponent<UIMasterController>();
                        masterCtrl.SetupMasterData();

                        stateLabel.text = "count:3\nRequestPlayerCreate";
                        MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(2, true, false, true);
                    }
                }
                break;
            case 4:
                {
                    stateLabel.text = "count:4\nRequestPlayerState\nRequestCharacterDataList\nRequestTheatreAvatar\nRequestGiftItemList\nRequestCardList\nRequestGetDeckList";
                    // Step 4 refreshes player state plus the character, avatar, gift, card, deck,
                    // item, collection tree unlock, story and card pictorial lists in one batch.
                    MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);
                }
                break;
            case 5:
                {
                    // ストーリ終了 / プレイヤー名登録
                    stateLabel.text = "count:5\nRequestOrderFinishStory\nRequestOrderEntryPlayerNameBoth";
                    // Finishes main story 101 and registers a player name built from the player
                    // ID. For example, id 12345 gives "UID:12345".
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MAIN, 101, false, true, false, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderEntryPlayerNameBoth("UID:" + Singleton<UserStatus>.GetInstance().playerBasic.id, true, true, true);
                }
                break;
            case 6:
                {
                    stateLabel.text = "count:6\nRequestOrderUpdateTutorialMain";
                    // Steps 6 to 12 each send one tutorial update, MAIN001 through MAIN007 in
                    // order. Because each is its own step, the request guard keeps one from
                    // starting before the previous request ends.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN001, false, true, false);
                }
                break;
            case 7:
                {
                    stateLabel.text = "count:7\nRequestOrderUpdateTutorialMain";
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN002, false, true, false);
                }
                break;
            case 8:
                {
                    stateLabel.text = "count:8\nRequestOrderUpdateTutorialMain";
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN003, false, true, false);
                }
                break;
            case 9:
                {
                    stateLabel.text = "count:9\nRequestOrderUpdateTutorialMain";
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN004, false, true, false);
                }
                break;
            case 10:
                {
                    stateLabel.text = "count:10\nRequestOrderUpdateTutorialMain";
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN005, false, true, false);
                }
                break;
            case 11:
                {
                    stateLabel.text = "count:11\nRequestOrderUpdateTutorialMain";
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN006, false, true, false);
                }
                break;
            case 12:
                {
                    stateLabel.text = "count:12\nRequestOrderUpdateTutorialMain";
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN007, false, true, false);
                }
                break;
            case 13:
                {
                    stateLabel.text = "count:13\nRequestOrderCreateCardDeck";
                    // Step 13 creates deck 1 and sets leader character 1 in the same pass.
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderCreateCardDeck(1, true, true, true);
                    MonoSingleton<RequestManager>.GetInstance().RequestOrderSetLeaderChar(1, true, true, true);
                }
                break;
            case 14:
                {
                    stateLabel.text = "count:14\nLoadLevel(Home)";
                    // Step 14 shows the download display. Step 15 has no case, so the CPK work
                    // starts at step 16, at least two updates later.
                    m_downLoadMain.gameObject.SetActive(true);
                }
                break;
            case 16:
                {
                    // Cpkファイルの情報を更新
                    AdxFileManager.GetInstance().UpdateStageTable();

                    // Refreshes the stage table first, then starts the COMMON existence check that
                    // step 17 polls.
                    AdxFileManager.GetInstance().CheckExistCpkListMaster(AdxFileManager.STAGE.COMMON);
                }
                break;
            case 17:
                {
                    // CPKファイルの存在チェック終了で
                    if (AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll())
                    {
                        // インストールを開始
                        AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.COMMON);
                    }
                    else
                    {
                        // Returning before count++ repeats step 17 on each update until the
                        // existence check has finished.
                        return false;
                    }
                }
                break;
            case 18:
                {
                    // CPKファイルのインストールが終了で
                    if (AdxFileManager.GetInstance().IsBindCpkFileAll())
                    {
                        // With all files bound, this starts the COMMON download check. The
                        // download itself is started through EventOnStartDownload.
                        AdxFileManager.GetInstance().CheckDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            case 19:
                {
                    // Step 19 waits on the display's isDownloadFinish rather than on
                    // AdxFileManager before uninstalling unused CPK files.
                    if (m_downLoadMain.isDownloadFinish())
                    {
                        // 不必要なCPKファイルをアンインストール
                        AdxFileManager.GetInstance().UnInstallCpkUnusedMaster();
                    }
                    else
                    {
                        return false;
                    }
                }
                break;
            case 20:
                {
                    // CPKファイルのインストールが終了で
                    if (AdxFileManager.GetInstance().IsBindCpkFileAll())
                    {
                    }
                    else
                    {
                        // Step 20 binds nothing itself; it only holds count until IsBindCpkFileAll
                        // reports true.
                        return false;
                    }
                }
                break;
            case 22:
                // メインシーン移行
                TitleController.SetSkipTitleMain();
                // SetSkipTitleMain is called before Home loads. count still increments once more
                // to 23, which matches no case.
                Application.LoadLevel("Home");
                this.enabled = false;
                break;
        }

        count++;

        return false;
    }

    /// <summary>
    /// ダウンロード開始で
    /// </summary>
    public void EventOnStartDownload()
    {
        // Starts the COMMON download that step 18 checked for.
        AdxFileManager.GetInstance().StartDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
    }


    /// <summary>
    /// ダウンロード終了で
    /// </summary>
    public void EventOnFinishDownload()
    {
        // Binds COMMON after the download, just as step 17 binds after the existence check. Step
        // 20 waits on IsBindCpkFileAll.
        AdxFileManager.GetInstance().BindCpkListMaster(AdxFileManager.STAGE.COMMON);
    }


    /// <summary>
    /// ダウンロードリトライ
    /// </summary>
    public void EventOnRetryDownload()
    {
        AdxFileManager.GetInstance().RetryInstallCpkFileAll();
    }


    /// <summary>
    /// ダウンロードキャンセル
    /// </summary>
    public void EventOnCancelDownload()
    {
        // Cancelling does not touch AdxFileManager; it only calls SetSceneBoot on the
        // RequestManager.
        MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
	}
}
