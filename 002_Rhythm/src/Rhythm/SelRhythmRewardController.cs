/*
 * Drives the rhythm game's reward window, a NGUI dialog with Ranking, Reward and World tabs whose
 * Reward tab holds rank, combo, play-count and interior pages for up to four song parts. Awake
 * caches the child panels and hides the window. OpenWindow scales it open, fills one part (or all
 * four when opened from the detail button) through SetupWindow, and hands the ranking tab to
 * SelRhythmRankingController. Update then calls ScrollContents every frame to follow the swiped
 * page, refresh the header and per-part labels, and keep every reward scroll panel on the same
 * page. OnClickBtnDecide plays the scale tween in reverse and OnFinishedScale hides the window and
 * runs m_finishCallback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static MasterData;

namespace Rhythm
{
	public class SelRhythmRewardController : MonoBehaviour
	{
		/// <summary>
		/// Tab kinds. NO and MAX are not in TabIndex2Segment, so only Ranking, Reward and World can
		/// be reached through a tab index.
		/// </summary>
		public enum TabType
		{
			NO,
			Reward,//報酬
			World,//世界設定
			Ranking,//ランキング
			MAX
		}
		
		// PARTに対応するSegmentの内部データ
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment>{
			MusicalData.Segment.PART_A,
			MusicalData.Segment.PART_B,
			MusicalData.Segment.PART_C,
			MusicalData.Segment.FULL
		};
		
		// Part数
		public static int PartNum = 4;
		
		/// <summary>
		/// Value of the _parts argument of OpenWindow that means the window was opened from the
		/// detail button rather than for a single part. It lies outside the part range
		/// 0..PartNum-1.
		/// </summary>
		public static int DetailButton = 5;
		
		/// <summary>
		/// Maps a tab index to its tab kind. The order matches m_informationPanel, so index 0 is
		/// Ranking, 1 is Reward and 2 is World. OnSwitchReward and the Full header check in
		/// ScrollContents both depend on this order.
		/// </summary>
		private static readonly List<TabType> TabIndex2Segment = new List<TabType>{
			TabType.Ranking,
			TabType.Reward,
			TabType.World
		};
		
		/// <summary>
		/// Reward page kinds. NO and MAX are not in RewardIndex2Segment, which holds only the four
		/// pages.
		/// </summary>
		public enum RewardType
		{
			NO,
			Rank,//ランク
			Combo,//コンボ
			Special,//公演
			Interior,//装飾
			MAX
		}
		
		/// <summary>
		/// Maps a reward index from the sort panel to a reward kind. Its order matches
		/// m_rewardPanel, SortTextList and the four reward panel objects.
		/// </summary>
		private static readonly List<RewardType> RewardIndex2Segment = new List<RewardType>{
			RewardType.Rank,
			RewardType.Combo,
			RewardType.Special,
			RewardType.Interior
		};

		/// <summary>
		/// Tab content panels, filled in Awake in TabIndex2Segment order: ranking, reward, world.
		/// </summary>
		UIPanel[] m_informationPanel = new UIPanel[3];
		/// <summary>
		/// Reward sub-panels in RewardIndex2Segment order: rank, combo, special, interior.
		/// </summary>
		UIPanel[] m_rewardPanel = new UIPanel[4];
		/// <summary>
		/// Labels passed to the sort panel. Entry i names reward page i, so the sort panel's
		/// 0-based selection can be used directly as a RewardIndex2Segment index.
		/// </summary>
		readonly List<string> SortTextList = new List<string>(){
			" Rank","combo","公演次數","裝飾"
		};
		
		/// <summary>
		/// Runs once the closing tween has finished and the window has been hidden. It may be null.
		/// </summary>
		public EventDelegate m_finishCallback;

//		ゲームやめる						ButtonExit
//		決定ボタン						ButtonDecide
//		-> SelRhythmWindowController
		
//		タブボタン						ContainerTabs				
//		Reward/World/Ranking			TabButtonSprite			-> TabButtonSwitcher

		TabButtonManager m_tabButtonManager;
		/// <summary>
		/// Scale tween on SpriteWindow. PlayForward opens the window and PlayReverse closes it.
		/// </summary>
		TweenScale m_tweenScale;

		/// <summary>
		/// The classes from here down wrap child transforms of SpriteWindow and are built once in
		/// Awake.
		/// </summary>
		PanelTitle m_panelTitle;
		PanelRankReward m_panelRankReward;
		PanelComboReward m_panelComboReward;
		PanelSpecialReward m_panelSpecialReward;
		PanelInteriorReward m_panelInteriorReward;
		PanelWorld m_panelWorld;
		SelectorMusicalData m_selectorMusicalData;
		PanelCommonReward m_panelCommonReward;

		/// <summary>
		/// Ranking tab controller. OpenWindow passes it the selected part and the ranking flag.
		/// </summary>
		SelRhythmRankingController m_selRhythmRanking;
		public SortPanelController m_sortPanel;
		/// <summary>
		/// Texture source for every reward icon. It is assigned from outside this code, because
		/// Awake does not set it.
		/// </summary>
		public TextureLoderWrapper m_textureLoderWrapper;

		/// <summary>
		/// Part currently shown, from 0 to PartNum-1. It indexes PartIndex2Segment and the per-part
		/// arrays. In detail mode it follows the swiped page.
		/// </summary>
		int m_selectPart; // View上選択Part
		/// <summary>
		/// Index into TabIndex2Segment and m_informationPanel. OpenWindow does not reset it, so a
		/// reopened window returns to the last tab, or to 0 (Ranking) the first time.
		/// </summary>
		int m_tabIndex;
		/// <summary>
		/// Set by SelectPage after it moves every scroll panel to m_selectPart. ScrollContents
		/// clears it once the active panel reports that page.
		/// </summary>
		bool isTabChange;
		bool isEventFlag;
		bool isRankingFlag;
		/// <summary>
		/// True when the window was opened with DetailButton. Only then does ScrollContents let
		/// swipes change m_selectPart.
		/// </summary>
		bool isDetailButtonFlag;
		/// <summary>
		/// Index into RewardIndex2Segment. Its default of 0 selects the rank page.
		/// </summary>
		int m_selectReward; // 初期はランク
		/// <summary>
		/// Makes the sort panel get configured only on the first call to OnSwitchReward that
		/// happens while the Reward tab is active.
		/// </summary>
		bool isFirstRewardOpen; // 初回報酬選択

		/// <summary>
		/// Caches the child panels by fixed hierarchy paths, then deactivates the object. While it
		/// is inactive Update does not run, so ScrollContents cannot touch m_tabButtonManager or
		/// m_selectorMusicalData before OpenWindow has assigned them.
		/// </summary>
		void Awake()
		{
			Transform containerTr = transform.FindChild("SpriteWindow");
			m_tweenScale = containerTr.GetSafeComponent<TweenScale>();
			
			// タブ切り替えのコンテナを登録しておく
			m_informationPanel[0] = containerTr.FindChild("PanelRhythmRanking").GetComponent<UIPanel>();
			m_informationPanel[1] = containerTr.FindChild("PanelReward").GetComponent<UIPanel>();
			m_informationPanel[2] = containerTr.FindChild("PanelWorld").GetComponent<UIPanel>();
			
			m_rewardPanel[0] = containerTr.FindChild("PanelReward/PanelRankReward").GetComponent<UIPanel>();
			m_rewardPanel[1] = containerTr.FindChild("PanelReward/PanelComboReward").GetComponent<UIPanel>();
			m_rewardPanel[2] = containerTr.FindChild("PanelReward/PanelSpecialReward").GetComponent<UIPanel>();
			m_rewardPanel[3] = containerTr.FindChild("PanelReward/PanelInteriorReward").GetComponent<UIPanel>();

			m_panelTitle = new PanelTitle(containerTr.FindChild("PanelTitle"));
			m_panelRankReward = new PanelRankReward(containerTr.FindChild("PanelReward/PanelRankReward"));
			m_panelComboReward = new PanelComboReward(containerTr.FindChild("PanelReward/PanelComboReward"));
			m_panelSpecialReward = new PanelSpecialReward(containerTr.FindChild("PanelReward/PanelSpecialReward"));
			m_panelInteriorReward = new PanelInteriorReward(containerTr.FindChild("PanelReward/PanelInteriorReward"));
			// Common reward parts are looked up from the SpriteWindow root itself rather than from
			// a named child.
			m_panelCommonReward = new PanelCommonReward(containerTr.transform);
			m_panelWorld = new PanelWorld(containerTr.FindChild("PanelWorld"));

			m_selRhythmRanking = containerTr.FindChild("PanelRhythmRanking").GetComponent<SelRhythmRankingController>();
			m_sortPanel = containerTr.FindChild("PanelReward/SortPanel").GetComponent<SortPanelController>();
			
			// The inactive state also acts as the "not open" marker that OpenWindow checks.
			gameObject.SetActive(false);
		}

		// Use this for initialization
		void Start()
		{
			
		}
	
		// Update is called once per frame
		void Update()
		{
			// タブボタンの有効化
			ScrollContents();
		}
		
		
		/// <summary>
		/// Returns false while any part's scroll view is being dragged, and true otherwise,
		/// including when a scroll view slot is null. ScrollContents uses the result directly as
		/// the enabled state of the tab and exit colliders, so those buttons stop responding during
		/// a drag.
		/// </summary>
		public bool isMovingScrollView()
		{
			bool isDrag = true;
			for (int i = 0; i < PartNum; i++)
			{
				if (m_panelCommonReward.m_scrollView[i] != null && m_panelCommonReward.m_scrollView[i].isDragging)
				{
					isDrag = false;
				}
			}
			return isDrag;
		}

		/// <summary>
		/// Tab switch event from TabButtonManager. It hides every content panel, shows the chosen
		/// one, refreshes the reward sub-panel and moves the reward pages back to m_selectPart.
		/// </summary>
		void OnSwitchTab(int index)
		{
			m_tabIndex = index;
			foreach (UIPanel ip in m_informationPanel)
			{
				ip.gameObject.SetActive(false);
			}
			m_informationPanel[m_tabIndex].gameObject.SetActive(true);
			m_tabButtonManager.SelectTab(m_tabIndex, true);
			OnSwitchReward(m_selectReward);
			SelectPage();
		}

		/// <summary>
		/// Shows reward page index, but only while the Reward tab is current. On any other tab the
		/// call does nothing, and m_selectReward keeps its old value. It always returns true. The
		/// same method is registered as the sort panel's selection callback.
		/// </summary>
		bool OnSwitchReward(int index)
		{
			if (TabIndex2Segment[m_tabIndex] == TabType.Reward)
			{
				m_selectReward = index;
				// The first time the Reward tab is reached, the sort panel gets SortTextList, this
				// method as its callback, and the current index as its initial choice.
				if (!isFirstRewardOpen)
				{
					m_sortPanel.Setting(SortTextList, OnSwitchReward, m_selectReward); // 0-indexで渡す
					isFirstRewardOpen = true;
				}
				foreach (UIPanel rp in m_rewardPanel)
				{
					rp.gameObject.SetActive(false);
				}

				// Every case shows m_rewardPanel at the same index. This works because
				// m_rewardPanel and RewardIndex2Segment share one order.
				switch (RewardIndex2Segment[m_selectReward])
				{
				case RewardType.Rank:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;
				case RewardType.Combo:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;
				case RewardType.Special:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;
				case RewardType.Interior:
					m_rewardPanel[m_selectReward].gameObject.SetActive(true);
					break;
				}
			}
			return true;
		}
		
		
		
		/// <summary>
		/// Opens the window for _smgd. _parts is a part index 0..3, or DetailButton. With
		/// DetailButton, m_selectPart becomes PartNum-1 = 3, which maps to Segment.FULL. Without
		/// the event flag, all four parts are filled and their part tabs, arrows and scroll views
		/// are enabled. Otherwise only the selected part is filled and the part selectors stay
		/// hidden. A call made while the window is already active is ignored.
		/// </summary>
		public void OpenWindow(SelectorMusicalData _smgd, int _parts, bool _eventFlag = false, bool _rankingFlag = false)
		{
			// すでに開いている場合は処理を飛ばす
			if (gameObject.activeSelf) {
				return;
			}
			
			// Clears any close callback left from an earlier OnClickBtnDecide, so the opening
			// tween does not hide the window when it finishes.
			m_tweenScale.onFinished.Clear();
			m_tweenScale.PlayForward();

			Transform containerTr = transform.FindChild("SpriteWindow");
			m_tabButtonManager = containerTr.FindChild("PanelTab/ContainerTabs").GetComponent<TabButtonManager>();
			// Binds the tab event on every open, so OnSwitchTab receives the tab buttons'
			// selections.
			m_tabButtonManager.switchEvent = OnSwitchTab;

			m_selectorMusicalData = _smgd;
			isEventFlag = _eventFlag;
			isRankingFlag = _rankingFlag;
			if (_parts == DetailButton) {
				isDetailButtonFlag = true;
				m_selectPart = PartNum - 1;
			} else if (_parts != DetailButton) {
				isDetailButtonFlag = false;
				m_selectPart = _parts;
			}

			//PARTスクロールビューの不可視
			for (int i = 0; i < PartNum; i++) {
				m_panelCommonReward.m_activeTab[i].SetActive(false);
				m_panelCommonReward.m_buttonArrow[i].SetActive(false);
				m_panelCommonReward.m_scrollView[i].enabled = false;
			}
			
			// Example: _parts = 1 gives the normal path for segment PART_B. _parts = DetailButton
			// with isEventFlag = true also takes this path, with m_selectPart = 3 (FULL).
			if (isEventFlag || _parts != DetailButton) {
				// イベントを除く一般Partを選択した場合（通常フロー）
				MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[m_selectPart]];
				SetupWindow(mgd, m_selectPart);
				SelectPage();
			} else {
				// Each part is written into its own container, so all four pages are ready to
				// swipe. SelectPage only resets the page number and isTabChange each time.
				for (int i = 0; i < PartNum; i++) {
					MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[i]];
					SetupWindow(mgd, i);
					SelectPage();
				}
				// イベントを除くPartを詳細から選択＋ランキング表示（Part表示あり）
				for (int i = 0; i < PartNum; i++) {
					m_panelCommonReward.m_activeTab[i].SetActive(true);
					m_panelCommonReward.m_buttonArrow[i].SetActive(true);
					m_panelCommonReward.m_scrollView[i].enabled = true;
				}
			}

			// 世界設定
			SetupWorldSettingTab(_smgd);
	
			// Activation comes after all data is set, because the first Update after this
			// immediately runs ScrollContents against it.
			gameObject.SetActive(true);
			
			// ランキング設定
			m_selRhythmRanking.OpenWindow(m_selectorMusicalData, m_selectPart, isRankingFlag);
			// Restores the remembered tab. Only the ranking panel's visibility is set here, from
			// whether that tab is current.
			m_tabButtonManager.SelectTab(m_tabIndex, true);
			m_informationPanel[0].gameObject.SetActive(m_tabIndex == 0);
		}
		
		/// <summary>
		/// Moves all four reward scroll panels to m_selectPart and raises isTabChange, so
		/// ScrollContents waits for the new page before it reads a swiped page again.
		/// </summary>
		private void SelectPage()
		{
			m_panelRankReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelComboReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelSpecialReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelInteriorReward.m_scrollPanel.SetPageNo(m_selectPart);
			isTabChange = true;
		}
		
		/// <summary>
		/// Registers OnFinishedScale as a one-shot handler on the tween's finish event, then plays
		/// the close animation in reverse.
		/// </summary>
		public void OnClickBtnDecide()
		{
			EventDelegate ed = new EventDelegate();
			ed.Set(this, "OnFinishedScale");
			EventDelegate.Add(m_tweenScale.onFinished, ed, true);
			m_tweenScale.PlayReverse();
		}
		
		/// <summary>
		/// Runs when the reverse tween ends. It disables the tween, hides the window (which also
		/// stops Update), then calls the finish callback if one is set.
		/// </summary>
		public void OnFinishedScale()
		{
			m_tweenScale.enabled = false;
			gameObject.SetActive(false);
			if (m_finishCallback != null) {
				m_finishCallback.Execute();
			}
		}
		
		
		/// <summary>
		/// Fills the four reward pages of part index parts from mgd. It also stores that part's
		/// interior totals in m_maxInteriorNum and m_unlockInteriorNum, which ScrollContents reads
		/// later for the header count. The rank loop assumes mm_rankRewardList has at least four
		/// entries.
		/// </summary>
		private void SetupWindow(MusicalGameData mgd, int parts)
		{
			// 1. ランク報酬
			for (int i = 0; i < 4; i++) {
				// A slot counts as achieved only after a clear, and only when the clear rank's
				// integer value is above the slot index. A rank whose value is 2 marks slots 0 and
				// 1 as got and slots 2 and 3 as locked.
				bool achieveFlag = (mgd.md_playStatus == MusicalData.PlayStatus.CLAER && (int)mgd.md_clearRank > i);
				
				var rankreward = m_panelRankReward.m_rewardContains[parts].transform.SafeFind("_SpriteRankReward" + i.ToString()).gameObject;
				rankreward.transform.SafeFind("SpriteOption").GetComponent<UISprite>().spriteName = achieveFlag ? "rankpresent_got" : "rankpresent_lock";
				rankreward.transform.SafeFind("LabelInfo").GetComponent<UILabel>().text = mgd.mm_rankRewardList[i].GetRewardText();
				rankreward.transform.SafeFind("SpriteReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_rankRewardList[i].GetTextureName(true));
				// The complete mark depends only on an S-rank clear. It is reassigned on each pass
				// with the same value.
				m_panelRankReward.m_rewardContains[parts].transform.SafeFind("SpriteComplete").gameObject.SetActive(mgd.md_playStatus == MusicalData.PlayStatus.CLAER && mgd.md_clearRank == MusicalData.ClearType.S);
			}
			
			// 2.コンボ報酬
			int[] value = new int[1] {mgd.md_getComboRewardFlag};
			// Bit i of md_getComboRewardFlag, counted from the least significant bit, tells
			// whether combo reward i has been obtained. A flag value of 5 (binary 101) reveals
			// slots 0 and 2 and hides slot 1 as "？？？".
			System.Collections.BitArray getRewardFlag = new System.Collections.BitArray(value);
			for (int i = 0; i < MusicalData.MAX_COMBO_REWARD_TYPE_NUM; i++) {
				var comboreward = m_panelComboReward.m_PanelCombo[parts].transform.FindChild("SpriteComboReward" + i.ToString()).gameObject;
				// Slots beyond mm_allComboRewardList, or holding a NONE reward, are hidden. The
				// UIGrid reposition below then closes the gaps.
				if (i < mgd.mm_allComboRewardList.Length   &&   mgd.mm_allComboRewardList[i].type != AssetData.TYPE.NONE) {
					var paneltransform = comboreward.transform.FindChild("Panel");
					var panel = paneltransform.GetComponent<UIPanel>();
					panel.transform.FindChild("Sprite").GetComponent<UISprite>().spriteName = mgd.mm_allComboRewardList[i].GetSelectorRarityIcon();
					if (getRewardFlag[i]) {
						panel.transform.FindChild("LabelInfo").GetComponent<UILabel>().color = Color.black;
						panel.transform.FindChild("LabelInfo").GetComponent<UILabel>().text = mgd.mm_allComboRewardList[i].GetRewardText();
						panel.transform.FindChild("TextureRewrd").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_allComboRewardList[i].GetTextureName(true));
					} else {
						// Unobtained rewards show a pink "？？？" label with no texture. The rarity
						// icon is set either way.
						panel.transform.FindChild("LabelInfo").GetComponent<UILabel>().color = new Color32(235, 84, 155, 255);
						panel.transform.FindChild("LabelInfo").GetComponent<UILabel>().text = "？？？";
						panel.transform.FindChild("TextureRewrd").GetComponent<UITexture>().mainTexture = null;
					}
					comboreward.gameObject.SetActive(true);
					panel.Refresh();
				} else {
					comboreward.gameObject.SetActive(false);
				}
			}
			m_panelComboReward.m_PanelCombo[parts].GetComponent<UIGrid>().repositionNow = true;
			
			// 3.プレイ数報酬
			int achive_num = 0;
			// Play-count rewards are checked against md_totalClearNum. With borders {10, 30} and
			// 25 clears, slot 0 is got and slot 1 is locked, so achive_num is 1 and the complete
			// mark stays off.
			for (int i = 0; i < 4; i++) {
				var innerCounter = i;
				// Slots are checked in order. A slot without a reward hides only its own slot, and an
				// empty first slot shows the "no reward" note, which a later slot that has a reward
				// hides again.
				if (mgd.mm_playNumRewardList != null  &&  i < mgd.mm_playNumRewardList.Length  &&  mgd.mm_playNumRewardList[i].type != AssetData.TYPE.NONE) {
					// 上の報酬表示にヌケがあるかもしれない
					var specialReward = m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("SpriteSpecialReward" + innerCounter.ToString() + "/Panel").gameObject;
					specialReward.SetActive(true);
					specialReward.transform.parent.gameObject.SetActive(true);
					specialReward.transform.FindChild("LabelTitle").GetComponent<UILabel>().text = "公演" + mgd.mm_playNumBorderList[i].ToString() + "次獎勵";
					specialReward.transform.FindChild("TextureReward").GetComponent<UITexture>().mainTexture = m_textureLoderWrapper.GetTexture(mgd.mm_playNumRewardList[i].GetTextureName(true));
					// The same comparison picks the got or lock icon and decides whether
					// achive_num is increased.
					specialReward.transform.FindChild("SpriteOption").GetComponent<UISprite>().spriteName = (mgd.md_totalClearNum >= mgd.mm_playNumBorderList[i]) ? "rankpresent_got" : "rankpresent_lock";
					specialReward.transform.FindChild("LabelInfo").GetComponent<UILabel>().text = mgd.mm_playNumRewardList[i].GetRewardText();
					if (mgd.md_totalClearNum >= mgd.mm_playNumBorderList[i]) {
						achive_num++;
					}
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(false);
				} else {
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("SpriteSpecialReward" + innerCounter.ToString()).gameObject.SetActive(false);
					// Every slot that is empty also rewrites the note label, so its text is set
					// whenever any of the four slots is empty.
					if (i == 0) m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(true);
					// 無を表示
					m_panelSpecialReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "本Part公演次數無獎勵";
				}
			}
			var sr_compSprite = m_panelSpecialReward.m_rewardContains[parts].transform.SafeFind("SpriteComplete").gameObject;
			// The complete mark needs a non-null list whose length equals the number of reached
			// borders. An empty list gives 0 == 0 and shows it.
			sr_compSprite.SetActive((mgd.mm_playNumRewardList != null && mgd.mm_playNumRewardList.Length == achive_num));
			
			// 4. インテリア
			m_panelInteriorReward.m_maxInteriorNum[parts] = 0;
			// Totals are reset before counting, because the same part can be set up again on a
			// later open.
			m_panelInteriorReward.m_unlockInteriorNum[parts] = 0;
			var theatreAvatars = mgd.GetUnlockAvatarList();
			// Avatars are split by unlock type. Index 0 is S-rank clear and index 1 is full combo,
			// matching interiorPanels and the checkFlg switch.
			var sRankAvatars = theatreAvatars.FindAll(item => {
				return item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.S_RANK_CLEAR;
			});
			var fullcomboAvatars = theatreAvatars.FindAll(item => {
				return item.unlockType == MusicalData.TheaterAvatarInfo.UNLOCK_TYPE.FULL_COMBO;
			});
			var targetAvatars = new List<MusicalData.TheaterAvatarInfo>[]{sRankAvatars, fullcomboAvatars};
			PanelInteriorReward.PanelInterior[] interiorPanels = new PanelInteriorReward.PanelInterior[2];
			interiorPanels[0] = new PanelInteriorReward.PanelInterior(m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("_Container/_SpriteRank/Panel"));
			interiorPanels[1] = new PanelInteriorReward.PanelInterior(m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("_Container/_SpriteCombo/Panel"));
			
			// Each category that has at least one avatar adds 1 to the maximum, and also adds 1 to
			// the unlocked count if its condition is met. The totals therefore range from 0 to 2.
			for (int i=0; i<targetAvatars.Length; i++) {
				bool checkFlg = false;
				switch (i)
				{
				case 0: checkFlg = (mgd.md_playStatus == MusicalData.PlayStatus.CLAER && mgd.md_clearRank == MusicalData.ClearType.S); break;
				case 1: checkFlg = (mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL || mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_PERFECT); break;
				default: break;
				}
				
				if (targetAvatars[i].Count > 0) {
					m_panelInteriorReward.m_maxInteriorNum[parts]++;
					if (checkFlg) m_panelInteriorReward.m_unlockInteriorNum[parts]++;
					interiorPanels[i].m_baseObj.SetActive(true);
					// At most the first five avatars are visited. Each writes to the same panel,
					// so the last one that resolves is the one shown, and a warning is logged for
					// every avatar after the first.
					for (int j=0; j<5; j++) {
						if (j >= targetAvatars[i].Count)	continue;
						var avatar = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(targetAvatars[i][j].theaterAvatarMstID);
						if (avatar == null) {
							Debug.LogWarning("Warning:無法取得裝飾獎勵情報。請檢視顯示條件和解鎖條件@ID:" + targetAvatars[i][j].theaterAvatarMstID);
							continue;
						}
						if (j > 0) {
							Debug.LogWarning("Warning:有兩個以上的相關裝飾。請檢視顯示條件和解鎖條件@ID:" + targetAvatars[i][j-1].theaterAvatarMstID + "&" + targetAvatars[i][j].theaterAvatarMstID);
						}
						interiorPanels[i].m_LabelInfo.text = avatar.name;
						interiorPanels[i].m_SpriteOption.spriteName = checkFlg ? "reward_icon_unlock" : "reward_icon_lock";
						interiorPanels[i].m_TextureReward.mainTexture = m_textureLoderWrapper.GetTexture("icon_" + avatar.unityasset);
						interiorPanels[i].m_SpriteInteriorReward.gameObject.SetActive(true);
					}
				} else {
					interiorPanels[i].m_baseObj.SetActive(false);
				}
				interiorPanels[i].m_baseObj.transform.parent.GetComponent<UIGrid>().repositionNow = true;
			}
			
			// With one S-rank avatar, no full-combo avatar and an S clear, the totals are 1/1, so
			// the note is hidden and the complete mark is shown. With no avatars, the note shows
			// its empty text instead.
			if (m_panelInteriorReward.m_maxInteriorNum[parts] > 0) {
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(false);
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("SpriteComplete").gameObject.SetActive(m_panelInteriorReward.m_maxInteriorNum[parts] == m_panelInteriorReward.m_unlockInteriorNum[parts]);
			} else {
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("SpriteComplete").gameObject.SetActive(false);
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote/Panel/_Label").GetComponent<UILabel>().text = "本Part裝飾無獎勵";
				m_panelInteriorReward.m_rewardContains[parts].transform.FindChild("PanelNote").gameObject.SetActive(true);
			}
			
		}
		
		/// <summary>
		/// Shows the world details when the group's commentary text is non-empty, and otherwise
		/// shows the fallback info label. The title, commentary and vocalist labels are written
		/// only in the first case.
		/// </summary>
		public void SetupWorldSettingTab(SelectorMusicalData _smgd)
		{
			// テキスト
			if (_smgd.m_mstGroup.commentary_text != null && _smgd.m_mstGroup.commentary_text != string.Empty) {
				m_panelWorld.m_worldInformation.SetActive(true);
				m_panelWorld.m_infoLabel.gameObject.SetActive(false);
				m_panelWorld.m_musicalLabel.text = _smgd.MusicalTitleByInformation;
				m_panelWorld.m_flavorText.text = _smgd.m_mstGroup.commentary_text;
				m_panelWorld.m_vocalLabel.text = _smgd.m_mstGroup.vocalist;
			} else {
				m_panelWorld.m_worldInformation.SetActive(false);
				m_panelWorld.m_infoLabel.gameObject.SetActive(true);
			}
		} 
		
		/// <summary>
		/// Opens the window for dummy data from SelectorMusicalData, on part 0.
		/// </summary>
		public void OpenTest()
		{
			// 1	FULL EASY
			OpenWindow(SelectorMusicalData.GetDummyData(0, MusicalData.Rank.EASY, false), 0);
		}
		
		/// <summary>
		/// Per-frame refresh. It gates the tab and exit colliders on dragging, updates m_selectPart
		/// from the swiped page in detail mode, redraws the header and per-part labels for that
		/// part, then moves all four scroll panels to the same page.
		/// </summary>
		public void ScrollContents()
		{
			// 前テーマの処理
			foreach (TabSwitchAction itr in m_tabButtonManager.m_tabSwitchActionList) {
				itr.GetComponent<BoxCollider>().enabled = isMovingScrollView();
			}
			// isMovingScrollView runs once for each tab button and once more here, so the state
			// can be taken at slightly different moments within one frame.
			m_panelTitle.m_buttonExit.GetComponent<BoxCollider>().enabled = isMovingScrollView();
			
			// 詳細から開く選択プレイの場合のＳｗｉｐｅ処理 ＆ 変更
			if (isDetailButtonFlag && !isEventFlag) {
				// Only the page of the visible reward panel is read. While isTabChange is set, the
				// panel's page is ignored until it equals m_selectPart, so a page that SelectPage
				// has not applied yet cannot overwrite the selection. After that, m_selectPart
				// follows every swipe.
				switch (RewardIndex2Segment[m_selectReward])
				{
				case RewardType.Rank:
					if (isTabChange && m_panelRankReward.m_scrollPanel.GetPageNo() == m_selectPart) {
						m_selectPart = m_panelRankReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					} else if (!isTabChange) {
						m_selectPart = m_panelRankReward.m_scrollPanel.GetPageNo();
					}
					break;
				case RewardType.Combo:
					if (isTabChange && m_panelComboReward.m_scrollPanel.GetPageNo() == m_selectPart) {
						m_selectPart = m_panelComboReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					} else if (!isTabChange) {
						m_selectPart = m_panelComboReward.m_scrollPanel.GetPageNo();
					}
					break;
				case RewardType.Special:
					if (isTabChange && m_panelSpecialReward.m_scrollPanel.GetPageNo() == m_selectPart) {
						m_selectPart = m_panelSpecialReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					} else if (!isTabChange) {
						m_selectPart = m_panelSpecialReward.m_scrollPanel.GetPageNo();
					}
					break;
				case RewardType.Interior:
					if (isTabChange && m_panelInteriorReward.m_scrollPanel.GetPageNo() == m_selectPart) {
						m_selectPart = m_panelInteriorReward.m_scrollPanel.GetPageNo();
						isTabChange = false;
					} else if (!isTabChange) {
						m_selectPart = m_panelInteriorReward.m_scrollPanel.GetPageNo();
					}
					break;
				default:
					break;
				}
			}
			
			// Sw the Header information and items within the selected scroll page
			MusicalGameData mgd = m_selectorMusicalData.m_mgdBySegment[(int)PartIndex2Segment[m_selectPart]];
			
			// Header
			m_panelTitle.m_LabelTitle.text = mgd.mm_title;
			// The header title, rank and segment name come from the selected part's data.
			MusicalGameUtill.SetupUILabelByRank(m_panelTitle.m_LabelRank, mgd.mm_rank);
			m_panelTitle.m_LabelSegment.text = MusicalGameUtill.Segment2Name(mgd.mm_segment);
			
			// Header ビュー変更（Part選択）
			if (isDetailButtonFlag && m_tabButtonManager.GetCurrentTabIndex() == 0) {
				// In detail mode the segment label reads "Full" while tab index 0 (Ranking) is
				// active.
				m_panelTitle.m_LabelSegment.text = "Full";
			}
			
			// Exactly one part tab shows its active sprite. The others show their passive sprite.
			for (int i=0; i<PartNum; i++) {
				m_panelCommonReward.m_activeTab[i].transform.FindChild("ActiveSprite").gameObject.SetActive(m_selectPart == i);
				m_panelCommonReward.m_activeTab[i].transform.FindChild("PassiveSprite").gameObject.SetActive(m_selectPart != i);
			}
			
			// タブ : Rank
			m_panelRankReward.m_LabelHighScore.text = mgd.md_highScore.ToString();
			m_panelRankReward.m_LabelHighRank.text = mgd.GetHighRankText();
			
			// タブ : Combo
			for (int i=0; i<MusicalData.MAX_COMBO_REWARD_NUM; i++) {
				// Border slots with no value, or a value of 0 or less, get an empty label and a
				// cover.
				if (i < mgd.mm_comboBorderList.Length && mgd.mm_comboBorderList[i] > 0) {
					m_panelComboReward.m_LabelCombo[i].GetComponent<UILabel>().text = mgd.mm_comboBorderList[i].ToString();
					m_panelComboReward.m_LabelCombo[i].transform.FindChild("SpriteCover").gameObject.SetActive(false);
				} else {
					m_panelComboReward.m_LabelCombo[i].GetComponent<UILabel>().text = string.Empty;
					m_panelComboReward.m_LabelCombo[i].transform.FindChild("SpriteCover").gameObject.SetActive(true);
				}
			}
			// m_LabelCombo must hold one entry more than MAX_COMBO_REWARD_NUM. That extra slot is
			// covered for every segment except FULL.
			m_panelComboReward.m_LabelCombo[MusicalData.MAX_COMBO_REWARD_NUM].transform.FindChild("SpriteCover").gameObject.SetActive(mgd.mm_segment != MusicalData.Segment.FULL);
			// Shows max combo over total notes, such as "120/300".
			m_panelComboReward.m_LabelMaxCombo.text = mgd.md_maxCombo.ToString() + "/" + mgd.mt_maxNote.ToString();
			m_panelComboReward.m_SpriteOptionIcon.gameObject.SetActive(true); // センタリング対応
			switch (mgd.md_comboStatus) 
			{
			case MusicalData.ComboStatus.ACHIEVED_FULL:
				m_panelComboReward.m_SpriteOptionIcon.spriteName = "cmn_fcombo_icon";
				break;
			case MusicalData.ComboStatus.ACHIEVED_PERFECT:
				m_panelComboReward.m_SpriteOptionIcon.spriteName = "cmn_pcombo_icon";
				break;
			default:
				m_panelComboReward.m_SpriteOptionIcon.gameObject.SetActive(false);
				break;
			}
			
			// タブ : Special
			m_panelSpecialReward.m_LabelPlayNum.text = mgd.md_totalClearNum.ToString() + "次";
			
			// タブ : Interior
			m_panelInteriorReward.m_LabelMaxCombo.text = mgd.md_maxCombo.ToString() + "/" + mgd.mt_maxNote.ToString();
			m_panelInteriorReward.m_LabelHighRank.text = mgd.GetHighRankText();
			// Reads the totals that SetupWindow stored for this part. A part that was never set up
			// keeps whatever values were last stored there, which are 0 if it was never filled.
			// The label is hidden when the maximum is 0.
			m_panelInteriorReward.m_LabelUnlockNum.text = m_panelInteriorReward.m_unlockInteriorNum[m_selectPart].ToString() + "/" + m_panelInteriorReward.m_maxInteriorNum[m_selectPart].ToString();
			if (m_panelInteriorReward.m_maxInteriorNum[m_selectPart] > 0) {
				m_panelInteriorReward.m_LabelUnlockNum.gameObject.SetActive(true);
			} else {
				m_panelInteriorReward.m_LabelUnlockNum.gameObject.SetActive(false);
			}
			m_panelInteriorReward.m_SpriteOptionIcon.gameObject.SetActive(true); // センタリング対応
			switch (mgd.md_comboStatus) 
			{
			case MusicalData.ComboStatus.ACHIEVED_FULL:
				m_panelInteriorReward.m_SpriteOptionIcon.spriteName = "cmn_fcombo_icon";
				break;
			case MusicalData.ComboStatus.ACHIEVED_PERFECT:
				m_panelInteriorReward.m_SpriteOptionIcon.spriteName = "cmn_pcombo_icon";
				break;
			default:
				m_panelInteriorReward.m_SpriteOptionIcon.gameObject.SetActive(false);
				break;
			}
			
			// posion滑動
			m_panelRankReward.m_scrollPanel.SetPageNo(m_selectPart);
			// Keeps every reward page on m_selectPart, so switching reward pages or tabs shows the
			// same part.
			m_panelComboReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelSpecialReward.m_scrollPanel.SetPageNo(m_selectPart);
			m_panelInteriorReward.m_scrollPanel.SetPageNo(m_selectPart);
		}
	}
}

/// <summary>
/// Resolves the header's title, rank and segment labels and the exit button from fixed child paths
/// under the given PanelTitle transform.
/// </summary>
class PanelTitle
{
	public UILabel m_LabelTitle;
	public UILabel m_LabelRank;
	public UILabel m_LabelSegment;
	public GameObject m_buttonExit;
	/// <summary>
	/// Each lookup expects its child to exist, so a missing path fails on construction inside
	/// Awake.
	/// </summary>
	public PanelTitle(Transform tr)
	{
		m_LabelTitle = tr.FindChild("_Sprite/LabelTitle").GetComponent<UILabel>();
		m_LabelRank = tr.FindChild("_Sprite/LabelRank").GetComponent<UILabel>();
		m_LabelSegment = tr.FindChild("_Sprite/LabelSegment").GetComponent<UILabel>();
		m_buttonExit = tr.FindChild("ButtonExit").gameObject;
	}
}
