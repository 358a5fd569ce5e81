/*
 * Shows the user event-point ranking as a scroll list filled from the ranking list held in
 * UserStatus. Awake copies that list, collects the reward rank lines and builds the scroll list,
 * which draws each cell through OnInitScrollList and then fades in. The sort button steps through
 * the SORT_MODE values, and through each reward line while in REWARD. It sends the matching
 * ranking request and, when that returns, rebuilds the list from the refreshed UserStatus data.
 * m_listOwnNo, recorded while cells are drawn, lets OWN mode scroll to the player's row without a
 * new request.
 */
using System.Collections.Generic;
using UnityEngine;

public class ScorePtRankingMain : SystemTreeCtrlBase
{
	//スクロールリスト
	private ScrollListBuilder m_scrollList;
	//リストのデータ
	private List<EventAllRankingBase.SCORE_PT_RANKING_DATA> m_dataList;
	//リストの自分の位置
	private int m_listOwnNo = -1;
	//並びモード
	private EventAllRankingBase.SORT_MODE m_sortMode;
	//ソートモードラベル
	private UILabel m_sortModeLabel;
	//リストTopが自分の位置かどうか
	private int m_listTop;
	//ランキング報酬の行数リスト
	private List<int> m_rewardLineList;
	//表示している報酬を渡す場所
	private int m_rewardSortIdx;

	/// <summary>
	/// Returns the field itself, so a caller holds whichever list the latest CreateDataList
	/// assigned.
	/// </summary>
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> DataList
	{
		get
		{
			return this.m_dataList;
		}
	}

	private void Awake()
	{
		this.SearchBasicComponent(false);
		this.AppendComponent<UIButtonCustom>();
		this.AppendComponent<ScrollListBuilder>();
		this.m_scrollList = this.AccessComponent<ScrollListBuilder>("ScrollListBuilder");
		// The data list must exist before Build, because Build takes its row count.
		this.CreateDataList(true);
		this.CreateRewardRankLineList();
		// Cells are drawn through OnInitScrollList and, once they are set,
		// OnTermScrollListToFadeIn fades the screen in.
		this.m_scrollList.Build(this.m_dataList.Count).SetCellSettingInitDelegate(new        ScrollListBuilder.CellSettingDelegate(this.OnInitScrollList)).SetCellSettingTermDelegate(new ScrollListBuilder.CellSettingDelegate(this.OnTermScrollListToFadeIn));
		this.m_sortModeLabel = this.AccessComponent<UILabel>("_Label");
		this.m_sortMode = EventAllRankingBase.SORT_MODE.RANK;
		this.m_listTop = 0;
	}

	/// <summary>
	/// ランキング報酬の行数リストを作成する
	/// </summary>
	private void CreateRewardRankLineList()
	{
		this.m_rewardLineList = new List<int>();
		List<EventDataAccessor.RankingReward> rankingRewardList = EventDataAccessor.Common.GetRankingRewardList();
		// Collects the high_range of every reward entry except the last. For entries with
		// high_range 1, 11 and 101 the result is [1, 11]. A single entry gives an empty list,
		// which makes the sort button skip REWARD. An empty reward list never enters the loop
		// body, so index Count - 1 is never read.
		foreach (EventDataAccessor.RankingReward rankingReward in rankingRewardList)
		{
			Debug.Log("rank line = " + rankingReward.high_range);
			if (rankingReward == rankingRewardList[rankingRewardList.Count - 1])
			{
				break;
			}
			int item = rankingReward.high_range;
			this.m_rewardLineList.Add(item);
		}
		this.m_rewardSortIdx = 0;
	}

