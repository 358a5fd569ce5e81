/*
 * Runs the bingo card menu screen by reacting to mode changes of BingoCardMainController, raising
 * or lowering GuardMask and starting the line-clear and card-complete animation coroutines. It
 * holds the selection state (current card id, chosen mission status, chosen line reward) and
 * exposes it through properties. A clear flows from SetMissionClear or SetLineMissionClear setting
 * MISSION_CLEAR, to the MISSION_CLEAR case of onRequestCompleted starting bingoRewardAnime, which
 * ends in RESULT_LINE. bingoRewardClose then refreshes the line buttons and either returns to MAIN
 * or plays bingoCompleteAnime, which ends in RESULT_COMPLETE and leads to completeRewardClose.
 * Card data is always looked up in UserStatus.BingoCardManager by manager_mst_id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BingoCardMain : MenuBase
{
	/// <summary>
	/// Texture name handed to the background loader in Start.
	/// </summary>
	private const string DEFAULT_BG_NAME = "bingo_common_bg";

	public BingoCardMainController m_Controller;

	/// <summary>
	/// Input blocker: it is raised on every requested mode change and on finishing ANIME or
	/// MISSION_CLEAR, and only finishing MAIN lowers it.
	/// </summary>
	public GameObject GuardMask;

	public MenuCommonDisp menuDisp;

	public UITexture bgTexture;

	public BingoCardTop bingoCardTop;

	public UILabel bingoCardTitleLabel;

	/// <summary>
	/// Filled by SetLineMissionClear together with lineRewardIndexData, which holds one Hashtable
	/// per cell with keys index_line and index_column.
	/// </summary>
	public BingoCardData.RewardBingoCardLine lineRewardData;
	
	public ArrayList lineRewardIndexData;

	private int selectedBingoCardMstId;

	private BingoCardData.BingoCardStatus selectedBingoCardStatus;

	private BingoCardData.RewardBingoCardLine selectedBingoCardLineReward;

	private MissionDetailDialog missionDetailDialog;

	private MissionRewardDialog missionRewardDialog;

	/// <summary>
	/// Created in Start, so GetLineRewardQueue must not run before Start.
	/// </summary>
	private Queue<BingoCardData.RewardBingoCardLine> clearLineRewardQueue;

	/// <summary>
	/// Set by completeRewardClose only for a cleared card and handed out once by
	/// GetCompleteBingoCardData, which resets it to null.
	/// </summary>
	private BingoCardData completeBingoCardData;

	private BingoCardInfo.BINGO_CARD_TYPE init_type;

	public int CurrentBingoCardMstId
	{
		get
		{
			return selectedBingoCardMstId;
		}
		set
		{
			selectedBingoCardMstId = value;
		}
	}

	public BingoCardData.BingoCardStatus CurrentBingoCardStatus
	{
		get
		{
			return selectedBingoCardStatus;
		}
	}

	public BingoCardData.RewardBingoCardLine CurrentBingoCardLineReward
	{
		get
		{
			return selectedBingoCardLineReward;
		}
	}

	/// <summary>
	/// Resolved from bingoCardTop on every access, so this and CurrentBingoCard follow any change
	/// of CurrentBingoCardMstId.
	/// </summary>
	public BingoCardPanel CurrentBingoCardPanel
	{
		get
		{
			return bingoCardTop.GetBingoCardPanel(CurrentBingoCardMstId);
		}
	}

	public BingoCard CurrentBingoCard
	{
		get
		{
			return bingoCardTop.GetBingoCard(CurrentBingoCardMstId);
		}
	}

	public BingoCardInfo.BINGO_CARD_TYPE InitBingoCardType
	{
		get
		{
			return init_type;
		}
		set
		{
			init_type = value;
		}
	}

	private void Awake()
	{
		// IsDecide comes from MenuBase and starts false for each new screen.
		IsDecide = false;
	}

	private void Start()
	{
		// The loader object is not stored; bgTexture is passed by ref with the default name.
		new TextureAssetCallBack(ref bgTexture, DEFAULT_BG_NAME, null);
		clearLineRewardQueue = new Queue<BingoCardData.RewardBingoCardLine>();
	}

	private void Update()
	{
	}

	public bool GetIsReturn()
	{
		if (m_isDecide)
		{
			return false;
		}
		return false;
	}

	public void onRequestAdvanced(BingoCardMainController.MODE _preMode, BingoCardMainController.MODE _mode)
	{
		// Any transition raises the mask; onRequestFinished decides whether it comes down again.
		GuardMask.SetActive(true);
	}

	public void onRequestCompleted(BingoCardMainController.MODE _mode)
	{
		switch (_mode)
		{
		case BingoCardMainController.MODE.CONNECT:
			break;
		case BingoCardMainController.MODE.WAIT:
			break;
		case BingoCardMainController.MODE.MAIN:
			break;
		case BingoCardMainController.MODE.CARD_DETAIL:
			break;
		case BingoCardMainController.MODE.MISSION_CLEAR:
			// MISSION_CLEAR is the only mode with work on completion: it starts the line-clear
			// animation.
			UpdateMissionClear();
			break;
		case BingoCardMainController.MODE.ANIME:
			break;
		case BingoCardMainController.MODE.RESULT:
			break;
		case BingoCardMainController.MODE.RESULT_LINE:
			break;
		case BingoCardMainController.MODE.RESULT_COMPLETE:
			break;
		}
	}

	public void onRequestFinished(BingoCardMainController.MODE _mode)
	{
		switch (_mode)
		{
		case BingoCardMainController.MODE.NO:
		case BingoCardMainController.MODE.CONNECT:
		case BingoCardMainController.MODE.WAIT:
			break;
		case BingoCardMainController.MODE.MAIN:
			// Reaching MAIN is the only case that lowers the mask and returns input to the card
			// screen.
			GuardMask.SetActive(false);
			break;
		case BingoCardMainController.MODE.CARD_DETAIL:
			break;
		case BingoCardMainController.MODE.ANIME:
			GuardMask.SetActive(true);
			break;
		case BingoCardMainController.MODE.MISSION_CLEAR:
			GuardMask.SetActive(true);
			break;
		case BingoCardMainController.MODE.RESULT:
			break;
		case BingoCardMainController.MODE.RESULT_LINE:
			break;
		case BingoCardMainController.MODE.RESULT_COMPLETE:
			break;
		}
	}

	public void MakeBingoList()
	{
		// bingoCardTop is built only once the user's card info list exists; otherwise the list
		// stays empty.
		if (Singleton<UserStatus>.GetInstance().bingoCardInfoList != null)
		{
			bingoCardTop.Initialize(this);
		}
	}

	public void SetCurrentBingoCard(BingoCardData _bingoCardData)
	{
		// Sets the id that CurrentBingoCard and CurrentBingoCardPanel resolve through, and shows
		// the card's flavor text as the title.
		CurrentBingoCardMstId = _bingoCardData.manager_mst_id;
		bingoCardTitleLabel.text = _bingoCardData.flavor_text;
	}

	private void UpdateMissionClear()
	{
		// Without a BingoCardManager no animation starts and the mode stays MISSION_CLEAR with the
		// mask raised.
		if (!(Singleton<UserStatus>.GetInstance().BingoCardManager == null))
		{
			StartCoroutine("bingoRewardAnime");
		}
	}

	private IEnumerator bingoRewardAnime()
	{
		// Timeline: ANIME at once, then 0.5 s, then the BingoAnimation child shown for 2.3 s, then
		// RESULT_LINE.
		m_Controller.Mode = BingoCardMainController.MODE.ANIME;
		yield return new WaitForSeconds(0.5f);
		base.gameObject.transform.FindChild("BingoAnimation").gameObject.SetActive(true);
		// Integer Random.Range excludes its upper bound, so charaId is 1 to 7; for example 3
		// builds the cue "sv_03908".
		int charaId = Random.Range(1, 8);
		string voice_id = "sv_0" + charaId + "908";
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.VOICE, voice_id, false);
		yield return new WaitForSeconds(2.3f);
		base.gameObject.transform.FindChild("BingoAnimation").gameObject.SetActive(false);
		m_Controller.Mode = BingoCardMainController.MODE.RESULT_LINE;
	}

	public void bingoRewardClose()
	{
		BingoCardData data = new BingoCardData();
		BingoCardLineRewardButton _lineRewardButton = null;
		// Requires that BingoCardManager holds a card with CurrentBingoCardMstId; List.Find
		// returns null when none matches.
		data = Singleton<UserStatus>.GetInstance().BingoCardManager.bingoCardData.Find((BingoCardData _data) => _data.manager_mst_id == CurrentBingoCardMstId);
		// First pass resets every line button of the card; the second pass below then applies each
		// line's info state, so all resets happen before any new state is set.
		data.line_data_list.ForEach(delegate(BingoCardData.RewardBingoCardLine _data)
		{
			if (CurrentBingoCard.GetBingoCardLineRewardButton(_data.index_type, _data.index, ref _lineRewardButton))
			{
				_lineRewardButton.ResetButton(_data);
			}
		});
		data.line_data_list.ForEach(delegate(BingoCardData.RewardBingoCardLine _data)
		{
			if (CurrentBingoCard.GetBingoCardLineRewardButton(_data.index_type, _data.index, ref _lineRewardButton))
			{
				_lineRewardButton.ChangeInfoState(_data);
			}
		});

		// is_clear == 1 plays the complete animation instead of returning to MAIN.
		if (data.is_clear == 1)
		{
			StartCoroutine("bingoCompleteAnime");
		}
		else
		{
			m_Controller.Mode = BingoCardMainController.MODE.MAIN;
		}
	}

	private IEnumerator bingoCompleteAnime()
	{
		// Same pattern as the line animation: 0.5 s wait, CompleteAnimation shown for 3 s with a
		// cue ending in "904" (charaId 5 gives "sv_05904"), then RESULT_COMPLETE.
		yield return new WaitForSeconds(0.5f);
		base.gameObject.transform.FindChild("CompleteAnimation").gameObject.SetActive(true);
		int charaId = Random.Range(1, 8);
		string voice_id = "sv_0" + charaId + "904";
		AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.VOICE, voice_id, false);
		yield return new WaitForSeconds(3f);
		base.gameObject.transform.FindChild("CompleteAnimation").gameObject.SetActive(false);
		m_Controller.Mode = BingoCardMainController.MODE.RESULT_COMPLETE;
	}

	public void completeRewardClose()
	{
		BingoCardData data = new BingoCardData();
		data = Singleton<UserStatus>.GetInstance().BingoCardManager.bingoCardData.Find((BingoCardData d) => d.manager_mst_id == CurrentBingoCardMstId);
		
		// Cleared first, so a card that is not cleared leaves nothing to hand out.
		completeBingoCardData = null;
		if (data.is_clear == 1)
		{
			completeBingoCardData = data;
			bingoCardTop.isClear(CurrentBingoCardMstId);
		}
		
		// Any non-zero is_next_bingocard opens the next-card dialog and leaves the mode unchanged;
		// otherwise the screen returns to MAIN.
		if (data.is_next_bingocard != 0)
		{
			OpenNextBingoCardDialog();
		}
		else
		{
			m_Controller.Mode = BingoCardMainController.MODE.MAIN;
		}
	}

	/// <summary>
	/// Returns false and leaves _lineReward untouched when the queue is empty; otherwise it
	/// dequeues one reward and updates its button when the current card has one.
	/// </summary>
	public bool GetLineRewardQueue(ref BingoCardData.RewardBingoCardLine _lineReward)
	{
		if (clearLineRewardQueue.Count > 0)
		{
			_lineReward = clearLineRewardQueue.Dequeue();
			if (CurrentBingoCard != null)
			{
				BingoCardLineRewardButton _lineRewardButton = null;
				if (CurrentBingoCard.GetBingoCardLineRewardButton(_lineReward.index_type, _lineReward.index, ref _lineRewardButton))
				{
					_lineRewardButton.ChangeInfoState(_lineReward);
				}
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// One-shot handoff: a second call after a success returns false until completeRewardClose
	/// stores another cleared card.
	/// </summary>
	public bool GetCompleteBingoCardData(ref BingoCardData _bingoCardData)
	{
		if (completeBingoCardData != null)
		{
			_bingoCardData = completeBingoCardData;
			completeBingoCardData = null;
			return true;
		}
		return false;
	}

	public void OpenMissionDetail(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		// Taps count only in MAIN, so they do nothing during animations, results or open dialogs.
		if (_bingoCardStatus != null && m_Controller.Mode == BingoCardMainController.MODE.MAIN)
		{
			selectedBingoCardStatus = _bingoCardStatus;
			m_Controller.ShowDetailDialog(selectedBingoCardStatus);
		}
	}

	/// <summary>
	/// A null status still overwrites the selection, but only a non-null one changes the card id
	/// and the mode.
	/// </summary>
	public void SetMissionClear(BingoCardData.BingoCardStatus _bingoCardStatus)
	{
		selectedBingoCardStatus = _bingoCardStatus;
		if (selectedBingoCardStatus != null)
		{
			selectedBingoCardMstId = selectedBingoCardStatus.CardMasterId;
			m_Controller.Mode = BingoCardMainController.MODE.MISSION_CLEAR;
		}
	}

	public void SetLineMissionClear(BingoCardData.RewardBingoCardLine _lineReward)
	{
		// Each index entry becomes a Hashtable; a line of three cells yields three tables.
		ArrayList index_data_list = new ArrayList();
		_lineReward.index_data.ForEach(delegate(BingoCardData.RewardBingoCardLineIndex _data)
		{
			Hashtable hashtable = new Hashtable();
			hashtable.Add("index_line", _data.index_line);
			hashtable.Add("index_column", _data.index_column);
			index_data_list.Add(hashtable);
		});
		lineRewardData = _lineReward;
		lineRewardIndexData = index_data_list;
		m_Controller.Mode = BingoCardMainController.MODE.MISSION_CLEAR;
	}

	public void OnClickDetailPositive()
	{
		// Needs a status chosen through OpenMissionDetail; THEATRE maps to the MENU level here,
		// and an unlisted scene loads nothing but still clears the selection.
		switch (selectedBingoCardStatus.SceneId)
		{
		case BingoCardData.SCENE_ID.STORY:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);
			break;
		case BingoCardData.SCENE_ID.MUSICAL:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SELRHTHM);
			break;
		case BingoCardData.SCENE_ID.GACHA:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
			break;
		case BingoCardData.SCENE_ID.CAST:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU);
			break;
		case BingoCardData.SCENE_ID.BACKSTAGE:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
			break;
		case BingoCardData.SCENE_ID.THEATRE:
			menuDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
			break;
		}
		selectedBingoCardStatus = null;
	}

	public void OpenMissionRewardDialog(BingoCardData.RewardBingoCardLine _lineReward)
	{
		if (_lineReward != null && m_Controller.Mode == BingoCardMainController.MODE.MAIN)
		{
			selectedBingoCardLineReward = _lineReward;
			BingoCardRewardInfo.InfoState stateType;
			// is_get 0 shows the reward as detail; any other value shows it as already cleared.
			if (_lineReward.is_get == 0)
			{
				stateType = BingoCardRewardInfo.InfoState.Detail;
			}
			else
			{
				stateType = BingoCardRewardInfo.InfoState.Clear;
			}
			m_Controller.ShowLineRewardDialog(BingoCardRewardInfo.RewardType.Line, selectedBingoCardLineReward.reward, stateType);
		}
	}

	public void OpenCompleteRewardDialog(BingoCard _bingoCard)
	{
		if (_bingoCard != null && m_Controller.Mode == BingoCardMainController.MODE.MAIN)
		{
			// The tapped card becomes the current card before its complete-reward dialog opens.
			selectedBingoCardMstId = _bingoCard.ManagerMstId;
			BingoCardRewardInfo.InfoState stateType;
			if (!_bingoCard.IsComplete)
			{
				stateType = BingoCardRewardInfo.InfoState.Detail;
			}
			else
			{
				stateType = BingoCardRewardInfo.InfoState.Clear;
			}
			m_Controller.ShowLineRewardDialog(BingoCardRewardInfo.RewardType.Complete, _bingoCard.GetCompleteRewards(), stateType);
		}
	}

	public void OnPressMoveScene(BingoCardData.SCENE_ID _sceneId)
	{
		// Uses the controller's FadeToLoadLevel, and THEATRE maps to the THEATRE level here;
		// unlisted scene ids do nothing.
		switch (_sceneId)
		{
		case BingoCardData.SCENE_ID.THEATRE:
			m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.THEATRE);
			break;
		case BingoCardData.SCENE_ID.BACKSTAGE:
			m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.BACKSTAGE);
			break;
		case BingoCardData.SCENE_ID.MUSICAL:
			m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.SELRHTHM);
			break;
		case BingoCardData.SCENE_ID.STORY:
			m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.STORY_MAIN);
			break;
		case BingoCardData.SCENE_ID.CAST:
			m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.DECK_MENU);
			break;
		case BingoCardData.SCENE_ID.GACHA:
			m_Controller.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GACHA);
			break;
		}
	}

	public void OpenNextBingoCardDialog()
	{
		m_Controller.ShowNextBingoCardDialog();
	}

	public void OpenEventNotification(int _info_mst_id, EventDelegate _cb = null)
	{
		m_Controller.OpenEventNotification(_info_mst_id, _cb);
	}

	/// <summary>
	/// Holds the widgets of one dialog; MissionRewardDialog below has the same fields.
	/// </summary>
	private class MissionDetailDialog
	{
		public CommonDialogCtrl ctrl;

		public UILabel title;

		public UILabel rewardTarget;

		public UITexture rewardTex;

		public UILabel rewardMessage;
	}

	private class MissionRewardDialog
	{
		public CommonDialogCtrl ctrl;

		public UILabel title;

		public UILabel rewardTarget;

		public UITexture rewardTex;

		public UILabel rewardMessage;
	}
}
