/*
 * Shows one deck's cast as card thumbnails and fills in its name, stats and leader skill. Init
 * places a thumbnail in each slot listed in CastFramePos. UpdateDeckStatus computes plain deck
 * stats. UpdateDeckStatusByRhythm recomputes them for one musical, including the friend card, and
 * adds the friend and series breakdown, per-card highlight effects and the stacked performance
 * gauge. Setting caches the child UI references once and is called by both Awake and Init. The
 * rename dialog checks the entered name and hands a valid one to the deck list interface.
 */
using UnityEngine;
using System.Collections.Generic;

///------------------------------------------
///	デッキ編成
///		デッキのカードのデータを表示するフレーム
///------------------------------------------
public class CardDeckFrame : MonoBehaviour
{
	/// <summary>
	/// Stored by SetDeckFrameType; only EXCHANGE changes the thumbnails.
	/// </summary>
	public enum TYPE
	{
		NONE,
		SELECT,
		EXCHANGE,
		MAX
	}

	public GameObject MainFrame;

	public GameObject CastFrame;

	public GameObject[] CastFramePrefab;

	public GameObject NameLabelFrame;

	public GameObject NameSubLabelFrame;

	public GameObject TeamLabelFrame;

	public GameObject LabelStaminaFrame;

	public GameObject LabelPerformanceFrame;

	public GameObject InfoButtonContainer;

	public UISprite MainDeckFrame;

	public GameObject LabelLeaderSkillFrame;

	public GameObject BtnPositionFrame;

	public GameObject BtnAutoFrame;

	public GameObject BtnSelectEnabledFrame;

	public GameObject BtnSelectDisabledFrame;

	public GameObject BtnResetFrame;

	public UIButtonCustom BtnDeckDispType;

	private UILabel m_labelPerformance;

	private UILabel m_labelToughness;

	private UILabel m_labelPerformanceFriend;

	private UILabel m_labelToughnessFriend;

	private UILabel m_labelPerformanceSeries;

	private UILabel m_labelToughnessSeries;

	private UILabel m_labelinfoButton;

	private Animation m_animPerformanceParam;

	private Animation m_animToughnessParam;

	public TabButtonManager m_tabButtonManager;

	/// <summary>
	/// Filled in slot order by SetCastFrame, so index 0 is the leader slot; Reset destroys these
	/// thumbnails and empties the list.
	/// </summary>
	private List<CardThumbnail> mThumbnailList = new List<CardThumbnail>();

	private CardMainController mController;

	private DeckMainListBaseInterface mDeckMainListBaseInterface;

	private CardDialogCtrl mDialogCtrl;

	private CardThumbnailInterface mCardThumbnailDefaultInterface;

	private CardThumbnailMoveInterface mCardThumbnailMoveInterface;

	private CardDeckFrame.TYPE kDeckFrameType;

	/// <summary>
	/// Set by Init and UpdateDeckStatus; the rename dialog shows its name and
	/// UpdateDeckStatusByRhythm reads its isEnableDeckByRhythm.
	/// </summary>
	private DeckData mDackData;

	private Rhythm.RhythmGameData.DeckParameter mDeckParameter;

	private int m_musicalGroupMstId;

	/// <summary>
	/// Null means the rename dialog is being opened fresh; otherwise it holds the error text shown
	/// when the dialog reopens, and the typed text is kept.
	/// </summary>
	private string mDialogNameChangeMsg;

	private CardDeckFrame.ParamGageController m_paramGageController;

	/// <summary>
	/// Passed to each new thumbnail in SetCastFrame and updated by ChangeDeckDispType, so rebuilt
	/// thumbnails keep the display type chosen last.
	/// </summary>
	private CardThumbnail.DeckParameterType m_currentDeckParameterType;

	/// <summary>
	/// Guards Setting so the child lookups and the tab delegate are set up only once.
	/// </summary>
	private bool mIsSetting;

	/// <summary>
	/// Local position of each slot under CastFrame, indexed by slot. Its length sets how many
	/// thumbnails Init creates, so the deck's cardList needs at least this many entries.
	/// </summary>
	private Vector3[] CastFramePos = new Vector3[]
	{
		new Vector3(118f, -26f, 0f),
		new Vector3(-120f, 38f, 0f),
		new Vector3(356f, 38f, 0f),
		new Vector3(-356f, 38f, 0f),
		new Vector3(-120f, -89f, 0f),
		new Vector3(356f, -89f, 0f),
		new Vector3(-356f, -89f, 0f)
	};

