/*
 * Shows two tabs over one scroll list. The FAVORITE tab lists characters from the UserStatus
 * character ranking, sorted by charaId. The SCORE tab lists users, taken through the
 * ScorePtRankingMain passed to SetScorePtRankingMain. m_listMode chooses the data list and cell
 * initializer used for each Build. The sort button is shown only on the score tab and cycles sort
 * modes and reward lines the same way as the score screen, requesting and rebuilding the user
 * list. A character's detail button fades out, requests that character's ranking from the top and
 * opens the CharaPtRankingPanel node with the character id.
 */
using System.Collections.Generic;
using UnityEngine;

public class VotePtRankingMain : SystemTreeCtrlBase
{
	/// <summary>
	/// Must be set before the score tab is used, since CreateScoreDataList reads the user list
	/// through it.
	/// </summary>
	private ScorePtRankingMain m_scorePtRankingMain;
	//ランキングのモードに応じたリストの切り替え
	private LIST_MODE m_listMode;
	//スクロールリスト
	private ScrollListBuilder m_scrollList;
	//リストのデータ
	private List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> m_favoriteDataList;
	//リストのデータ
	private List<EventAllRankingBase.SCORE_PT_RANKING_DATA> m_scoreDataList;
	//リストの自分の位置
	private int m_listOwnNo = -1;
	//並びモード
	private EventAllRankingBase.SORT_MODE m_sortMode;
	//ソートモードラベル
	private UILabel m_sortModeLabel;
	//リストTopが自分の位置かどうか
	private int m_listTop;
	//見に行くキャラのID
	private CharacterData.ID m_detailTgtCharaId;
	//ランキング報酬の行数リスト
	private List<int> m_rewardLineList;
	//表示している報酬を渡す場所
	private int m_rewardSortIdx;

	/// <summary>
	/// ランキングデータの設定
	/// </summary>
	/// <param name="scoreMain_"></param>
	public void SetScorePtRankingMain(ScorePtRankingMain scoreMain_)
	{
		this.m_scorePtRankingMain = scoreMain_;
	}

	/// <summary>
	/// Fades in over 0.3 seconds whenever this node is activated. Deactivation does nothing here.
	/// </summary>
	public override void ActiveNodeSetting(bool isActive_, object value_)
	{
		if (isActive_)
		{
			this.BeginGuardFadeIn(0.3f, Color.white, null);
		}
	}

	private void Awake()
	{
		this.SearchBasicComponent(false);
		this.AppendComponent<UIButtonCustom>();
		this.AppendComponent<ScrollListBuilder>();
		this.AppendComponent<TabSwitchAction>();
		this.m_scrollList = this.AccessComponent<ScrollListBuilder>("ScrollListBuilder");
		// The character list is built first because Build needs its count.
		this.CreateFavoriteDataList();
		this.CreateRewardRankLineList();
		// With no characters the scroll list object is deactivated instead of being built. The
		// score tab turns it back on.
		if (this.m_favoriteDataList.Count > 0)
		{
			this.m_scrollList.Build(this.m_favoriteDataList.Count).SetCellSettingInitDelegate        (new ScrollListBuilder.CellSettingDelegate(this.OnInitScrollList));
		}
		else
		{
			this.m_scrollList.gameObject.SetActive(false);
		}
		this.m_sortModeLabel = this.AccessComponent<UILabel>("_Label");
		this.m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		this.m_listTop = 0;
		// m_listMode has not been assigned yet, so it holds FAVORITE, the enum's first value, and
		// the sort button starts hidden.
		if (this.m_listMode == LIST_MODE.FAVORITE)
		{
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", false);
		}
		else
		{
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", true);
		}
	}

	/// <summary>
	/// ランキング報酬の行数リストを作成する
	/// </summary>
	private void CreateRewardRankLineList()
	{
		// Same rule as the score screen: every reward entry's high_range except the last, so [1,
		// 11, 101] gives [1, 11] and an empty input gives an empty list.
		this.m_rewardLineList = new List<int>();

		List<EventDataAccessor.RankingReward> rankingRewardList = EventDataAccessor.Common.GetRankingRewardList();
		foreach (EventDataAccessor.RankingReward rankingReward in rankingRewardList)
		{
			Debug.Log("rank line = " + rankingReward.high_range);
			if (rankingReward == rankingRewardList[rankingRewardList.Count -1])
			{
				break;
			}
			int item = rankingReward.high_range;
			this.m_rewardLineList.Add(item);
		}
		this.m_rewardSortIdx = 0;
	}

