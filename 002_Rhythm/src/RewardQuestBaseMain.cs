/*
 * Builds the reward-quest screen from the player's reward-quest data and runs its dialog flow.
 * Awake copies the data into a local model whose entries are sorted by mstId, fills up to eight
 * quest slots and caches the widgets of four dialogs. A click on a slot's button opens a detail or
 * reward dialog, but only once its texture has loaded. Claiming a reward goes through the
 * controller's SceneMode and the guard mask; the close callback, the stamp tween and the
 * all-claimed check then lead to the complete-reward dialog and the next-quest dialog.
 */
using UnityEngine;
using System.Collections.Generic;

public class RewardQuestBaseMain : MonoBehaviour
{
	/// <summary>
	/// Fixed number of QuestBase_n slots in the layout: QuestBase_0 through QuestBase_7.
	/// </summary>
	private const int REWARD_QUEST_MAX = 8;

	private RewardQuestBaseMain.DETAIL_DIALOG m_detailDialog;
	private RewardQuestBaseMain.REWARD_DIALOG m_rewardDialog;
	private RewardQuestBaseMain.COMPLETE_REWARD_DIALOG m_completeRewardDialog;
	private RewardQuestBaseMain.NEXT_REWARD_QUEST_DIALOG m_nextRewardQuestDialog;

	/// <summary>
	/// Indexed by the numeric value of a quest's sceneId, so it needs one entry per SCENE_ID value,
	/// in enum order.
	/// </summary>
	private string[] nextSceneBtnName = new string[]{"不明資料", "往劇場", "往休息室", "往音樂劇", "往劇情", "往演員", "往轉蛋", "往商店", "往HOME"};

	public RewardQuestController m_controller;
	private UILabel m_questTitleLabel;
	private UILabel m_questInfoLabel;

	/// <summary>
	/// Built by SettiingData. Every handler below reads this model, and ExecGetReward updates it in
	/// place.
	/// </summary>
	private RewardQuestBaseMain.REWARD_QUEST_BASE_INFO m_questInfoBase;	//全体の情報を集めたもの
	private RewardQuestBaseMain.REWARD_QUEST_BASE_INFO dummyQuestBase = new RewardQuestBaseMain.REWARD_QUEST_BASE_INFO(
		"新手任務", "初級篇", "完成八個任務獲得獎勵！", new AssetData.Asset(1, AssetData.TYPE.AVATAR, 4008, 1, "a_4008"),
		"已解鎖上級篇。", "完成全部任務來蒐集家具吧！", dummyQuestList
	);
	/// <summary>
	/// Holds one entry per slot. Slots with no quest are hidden and stay null here, so only indexes
	/// below questInfoList.Count may be used.
	/// </summary>
	private Transform[] m_questBaseList;
	/// <summary>
	/// Slot index of the quest whose dialog is open. It is set by the two click handlers and read
	/// by the positive, claim and stamp steps that follow.
	/// </summary>
	private int m_currentIdx = 0;

	private GameObject m_guardMask;