	public void SetCardMainController(CardMainController _controller)
	{
		this.mController = _controller;
	}

	public void SetDeckMainListBase(DeckMainListBaseInterface _interface)
	{
		this.mDeckMainListBaseInterface = _interface;
	}

	public void SetDialogCtrl(CardDialogCtrl _dialog)
	{
		this.mDialogCtrl = _dialog;
	}

	public void SetCardThumbnailInterface(CardThumbnailInterface _default, CardThumbnailMoveInterface _move = null)
	{
		this.mCardThumbnailDefaultInterface = _default;
		this.mCardThumbnailMoveInterface = _move;
	}

	public List<CardThumbnail> thumbnailList
	{
		get
		{
			return this.mThumbnailList;
		}
	}

	public DeckData dackData
	{
		get
		{
			return this.mDackData;
		}
	}

	public Rhythm.RhythmGameData.DeckParameter deckParameter
	{
		get
		{
			return this.mDeckParameter;
		}
	}

	/// <summary>
	/// Caches the labels, animations, tab manager and gauge from fixed child paths, so those paths
	/// must exist in the prefab.
	/// </summary>
	private void Setting()
	{
		if (this.mIsSetting)
		{
			return;
		}
		this.mIsSetting = true;
		this.m_paramGageController = new CardDeckFrame.ParamGageController(base.transform.FindChild("MainFrame/CastFrame/ParamGageContainer"));
		this.m_labelPerformance = this.LabelPerformanceFrame.transform.SafeFind("ImgIcon/LabelValue").GetComponent<UILabel>();
		this.m_labelPerformanceFriend = this.LabelPerformanceFrame.transform.SafeFind("ImgIconFriend/LabelValue").GetComponent<UILabel>();
		this.m_labelPerformanceSeries = this.LabelPerformanceFrame.transform.SafeFind("ImgIconSeries/LabelValue").GetComponent<UILabel>();
		this.m_labelToughness = this.LabelStaminaFrame.transform.SafeFind("ImgIcon/LabelValue").GetComponent<UILabel>();
		this.m_labelToughnessFriend = this.LabelStaminaFrame.transform.SafeFind("ImgIconFriend/LabelValue").GetComponent<UILabel>();
		this.m_labelToughnessSeries = this.LabelStaminaFrame.transform.SafeFind("ImgIconSeries/LabelValue").GetComponent<UILabel>();
		this.m_labelinfoButton = this.CastFrame.transform.FindChild("InfoButtonContainer/SubButton/ButtonImage/ButtonLabel").GetComponent<UILabel>();
		// Starting text matches the LEVEL case of ChangeDeckDispType.
		this.m_labelinfoButton.text = "演員Lv";
		this.m_tabButtonManager = this.CastFrame.transform.FindChild("ContainerTabs").GetComponent<TabButtonManager>();
		this.m_tabButtonManager.switchEvent = new TabButtonManager.SwitchDelegate(this.OnSwitchTab);
		// Tabs stay hidden until UpdateDeckStatusByRhythm shows them.
		this.m_tabButtonManager.gameObject.SetActive(false);
		this.m_animPerformanceParam = this.LabelPerformanceFrame.transform.GetComponent<Animation>();
		this.m_animToughnessParam = this.LabelStaminaFrame.transform.GetComponent<Animation>();
	}

	private void Awake()
	{
		this.Setting();
	}

	private void Start()
	{
	}

	/// <summary>
	/// Tab 0 shows the gauge; any other index shows the number labels and rewinds their animation
	/// to time 0, so it plays from the start on each switch.
	/// </summary>
	public void OnSwitchTab(int index)
	{
		if (index == 0)
		{
			this.LabelStaminaFrame.gameObject.SetActive(false);
			this.LabelPerformanceFrame.gameObject.SetActive(false);
			// The gauge's SetActive also needs m_borderEnable, so the gauge stays hidden if the
			// last Setup got a zero S border.
			this.m_paramGageController.SetActive(true);
		}
		else
		{
			this.LabelStaminaFrame.gameObject.SetActive(true);
			this.LabelPerformanceFrame.gameObject.SetActive(true);
			this.m_paramGageController.SetActive(false);
			this.m_animPerformanceParam["guiRhythmDeckParamAnime0"].time = 0f;
			this.m_animToughnessParam["guiRhythmDeckParamAnime0"].time = 0f;
			this.m_animPerformanceParam.Play("guiRhythmDeckParamAnime0");
			this.m_animToughnessParam.Play("guiRhythmDeckParamAnime0");
		}
	}