	private void Start()
	{
		// Marks the character tab as selected at start. OnClickTab later toggles both switches
		// together on each change of tab.
		this.AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
	}

	/// <summary>
	/// ランキングのリストを取得する
	/// </summary>
	private void CreateFavoriteDataList()
	{
		// リストデータを取得する
		this.m_favoriteDataList = new List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA>();
		// The shared UserStatus list is sorted in place by ascending charaId, so its own order
		// changes as well, not only this screen's copy.
		List<EventAllRankingBase.FAVORITE_PT_RANKING_DATA> list = Singleton<UserStatus>.GetInstance().eventRankingCharCharList;
		if (list != null)
		{
			list.Sort((a_, b_) => a_.charaId - b_.charaId);
		}
		// A null or empty character list leaves m_favoriteDataList empty and shows the info label.
		if ((Singleton<UserStatus>.GetInstance().eventRankingCharCharList != null) && (Singleton<UserStatus>.GetInstance().eventRankingCharCharList.Count != 0))
		{
			this.SetActiveObject<UILabel>("InfoLabel", false);
			foreach (EventAllRankingBase.FAVORITE_PT_RANKING_DATA data in list)
			{
				this.m_favoriteDataList.Add(data);
			}
		}
		else
		{
			// 参加キャラがいない
			this.SetActiveObject<UILabel>("InfoLabel", true);
		}
	}

	/// <summary>
	/// 同列ptのユーザーランキングリストを取得する
	/// </summary>
	private void CreateScoreDataList(bool isCreate_ = true)
	{
		// リストデータを取得する
		this.m_scoreDataList = m_scorePtRankingMain.GetScoreRankingDataList();
		if ((Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null) && (Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0) && isCreate_)
		{
			this.SetActiveObject<UILabel>("InfoLabel", false);
		}
		else
		{
			// ラベルを作る
			this.m_scoreDataList = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
			this.SetActiveObject<UILabel>("InfoLabel", true);
			switch (this.m_sortMode)
			{
				case EventAllRankingBase.SORT_MODE.RANK:
					this.ChangeLabel("InfoLabel", "排行榜統計中", Color.white);
					break;
				case EventAllRankingBase.SORT_MODE.OWN:
					this.ChangeLabel("InfoLabel", "未參加本活動", Color.white);
					break;
				case EventAllRankingBase.SORT_MODE.REWARD:
					this.ChangeLabel("InfoLabel", "查無符合USER", Color.white);
					break;
			}
		}
	}

	/// <summary>
	/// スクロールリストのセル初期化
	/// </summary>
	/// <param name="cellList_"></param>
	/// <returns></returns>
	public bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			// Each cell carries both a user part and a character part, so the character
			// initializer hides UserCell and the score initializer hides FavoriteCell.
			cell.Contents.AppendComponent<UIButtonCustom>();
			cell.Contents.SetActiveObject<UISprite>("UserCell", false);

			// ContentsNo indexes m_favoriteDataList, which must match the list passed to the last
			// Build.
			EventAllRankingBase.FAVORITE_PT_RANKING_DATA data = m_favoriteDataList[cell.ContentsNo];

			// 順位は付けず、名前の色を変える
			cell.Contents.SetActiveObject<UISprite>("FavoriteRankingSpr", false);
			cell.Contents.ChangeLabel("FavoriteNameLabel", Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile(data.charaId).name, Singleton<YmCmnLib>.GetInstance().Color(0xeb, 0x54, 0x9b, 0xff), Color.white);

