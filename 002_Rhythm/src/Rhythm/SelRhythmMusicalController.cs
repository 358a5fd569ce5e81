/*
 * Runs the rhythm-game song selection screen. It builds a song table for each mode and difficulty
 * from user and master data, shows the songs on a vertically scrolling drum of 640-unit rows, and
 * streams jacket textures for the rows around the selected one. SetupMusicalGameData must run
 * first: it fills m_musicalData, starts texture loads and sets m_step to LOAD_WAIT. From there
 * Update walks a step machine through unlock effects, main-quest-clear dialogs and tutorial
 * prompts, then rests in POLLING. While polling, the scroll position drives UpdateDrumMenu, which
 * derives the current song and refreshes the neighbouring bars and the detail panel through
 * UpdateAllBar and UpdateCurrentBar. Button handlers and coroutines move m_step away from POLLING
 * and set it back when they finish, and the guard mask blocks input whenever the step is not
 * POLLING.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
	public partial class SelRhythmMusicalController : MonoBehaviour
	{
		/// <summary>
		/// Receives the scene transitions started here: download, casting, friend selection and
		/// random-song selection.
		/// </summary>
		public SelMusicalManager selMusicalManager;

		/// <summary>
		/// The value 2 runs the guided tutorial. It hides the event banner, sends LOAD_WAIT into
		/// TUTORIAL_WAIT instead of the unlock checks, and skips the AP recovery offer in
		/// ButtonDecideMusical. Other values use the normal flow.
		/// </summary>
		public int m_tutorialMode = 0;
		public ItemUseDialogCtrl m_itemUseDialog;
		/// <summary>
		/// General dialog for download, lock, time-limit, ticket, AP and jewel messages; the choice
		/// between jewel and recovery item uses m_cmnDialog2 instead.
		/// </summary>
		public SimpleDialogCtrl m_cmnDialog;
		public SimpleDialogCtrl m_cmnDialog2;
		/// <summary>
		/// A jacket slot whose mainTexture is this texture counts as not yet loaded.
		/// UpdateJacketImage only fills such slots, and ResetJacket and the far-slot clearing put
		/// this texture back.
		/// </summary>
		public Texture m_dummyJacketImage;

		/// <summary>
		/// These scene references are resolved in Awake by object name or hierarchy path, so
		/// renaming those objects makes the lookups fail there.
		/// </summary>
		private MenuCommonDisp m_menuDisp;
		private Animation m_animation;
		private Animation m_animationBack;
		private SelRhythmMusical m_guiData;
		private SelRhythmSoundContoroller m_selSoundController;
		private OpenMusicalDialogController m_openMusicalDialog;
		private MainQuestClearDialogController m_mainQuestClearDialog;
		private SelRhythmRewardController m_selRhythmReward;
		private SelRhythmRankingController m_selRhythmRanking;
		private SelRhythmTutorialContoroller m_selRhythmTutorial;
		private SelRhythmModeSelector m_selRhythmModeSelector;

		/// <summary>
		/// Set by InitDrum when the drum should roll one row into place. The POLLING step uses it
		/// once to shift the spring target by 640 units and then clears it.
		/// </summary>
		private bool m_isStartEffect;
		/// <summary>
		/// Becomes true once the opening roll has settled, or right away when no roll is played.
		/// Until then UpdateDrumMenu plays neither the tick sound nor preview music, and
		/// UICenterOnChild stays disabled.
		/// </summary>
		private bool m_isStartEffectFinish;
		/// <summary>
		/// 0 means InitDrum placed the view one row past the start row (+640) and POLLING springs
		/// it back by -640. 1 means the view starts one row before and springs forward by +640.
		/// </summary>
		private int m_startEffectType = 0;
		/// <summary>
		/// Banner list for the event banner. The banner object is renamed to its index in this
		/// list, and ButtonEventBanner reads that index back.
		/// </summary>
		private List<PlayerData.BannerInfo> m_infoList = null;

		/// <summary>
		/// The segment data chosen by ButtonDecideMusical. SetSelectedRandomMusical also fills it
		/// through getIndex's ref parameter.
		/// </summary>
		public MusicalGameData m_decideMusicalData = null;

		/// <summary>
		/// Holds one SelectorModeData per MusicalData.Types entry. SetupMusicalGameData fills it
		/// with Dictionary.Add, so calling that method twice on the same instance throws on the
		/// duplicate keys.
		/// </summary>
		public Dictionary<MusicalData.Type,SelectorModeData> m_musicalData = new Dictionary<MusicalData.Type,SelectorModeData>();
		private MusicalData.Type m_currentMusicalType = MusicalData.Type.NORMAL;
		/// <summary>
		/// Jewel cost of a full AP recovery. It defaults to 5 and is overwritten from the
		/// user-data-system master in SetupMusicalInternal when that master exists. The AP result
		/// dialog also adds it back to the current jewel count to show the count before the heal.
		/// </summary>
		public int m_apRecoveryJewelNum = 5;

		/// <summary>
		/// Loads reward, avatar-icon and ticket textures. Once loading ends it is handed to the
		/// reward controller, and unlike the jacket loader it is never unloaded here.
		/// </summary>
		private TextureLoderWrapper m_textureLoderWrapper = new TextureLoderWrapper();
		/// <summary>
		/// Loads jacket textures. UpdateJacketImage unloads it after every batch so that only the
		/// visible window of jackets stays in memory.
		/// </summary>
		private TextureLoderWrapper m_textureLoderWrapperByJacket = new TextureLoderWrapper();
		/// <summary>
		/// Holds the fading clones that ChangeRank creates; they are destroyed and the list is
		/// cleared when that coroutine ends.
		/// </summary>
		private List<UIWidget> dummyList = new List<UIWidget>();

		/// <summary>
		/// Capacity of each per-rank song array in SelectorModeData. Song indices at or above it
		/// are ignored by SetupMusicalInternal.
		/// </summary>
		public static readonly int MAX_DATA = 100;
		/// <summary>
		/// Number of jacket texture slots. A row's slot is its data index modulo min(MAX_DISP_DATA,
		/// song count), so with 12 songs row 10 uses slot 1.
		/// </summary>
		public static readonly int MAX_DISP_DATA = 9;

		/// <summary>
		/// Maps part-panel index 0..3 to a segment. Panel i shows
		/// m_mgdBySegment[(int)PartIndex2Segment[i]], and MusicalSegmentOpenEffect uses FindIndex
		/// for the reverse lookup. Index 3 is the full song.
		/// </summary>
		private static readonly List<MusicalData.Segment> PartIndex2Segment = new List<MusicalData.Segment>
		{
			MusicalData.Segment.PART_A,
			MusicalData.Segment.PART_B,
			MusicalData.Segment.PART_C,
			MusicalData.Segment.FULL
		};

		/// <summary>
		/// States of the step machine in Update. Only POLLING accepts input, because the guard mask
		/// is active in every other state.
		/// </summary>
		private enum STEP
		{
			NO = 0,
			LOAD_WAIT,
			POLLING,
			MUSICAL_OPEN_CHECK,
			MUSICAL_OPEN_EFFECT,
			MUSICAL_OPEN_EFFECT_WAIT,
			MAIN_QUEST_CLEAR_CHECK,
			MAIN_QUEST_CLEAR_EFFECT,
			MAIN_QUEST_CLEAR_EFFECT_WAIT,
			TUTORIAL_WAIT,
			CHANGE_MODE,
			EFFECT_WAIT,
			INFO_BY_STAMINA,
			MAX,
		}
		private STEP m_step = STEP.NO;
		/// <summary>
		/// The tutorial advances in order EXPLAN_DIFFICULT, SELECT_DIFFICULT, SELECT_PARTS. The
		/// TUTORIAL_WAIT case in Update and the end of ChangeRank move it forward.
		/// </summary>
		private enum TUTORIALSTEP
		{
			NO = 0,
			EXPLAN_DIFFICULT,
			SELECT_DIFFICULT,
			SELECT_PARTS,
			MAX
		}
		private TUTORIALSTEP m_tutorialStep = TUTORIALSTEP.NO;

		/// <summary>
		/// The debug block in SetupMusicalGameData runs only when this is 0 and then sets it to 1.
		/// Because the field is static, that block fires at most once per process.
		/// </summary>
		private static int m_debugCount = 2;
		/// <summary>
		/// Set when event songs were merged into SPECIAL during a drama event.
		/// </summary>
		private bool dramaMusicalExist = false;

		/*--------------------------------------------
			unloadAll Jacket Setting
		--------------------------------------------*/

		//１回にロードする数と片方でロードしておく数。
		//ジャケットのR画像解像度で512 * 512 * 4[byte] / 1024 / 1024 = 約1MB行くので
		//少なめに設定しておく
		//1回にロードする数
		private static readonly int JACKET_LOAD_SCOPE = 2;
		//各プラス、マイナスと現在選択しているものの分だけロードすると倍+1で保持される
		private static readonly int JACKET_LOAD_LENGTH = JACKET_LOAD_SCOPE * 2 + 1;

		/// <summary>
		/// Jacket loading stage for UpdateJacketImage: 0 counts frames and then requests jackets, 1
		/// waits for the load and assigns the textures, 2 waits for UnloadUnusedAssets to finish.
		/// </summary>
		private int m_jacketLoadStep = 0;
		/// <summary>
		/// Jacket slot of the current row. UpdateDrumMenu derives it from the scroll position each
		/// frame, and SetupMusicalGameData sets it for a preselected song.
		/// </summary>
		private int m_currentJacketIndex;
		/// <summary>
		/// The slot seen on the previous UpdateJacketImage call. When it differs from the current
		/// slot, slots outside the load window are cleared and the frame counter restarts.
		/// </summary>
		private int m_oldCurrentJacketIndex;
		/// <summary>
		/// Counts UpdateJacketImage calls at stage 0, so loading starts only after the drum has
		/// stayed on one slot for 20 calls. It is reset on a slot change and by ResetJacket.
		/// </summary>
		private int m_jacketLoadTimeCounter;

		AsyncOperation m_jacketUnloadOperation; // ジャケットのUnload完了待ち用
		/// <summary>
		/// AP value captured just before the jewel heal request, shown as the "before" value in the
		/// result dialog.
		/// </summary>
		private int m_preSp = 0;
		/// <summary>
		/// Set when the heal and player-basic requests have been sent. The INFO_BY_STAMINA step
		/// waits until the request manager is idle, shows the result and clears the flag.
		/// </summary>
		private bool isRequestHealStamina = false;
		/// <summary>
		/// With this many songs or more in the current mode the drum wraps around: a UIWrapContent
		/// is added, bar indices wrap modulo the song count, both cursor arrows stay visible and
		/// ButtonUDCursor has no bounds.
		/// </summary>
		private static readonly int EnableWrapNum = 7;

		public MusicalData.Type currentMusicalType { get { return m_currentMusicalType; } }
		/// <summary>
		/// Reads m_musicalData, so it throws until SetupMusicalGameData has added the modes.
		/// </summary>
		public MusicalData.Rank currentMusicalRank { get { return m_musicalData[m_currentMusicalType].m_currentRankIndex; } }

		private MusicalData.Rank CurrentRank { get {
				return m_musicalData[m_currentMusicalType].m_currentRankIndex;
			} }

		/// <summary>
		/// Entry at the mode's current rank and index. It is null when the song group has no data
		/// at that rank, and UpdateCurrentBar then shows the coming-soon layout.
		/// </summary>
		public SelectorMusicalData currentMusicalData { get {
				return m_musicalData[m_currentMusicalType].currentData;
			} }
		/// <summary>
		/// True while the list is dragged or pressed, or while the spring target is more than 100
		/// units from the panel's position. Update shows m_GuardMaskSub while this holds.
		/// </summary>
		public bool isMovingScrollView { get {
				if (m_guiData.m_ContainerScrollView != null) {
					if (m_guiData.m_ContainerScrollView.isDragging || m_guiData.m_ContainerScrollView.isPressed) {
						return true;
					}
				}
				if (m_guiData.m_SpringPanel != null) {
					return (Mathf.Abs(m_guiData.m_SpringPanel.target.y - m_guiData.m_SpringPanel.transform.localPosition.y) > 100.0f);
				}
				return false;
			} }

		/*----------------------------------------------------------------*/

		private void Awake()
		{
			// SelRhythmMusical gathers the screen's widgets from this transform's children; every
			// later m_guiData access depends on it.
			m_guiData = new SelRhythmMusical(transform);
			m_animation = GetComponent<Animation>();
			// The back-layer animation is found by object name; MusicalChangeModeEffect plays its
			// mode-switch clips.
			m_animationBack = GameObject.Find("UI Root Back").GetComponent<Animation>();

			// The debug panel is shown only when RhythmTestData enables it, and its controls are
			// set from the current test flags.
			GameObject debugPanel = transform.FindChild("DebugPanel").gameObject;
			debugPanel.SetActive(RhythmTestData.GetInstance().isDebugDisp);
			debugPanel.transform.FindChild("ToggleAuto").GetComponent<UIToggle>().value = RhythmTestData.GetInstance().autoPlay;
			debugPanel.transform.FindChild("ToggleQuick").GetComponent<UIToggle>().value = RhythmTestData.GetInstance().quickPlay;
			debugPanel.transform.FindChild("ToggleInfo").GetComponent<UIToggle>().value = RhythmTestData.GetInstance().dispInfo;
			debugPanel.transform.FindChild("ContainerSimulate/PopupType").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().simulatePlayType.ToString();
			debugPanel.transform.FindChild("ContainerSimulate/PopupNum").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().simulatePlayNum.ToString();
			debugPanel.transform.FindChild("ContainerResult/PopupClearType").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().resultClearType.ToString();
			debugPanel.transform.FindChild("ContainerResult/PopupCombo").GetComponent<UIPopupList>().value = RhythmTestData.GetInstance().resultComboStatus.ToString();

			m_selSoundController = GameObject.Find("SelRhythmSoundContoroller").GetComponent<SelRhythmSoundContoroller>();

			m_openMusicalDialog = transform.FindChild("OpenMusicalDialog").GetComponent<OpenMusicalDialogController>();
			m_mainQuestClearDialog = transform.parent.FindChild("MainQuestClearDialog").GetComponent<MainQuestClearDialogController>();

			m_selRhythmReward = transform.FindChild("PanelRhythmReward").GetComponent<SelRhythmRewardController>();
			m_selRhythmRanking = GetComponentInChildren<SelRhythmRankingController>(true);
			m_selRhythmTutorial = GameObject.Find("TutorialGui").GetComponent<SelRhythmTutorialContoroller>();

			// SafeFind is used for the mode selector; the other lookups here use FindChild or
			// GameObject.Find directly.
			m_selRhythmModeSelector = transform.SafeFind("ModeSelector").GetComponent<SelRhythmModeSelector>();

			m_menuDisp = GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
		}

		/// <summary>
		/// Called when the unlock dialog or the main-quest-clear dialog closes. After an unlock the
		/// step goes back to MUSICAL_OPEN_CHECK so the next pending unlock is handled.
		/// </summary>
		public void FinishDialog() {
			switch (m_step) {
				case STEP.MUSICAL_OPEN_EFFECT_WAIT:
					m_step = STEP.MUSICAL_OPEN_CHECK;
					break;
				case STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT:
					// CLOSE drops all remaining quest-clear info. REFRESH drops the first entry
					// and calls SetChangeMusicSel(true) on the menu display. DRAMA starts the main
					// story for the first entry and fades to the story scene.
					switch (m_mainQuestClearDialog.m_finishType) {
						case MainQuestClearDialogController.FinishType.CLOSE:
							RhythmRamData.GetInstance().m_mainQuestClearInfoList = null;
							break;
						case MainQuestClearDialogController.FinishType.REFRESH:
							RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
							m_menuDisp.SetChangeMusicSel(true);
							break;
						case MainQuestClearDialogController.FinishType.DRAMA:
							EventStoryViewController.StoryType = DramaData.STORY_TYPE.MAIN;
							// The story ID is read from the first entry before RemoveAt(0) below,
							// so these two lines must stay in this order.
							EventStoryViewController.StoryID = RhythmRamData.GetInstance().m_mainQuestClearInfoList[0].rewardItemID;
							m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_STORY_VIEW);
							RhythmRamData.GetInstance().m_mainQuestClearInfoList.RemoveAt(0);
							break;
					}
					// Once no info remains, the list is cleared to null so that later
					// hasMainQuestClearInfo checks see it as empty.
					if (!RhythmRamData.GetInstance().hasMainQuestClearInfo) {
						RhythmRamData.GetInstance().m_mainQuestClearInfoList = null;
					}
					// Only CLOSE returns to the check step. After REFRESH or DRAMA the step stays
					// at MAIN_QUEST_CLEAR_EFFECT_WAIT, so Update does nothing more while the menu
					// takes over.
					if (m_mainQuestClearDialog.m_finishType == MainQuestClearDialogController.FinishType.CLOSE) {
						m_step = STEP.MAIN_QUEST_CLEAR_CHECK;
					}
					break;
			}
		}

		/// <summary>
		/// Fills slot (_type, _rank, _index) with the user's game data for song group groupId,
		/// grouped by segment. It returns true only when the type is SPECIAL or EVENT and the group
		/// has data at that rank. As a side effect it refreshes m_apRecoveryJewelNum from master
		/// data.
		/// </summary>
		public bool SetupMusicalInternal(MusicalData.Type _type, MusicalData.Rank _rank, int _index, int groupId) {

			int now = Singleton<UserStatus>.GetInstance ().playerBasic.now();
			int systemDataId = Singleton<UserStatus>.GetInstance ().playerState.GetSystemMstId (MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
			bool ret = false;
			MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance ().GetUserDataSystem (now, systemDataId);
			if (userDataSystem != null) {
				m_apRecoveryJewelNum = userDataSystem.stamina_heal_jewel_num;
			}

			// Indices at or past MAX_DATA leave the tables untouched and return false.
			if (_index < MAX_DATA) {
				List<MusicalGameData> musicalGameData = Singleton<UserStatus>.GetInstance().GetMusicalGameDataByGrpRank(groupId, _rank);
				// With no data for this group at this rank the slot stays null and no count
				// changes. Elsewhere that null slot is shown with question-mark or EASY-rank
				// fallback text.
				if (musicalGameData.Count > 0) {
					bool isNotDownload = false;
					List<MasterData.CpkVersion> cpkVersions = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(UserStatus.GroupID2CpkName(groupId), now);
					foreach (MasterData.CpkVersion cpkVersion in cpkVersions) {
						// Only files with download_stage 0 are checked. The first missing file
						// marks the whole song as needing download, which UpdateCurrentBar shows
						// as the download button.
						if (cpkVersion.download_stage == 0) {
							if (!AdxFileManager.GetInstance().IsExsitCpkFile(cpkVersion.cpk_file_name)) {
								isNotDownload = true;
								break;
							}
						}
					}

					// The return value depends only on the type, not on isNotDownload.
					// SetupMusicalGameData uses it to know that an event song was added to
					// SPECIAL.
					if (_type == MusicalData.Type.SPECIAL || _type == MusicalData.Type.EVENT) {
						ret = true;
					}

					// setData raises this rank's song count before the segments are filled, and
					// getData below returns the new object from this slot.
					m_musicalData[_type].setData(_index, _rank, new SelectorMusicalData(isNotDownload));
					// A group counts as new based on its open segment: the full song for EVENT,
					// PART_C for the other types.
					MusicalData.Segment openSegment = (_type == MusicalData.Type.EVENT) ? MusicalData.Segment.FULL : MusicalData.Segment.PART_C;
					bool isAllNotNew = true;
					foreach (MusicalGameData mgd in musicalGameData) {
						// Each segment's game data and perform master go to the array index equal
						// to the segment's numeric value.
						m_musicalData[_type].getData(_index, _rank).m_mgdBySegment[(int)mgd.mm_segment] = mgd;
						m_musicalData[_type].getData(_index, _rank).m_mstBySegment[(int)mgd.mm_segment] = Singleton<MasterStatus>.GetInstance().GetPerformMst(mgd.mm_mstID);

						// The group and series masters are read once per slot, from the first
						// segment seen.
						if (m_musicalData[_type].getData(_index, _rank).m_mstGroup == null) {
							m_musicalData[_type].getData(_index, _rank).m_mstGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(mgd.mm_groupID);
							m_musicalData[_type].getData(_index, _rank).m_mstSeries = Singleton<MasterStatus>.GetInstance().GetSeriesMst(m_musicalData[_type].getData(_index, _rank).m_mstGroup.series_mst_id);
						}
						// A single open-segment entry with isDispNew false clears the flag.
						if(mgd.mm_segment == openSegment && mgd.isDispNew == false) {
							isAllNotNew = false;
						}
					}
					// The flag is stored per group id. The first call for a group also raises the
					// mode's Rank.NO count, so that count equals the number of distinct groups.
					m_musicalData[_type].setMusicalGroupIdNew(groupId, isAllNotNew);
				}
			}

			return ret;

		}
		/// <summary>
		/// Entry point of the screen. It builds every mode's song table, queues reward and icon
		/// textures, chooses the banner, selects the starting mode, rank and song, and places the
		/// drum. It ends by setting m_step to LOAD_WAIT so Update waits for the textures.
		/// m_isStartEffect decides whether the drum rolls into place.
		/// </summary>
		public void SetupMusicalGameData(bool isStartEffect) {

			m_isStartEffect = isStartEffect;

			bool isNotDownload = false;

			List<int> exclusionIds = RhythmRamData.GetInstance().ExclusionGroupIdList;

			foreach (MusicalData.Type _type in MusicalData.Types) {
				List<int> musicalGroupIdList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(_type, exclusionIds);
				// The entry is added before the skip checks below, so every type gets a
				// SelectorModeData, possibly empty, and later m_musicalData[type] lookups do not
				// throw.
				m_musicalData.Add(_type, new SelectorModeData(_type));

				if (EventDataAccessor.Common.isEventEnable == false && _type == MusicalData.Type.EVENT) {
					continue;
				}

				// During a drama event, EVENT and SPECIAL are skipped here and rebuilt below as
				// one combined SPECIAL list.
				if (EventDataAccessor.Common.isEventEnable &&
					EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA &&
					(_type == MusicalData.Type.EVENT || _type == MusicalData.Type.SPECIAL)) {
					continue;

				}

				foreach (MusicalData.Rank _rank in MusicalData.Ranks) {
					// A group keeps its position i in the group list at every rank, so one song
					// has the same index at each difficulty. A group without data at a rank leaves
					// a null slot there.
					for (int i = 0; i < musicalGroupIdList.Count && i < MAX_DATA; ++i) {
						if (SetupMusicalInternal(_type, _rank, i, musicalGroupIdList[i])) {
							isNotDownload = true;
						}
					}
				}
			}

			// In a random event with a song already picked, the EVENT slot 0 is refilled with that
			// song's group.
			if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Score.IsOpenRandomEvent() && EventDataAccessor.Score.GetRandomMusicalMstId() != 0) {
				RewriteMusicalDataByRandom(EventDataAccessor.Score.GetRandomMusicalMstId());
			}

			// SPECIALのドラマ内容をSPECIALへ追加
			if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA) {

				// EVENT groups are placed first, then SPECIAL groups after them. The offset is
				// SPECIAL's song count at that rank when each pass starts. For example, with three
				// event groups that all have EASY data, the first special group lands at EASY
				// index 3.
				MusicalData.Type[] types = new MusicalData.Type[] { MusicalData.Type.EVENT, MusicalData.Type.SPECIAL };
				for (int j = 0; j < types.Length; ++j) {

					List<int> idList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(types[j], exclusionIds);

					foreach (MusicalData.Rank _rank in MusicalData.Ranks) {

						int offset = m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(_rank);
						for (int i = 0; i < idList.Count && i < MAX_DATA; ++i) {
							int index = i + offset;
							if (index >= MAX_DATA) {
								break;
							}
							if (SetupMusicalInternal(MusicalData.Type.SPECIAL, _rank, index, idList[i])) {

								// Only the EVENT pass sets dramaMusicalExist. The Count check is
								// always true inside this loop.
								if (types[j] == MusicalData.Type.EVENT && idList.Count > 0) {
									dramaMusicalExist = true;
								}
								isNotDownload = true;
							}
						}

					}
				}
			}

			// イメージロード開始 /////////////////////////////////////
			foreach ( MusicalGameData mgd in Singleton<UserStatus>.GetInstance().musicalGameDataList ){

				// 楽曲ランク報酬
				foreach( MusicalData.RewardData rd in mgd.mm_rankRewardList ){
					// Every reward texture of every owned song is queued on m_textureLoderWrapper;
					// LOAD_WAIT in Update holds the screen until both loaders are idle.
					m_textureLoderWrapper.RequestLoad(rd.GetTextureName());
				}

				// オールコンボ報酬
				foreach( MusicalData.RewardData rd in mgd.mm_allComboRewardList ){
					m_textureLoderWrapper.RequestLoad(rd.GetTextureName());
				}

				// 上映回数ボーナス
				if( mgd.mm_playNumRewardList != null ){
					foreach( MusicalData.RewardData rd in mgd.mm_playNumRewardList ){
						m_textureLoderWrapper.RequestLoad(rd.GetTextureName());
					}
				}

				// アバター解放されるかもプレゼント
				foreach(MusicalData.TheaterAvatarInfo info in mgd.GetUnlockAvatarList()) {
					MasterData.TheatreAvatarMst mst = Singleton<MasterStatus>.GetInstance().GetTheatreAvatarMst(info.theaterAvatarMstID);
					// Avatar rewards without a theatre-avatar master are skipped rather than
					// queued.
					if (mst == null) {
						continue;
					}
					m_textureLoderWrapper.RequestLoad("icon_" + mst.unityasset);
				}
			}
			if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE) {
				// The ticket icon is queued only for score events; LOAD_WAIT assigns it to the
				// ticket widgets.
				m_textureLoderWrapper.RequestLoad(EventDataAccessor.Score.EventTicketNoFrameIconName);
			}
			// イメージロード終了 /////////////////////////////////////
			m_infoList = Singleton<UserStatus>.GetInstance().bannerList;
			// Without a session key, or with no host, a single local banner pointing to the event
			// top replaces the server list.
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
				m_infoList = new List<PlayerData.BannerInfo>();
				m_infoList.Add(new PlayerData.BannerInfo("event_00000_top", (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP));
			}

			// The banner is shown only outside the tutorial, during an event, and only for the
			// first EVENT_TOP entry. Its object name becomes that entry's list index, which
			// ButtonEventBanner parses back.
			m_guiData.m_EventBanner.SetActive(false);
			if (m_tutorialMode != 2 && EventDataAccessor.Common.isEventEnable && m_infoList != null && m_infoList.Count > 0) {
				for (int i = 0; i < m_infoList.Count; i++) {
					PlayerData.BannerInfo tBannerInfo = m_infoList[i];
					if (tBannerInfo.scene_id == (int)PlayerData.BannerInfo.SCENE_ID.EVENT_TOP) {
						m_guiData.m_EventBanner.name = i.ToString();
						m_guiData.m_EventBanner.SetActive(true);
						break;
					}
				}
			}

			// デバッグ処理
			if (m_debugCount == 0) {
				// Injects dummy quest-clear info and queues NORMAL index 8's EASY segment 3 as an
				// unlock, so the dialogs and the unlock effect can be tried out.
				m_debugCount = 1;
				m_isStartEffect = false;
				RhythmRamData.GetInstance().m_mainQuestClearInfoList = MainQuestClearDialogController.GetDummy();
				RhythmRamData.GetInstance().openMusicalDataList.Add(m_musicalData[MusicalData.Type.NORMAL].getData(8, MusicalData.Rank.EASY).m_mgdBySegment[3]);
			}

			// Every mode starts at its first song unless the preselection below overrides the
			// current mode.
			foreach (MusicalData.Type _type in m_musicalData.Keys) {
				m_musicalData[_type].m_currentDataIndex = 0;
			}

			// 指定の曲リストが有る場合に指定の曲・難易度を選択する(トップページ→今月開催中 用)
			MasterData.PerformMst pmst = Singleton<MasterStatus>.GetInstance().GetPerformMst(RhythmRamData.GetInstance().playMusicalId);
			// Preselection applies only when the user actually has game data for that master id.
			// The mode and rank come from the master; a drama event's EVENT song is looked up in
			// SPECIAL, where it was merged.
			if (pmst != null && Singleton<UserStatus>.GetInstance().musicalGameDataList.Find(item => item.mm_mstID == pmst.perform_publicly_mst_id) != null) {
				m_currentMusicalType = (MusicalData.Type)pmst.type;
				if (pmst.type == (int)MusicalData.Type.EVENT && EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA) {
					m_currentMusicalType = MusicalData.Type.SPECIAL;
				}
				m_musicalData[m_currentMusicalType].m_currentRankIndex = (MusicalData.Rank)pmst.rank;
				// EXTRA mode disables the difficulty button's collider and fades its sprites to
				// alpha 0.01. MusicalChangeModeEffect later plays the reverse animation when it
				// finds the collider disabled.
				if(m_currentMusicalType == MusicalData.Type.EXTRA) {
					m_guiData.m_ButtonDifficulty.transform.GetComponent<BoxCollider>().enabled = false;
					var sprite = m_guiData.m_ButtonDifficulty.transform.SafeFind("Background").GetComponent<UISprite>();
					sprite.color = new Color(1f, 1f, 1f, 0.01f);
					sprite.transform.SafeFind("Sprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
					sprite.transform.SafeFind("TextSprite").GetComponent<UISprite>().color = new Color(1f, 1f, 1f, 0.01f);
				}
				// A random event always starts at index 0, because its song count is pinned to 1.
				if(pmst.type == (int)MusicalData.Type.EVENT && EventDataAccessor.Common.isEventEnable && EventDataAccessor.Score.IsOpenRandomEvent()) {
					m_musicalData[m_currentMusicalType].m_currentDataIndex = 0;
					m_currentJacketIndex = 0;
				} else {
					// Searches the current rank by group id. The jacket slot is the index modulo
					// min(MAX_DISP_DATA, group count); for example, index 10 of 12 groups gives
					// slot 1.
					int enableNum = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum());
					for (int i = 0; i < MAX_DATA; ++i) {
						SelectorMusicalData data = m_musicalData[m_currentMusicalType].getData(i, MusicalData.Rank.NO);
						if (data != null && data.UnionData.mm_groupID == pmst.perform_publicly_musical_group_mst_id) {
							m_musicalData[m_currentMusicalType].m_currentDataIndex = i;
							m_currentJacketIndex = i % enableNum;
							break;
						}
					}
				}
			}

			// Passing true bypasses the 20-frame wait so that the five jackets around the start
			// row are requested immediately.
			UpdateJacketImage(true);

			ButtonDifficultChange(false);

			UpdateMusicalListByCurrentMode();

			m_selRhythmModeSelector.Initialize(this, m_currentMusicalType);
			// Places the drum on the start row. With m_isStartEffect set, and more than one song,
			// it places the drum one row off so that POLLING can roll it in.
			InitDrum(m_musicalData[m_currentMusicalType].m_currentDataIndex, m_isStartEffect);
			// Pending quest-clear info cancels the roll and marks it as finished, so the drum is
			// already settled before the dialogs open.
			if (RhythmRamData.GetInstance().hasMainQuestClearInfo) {
				m_isStartEffect = false;
				m_isStartEffectFinish = true;
			}

			// With exactly two songs the swipe hint is shown.
			if (m_isStartEffectFinish && m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) == 2) {
				m_guiData.m_IconSwipe.gameObject.SetActive(true);
			}

			m_step = STEP.LOAD_WAIT;

			UpdateDrumMenu();
			UpdateAllBar();
			UpdateOption(m_currentMusicalType);
		}

		/// <summary>
		/// Rebuilds the background rows for the current mode. The first N rows go into the active
		/// container at y = -640*i; the others are hidden and moved to the inactive container. With
		/// 3 songs, rows 0 to 2 sit at 0, -640 and -1280. A wrap component is added only from
		/// EnableWrapNum songs up.
		/// </summary>
		private void UpdateMusicalListByCurrentMode() {
			var wrapContent = m_guiData.m_ActiveBgContainer.GetComponent<UIWrapContent>();
			if (wrapContent != null) {
				// NGUI's UIWrapContent hooks the panel's onClipMove and turns off
				// restrictWithinPanel, so both are restored before an old wrap component is
				// destroyed.
				m_guiData.m_ContainerScrollView.GetComponent<UIPanel>().onClipMove = null;
				m_guiData.m_ContainerScrollView.restrictWithinPanel = true;
				Destroy(wrapContent);
			}

			for (int i = 0; i < m_guiData.m_ContainerBg.Length; ++i) {
				if (i >= m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) {
					m_guiData.m_ContainerBg[i].gameObject.SetActive(false);
					m_guiData.m_ContainerBg[i].transform.parent = m_guiData.m_InactiveBgContainer;
				}
				else {
					m_guiData.m_ContainerBg[i].transform.localPosition = new Vector3(0.0f, i * -640, 0.0f);
					m_guiData.m_ContainerBg[i].gameObject.SetActive(true);
					m_guiData.m_ContainerBg[i].transform.parent = m_guiData.m_ActiveBgContainer;
				}
			}

			if (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum) {
				var wrapContentComponent = m_guiData.m_ActiveBgContainer.gameObject.AddComponent<UIWrapContent>();
				wrapContentComponent.itemSize = 640;
				// Sorts the wrapped children by the current scroll position before the first move.
				wrapContentComponent.SortBasedOnScrollMovement();
			}
		}

		private void OnEnable() {
			if (m_step == STEP.EFFECT_WAIT) {
				// カスティング画面へ遷移を失敗している可能性があるので再度処理を促す
				m_step = STEP.POLLING;
			}
			// Returning to this screen refreshes the title and ticket panel once setup has run.
			if (m_step != STEP.NO) {
				UpdateOption(m_currentMusicalType);
			}
		}

		private void OnDisable() {
			// Hides the tutorial highlight on part panel 0 so it does not stay visible while the
			// screen is disabled.
			m_selRhythmTutorial.m_emphasisSprite[0].SetActive(false);
		}

		/// <summary>
		/// Requests the badge state, waits one frame at a time until the request manager is idle,
		/// then lets the footer recheck its badges. MAIN_QUEST_CLEAR_CHECK starts it just before
		/// returning to POLLING.
		/// </summary>
		IEnumerator UpdateStoryBadge() {
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState();
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) {
				yield return null;
			}

			if (m_menuDisp != null) {
				m_menuDisp.FooterBadgeCheck();
			}
		}

		void Start() {

		}

		public bool isStartEffectFinish {
			get {
				return m_isStartEffectFinish;
			}
		}

		/// <summary>
		/// Setup counts as finished when neither the reward loader nor the jacket loader is busy.
		/// </summary>
		public bool isSetupFinish {
			get {
				return (!m_textureLoderWrapper.IsLoading && !m_textureLoderWrapperByJacket.IsLoading);
			}
		}

		/// <summary>
		/// Runs one step of the screen's step machine per frame. The normal path is LOAD_WAIT, then
		/// MUSICAL_OPEN_CHECK and MAIN_QUEST_CLEAR_CHECK, then POLLING. The wait states stay idle
		/// until a dialog callback or coroutine changes m_step.
		/// </summary>
		void Update() {

			switch (m_step) {
				case STEP.LOAD_WAIT:
					if (isSetupFinish) {
						// Assigns the jackets requested in SetupMusicalGameData. The reward loader
						// is passed on only after its textures have finished loading.
						UpdateJacketImage(false);
						m_selRhythmReward.m_textureLoderWrapper = m_textureLoderWrapper;
						if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE) {
							m_guiData.m_LabelEventHaveTicket.text = EventDataAccessor.Score.UserTicketNum.ToString();
							foreach (var uiIcon in m_guiData.m_TextureEventTicketIcon) {
								uiIcon.mainTexture = m_textureLoderWrapper.GetTexture(EventDataAccessor.Score.EventTicketNoFrameIconName); 
							}
						}

						if (m_tutorialMode == 2) {
							// The tutorial opens message 5 and starts at EXPLAN_DIFFICULT. The
							// current song's preview plays only when it is already downloaded;
							// otherwise any sound is stopped.
							m_selRhythmTutorial.RequestMeaage(5);
							m_tutorialStep = TUTORIALSTEP.EXPLAN_DIFFICULT;
							m_step = STEP.TUTORIAL_WAIT;
							SelectorMusicalData cData = m_musicalData[m_currentMusicalType].getData(m_musicalData[m_currentMusicalType].m_currentDataIndex, MusicalData.Rank.NO);
							if (cData != null && !cData.m_isNeedDownload) {
								m_selSoundController.RequestSound(cData.UnionData.GetFileNamePrefix(), SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
							} else {
								m_selSoundController.StopSound();
							}
						} else {
							m_step = STEP.MUSICAL_OPEN_CHECK;
						}
					}
					break;
				case STEP.TUTORIAL_WAIT:
					if (m_selRhythmTutorial.isMsgWindowActive == false) {
						// While no tutorial message is open, every child collider is switched off
						// each frame, and then only the control for the current tutorial step is
						// switched back on.
						foreach (BoxCollider bc in transform.GetComponentsInChildren<BoxCollider>()) {
							bc.enabled = false;
						}

						if (m_tutorialMode == 2) {
							switch (m_tutorialStep) {
								case TUTORIALSTEP.EXPLAN_DIFFICULT:
									m_guiData.m_ButtonDifficulty.gameObject.GetComponent<BoxCollider>().enabled = true;
									m_selRhythmTutorial.m_emphasisSprite[8].SetActive(true);
									m_selRhythmTutorial.m_emphasisSprite[9].SetActive(false);
									break;
								case TUTORIALSTEP.SELECT_DIFFICULT:
									// Message 0 is shown, the rank is forced back to EASY and
									// ChangeRank animates the change. ChangeRank sets POLLING when
									// it ends and then TUTORIAL_WAIT again, because the rank is
									// EASY and the step is SELECT_PARTS.
									m_selRhythmTutorial.RequestMeaage(0);

									m_musicalData[m_currentMusicalType].m_currentRankIndex = MusicalData.Rank.EASY;
									ButtonDifficultChange(true);

									StopCoroutine("ChangeRank");
									StartCoroutine("ChangeRank");

									m_tutorialStep = TUTORIALSTEP.SELECT_PARTS;
									m_step = STEP.TUTORIAL_WAIT;

									break;
								case TUTORIALSTEP.SELECT_PARTS:
									// Only part panel 0 becomes tappable, and it is highlighted.
									// From here the screen polls normally.
									m_guiData.m_SpritePartPanel[0].gameObject.GetComponent<BoxCollider>().enabled = true;
									m_selRhythmTutorial.m_emphasisSprite[0].SetActive(true);

									m_step = STEP.POLLING;
									break;
							}
						}
					}
					break;
				case STEP.POLLING:
					// Consumes the roll once. With InitDrum(3, true) on six songs, the view sits
					// at 2560 with type 0, and the target becomes 1920, which is row 3.
					if (m_isStartEffect) {
						m_guiData.m_SpringPanel.strength = 6.0f;
						m_guiData.m_SpringPanel.target.y = ((m_startEffectType == 0) ? m_guiData.m_SpringPanel.target.y - 640 : m_guiData.m_SpringPanel.target.y + 640);
						m_guiData.m_SpringPanel.enabled = true;
						m_isStartEffect = false;
					}
					// Snapping to the nearest row is enabled only after the roll has finished, so
					// it cannot pull against the spring during the opening roll.
					if (!m_guiData.m_UICenterOnChild.enabled && m_isStartEffectFinish) {
						m_guiData.m_UICenterOnChild.enabled = true;
					}
					UpdateJacketImage(false);
					UpdateDrumMenu();
					// The T key replays the opening roll from index 1.
					if (Input.GetKeyDown(KeyCode.T)) {
						InitDrum(1, true);
					}
					break;
				case STEP.INFO_BY_STAMINA:
					// Waits for both heal requests to finish. The dialog shows AP as m_preSp
					// changing to the new value, and jewels as the current count plus
					// m_apRecoveryJewelNum changing to the current count. Its callback returns the
					// step to POLLING.
					if (isRequestHealStamina && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()) {
						isRequestHealStamina = false;
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> staminaButtons = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						staminaButtons.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
						m_cmnDialog.Open("ＡＰ的恢復結束", Utility.ColorDefaultTextStr + "ＡＰ已恢復！" + "\nＡＰ：" + m_preSp + "→" + Utility.ColorParameterUpStr + Singleton<UserStatus>.GetInstance().playerState.localSp + Utility.ColorDefaultTextStr + "\n夢石：" + (Singleton<UserStatus>.GetInstance().playerState.jewel + m_apRecoveryJewelNum) + "個→" + Utility.ColorParameterDownStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個", staminaButtons, false, StoneUseFinishCallBack, Color.white, new Vector2(680f, 300f));
						m_menuDisp.InitPlayerStateDisp();
					}
					break;

				case STEP.MAIN_QUEST_CLEAR_CHECK:
					// With no pending quest-clear info, the footer badges are refreshed and the
					// screen starts polling; otherwise the dialog opens on the next frame.
					if (RhythmRamData.GetInstance().hasMainQuestClearInfo) {
						m_step = STEP.MAIN_QUEST_CLEAR_EFFECT;
					} else {
						StartCoroutine(UpdateStoryBadge());
						m_step = STEP.POLLING;
					}
					break;
				case STEP.MAIN_QUEST_CLEAR_EFFECT:

					// The dialog gets the whole remaining list; FinishDialog decides what happens
					// once it closes.
					m_mainQuestClearDialog.OpenDialog(RhythmRamData.GetInstance().m_mainQuestClearInfoList);
					m_step = STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT;

					break;
				case STEP.MAIN_QUEST_CLEAR_EFFECT_WAIT:

					break;

				case STEP.MUSICAL_OPEN_CHECK:
					// Unlocks are handled one per pass, so this step repeats until the pending
					// list is empty, and only then are quest-clear dialogs checked.
					if (RhythmRamData.GetInstance().openMusicalDataList.Count > 0) {
						m_step = STEP.MUSICAL_OPEN_EFFECT;
					}
					else {
						m_step = STEP.MAIN_QUEST_CLEAR_CHECK;
					}
					break;
				case STEP.MUSICAL_OPEN_EFFECT:
					Debug.Log("cri:" + m_musicalData[m_currentMusicalType].m_currentRankIndex + " cdi:" + m_musicalData[m_currentMusicalType].m_currentDataIndex);
					foreach (MusicalGameData _mgd in RhythmRamData.GetInstance().openMusicalDataList) {
						Debug.Log(_mgd.mm_mstID);
					}
					Debug.Log("Count:" + RhythmRamData.GetInstance().openMusicalDataList.Count);

					// The first pending unlock is removed before the effect runs. UpdateCurrentBar
					// shows a part as locked while it is still in this list, so the refresh in the
					// effect then shows it unlocked.
					MusicalGameData openData = RhythmRamData.GetInstance().openMusicalDataList[0];
					RhythmRamData.GetInstance().openMusicalDataList.RemoveAt(0);
					m_step = STEP.MUSICAL_OPEN_EFFECT_WAIT;

					// PART_A unlocks and unlocks that belong to songs other than the selected one
					// play no effect; the next entry is handled on the following frame.
					if (openData.mm_segment == MusicalData.Segment.PART_A) {
						m_step = STEP.MUSICAL_OPEN_CHECK;
					} else if (openData.mm_mstID == currentMusicalData.m_mgdBySegment[(int)openData.mm_segment].mm_mstID) {
						StartCoroutine(MusicalSegmentOpenEffect(openData));
					} else {
						m_step = STEP.MUSICAL_OPEN_CHECK;
					}

					break;
				case STEP.MUSICAL_OPEN_EFFECT_WAIT:
					break;
			}

			// Input is blocked in every state except POLLING. The second mask blocks input while
			// the list is still moving.
			m_guiData.m_GuardMask.SetActive(m_step != STEP.POLLING);
			m_guiData.m_GuardMaskSub.SetActive(isMovingScrollView);

			// 獲得PtUP＆チケットUP表示 //
			if (m_guiData.m_PtBoostTime.activeSelf || m_guiData.m_TicketBoostTime.activeSelf) {
				UpdateBoostTime();
			}
		}

		/// <summary> 獲得PtUP＆チケットUP表示更新 </summary>
		void UpdateBoostTime() {
			ulong boostTimes = Singleton<UserStatus>.GetInstance().playerState.eventPointBoostSec;
			int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
			// eventPointBoostSec is compared directly with now() as an end time in seconds. Once
			// it has passed, both panels are hidden and the method returns before the unsigned
			// subtraction below.
			if (now > (long)boostTimes) {
				m_guiData.m_PtBoostTime.SetActive(false);
				m_guiData.m_TicketBoostTime.SetActive(false);
				return;
			}
			ulong boostTime = boostTimes - (ulong)now;

			if (EventDataAccessor.Common.GetEventPointBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0f) {
				m_guiData.m_PtBoostTimeLabel.text = string.Format("{0:D2}", boostTime / 60) + ":" + string.Format("{0:D2}", boostTime % 60);
			}
			else if (EventDataAccessor.Common.GetEventTicketBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0f) {
				m_guiData.m_TicketBoostTimeLabel.text = string.Format("{0:D2}", boostTime / 60) + ":" + string.Format("{0:D2}", boostTime % 60);
			}
		}

		/// <summary>
		/// Plays the unlock effect for one part of the selected song. The drum is refreshed first;
		/// after 0.3 s the part's particle plays and the detail panel is redrawn to show the part
		/// unlocked; after another 0.5 s control goes back to MUSICAL_OPEN_CHECK.
		/// </summary>
		private IEnumerator MusicalSegmentOpenEffect(MusicalGameData openData) {

			UpdateDrumMenu();

			yield return new WaitForSeconds(0.3f);

			// The panel index is the segment's position in PartIndex2Segment. FindIndex returns -1
			// for a segment outside that list, which would be used here as an array index.
			UIWidget openPanel = m_guiData.m_SpritePartPanel[PartIndex2Segment.FindIndex(item => { return item == openData.mm_segment; })];

			ParticleWrapper pw = openPanel.transform.FindChild("SpritePartPanel/particle").GetComponent<ParticleWrapper>();
			pw.Play(false);

			UpdateCurrentBar();

			yield return new WaitForSeconds(0.5f);

			m_step = STEP.MUSICAL_OPEN_CHECK;

		}

		/// <summary>
		/// Waits 0.3 s, writes the rank label with the unlock suffix, shows the effect container
		/// and plays its scale tween from the start. It then returns to MUSICAL_OPEN_CHECK without
		/// waiting for the tween to finish.
		/// </summary>
		private IEnumerator MusicalRankOpenEffect(MusicalGameData openData) {

			yield return new WaitForSeconds(0.3f);

			TweenScale ts = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect").GetComponent<TweenScale>();
			TweenAlpha ta = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect").GetComponent<TweenAlpha>();
			UILabel label = m_guiData.m_ContainerEffect.transform.FindChild("SpriteEffect/LabelInfo").GetComponent<UILabel>();

			MusicalGameUtill.SetupUILabelByRank(label, openData.mm_rank);
			label.text += "解鎖";
			m_guiData.m_ContainerEffect.gameObject.SetActive(true);

			ts.ResetToBeginning();
			ta.ResetToBeginning();
			ts.PlayForward();

			m_step = STEP.MUSICAL_OPEN_CHECK;

		}

		/// <summary>
		/// Shows the ticket panel only for the EVENT mode and sets the header title from the mode's
		/// name.
		/// </summary>
		private void UpdateOption(MusicalData.Type _type) {

			bool isEventMode = EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE;
			m_guiData.m_panelTicket.SetActive(_type == MusicalData.Type.EVENT);

			bool isEliteMode = (dramaMusicalExist && _type == MusicalData.Type.NO);
			bool isExtraMode = ((isEventMode && _type == MusicalData.Type.SPECIAL) ||
								(isEventMode && _type == MusicalData.Type.NORMAL && m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(MusicalData.Rank.NO) <= 0));
			m_menuDisp.InitTitle(true, MusicalTypeExtensions.ToName(_type));
		}

		/// <summary>
		/// Refills EVENT slot 0 at every rank with the chosen random song's group.
		/// incEnableMusicalNum pins EVENT counts to 1 in a random event, so calling this repeatedly
		/// does not raise the song count.
		/// </summary>
		private void RewriteMusicalDataByRandom(int _masterId) {

			if (EventDataAccessor.Common.isEventEnable && EventDataAccessor.Score.IsOpenRandomEvent()) {
				MasterData.PerformMst pmst = Singleton<MasterStatus>.GetInstance().GetPerformMst(_masterId);
				if (pmst != null) {
					foreach (MusicalData.Rank mr in MusicalData.Ranks) {
						SetupMusicalInternal(MusicalData.Type.EVENT, mr, 0, pmst.perform_publicly_musical_group_mst_id);
					}
				}
			}
		}

		/// <summary>
		/// Switches to another mode with an out-and-in animation. It first picks a rank that has
		/// songs, preloads the selected jacket into the dummy jacket, and plays the out animation.
		/// It then switches m_currentMusicalType, rebuilds the rows, scroll position, bars and
		/// jackets, and finally returns to POLLING.
		/// </summary>
		private IEnumerator MusicalChangeModeEffect(MusicalData.Type _mode) {

			m_guiData.m_ContainerEffect.gameObject.SetActive(false);
			bool isDispEventTab = EventDataAccessor.Common.isEventEnable && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE;
			// データ設定 //

			MusicalData.Rank targetRank = m_musicalData[_mode].m_currentRankIndex;
			// Starts at the new mode's current rank and steps through the ranks until one has
			// songs; for example, EASY empty and NORMAL filled ends on NORMAL. After a full cycle
			// it logs an error and keeps the starting rank.
			while (m_musicalData[_mode].getEnableMusicalNum(targetRank) == 0) {
				targetRank = targetRank.Next();
				if (targetRank == m_musicalData[_mode].m_currentRankIndex) {
					Debug.LogError("指定曲目類型裡沒有任何曲目");
					break;
				}
			}
			m_musicalData[_mode].m_currentRankIndex = targetRank;

			/// <summary> ジャケットロード待機 //
			string jacketName = m_musicalData[_mode].getJacketName(m_musicalData[_mode].m_currentDataIndex, randomEventCheck: true);
			if (jacketName != string.Empty) {
				m_textureLoderWrapperByJacket.RequestLoad(jacketName);
			}
			while (m_textureLoderWrapperByJacket.IsLoading) {
				yield return null;
			}

			if (jacketName != string.Empty) {
				Texture jacketTexture = m_textureLoderWrapperByJacket.GetTexture(jacketName);
				if (jacketTexture != null) {
					m_guiData.m_TextureJacketDummy.mainTexture = jacketTexture;
				}
			}

			// The dummy jacket is shown at low alpha over the list while the real rows are rebuilt
			// behind it; it is hidden at the end.
			m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(true);
			m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = 0.1f;
			m_guiData.m_ActiveBgContainer.gameObject.SetActive(false);
			m_guiData.m_ActiveBgContainer.gameObject.SetActive(true);

			Animation btnDifficultyAnim = m_guiData.m_ButtonDifficulty.GetComponent<Animation>();
			// Entering EXTRA plays the difficulty-button animation forward. Leaving a mode whose
			// difficulty collider is disabled plays it backwards from its end.
			if (_mode == MusicalData.Type.EXTRA) {
				btnDifficultyAnim["guiSelRhythmBtnDifficulty"].speed = 1.0f;
				btnDifficultyAnim.Play("guiSelRhythmBtnDifficulty");
			}
			else if (!m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled) {
				btnDifficultyAnim["guiSelRhythmBtnDifficulty"].time = btnDifficultyAnim["guiSelRhythmBtnDifficulty"].length;
				btnDifficultyAnim["guiSelRhythmBtnDifficulty"].speed = -1.0f;
				btnDifficultyAnim.Play("guiSelRhythmBtnDifficulty");
			}

			m_animation.Play("guiSelRhythm1");
			while (m_animation.isPlaying) {
				yield return null;
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_22", false);
			m_animation.Play("guiSelRhythm1_1");
			// m_currentMusicalType still holds the old mode here. No back-layer animation plays
			// when leaving EVENT, nor when leaving NORMAL while a score event is shown and SPECIAL
			// has no songs.
			if (m_currentMusicalType != MusicalData.Type.EVENT) {
				if (!isDispEventTab || m_currentMusicalType != MusicalData.Type.NORMAL || m_musicalData[MusicalData.Type.SPECIAL].getEnableMusicalNum(MusicalData.Rank.NO) > 0) {
					m_animationBack.Play(_mode == MusicalData.Type.SPECIAL ? "guiSelRhythm2" : "guiSelRhythm3");		// ノーマル⇔スペシャル
				}
			}

			// The mode switches only after the out animation, so UpdateOption and the rebuild
			// calls below see the new mode.
			m_currentMusicalType = _mode;

			UpdateOption(m_currentMusicalType);

			UpdateMusicalListByCurrentMode();
			UIScrollView scrollView = m_guiData.m_ContainerScrollView;
			// The panel is moved by index*640 and its clip offset by the opposite amount, so the
			// content stays aligned with the clipping. For index 2 that gives position 1280, clip
			// offset -1280 and spring target 1280.
			scrollView.transform.localPosition = new Vector3(0.0f, 640 * m_musicalData[m_currentMusicalType].m_currentDataIndex, 0.0f);
			scrollView.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, -640 * m_musicalData[m_currentMusicalType].m_currentDataIndex);
			m_guiData.m_SpringPanel.target.y = m_musicalData[m_currentMusicalType].m_currentDataIndex * 640;

			if (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) != 2) {
				m_guiData.m_IconSwipe.gameObject.SetActive(false);
			}

			ButtonDifficultChange();

			UpdateDrumMenu();
			UpdateAllBar();

			// The current jacket slot gets the preloaded dummy texture; every other slot is reset
			// to the placeholder and reloads later.
			ResetJacket(true);

			while (m_animation.isPlaying) {
				yield return null;
			}

			// Releases any press the scroll view was holding, then waits one frame before the
			// overlay is removed.
			m_guiData.m_ContainerScrollView.Press(false);
			yield return null;

			m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(false);
			m_guiData.m_ContainerBgGroup.alpha = 1f;

			m_step = STEP.POLLING;

		}

		/// <summary>
		/// Resets all MAX_DISP_DATA jacket slots to the placeholder texture with a loading icon.
		/// With _isCurrentDummy true, the current slot instead takes the dummy jacket's texture and
		/// hides its icon. The frame counter is reset, so the next batch loads 20 calls later.
		/// </summary>
		public void ResetJacket(bool _isCurrentDummy = true) {
			for (int i = 0; i < MAX_DISP_DATA; ++i) {
				if (i == m_currentJacketIndex && _isCurrentDummy) {
					m_guiData.m_TextureJacket[m_currentJacketIndex].mainTexture = m_guiData.m_TextureJacketDummy.mainTexture;
					m_guiData.m_LoadingIcon[m_currentJacketIndex].SetActive(false);
				}
				else {
					m_guiData.m_TextureJacket[i].mainTexture = m_dummyJacketImage;
					m_guiData.m_LoadingIcon[i].SetActive(true);
				}

				m_guiData.m_TextureJacket[i].enabled = false;
				m_guiData.m_TextureJacket[i].enabled = true;
			}
			m_jacketLoadTimeCounter = 0;
		}

		/// <summary>
		/// Shows the random song the user has just picked. It looks the song up by master id, plays
		/// its preview, loads its real jacket and fades the detail panel in. At the end it refills
		/// the EVENT slot with that song's group.
		/// </summary>
		public IEnumerator SetSelectedRandomMusical(int _masterId) {

			MasterData.PerformMst _randomMusicalMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(EventDataAccessor.Score.GetRandomMusicalMstId());
			int groupId = (_randomMusicalMst != null) ? _randomMusicalMst.perform_publicly_musical_group_mst_id : 0;

			// getIndex fills m_decideMusicalData through the ref parameter.
			m_musicalData[m_currentMusicalType].m_currentDataIndex = m_musicalData[m_currentMusicalType].getIndex(_masterId, ref m_decideMusicalData, MusicalData.Rank.NO);
			// When the picked song's group equals the random song already stored in event data,
			// nothing is animated or rewritten.
			if (m_decideMusicalData.mm_groupID == groupId) {
				yield break;
			}
			SelectorMusicalData mdata = currentMusicalData;
			m_selSoundController.RequestSound(mdata.UnionData.GetFileNamePrefix(), SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);

			/// <summary> ジャケットロード待機 //
			string jacketName = m_musicalData[m_currentMusicalType].getJacketName(m_musicalData[m_currentMusicalType].m_currentDataIndex, randomEventCheck: false);
			if (jacketName != string.Empty) {
				m_textureLoderWrapperByJacket.RequestLoad(jacketName);
			}
			while (m_textureLoderWrapperByJacket.IsLoading) {
				yield return null;
			}

			if (jacketName != string.Empty) {
				Texture jacketTexture = m_textureLoderWrapperByJacket.GetTexture(jacketName);
				if (jacketTexture != null) {
					m_guiData.m_TextureJacketDummy.mainTexture = jacketTexture;
				}
			}

			m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(true);
			m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = 0.1f;
			m_guiData.m_ContainerEffect.gameObject.SetActive(false);

			int currentDifficulty = currentMusicalData != null ? currentMusicalData.UnionData.mm_level : 0;
			m_guiData.m_SpriteDirricultyPanel.color = new Color32(0, 0, 0, 255);
			m_guiData.m_SpriteDirricultyPanel.color = new Color32(0, 0, 0, 255);

			// The fade takes MAX_MUSICAL_LEVEL_NUM steps of 0.01 s each. With 10 steps, alpha
			// rises through 0, 0.1 … 0.9, and the final values are set after the loop.
			float cnt = MusicalData.MAX_MUSICAL_LEVEL_NUM;
			Color32 onStartColor = CurrentRank.ToColor();
			m_guiData.m_LevelTweenColor.from = onStartColor;
			for (int i = 0; i < cnt; ++i) {
				float pow = i / cnt;
				m_guiData.m_TextureJacketDummy.transform.parent.GetComponent<UIPanel>().alpha = pow;
				for (int ii = 0; ii < m_guiData.m_SpritePartPanel.Length; ++ii) {
					m_guiData.m_SpritePartPanel[ii].color = new Color(1.0f, 1.0f, 1.0f, pow);
				}

				yield return new WaitForSeconds(0.01f);

				m_guiData.m_LabelCurrentTitle.text = mdata.m_mstGroup.name;
				m_guiData.m_LabelCurrentSubTitle.text = mdata.m_mstGroup.flavor_text;
				m_guiData.m_SpriteAttribute.spriteName = AttributeType2SprName(mdata.UnionData.mm_attribute);
				m_guiData.m_SpriteAttribute.gameObject.SetActive(true);
				// With pow 0.5, white channels become 127 and the reward button's gray becomes 64;
				// the alpha stays 255.
				byte whiteVal = (byte)(255f * pow);
				byte grayVal = (byte)(128f * pow);
				m_guiData.m_ButtonRewardSprite.color = new Color32(grayVal, grayVal, grayVal, 255);
				m_guiData.m_SpriteDirricultyPanel.color = new Color32((byte)(onStartColor.r * pow), (byte)(onStartColor.g * pow), (byte)(onStartColor.b * pow), 255);
				m_guiData.m_LabelCurrentSubTitle.color = new Color32(whiteVal, whiteVal, whiteVal, 255);
				m_guiData.m_SpriteAttribute.color = new Color32(whiteVal, whiteVal, whiteVal, 255);
				// One more difficulty icon is lit in each fade step.
				SetDifficultyIcon(i, currentDifficulty);
			}

			ResetJacket(true);
			AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.COMMON_SE);
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_95", false);

			m_guiData.m_SpriteDirricultyPanel.color = onStartColor;
			m_guiData.m_LabelCurrentSubTitle.color = Color.white;
			m_guiData.m_SpriteAttribute.color = Color.white;
			for (int i = 0; i < m_guiData.m_SpritePartPanel.Length; ++i) {
				m_guiData.m_SpritePartPanel[i].color = Color.white;
			}

			m_guiData.m_TextureJacketDummy.transform.parent.gameObject.SetActive(false);
			m_guiData.m_ContainerBgGroup.alpha = 1f;

			RewriteMusicalDataByRandom(_masterId);
		}

		/// <summary>
		/// Turns the scroll position into the current song and places the drum bars. It runs in
		/// POLLING every frame and after mode and unlock changes. When the index changes, the bars
		/// and detail panel are rebuilt. It also marks the opening roll as finished once the spring
		/// stops, and chooses the preview sound.
		/// </summary>
		private void UpdateDrumMenu() {

			int preDataIndex = m_musicalData[m_currentMusicalType].m_currentDataIndex;

			// Each 640-unit row maps to 48 units of bar movement, and the five bars cycle over a
			// 240-unit band.
			float offset = 640 * 0.075f;
			const int MAX = 5;

			Vector3 cpos = m_guiData.m_ContainerScrollView.transform.localPosition;
			float mv = cpos.y / 640 * offset;
			// roundMv is the nearest row number, which can be negative or exceed the song count;
			// for example, y = 1300 gives mv 97.5 and roundMv 2.
			int roundMv = (int)Mathf.Round(mv / offset);

			// Positive modulo over min(MAX_DISP_DATA, song count): row -1 with nine slots gives
			// slot 8.
			m_currentJacketIndex = (roundMv % Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum())
									+ Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum())) % Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum());

			m_musicalData[m_currentMusicalType].m_currentDataIndex = roundMv;
			int enableMusicalNum = m_musicalData[m_currentMusicalType].getEnableMusicalNum();
			// Positive modulo again, so with wrap-around scrolling row 13 of 10 songs selects
			// index 3 and row -1 selects index 9.
			m_musicalData[m_currentMusicalType].m_currentDataIndex = (m_musicalData[m_currentMusicalType].m_currentDataIndex % enableMusicalNum + enableMusicalNum) % enableMusicalNum;

			// The bar under the current row is index roundMv mod 5 for the lower set and -roundMv
			// mod 5 for the upper set; UpdateAllBar fills the bars starting from these indices.
			m_guiData.m_ContainerBTopIndex = roundMv;
			m_guiData.m_ContainerBTopIndex = (m_guiData.m_ContainerBTopIndex % MAX + MAX) % MAX;
			m_guiData.m_ContainerTBottomIndex = -roundMv;
			m_guiData.m_ContainerTBottomIndex = (m_guiData.m_ContainerTBottomIndex % MAX + MAX) % MAX;

			for (int i = 0; i < m_guiData.m_ContainerB.Length; ++i) {
				Vector3 pos = m_guiData.m_ContainerBPos[i];

				// The stored base positions are shifted permanently by 240 whenever a bar leaves
				// the band, so bars recycle as the list scrolls. The lower set shifts once per
				// call; the upper set loops until the bar is back inside the band.
				pos.y += mv;
				if (pos.y >= offset * 1) {
					m_guiData.m_ContainerBPos[i].y -= offset * MAX;
					pos = m_guiData.m_ContainerBPos[i];
					pos.y += mv;
				}
				else if (pos.y <= -(offset * 5)) {
					m_guiData.m_ContainerBPos[i].y += offset * MAX;
					pos = m_guiData.m_ContainerBPos[i];
					pos.y += mv;
				}

				// The bar for the current row is pinned at y 0 and the others are nudged down by
				// 30. In the upper set the current bar is pinned at -192 and the others are nudged
				// up by 30.
				if (m_guiData.m_ContainerBTopIndex != i) {
					pos.y -= 30;
				}
				else {
					pos.y = 0;
				}
				m_guiData.m_ContainerB[i].transform.localPosition = pos;

				Vector3 pos2 = m_guiData.m_ContainerTPos[i];
				pos2.y += mv;
				while (pos2.y >= offset * 1) {
					m_guiData.m_ContainerTPos[i].y -= offset * MAX;
					pos2 = m_guiData.m_ContainerTPos[i];
					pos2.y += mv;
				}
				while (pos2.y <= -(offset * 5)) {
					m_guiData.m_ContainerTPos[i].y += offset * MAX;
					pos2 = m_guiData.m_ContainerTPos[i];
					pos2.y += mv;
				}

				if (m_guiData.m_ContainerTBottomIndex != i) {
					pos2.y += 30;
				}
				else {
					pos2.y = -offset * 4;
				}
				m_guiData.m_ContainerT[i].transform.localPosition = pos2;

			}

			// A changed index rebuilds the bars; the tick sound plays only after the opening roll
			// has finished.
			if (preDataIndex != m_musicalData[m_currentMusicalType].m_currentDataIndex) {
				UpdateAllBar();
				if (isStartEffectFinish) {
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_08", false);
				}
			}

			if (m_guiData.m_SpringPanel.enabled) {
				m_guiData.m_ContainerEffect.gameObject.SetActive(false);
			}
			else if (m_step == STEP.POLLING && !m_isStartEffectFinish) {
				m_isStartEffectFinish = true;
				if (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) == 2) {
					m_guiData.m_IconSwipe.gameObject.SetActive(true);
				}
				return;
			}

			if (isStartEffectFinish) {
				SelectorMusicalData sData = m_musicalData[m_currentMusicalType].getData(m_musicalData[m_currentMusicalType].m_currentDataIndex, MusicalData.Rank.NO);
				// Preview music plays only in POLLING for a downloaded song outside a random
				// event. A random event plays a fixed BGM until a song is picked, then that song's
				// preview; every other case stops the sound.
				if (m_step == STEP.POLLING && sData != null && !sData.m_isNeedDownload &&
					!(m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent())) {
					m_selSoundController.RequestSound(sData.UnionData.GetFileNamePrefix(), SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
				}
				else {
					if (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent()) {
						if (EventDataAccessor.Score.GetRandomMusicalMstId() == 0) { // 未選択時
							m_selSoundController.RequestSound("bgm_dressroom01", SelRhythmSoundContoroller.SOUND_TYPE.BGM);
						}
						else {
							m_selSoundController.RequestSound(sData.UnionData.GetFileNamePrefix(), SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
						}
					}
					else {
						m_selSoundController.StopSound();
					}
				}
			}

		}

		/// <summary>
		/// Fills five bars below and five above the current row with titles and New badges, moves
		/// the cursor arrows, and redraws the detail panel. In a random event all bars are hidden.
		/// </summary>
		private void UpdateAllBar() {

			const int MAX = 5;

			// The New badge reads m_mgdBySegment[1] for EVENT songs and m_mgdBySegment[2] for the
			// other types.
			int step = m_currentMusicalType == MusicalData.Type.EVENT ? 1 : 2;

			for (int i = 0; i < MAX; ++i) {

				int index = m_musicalData[m_currentMusicalType].m_currentDataIndex + i;

				// Index current+i wraps modulo the song count only from EnableWrapNum songs up;
				// otherwise an index past the end hides the bar.
				if (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum) {
					index %= m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);
				}

				SelectorMusicalData sData = m_musicalData[m_currentMusicalType].getData(index, MusicalData.Rank.NO);
				// Starting at the top index places the current row's data on the bar
				// UpdateDrumMenu pinned at y 0.
				int sIndex = (m_guiData.m_ContainerBTopIndex + i) % MAX;

				if (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent()) {
					m_guiData.m_ContainerB[sIndex].gameObject.SetActive(false);
				} else if (sData != null) {
					m_guiData.m_LabelSubBarTitleB[sIndex].text = sData.UnionData.mm_title;
					m_guiData.m_SpriteSubBarOptionB[sIndex].gameObject.SetActive(sData.m_mgdBySegment[step].isDispNew);
					m_guiData.m_ContainerB[sIndex].gameObject.SetActive(true);
				} else if (index >= 0 && index < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) {
					sData = m_musicalData[m_currentMusicalType].getData(index, MusicalData.Rank.EASY);
					m_guiData.m_LabelSubBarTitleB[sIndex].text = (sData != null) ? sData.UnionData.mm_title : "？？？？";
					m_guiData.m_SpriteSubBarOptionB[sIndex].gameObject.SetActive(false);
					m_guiData.m_ContainerB[sIndex].gameObject.SetActive(true);
				} else {
					m_guiData.m_ContainerB[sIndex].gameObject.SetActive(false);
				}
			}

			for (int i = 0; i < MAX; ++i) {

				int index = m_musicalData[m_currentMusicalType].m_currentDataIndex - i;

				// Negative indices wrap only with wrap-around scrolling; for example, 8 songs with
				// current index 1 and i = 3 gives index 6.
				if (index < 0 && m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum) {
					index = m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) + index;
				}

				SelectorMusicalData sData = m_musicalData[m_currentMusicalType].getData(index, MusicalData.Rank.NO);
				int sIndex = (m_guiData.m_ContainerTBottomIndex + i) % MAX;

				if (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent()) {
					m_guiData.m_ContainerT[sIndex].gameObject.SetActive(false);
				} else if (sData != null) {
					if (sIndex < 0) {
						sIndex = MAX - sIndex;
					}
					m_guiData.m_LabelSubBarTitleT[sIndex].text = sData.UnionData.mm_title;
					m_guiData.m_SpriteSubBarOptionT[sIndex].gameObject.SetActive(sData.m_mgdBySegment[step].isDispNew);
					m_guiData.m_ContainerT[sIndex].gameObject.SetActive(true);
				} else if (index >= 0 && index < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) {
					sData = m_musicalData[m_currentMusicalType].getData(index, MusicalData.Rank.EASY);
					m_guiData.m_LabelSubBarTitleT[sIndex].text = (sData != null) ? sData.UnionData.mm_title : "？？？？";
					m_guiData.m_SpriteSubBarOptionT[sIndex].gameObject.SetActive(false);
					m_guiData.m_ContainerT[sIndex].gameObject.SetActive(true);
				} else {
					m_guiData.m_ContainerT[sIndex].gameObject.SetActive(false);
				}
			}

			// 残りプレイ可能数のカーソルアローを表示する //
			if (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) < EnableWrapNum) {
				m_guiData.m_ButtonCursorU.transform.localPosition = new Vector3(m_musicalData[m_currentMusicalType].m_currentDataIndex > 0 ? 0 : -2000, 0.0f, 0.0f);
				m_guiData.m_ButtonCursorD.transform.localPosition = new Vector3(m_musicalData[m_currentMusicalType].m_currentDataIndex < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) - 1 ? 0 : -2000, 0.0f, 0.0f);
			}
			else {
				m_guiData.m_ButtonCursorU.transform.localPosition = new Vector3(0, 0.0f, 0.0f);
				m_guiData.m_ButtonCursorD.transform.localPosition = new Vector3(0, 0.0f, 0.0f);
			}

			UpdateCurrentBar();
		}

		/// <summary>
		/// Places the drum on row _soundIndex. With isRolling and more than one song, it starts one
		/// row off so that POLLING can roll it in: one row below for most rows, one row above for
		/// the last. For example, with 4 songs and index 3, posY is 1280 with type 1, and POLLING
		/// then targets 1920.
		/// </summary>
		public void InitDrum(int _soundIndex, bool isRolling) {
			m_isStartEffect = true;
			m_isStartEffectFinish = false;
			UIScrollView scrollView = m_guiData.m_ContainerScrollView;
			float posY = _soundIndex * 640;
			if (isRolling && m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) > 1) {
				if (_soundIndex != m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) - 1) {
					m_startEffectType = 0;
					posY += 640;
				}
				else {
					m_startEffectType = 1;
					posY -= 640;
				}
			}
			else {
				// Without a roll the start effect is finished immediately, which lets the drum
				// snap to rows and play previews at once.
				m_isStartEffect = false;
				m_isStartEffectFinish = true;
			}
			scrollView.transform.localPosition = new Vector3(0.0f, posY, 0.0f);
			scrollView.transform.GetComponent<UIPanel>().clipOffset = new Vector2(0.0f, -posY);
			m_guiData.m_SpringPanel.target.y = posY;
			UpdateAllBar();
		}

		/// <summary>
		/// Keeps at most JACKET_LOAD_LENGTH jackets in memory around the current slot. When the
		/// slot changes, slots outside that window are reset to the placeholder. Stages 0 to 2 of
		/// m_jacketLoadStep then request the missing jackets, assign them, and unload the loader's
		/// copies.
		/// </summary>
		private void UpdateJacketImage(bool loadForce) {

			int oldIndex = m_currentJacketIndex;
			int MAX = Math.Min(MAX_DISP_DATA, m_musicalData[m_currentMusicalType].getEnableMusicalNum());

			if (oldIndex != m_oldCurrentJacketIndex) {
				// Clears the slots outside the window. With MAX 9 and old slot 4, i runs from 5 to
				// 8 and clears slots 7, 8, 0 and 1, keeping slots 2 to 6. With five or fewer slots
				// nothing is cleared.
				for (int i = JACKET_LOAD_LENGTH; i < MAX; ++i) {
					int loadIndex = (oldIndex - JACKET_LOAD_SCOPE + i + MAX) % MAX;
					if (m_guiData.m_TextureJacket[loadIndex].mainTexture != m_dummyJacketImage) {
						m_guiData.m_TextureJacket[loadIndex].mainTexture = m_dummyJacketImage;
						m_guiData.m_LoadingIcon[loadIndex].SetActive(true);
					}
				}
				m_jacketLoadTimeCounter = 0;
			}

			switch (m_jacketLoadStep) {
				case 0:
					++m_jacketLoadTimeCounter;
					// The counter is parked at 20 after a request and the test is for equality, so
					// a finished batch does not restart by itself. A new batch starts only after a
					// slot change or ResetJacket sets the counter to 0 again.
					if (m_jacketLoadTimeCounter == 20 || loadForce) {
						m_jacketLoadTimeCounter = 20;
						for (int i = 0; i < JACKET_LOAD_LENGTH; ++i) {
							int loadIndex = (oldIndex - JACKET_LOAD_SCOPE + i + MAX) % MAX;
							// Window position i maps to data index current-2+i, wrapped by the
							// song count, alongside its slot index. Only slots still showing the
							// placeholder are requested.
							int loadDataIndex = (m_musicalData[m_currentMusicalType].m_currentDataIndex - JACKET_LOAD_SCOPE + i + m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) % m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);
							if (m_guiData.m_TextureJacket[loadIndex].mainTexture == m_dummyJacketImage) {
								m_textureLoderWrapperByJacket.RequestLoad(m_musicalData[m_currentMusicalType].getJacketName(loadDataIndex));
							}
						}
						m_jacketLoadStep = 1;
					}
					break;
				case 1:
					if (!m_textureLoderWrapperByJacket.IsLoading) {
						for (int i = 0; i < JACKET_LOAD_LENGTH; ++i) {
							int loadIndex = (oldIndex - JACKET_LOAD_SCOPE + i + MAX) % MAX;
							int loadDataIndex = (m_musicalData[m_currentMusicalType].m_currentDataIndex - JACKET_LOAD_SCOPE + i + m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO)) % m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO);
							String fileName = m_musicalData[m_currentMusicalType].getJacketName(loadDataIndex);
							Texture jacketTexture = m_textureLoderWrapperByJacket.GetTexture(fileName);
							// A texture is assigned only to a slot that still shows the
							// placeholder, so slots filled earlier keep their texture.
							if (jacketTexture != null && m_guiData.m_TextureJacket[loadIndex].mainTexture == m_dummyJacketImage) {
								m_guiData.m_TextureJacket[loadIndex].mainTexture = jacketTexture;
								m_guiData.m_LoadingIcon[loadIndex].SetActive(false);
							}
						}
						// The loader's references are dropped right after assignment, and
						// UnloadUnusedAssets frees everything no longer shown. Stage 2 waits for
						// that operation before the next batch.
						m_textureLoderWrapperByJacket.UnloadAllTexture();
						m_jacketUnloadOperation = Resources.UnloadUnusedAssets();
						m_jacketLoadStep = 2;
					}
					break;
				case 2:
					if (m_jacketUnloadOperation.isDone) {
						m_jacketLoadStep = 0;
					}
					break;
			}

			m_oldCurrentJacketIndex = oldIndex;
		}

		/// <summary>
		/// Rebuilds the detail panel for the current song. It first hides the download, event-play,
		/// coming-soon, time-limit and bonus elements, then shows what fits: the download button,
		/// the event-play button, the four part panels with lock, New or rank and combo icons, or a
		/// coming-soon layout when the song has no data at this rank.
		/// </summary>
		public void UpdateCurrentBar() {
			
			Color32 diffColor = CurrentRank.ToColor();
			m_guiData.m_LevelTweenColor.from = diffColor;

			SelectorMusicalData cData = currentMusicalData;
			for (int i = 0; i < m_guiData.m_SpritePartPanel.Length; ++i) {
				m_guiData.m_SpritePartPanel[i].gameObject.SetActive(false);
			}

			m_guiData.m_ButtonDownLoad.gameObject.SetActive(false);

			m_guiData.m_ButtonEventPlay.gameObject.SetActive(false);
			m_guiData.m_SpriteComingSoon.gameObject.SetActive(false);

			m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(false);

			m_guiData.m_EventPtUp.SetActive(false);


			if (cData != null) {
				m_guiData.m_LabelCurrentTitle.text = cData.m_mstGroup.name;
				m_guiData.m_LabelCurrentSubTitle.text = cData.m_mstGroup.flavor_text;
				m_guiData.m_SpriteAttribute.spriteName = AttributeType2SprName(cData.UnionData.mm_attribute);
				m_guiData.m_SpriteAttribute.gameObject.SetActive(true);
				m_guiData.m_ButtonRewardSprite.color = Color.white;
				m_guiData.m_ButtonRewardSprite.transform.parent.GetComponent<UIButtonCustom>().enabled = true;

				for (int i = 0; i < MusicalData.MAX_MUSICAL_LEVEL_NUM; ++i) {
					SetDifficultyIcon(i, cData.UnionData.mm_level);
				}

				// 獲得PtUP＆チケットUP表示 //
				m_guiData.m_PtBoostTime.SetActive(false);
				m_guiData.m_TicketBoostTime.SetActive(false);
				// The boost panels are chosen by the player's boost id: the point boost wins over
				// the ticket boost, and UpdateBoostTime then keeps the chosen label counting down.
				if (Singleton<UserStatus>.GetInstance().playerState != null && Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId != 0) {
					if (EventDataAccessor.Common.GetEventPointBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0f) {
						m_guiData.m_PtBoostTime.SetActive(true);
						m_guiData.m_TicketBoostTime.SetActive(false);
					} else if (EventDataAccessor.Common.GetEventTicketBoost(Singleton<UserStatus>.GetInstance().playerState.eventPointBoostId) != 0f) {
						m_guiData.m_PtBoostTime.SetActive(false);
						m_guiData.m_TicketBoostTime.SetActive(true);
					}
				}

				// Four parts, matching the entries of PartIndex2Segment.
				int partNum = 4;
				if (cData.m_isNeedDownload) {
					m_guiData.m_ButtonDownLoad.gameObject.SetActive(true);
				}
				else if (m_currentMusicalType == MusicalData.Type.EVENT) {
					m_guiData.m_ButtonEventPlay.gameObject.SetActive(true);
					m_guiData.m_LabelEventPlayTicket.text = cData.UnionData.mm_needAP.ToString();
					// A random event with no song picked hides the song details behind question
					// marks, greys out and disables the reward button, and turns every level icon
					// off.
					if (EventDataAccessor.Score.IsOpenRandomEvent() && EventDataAccessor.Score.GetRandomMusicalMstId() == 0) {
						m_guiData.m_SpriteAttribute.gameObject.SetActive(false);
						m_guiData.m_LabelCurrentTitle.text = "？？？？";
						m_guiData.m_LabelCurrentSubTitle.text = "？？？？？？？？";
						m_guiData.m_ButtonRewardSprite.color = Color.gray;
						m_guiData.m_ButtonRewardSprite.transform.parent.GetComponent<UIButtonCustom>().enabled = false;
						for (int i = 0; i < m_guiData.m_SpriteLevelIcon.Length; ++i) {
							m_guiData.m_SpriteLevelIcon[i].transform.GetSafeComponent<SelRhythmLevelIcon>().SetState(SelRhythmLevelIcon.State.Off, CurrentRank);
						}
					}
				}
				else {
					for (int i = 0; i < m_guiData.m_SpritePartPanel.Length; ++i) {
						m_guiData.m_SpritePartPanel[i].gameObject.SetActive(true);
					}

					for (int i = 0; i < partNum; ++i) {
						MusicalGameData mgd = cData.m_mgdBySegment[(int)PartIndex2Segment[i]];
						// A part counts as locked while its play status is LOCK or while it is
						// still waiting in the unlock list; the unlock effect refreshes this panel
						// after removing it.
						if (mgd.md_playStatus == MusicalData.PlayStatus.LOCK || RhythmRamData.GetInstance().openMusicalDataList.Find(item => item.mm_mstID == mgd.mm_mstID) != null) {
							m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(true);
							m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(false);
							m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
						}
						else if (mgd.isDispNew) {
							m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
							m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(true);
						}
						else {
							m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(false);
							m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(false);
							m_guiData.m_SpriteRank[i].gameObject.SetActive(true);
							// A cleared part shows its clear-rank sprite; the combo icon appears
							// only for full or perfect combos.
							m_guiData.m_SpriteRank[i].spriteName = ClearRankType2SprName(mgd.md_clearRank);
							m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(true);
							if (mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL) {
								m_guiData.m_SpritePartOption[i, 1].spriteName = "cmn_fcombo_icon";
							}
							else if (mgd.md_comboStatus == MusicalData.ComboStatus.ACHIEVED_PERFECT) {
								m_guiData.m_SpritePartOption[i, 1].spriteName = "cmn_pcombo_icon";
							}
							else {
								m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
							}
						}

						m_guiData.m_LabelAP[i].text = "AP:" + mgd.mm_needAP;
					}

					// The bonus badge appears during an event when the drama bonus ratio for this
					// song is above 1.
					if (EventDataAccessor.Common.isEventEnable == true &&
						EventDataAccessor.Drama.MusicalMstId2BonusRatio(cData.UnionData) > 1f) {

						m_guiData.m_EventPtUp.SetActive(true);
					}

				}

				MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelDifficultyRank, CurrentRank);

				// The play count is the full segment's total clears.
				m_guiData.m_LabelPlayNum.text = cData.m_mgdBySegment[(int)MusicalData.Segment.FULL].md_totalClearNum + "次";

				m_guiData.m_SpriteDirricultyPanel.color = CurrentRank.ToColor();

				string timeLimitStr = string.Empty;
				// The returned flag is not used here; only the text written through ref decides
				// whether the time-limit label appears.
				MusicalGameUtill.IsEnableByTime(cData.UnionMstData, ref timeLimitStr);
				if (timeLimitStr != string.Empty) {
					m_guiData.m_LabelTimeLimit.text = timeLimitStr;
					m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(true);
				} else {
					m_guiData.m_LabelTimeLimit.transform.parent.gameObject.SetActive(false);
				}
			}
			else {
				// Fallback for a song with no data at this rank: titles come from the EASY entry
				// when there is one, the coming-soon sprite appears only then, and all four parts
				// show as locked.
				cData = m_musicalData[m_currentMusicalType].getData(m_musicalData[m_currentMusicalType].m_currentDataIndex, MusicalData.Rank.EASY);
				m_guiData.m_LabelCurrentTitle.text = (cData != null) ? cData.UnionData.mm_title : "？？？？";
				m_guiData.m_SpriteDirricultyPanel.color = CurrentRank.ToColor();
				m_guiData.m_LabelCurrentTitle.text = (cData != null) ? cData.m_mstGroup.name : "？？？？";
				m_guiData.m_LabelCurrentSubTitle.text = (cData != null) ? cData.m_mstGroup.flavor_text : "？？？？？？？？";
				if (cData != null) {
					m_guiData.m_SpriteAttribute.spriteName = AttributeType2SprName(cData.UnionData.mm_attribute);
				}

				MusicalGameUtill.SetupUILabelByRank(m_guiData.m_LabelDifficultyRank, CurrentRank);

				for (int i = 0; i < m_guiData.m_SpriteLevelIcon.Length; ++i) {
					m_guiData.m_SpriteLevelIcon[i].transform.GetSafeComponent<SelRhythmLevelIcon>().SetState(SelRhythmLevelIcon.State.Off, CurrentRank);
				}

				if (cData != null) {
					m_guiData.m_SpriteComingSoon.gameObject.SetActive(true);
				}
				m_guiData.m_ButtonRewardSprite.color = Color.gray;
				int partNum = 4;
				for (int i = 0; i < partNum; ++i) {
					m_guiData.m_SpritePartOption[i, 0].gameObject.SetActive(true);
					m_guiData.m_SpritePartOption[i, 1].gameObject.SetActive(false);
					m_guiData.m_SpritePartOption[i, 2].gameObject.SetActive(false);
					m_guiData.m_SpriteRank[i].gameObject.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Asks for confirmation before downloading; the positive button is the second entry, which
		/// OnClickDownloadDialog checks as index 1.
		/// </summary>
		public void OnClickDownloadButton() {
			List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
			list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));

			m_cmnDialog.Open("下載樂曲資料", "將會下載樂曲資料。\n確認執行嗎？", list, false, OnClickDownloadDialog, null, new Vector2(680f, 300f));
		}

		private void OnClickDownloadDialog(int idx) {
			if (idx == 1) {
				SelectorMusicalData cData = currentMusicalData;
				if (cData.m_isNeedDownload) {
					// playMusicalId is what SetupMusicalGameData reads to preselect a song, so
					// coming back from the download screen selects this song again.
					RhythmRamData.GetInstance().playMusicalId = cData.UnionData.mm_mstID;
					selMusicalManager.GoToDonwLoad();
				}
				else {
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("下載樂曲資料", "無法下載。\n請重新點選下載。", list, false, OnClickDownloadDialog, null, new Vector2(680f, 300f));
				}
			}
		}

		/// <summary>
		/// Maps a tapped object's name to an index. Part panels map to 0–3, the event-play button
		/// to 3 (the full-song part), the reward detail button to 5, the ranking button to 6, and
		/// unknown names to -1.
		/// </summary>
		private int ButtonName2PartIndex(string name) {

			int idx = -1;

			switch (name) {
				case "SpritePartPanel0":
					idx = 0;
					break;
				case "SpritePartPanel1":
					idx = 1;
					break;
				case "SpritePartPanel2":
					idx = 2;
					break;
				case "SpritePartPanel3":
					idx = 3;
					break;
				case "ButtonEventPlay3":
					idx = 3;
					break;
				case "ButtonReward_5":
					idx = 5;
					break;
				case "ButtonRanking":
					idx = 6;
					break;
			}

			return idx;

		}

		/// <summary>
		/// Requests the ranking list for the song's m_mgdBySegment[1] ranking id, waits one frame
		/// at a time until the request manager is idle, then opens the reward window with its final
		/// flag set to true.
		/// </summary>
		private IEnumerator LoadRankingData( SelectorMusicalData _smdata, int _part, bool _eventFlag  ) {
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalRankingList( _smdata.m_mgdBySegment[1].md_ranking_manager_id, true, true, true );
			while( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ){
				yield return null;
			}

			m_selRhythmReward.OpenWindow( _smdata, _part, _eventFlag, true );
		}

		/// <summary>
		/// Opens the reward window for the part under the pointer. A full-song part with a ranking
		/// id loads ranking data first; other parts open directly. A song with no data at this rank
		/// shows a not-yet-open dialog instead.
		/// </summary>
		public void ButtonOpenRewardWindow() {

			if (UICamera.hoveredObject != null) {

				SelectorMusicalData cData = currentMusicalData;
				if (cData != null) {
					int idx = ButtonName2PartIndex(UICamera.hoveredObject.name);
					if (idx >= 0) {
						bool isEventMode = (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);

						// The reward controller's detail button is checked as the full-song part
						// (index 3).
						int seg = (idx == SelRhythmRewardController.DetailButton) ? 3 : idx;

						if( PartIndex2Segment[seg] == MusicalData.Segment.FULL &&
							cData.m_mgdBySegment[(int)MusicalData.Segment.FULL] != null &&
							cData.m_mgdBySegment[(int)MusicalData.Segment.FULL].md_ranking_manager_id != 0 ){
							
							StartCoroutine( LoadRankingData(cData, idx, isEventMode) );
						}else{
							m_selRhythmReward.OpenWindow( cData, idx, isEventMode );
						}
					}
				}
				else {
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("尚未開放", "本曲目尚未開放。\n請耐心等待情報公開！", list, false, null, null, new Vector2(800f, 300f));
				}
			}
		}

		/// <summary>
		/// Opens the ranking window for the hovered control with the current song; it does nothing
		/// when no song data exists at this rank.
		/// </summary>
		public void ButtonOpenRankingWindow() {

			if (UICamera.hoveredObject != null) {

				SelectorMusicalData cData = currentMusicalData;
				if (cData != null) {
					int idx = ButtonName2PartIndex(UICamera.hoveredObject.name);
					if (idx >= 0) {
						bool isEventMode = (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE);
						m_selRhythmRanking.OpenWindow(cData, idx, isEventMode);
					}
				}
			}
		}

		/// <summary>
		/// Validates the chosen part and either explains why it cannot be played or leaves for the
		/// next scene. The checks run in order: lock, availability period, event tickets, maximum
		/// AP, current AP. A song needing more than the maximum AP is rejected before recovery is
		/// offered. m_decideMusicalData is set even when a check fails.
		/// </summary>
		public void ButtonDecideMusical() {

			// 表示が完了していないくて、長押しで送られると不正になるのでガード
			if( UIButtonCustom.current == null ){
				return;
			}

			int idx = ButtonName2PartIndex(UIButtonCustom.current.transform.name);
			SelectorMusicalData cData = currentMusicalData;
			if (cData != null && idx >= 0) {
				string LimitTimeStr = string.Empty;
				MusicalGameData mgd = cData.m_mgdBySegment[(int)PartIndex2Segment[idx]];
				MasterData.PerformMst mst = cData.m_mstBySegment[(int)PartIndex2Segment[idx]];
				m_decideMusicalData = mgd;
				if (mgd.md_playStatus == MusicalData.PlayStatus.LOCK) {
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("解鎖條件", Utility.ColorDefaultTextStr + mgd.mm_unlockText, list, false, null, Color.white, new Vector2(800f, 300f));
				}
				else if (!MusicalGameUtill.IsEnableByTime(mst, ref LimitTimeStr)) {
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("不在可使用期間", "本曲目因不在可使用期間\n故無法PLAY。", list, false, null, null, new Vector2(680f, 300f));
				}
				else if (m_currentMusicalType == MusicalData.Type.EVENT && mgd.mm_needAP > EventDataAccessor.Score.UserTicketNum) {
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("注意", "PLAY所需票券數不足。\n\n進行一般曲目或特別曲目的PLAY就可以得到票券", list, false, null);
				}
				else if (Singleton<UserStatus>.GetInstance().playerState != null && mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.localSp &&
					mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.SpMax && m_currentMusicalType != MusicalData.Type.EVENT) {
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_cmnDialog.Open("最大ＡＰ不足", Utility.ColorDefaultTextStr + "要PLAY本曲目必須要有\nＡＰ" + mgd.mm_needAP + " 才行", list, false, null, Color.white, new Vector2(670f, 300f));
				}
				else if (m_tutorialMode != 2 && Singleton<UserStatus>.GetInstance().playerState != null && mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.localSp &&
						m_currentMusicalType != MusicalData.Type.EVENT) {
					// A player holding recovery items chooses between jewels and an item on the
					// second dialog; otherwise the jewel dialog opens directly. Either way
					// INFO_BY_STAMINA keeps input blocked until a callback ends it.
					if (Singleton<UserStatus>.GetInstance().GetItemStockNumByType(ItemData.TYPE.HEAL) != 0) {
						List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
						list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使用夢石恢復"));
						list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "使用AP恢復藥恢復"));
						m_cmnDialog2.Open("ＡＰ不足", Utility.ColorDefaultTextStr + "請選擇恢復AP的方法\n\n\n\n", list, true, StaminaRecoveryCallBack, Color.white);
					}
					else {
						OpenStaminaRecoveryWindowByStone();
					}
					m_step = STEP.INFO_BY_STAMINA;
				}
				else {
					// EFFECT_WAIT blocks input during the scene change; OnEnable turns it back
					// into POLLING if the screen becomes active again.
					m_step = STEP.EFFECT_WAIT;
					if (m_currentMusicalType == MusicalData.Type.EVENT) {
						if (EventDataAccessor.Score.IsOpenRandomEvent()) {
							selMusicalManager.GoToRandomMusicalSelect();
						} else {
							selMusicalManager.GoToCasting();
						}
					}
					else {
						selMusicalManager.GoToFriend();
					}
				}
			}
		}

		/// <summary>
		/// Answers the jewel-or-item choice: -1 returns to polling, 1 opens the item dialog (whose
		/// callback returns to polling), and any other value goes to the jewel dialog.
		/// </summary>
		public void StaminaRecoveryCallBack(int idx) {
			if (idx == -1) {
				m_step = STEP.POLLING;
			}
			else if (idx == 1) {
				m_itemUseDialog.Open("ＡＰ恢復", "要使用[FB60AA]ＡＰ恢復藥[343434]嗎？", "ＡＰ恢復了！", ItemData.TYPE.HEAL,
					ItemUseCallBack);
			}
			else {
				OpenStaminaRecoveryWindowByStone();
			}
		}

		/// <summary>
		/// With enough jewels the dialog offers to spend them through StoneUseCallBack; otherwise
		/// it offers the shop through StoneBuyCallBack.
		/// </summary>
		private void OpenStaminaRecoveryWindowByStone() {

			if (Singleton<UserStatus>.GetInstance().playerState.jewel >= m_apRecoveryJewelNum) {
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "使用"));

				m_cmnDialog.Open("ＡＰ不足", Utility.ColorDefaultTextStr + "夢石" + Utility.ColorStoneTextStr + m_apRecoveryJewelNum + "個" + Utility.ColorDefaultTextStr + " 使用\n就能恢復全部ＡＰ。\n\n持有夢石：" + Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個", list, false, StoneUseCallBack, Color.white);
			}
			else {
				List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
				list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.PURCHASE, "購買"));
				m_cmnDialog.Open("ＡＰ不足", Utility.ColorDefaultTextStr + "夢石" + Utility.ColorStoneTextStr + m_apRecoveryJewelNum + "個" + Utility.ColorDefaultTextStr + " 使用\n就能恢復全部ＡＰ。\n\n要購買夢石嗎？\n\n持有夢石：" + Utility.ColorStoneTextStr + Singleton<UserStatus>.GetInstance().playerState.jewel + "個", list, false, StoneBuyCallBack, Color.white);
			}
		}

		/// <summary>
		/// Index 1 is the second button, the one that spends jewels. AP is stored first for the
		/// result dialog, then the heal and player-basic requests are sent, and INFO_BY_STAMINA
		/// shows the outcome once both are done.
		/// </summary>
		public void StoneUseCallBack(int idx) {
			if (idx == 1) {
				m_preSp = Singleton<UserStatus>.GetInstance().playerState.localSp;
				MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina();
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
				isRequestHealStamina = true;
			}
			else {
				m_step = STEP.POLLING;
			}
		}

		public void StoneUseFinishCallBack(int idx) {
			m_step = STEP.POLLING;
		}

		/// <summary>
		/// Both answers return to polling; index 1 also opens the shop dialog under the menu
		/// display.
		/// </summary>
		public void StoneBuyCallBack(int idx) {
			if (idx == 1) {
				m_menuDisp.transform.FindChild("ShopDialog").gameObject.SetActive(true);
				m_step = STEP.POLLING;
			}
			else {
				m_step = STEP.POLLING;
			}
		}

		public void ItemUseCallBack() {

			m_step = STEP.POLLING;
		}

		/// <summary>
		/// Moves to the next rank that has songs, cycling through the ranks. From EASY with NORMAL
		/// empty and HARD filled it lands on HARD; after a full cycle it falls back to the current
		/// rank. The button stays disabled and the step stays EFFECT_WAIT until ChangeRank
		/// finishes.
		/// </summary>
		public void ButtonChangeDifficulty() {

			MusicalData.Rank targetRank = m_musicalData[m_currentMusicalType].m_currentRankIndex.Next();
			while (m_musicalData[m_currentMusicalType].getEnableMusicalNum(targetRank) == 0) {
				targetRank = targetRank.Next();
				if (targetRank == m_musicalData[m_currentMusicalType].m_currentRankIndex) {
					Debug.LogError("指定曲目類型裡沒有任何曲目");
					break;
				}
			}
			m_musicalData[m_currentMusicalType].m_currentRankIndex = targetRank;

			ButtonDifficultChange();
			m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled = false;
			m_step = STEP.EFFECT_WAIT;

			// Starting the coroutine by name lets the string form of StopCoroutine cancel a
			// ChangeRank that is still running.
			StopCoroutine("ChangeRank");
			StartCoroutine("ChangeRank");
		}

		/// <summary>
		/// Animates a difficulty change. The part panels and the coming-soon sprite are cloned
		/// before the panel is rebuilt, so the clones show the old rank. The real widgets start 130
		/// units to the left. Both slide right in MAX_MUSICAL_LEVEL_NUM steps while the real
		/// widgets fade in and the clones fade out; then the clones are destroyed and input
		/// returns.
		/// </summary>
		private IEnumerator ChangeRank() {

			m_guiData.m_ContainerEffect.gameObject.SetActive(false);
			float offset = 130.0f;
			foreach (UIWidget widget in m_guiData.m_SpritePartPanel) {
				GameObject go = (GameObject)GameObject.Instantiate(widget.gameObject);
				go.transform.parent = widget.transform.parent;
				dummyList.Add(go.transform.GetComponent<UIWidget>());
				go.transform.localPosition = widget.transform.localPosition;
				go.transform.localScale = widget.transform.localScale;
			}
			{
				GameObject go = (GameObject)GameObject.Instantiate(m_guiData.m_SpriteComingSoon.gameObject);
				go.transform.parent = m_guiData.m_SpriteComingSoon.transform.parent;
				dummyList.Add(go.transform.GetComponent<UIWidget>());
				go.transform.localPosition = m_guiData.m_SpriteComingSoon.transform.localPosition;
				go.transform.localScale = m_guiData.m_SpriteComingSoon.transform.localScale;
			}

			foreach (UIWidget widget in m_guiData.m_SpritePartPanel) {
				widget.transform.localPosition -= new Vector3(offset, 0.0f, 0.0f);
			}
			m_guiData.m_SpriteComingSoon.transform.localPosition -= new Vector3(offset, 0.0f, 0.0f);
			int currentDifficulty = currentMusicalData != null ? currentMusicalData.UnionData.mm_level : 0;
			Color32 rewardBtnColor = currentMusicalData != null ? Color.white : Color.gray;
			// With no random song picked, no difficulty icons light up and the reward button stays
			// grey.
			if (m_currentMusicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent() && EventDataAccessor.Score.GetRandomMusicalMstId() == 0) {
				currentDifficulty = 0;
				rewardBtnColor = Color.gray;
			}
			Color32 diffColor = CurrentRank.ToColor();
			m_guiData.m_SpriteDirricultyPanel.color = new Color32(0, 0, 0, 255);
			// Redraws the bars and detail panel for the new rank while the clones still show the
			// old one.
			UpdateAllBar();
			for (int i = 0; i < m_guiData.m_SpriteLevelIcon.Length; ++i) {
				m_guiData.m_SpriteLevelIcon[i].transform.GetSafeComponent<SelRhythmLevelIcon>().SetState(SelRhythmLevelIcon.State.Off, CurrentRank);
			}
			m_guiData.m_SpriteDirricultyPanel.color = new Color32(0, 0, 0, 255);
			float cnt = MusicalData.MAX_MUSICAL_LEVEL_NUM;
			Color32 onStartColor = CurrentRank.ToColor();
			m_guiData.m_LevelTweenColor.from = onStartColor;
			// The difficulty icons light up in a separate coroutine at 0.02 s per icon, alongside
			// the 0.01 s slide steps below.
			StartCoroutine(SetDifficultyIconByAnime(currentDifficulty));
			for (int i = 0; i < cnt; ++i) {
				float pow = i / cnt;
				for (int ii = 0; ii < m_guiData.m_SpritePartPanel.Length; ++ii) {
					// With 10 steps each step moves 13 units, so after the loop the widgets are
					// back at their original positions.
					m_guiData.m_SpritePartPanel[ii].transform.localPosition += new Vector3(offset / cnt, 0.0f, 0.0f);
					m_guiData.m_SpritePartPanel[ii].color = new Color(1.0f, 1.0f, 1.0f, pow);
				}

				m_guiData.m_SpriteComingSoon.transform.localPosition += new Vector3(offset / cnt, 0.0f, 0.0f);
				m_guiData.m_SpriteComingSoon.color = new Color(1.0f, 1.0f, 1.0f, pow);

				for (int ii = 0; ii < dummyList.Count; ++ii) {
					dummyList[ii].transform.localPosition += new Vector3(offset / cnt, 0.0f, 0.0f);
					dummyList[ii].color = new Color(1.0f, 1.0f, 1.0f, 1 - pow);
				}

				yield return new WaitForSeconds(0.01f);

				m_guiData.m_ButtonRewardSprite.color = new Color32((byte)(rewardBtnColor.r * pow), (byte)(rewardBtnColor.g * pow), (byte)(rewardBtnColor.b * pow), 255);
				m_guiData.m_SpriteDirricultyPanel.color = new Color32((byte)(diffColor.r * pow), (byte)(diffColor.g * pow), (byte)(diffColor.b * pow), 255);
				m_guiData.m_LabelCurrentSubTitle.color = new Color32((byte)(255f * pow), (byte)(255f * pow), (byte)(255f * pow), 255);
				m_guiData.m_SpriteAttribute.color = new Color32((byte)(255f * pow), (byte)(255f * pow), (byte)(255f * pow), 255);

			}

			m_guiData.m_SpriteDirricultyPanel.color = onStartColor;
			m_guiData.m_LabelCurrentSubTitle.color = Color.white;
			m_guiData.m_ButtonRewardSprite.color = rewardBtnColor;
			m_guiData.m_SpriteAttribute.color = Color.white;
			for (int i = 0; i < m_guiData.m_SpritePartPanel.Length; ++i) {
				m_guiData.m_SpritePartPanel[i].color = Color.white;
			}
			for (int i = 0; i < dummyList.Count; ++i) {
				Destroy(dummyList[i].gameObject);
			}
			dummyList.Clear();

			m_guiData.m_ButtonDifficulty.GetComponent<BoxCollider>().enabled = true;

			// Polling resumes first; the tutorial checks below may switch straight back to
			// TUTORIAL_WAIT.
			m_step = STEP.POLLING;

			if (m_tutorialMode == 2) {
				// Reaching HARD during the explanation step shows message 6 and moves to
				// SELECT_DIFFICULT. Reaching EASY during SELECT_PARTS lets Update enable part
				// panel 0.
				if (m_musicalData[m_currentMusicalType].m_currentRankIndex == MusicalData.Rank.HARD && m_tutorialStep == TUTORIALSTEP.EXPLAN_DIFFICULT) {
					m_selRhythmTutorial.RequestMeaage(6);

					m_selRhythmTutorial.m_emphasisSprite[8].SetActive(false);
					m_tutorialStep = TUTORIALSTEP.SELECT_DIFFICULT;
					m_step = STEP.TUTORIAL_WAIT;
				} else if (m_musicalData[m_currentMusicalType].m_currentRankIndex == MusicalData.Rank.EASY && m_tutorialStep == TUTORIALSTEP.SELECT_PARTS) {
					m_step = STEP.TUTORIAL_WAIT;
				}
			}

		}

		/// <summary>
		/// Lights the difficulty icons one by one, 0.02 s apart.
		/// </summary>
		private IEnumerator SetDifficultyIconByAnime(int _level) {

			for (int i = 0; i < MusicalData.MAX_MUSICAL_LEVEL_NUM; ++i) {
				yield return new WaitForSeconds(0.02f);
				SetDifficultyIcon(i, _level);
			}

		}

		/// <summary>
		/// Colours the difficulty button with the current rank's colour, either as a 0.2 s tween or
		/// immediately.
		/// </summary>
		public void ButtonDifficultChange(bool _isTween = true) {

			UISprite buttonDifficultSprite = m_guiData.m_ButtonDifficultyColor.GetComponent<UISprite>();
			if (_isTween) {
				TweenColor.Begin(m_guiData.m_ButtonDifficultyColor, 0.2f, m_musicalData[m_currentMusicalType].m_currentRankIndex.ToColor());
			}
			else {
				buttonDifficultSprite.color = m_musicalData[m_currentMusicalType].m_currentRankIndex.ToColor();
			}

		}

		/// <summary>
		/// Sets the icon for difficulty step _index. The icon array covers half the steps, so steps
		/// in the upper half reuse the same sprites as big icons. With a count of 10 and level 7,
		/// steps 0–4 light sprites 0–4 small, steps 5 and 6 turn sprites 0 and 1 big, and sprites
		/// 2–4 stay small.
		/// </summary>
		private void SetDifficultyIcon(int _index, int _level) {

			bool upFlag = (_index >= MusicalData.MAX_MUSICAL_LEVEL_NUM / 2);
			int index = (upFlag) ? _index - MusicalData.MAX_MUSICAL_LEVEL_NUM / 2 : _index;
			SelRhythmLevelIcon topSprite = m_guiData.m_SpriteLevelIcon[index].transform.GetSafeComponent<SelRhythmLevelIcon>();

			if (_level > _index) {
				if (upFlag) {
					topSprite.SetState(SelRhythmLevelIcon.State.OnBig, CurrentRank);
				}
				else {
					topSprite.SetState(SelRhythmLevelIcon.State.OnSmall, CurrentRank);
				}
			}
			else {
				// An unlit upper-half step leaves its sprite as it is, so a small icon set by the
				// lower half is not turned off.
				if (!upFlag) {
					topSprite.SetState(SelRhythmLevelIcon.State.Off, CurrentRank);
				}
			}
		}

		public void ButtonOpenModeSelector() {
		}

		/// <summary>
		/// A mode change is accepted only while polling; CHANGE_MODE blocks further input until
		/// MusicalChangeModeEffect returns to POLLING.
		/// </summary>
		public void ButtonChangeMode(ModeParameter _param) {
			if (m_step == STEP.POLLING) {
				m_step = STEP.CHANGE_MODE;
				m_selRhythmModeSelector.Mode = _param.Mode;
				StartCoroutine(MusicalChangeModeEffect(_param.Mode));
			}
		}

		public void ButtonUDCursor() {

			SpringPanel sp = m_guiData.m_SpringPanel;
			// Rounds the spring target to a whole row before stepping one row. The ±3 absorbs
			// float drift, and integer division truncates toward zero; for example, 1279.6 becomes
			// 1282, then 1280, and the down button gives 1920.
			int target = (int)(sp.target.y + (sp.target.y >= 0f ? 3 : -3));
			target = target / 640 * 640;
			target += ((UIButtonCustom.current).name == "ButtonCursorD") ? 640 : -640;

			// Without wrap-around, a target outside rows 0 to count-1 is ignored.
			if (m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) >= EnableWrapNum || (target >= 0 && target < m_musicalData[m_currentMusicalType].getEnableMusicalNum(MusicalData.Rank.NO) * 640)) {
				sp.target.y = target;
				sp.enabled = true;
			}
		}

		public void ButtonEventBanner() {
			if (m_infoList != null && m_infoList.Count >= 1) {
				if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost) {
					return;
				}
				// The button's object name is the banner index written by SetupMusicalGameData.
				int index = int.Parse(UIButton.current.transform.name);
				Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
				switch ((PlayerData.BannerInfo.SCENE_ID)m_infoList[index].scene_id) {
					case PlayerData.BannerInfo.SCENE_ID.REWARD_QUEST:
						m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.REWARD_QUEST);
						break;
					case PlayerData.BannerInfo.SCENE_ID.EVENT_TOP:
						// The event-top banner opens the event top scene that matches the event's
						// config type.
						switch (EventDataAccessor.Common.configType) {
							case EventDataAccessor.ConfigType.SCORE:
								m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SCORE);
								break;
							case EventDataAccessor.ConfigType.DRAMA:
								m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_DRAMA);
								break;
							case EventDataAccessor.ConfigType.THEATER:
								m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.EVENT_TOP_SNS);
								break;
						}
						break;
					case PlayerData.BannerInfo.SCENE_ID.GACHA:
						m_menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
						break;
				}
			}
		}

		/// <summary>
		/// Sprite name for a card attribute; any attribute not listed gets the story icon.
		/// </summary>
		public static string AttributeType2SprName(CardData.ATTRIBUTE type) {
			switch (type) {
				case CardData.ATTRIBUTE.ALL:
					return "common_all_icon";
				case CardData.ATTRIBUTE.MUSIC:
					return "common_music_icon";
				case CardData.ATTRIBUTE.DANCE:
					return "common_dance_icon";
				default:
					return "common_story_icon";
			}
		}

		/// <summary>
		/// Sprite name for a clear rank; any rank not listed gets the D sprite.
		/// </summary>
		public static string ClearRankType2SprName(MusicalData.ClearType type) {
			switch (type) {
				case MusicalData.ClearType.S:
					return "musical_select_rank_s";
				case MusicalData.ClearType.A:
					return "musical_select_rank_a";
				case MusicalData.ClearType.B:
					return "musical_select_rank_b";
				case MusicalData.ClearType.C:
					return "musical_select_rank_c";
				default:
					return "musical_select_rank_d";
			}
		}

		/// <summary>
		/// Sprite name for a difficulty rank in pattern 0 or 1; any other rank or pattern returns
		/// an empty string.
		/// </summary>
		public static string RankType2SprName(MusicalData.Rank type, int pattern) {

			switch (pattern) {
				case 0:
					switch (type) {
						case MusicalData.Rank.EASY:
							return "star_easy";
						case MusicalData.Rank.NORMAL:
							return "star_normal";
						case MusicalData.Rank.HARD:
							return "star_hard";
						default:
							break;
					}
					break;
				case 1:
					switch (type) {
						case MusicalData.Rank.EASY:
							return "text_easy_difficulty";
						case MusicalData.Rank.NORMAL:
							return "text_normal_difficulty";
						case MusicalData.Rank.HARD:
							return "text_hard_difficulty";
						default:
							break;
					}
					break;
			}
			return string.Empty;
		}

		/// <summary>
		/// Song table for one mode. Each rank has an array of MAX_DATA slots indexed by song
		/// position. Counts are kept per rank, and under Rank.NO as the number of distinct song
		/// groups. m_currentRankIndex and m_currentDataIndex hold the mode's current selection.
		/// </summary>
		public class SelectorModeData {

			private Dictionary<MusicalData.Rank, SelectorMusicalData[]> m_data = new Dictionary<MusicalData.Rank, SelectorMusicalData[]>();
			private Dictionary<MusicalData.Rank, int> m_enableMusicalNum = new Dictionary<MusicalData.Rank, int>();
			private Dictionary<int, bool> m_musicalGroupIdNewDict = new Dictionary<int, bool>();

			public int m_currentDataIndex;
			private MusicalData.Type m_musicalType;
			public MusicalData.Rank m_currentRankIndex = MusicalData.Rank.EASY;

			public SelectorModeData(MusicalData.Type _type) {

				m_musicalType = _type;

				// The Rank.NO count is added separately; this works only if MusicalData.Ranks does
				// not contain NO, since Add throws on a duplicate key.
				m_enableMusicalNum.Add(MusicalData.Rank.NO, 0);
				foreach (MusicalData.Rank mr in MusicalData.Ranks) {
					m_data.Add(mr, new SelectorMusicalData[MAX_DATA]);
					m_enableMusicalNum.Add(mr, 0);
				}
			}

			/// <summary>
			/// Unlike getData, this indexer has no bounds check, so an out-of-range current index
			/// throws.
			/// </summary>
			public SelectorMusicalData currentData {
				get {
					return m_data[m_currentRankIndex][m_currentDataIndex];
				}
			}

			/// <summary>
			/// Rank.NO means the mode's current rank; an index outside the array returns null
			/// rather than throwing.
			/// </summary>
			public SelectorMusicalData getData(int _dataIndex, MusicalData.Rank _rankIndex = MusicalData.Rank.NO) {
				MusicalData.Rank index = (_rankIndex == MusicalData.Rank.NO) ? m_currentRankIndex : _rankIndex;
				if (m_data[index].Length <= _dataIndex || _dataIndex < 0) {
					return null;
				}
				return m_data[index][_dataIndex];
			}

			/// <summary>
			/// Every call raises the rank's count, even when it overwrites a slot that was already
			/// filled.
			/// </summary>
			public void setData(int _dataIndex, MusicalData.Rank _rankIndex, SelectorMusicalData _data) {
				m_data[_rankIndex][_dataIndex] = _data;
				incEnableMusicalNum(_rankIndex);
			}

			/// <summary>
			/// Returns the first slot index holding a segment with the given master id, or -1. MAX
			/// searches every rank in turn, NO searches the current rank, and any other rank
			/// searches only that rank. _data receives the matching segment and is left unchanged
			/// when nothing matches.
			/// </summary>
			public int getIndex(int _masterId, ref MusicalGameData _data, MusicalData.Rank _rank = MusicalData.Rank.NO) {
				int index = -1;
				if (_rank == MusicalData.Rank.MAX) {
					foreach (MusicalData.Rank mr in MusicalData.Ranks) {
						index = getIndexWithSelectors(m_data[mr], _masterId, ref _data);
						if (index != -1) {
							break;
						}
					}
				}
				else {
					MusicalData.Rank index2 = (_rank == MusicalData.Rank.NO) ? m_currentRankIndex : _rank;
					index = getIndexWithSelectors(m_data[index2], _masterId, ref _data);
				}

				return index;
			}

			private int getIndexWithSelectors(SelectorMusicalData[] _selectors, int _masterId, ref MusicalGameData _data) {

				// Relies on every array having MAX_DATA entries, which the constructor guarantees.
				for (int i = 0; i < MAX_DATA; ++i) {
					if (_selectors[i] != null) {
						foreach (MusicalGameData mgd in _selectors[i].m_mgdBySegment) {
							if (mgd != null && mgd.mm_mstID == _masterId) {
								_data = mgd;
								return i;
							}
						}
					}
				}
				return -1;
			}

			/// <summary>
			/// Always reads the mode's current rank. An unselected random event returns the event's
			/// random jacket name when randomEventCheck is true; an index outside the array or an
			/// empty slot returns an empty string. With no host or the test flag set, the song's
			/// dummy jacket file is requested.
			/// </summary>
			public string getJacketName(int dataIndex, bool randomEventCheck = true) {

				// ランダムでデフォルト画像を返す
				if (randomEventCheck &&
					m_musicalType == MusicalData.Type.EVENT &&
					EventDataAccessor.Score.IsOpenRandomEvent() &&
					EventDataAccessor.Score.GetRandomMusicalMstId() == 0) {

					return EventDataAccessor.Score.GetRandomJacketName();
				}
				if (m_data[m_currentRankIndex].Length <= dataIndex || dataIndex < 0) {
					return string.Empty;
				}
				if (m_data[m_currentRankIndex][dataIndex] == null ||
					m_data[m_currentRankIndex][dataIndex].UnionData == null) {

					return string.Empty;
				}

				return m_data[m_currentRankIndex][dataIndex].UnionData.GetJacketFileName(MonoSingleton<RequestManager>.GetInstance().isNoHost || RhythmTestData.GetInstance().isDummyJacketAndBg);
			}

			/// <summary>
			/// True when any registered group is still flagged as new.
			/// </summary>
			public bool HasNew() {
				return m_musicalGroupIdNewDict.ContainsValue(true);
			}
			/// <summary>
			/// Without an argument this is the number of distinct song groups, which the drum uses
			/// as its row count.
			/// </summary>
			public int getEnableMusicalNum(MusicalData.Rank _rank = MusicalData.Rank.NO) {
				return m_enableMusicalNum[_rank];
			}
			public void incEnableMusicalNum(MusicalData.Rank _rank) {
				// イベントランダムの場合、2曲ダウンロードされるが一つの曲として考えたい
				if (m_musicalType == MusicalData.Type.EVENT && EventDataAccessor.Score.IsOpenRandomEvent()) {
					// A random event loads two songs but shows them as one row, so the count is
					// fixed at 1 instead of growing.
					m_enableMusicalNum[_rank] = 1;
				}
				else {
					m_enableMusicalNum[_rank]++;
				}
			}

			/// <summary>
			/// Combines the new flags of all ranks with AND: a group stays new only if every call
			/// so far passed true. For example, true for EASY and false for NORMAL leaves it false.
			/// Only the first call for a group raises the Rank.NO count.
			/// </summary>
			public void setMusicalGroupIdNew(int _groupId, bool _hasNew) {
				if (m_musicalGroupIdNewDict.ContainsKey(_groupId)) {
					m_musicalGroupIdNewDict[_groupId] = m_musicalGroupIdNewDict[_groupId] ? _hasNew : false;
				}
				else {
					m_musicalGroupIdNewDict.Add(_groupId, _hasNew);
					incEnableMusicalNum(MusicalData.Rank.NO);
				}
			}
		}
	}
}