	/// <summary>
	/// Reads slot 0 directly, so the thumbnail list must be filled, for example by Init.
	/// </summary>
	public CardData GetLeaderCardData()
	{
		CardData thumbnailCardData = this.mThumbnailList[0].ThumbnailCardData;
		if (thumbnailCardData == null)
		{
			return null;
		}
		return thumbnailCardData;
	}

	/// <summary>
	/// Empty slots are skipped, so the result keeps slot order but can be shorter than the slot
	/// count.
	/// </summary>
	public List<ulong> GetCardDataIdList()
	{
		List<ulong> list = new List<ulong>();
		using (List<CardThumbnail>.Enumerator enumerator = this.mThumbnailList.GetEnumerator())
		{
			while (enumerator.MoveNext())
			{
				CardData thumbnailCardData = enumerator.Current.ThumbnailCardData;
				if (thumbnailCardData != null)
				{
					list.Add(thumbnailCardData.dataId);
				}
			}
		}
		return list;
	}

	/// <summary>
	/// Destroy only queues each object for removal; the list is emptied at once. Init appends
	/// without clearing, so thumbnails from an earlier Init stay unless Reset runs first.
	/// </summary>
	public void Reset()
	{
		foreach (CardThumbnail cardThumbnail in this.mThumbnailList)
		{
			UnityEngine.Object.Destroy(cardThumbnail.gameObject);
		}
		while (this.mThumbnailList.Count > 0)
		{
			this.mThumbnailList.RemoveAt(0);
		}
	}