			// 共通設定
			cell.Contents.ChangeSprite("FavoriteCharaSpr", "event_ranking_chara2_" + ((int)data.charaId-1), false);
			// Pressing the detail button calls OnClickFavoriteDetail with this cell, whose
			// ContentsNo picks the character.
			cell.AttachOnClickDelegate(cell.Contents.AccessComponent<UIButtonCustom>("FavoriteDetailBtn").onClick, OnClickFavoriteDetail);
		}
		return true;
	}

	/// <summary>
	/// 詳細ボタンを押したときの処理
	/// </summary>
	/// <param name="obj_"></param>
	public void OnClickFavoriteDetail(ScrollListBuilderObject obj_)
	{
		EventAllRankingBase.FAVORITE_PT_RANKING_DATA data = m_favoriteDataList[obj_.ContentsNo];
		// Stored because the fade-out and request callbacks that follow receive no character
		// argument.
		m_detailTgtCharaId = data.charaId;

		BeginGuardFadeOut(0.5f, Color.white, OnFinishedGuardFadeOut);
	}

	/// <summary>
	/// 詳細ボタンを押した後のガードのフェードアウト終了後に次に進む
	/// </summary>
	private void OnFinishedGuardFadeOut()
	{
		// Sends the character ranking request after the fade-out finishes, then continues in
		// OnFinishedRequestGetCharRankingForTop.
		base.Request(RequestGetCharRankingForTop, OnFinishedRequestGetCharRankingForTop);
	}

	/// <summary>
	/// キャラランキングの上から順にリクエスト
	/// </summary>
	private void RequestGetCharRankingForTop()
	{
		// Fetches the selected character's ranking starting at position 0 for the current event.
		MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointCharRankingForTop(EventDataAccessor.Common.eventMstID, m_detailTgtCharaId, 0, 0, 100, false, true, true);
	}

	/// <summary>
	/// キャラランキング詳細リクエストが終わった後
	/// </summary>
	void OnFinishedRequestGetCharRankingForTop()
	{
		// Opens the character ranking panel, passing the character id as the node's value.
		this.OrderActiveNode("CharaPtRankingPanel", true, m_detailTgtCharaId);
	}

	/// <summary>
	/// スクロールリストのセル初期化(点数ランキング)
	/// </summary>
	/// <param name="cellList_"></param>
	/// <returns></returns>
	public bool OnInitScoreScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// Reset so it stays -1 when the player is not among the drawn rows. OWN mode then requests
		// data instead of scrolling.
		this.m_listOwnNo = -1;
		foreach (ScrollListBuilderObject cell in cellList_)
		{
			cell.Contents.SetActiveObject<UISprite>("FavoriteCell", false);
			// ContentsNo indexes m_scoreDataList, which the last score Build was sized from.
			EventAllRankingBase.SCORE_PT_RANKING_DATA data = this.m_scoreDataList[cell.ContentsNo];
			// ranking 1, 2 and 3 give 0 to 2 and a medal. Ranking 4 gives 3, the default branch,
			// and the label "4名".
			int compTargetNum = data.ranking - 1;

			switch ((compTargetNum))
			{
				case 0:
					// 1位時の色変え
					cell.Contents.ChangeSprite("BgSpr", "event_ranking_base_1st", false);
					cell.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					cell.Contents.ChangeSprite("RankingSpr", "event_ranking_1st", true);
					cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xff, 0xd7, 1, 0xff), Color.white);
					break;
				case 1:
					// 2位時の色変え
					cell.Contents.ChangeSprite("BgSpr", "event_ranking_base_2nd", false);
					cell.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					cell.Contents.ChangeSprite("RankingSpr", "event_ranking_2nd", true);
					cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xd1, 220, 0xe5, 0xff), Color.white);
					break;
				case 2:
					// 3位時の色変え
					cell.Contents.ChangeSprite("BgSpr", "event_ranking_base_3rd", false);
					cell.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					cell.Contents.ChangeSprite("RankingSpr", "event_ranking_3rd", true);
					cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xe7, 160, 120, 0xff), Color.white);
					break;

				default:
					// それ以外は文字だけにする
					cell.Contents.SetActiveObject<UISprite>("RankingSpr", false);
					cell.Contents.ChangeLabel("RankingLabel", ((compTargetNum) + 1) + "名", Color.white);
					cell.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xeb, 0x54, 0x9b, 0xff), Color.white);
					break;
			}
			// 共通の色変え
			cell.Contents.ChangeLabel("RankNumLabel", data.rank.ToString(), Color.white);
			cell.Contents.ChangeLabel("EvPtNumLabel", data.evPt.ToString(), Singleton<YmCmnLib>.GetInstance().Color(0x13, 0xb1, 0x42, 0xff), Color.white);
			cell.Contents.ChangeTexture("IconTex", data.leaderCard.fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
			// Only the player's own row keeps the own frame, and its index is kept for OWN-mode
			// scrolling.
			if (data.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id)
			{
				cell.Contents.SetActiveObject<UISprite>("OwnFrameSpr", false);
			}
			else
			{
				this.m_listOwnNo = cell.ContentsNo;
			}
		}
		return true;
	}

	/// <summary>
	/// 画像が読み込めた時にローディングを消す
	/// </summary>
	/// <param name="tex_"></param>
	private void OnFinishedLoadTex(UITexture tex_)
	{
		// Hides the LoadingIcon child once the cell's icon texture has loaded.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// 並び切り替えボタン
	/// </summary>
	public void OnClickSortModeBtn()
	{
		// Presses on the character tab are ignored. The button is also hidden there.
		if (this.m_listMode == LIST_MODE.SCORE)
		{
			// Outside REWARD the mode advances, skipping REWARD when there are no reward lines.
			// Inside REWARD the index moves through the lines and, past the last one, resets to 0
			// while the mode advances.
			if (this.m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
			{
				this.m_sortMode = (EventAllRankingBase.SORT_MODE)(((int)this.m_sortMode + 1) % (int)EventAllRankingBase.SORT_MODE.MAX);
				if (this.m_sortMode == EventAllRankingBase.SORT_MODE.REWARD && this.m_rewardLineList.Count == 0)
				{
					this.m_sortMode = (EventAllRankingBase.SORT_MODE)(((int)this.m_sortMode + 1) % (int)EventAllRankingBase.SORT_MODE.MAX);
				}
			}
			else
			{
				// 報酬数値を飛ばしていく
				this.m_rewardSortIdx++;
				// 最後になったら消えるように
				if (this.m_rewardSortIdx >= this.m_rewardLineList.Count)
				{
					this.m_rewardSortIdx = 0;
					this.m_sortMode = (EventAllRankingBase.SORT_MODE)(((int)this.m_sortMode + 1) % (int)EventAllRankingBase.SORT_MODE.MAX);
				}
			}
			switch (this.m_sortMode)
			{
				case EventAllRankingBase.SORT_MODE.RANK:
					this.m_sortModeLabel.text = "第一名";
					base.Request(new EventDelegate.Callback(this.RequestEventPointUserRankingForTop), new	EventDelegate.Callback(this.OnFinishedGetRankingRequest));
					break;

				case EventAllRankingBase.SORT_MODE.OWN:
					this.m_sortModeLabel.text = "自己";
					// m_listOwnNo comes from the last score-cell drawing. -1 fetches the ranking
					// around the player instead of scrolling.
					if (this.m_listOwnNo == -1)
					{
						base.Request(new EventDelegate.Callback(this.RequestEventPointUserRankingForTop), new	EventDelegate.Callback(this.OnFinishedGetRankingRequest));
					}
					else
					{
						this.m_scrollList.ToIndexScroll(this.m_listOwnNo);
					}
					break;

				case EventAllRankingBase.SORT_MODE.REWARD:
					this.m_sortModeLabel.text = this.m_rewardLineList[this.m_rewardSortIdx] + "名";
					base.Request(new EventDelegate.Callback(this.RequestEventPointUserRankingForTop), new	EventDelegate.Callback(this.OnFinishedGetRankingRequest));
					break;
			}
		}
	}

	/// <summary>
	/// ランキングのリクエスト(上から)
	/// </summary>
	private void RequestEventPointUserRankingForTop()
	{
		switch (this.m_sortMode)
		{
			case EventAllRankingBase.SORT_MODE.RANK:
				// TOPから(ユーザー)
				MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 0, 100, false, true, true);
				break;

			case EventAllRankingBase.SORT_MODE.OWN:
				// 自分から(ユーザー)
				MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForUser(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, 100, false, true, true);
				break;

			case EventAllRankingBase.SORT_MODE.REWARD:
				// 指定位置から(ユーザー)
				MonoSingleton<RequestManager>.GetInstance().RequestGetEventPointUserRankingForTop(EventDataAccessor.Common.eventMstID, EventDataAccessor.Common.EventRankingShowIndex, this.m_rewardLineList[this.m_rewardSortIdx] - 1, 100, false, true, true);
				break;
		}
	}

	/// <summary>
	/// ランキングリクエストが終わった後
	/// </summary>
	private void OnFinishedGetRankingRequest()
	{
		bool isCreate_ = false;
		// In OWN mode the fetched list is kept only when it contains the player's mstId. Every
		// other mode keeps it.
		if (this.m_sortMode == EventAllRankingBase.SORT_MODE.OWN)
		{
			if (Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null)
			{
				foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA data in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
				{
					if (data.mstId == Singleton<UserStatus>.GetInstance().playerBasic.id)
					{
						isCreate_ = true;
						break;
					}
				}
			}
		}
		else
		{
			isCreate_ = true;
		}
		this.CreateScoreDataList(isCreate_);
		if ((this.m_sortMode == EventAllRankingBase.SORT_MODE.OWN) && isCreate_)
		{
			// In OWN mode the rebuild also scrolls to the player's row, which
			// OnInitScoreScrollList records during this build.
			this.m_scrollList.Build(this.m_scoreDataList.Count).SetCellSettingInitDelegate(new ScrollListBuilder.CellSettingDelegate(this.OnInitScoreScrollList)  ).SetCellSettingTermDelegate(new ScrollListBuilder.CellSettingDelegate(this.OnFinishedCellSettingToIndexScroll));
		}
		else
		{
			// Both branches set the score initializer, because the list may last have been built
			// for characters.
			this.m_scrollList.Build(this.m_scoreDataList.Count).SetCellSettingInitDelegate(new ScrollListBuilder.CellSettingDelegate(this.OnInitScoreScrollList));
		}
	}

	/// <summary>
	/// セル初期化処理が終わった後、自分の場所に移動させて止める
	/// </summary>
	/// <param name="cellList_"></param>
	/// <returns></returns>
	private bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		// Returns false like the other term step here.
		this.m_scrollList.ToIndexScroll(this.m_listOwnNo);
		return false;
	}

	#region 各ボタンの処理

	/// <summary>
	/// タブ(ユーザーキャラ)を押したときの処理
	/// </summary>
	public void OnClickTab()
	{
		// Tab clicks are ignored while the shown scroll list has not been built, so a rebuild never
		// starts on an uninitialized list.
		if (!m_scrollList.IsInit && m_scrollList.gameObject.activeSelf)
		{
			return;
		}

		// Plays the click sound before the same-tab check, so pressing the already active tab
		// still plays it.
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE, false);

		// The pressed tab is identified by the name of the button's GameObject.
		string clickObjName = UIButton.current.name;

		if (clickObjName == "FavoriteTabSwitch")
		{
			if (LIST_MODE.FAVORITE == this.m_listMode)
			{
				return;
			}
			// Both switches are toggled so the selected tab moves from one to the other.
			this.AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
			this.AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();
			this.m_listMode = LIST_MODE.FAVORITE;
			CreateFavoriteDataList();
			// Rebuilt with the character initializer, sized from the freshly copied character
			// list.
			this.m_scrollList.Build(this.m_favoriteDataList.Count).SetCellSettingInitDelegate        (new ScrollListBuilder.CellSettingDelegate(this.OnInitScrollList));
		}
		else if (clickObjName == "ScoreTabSwitch")
		{
			if (this.m_listMode == LIST_MODE.SCORE)
			{
				return;
			}
			this.AccessComponent<TabSwitchAction>("FavoriteTabSwitch").Switch();
			this.AccessComponent<TabSwitchAction>("ScoreTabSwitch").Switch();
			this.m_listMode = LIST_MODE.SCORE;
			// Reactivates the scroll list, which Awake hides when there are no characters.
			this.m_scrollList.gameObject.SetActive(true);
			// Uses the default isCreate_ of true and whatever user list UserStatus currently
			// holds. The sort mode is not reset.
			CreateScoreDataList();
			this.m_scrollList.Build(this.m_scoreDataList.Count).SetCellSettingInitDelegate(new ScrollListBuilder.CellSettingDelegate(this.OnInitScoreScrollList));
		}

		// The sort button is visible only on the score tab, matching the guard at the top of
		// OnClickSortModeBtn.
		if (this.m_listMode == LIST_MODE.FAVORITE)
		{
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", false);
		}
		else
		{
			this.SetActiveObject<UIButtonCustom>("SortModeBtn", true);
		}
	}
	#endregion
	/// <summary>
	/// リストモード
	/// </summary>
	private enum LIST_MODE
	{
		/// <summary>
		/// As the first member, FAVORITE is m_listMode's value until a tab changes it.
		/// </summary>
		FAVORITE,
		SCORE
	}
}