	/// <summary>
	/// リストデータを作成する
	/// </summary>
	/// <param name="isCreate_"></param>
	private void CreateDataList(bool isCreate_ = true)
	{
		// リストデータを取得する
		this.m_dataList = this.GetScoreRankingDataList();

		// Rows are kept only when UserStatus holds a non-empty list and isCreate_ is true. A false
		// isCreate_, as in OWN mode when the player is absent, forces the empty path even when
		// data exists.
		if ((Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null) && (Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0) && isCreate_)
		{
			this.SetActiveObject<UILabel>("InfoLabel", false);
		}
		else
		{
			// ラベルを作る
			this.m_dataList = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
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
	/// ランキングのリストを取得する
	/// </summary>
	/// <returns></returns>
	public List<EventAllRankingBase.SCORE_PT_RANKING_DATA> GetScoreRankingDataList()
	{
		List<EventAllRankingBase.SCORE_PT_RANKING_DATA> list = new List<EventAllRankingBase.SCORE_PT_RANKING_DATA>();
		// Copies the entries into a new list. A null or empty UserStatus list gives an empty list
		// rather than null.
		if ((Singleton<UserStatus>.GetInstance().eventRankingUserUserList != null) && (Singleton<UserStatus>.GetInstance().eventRankingUserUserList.Count != 0))
		{
			foreach (EventAllRankingBase.SCORE_PT_RANKING_DATA data in Singleton<UserStatus>.GetInstance().eventRankingUserUserList)
			{
				list.Add(data);
			}
		}
		return list;
	}

	/// <summary>
	/// スクロールリストのセル初期化
	/// </summary>
	/// <param name="cellList_"></param>
	/// <returns></returns>
	private bool OnInitScrollList(List<ScrollListBuilderObject> cellList_)
	{
		// 自分のもで検索するときの場所
		this.m_listOwnNo = -1;
		foreach (ScrollListBuilderObject obj2 in cellList_)
		{
			// ContentsNo is the row index into m_dataList, so the list must not change between
			// Build and this callback.
			EventAllRankingBase.SCORE_PT_RANKING_DATA data = this.m_dataList[obj2.ContentsNo];
			// ranking 1, 2 and 3 map to cases 0 to 2 and get a medal sprite, a matching background
			// and a coloured name. Any other ranking, for example 4, falls to the default branch
			// and shows only a text label.
			switch ((data.ranking - 1))
			{
				case 0:
					// 1位時の色変え
					obj2.Contents.ChangeSprite("BgSpr", "event_ranking_base_1st", false);
					obj2.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					obj2.Contents.ChangeSprite("RankingSpr", "event_ranking_1st", true);
					obj2.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xff, 0xd7, 1, 0xff), Color.white);
					break;
				case 1:
					// 2位時の色変え
					obj2.Contents.ChangeSprite("BgSpr", "event_ranking_base_2nd", false);
					obj2.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					obj2.Contents.ChangeSprite("RankingSpr", "event_ranking_2nd", true);
					obj2.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xd1, 220, 0xe5, 0xff), Color.white);
					break;
				case 2:
					// 3位時の色変え
					obj2.Contents.ChangeSprite("BgSpr", "event_ranking_base_3rd", false);
					obj2.Contents.SetActiveObject<UILabel>("RankingLabel", false);
					obj2.Contents.ChangeSprite("RankingSpr", "event_ranking_3rd", true);
					obj2.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xe7, 160, 120, 0xff), Color.white);
					break;

				default:
					// それ以外は文字だけにする
					obj2.Contents.SetActiveObject<UISprite>("RankingSpr", false);
					// (ranking - 1) + 1 is just ranking, so ranking 4 shows "4名".
					obj2.Contents.ChangeLabel("RankingLabel", ((data.ranking - 1) + 1) + "名", Color.white);
					obj2.Contents.ChangeLabel("NameLabel", data.name, Singleton<YmCmnLib>.GetInstance().Color(0xeb, 0x54, 0x9b, 0xff), Color.white);
					break;
			}
			// 共通の色変え
			obj2.Contents.ChangeLabel("RankNumLabel", data.rank.ToString(), Color.white);
			obj2.Contents.ChangeLabel("EvPtNumLabel", data.evPt.ToString(), Singleton<YmCmnLib>.GetInstance().Color(0x13, 0xb1, 0x42, 0xff), Color.white);
			// The icon loads asynchronously, and OnFinishedLoadTex hides the cell's loading
			// indicator when it arrives.
			obj2.Contents.ChangeTexture("IconTex", data.leaderCard.fileIconS, new TextureAssetCallBack.CallBack(this.OnFinishedLoadTex));
			// Other players' cells hide the own-frame sprite. The player's cell keeps it, and its
			// row index is stored for OWN-mode scrolling.
			if (data.mstId != Singleton<UserStatus>.GetInstance().playerBasic.id)
			{
				obj2.Contents.SetActiveObject<UISprite>("OwnFrameSpr", false);
			}
			else
			{
				this.m_listOwnNo = obj2.ContentsNo;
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
		// Looks up the child named LoadingIcon under the loaded texture and deactivates it.
		tex_.transform.SafeFind("LoadingIcon").gameObject.SetActive(false);
	}

	/// <summary>
	/// スクロールリストのセル設定終了後、フェードイン
	/// </summary>
	/// <param name="cellList_"></param>
	/// <returns></returns>
	public bool OnTermScrollListToFadeIn(List<ScrollListBuilderObject> cellList_)
	{
		// Fades the screen in over 0.5 seconds once the cells have been set.
		this.BeginGuardFadeIn(0.5f, Color.white, null);
		return false;
	}

	/// <summary>
	/// 並び切り替えボタン
	/// </summary>
	public void OnClickSortModeBtn()
	{
		// Outside REWARD the mode advances by one, and REWARD is skipped when there are no reward
		// lines. Inside REWARD each press moves to the next line. With lines [1, 11], presses show
		// "1名", then "11name", and then the index reaches 2, resets to 0 and the mode advances.
		if (this.m_sortMode != EventAllRankingBase.SORT_MODE.REWARD)
		{
			// The modulo by MAX wraps the last mode back to the first value.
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
				// Request runs the first callback to send the ranking request and the second once
				// it has finished.
				base.Request(new EventDelegate.Callback(this.RequestEventPointUserRankingForTop), new EventDelegate.Callback(this.OnFinishedGetRankingRequest));
				break;

			case EventAllRankingBase.SORT_MODE.OWN:
				this.m_sortModeLabel.text = "自己";
				// -1 means the player was not among the last drawn rows, so the ranking around the
				// player is fetched. Otherwise the list just scrolls to the stored row.
				if (this.m_listOwnNo == -1)
				{
					base.Request(new EventDelegate.Callback(this.RequestEventPointUserRankingForTop), new EventDelegate.Callback(this.OnFinishedGetRankingRequest));
				}
				else
				{
					this.m_scrollList.ToIndexScroll(this.m_listOwnNo);
				}
				break;

			case EventAllRankingBase.SORT_MODE.REWARD:
				this.m_sortModeLabel.text = this.m_rewardLineList[this.m_rewardSortIdx] + "名";
				base.Request(new EventDelegate.Callback(this.RequestEventPointUserRankingForTop), new EventDelegate.Callback(this.OnFinishedGetRankingRequest));
				break;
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
		// In OWN mode the new list is shown only if it contains the player's mstId. Otherwise
		// CreateDataList empties it and shows the "not participating" label. Other modes always
		// keep the fetched list.
		bool isCreate_ = false;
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
		this.CreateDataList(isCreate_);
		if ((this.m_sortMode == EventAllRankingBase.SORT_MODE.OWN) && isCreate_)
		{
			// In OWN mode the rebuild adds a term step that scrolls to the player's row. That row
			// is recorded by OnInitScrollList during this same build.
			this.m_scrollList.Build(this.m_dataList.Count).SetCellSettingTermDelegate(new ScrollListBuilder.CellSettingDelegate(this.OnFinishedCellSettingToIndexScroll));
		}
		else
		{
			this.m_scrollList.Build(this.m_dataList.Count);
		}
	}

	/// <summary>
	/// セル初期化処理が終わった後、自分の場所に移動させて止める
	/// </summary>
	/// <param name="cellList_"></param>
	/// <returns></returns>
	private bool OnFinishedCellSettingToIndexScroll(List<ScrollListBuilderObject> cellList_)
	{
		// Uses the m_listOwnNo just set while the cells were drawn. Returns false like the fade-in
		// term step.
		this.m_scrollList.ToIndexScroll(this.m_listOwnNo);
		return false;
	}
}