	/// <summary>
	/// Setting runs first so the cached labels exist even if Init comes before Awake. Thumbnails
	/// are built only when CastFrame is set, but the labels are updated in both cases.
	/// </summary>
	public void Init(DeckData _data, CardDeckFrame.TYPE _type)
	{
		this.Setting();
		this.mDackData = _data;
		if (this.CastFrame)
		{
			// The leader slot uses CastFramePrefab[1] and every other slot uses
			// CastFramePrefab[0]; each object is named after its slot index.
			GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.CastFramePrefab[1]);
			gameObject.name = "0";
			this.SetCastFrame(this.CastFrame.transform, gameObject, 0, _data);
			// Starts at 1 because slot 0 is made above. With seven positions this makes slots 1 to
			// 6.
			for (int i = 1; i < this.CastFramePos.Length; i++)
			{
				gameObject = (GameObject)UnityEngine.Object.Instantiate(this.CastFramePrefab[0]);
				gameObject.name = i.ToString();
				this.SetCastFrame(this.CastFrame.transform, gameObject, i, _data);
			}
			this.SetDeckFrameType(_type);
		}
		this.UpdateDeckStatus(_data);
	}

	/// <summary>
	/// Looks up the slot's card by id in UserStatus and passes slot number _idx + 1 to the
	/// thumbnail, so slot 0 is shown as 1. The thumbnail is added to the list in call order, which
	/// Init keeps equal to slot order.
	/// </summary>
	private void SetCastFrame(Transform _parent, GameObject _obj, int _idx, DeckData _deck_data)
	{
		CardThumbnail component = _obj.GetComponent<CardThumbnail>();
		DeckData.DeckDetail deckDetail = _deck_data.cardList[_idx];
		CardData cardData = Singleton<UserStatus>.GetInstance().GetCardData(deckDetail.cardDataId);
		component.Init(_idx + 1, cardData, true, true, this.m_currentDeckParameterType);
		component.SetInterface(this.mCardThumbnailDefaultInterface, this.mCardThumbnailMoveInterface);
		this.mThumbnailList.Add(component);
		// Setting parent keeps the world transform, so the local position and scale are set again
		// afterwards to place the thumbnail by CastFramePos at unit scale.
		_obj.transform.parent = _parent;
		_obj.transform.localPosition = this.CastFramePos[_idx];
		_obj.transform.localScale = new Vector3(1f, 1f, 1f);
	}

	/// <summary>
	/// Only EXCHANGE changes the thumbnails, switching each one to DECK_POSITION; other types are
	/// just stored.
	/// </summary>
	public void SetDeckFrameType(CardDeckFrame.TYPE _type)
	{
		this.kDeckFrameType = _type;
		if (_type == CardDeckFrame.TYPE.SELECT)
		{
			return;
		}
		if (_type != CardDeckFrame.TYPE.EXCHANGE)
		{
			return;
		}
		foreach (CardThumbnail cardThumbnail in this.mThumbnailList)
		{
			cardThumbnail.SetThumbnailType(CardThumbnail.TYPE.DECK_POSITION);
		}
	}

	/// <summary>
	/// Leaves the display unchanged if the musical or its group is missing from master data.
	/// Otherwise it computes stats with the group's series, the musical's attribute and the friend,
	/// and shows totals that include those bonuses.
	/// </summary>
	public void UpdateDeckStatusByRhythm(DeckData _data, int musicalMstId, PlayerData.Friend friendData)
	{
		MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(musicalMstId);
		if (performMst == null)
		{
			return;
		}
		MasterData.PerformMusicalGroup performMusicalGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroup(performMst.perform_publicly_musical_group_mst_id);
		if (performMusicalGroup == null)
		{
			return;
		}
		this.m_musicalGroupMstId = performMusicalGroup.group_mst_id;
		this.mDeckParameter = new Rhythm.RhythmGameData.DeckParameter();
		this.mDeckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), _data, performMusicalGroup.series_mst_id, (CardData.ATTRIBUTE)performMst.attribute, friendData);
		this.m_labelPerformance.text = this.deckParameter.TotalPerformance.ToString();
		this.m_labelToughness.text = this.deckParameter.TotalToughness.ToString();
		bool flag = friendData != null && this.dackData.isEnableDeckByRhythm;
		// When active, the friend and series breakdown is shown. An animation is enabled and
		// played only if it was disabled, so one already running does not restart. When inactive,
		// the breakdown is hidden and both animations stop.
		if (base.isActiveAndEnabled)
		{
			this.m_labelPerformanceFriend.parent.gameObject.SetActive(true);
			this.m_labelToughnessFriend.parent.gameObject.SetActive(true);
			this.m_labelPerformanceSeries.parent.gameObject.SetActive(true);
			this.m_labelToughnessSeries.parent.gameObject.SetActive(true);
			// The friend figure is the sum of the friend's parts in parentheses, e.g. parts 100,
			// 20, 10 and 5 show "(135)".
			this.m_labelPerformanceFriend.text = "(" + CardDeckFrame.ParamGageController.GetFriendAddPerformance(this.deckParameter).ToString() + ")";
			this.m_labelToughnessFriend.text = "(" + CardDeckFrame.ParamGageController.GetFriendAddToughness(this.deckParameter).ToString() + ")";
			this.m_labelPerformanceSeries.text = this.mDeckParameter.SeriesBonusPerformance.ToString();
			// Only performance has a series bonus figure here; toughness shows a fixed
			// placeholder.
			this.m_labelToughnessSeries.text = "--";
			if (!this.m_animPerformanceParam.enabled)
			{
				this.m_animPerformanceParam.enabled = true;
				this.m_animPerformanceParam.Play("guiRhythmDeckParamAnime0");
			}
			if (!this.m_animToughnessParam.enabled)
			{
				this.m_animToughnessParam.enabled = true;
				this.m_animToughnessParam.Play("guiRhythmDeckParamAnime0");
			}
		}
		else
		{
			this.m_labelPerformanceFriend.parent.gameObject.SetActive(false);
			this.m_labelToughnessFriend.parent.gameObject.SetActive(false);
			this.m_labelPerformanceSeries.parent.gameObject.SetActive(false);
			this.m_labelToughnessSeries.parent.gameObject.SetActive(false);
			this.m_animPerformanceParam.Stop();
			this.m_animToughnessParam.Stop();
		}
		CardDeckFrame.UpdateDeckLeaderSkill(base.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame/ContainerMine"), this.GetLeaderCardData(), false);
		// With no friend the slot shows an empty skill. The NG view is used when friend data
		// exists but its friend flag is false.
		CardDeckFrame.UpdateDeckLeaderSkill(base.transform.FindChild("MainFrame/CastFrame/LeaderRhythmSkillLabelFrame/ContainerFreind"), (friendData == null) ? null : friendData.leaderCardData, friendData != null && !friendData.friend);
		foreach (CardThumbnail cardThumbnail in this.thumbnailList)
		{
			// Each effect is cleared before being set again, so highlights from an earlier musical
			// do not remain.
			cardThumbnail.ShowAttributeEffect(false);
			CardData thumbnailCardData = cardThumbnail.ThumbnailCardData;
			if (thumbnailCardData != null && (int)thumbnailCardData.attribute == performMst.attribute)
			{
				cardThumbnail.ShowAttributeEffect(true);
			}
			cardThumbnail.ShowSeriesEffect(false, 0);
			CardData thumbnailCardData2 = cardThumbnail.ThumbnailCardData;
			// Cards with series id 0 are excluded, so a card with no series never matches a group
			// whose series id is 0.
			if (thumbnailCardData2 != null && thumbnailCardData2.seriesMstId != 0 && thumbnailCardData2.seriesMstId == performMusicalGroup.series_mst_id)
			{
				cardThumbnail.ShowSeriesEffect(true, thumbnailCardData2.awake);
			}
			cardThumbnail.ShowEventEffect(false, true);
			// For a SCORE-type event whose musical is not in this group, a card with ticket_magni
			// above 0 gets the ticket-style effect (false). Otherwise a card with point_magni
			// above 0 gets the point-style effect (true).
			if (thumbnailCardData2 != null && EventDataAccessor.Common.isEventEnable)
			{
				MasterData.EventSpecialEffectCard eventSpecialEffectCard = EventDataAccessor.Common.GetEventSpecialEffectCard(thumbnailCardData2.mstId);
				if (eventSpecialEffectCard != null)
				{
					if (EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && !EventDataAccessor.Common.CheckEventMusicalByMusicalGroupId(performMusicalGroup.group_mst_id))
					{
						if (eventSpecialEffectCard.ticket_magni > 0f)
						{
							cardThumbnail.ShowEventEffect(true, false);
						}
					}
					else if (eventSpecialEffectCard.point_magni > 0f)
					{
						cardThumbnail.ShowEventEffect(true, true);
					}
				}
			}
		}
		this.m_tabButtonManager.gameObject.SetActive(true);
		this.m_tabButtonManager.SelectTab(0, true);
		// Setup runs after the tab is selected and sets the gauge's visibility itself, so the
		// gauge ends up matching this musical's S border.
		this.m_paramGageController.Setup(this.mDeckParameter, performMst.performance_border_s, performMst.performance_border_c);
	}

	/// <summary>
	/// Computes stats with series 0, ATTRIBUTE.NO and no friend, and shows the base values without
	/// the friend. The main-deck marker and the frame layout are applied only when a controller is
	/// set.
	/// </summary>
	public void UpdateDeckStatus(DeckData _data)
	{
		this.mDeckParameter = new Rhythm.RhythmGameData.DeckParameter();
		this.mDeckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), _data, 0, CardData.ATTRIBUTE.NO, null);
		this.mDackData = _data;
		this.NameLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.name;
		this.NameSubLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.name;
		this.TeamLabelFrame.transform.SafeFind("LabelName").GetSafeComponent<UILabel>().text = _data.nickname;
		this.m_labelPerformance.text = this.deckParameter.BasePerformanceExceptFriend.ToString();
		this.m_labelToughness.text = this.deckParameter.BaseToughnessExceptFriend.ToString();
		if (this.mController != null)
		{
			this.NameLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(_data.mainFlg == DeckData.TYPE.MAIN);
			this.NameSubLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(_data.mainFlg == DeckData.TYPE.MAIN);
			this.SetActiveByMainDeckFrame(_data.mainFlg == DeckData.TYPE.MAIN);
			UISprite mainDeckFrame = this.MainDeckFrame;
			// Each of these three modes gives the frame its own offset and height; any other mode
			// leaves it as it was.
			if (this.mController.Mode == CardMainController.MODE.DECK_POSITION_CHENGE)
			{
				mainDeckFrame.transform.localPosition = new Vector3(0f, -42f, 0f);
				mainDeckFrame.height = 315;
			}
			else if (this.mController.Mode == CardMainController.MODE.DECK_MAIN)
			{
				mainDeckFrame.transform.localPosition = new Vector3(0f, -20f, 0f);
				mainDeckFrame.height = 360;
			}
			else if (this.mController.Mode == CardMainController.MODE.EVENT_DECK)
			{
				mainDeckFrame.transform.localPosition = new Vector3(0f, -40f, 0f);
				mainDeckFrame.height = 403;
			}
		}
		else
		{
			this.NameLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(false);
			this.NameSubLabelFrame.transform.SafeFind("IconMain").gameObject.SetActive(false);
			this.SetActiveByMainDeckFrame(false);
		}
		CardDeckFrame.UpdateDeckLeaderSkill(this.LabelLeaderSkillFrame.transform, this.GetLeaderCardData(), false);
	}

	/// <summary>
	/// Each thumbnail moves to its next display type, taking event bonus types into account when an
	/// event is on. The type returned by the last thumbnail becomes the current one, and with no
	/// thumbnails it stays unchanged.
	/// </summary>
	public void ChangeDeckDispType()
	{
		bool isEventEnable = EventDataAccessor.Common.isEventEnable;
		foreach (CardThumbnail cardThumbnail in this.mThumbnailList)
		{
			this.m_currentDeckParameterType = cardThumbnail.ChangeDeckParameter(isEventEnable);
		}
		// Any type not listed below leaves the button label empty.
		string text = string.Empty;
		switch (this.m_currentDeckParameterType)
		{
		case CardThumbnail.DeckParameterType.LEVEL:
			text = "演員Lv";
			break;
		case CardThumbnail.DeckParameterType.PERFORMANCE:
			text = "演技";
			break;
		case CardThumbnail.DeckParameterType.TOUGHNESS:
			text = "韌性";
			break;
		case CardThumbnail.DeckParameterType.SKILL:
			text = "技能";
			break;
		case CardThumbnail.DeckParameterType.LOVE_LEVEL:
			text = "LOVE  Lv";
			break;
		case CardThumbnail.DeckParameterType.POINT_BONUS:
			text = "點數獎勵";
			break;
		case CardThumbnail.DeckParameterType.TICKET_BONUS:
			text = "票券獎勵";
			break;
		}
		this.m_labelinfoButton.text = text;
	}

	/// <summary>
	/// The frame object is always kept active; it is hidden by setting its colour to clear rather
	/// than by deactivating it.
	/// </summary>
	private void SetActiveByMainDeckFrame(bool isActive)
	{
		this.MainDeckFrame.gameObject.SetActive(true);
		this.MainDeckFrame.color = (isActive ? Color.white : Color.clear);
	}

	/// <summary>
	/// Shows the first leader skill of _cardData in the given frame. If isNgByNoFriend is set, the
	/// skill parts are hidden and the NG label is shown. A null card or an empty skill list gives
	/// an empty name, "---" details and the empty-skill icon.
	/// </summary>
	public static void UpdateDeckLeaderSkill(Transform LeaderSkillFrame, CardData _cardData, bool isNgByNoFriend)
	{
		UILabel component = LeaderSkillFrame.SafeFind("LabelSkill").GetComponent<UILabel>();
		ScrollLabel component2 = LeaderSkillFrame.SafeFind("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
		UISprite component3 = LeaderSkillFrame.SafeFind("ImgSkill").GetComponent<UISprite>();
		GameObject gameObject = LeaderSkillFrame.FindChild("ImgDetail").gameObject;
		Transform transform = LeaderSkillFrame.FindChild("LabelSkillNg");
		// The child lookups above already run before this check.
		if (LeaderSkillFrame != null)
		{
			component.gameObject.SetActive(!isNgByNoFriend);
			component3.gameObject.SetActive(!isNgByNoFriend);
			component2.gameObject.SetActive(!isNgByNoFriend);
			gameObject.gameObject.SetActive(!isNgByNoFriend);
			if (transform != null)
			{
				transform.gameObject.SetActive(isNgByNoFriend);
			}
			if (!isNgByNoFriend)
			{
				List<CardData.LeaderSkill> list = (_cardData != null) ? _cardData.leaderSkill : null;
				bool flag = list != null && list.Count > 0;
				component.text = ((!flag) ? string.Empty : list[0].name);
				component2.Setup((!flag) ? "---" : list[0].text);
				component3.spriteName = ((!flag) ? "musical_icon_skill_empty" : MusicalGameUtill.LeaderSkillType2SprName(list[0].type));
			}
		}
	}

	/// <summary>
	/// Resets the scrolling skill text of the frame's own leader skill, if that component is found.
	/// </summary>
	public void OnCurrentMine()
	{
		ScrollLabel component = this.LabelLeaderSkillFrame.transform.FindChild("LabelDetail/ScrollLabel").GetComponent<ScrollLabel>();
		if (component != null)
		{
			component.Reset();
		}
	}

	/// <summary>
	/// On a fresh open the message shows the current deck name and the input starts empty. After an
	/// error the dialog reopens with the error message and the typed text.
	/// </summary>
	public void PressOpenDeckRename()
	{
		Debug.Log("PressOpenDeckRename");
		string text = this.mDialogCtrl.GetInputText();
		if (this.mDialogNameChangeMsg == null)
		{
			this.mDialogNameChangeMsg = "\n現在的隊伍名稱：" + this.mDackData.name;
			text = string.Empty;
		}
		this.mDialogCtrl.OpenInputText("變更隊伍名稱", this.mDialogNameChangeMsg, text);
		this.mDialogCtrl.SetPositiveCallback(delegate()
		{
			string inputText = this.mDialogCtrl.GetInputText();
			// Half-width and full-width spaces are removed only for the empty check. The length
			// check and the saved name use the raw input, e.g. " ab" passes with length 3 and is
			// saved with its space.
			inputText = inputText.Replace(" ", string.Empty).Replace("　", string.Empty);
			if (inputText.Length <= 0)
			{
				// The input label is cleared first, so the reopened dialog starts empty after an
				// all-space entry.
				this.mDialogCtrl.GetInputTextUI().label.text = string.Empty;
				this.mDialogNameChangeMsg = "\n隊伍名稱需為１個字以上。";
				this.PressOpenDeckRename();
			}
			else if (0 < this.mDialogCtrl.GetInputText().Length && this.mDialogCtrl.GetInputText().Length <= 8)
			{
				this.mDialogNameChangeMsg = null;
				// A name of 1 to 8 characters resets the message and is passed to the deck list
				// interface with this frame.
				this.mDeckMainListBaseInterface.onPressOpenDeckRename(this, this.mDialogCtrl.GetInputText());
			}
			else if (this.mDialogCtrl.GetInputText().Length > 8)
			{
				this.mDialogNameChangeMsg = "\n隊伍名稱需在８個字以內。";
				this.PressOpenDeckRename();
			}
			else
			{
				this.mDialogNameChangeMsg = "\n隊伍名稱需為１個字以上。";
				this.PressOpenDeckRename();
			}
		});
		this.mDialogCtrl.SetNegativeCallback(delegate()
		{
			// Cancelling clears the message so the next open starts fresh.
			this.mDialogNameChangeMsg = null;
		});
		this.mDialogCtrl.SetCloseCallback(delegate()
		{
		});
	}

	/// <summary>
	/// Draws a stacked bar 500 units wide, where the full width stands for the musical's S border
	/// score. Segments 0 to 4 are base, attribute, leader skill, friend and series performance.
	/// </summary>
	private class ParamGageController
	{
		public ParamGageController(Transform baseTr)
		{
			this.m_baseObject = baseTr.gameObject;
			for (int i = 0; i < this.m_gageSprite.Length; i++)
			{
				// Children must be named SpriteGage0 to SpriteGage4 and SpriteBorder0 to
				// SpriteBorder1 to match the array sizes.
				this.m_gageSprite[i] = baseTr.FindChild("SpriteBase/ContainerBase/SpriteGage" + i).GetComponent<UISprite>();
			}
			for (int j = 0; j < this.m_borderSprite.Length; j++)
			{
				this.m_borderSprite[j] = baseTr.FindChild("SpriteBase/ContainerBase/SpriteBorder" + j).GetComponent<UISprite>();
			}
			this.m_overSprite = baseTr.FindChild("SpriteBase/SpriteEffect").gameObject;
		}

		/// <summary>
		/// Sum of the friend's base, series, attribute and leader-skill performance;
		/// UpdateDeckStatusByRhythm and the gauge's friend segment use it.
		/// </summary>
		public static int GetFriendAddPerformance(Rhythm.RhythmGameData.DeckParameter deckParam)
		{
			int num = deckParam.FriendBasePerformance + deckParam.FriendSeriesBonusPerformance + deckParam.FriendAttributeBonusPerformance + deckParam.FriendLeaderSkillPerformance;
			return num;
		}

		/// <summary>
		/// Sum of the friend's base and leader-skill toughness.
		/// </summary>
		public static int GetFriendAddToughness(Rhythm.RhythmGameData.DeckParameter deckParam)
		{
			int num = deckParam.FriendBaseToughness + deckParam.FriendLeaderSkillToughness;
			return num;
		}

		public void SetActive(bool flag)
		{
			this.m_baseObject.SetActive(flag && this.m_borderEnable);
		}

		/// <summary>
		/// A zero S border disables and hides the gauge and logs an error. Otherwise each segment
		/// width is round(value * 500 / S). With S = 10000, base 6000 gives 300, attribute 3000
		/// gives 150 and leader 2000 gives 200. The running total then reaches 650, so leader is
		/// cut to 50 and later segments are hidden.
		/// </summary>
		public void Setup(Rhythm.RhythmGameData.DeckParameter deckParam, int borderScoreS, int borderScoreC)
		{
			if (borderScoreS == 0)
			{
				this.m_borderEnable = false;
				this.m_baseObject.SetActive(false);
				UnityEngine.Debug.LogError("Error : 曲目靜態表中未設定border");
				return;
			}
			this.m_borderEnable = true;
			this.m_baseObject.SetActive(true);
			this.m_overSprite.SetActive(false);
			int friendAddPerformance = CardDeckFrame.ParamGageController.GetFriendAddPerformance(deckParam);
			int basePerformanceExceptFriend = deckParam.BasePerformanceExceptFriend;
			int seriesBonusPerformanceExceptFriend = deckParam.SeriesBonusPerformanceExceptFriend;
			int attributeBonusPerformanceExceptFriend = deckParam.AttributeBonusPerformanceExceptFriend;
			int leaderSkillPerformance = deckParam.LeaderSkillPerformance;
			int num = 0;
			int[] array = new int[]
			{
				basePerformanceExceptFriend,
				attributeBonusPerformanceExceptFriend,
				leaderSkillPerformance,
				friendAddPerformance,
				seriesBonusPerformanceExceptFriend
			};
			int num2 = -1;
			// The over-limit effect shows when the full total, friend included, reaches the S
			// border.
			this.m_overSprite.SetActive(deckParam.TotalPerformance >= borderScoreS);
			for (int i = 0; i < array.Length; i++)
			{
				int num3 = Mathf.RoundToInt((float)(array[i] * 500) / (float)borderScoreS);
				// Zero-width segments are hidden and skipped, so the next visible one is placed
				// after the last visible one.
				if (num3 != 0 && num < 500)
				{
					this.m_gageSprite[i].gameObject.SetActive(true);
					this.m_gageSprite[i].width = num3;
					num += this.m_gageSprite[i].width;
					if (num >= 500)
					{
						this.m_gageSprite[i].width = this.m_gageSprite[i].width - (num - 500);
					}
					if (num2 >= 0)
					{
						// Each later segment starts at the previous visible segment's x plus its
						// width; the first visible segment keeps its prefab position.
						Vector3 localPosition = this.m_gageSprite[num2].transform.localPosition;
						localPosition.x += (float)this.m_gageSprite[num2].width;
						this.m_gageSprite[i].transform.localPosition = localPosition;
					}
					num2 = i;
				}
				else
				{
					this.m_gageSprite[i].gameObject.SetActive(false);
				}
			}
			// Integer division places border 0 for the C score, e.g. C = 6000 and S = 10000 give x
			// = 300.
			Vector3 localPosition2 = new Vector3((float)(borderScoreC * 500 / borderScoreS), 0f, 0f);
			this.m_borderSprite[0].transform.localPosition = localPosition2;
		}

		/// <summary>
		/// Stays false until Setup gets a nonzero S border; SetActive only shows the gauge when it
		/// is true.
		/// </summary>
		private bool m_borderEnable;

		private GameObject m_baseObject;

		private GameObject m_overSprite;

		private UISprite[] m_gageSprite = new UISprite[5];

		private UISprite[] m_borderSprite = new UISprite[2];
	}
}