	/// <summary>
	/// Static, so it is set up before the instance field initializer above that reads it.
	/// </summary>
	private static RewardQuestBaseMain.REWARD_QUEST_INFO[] dummyQuestList = 
		new RewardQuestBaseMain.REWARD_QUEST_INFO[]
		{
			new RewardQuestBaseMain.REWARD_QUEST_INFO("抽取好友轉蛋", "在轉蛋購買畫面抽取好友轉蛋！", RewardQuestData.SCENE_ID.GACHA, false, false, 
				new AssetData.Asset(1, AssetData.TYPE.BACKSTAGE, 1031, 1, "p_1031")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("贈送禮物", "在休息室送主要角色探訪禮物！", RewardQuestData.SCENE_ID.BACKSTAGE, false, false,
				new AssetData.Asset(1, AssetData.TYPE.GACHA, 0, 500, "item_gachapt")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("來PLAY節奏PART(E)吧", "來PLAY你喜歡的樂曲之Easy難度吧！", RewardQuestData.SCENE_ID.MUSICAL, false, false,
				new AssetData.Asset(1, AssetData.TYPE.GACHA, 0, 100, "item_gachapt")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("變更家具吧", "不管哪個家具都可以試著換換看！", RewardQuestData.SCENE_ID.THEATRE, false, false,
				new AssetData.Asset(1, AssetData.TYPE.CARD, 19001, 1, "card_s_19001")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("組成主要隊伍", "變更現在主要隊伍的卡片吧！", RewardQuestData.SCENE_ID.CAST, false, false,
				new AssetData.Asset(1, AssetData.TYPE.ITEM, 101, 1, "i_101")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("變更招呼語", "在個人資訊畫面變更招呼語吧！", RewardQuestData.SCENE_ID.THEATRE, false, false,
				new AssetData.Asset(1, AssetData.TYPE.CARD, 19001, 1, "card_s_19001")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("進行好友申請", "PLAY樂曲之後送出好友申請吧！", RewardQuestData.SCENE_ID.THEATRE, false, false,
				new AssetData.Asset(1, AssetData.TYPE.GACHA, 0, 100, "item_gachapt")),
			new RewardQuestBaseMain.REWARD_QUEST_INFO("收穫觀眾的回應", "收穫劇場裡的觀眾的星星！", RewardQuestData.SCENE_ID.THEATRE, false, false,
				new AssetData.Asset(1, AssetData.TYPE.ITEM, 101, 1, "i_101")),
		};

	/// <summary>
	/// Copies the UserStatus reward-quest data into m_questInfoBase, giving each quest the manager
	/// id, its own mst id, texts, scene, flags and reward. nextRewardQuestName is not set here, so
	/// it stays null.
	/// </summary>
	private void SettiingData()
	{
		RewardQuestData data = Singleton<UserStatus>.GetInstance ().rewardQuestData;

		//全体の情報を集めたもの
		m_questInfoBase = new RewardQuestBaseMain.REWARD_QUEST_BASE_INFO ();

		m_questInfoBase.questTitle = data.name;					//初級篇
		m_questInfoBase.questSubTitle = data.sub_name;			//本家タイトル
		m_questInfoBase.clearAssetData = data.complete_reward;	//完了報酬
		// Uses the small icon file name as the reward's asset name. The three dialogs load their
		// reward textures by fileIconS.
		m_questInfoBase.clearAssetData.assetName = m_questInfoBase.clearAssetData.fileIconS;
		m_questInfoBase.questInfo = data.flavor_text;
		m_questInfoBase.isNextQuest = data.is_next_quest;		//未クリアリワードクエスト解放中かどうか
		m_questInfoBase.nextRewardQuestInfo = data.next_flavor_text;	//クリアしたけど上級者リワード解放中か説明文

		// The parameterless constructor leaves the list null, so it has to be created here before
		// the loop adds to it.
		m_questInfoBase.questInfoList = new List<RewardQuestBaseMain.REWARD_QUEST_INFO> ();
		for (int i = 0; i < data.status_list.Count; i++)
		{
			RewardQuestData.RewardQuestStatus status = data.status_list [i];
			RewardQuestBaseMain.REWARD_QUEST_INFO tmpInfo = new RewardQuestBaseMain.REWARD_QUEST_INFO ();

			tmpInfo.mngrMstId = data.manager_mst_id;
			tmpInfo.mstId = status.mst_id;
			tmpInfo.title = status.title;									//クエスト文章
			tmpInfo.targetMessage = status.target;							//タスク達成文章
			tmpInfo.sceneId = status.SceneId;
			tmpInfo.isClear = status.is_clear;								//クリア済みか
			tmpInfo.isGet = status.is_get;									//リワード取得済みか
			tmpInfo.assetData = status.reward;								//リワード報酬
			tmpInfo.assetData.assetName = tmpInfo.assetData.fileIconS;

			m_questInfoBase.questInfoList.Add (tmpInfo);
		}

		//リワードクエストはmstidの若い順で表示されるようにしてほしいとのこと
		m_questInfoBase.questInfoList.Sort((RewardQuestBaseMain.REWARD_QUEST_INFO a, RewardQuestBaseMain.REWARD_QUEST_INFO b) => {
			// Ascending order by mstId. For example, ids 12, 10, 11 are shown in slots 0, 1 and 2
			// as 10, 11, 12. Slot indexes therefore follow this sorted order, not the order the
			// server sends.
			return a.mstId - b.mstId;
		});
	}

	private void Awake()
	{
		// Runs on every Awake, before the guard below. The model is always rebuilt, while widget
		// lookup and slot setup happen only while the title label is still unset.
		SettiingData ();

		if(m_questTitleLabel == null)
		{
			m_guardMask = this.transform.SafeFind ("GuardMaskPanel").gameObject;

			//ヘダー
			m_questTitleLabel = this.transform.SafeFind ("Header/TitleBase/BaseImage/TitleLabel").GetSafeComponent<UILabel> ();
			m_questInfoLabel = this.transform.SafeFind ("Header/InfoLabel").GetSafeComponent<UILabel> ();

			m_questTitleLabel.text = m_questInfoBase.questTitle;
			// Header reads as sub title, a full-width colon, then the flavor text.
			m_questInfoLabel.text = (m_questInfoBase.questSubTitle + "：" + m_questInfoBase.questInfo);

			//メイン初期化
			Transform rewardQuestMainBase = this.transform.SafeFind ("RewardQuestMainBase");
			UITexture bannerTex = rewardQuestMainBase.SafeFind ("BannerBase/BannerTex").GetSafeComponent<UITexture> ();
			// Banner texture name is "questbanner_" plus the local-master asset name of the
			// complete reward.
			new TextureAssetCallBack (ref bannerTex, "questbanner_" + DORVELIOCmnLib.GetInstance ().GetAssetNameFromLocalMaster (m_questInfoBase.clearAssetData.AssetType, m_questInfoBase.clearAssetData.assetId));

			//クエストボタン初期化
			m_questBaseList = new Transform[REWARD_QUEST_MAX];
			for(int i=0;i<m_questBaseList.Length;i++)
			{
				Transform questBase = rewardQuestMainBase.SafeFind ("QuestBase_" + i.ToString());

				//もし残りのquestInfoListがなくなったら無効化して次へ
				if(i >= m_questInfoBase.questInfoList.Count)
				{
					questBase.gameObject.SetActive (false);
					continue;
				}

				m_questBaseList [i] = questBase;

				RewardQuestBaseMain.REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList [i];
				// Turns each literal two-character backslash-n sequence in the data into a real
				// line break.
				questBase.SafeFind ("InfoBase/InfoLabel").GetSafeComponent<UILabel> ().text = questInfo.targetMessage.Replace (@"\n", "\n");

				// m_questBaseList[i] must be assigned first, because SetBtn reads it.
				SetBtn (i);

				// A quest whose reward was already claimed starts with the cover and stamp sprite
				// already showing.
				if (questInfo.isGet) {
					m_questBaseList [i].SafeFind ("InfoBase/ClearCoverBase").gameObject.SetActive (true);
					m_questBaseList [i].SafeFind ("InfoBase/ClearCoverBase/StampSpr").gameObject.SetActive (true);
				}
			}

			//詳細ダイアログ
			m_detailDialog = new RewardQuestBaseMain.DETAIL_DIALOG ();
			// All four dialogs are controller-owned objects. Only their labels and textures are
			// cached here, by fixed child paths under DialogPanel/InfoDialogBase.
			m_detailDialog.ctrl = this.m_controller.GetDetailDialogCtrl ();

			Transform baseTrans = m_detailDialog.ctrl.transform.SafeFind ("DialogPanel/InfoDialogBase");
			m_detailDialog.title = (UILabel)baseTrans.SafeFind ("TitleLabel").GetSafeComponent<UILabel> ();
			m_detailDialog.rewardTarget = (UILabel)baseTrans.SafeFind ("MsgLabel").GetSafeComponent<UILabel> ();
			m_detailDialog.rewardTex = (UITexture)baseTrans.SafeFind ("RewardTex").GetSafeComponent<UITexture> ();
			m_detailDialog.rewardMessage = (UILabel)baseTrans.SafeFind ("RewardMsgLabel").GetSafeComponent<UILabel> ();
			m_detailDialog.nextBtnName = (UILabel)baseTrans.SafeFind ("DecideBtn/ButtonImage/ButtonLabel").GetSafeComponent<UILabel> ();

			//できた時ダイアログ
			m_rewardDialog = new RewardQuestBaseMain.REWARD_DIALOG ();
			m_rewardDialog.ctrl = this.m_controller.GetRewardDialogCtrl ();

			baseTrans = m_rewardDialog.ctrl.transform.SafeFind ("DialogPanel/InfoDialogBase");
			m_rewardDialog.title = (UILabel)baseTrans.SafeFind ("TitleLabel").GetSafeComponent<UILabel> ();
			m_rewardDialog.rewardTarget = (UILabel)baseTrans.SafeFind ("MsgLabel").GetSafeComponent<UILabel> ();
			m_rewardDialog.rewardTex = (UITexture)baseTrans.SafeFind ("RewardTex").GetSafeComponent<UITexture> ();
			m_rewardDialog.rewardMessage = (UILabel)baseTrans.SafeFind ("RewardMsgLabel").GetSafeComponent<UILabel> ();

			//完成ダイアログ
			m_completeRewardDialog = new RewardQuestBaseMain.COMPLETE_REWARD_DIALOG ();
			m_completeRewardDialog.ctrl = this.m_controller.GetCompleteRewardDialogCtrl ();

			baseTrans = m_completeRewardDialog.ctrl.transform.SafeFind ("DialogPanel/InfoDialogBase");
			m_completeRewardDialog.message = (UILabel)baseTrans.SafeFind ("MsgLabel").GetSafeComponent<UILabel> ();
			m_completeRewardDialog.rewardTex = (UITexture)baseTrans.SafeFind ("RewardTexBase/RewardTex").GetSafeComponent<UITexture> ();
			m_completeRewardDialog.rewardName = (UILabel)baseTrans.SafeFind ("RewardTexBase/NameLabel").GetSafeComponent<UILabel> ();

			//クリアしたけど上級者用解放ダイアログ
			m_nextRewardQuestDialog = new RewardQuestBaseMain.NEXT_REWARD_QUEST_DIALOG ();
			m_nextRewardQuestDialog.ctrl = this.m_controller.GetNextRewardQuestDialogCtrl ();

			baseTrans = m_nextRewardQuestDialog.ctrl.transform.SafeFind ("DialogPanel/InfoDialogBase");
			m_nextRewardQuestDialog.title = (UILabel)baseTrans.SafeFind ("TitleLabel").GetSafeComponent<UILabel> ();
			m_nextRewardQuestDialog.message = (UILabel)baseTrans.SafeFind ("MsgLabel").GetSafeComponent<UILabel> ();
		}
	}

	/// <summary>
	/// Shows exactly one of GetBtn, DetailBtn or ClearPlate for the slot. Not cleared and not
	/// claimed shows DetailBtn, cleared and not claimed shows GetBtn, and every other case shows
	/// ClearPlate, including isGet true with isClear false.
	/// </summary>
	private void SetBtn(int idx_)
	{
		RewardQuestBaseMain.REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList [idx_];

		//未達成報酬の場合、達成ボタン：非表示、詳細ボタン：表示
		if (questInfo.isClear == false && questInfo.isGet == false)
		{
			m_questBaseList [idx_].SafeFind ("GetBtn").gameObject.SetActive (false);
			m_questBaseList [idx_].SafeFind ("DetailBtn").gameObject.SetActive (true);
			m_questBaseList [idx_].SafeFind ("ClearPlate").gameObject.SetActive (false);
		}
		//達成したけど未受け取りの報酬の場合、達成ボタン：表示、詳細ボタン：非表示
		else if(questInfo.isClear == true && questInfo.isGet == false)
		{
			m_questBaseList [idx_].SafeFind ("GetBtn").gameObject.SetActive (true);
			m_questBaseList [idx_].SafeFind ("DetailBtn").gameObject.SetActive (false);
			m_questBaseList [idx_].SafeFind ("ClearPlate").gameObject.SetActive (false);
		}
		//達成報酬取得済みの場合、達成ボタン：非表示、詳細ボタン：非表示
		else
		{
			m_questBaseList [idx_].SafeFind ("GetBtn").gameObject.SetActive (false);
			m_questBaseList [idx_].SafeFind ("DetailBtn").gameObject.SetActive (false);
			m_questBaseList [idx_].SafeFind ("ClearPlate").gameObject.SetActive (true);
		}
	}

	public void OnClickDetailBtn()
	{
		// Clicks are ignored unless the controller is in MAIN, so nothing reacts while a reward
		// request is running.
		if(this.m_controller.SceneMode != RewardQuestController.SCENE_MODE.MAIN)
			return;

		// Takes the slot index from the name of the object two levels above UITweener.current. For
		// example, "QuestBase_3" splits on '_' and gives 3. The button must stay two levels below
		// its QuestBase_n slot for this to work.
		m_currentIdx = int.Parse (UITweener.current.transform.parent.parent.name.Split (new char[]{'_'})[1]);
		RewardQuestBaseMain.REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList [m_currentIdx];

		//ダイアログ
		m_detailDialog.title.text = questInfo.title;
		// Unlike the slot label, the dialog removes the escaped line breaks instead of converting
		// them.
		m_detailDialog.rewardTarget.text = questInfo.targetMessage.Replace (@"\n", string.Empty);
		// The dialog is opened by the load callback, so it never shows before the reward texture
		// has loaded.
		new TextureAssetCallBack (ref m_detailDialog.rewardTex, questInfo.assetData.fileIconS, OnFinishedLoadTexDetail);

		string rewardCount = "道具名";
		// Card rewards show a rarity string, and every other type shows its local-master name. For
		// example, 500 of a gacha-point item gives "獎勵：" + name + "×500" + unitString.
		if (questInfo.assetData.assetType != (int)AssetData.TYPE.CARD) {
			rewardCount = DORVELIOCmnLib.GetInstance ().GetNameFromLocalMaster ((AssetData.TYPE)questInfo.assetData.assetType, questInfo.assetData.assetId);
		} else {
			rewardCount = "演員（" + DORVELIOCmnLib.GetInstance ().GetCardRarityString (questInfo.assetData) + "）";
		}
		m_detailDialog.rewardMessage.text = "獎勵：" + rewardCount + "×" + questInfo.assetData.assetNum.ToString () + questInfo.assetData.unitString;
		m_detailDialog.nextBtnName.text = nextSceneBtnName [(int)questInfo.sceneId];
	}

	public void OnFinishedLoadTexDetail(UITexture tex_)
	{
		m_detailDialog.ctrl.Open ();
	}

	/// <summary>
	/// Leaves the screen for the scene tied to the current quest. NONE, and any value not listed,
	/// does nothing.
	/// </summary>
	public void OnClickDetailPositive()
	{
		RewardQuestBaseMain.REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList [m_currentIdx];

		switch (questInfo.sceneId) 
		{
		case RewardQuestData.SCENE_ID.NONE:
			break;
		case RewardQuestData.SCENE_ID.THEATRE:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.THEATRE);
			break;
		case RewardQuestData.SCENE_ID.BACKSTAGE:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.BACKSTAGE);
			break;
		case RewardQuestData.SCENE_ID.MUSICAL:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.SELRHTHM);
			break;
		case RewardQuestData.SCENE_ID.STORY:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.STORY_MAIN);
			break;
		case RewardQuestData.SCENE_ID.CAST:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.DECK_MENU);
			break;
		case RewardQuestData.SCENE_ID.GACHA:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.GACHA);
			break;
		case RewardQuestData.SCENE_ID.SHOP:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.SHOP_ALL_TOP);
			break;
		case RewardQuestData.SCENE_ID.HOME:
			this.m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.MENU);
			break;
		}
	}

	/// <summary>
	/// 達成ボタンを押した時の処理
	/// </summary>
	public void OnClickGetBtn()
	{
		if(this.m_controller.SceneMode != RewardQuestController.SCENE_MODE.MAIN)
			return;

		// Same index lookup as OnClickDetailBtn, so the same parent-name layout is required.
		m_currentIdx = int.Parse ( UITweener.current.transform.parent.parent.name.Split (new char[]{'_'})[1]);
		RewardQuestBaseMain.REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList [m_currentIdx];

		m_rewardDialog.title.text = "【已達成】" + questInfo.title;																			//達成したもの
		m_rewardDialog.rewardTarget.text = questInfo.targetMessage.Replace (@"\n", string.Empty);												//達成しているミッション

		new TextureAssetCallBack (ref m_rewardDialog.rewardTex, questInfo.assetData.fileIconS, OnFinishedLoadTex);

		string rewardCount = "道具名";
		if (questInfo.assetData.assetType != (int)AssetData.TYPE.CARD) {
			rewardCount = DORVELIOCmnLib.GetInstance ().GetNameFromLocalMaster ((AssetData.TYPE)questInfo.assetData.assetType, questInfo.assetData.assetId);
		} else {
			rewardCount = "演員（" + DORVELIOCmnLib.GetInstance ().GetCardRarityString (questInfo.assetData) + "）";
		}
		m_rewardDialog.rewardMessage.text = "獎勵：" + rewardCount + "×" + questInfo.assetData.assetNum.ToString () + questInfo.assetData.unitString;		//報酬
	}

	public void OnFinishedLoadTex(UITexture tex_)
	{
		// Clears the one-shot flag only when the dialog actually opens. After that, either claim
		// or close is accepted once for each opening.
		m_rewardDialog.isBtnClick = false;
		// Whether the dialog closes by claiming or by Close, OnClosedRewardDialog runs. It tells
		// the two apart by SceneMode.
		m_rewardDialog.ctrl.Open (OnClosedRewardDialog);
	}

	/// <summary>
	/// Queues the claim for the controller and blocks input. The mode change both stops further
	/// slot clicks and tells OnClosedRewardDialog to play the claim effect.
	/// </summary>
	public void OnClickGetReward()
	{
		if (m_rewardDialog.isBtnClick == true)
			return;
		RewardQuestBaseMain.REWARD_QUEST_INFO questInfo = m_questInfoBase.questInfoList [m_currentIdx];
		m_controller.SetOrderRewardGetRequestInfo (questInfo.mngrMstId, questInfo.mstId);		//送信情報セット

		m_controller.SceneMode = RewardQuestController.SCENE_MODE.REQUEST_REWARD_GET;
		m_guardMask.SetActive (true);
		m_rewardDialog.isBtnClick = true;
	}
		

	/// <summary>
	/// Close without claiming leaves SceneMode as it was, so the close callback does not run
	/// ExecGetReward.
	/// </summary>
	public void OnClickClose()
	{
		if (m_rewardDialog.isBtnClick == true)
			return;
		m_rewardDialog.ctrl.Close ();
		m_rewardDialog.isBtnClick = true;
	}

	public void OnClosedRewardDialog()
	{
		// Runs the claim effect only if a claim request was queued while the dialog was open.
		if (m_controller.SceneMode == RewardQuestController.SCENE_MODE.REQUEST_REWARD_GET)
		{
			ExecGetReward ();
		}
	}

	//報酬取得後演出
	private void ExecGetReward()
	{
		// Updates the local model only. The slot switches to ClearPlate and the stamp effect
		// starts. The later all-claimed check reads this flag.
		m_questInfoBase.questInfoList [m_currentIdx].isGet = true;
		SetBtn (m_currentIdx);

		m_questBaseList [m_currentIdx].SafeFind ("InfoBase/ClearCoverBase").gameObject.SetActive (true);
		Transform stampTrans = m_questBaseList [m_currentIdx].SafeFind ("InfoBase/ClearCoverBase/stamp");
		stampTrans.gameObject.SetActive (true);
		// EventDelegate.Set replaces any earlier handler on the tween's onFinished, so reopening
		// the stamp does not stack callbacks.
		EventDelegate.Set (stampTrans.SafeFind ("parts1").GetSafeComponent<TweenScale> ().onFinished, OnFinishedStamp);
	}

	public void OnFinishedStamp()
	{
		DORVELIOCmnLib.GetInstance ().PlaySE ("yt_36", AdxSoundManager.CueSheetType.COMMON_SE);	//判子SE

		// The first quest found still unclaimed ends the flow. The mask is lifted and the screen
		// returns to MAIN. The bound uses both the slot limit and the list size, so only quests
		// that are shown are checked.
		for (int i = 0; i < REWARD_QUEST_MAX && i < m_questInfoBase.questInfoList.Count; i++)
		{
			if (m_questInfoBase.questInfoList [i].isGet == false)
			{
				m_guardMask.SetActive (false);
				m_controller.SceneMode = RewardQuestController.SCENE_MODE.MAIN;
				return;
			}
		}

		//完了報酬出る
		m_completeRewardDialog.message.text = m_questInfoBase.questTitle + " " + m_questInfoBase.questSubTitle + " 完成獎勵。";
		new TextureAssetCallBack (ref m_completeRewardDialog.rewardTex, m_questInfoBase.clearAssetData.fileIconS);
		string rewardCount = "道具名";
		// For anything other than a card, the name label shows only the count, such as "x 1". A
		// card shows the rarity string instead.
		if (m_questInfoBase.clearAssetData.assetType != (int)AssetData.TYPE.CARD) {
			rewardCount = "x " + m_questInfoBase.clearAssetData.assetNum.ToString ();
		} else {
			rewardCount = "演員（" + DORVELIOCmnLib.GetInstance ().GetCardRarityString (m_questInfoBase.clearAssetData) + "）";
		}
		m_completeRewardDialog.rewardName.text = rewardCount;
		// Closing this dialog leads straight to the next-quest dialog.
		m_completeRewardDialog.ctrl.Open (OnClosedCompleteRewardDialog);

		DORVELIOCmnLib.GetInstance ().PlaySE ("yt_36", AdxSoundManager.CueSheetType.COMMON_SE);	//判子SE

		//スターやジェムの数を変化させる
		RequestManager.GetInstance ().RequestPlayerState (true, true, true, true);
	}

	//全部達成した。
	public void OnClosedCompleteRewardDialog()
	{
		// The guard mask is lifted here rather than in OnFinishedStamp, so input stays blocked
		// until the complete-reward dialog is closed. SceneMode is not set back to MAIN on this
		// path.
		m_nextRewardQuestDialog.title.text = m_questInfoBase.questSubTitle + "恭喜完成！";
		m_nextRewardQuestDialog.message.text = m_questInfoBase.nextRewardQuestInfo.Replace(@"\n","\n");

		m_nextRewardQuestDialog.ctrl.Open ();
		m_guardMask.SetActive (false);
	}

	//完了報酬の表示後の処理
	public void OnClickNextRewardQuestPositive()
	{
		// isNextQuest comes from the server data. If it is true, the reward-quest level is loaded
		// again, and otherwise the flow goes back to the home menu.
		if (m_questInfoBase.isNextQuest) {
			m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
		} else {
			m_controller.FadeToLoadLebel (MenuCommonDisp.LEVEL_ID.MENU);
		}
	}

	/// <summary>
	/// One quest slot's data. Its index in the sorted list is also the slot number.
	/// </summary>
	public class REWARD_QUEST_INFO
	{
		public int mngrMstId;						//_MstManage_MstIDのmst_id
		public int mstId;							//_MstRewardMissionのmst_id
		public string title;						//たとえば、抽取好友轉蛋
		public string targetMessage;				//たとえば、在轉蛋購買畫面抽取好友轉蛋！
		public RewardQuestData.SCENE_ID sceneId;	//次へボタンをクリックしたらシームレス遷移できるか
		public bool isClear;						//クリア済みか
		public bool isGet;							//リワード取得済みか
		public AssetData.Asset assetData;			//獲得報酬

		//コンストラクタ
		public REWARD_QUEST_INFO()
		{
		}

		/// <summary>
		/// Builds a display-only entry. mngrMstId and mstId stay 0, so such an entry cannot be used
		/// for a claim request.
		/// </summary>
		public REWARD_QUEST_INFO(string title_, string targetMessage_, RewardQuestData.SCENE_ID sceneId_, bool isClear_, bool isGet_, AssetData.Asset assetData_)
		{
			this.title = title_;
			this.targetMessage = targetMessage_;
			this.sceneId = sceneId_;
			this.isClear = isClear_;
			this.isGet = isGet_;
			this.assetData = assetData_;
		}
	}

	/// <summary>
	/// Data for the whole quest set: the header texts, the complete reward, the next-quest flags
	/// and the quest list.
	/// </summary>
	public class REWARD_QUEST_BASE_INFO
	{
		public string questTitle;				//たとえば、初級篇
		public string questSubTitle;			//たとえば、所属組合募集中！
		public string questInfo;				//たとえば、完成全部任務獲得豐富獎勵吧！
		public AssetData.Asset clearAssetData;	//クリア報酬
		public bool isNextQuest;				//クリアして上級がプレイ可能かどうか
		public string nextRewardQuestName;		//たとえば、上級篇
		public string nextRewardQuestInfo;		//たとえば、已解鎖上級篇。
		public List<RewardQuestBaseMain.REWARD_QUEST_INFO> questInfoList;

		//コンストラクタ
		public REWARD_QUEST_BASE_INFO()
		{
		}

		/// <summary>
		/// Copies the array into a new list and always starts with isNextQuest set to false.
		/// </summary>
		public REWARD_QUEST_BASE_INFO(
			string questTitle_, string questSubTitle_, string questInfo_, AssetData.Asset clearAssetData_, 
			string nextRewardQuestName_, string nextRewardQuestInfo_, 
			RewardQuestBaseMain.REWARD_QUEST_INFO[] infoList_)
		{
			this.questTitle = questTitle_;
			this.questSubTitle = questSubTitle_;
			this.questInfo = questInfo_;
			this.clearAssetData = clearAssetData_;
			this.isNextQuest = false;
			this.nextRewardQuestName = nextRewardQuestName_;
			this.nextRewardQuestInfo = nextRewardQuestInfo_;
			this.questInfoList = new List<RewardQuestBaseMain.REWARD_QUEST_INFO>();
			for (int i = 0; i < infoList_.Length; i++)
			{
				this.questInfoList.Add (infoList_ [i]);
			}
		}
	}

	//詳細ダイアログ
	private class DETAIL_DIALOG
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel rewardTarget;
		public UITexture rewardTex;
		public UILabel rewardMessage;
		public UILabel nextBtnName;
	}

	//できた時に出る報酬
	private class REWARD_DIALOG
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel rewardTarget;
		public UITexture rewardTex;
		public UILabel rewardMessage;
		/// <summary>
		/// One-shot input flag. OnFinishedLoadTex clears it, and claim or close sets it, so a
		/// second click on the open dialog is ignored.
		/// </summary>
		public bool isBtnClick;
	}

	//完成ダイアログ
	private class COMPLETE_REWARD_DIALOG
	{
		public CommonDialogCtrl ctrl;
		public UILabel message;
		public UITexture rewardTex;
		public UILabel rewardName;
	}

	//クリアしたけど上級者用解放ダイアログ
	private class NEXT_REWARD_QUEST_DIALOG
	{
		public CommonDialogCtrl ctrl;
		public UILabel title;
		public UILabel message;
	}
}
