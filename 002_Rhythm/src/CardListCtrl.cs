/*
 * Shows the player's cards as a paged, sideways-scrolling grid and lets the player pick cards in
 * several modes: deck change, enhancement base and materials, awakening base and material,
 * multi-release, and a plain list. Setting copies the card stock into ThumbnailInfo records, marks
 * each record's decorations for the chosen mode, sorts the list and draws it into recycled
 * ThumbnailContainer cells, which UIWrapContent refills through WpOnInitializeItem while the panel
 * scrolls. Card taps go to onPressCardThumbnail, which updates the shared SelectCardInfo slots,
 * redraws only the touched cards and refreshes the footer labels; PressCardDecide then sets the
 * controller's next mode or opens a dialog. Init has to run before Setting, because Setting uses
 * the labels, frames and cells that Init looks up. Each frame, Update keeps the scroll bounds,
 * page number, arrow buttons and scroll bar in step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Class for the card list control.
/// </summary>
/// <remarks>
/// note:include the process of card detail.
/// </remarks>
public class CardListCtrl : MonoBehaviour, CardThumbnailInterface
{
	/// <summary>
	/// Receives the next screen mode through its Mode property when a choice is confirmed, and
	/// through the detail view's request callback.
	/// </summary>
	public CardMainController m_Controller;

	//prefab
	public GameObject CardThumbnailPrefab;
	public GameObject DummyThumbnailPrefab;
	/// <summary>
	/// Instantiated at most once, in onHoldCardThumbnail, the first time a card is held.
	/// </summary>
	public GameObject CardDetailDispPrefab;

	//header/footer
	public GameObject CardListTable;
	public UIPanel BasePanel;
	public UIScrollView BaseScrollView;
	public UICenterOnChild BaseCenterOnChild;
	/// <summary>
	/// Recycles a fixed set of cells while the list scrolls; Init points its onInitializeItem at
	/// WpOnInitializeItem.
	/// </summary>
	public UIWrapContent BaseWrapContent;
	public GameObject TitleLabelFrame;//obsolate
	public GameObject InfoLabelFrame;//obsolate
	public GameObject SortStatusFrame;//obsolate
	public GameObject SortModeFrame;//obsolate
	public GameObject EnterFrame;//obsolate
	public GameObject TotalCardFrame;//obsolate
	public GameObject CardTableStatusFrame;//obsolate
	public GameObject HeaderFrame;
	public GameObject FooterFrame;
	public Transform PagePositionParent;
	public GameObject PagerFramePrefab;
	/// <summary>
	/// The bar value maps onto the panel offset through mPanelSizeWidth, in Update for one
	/// direction and in the scroll-bar handlers for the other.
	/// </summary>
	public UIScrollBar ScrollBar;
	public BoxCollider ScrollBarCollider;
	/// <summary>
	/// The arrow buttons are never deactivated; Update moves them far off screen when they should
	/// not show.
	/// </summary>
	public GameObject BtnArrowLeft;
	public GameObject BtnArrowRight;
	/// <summary>
	/// Indexed by (int)MODE, so it has MODE.MAX (10) entries; a null entry makes SetDecideBtn do
	/// nothing for that mode.
	/// </summary>
	public CardListBtn[] DecideBtnList = new CardListBtn[(int)MODE.MAX];

	//footer label
	public UILabel[] DeckChgLabelList;
	public UILabel[] AwakeChgBaseLabelList;
	public UILabel[] MergChgBaseLabelList;
	public UILabel[] MergChgTgtLabelList;
	public UILabel[] TableShowLabelList;
	public UILabel[] BuyMultipleLabelList;
	/// <summary>
	/// Indexed by GAUGE_EXP; only the ADD_GAUGE transform is scaled, and the NOW_GAUGE one is
	/// hidden.
	/// </summary>
	public Transform[] GaugeExpList;
	public GameObject LvUpFrame;
	/// <summary>
	/// Three digit sprites, for ones, tens and hundreds, used by RenewMergMaterialEx.
	/// </summary>
	public UISprite[] LvUpNumber;
	public GameObject SkillLvUpFrame;

	//member
	private Transform mCardDetailDispParent;
	/// <summary>
	/// Needed by every dialog path; PressCardDecide checks it for null, but the coroutines use it
	/// without a check.
	/// </summary>
	private SimpleDialogCtrl mDialogCtrl;
	/// <summary>
	/// Created on the first hold and then kept, so later holds only reactivate it with the list and
	/// index it was given then.
	/// </summary>
	private GameObject mCardDetailDisp;
	private GameObject mCardTableStatus_PictStatusFrame;
	
	//frameの保持
	private GameObject mDeckStatus_TotalPerformance;
	private GameObject mDeckStatus_TotalToughness;
	private GameObject mMergStatus_ExpProgress;
	private GameObject mMergStatus_ExpProgressBar;
	private GameObject mMergStatus_SkillLvUp;
	private GameObject mMergStatus_CardSelect;
	private GameObject mAwakeStatus_Level;
	private GameObject mAwakeStatus_Params;
	private GameObject mAwakeStatus_Skill;
	private GameObject mBuyStatus_Point;
	private GameObject mBuyStatus_Ticket;
	private GameObject mBuyStatus_CardSelect;
	private GameObject mListStatus_Level;
	private GameObject mListStatus_Params;
	private GameObject mListStatus_Skill;
	private GameObject mPictStatus_Level;
	private GameObject mPictStatus_Params;
	private GameObject mPictStatus_Skill;

	//setting frame
	private GameObject mSettingDeckChgFrame;
	private GameObject mSettingAwakeChgBaseFrame;
	private GameObject mSettingMergChgBaseFrame;
	private GameObject mSettingMergChgTgtFrame;
	private GameObject mSettingTableShowFrame;
	private GameObject mSettingBuyChgBaseFrame;

	//ヘッダ部分
	private UILabel mSceneTitleLabel;
	private UILabel mSceneInfoLabel;
	private UISprite[] mPagePositionList;
	private UILabel mSortModeLabel;

	/// <summary>
	/// Recomputed every frame in Update from the scroll position, so setting it anywhere else lasts
	/// only until the next frame.
	/// </summary>
	private int mPageNo;
	private int mNextPageNo;
	private int mMaxPageNo;

	/// <summary>
	/// The footer label array of the current mode, or null when the mode has no footer; the Renew
	/// methods index into it.
	/// </summary>
	private UILabel[] mTgtLabelList;

	private SortPanelController mSortPanelCtrl = null;
	/// <summary>
	/// Seven columns by two rows of cards make one page.
	/// </summary>
	private const int TILE_SIZE_WIDTH = 7;//大きいサイズの場合（横）１画面（ページ）あたりのカード表示数を符号化
	private const int TILE_SIZE_HEIGHT = 2;//符号12から近いものを採用
	/// <summary>
	/// 14 cards per page; Update shows the scroll bar only when there are more than this.
	/// </summary>
	private const int PAGE_TILE_NUM = TILE_SIZE_WIDTH * TILE_SIZE_HEIGHT;//１ページに表示されるカード数

	//最終の調整（先頭が画面端に来るように調整）
	private const int DRAW_START_POS_X = -411;
	private const int DRAW_START_POS_Y = 66;

	/// <summary>
	/// Column pitch in pixels, so one page spans 7 * 137 = 959 pixels in the paging maths.
	/// </summary>
	private const int DRAW_SIZE_WIDTH = 137;
	private const int DRAW_SIZE_HEIGHT = 232;
	private const int DRAW_CARD_SIZE_WIDTH = 120;

	private const int DECK_FRAME_SIZE_WIDTH = 1136;

	//Table属性
	private const string TABLE_STATUS_FRAME_LABEL = "Label";
	private const string TABLE_STATUS_FRAME_LABEL_VALUE_NUM = "LabelValue";
	private const string TABLE_STATUS_FRAME_LABEL_VALUE_MAX = "LabelMax";
	private const string TABLE_STATUS_FRAME_LABEL_PROGRESS = "LabelProgress";

	//各処理で選択できる最大数に変えられる（MergMaterialを10に変更など、ゲームシステム上可能）ため、可能な時は変数を利用する

	private static int[] MAX_SELECT_NUM = {0,7,7,1,10,1,1,10,1,1};
	/// <summary>
	/// Slot count of every SelectCardInfo list; it is read only when a list is built or reset.
	/// </summary>
	private static int MAX_SELECT_NUM_ALL = 10;

	/// <summary>
	/// Raises the shared slot count only when the new limit is larger, and never lowers it: passing
	/// 15 makes both the slot count and the buy limit 15, while passing 5 leaves the slot count at
	/// 10 and sets the limit to 5. The fields are static, so every instance is affected, and an
	/// existing slot list keeps its old length until its next Reset.
	/// </summary>
	public static void SetMaxBuyMultipleNum(int num)
	{
		if (num > MAX_SELECT_NUM_ALL)
		{
			MAX_SELECT_NUM_ALL = num;
		}
		MAX_SELECT_NUM[(int)MODE.BUY_MULTIPLE] = num;
	}

	//カードサムネイル情報クラス
	private class ThumbnailInfo
	{
		//フィールド
		public CardData m_cardData;

		//Decorate情報
		public bool m_isUnSelect = false;
		public bool m_dispCursor = false;
		public bool m_dispJoin = false;
		public bool m_dispBaseFrame = false;
		public bool m_dispAttributeEffect = false;
		public bool m_dispDecideIndex = false;
		public bool m_dispLimitBreak = false;
		/// <summary>
		/// Slot number plus one, shown as a badge; -1 means no badge.
		/// </summary>
		public int m_decideIndex = -1;
		/// <summary>
		/// Passed to SetDecideIndex together with the badge, and set only in the deck modes.
		/// </summary>
		public bool m_deckSet = false;

		//ファンクション
		public void DecorateThumbnail(CardThumbnail _ct)
		{
			// Cells are recycled for different cards, so every flag is written on every call;
			// skipping one would leave the previous card's state on the cell.
			_ct.ShowCursor(m_dispCursor);
			_ct.ShowJoin(m_dispJoin);
			_ct.SetUnSelect(m_isUnSelect);
			_ct.ShowBaseFrame(m_dispBaseFrame);
			_ct.ShowAttributeEffect(m_dispAttributeEffect);
			_ct.ShowLimitBreak(m_dispLimitBreak);
			_ct.SetDecideIndex(m_dispDecideIndex, m_decideIndex, m_deckSet);
		}

		//ファンクション
		public void ClearDecorate()
		{
			m_dispCursor = false;
			m_dispJoin = false;
			m_isUnSelect = false;
			m_dispBaseFrame = false;
			m_dispAttributeEffect = false;
			m_dispDecideIndex = false;
			m_dispLimitBreak = false;
			m_deckSet = false;
			m_decideIndex = -1;
		}

		//ファンクション
		public void ClearDecideIndex()
		{
			// Clears only the number badge and keeps the cursor, join and unselect marks, so the
			// badges can be recomputed without losing the marks that Setting decided for the mode.
			m_dispDecideIndex = false;
			m_deckSet = false;
			m_decideIndex = -1;
		}
	}

	/// <summary>
	/// The sorted master list; the cell at position i of the container with realIndex r shows entry
	/// r * 2 + i.
	/// </summary>
	private List<ThumbnailInfo> mThumbnailInfoList = new List<ThumbnailInfo>();
	/// <summary>
	/// While false, WpOnInitializeItem skips refilling cells; it is cleared only inside the fast
	/// scroll-bar drag loop.
	/// </summary>
	private bool mIsInitializeItem = true;
	/// <summary>
	/// Number of cells one WrapContent pass covers, used to count passes during a scroll-bar drag.
	/// </summary>
	private static readonly int WARP_CONTENT_NUM = 10;

	public void SetCardDetailDispParent(Transform _parent)
	{
		this.mCardDetailDispParent = _parent;
	}
	
	public void SetDialogCtrl( SimpleDialogCtrl _dialog )
	{
		this.mDialogCtrl = _dialog;
	}

	/// <summary>
	/// Reads from the detail view, so onHoldCardThumbnail must have created it first.
	/// </summary>
	public ulong DetailDispCardDataId
	{
		get{ return this.mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData.dataId; }
	}

	/// <summary>
	/// Empties the selection slots but keeps mBaseCardDataId and mFirstSpaceIndex, because Reset
	/// replaces only the list.
	/// </summary>
	public void ResetSelect()
	{
		this.mSelectCardInfo.Reset();
	}

	//初期設定の取得
	private class SelectCardInfo
	{
		//フィールド
		private List<ulong> mSelectCardDataIdList;
		/// <summary>
		/// The slot that DECK_SINGLE overwrites on each tap; Setting sets it to the first empty
		/// slot.
		/// </summary>
		public int mFirstSpaceIndex = -1;
		/// <summary>
		/// Id of the base card in the merge and awake material modes, copied from SettingData.
		/// </summary>
		public ulong mBaseCardDataId = INVALID_ID;
		/// <summary>
		/// Marks an empty slot; the searches for free space and the counts of selected cards all
		/// compare against it.
		/// </summary>
		public static readonly ulong INVALID_ID = 0;

		//プロパティ
		public static int LIST_LENGTH
		{
			// Reads the static limit at call time, so lists built before a later
			// SetMaxBuyMultipleNum keep their shorter length.
			get
			{
				return CardListCtrl.MAX_SELECT_NUM_ALL;
			}
		}

		//ファンクション
		public SelectCardInfo()
		{
			// A new ulong array is zero-filled, so every slot starts as INVALID_ID.
			this.mSelectCardDataIdList = new List<ulong>(new ulong[LIST_LENGTH]);
		}

		public void Reset()
		{
			// Builds a new list instead of clearing the old one, so the length follows the current
			// LIST_LENGTH.
			this.mSelectCardDataIdList = new List<ulong>(new ulong[LIST_LENGTH]);
		}

		public void RemoveByDataId(ulong cardDataId,bool isSpaceAligned)
		{
			// Aligned removal shifts the later ids left: [5,8,9,0] without 8 becomes [5,9,0,0].
			// Unaligned removal keeps positions: [5,0,9,0], which is what the deck mode needs to
			// keep its slot order.
			int index = this.mSelectCardDataIdList.IndexOf(cardDataId);
			if (index >= 0)
			{
				if (isSpaceAligned)
				{
					this.mSelectCardDataIdList.Remove(cardDataId);
					this.mSelectCardDataIdList.Add(INVALID_ID);
				}
				else
				{
					this.mSelectCardDataIdList[index] = INVALID_ID;
				}
			}
		}

		public void SetByList(SettingData sd)
		{
			// Ids beyond the slot count are dropped; when sd is null the base id keeps its
			// previous value, because Reset does not touch it.
			this.Reset();

			if (sd != null)
			{
				this.mBaseCardDataId = sd.mBaseCardDataId;

				if (sd.mSelectCardIdList != null)
				{
					for (int i=0; i<sd.mSelectCardIdList.Count && i<this.mSelectCardDataIdList.Count; ++i)
					{
						this.mSelectCardDataIdList[i] = sd.mSelectCardIdList[i];
					}
				}
			}
		}

		public void SetByIndex(ulong cardDataId,int index)
		{
			this.mSelectCardDataIdList[index] = cardDataId;
		}

		/// <summary>
		/// Fills the first empty slot and returns its index, or returns -1 without change when
		/// every slot is full.
		/// </summary>
		public int SetBySpace(ulong cardDataId)
		{
			int index = this.mSelectCardDataIdList.IndexOf(INVALID_ID);
			if (index >= 0)
			{
				this.mSelectCardDataIdList[index] = cardDataId;
				return index;
			}
			return -1;
		}

		/// <summary>
		/// The single-choice modes keep their choice in slot 0.
		/// </summary>
		public void SetByOnce(ulong cardDataId)
		{
			this.mSelectCardDataIdList[0] = cardDataId;
		}

		public ulong GetByIndex(int index)
		{
			return this.mSelectCardDataIdList[index];
		}

		public ulong GetByOnce()
		{
			return this.mSelectCardDataIdList[0];
		}

		/// <summary>
		/// First empty slot, or -1 when every slot is full.
		/// </summary>
		public int GetSpece()
		{
			return this.mSelectCardDataIdList.IndexOf(INVALID_ID);
		}

		public bool Contains(ulong cardDataId)
		{
			return this.mSelectCardDataIdList.Contains(cardDataId);
		}

		public int IndexOf(ulong cardDataId)
		{
			return this.mSelectCardDataIdList.IndexOf(cardDataId);
		}

		/// <summary>
		/// True when at least one slot holds a card id.
		/// </summary>
		public bool IsEnableSelectCard()
		{
			return 	(this.mSelectCardDataIdList.FindIndex( item => item != INVALID_ID) == -1) ? false : true ;
		}

		/// <summary>
		/// Number of filled slots, wherever they are.
		/// </summary>
		public int GetEnableSelectNum()
		{
			return this.mSelectCardDataIdList.FindAll( item => item != INVALID_ID).Count;
		}
	}

	public MODE CurrentMode{ get { return this.kMode; } }

	/// <summary>
	/// Input to Setting: mUnSelectCardIdList greys cards out, mSelectCardIdList preloads the slots
	/// in order, and mBaseCardDataId marks the base card.
	/// </summary>
	public class SettingData
	{
		//フィールド
		public ulong mBaseCardDataId = SelectCardInfo.INVALID_ID;
		public List<ulong> mSelectCardIdList = new List<ulong>();
		public List<ulong> mUnSelectCardIdList = new List<ulong>();
	}

	//ボタン配列値
	private enum LABEL_LIST_ID
	{
		/// <summary>
		/// Positions in the footer label arrays; RenewCardInfo casts each array index to this enum,
		/// so the array order must match.
		/// </summary>
		HAVE_NOW = 0,
		HAVE_MAX,
		LV_NOW,
		LV_MAX,
		PERFORM,
		STAMINA,
		SKL_NAME,
		SKL_LV,
		SELECT_NUM,
		SELECT_MAX,
		SKL_PERCENT,
		PERFORM_UP,
		STAMINA_UP,
		GACHA_UP,
		TICKET_UP,
	}

	/// <summary>
	/// Positions in GaugeExpList.
	/// </summary>
	private enum GAUGE_EXP
	{
		NOW_GAUGE = 0,
		ADD_GAUGE,
	}

	//モード種別定義
	public enum MODE
	{
		/// <summary>
		/// The numeric values index MAX_SELECT_NUM and DecideBtnList, so the order of the members
		/// must not change.
		/// </summary>
		NONE = 0x00,
		DECK_SINGLE,	//デッキチェンジ（１人設定）
		DECK_MULTIPLE,	//デッキチェンジ（複数設定）
		MERG_BASE,	//合成ベース
		MERG_MATERIAL, //合成素材
		AWAKE_BASE,	//進化ベース
		AWAKE_MATERIAL,	//進化素材
		BUY_MULTIPLE,	//複数売却
		CARD_LIST,		//カード一覧（テーブルイベントで使用）
		PICTORIAL,		//図録（現状未使用、今後使用する可能性はある）
		MAX,
	}
	/// <summary>
	/// Set by Setting and read by every tap, footer and decide path.
	/// </summary>
	private MODE kMode = MODE.NONE;

	private enum SORT_STATUS
	{
		/// <summary>
		/// OnClickSortPanel turns option index i into (SORT_STATUS)(i + 1), so SORT_STATUS_OPTIONS
		/// must follow this order starting at PERFORMANCE.
		/// </summary>
		NONE = 0x00,
		PERFORMANCE,
		TOUGHNESS,
		TEAM,
		MUSIC,
		DANCE,
		STORY,
		SKILL_LV,
		RARITY,
		CARD_LV,
		CREATE_DATE,
		AWAKED,		//覚醒
		SERIES,
		POINT_BONUS,
		TICKET_BONUS,

		MAX,
	}
	/// <summary>
	/// Fourteen captions, one for each status from PERFORMANCE to TICKET_BONUS, in enum order.
	/// </summary>
	private static string[] SORT_STATUS_OPTIONS = {
		"演技",
		"韌性",
		"隊伍順序",
		"MUSIC屬性順序",
		"DANCE屬性順序",
		"STORY屬性順序",
		"技能Lv",
		"稀有度",
		"演員Lv",
		"最新獲得順序",
		"有覺醒經驗",
		"服裝系列",
		"點數獎勵",
		"票券獎勵"
	};

	private enum SORT_MODE
	{
		NONE = 0x00,
		DESC,
		ASC,

		MAX,
	}
	private static string[] SORT_MODE_OPTIONS = {
		"由高至低",
		"由低至高"
	};

	/// <summary>
	/// Init resets both sort fields to these same defaults.
	/// </summary>
	private SORT_STATUS kSortStatus = SORT_STATUS.PERFORMANCE;
	private SORT_MODE kSortMode = SORT_MODE.DESC;

	private Hashtable mCardHash;

	/// <summary>
	/// Shared by the tap handler, the footer, the decide check and the release calculation; Setting
	/// reloads it from SettingData.
	/// </summary>
	private SelectCardInfo mSelectCardInfo = new SelectCardInfo();

	/// <summary>
	/// Found in Init; each cell's GameObject name is parsed as an integer realIndex when redrawing,
	/// so the names must stay numeric.
	/// </summary>
	private ThumbnailContainer[] mThumbnailObjList = null;

	/// <summary>
	/// True while the scroll-bar foreground is held; it stops Update from moving the bar and turns
	/// on OnValueChangeScrollBar.
	/// </summary>
	private bool mIsDraggingScrollBar = false;

	/// <summary>
	/// Scrollable distance in pixels that matches scroll-bar values 0 to 1; set in
	/// UpdateScrollView.
	/// </summary>
	private float mPanelSizeWidth = 0.0f;

	private int kTotalPerformance = 0;

	private int kTotalToughness = 0;

	/// <summary>
	/// Offset at the previous drag update, used to count how far the drag jumped.
	/// </summary>
	private float mOldOffsetValue = 0.0f;

	/// <summary>
	/// Baselines from SettingDeckParam that RenewDeckInfo subtracts to show the change.
	/// </summary>
	private int kHoldPerformance = 0;

	private int kHoldToughness = 0;

	/// <summary>
	/// Level gain shown last time; the level-up tween replays only when it changes.
	/// </summary>
	private int kAddLevelUp = 0;
	
	/// <summary>
	/// [0] animates the level-up frame and [1] the skill label; the array is created only when
	/// Setting runs in MERG_MATERIAL mode.
	/// </summary>
	private TweenScale[] mScaleTween;
	
	/// <summary>
	/// Cached lazily by GetSpringPanel.
	/// </summary>
	private SpringPanel mSpringPanel = null;
	
	private bool isset;
	/// <summary>
	/// Channel for dialog results: empty means waiting, and the callbacks write "positive" or
	/// "negative". Each waiting loop clears it before opening its dialog.
	/// </summary>
	private string callbackMassage = string.Empty;

	void Awake()
	{	
	}

	/// <summary>
	/// With a single page the list cannot scroll, so re-enabling the object returns the panel, clip
	/// offset and momentum to the origin.
	/// </summary>
	void OnEnable()
	{
		//ページが一つならnowPageだけは戻しておく
		if (this.mMaxPageNo == 1)
		{
			this.BasePanel.transform.localPosition = Vector3.zero;
			this.BasePanel.clipOffset = Vector2.zero;
			this.BaseScrollView.currentMomentum = Vector3.zero;
		}
	}
	
	// Use this for initialization
	void Start()
	{
	}

	/// <summary>
	/// Init this instance.
	/// </summary>
	/// <remarks>
	/// Data証る時には副所に設定してあり、非表示の場合の初期化ができないため、
	/// Dataが出来た段階でInitを読んでもらって、励ますのに情報を取れるようにする処理を追加した。
	/// いくつかの初期化項目をStartからここに移動。
	/// </remarks>
	public void Init()
	{
		//ヘッダ情報
		bool flg = this.gameObject.activeInHierarchy;
		// Activates the object for the lookups and the cell setup below; the earlier active state
		// is restored once the cells are ready.
		this.gameObject.SetActive(true);
		this.mSceneTitleLabel = this.HeaderFrame.transform.SafeFind("TitleLabelFrame/Label").GetSafeComponent<UILabel>();
		this.mSceneInfoLabel = this.HeaderFrame.transform.SafeFind("InfoLabel").GetSafeComponent<UILabel>();
		this.mSettingDeckChgFrame = this.FooterFrame.transform.SafeFind("SettingDeckChgFrame").gameObject;
		this.mSettingAwakeChgBaseFrame = this.FooterFrame.transform.SafeFind("SettingAwakeChgBaseFrame").gameObject;
		this.mSettingMergChgBaseFrame = this.FooterFrame.transform.SafeFind("SettingMergChgBaseFrame").gameObject;
		this.mSettingMergChgTgtFrame = this.FooterFrame.transform.SafeFind("SettingMergChgTgtFrame").gameObject;
		this.mSettingTableShowFrame = this.FooterFrame.transform.SafeFind("SettingTableShowFrame").gameObject;
		this.mSettingBuyChgBaseFrame = this.FooterFrame.transform.SafeFind("SettingBuyChgBaseFrame").gameObject;

		// SortModeFrame must be assigned, because this label shows the sort direction and
		// PressSortModeChange flips it.
		this.mSortModeLabel = this.SortModeFrame.transform.SafeFind("Container/_Label").GetComponent<UILabel>();
		if (this.kSortMode == SORT_MODE.ASC)
		{
			mSortModeLabel.text = "由低至高";
		}
		else
		{
			mSortModeLabel.text = "由高至低";
		}

		this.mPageNo = 0;
		// Passing true includes inactive cells, so cells hidden at this point are still set up.
		this.mThumbnailObjList = this.CardListTable.transform.FindChild("Container").GetComponentsInChildren<ThumbnailContainer>(true);
		for (int i = 0; i < this.mThumbnailObjList.Length; ++i)
		{
			this.mThumbnailObjList[i].Init(this.CardThumbnailPrefab);
			for (int j = 0; j < this.mThumbnailObjList[i].mCardThumbnail.Length; ++j)
			{
				// Registers this controller as the CardThumbnailInterface receiver of every
				// thumbnail, so taps and holds come back here.
				this.mThumbnailObjList[i].mCardThumbnail[j].SetInterface(this,null);
			}
		}
		// From here on, UIWrapContent refills cells through WpOnInitializeItem as they wrap.
		this.BaseWrapContent.onInitializeItem = this.WpOnInitializeItem;

		//ヘッダー情報
		this.kSortStatus = SORT_STATUS.PERFORMANCE;
		this.kSortMode = SORT_MODE.DESC;

		this.gameObject.SetActive(flg);

		// sort 関連
		this.mSortPanelCtrl = this.HeaderFrame.transform.SafeFind("SortPanel").GetSafeComponent<SortPanelController>();
		List<string> sortOptionList_ = new List<string>();
		for( int i = 0; i < SORT_STATUS_OPTIONS.Length; i++ ) {
			sortOptionList_.Add( SORT_STATUS_OPTIONS[i] );
		}
		// Starts on option 0, which maps to PERFORMANCE.
		this.mSortPanelCtrl.Setting(sortOptionList_, OnClickSortPanel, 0);

		//スクロールバー
		UIEventListener scrollBarListener = UIEventListener.Get(this.ScrollBar.transform.FindChild("Foreground").gameObject);
		// Hooked on the foreground so that pressing it stops the spring and releasing it springs
		// to the chosen spot.
		scrollBarListener.onPress += this.OnPressScrollBar;
	}

	/// <summary>
	/// Index 6, for example, becomes 7, which is SKILL_LV and matches the "技能Lv" caption. The
	/// current list is re-sorted with its marks kept and every cell is redrawn; the scroll position
	/// is not changed.
	/// </summary>
	public bool OnClickSortPanel( int selectIdx_ ) {
		this.kSortStatus = (SORT_STATUS)selectIdx_ + 1 ;
		SortCardList(ref mThumbnailInfoList, this.kSortStatus, this.kSortMode);
		this.UpdateThumbnailAll();
		return true;
	}

	/// <summary>
	/// Flips the direction, updates the label, then re-sorts and redraws in the same way as a
	/// sort-key change.
	/// </summary>
	public void PressSortModeChange()
	{
		if (this.kSortMode == SORT_MODE.ASC)
		{
			this.kSortMode = SORT_MODE.DESC;
			this.mSortModeLabel.text = "由高至低";
		}
		else
		{
			this.kSortMode = SORT_MODE.ASC;
			this.mSortModeLabel.text = "由低至高";
		}

		//ソート
		SortCardList(ref this.mThumbnailInfoList, this.kSortStatus, this.kSortMode);
		//描画
		this.UpdateThumbnailAll();
		return;
	}

	/// <summary>
	/// Opens a single OK dialog with no callbacks, so nothing waits on it.
	/// </summary>
	public void DispAwakeInfo()
	{
		//覚醒素材が無かった場合の処理
		this.mDialogCtrl.Open("沒有覺醒演員", "沒有可以覺醒的演員。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
		return;
	}

	// 各モードでの表示対象の絞り込み
	public void Setting(MODE _mode, SettingData _settingData)
	{
		// The mode chosen here drives the marks, the footer frame, the label array and the
		// selection limit.
		this.kMode = _mode;	///< 各モードの切り替え

		// An empty SettingData lets the Contains checks below run without null tests.
		if (_settingData == null)
		{
			_settingData = new SettingData();
		}
		// Resets the slots and preloads them, and takes the base id, before any marks are
		// computed.
		this.mSelectCardInfo.SetByList(_settingData);

		//フッター情報
		this.mSettingDeckChgFrame.SetActive(false);
		this.mSettingAwakeChgBaseFrame.SetActive(false);
		this.mSettingMergChgBaseFrame.SetActive(false);
		this.mSettingMergChgTgtFrame.SetActive(false);
		this.mSettingTableShowFrame.SetActive(false);
		this.mSettingBuyChgBaseFrame.SetActive(false);
		
		// The list is rebuilt from the card stock on every call, so marks from an earlier mode are
		// discarded.
		this.mThumbnailInfoList.Clear();
		for( int i=0; i<Singleton<UserStatus>.GetInstance().cardStock.Count; ++i)
		{
			ThumbnailInfo ti = new ThumbnailInfo();
			ti.m_cardData = Singleton<UserStatus>.GetInstance().cardStock[i];
			this.mThumbnailInfoList.Add(ti);
		}
		
		// Set of card ids that appear in any deck; entries without card data are skipped, and a
		// card found in several decks is stored once.
		Hashtable deckCardHash = new Hashtable();
		List<DeckData> deckDataList = Singleton<UserStatus>.GetInstance().playerDecks;
		foreach( var dd in deckDataList )
		{
			List<DeckData.DeckDetail> deckCardList = dd.cardList;
			foreach( var detail in deckCardList )
			{
				CardData cd = detail.cardData;
				if( cd == null ) continue;
				if( deckCardHash.ContainsKey(detail.cardData.dataId) == true ) continue;
				deckCardHash.Add(detail.cardData.dataId,true) ;
			}
		}

		//ヘッダ情報
		this.mTgtLabelList = null;
		switch (this.kMode)
		{
		case MODE.DECK_SINGLE:	//デッキチェンジ（１人設定）
		case MODE.DECK_MULTIPLE:	//デッキチェンジ（複数設定）
			this.mSceneTitleLabel.text = "隊伍組成";
			this.mSceneInfoLabel.text = "請選擇演員";
			this.mSettingDeckChgFrame.SetActive(true);

			this.mTgtLabelList = this.DeckChgLabelList;

			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong cardId = ti.m_cardData.dataId;
				if (_settingData.mUnSelectCardIdList.Contains(cardId) == true)
				{
					ti.m_isUnSelect = true;
				}
			}

			// The tap slot is the first empty preloaded slot: with [11,12,0,14,…] it is 2. With no
			// empty slot it is -1.
			if (this.kMode == MODE.DECK_SINGLE)
			{
				this.mSelectCardInfo.mFirstSpaceIndex = this.mSelectCardInfo.GetSpece();
			}

			break;
		case MODE.MERG_BASE:	//合成ベース
			this.mSceneTitleLabel.text = "強化練習";
			this.mSceneInfoLabel.text = "請選擇要進行強化練習的演員";
			this.mSettingMergChgBaseFrame.SetActive(true);

			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong cardDataId = this.mThumbnailInfoList[i].m_cardData.dataId;

				if (_settingData.mUnSelectCardIdList.Contains(cardDataId) == true)
				{
					ti.m_isUnSelect = true;
				}

				if (deckCardHash.ContainsKey(cardDataId) == true)
				{
					ti.m_dispJoin = false;
				}

				if (this.mSelectCardInfo.Contains(cardDataId) == true)
				{
					ti.m_dispCursor = true;
				}
			}

			this.mTgtLabelList = this.MergChgBaseLabelList;
			break;
		case MODE.MERG_MATERIAL:	//合成素材
			this.mSceneTitleLabel.text = "強化練習";
			this.mSceneInfoLabel.text = "請選擇要進行強化練習的對象";
			this.mSettingMergChgTgtFrame.SetActive(true);

			// The tweens are fetched only on this path, and RenewMergMaterialEx depends on them.
			this.mScaleTween = new TweenScale[2];
			mScaleTween[0] = this.LvUpFrame.GetComponent<TweenScale>();
			mScaleTween[1] = this.SkillLvUpFrame.GetComponent<TweenScale>();
			
			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong cardDataId = this.mThumbnailInfoList[i].m_cardData.dataId;

				if (_settingData.mUnSelectCardIdList.Contains(cardDataId) == true)
				{
					ti.m_isUnSelect = true;
					if (_settingData.mBaseCardDataId == cardDataId)
					{
						ti.m_dispBaseFrame = true;
					}
				}

				if (deckCardHash.ContainsKey(cardDataId) == true)
				{
					ti.m_dispJoin = true;
				}
				
				// Locked cards, flagged by isLock == 1, cannot be chosen as material.
				if (ti.m_cardData.isLock == 1)
				{
					ti.m_isUnSelect = true;
				}

				// SHOW限定カードの場合はそもそも素材にしない
				if( ti.m_cardData.cardType == CardData.CARD_TYPE.AWAKE_ONLY 
				 || ti.m_cardData.cardType == CardData.CARD_TYPE.LIMIT_ONLY
				 || ti.m_cardData.cardType == CardData.CARD_TYPE.AWAKE_LIMIT ) {
					// Cards of these three card types are never offered as material.
					ti.m_isUnSelect = true;
				}

				if (this.mSelectCardInfo.Contains(cardDataId) == true)
				{
					ti.m_dispCursor = true;
				}
			}
			
			this.mTgtLabelList = this.MergChgTgtLabelList;
			break;
		case MODE.AWAKE_BASE:	//進化ベース
			this.mSceneTitleLabel.text = "特別練習";
			this.mSceneInfoLabel.text = "請選擇要進行特別練習的演員";
			this.mSettingAwakeChgBaseFrame.SetActive(true);

			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong cardDataId = ti.m_cardData.dataId;

				if (_settingData.mUnSelectCardIdList.Contains(cardDataId) == true)
				{
					ti.m_isUnSelect = true;
				}

				if (deckCardHash.ContainsKey(cardDataId) == true)
				{
					ti.m_dispJoin = true;
				}

				if (this.mSelectCardInfo.Contains(cardDataId) == true)
				{
					ti.m_dispCursor = true;
				}
			}

			// The base step hides the "ContainerBg" child and the material step shows it again.
			this.mSettingAwakeChgBaseFrame.transform.Find("ContainerBg").gameObject.SetActive(false);
			this.mTgtLabelList = this.AwakeChgBaseLabelList;
			break;
		case MODE.AWAKE_MATERIAL:	//進化素材
			this.mSceneTitleLabel.text = "特別練習";
			this.mSceneInfoLabel.text = "請選擇要進行特別練習的對象";
			this.mSettingAwakeChgBaseFrame.SetActive(true);

			// The base card comes from the settings id and is compared with every candidate below.
			CardData baseCardData = Singleton<UserStatus>.GetInstance().GetCardData(_settingData.mBaseCardDataId);	

			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong _dataId = this.mThumbnailInfoList[i].m_cardData.dataId;

				if (_settingData.mUnSelectCardIdList.Contains(_dataId) == true)
				{
					ti.m_isUnSelect = true;
					if (_settingData.mBaseCardDataId == _dataId)
					{
						ti.m_dispBaseFrame = true;
					}
				}
				
				// The limit-break marker shows only for cards that can be awakened with the base
				// and only when either card already has awakenings.
				if( CardMain.IsAwakeEnableCard( baseCardData, ti.m_cardData ) ) {
					if ( baseCardData.awake > 0 || ti.m_cardData.awake > 0 )
					{
						ti.m_dispLimitBreak = true;
					}
				}

				if (deckCardHash.ContainsKey(_dataId) == true)
				{
					ti.m_dispJoin = true;
				}

				if (ti.m_cardData.isLock == 1)
				{
					ti.m_isUnSelect = true;
				}

				if (this.mSelectCardInfo.Contains(_dataId) == true)
				{
					ti.m_dispCursor = true;
				}
			}

			this.mSettingAwakeChgBaseFrame.transform.Find("ContainerBg").gameObject.SetActive(true);
			this.mTgtLabelList = this.AwakeChgBaseLabelList;
			break;
		case MODE.BUY_MULTIPLE:	//複数売却
			this.mSceneTitleLabel.text = "演員退團";
			this.mSceneInfoLabel.text = "請選擇想使之退團的演員";
			
			this.mSettingBuyChgBaseFrame.SetActive(true);

			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong cardDataId = this.mThumbnailInfoList[i].m_cardData.dataId;

				// Deck members are marked as joined and cannot be chosen for release.
				if (deckCardHash.ContainsKey(cardDataId) == true)
				{
					ti.m_dispJoin = true;
					ti.m_isUnSelect = true;
				}
				
				if (ti.m_cardData.isLock == 1)
				{
					ti.m_isUnSelect = true;
				}

				if (this.mSelectCardInfo.Contains(cardDataId) == true)
				{
					ti.m_dispCursor = true;
				}
			}

			this.mTgtLabelList = this.BuyMultipleLabelList;
			break;
		case MODE.CARD_LIST:	//カード一覧（テーブルイベントで使用）
			this.mSceneTitleLabel.text = "演員一覧";
			this.mSceneInfoLabel.text = "點擊演員即可確認詳細資訊";
			
			this.mSettingTableShowFrame.SetActive(true);

			for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
			{
				ThumbnailInfo ti = this.mThumbnailInfoList[i];
				ulong cardDataId = this.mThumbnailInfoList[i].m_cardData.dataId;
				
				if (deckCardHash.ContainsKey(cardDataId) == true)
				{
					ti.m_dispJoin = true;
				}
			}

			this.mTgtLabelList = this.TableShowLabelList;
			break;
		case MODE.PICTORIAL:	//図録（現状未使用、今後使用する可能性はある）
			break;
		default:
			break;
		}

		//フッター情報
		if (this.mTgtLabelList != null)
		{
			// The footer looks cards up by id, so it can be filled before sorting. The sort must
			// come before the badges and drawing, because cells read mThumbnailInfoList by
			// position.
			this.RenewFooterInfo();
		}

		//ソート
		SortCardList(ref this.mThumbnailInfoList, this.kSortStatus, this.kSortMode);
 
		//番号チェック
		this.UpdateThumbnailInfoByNumberIcon();

		//描画
		this.UpdateThumbnailAll();

		//ScrollView更新
		this.UpdateScrollView();

		// Enables the decide button only when IsCardDecide accepts the preloaded slots.
		this.SetDecideBtn(kMode, this.IsCardDecide());

		return;
	}

	/// <summary>
	/// Baselines for the footer differences; they take effect the next time the footer is rebuilt,
	/// so they should be set before Setting to affect the first display.
	/// </summary>
	public void SettingDeckParam(int _performance ,int _toughness)
	{
		this.kHoldPerformance = _performance;
		this.kHoldToughness = _toughness;
	}

	//カード情報をフッタに表示
	private void RenewCardInfo()
	{
		// Shows the card in slot 0. When slot 0 is empty or its id is not in the list,
		// placeholders are shown even if later slots are filled.
		ulong cardId = this.mSelectCardInfo.GetByOnce();
		ThumbnailInfo thumb = mThumbnailInfoList.Find(item=>cardId==item.m_cardData.dataId);

		if (thumb == null)
		{	//未選択時の見え方
			// Null labels are skipped, and array positions beyond SKL_LV fall outside the switch
			// and are left unchanged.
			for (int i=0; i<this.mTgtLabelList.Length; ++i)
			{
				if (this.mTgtLabelList[i] == null)
				{
					continue;
				}

				switch ((LABEL_LIST_ID)i)
				{
				case LABEL_LIST_ID.HAVE_NOW:
					mTgtLabelList[i].text = this.mThumbnailInfoList.Count.ToString();
					break;
				case LABEL_LIST_ID.HAVE_MAX:
					mTgtLabelList[i].text = Singleton<UserStatus>.GetInstance().playerState.getCardMax().ToString();
					break;
				case LABEL_LIST_ID.LV_NOW:
					mTgtLabelList[i].text = "---";
					break;
				case LABEL_LIST_ID.LV_MAX:
					mTgtLabelList[i].text = "---";
					break;
				case LABEL_LIST_ID.PERFORM:
					mTgtLabelList[i].text = "-------";
					break;
				case LABEL_LIST_ID.STAMINA:
					mTgtLabelList[i].text = "-------";
					break;
				case LABEL_LIST_ID.SKL_NAME:
					mTgtLabelList[i].text = "無";
					break;
				case LABEL_LIST_ID.SKL_LV:
					mTgtLabelList[i].text = "(Lv.--)";
					break;
				}
			}			
		}
		else
		{	//選択時の見え方
			CardData cardData = thumb.m_cardData;
			CardData.Skill skillData = null;
			// Only the first skill is shown.
			if (cardData.skill != null && cardData.skill.Count > 0)
			{
				skillData = cardData.skill[0];
			}
			
			if (this.mTgtLabelList[(int)LABEL_LIST_ID.HAVE_NOW] != null)
			{
				this.mTgtLabelList[(int)LABEL_LIST_ID.HAVE_NOW].text = this.mThumbnailInfoList.Count.ToString();
			}

			if (this.mTgtLabelList[(int)LABEL_LIST_ID.HAVE_MAX] != null)
			{
				this.mTgtLabelList[(int)LABEL_LIST_ID.HAVE_MAX].text = Singleton<UserStatus>.GetInstance().playerState.getCardMax().ToString();
			}
			

			if (this.mTgtLabelList[(int)LABEL_LIST_ID.LV_NOW] != null)
			{
				this.mTgtLabelList[(int)LABEL_LIST_ID.LV_NOW].text = cardData.levelNum.ToString();
			}


			if (this.mTgtLabelList[(int)LABEL_LIST_ID.LV_MAX] != null)
			{
				this.mTgtLabelList[(int)LABEL_LIST_ID.LV_MAX].text = cardData.levelMax.ToString();
			}
	
			if (this.mTgtLabelList[(int)LABEL_LIST_ID.PERFORM] != null)
			{
				this.mTgtLabelList[(int)LABEL_LIST_ID.PERFORM].text = cardData.performance.ToString();
			}


			if (this.mTgtLabelList[(int)LABEL_LIST_ID.STAMINA] != null)
			{
				this.mTgtLabelList[(int)LABEL_LIST_ID.STAMINA].text = cardData.toughness.ToString();
			}

			if (this.mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME] != null)
			{
				if (skillData != null)
				{
					this.mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME].text = skillData.name;
					this.mTgtLabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv." + skillData.level + ")";
				}
				else
				{
					this.mTgtLabelList[(int)LABEL_LIST_ID.SKL_NAME].text = "無";
					this.mTgtLabelList[(int)LABEL_LIST_ID.SKL_LV].text = "(Lv.--)";
				}
			}
		}
	}

	//デッキ情報をフッタに表示
	private void RenewDeckInfo()
	{
		// Sums over every slot; a slot whose id matches no card in the list adds nothing.
		int cardPerformance = 0;
		int cardToughness	= 0;
		
		for ( int i = 0; i < SelectCardInfo.LIST_LENGTH; i++ )
		{
			ulong _dataId = mSelectCardInfo.GetByIndex(i);
			ThumbnailInfo thumb = mThumbnailInfoList.Find(item=>item.m_cardData.dataId==_dataId); 
			if( thumb == null ) continue;
			
			cardPerformance += thumb.m_cardData.performance;
			cardToughness	+= thumb.m_cardData.toughness;
		}
		
		//Label
		if ( mTgtLabelList[(int)LABEL_LIST_ID.PERFORM]!=null )
			mTgtLabelList[(int)LABEL_LIST_ID.PERFORM].text = "" + cardPerformance;
		if ( mTgtLabelList[(int)LABEL_LIST_ID.STAMINA]!=null )
			mTgtLabelList[(int)LABEL_LIST_ID.STAMINA].text = "" + cardToughness;
		if ( mTgtLabelList[(int)LABEL_LIST_ID.PERFORM_UP]!=null )
		{
			UILabel uiLabel = mTgtLabelList[(int)LABEL_LIST_ID.PERFORM_UP];
			// With a selected total of 5200 and a baseline of 5000 the label reads "↑ 200" in the
			// first colour; 4850 gives "↓ -150" in the second colour; no change gives "0" in
			// black, because the array stays zero.
			int setValue = (cardPerformance - this.kHoldPerformance);
			float[] arr = new float[3];
			string mojiColorCode = String.Empty;
			if (setValue > 0)
			{
				arr = new float[]{(float)0xff,(float)0x99,(float)0x00};
				mojiColorCode = "↑ ";
			}
			if (setValue < 0)
			{
				arr = new float[]{(float)0x00,(float)0xa0,(float)0xff};
				mojiColorCode = "↓ ";
			}
			uiLabel.text = mojiColorCode + setValue;
			uiLabel.color = new Color(arr[0]/255,arr[1]/255,arr[2]/255);
		}
		if ( mTgtLabelList[(int)LABEL_LIST_ID.STAMINA_UP]!=null )
		{
			UILabel uiLabel = mTgtLabelList[(int)LABEL_LIST_ID.STAMINA_UP];
			// Same rule for toughness against kHoldToughness.
			int setValue = (cardToughness - this.kHoldToughness);
			float[] arr = new float[3];
			string mojiColorCode = String.Empty;
			if (setValue > 0)
			{
				arr = new float[]{(float)0xff,(float)0x99,(float)0x00};
				mojiColorCode = "↑ ";
			}
			if (setValue < 0)
			{
				arr = new float[]{(float)0x00,(float)0xa0,(float)0xff};
				mojiColorCode = "↓ ";
			}
			uiLabel.text = mojiColorCode + setValue;
			uiLabel.color = new Color(arr[0]/255,arr[1]/255,arr[2]/255);
		}
	}

	/// <summary>
	/// With 3 materials chosen the labels read "3" and "10".
	/// </summary>
	private void RenewMergMaterial()
	{
		//Label
		if (this.mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM] != null)
		{
			this.mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM].text = "" + mSelectCardInfo.GetEnableSelectNum();
		}
		if (this.mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX] != null)
		{
			this.mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX].text = "" + MAX_SELECT_NUM[(int)MODE.MERG_MATERIAL];
		}	
	}

	private void RenewMergMaterialEx()	//mergExp
	{
		// The base card must be in the list, because its data is read directly.
		CardData baseData = this.mThumbnailInfoList.Find(item => {return item.m_cardData.dataId == mSelectCardInfo.mBaseCardDataId; }).m_cardData;
		List<CardData> materialDataList = new List<CardData>();
		
		//カードデータをリスト化
		for ( int i = 0; i < SelectCardInfo.LIST_LENGTH; i++ )
		{
			ulong _dataId = mSelectCardInfo.GetByIndex(i);
			ThumbnailInfo thumb = this.mThumbnailInfoList.Find(item => {return item.m_cardData.dataId == _dataId; });
			if( thumb == null ) continue;
			materialDataList.Add(thumb.m_cardData);
		}

		// The whole-number part counts gained levels and the fraction is the remainder; the loop
		// below splits them.
		float mergPercent = CardMainCalcUtil.GetMergLevelAndPercent(baseData, materialDataList);
		int mergLevel = 0;

		// For 2.4 with base level 8 of 10, the first pass gives 1.4 and level 1 (9 < 10), and the
		// second gives 0.4 and level 2, where 10 >= 10 stops it. With a maximum of 9 the loop
		// stops after one pass with 1.4 left, which the gauge clamps to 1.
		if ( mergPercent >= 1.0f )
		{
			while ( mergPercent >= 1.0f )
			{
				--mergPercent;
				++mergLevel;
				if ( (mergLevel + baseData.levelNum) >= baseData.levelMax ) break;
			}
		}
		else if ( baseData.levelNum < baseData.levelMax )
		{
			// Below one level, the gain is rescaled against the exp still missing: with expNum 30
			// of 100 (0.3) and a value of 0.65, the gauge shows (0.65 - 0.3) / 0.7 = 0.5. An
			// expMax of 0 counts as 0.
			float baseExpPercent = (baseData.expMax > 0) ? (float)baseData.expNum / (float)baseData.expMax : 0f;
			mergPercent = (mergPercent - baseExpPercent) / (1.0f - baseExpPercent);
		}
		else
		{
			// A card already at maximum level shows an empty gauge.
			mergPercent = 0f;
		}

		//経験値ゲージ
		Transform parentTrans = GaugeExpList[(int)GAUGE_EXP.NOW_GAUGE];
		Transform addTrans = GaugeExpList[(int)GAUGE_EXP.ADD_GAUGE];
		// Only the added-exp gauge is shown, scaled on x by the remainder and capped at 1.
		parentTrans.gameObject.SetActive(false);
		addTrans.gameObject.SetActive(true);

		float restStart = mergPercent;
		addTrans.localScale = new Vector3(( restStart < 1.0f ) ? restStart : 1.0f, addTrans.localScale.y, addTrans.localScale.z);

		//レベルアップ数
		if ( mergLevel > 0 )
		{
			// A gain of 123 sets the digit sprites [0]=3, [1]=2, [2]=1; a gain of 7 shows only
			// [0]. Each sprite name is "cast_num_" plus the digit.
			LvUpFrame.SetActive(true);
			LvUpNumber[0].gameObject.SetActive(true);
			this.ChangeSprite(LvUpNumber[0], "cast_num_" + mergLevel % 10);
			
			if ( mergLevel >= 10 )
			{
				LvUpNumber[1].gameObject.SetActive(true);
				this.ChangeSprite(LvUpNumber[1], "cast_num_" + mergLevel / 10 % 10);
				
				if ( mergLevel >= 100 )
				{
					LvUpNumber[2].gameObject.SetActive(true);
					this.ChangeSprite(LvUpNumber[2], "cast_num_" + mergLevel / 100 % 10);
				}
				else
				{
					LvUpNumber[2].gameObject.SetActive(false);
				}
			}
			else
			{
				LvUpNumber[1].gameObject.SetActive(false);
				LvUpNumber[2].gameObject.SetActive(false);
			}

			// The level-up tween restarts only when the level gain differs from the last one
			// shown.
			if ( this.kAddLevelUp != mergLevel )
			{
				mScaleTween[0].ResetToBeginning();
				mScaleTween[0].PlayForward();
			}
		}
		else
		{
			LvUpFrame.SetActive(false);
		}
		
		this.kAddLevelUp = mergLevel;
		
		// The variable is reused for the skill value; above 100 it is capped at 100 and both skill
		// labels turn red.
		mergPercent = CardMainCalcUtil.GetMergSkill(baseData, materialDataList);
		UnityEngine.Color color = Color.black;
		if ( mergPercent > 100 )
		{
			color = Color.red;
			mergPercent = 100;
		}
		SkillLvUpFrame.transform.Find("LabelSklLv").GetComponent<UILabel>().color		= color;
		SkillLvUpFrame.transform.Find("LabelSklPercent").GetComponent<UILabel>().color	= color;
		//Label
		UILabel uiLabel_skillUp = MergChgTgtLabelList[(int)LABEL_LIST_ID.SKL_PERCENT];
		string skillUpString = "" + mergPercent;
		// The pop tween plays only when the displayed text actually changes.
		if ( skillUpString != uiLabel_skillUp.text )
		{
			uiLabel_skillUp.text = skillUpString;
			mScaleTween[1].ResetToBeginning();
			mScaleTween[1].Play(true);
		}
	}

	/// <summary>
	/// Totals come from every filled slot, because fromDetail is false here.
	/// </summary>
	private void RenewBuyMultiple()
	{
		int addGacha = 0;
		int addTicket = 0;
		bool haveRare = false;
		CalcBuyInfo(ref addGacha, ref addTicket, ref haveRare, false);
		
		if ( mTgtLabelList[(int)LABEL_LIST_ID.GACHA_UP]!=null )
		{
			mTgtLabelList[(int)LABEL_LIST_ID.GACHA_UP].text = "" + addGacha;	
		}
		
		if ( mTgtLabelList[(int)LABEL_LIST_ID.TICKET_UP]!=null )
		{
			mTgtLabelList[(int)LABEL_LIST_ID.TICKET_UP].text = "" + addTicket;
		}

		if ( mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM]!=null )
			mTgtLabelList[(int)LABEL_LIST_ID.SELECT_NUM].text = "" + mSelectCardInfo.GetEnableSelectNum();
		if ( mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX]!=null )
			mTgtLabelList[(int)LABEL_LIST_ID.SELECT_MAX].text = "" + MAX_SELECT_NUM[(int)MODE.BUY_MULTIPLE];
	}

	//フッタの情報を更新する
	private void RenewFooterInfo()
	{
		// Every mode refreshes the slot-0 card info; the deck, material and release modes then add
		// their own totals.
		switch (kMode)
		{
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:
			this.RenewCardInfo();
			this.RenewDeckInfo();
			break;
		case MODE.MERG_MATERIAL:
			this.RenewCardInfo();
			this.RenewMergMaterial();
			this.RenewMergMaterialEx();
			break;
		case MODE.BUY_MULTIPLE:
			this.RenewCardInfo();
			this.RenewBuyMultiple();
			break;
		default:
			this.RenewCardInfo();
			break;
		}
	}

	//テーブル状態を変更
	private UILabel GetUILabelComponet( GameObject _obj, string _name )
	{
		// Returns null when the object is null, the child is missing, or the child has no UILabel.
		UILabel _com = null;

		if( _obj != null )
		{
			Transform _t = _obj.transform.Find(_name);
			if( _t != null ) 
				_com = _t.gameObject.GetComponent<UILabel>();
		} 

		return _com;
	}

	/// <summary>
	/// Filled slots in slot order with the gaps dropped: [5,0,9] gives [5,9].
	/// </summary>
	public List<ulong> GetCardDataIdList()
	{
		List<ulong> list = new List<ulong>();
		for( int i = 0; i < SelectCardInfo.LIST_LENGTH; ++i )
		{
			ulong _dataId = this.mSelectCardInfo.GetByIndex(i);
			if( _dataId != SelectCardInfo.INVALID_ID )
			{
				list.Add( _dataId );
			}
		}
		return list;
	}

	/// <summary>
	/// Slot 0, which is where the single-choice modes store their pick.
	/// </summary>
	public ulong GetCardDataIdBySelect()
	{
		return this.mSelectCardInfo.GetByOnce();
	}

	//スクロールビューを変更
	private void UpdateScrollView()
	{
		// Pages: 30 cards give (30/14 + 1) * 14 = 42, so 3 pages; 28 cards also give 42, but 28 %
		// 14 == 0 brings it down to 2. With no cards mMaxPageNo becomes 0 and mPageNo becomes -1.
		UIScrollView scr = CardListTable.GetComponent<UIScrollView>();

		int listCount = (this.mThumbnailInfoList.Count / PAGE_TILE_NUM + 1) * PAGE_TILE_NUM;
		this.mMaxPageNo = listCount / PAGE_TILE_NUM;
		if (this.mThumbnailInfoList.Count % PAGE_TILE_NUM == 0)
		{
			this.mMaxPageNo = this.mMaxPageNo - 1;
		}
		if (this.mPageNo >= this.mMaxPageNo)
		{
			this.mPageNo = this.mMaxPageNo - 1;
		}

		// Deactivating and reactivating the table re-runs its OnDisable and OnEnable handlers so
		// it picks up the new list.
		CardListTable.SetActive(false);
		CardListTable.SetActive(true);
		
		//１ページ以下
		if (this.mMaxPageNo <= 1)
		{
			scr.ResetPosition();
			scr.enabled = false;
		}

		// The bar covers the visible fraction: 28 cards give 0.5. The panel width below is the
		// distance past the first page: 30 cards give ((31 / 2) - 7) * 137 = 8 * 137 = 1096
		// pixels, the same bound that Update uses.
		this.ScrollBar.barSize = (float)PAGE_TILE_NUM / mThumbnailInfoList.Count;

		//パネルサイズを取得する
		this.mPanelSizeWidth = DRAW_SIZE_WIDTH * (((this.mThumbnailInfoList.Count + 1) / TILE_SIZE_HEIGHT) - TILE_SIZE_WIDTH);
		return;
	}

	/// <summary>
	/// Picks the caption under each card from the current sort key; the team, attribute and date
	/// sorts show performance.
	/// </summary>
	private void SettingValueStatus(CardThumbnail cardThumb,CardData data)
	{
		//数値
		switch (this.kSortStatus)
		{
		case SORT_STATUS.PERFORMANCE:		//演技
		case SORT_STATUS.TEAM:		//隊伍順序
		case SORT_STATUS.MUSIC:		//Music属性順序
		case SORT_STATUS.DANCE:		//Daice属性順序
		case SORT_STATUS.STORY:		//Staory属性
		case SORT_STATUS.CREATE_DATE:		//最新獲得順序
			cardThumb.SetValueStatus(data.performance.ToString(), true);
			break;
		case SORT_STATUS.TOUGHNESS:		//韌性
			cardThumb.SetValueStatus(data.toughness.ToString(), true);
			break;
		case SORT_STATUS.SKILL_LV:		//技能Lv
			string skillLevel = "";
			if (data.skill != null && data.skill.Count > 0)
			{
				skillLevel = data.skill[0].level.ToString();
			}
			else
			{
				skillLevel = "無技能";
			}
			cardThumb.SetValueStatus(skillLevel, true);
			break;
		case SORT_STATUS.RARITY:		//稀有度
			cardThumb.SetValueStatus(data.rarity.ToString(), true);
			break;
		case SORT_STATUS.CARD_LV:		//演員Lv
			cardThumb.SetValueStatus(data.levelNum.ToString(), true);
			break;
		case SORT_STATUS.AWAKED:		/// 覚醒
			
			// 覚醒済みか限界突破可能の時のみ表示
			if ( data.cardType == CardData.CARD_TYPE.NORMAL ) {		// 獲得型のみ
				// Only NORMAL cards get ○ or ×; other card types show a dash.
				cardThumb.SetValueStatus(( data.isAlreadyAwake == true ) ? "○" : "×", true);	
			}
			else {
				cardThumb.SetValueStatus("－", true);
			}
			break;

		case SORT_STATUS.SERIES:
			// 服ベース. なし.
			cardThumb.SetValueStatus("－", true);
			if( data.seriesMstId != 0 )
			{
				MasterData.SeriesMst mst = Singleton< MasterStatus >.GetInstance().GetSeriesMst( data.seriesMstId );
				if( mst != null )
				{
					// シリーズ名は最大5文字に収める
					string str = mst.name;

					// Series names longer than 5 characters are cut to 5 and given an ellipsis.
					if( str.Length > 5 ) {	// OVER
						str = str.Substring( 0, 5 );
						str += "…";
					}

					cardThumb.SetValueStatus( str, true );
				}
			}
			break;

		case SORT_STATUS.POINT_BONUS:
			cardThumb.SetValueStatus("－", true);
			float ePoint = EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni( data.mstId );
			// A multiplier of 0 keeps the dash; otherwise only the part above 1 is shown, so 1.25
			// reads "+0.25".
			if (ePoint!=0) cardThumb.SetValueStatus("+"+(ePoint-1).ToString("f2"), true);		// 1.1(倍）とかの値が最大＝カンストになるのが分かりやすいので、-1の差分だけ見せる

			break;

		case SORT_STATUS.TICKET_BONUS:
			cardThumb.SetValueStatus("－", true);

			float eTicket = EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni( data.mstId );
			if (eTicket!=0) cardThumb.SetValueStatus("+"+(eTicket-1).ToString("f2"), true);		// 1.1(倍）とかの値が最大＝カンストになるのが分かりやすいので、-1の差分だけ見せる
			break;

		default:
			break;
		}
		return;
	}

	//ソートを行う
	private static void SortCardList(ref List<ThumbnailInfo> _baseList,SORT_STATUS _kSortStatus,SORT_MODE _kSortMode)
	{
		// Each later OrderBy becomes the main key, and because LINQ ordering is stable the earlier
		// ones act as tie-breakers. Lists are built ascending and then reversed for DESC, so the
		// tie-breakers reverse too. The caller's reference is replaced.
		switch (_kSortStatus)
		{
		case SORT_STATUS.PERFORMANCE:
		case SORT_STATUS.TOUGHNESS:
			// Keys for PERFORMANCE, from main key down: performance (or toughness) ascending,
			// rarity ascending, attribute descending, level ascending, master id descending.
			var query5 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
				.OrderBy(data => data.m_cardData.levelNum)							///演員レベル昇順
				.OrderByDescending(data => data.m_cardData.attribute)				///属性降順
				.OrderBy(data => data.m_cardData.rarity)							///レアリティ昇順
				;	
			
			if (_kSortStatus == SORT_STATUS.PERFORMANCE)
			{
				query5 = query5.OrderBy(data => data.m_cardData.performance);	//演技昇順
			} else {
				query5 = query5.OrderBy(data => data.m_cardData.toughness);		//韌性昇順
			}

			_baseList = query5.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.TEAM:		//隊伍順序
			// The main deck's cards come first in slot order, then the other decks, then the rest
			// in their previous order. Here ASC reverses and DESC keeps this order.
			List<DeckData> deckList = Singleton<UserStatus>.GetInstance().playerDecks;
			List<ThumbnailInfo> newList = new List<ThumbnailInfo>(); 
			DeckData mainDeckData = deckList.Find(item=>item.mainFlg==DeckData.TYPE.MAIN);

			// Cards are moved out of _baseList as they are placed, so what is left afterwards is
			// the rest.
			ConvertCardList(mainDeckData, ref newList, ref _baseList);	
			foreach( var deckData in deckList )
			{
				if( deckData.mainFlg == DeckData.TYPE.MAIN ) continue;

				ConvertCardList(deckData, ref newList, ref _baseList);	
			}
			foreach( var t in _baseList )
			{
				newList.Add(t);
			}
			_baseList = newList;
			if (_kSortMode == SORT_MODE.ASC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.MUSIC:		//Music属性順序
		case SORT_STATUS.DANCE:		//Daice属性順序
		case SORT_STATUS.STORY:		//Staory属性
			var query0 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
				.OrderBy(data => data.m_cardData.performance)						///演技昇順
				.OrderBy(data => data.m_cardData.rarity)							///レアリティ昇順
				;
			
			// One cost per attribute value; a lower cost sorts earlier before any reversal.
			int[] attrCostTable;
			switch (_kSortStatus)
			{
			case SORT_STATUS.MUSIC:		//「Music」属性で 無が一番最後
				attrCostTable = new int[]{9,2,1,0,-1};			
				break;
			case SORT_STATUS.DANCE:		//「Dance」属性で 無が一番最後
				attrCostTable = new int[]{9,0,2,1,-1};			
				break;
			case SORT_STATUS.STORY:		//「Story」属性で 無が一番最後
				attrCostTable = new int[]{9,1,0,2,-1};			
				break;
			default:
				attrCostTable = new int[]{9,0,1,2,9};
				break;
			}

			// The attribute is cast to int and used as an index, so the table must cover every
			// attribute value.
			query0 = query0.OrderBy(data => attrCostTable[(int)data.m_cardData.attribute]);

			_baseList = query0.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.SKILL_LV:		//技能Lv
			var query1 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
							.OrderByDescending(data => ( data.m_cardData.isSkillEnable == true ) ? data.m_cardData.skill[0].type : (SkillEffectType)999)	///技能降順
							.OrderByDescending(data => data.m_cardData.attribute)	///属性降順
							.OrderBy(data => data.m_cardData.rarity)				///レアリティ昇順
							.OrderBy(data => ( data.m_cardData.isSkillEnable == true ) ? data.m_cardData.skill[0].level : 0)///技能Lv昇順
							;
			
			_baseList = query1.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.RARITY:		//稀有度
			var query2 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
				.OrderBy(data => data.m_cardData.levelNum)							///演員Lv昇順
				.OrderByDescending(data => data.m_cardData.attribute)				///属性降順
				.OrderBy(data => data.m_cardData.awake)								///覚醒数昇順
				.OrderBy(data => data.m_cardData.rarity)							///レアリティ昇順
				;
			
			_baseList = query2.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.CARD_LV:		//演員Lv
			var query3 = _baseList.OrderByDescending(data => data.m_cardData.mstId)		///カードID降順
				.OrderBy(data => data.m_cardData.performance)					///演技昇順
				.OrderByDescending(data => data.m_cardData.attribute)			///属性降順
				.OrderBy(data => data.m_cardData.rarity)							///レアリティ昇順
				.OrderBy(data => data.m_cardData.levelNum)							///演員レベル昇順
				;

			_baseList = query3.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.CREATE_DATE:		//最新獲得順序
			var query4 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
				.OrderBy(data => data.m_cardData.dataId)							///データID昇順
				;
			
			_baseList = query4.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;
		case SORT_STATUS.AWAKED:		///覚醒
			// A full performance sort runs first, so it breaks ties under the awake flag and then
			// under the card type, which is descending and becomes the main key.
			SortCardList(ref _baseList, SORT_STATUS.PERFORMANCE, SORT_MODE.ASC);
			var query6 = _baseList
				.OrderBy(data => (data.m_cardData.isAlreadyAwake == true ) ? 1:0)	///未覚醒順
				.OrderByDescending(data => data.m_cardData.cardType)				///限定優先
				;

			_baseList = query6.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;


		case SORT_STATUS.SERIES:		// 服ソート
			// The performance order breaks ties within each series index.
			SortCardList(ref _baseList, SORT_STATUS.PERFORMANCE, SORT_MODE.ASC);
			var query7 = _baseList.OrderByDescending(data => data.m_cardData.seriesMstIdIndex)	
				;
			
			_baseList = query7.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;

		case SORT_STATUS.POINT_BONUS:	//ポイント効果ソート
			var query8 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
				.OrderBy(data => data.m_cardData.levelNum)							///演員レベル昇順
				.OrderByDescending(data => data.m_cardData.attribute)				///属性降順
				.OrderBy(data => data.m_cardData.rarity)							///レアリティ昇順
				.OrderBy(data => EventDataAccessor.Common.GetEventSpecialEffectCardPointMagni(data.m_cardData.mstId))	///昇順－有効効果無し＝0
				;
			
			_baseList = query8.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;

		case SORT_STATUS.TICKET_BONUS:	//チケット効果ソート
			var query9 = _baseList.OrderByDescending(data => data.m_cardData.mstId)	///カードID降順
				.OrderBy(data => data.m_cardData.levelNum)							///演員レベル昇順
				.OrderByDescending(data => data.m_cardData.attribute)				///属性降順
				.OrderBy(data => data.m_cardData.rarity)							///レアリティ昇順
				.OrderBy(data => EventDataAccessor.Common.GetEventSpecialEffectCardTicketMagni(data.m_cardData.mstId))	///昇順－有効効果無し＝0
				;
			
			_baseList = query9.ToList();
			if (_kSortMode == SORT_MODE.DESC)
			{
				_baseList.Reverse();
			}
			break;

		default:
			break;
		}
		return;
	}
	
	//リストを書き換える
	private static void ConvertCardList(DeckData _deckData, ref List<ThumbnailInfo> _newCardList, ref List<ThumbnailInfo> _oldCardList)
	{
		// Deck slots 1 to 7 are visited in order; empty slots and cards no longer in the old list
		// are skipped, so a card in several decks is placed only once.
		for ( int i = 1; i <= 7; i++ )
		{
			DeckData.DeckDetail dd = _deckData.cardList.Find(item => item.index==i);
			if ( dd != null )
			{
				ThumbnailInfo thumb =  _oldCardList.Find(item=>item.m_cardData.dataId==dd.cardDataId);
				if ( thumb != null )
				{
					_newCardList.Add(thumb);
					_oldCardList.Remove(thumb);
				}
			}
		}
		return;
	}

	/*** 関数ゾーン ***/
	//画像を書き換える
	private void ChangeSprite(UISprite spr_, string name_)
	{
		// After the name changes, the sprite is resized to the atlas size of the new sprite.
		spr_.spriteName = name_;
		
		UISpriteData sData = spr_.GetAtlasSprite();
		spr_.width = sData.width;
		spr_.height = sData.height;
	}

	//ページ切り替え
	private SpringPanel GetSpringPanel()
	{
		// Looked up again until one is found, and kept once found.
		if (this.mSpringPanel == null)
			this.mSpringPanel = CardListTable.transform.GetComponent<SpringPanel>();

		return this.mSpringPanel;
	}

	/// <summary>
	/// Runs every frame: clamps the scroll range, derives the page number, places the arrows and
	/// moves the scroll bar.
	/// </summary>
	void Update()
	{
		//スクロールバー
		if (this.mThumbnailInfoList != null &&
		    this.mThumbnailInfoList.Count > PAGE_TILE_NUM)
		{
			// Reached only with more than one page of cards, that is, more than 14.
			this.ScrollBar.gameObject.SetActive(true);
			// Happens once: auto-resize is turned off and the collider is set to the widget width
			// with a height of 50.
			if (this.ScrollBar.foregroundWidget.autoResizeBoxCollider)
			{
				this.ScrollBar.foregroundWidget.autoResizeBoxCollider = false;
				BoxCollider collider=this.ScrollBar.foregroundWidget.GetComponent<BoxCollider>();
				collider.center=Vector3.zero;
				collider.size=new Vector3(this.ScrollBar.foregroundWidget.localSize.x,50,0);
			}
			this.BaseScrollView.enabled = true;
			// Left bound: a positive panel x or a negative clip offset snaps back to the origin
			// and stops momentum.
			if (this.BasePanel.transform.localPosition.x > 0 ||
			    this.BasePanel.clipOffset.x < 0)
			{
				this.BasePanel.transform.localPosition = Vector3.zero;
				this.BasePanel.clipOffset = Vector2.zero;
				this.BaseScrollView.currentMomentum = Vector3.zero;
			}
			int max = 0;
			if (mThumbnailInfoList != null && mThumbnailInfoList.Count > 0)
			{
				// Right bound, with the same formula as mPanelSizeWidth: 30 cards give 1096.
				max = DRAW_SIZE_WIDTH * (((mThumbnailInfoList.Count + 1) / TILE_SIZE_HEIGHT) - TILE_SIZE_WIDTH);
			}
			else
			{
				max = 0;
			}
			if (this.BasePanel.transform.localPosition.x < -max ||
			    this.BasePanel.clipOffset.x > max)
			{
				this.BasePanel.transform.localPosition = new Vector3(-max, 0, 0);
				this.BasePanel.clipOffset = new Vector3(max, 0, 0);
				this.BaseScrollView.currentMomentum = Vector3.zero;
			}
			SpringPanel p = GetSpringPanel();
			if (p != null && p.enabled == true)
			{
				// A running spring is kept between -max and 0, so paging cannot overshoot.
				if (p.target.x > 0)
				{
					p.target = Vector3.zero;
				}
				else if (p.target.x < -max)
				{
					p.target = new Vector3(-max, 0, 0);
				}
			}
		}
		else
		{
			this.ScrollBar.gameObject.SetActive(false);
			this.BaseScrollView.enabled = false;
		}

		//ページめくり
		int oldPageNo = mPageNo;

		SpringPanel _p = GetSpringPanel();
		if( _p != null && _p.enabled == true )  {
			// The page is the offset divided by the page width 959 in whole numbers: x = -1000
			// gives -1000 / -959 = 1, and x = 0 gives 0. While a spring runs its target is used,
			// so the page changes as soon as a move starts.
			mPageNo = (int)(_p.target.x - 0.01f) / (-(DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH));
		} else {
			mPageNo = (int)(CardListTable.transform.localPosition.x - 0.01f) / (-(DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH));
		}

		//左右の矢印の表示判定
		bool canChangeLeft = (mMaxPageNo > 1 )&&( (-this.CardListTable.transform.localPosition.x) >= 68) ;
		BtnArrowLeft.transform.localPosition = ((canChangeLeft)) ? (Vector3.zero) : new Vector3(2000,0,0);

		// With 30 cards the limit is ((30 - 14 + 1) / 2) * 137 - 68 = 8 * 137 - 68 = 1028; the
		// right arrow shows while the scroll is under that, and at the end the page is forced to
		// the last one.
		int criteriaPos = (((mThumbnailInfoList.Count - PAGE_TILE_NUM + 1) / TILE_SIZE_HEIGHT) * DRAW_SIZE_WIDTH);
		criteriaPos -= 68;

		bool canChangeRight = (mMaxPageNo > 1) && ((-this.CardListTable.transform.localPosition.x) < (criteriaPos) );
		BtnArrowRight.transform.localPosition = ( canChangeRight )?( Vector3.zero ) : ( new Vector3(2000,0,0));
		if( canChangeRight == false )
		{
			mPageNo = (this.mMaxPageNo-1);
		}

		// The bar follows the list only while it is not being dragged: x = -548 with a width of
		// 1096 gives 0.5.
		if( this.mIsDraggingScrollBar == false )
		{
			SpringPanel p = GetSpringPanel();
			if( p.enabled == true ) {
				this.ScrollBar.value = (float)(p.target.x - 0.01f) / (-this.mPanelSizeWidth);
			} else {
				this.ScrollBar.value = (float)(CardListTable.transform.localPosition.x - 0.01f) / (-this.mPanelSizeWidth);
			}
		}

		return;
	}
	
	//パニールのドラック処理
	public void OnPressScrollBar(GameObject go, bool isPressed)
	{
		// Pressing stops the spring so the drag moves the list directly.
		this.mIsDraggingScrollBar = isPressed;
		if (isPressed == true)
		{	//スクロールがしやすいようにする
			SpringPanel p = GetSpringPanel();
			p.enabled = false;
		}
		else
		{
			SpringPanel p = GetSpringPanel();
			// The inverse of Update's mapping: 0.5 with a width of 1096 gives -548 + 0.01;
			// Recenter then snaps to the nearest child.
			float value = ScrollBar.value * (-mPanelSizeWidth) + 0.01f;
			p.target.x = value;

			p.enabled = true;
			this.BaseCenterOnChild.Recenter();
		}
		
		return;
	}
	
	//パニールの引っ張り処理
	public void OnValueChangeScrollBar()
	{
		// Acts only during a scroll-bar drag; other value changes come from Update and are
		// ignored.
		if (this.mIsDraggingScrollBar)
		{
			float newValue = ScrollBar.value * (-mPanelSizeWidth) + 0.01f;

			SpringPanel spPan = this.GetSpringPanel();

			//カード一覧オブジェクト群を移動する（自動で処理される事もあるし境界を超えても止まるので座標変更処理も必要
			this.CardListTable.transform.localPosition = new Vector3( newValue, 0, 0 ) ;
			
			//ビューの描画領域を指定する（負数を指定すると移動した分だけ描画が始まる）
			this.BasePanel.clipOffset = new Vector3(-newValue, 0, 0) ;
			
			//速度変化域が幾重にもエリアが分けられるので、その壁を超えるたびに改めて処理する	
			int loop = (int)(Math.Abs(mOldOffsetValue - newValue) / (BaseWrapContent.itemSize * WARP_CONTENT_NUM));
			// A drag can jump many cells at once, so WrapContent runs once for each 10 item sizes
			// moved. With 5 passes, the first 3 skip refilling the cells and only the last 2
			// refill them.
			for( int i = 0; i < loop; ++i )
			{
				// 最後の数回だけ初期化する：初期化処理は重く、また見栄えが悪くなる可能性もある
				mIsInitializeItem = (i >= (loop - 2) ) ? (true) : (false);
				BaseWrapContent.WrapContent();
			}
			// Turned back on so normal scrolling refills cells.
			mIsInitializeItem = true;
			
			this.mOldOffsetValue = newValue;
		}
		return;
	}
	
	//ページ切り替え
	public void PressPageChange()
	{
		Debug.Log("PressPageChange");
		
		// The left button goes back one page and any other button name goes forward; the result is
		// clamped to the valid pages.
		int setPageNo = ((UIButtonCustom.current.name == "BtnArrowLeft") ? 1 : -1);
		int newPageNo = Mathf.Clamp(mPageNo - (1 * setPageNo), 0, mMaxPageNo - 1);

		SpringPanel p = GetSpringPanel();
		
		// A partial last page is lined up to the right bound. With 30 cards, page 2 starts at
		// -959, 30 % 14 = 2 cards make 2/2 + 2%2 = 1 column, and the target is -959 - 137 = -1096,
		// which is -max in Update.
		if( newPageNo == mMaxPageNo-1 && mThumbnailInfoList.Count % PAGE_TILE_NUM != 0)	//最終ページで
		{
			//最終ページの座標は、前ページの始位置から残りのカード列分だけずらす
			float newPosition = ((newPageNo-1) * -(DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH));

			int viewTileNum = mThumbnailInfoList.Count % PAGE_TILE_NUM;

			viewTileNum = viewTileNum / TILE_SIZE_HEIGHT + viewTileNum % TILE_SIZE_HEIGHT;
			newPosition -= ( DRAW_SIZE_WIDTH * viewTileNum );

			p.target.x = newPosition;
		}
		else
		{
			float newPosition = (newPageNo * -(DRAW_SIZE_WIDTH * TILE_SIZE_WIDTH));//ページのビュー始位置

			p.target.x = newPosition;
		}

		p.enabled = true;
	}

	/// <summary>
	/// Raises the press card thumbnail event.
	/// </summary>
	/// <remarks>
	/// 処理呼び出しの場所いくつかを１のルーチンに統合した。判別基準は、引数の一個目を何にしているきめ。
	/// そのため、統合した　OnPressCardThumbnail、とprivateな処理のみ各処理で呼ぶように統合した
	/// </remarks>
	public bool onPressCardThumbnail(int _idx,CardData _data)
	{
		// _idx indexes mThumbnailInfoList. backList collects the ids whose cells must be redrawn,
		// so only those cells are rebuilt.
		Debug.Log("onPressCardThumnail : Idx = " + _idx + ":" + this.kMode );
		List<ulong> backList = new List<ulong>();
		switch(this.kMode)
		{
		case MODE.CARD_LIST:
			return this.onHoldCardThumbnail(_idx, _data);
		case MODE.DECK_SINGLE:
			// DECK_SINGLE overwrites one fixed slot: the card that held it loses its cursor and
			// the tapped card takes its place.
			int i = mSelectCardInfo.mFirstSpaceIndex;
			ThumbnailInfo oldInfo = mThumbnailInfoList.Find(item=>item.m_cardData.dataId==mSelectCardInfo.GetByIndex(i));
			if ( oldInfo != null )
			{
				oldInfo.m_dispCursor = false;
				backList.Add(oldInfo.m_cardData.dataId);
			}
			
			ThumbnailInfo newInfo = mThumbnailInfoList[_idx];
			newInfo.m_dispCursor = true;
			backList.Add(newInfo.m_cardData.dataId);
			this.mSelectCardInfo.SetByIndex(newInfo.m_cardData.dataId,i);
			break;
		case MODE.MERG_BASE:
		case MODE.AWAKE_BASE:
		case MODE.AWAKE_MATERIAL:
			// The single-choice modes replace slot 0 and move the cursor.
			ThumbnailInfo ti1 = this.mThumbnailInfoList.Find(item => {return item.m_cardData.dataId == mSelectCardInfo.GetByOnce(); });
			if (ti1 != null)
			{
				ti1.m_dispCursor = false;
				backList.Add(ti1.m_cardData.dataId);
			}

			ThumbnailInfo ti2 = this.mThumbnailInfoList[_idx];
			ti2.m_dispCursor = true;
			backList.Add(ti2.m_cardData.dataId);
			
			this.mSelectCardInfo.SetByOnce(ti2.m_cardData.dataId);
			break;
		default:
			// Tapping a chosen card removes it; deck slots keep their gaps so the slot order
			// holds, while the other modes close up. A new card goes into the first empty slot
			// while under the mode limit.
			bool isSpaceAligned = (kMode == MODE.DECK_MULTIPLE) ? false : true;
			ThumbnailInfo newInfo_ = mThumbnailInfoList[_idx];
			if (this.mSelectCardInfo.Contains(_data.dataId) == true)
			{
				newInfo_.m_dispCursor = false;
				backList.Add(newInfo_.m_cardData.dataId);
				this.mSelectCardInfo.RemoveByDataId( _data.dataId, isSpaceAligned );
			}
			else if (this.mSelectCardInfo.GetEnableSelectNum() < MAX_SELECT_NUM[(int)kMode])
			{
				newInfo_.m_dispCursor = true;
				backList.Add(newInfo_.m_cardData.dataId);
				this.mSelectCardInfo.SetBySpace(_data.dataId);
			}
			else
			{
				// At the limit (for example an 11th release pick) the tap is ignored and nothing
				// is redrawn.
				return true;
			}
			break;
			
		}
		
		//番号チェック
		this.UpdateThumbnailInfoByNumberIcon(backList);
		
		//描画
		this.UpdateThumbnailList(backList);
		
		//フッター情報
		this.RenewFooterInfo();

		// Badges, redraw and footer always follow a change, in that order, so the redraw shows the
		// new badges.
		return true;
	}

	//描写を行う
	private void UpdateThumbnailInfoByNumberIcon(List<ulong> _updateCardDataIdList = null )
	{
		// Every badge is cleared, and the deck modes then number the cards by slot: slot 0 shows
		// 1.
		for (int i=0; i<this.mThumbnailInfoList.Count; ++i)
		{
			this.mThumbnailInfoList[i].ClearDecideIndex();
		}

		switch ( kMode )
		{
		case MODE.DECK_MULTIPLE:
		case MODE.DECK_SINGLE:
			for ( int i = 0; i < SelectCardInfo.LIST_LENGTH; i++ ) 
			{
				ulong _dataId = this.mSelectCardInfo.GetByIndex(i);
				ThumbnailInfo ti = this.mThumbnailInfoList.Find(item => { return (item.m_cardData.dataId == _dataId); });
				if (ti != null)
				{
					ti.m_dispDecideIndex = true;
					// One-based, so slot index 6 shows badge 7.
					ti.m_decideIndex = i + 1;
					ti.m_deckSet = (kMode == MODE.DECK_SINGLE || kMode == MODE.DECK_MULTIPLE);
				}
			}
			break;
		}
		
		this.SetDecideBtn(kMode, this.IsCardDecide());

		return;
	}

	/// <summary>
	/// Turns the mode's decide button on or off, doing nothing when that mode has none.
	/// </summary>
	private void SetDecideBtn( MODE _mode, bool _active )
	{
		if( this.DecideBtnList[ (int)_mode ] == null ) return;
	
		var b = _active ? CardListBtn.MODE.ON : CardListBtn.MODE.OFF;
		this.DecideBtnList[ (int)_mode ].SetMode( b );
	}

	//
	public bool onHoldCardThumbnail(int _idx,CardData _data)
	{
		// The first hold builds the view from the current list; later holds only show it again.
		if (this.mCardDetailDisp == null)
		{
			GameObject cardDetailDispObj = (GameObject)Instantiate(CardDetailDispPrefab);
			this.mCardDetailDisp = cardDetailDispObj;
			CardDetailDisp cdd = cardDetailDispObj.GetComponent<CardDetailDisp>();

			if (this.m_Controller != null && this.m_Controller.cardMainClass != null)
			{
				this.m_Controller.cardMainClass.SetDetailDisp(cdd);		
			}

			// 本体の持つCardDataをListへ渡す
			var list = mThumbnailInfoList.ConvertAll<CardData>( item => { return item.m_cardData; } );
			switch ( this.kMode )
			{
			case MODE.CARD_LIST:
				cdd.Init(CardDetailDisp.DetailType.CAST);
				// The held card becomes the only selection, in slot 0, so the release dialog
				// counts exactly one card.
				this.mSelectCardInfo.Reset();
				this.mSelectCardInfo.SetBySpace(_data.dataId);
				cdd.Setting(list, list.IndexOf(_data), this.m_onRequestCoroutineByCardDetailDisp);
				break;
			default:
				cdd.Init(CardDetailDisp.DetailType.DEFAULT);
				cdd.Setting(list, list.IndexOf(_data), null);
				break;
			}
	
		}

		this.mCardDetailDisp.SetActive(true);
		
		return true;
	}

	//コールバック
	private IEnumerator m_onRequestCoroutineByCardDetailDisp(CardDetailDisp.RequestCallbackType rct)
	{
		// Turns detail-view requests into controller modes or dialogs; the coroutine ends when the
		// request has been handled.
		switch( rct )
		{
		case CardDetailDisp.RequestCallbackType.LOCK:	//ロックさせる
		case CardDetailDisp.RequestCallbackType.UNLOCK:	//アンロックさせる
			m_Controller.Mode = (rct == CardDetailDisp.RequestCallbackType.LOCK)?(CardMainController.MODE.CARD_LOCK_DECIDE):(CardMainController.MODE.CARD_UNLOCK_DECIDE);
			break;
			
		case CardDetailDisp.RequestCallbackType.BUY:	//手放す処理
			yield return StartCoroutine( this.OpenDialogBuyMultiple(CardMainController.MODE.CARD_BUY_DECIDE) );
			break;
			
		case CardDetailDisp.RequestCallbackType.BUY_NG:
		case CardDetailDisp.RequestCallbackType.BUY_NG2:
			this.callbackMassage = String.Empty;
			mDialogCtrl.Open(
				"確認退團",
				rct == CardDetailDisp.RequestCallbackType.BUY_NG ? "設為喜愛的演員無法退團" : "隊伍成員無法退團",
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
				false,
				this.PositiveCallback,
				null,
				new Vector2(680f, 300f)
			);
			// The OK button calls PositiveCallback, which ends this wait; this path returns
			// without waiting for the controller.
			while(this.callbackMassage == String.Empty)
			{
				yield return null;
			}
			yield break;
			
			
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_ON:	//演出オン
			yield return StartCoroutine( this.OpenDialogShowTypeON() );
			break;
			
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_OFF:	//演出オフ
			m_Controller.Mode = CardMainController.MODE.SPECIAL_SHOW_OFF;
			break;

		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG:	//演出NG
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG2:	//演出NG
		case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG3:	//演出NG
			string mass = String.Empty;
			switch( rct )
			{
			case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG:
				mass = "無法設定不可編入隊伍的演員。";
				break;
			case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG2:
				mass = "無法設定尚未覺醒的演員。";
				break;
			case CardDetailDisp.RequestCallbackType.SPECIAL_SHOW_NG3:
				mass = "此演員未滿足必要條件故無法設定。\n條件可透過技能樹解鎖";
				break;
			}
			
			this.callbackMassage = String.Empty;
			mDialogCtrl.Open(
				"設定公演",
				mass,
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK),
				false,
				this.PositiveCallback,
				null,
				new Vector2(680f, 300f)
			);
			while(this.callbackMassage == String.Empty)
			{
				yield return null;
			}
			yield break;
			
		}
		
		//	条件に遵守するまで待つ
		while( this.m_Controller.Mode != CardMainController.MODE.TABLE_SHOW) {
			// Every other request waits here until the controller reports TABLE_SHOW, including a
			// show request whose dialog was cancelled.
			yield return null;
		}
	}

	/// <summary>
	/// Does nothing until a card has been held once.
	/// </summary>
	public void UpdateCardDetail()
	{
		if( this.mCardDetailDisp != null )
		{
			var cd = this.mCardDetailDisp.GetComponent<CardDetailDisp>();
			cd.UpdateCardImageByCasting();
		}
	}

	// 各画面遷移時に　所持カードの条件を満たしているかを調べるメソッド(行動できるかどうかの判別)
	private bool IsCardDecide()
	{
		// 各「MODE」のMax値を取得
		int maxCard = MAX_SELECT_NUM[(int)kMode];

		// DECK_SINGLE and DECK_MULTIPLE need all 7 slots filled, the base and awake modes exactly
		// 1, and the material and release modes at least 1. Every other mode returns false.
		switch ( kMode )
		{
		case MODE.DECK_SINGLE:
		case MODE.DECK_MULTIPLE:
		case MODE.MERG_BASE:
		case MODE.AWAKE_BASE:
		case MODE.AWAKE_MATERIAL:
			return mSelectCardInfo.GetEnableSelectNum() == maxCard;		// 最大数分が選択されているか
		case MODE.MERG_MATERIAL:
		case MODE.BUY_MULTIPLE:
			return this.mSelectCardInfo.IsEnableSelectCard();				// 選択しているかどうか
		}
		return false;
	}

	//合成ベース、デッキチェンジ、合成ベースの決定ボタン
	public void PressCardDecide()
	{
		// Checks the selection first, so a shortfall opens a dialog instead of changing the mode,
		// except in the list and release paths.
		Debug.Log("PressCardDecide");

		bool judging = IsCardDecide();

		switch (this.kMode)
		{
		case MODE.DECK_SINGLE:	//デッキチェンジ（１人設定）
			if ( judging ) {
				m_Controller.Mode = CardMainController.MODE.DECK_CASTING_DECIDE;
			} else if( this.mDialogCtrl != null ) {
				this.mDialogCtrl.Open( "未選擇演員", "請選擇演員", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			break;

		case MODE.DECK_MULTIPLE:	//デッキチェンジ（複数設定）
			if ( judging ) {
				m_Controller.Mode = CardMainController.MODE.DECK_CASTING_DECIDE;
			} else if( this.mDialogCtrl != null ) {
				this.mDialogCtrl.Open("演員數量不足", "選擇的演員數量不足，無法完成設定。\n隊伍組成需選擇7張演員。", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, null);
			}
			break;
			
		case MODE.MERG_BASE:	//合成ベース
			if ( judging ) {
				m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
			} else if( this.mDialogCtrl != null ) {
				this.mDialogCtrl.Open("未選擇演員", "請選擇演員", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			break;
			
		case MODE.MERG_MATERIAL:	//合成素材
			if ( judging ) {
				m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
			} else if( this.mDialogCtrl != null ) {
				this.mDialogCtrl.Open("未選擇演員", "請選擇演員", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			break;
			
		case MODE.AWAKE_BASE:	//進化ベース
		case MODE.AWAKE_MATERIAL: //進化素材
			if ( judging ) {
				m_Controller.Mode = CardMainController.MODE.AWAKE_MAIN;
			} else if( this.mDialogCtrl != null ) {
				this.mDialogCtrl.Open("未選擇演員", "請選擇演員", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			break;
			
		// Goes straight to release selection with the slots cleared, whatever IsCardDecide
		// returns.
		case MODE.CARD_LIST:	//カード一覧（テーブルイベントで使用）
			//リストに保存されているカードＩＤをリセットする
			this.mSelectCardInfo.Reset();
			// 退団モードに移行
			m_Controller.Mode = CardMainController.MODE.BUY_MULTIPLE_SELECT;
			break;

		case MODE.BUY_MULTIPLE:	//複数売却
			if ( judging ) {
				StartCoroutine( this.OpenDialogBuyMultiple(CardMainController.MODE.BUY_MULTIPLE_DECIDE) );
			} else if( this.mDialogCtrl != null ) {
				this.mDialogCtrl.Open("未選擇演員", "請選擇演員", SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.OK), false, null, null, new Vector2(680f, 300f));
			}
			break;
		// An unknown mode logs an error and pauses the editor through Debug.Break.
		default:
			Debug.LogError("PressCardDecide: Unknown kMode");
			Debug.Break();
			break;
		}
	}
	
	/// <summary>
	/// Used by the OK-only dialogs, where any press counts as agreement.
	/// </summary>
	private void PositiveCallback(int idx)
	{
		this.callbackMassage = "positive";
	}
	
	/// <summary>
	/// Sets the negative result.
	/// </summary>
	private void NegativeCallback(int idx)
	{
		this.callbackMassage = "negative";
	}
	
	/// <summary>
	/// Button index 1 means yes; any other index means no.
	/// </summary>
	private void YesNoCallback(int idx)
	{
		this.callbackMassage = (idx == 1) ? ("positive") : ("negative");
	}
	
	//アイドル設定Dialog表示
	private IEnumerator OpenDialogShowTypeON()
	{
		// The show mode changes only when the player answers yes.
		this.callbackMassage = String.Empty;
		mDialogCtrl.Open("確認公演", "要將音樂劇中演員的外觀設定為覺醒前嗎？",
			SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK), true, 
			this.YesNoCallback, null, new Vector2(680f, 300f));
		while(this.callbackMassage == String.Empty)
		{
			yield return null;
		}

		if( this.callbackMassage == "negative" ) yield break;

		this.m_Controller.Mode = CardMainController.MODE.SPECIAL_SHOW_ON;
	}

	//BuyMultiple表示
	private IEnumerator OpenDialogBuyMultiple(CardMainController.MODE nextMode)
	{
		// 確認メッセージ作成
		List<string> resultList = new List<string>();
		// Entry 0 of resultList always holds the count question, and later entries are extra
		// warnings.
		string buyInfo = string.Empty;
		MakeBuyDialogMessage(ref resultList, ref buyInfo, nextMode == CardMainController.MODE.CARD_BUY_DECIDE);
		
		this.callbackMassage = String.Empty;
		mDialogCtrl.Open("確認退團", resultList[0] + "\n\n" + buyInfo,
			SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK), true, 
			this.YesNoCallback, (Color32)Color.white, null);
		while(this.callbackMassage == String.Empty)
		{
			yield return null;
		}
		if( this.callbackMassage == "negative" ) yield break;

		// Each warning needs its own yes; a no at any step leaves the controller mode unchanged.
		for (int i = 1; i < resultList.Count; i++)
		{
			this.callbackMassage = String.Empty;
			mDialogCtrl.Open("注意", resultList[i] + "\n\n" + buyInfo,
				SimpleDialogCtrl.GetButtonPreset(SimpleDialogCtrl.PresetType.CANCEL_OK), true, 
				this.YesNoCallback, (Color32)Color.white, null);
			while(this.callbackMassage == String.Empty)
			{
				yield return null;
			}
			if( this.callbackMassage == "negative" ) yield break;
		}
		this.m_Controller.Mode = nextMode;
	}

	/// <summary>
	/// Builds the count question, an optional warning for rarity 2 and above, and gain lines only
	/// for positive gains: 120 points plus 30 reads "120 → 150".
	/// </summary>
	private void MakeBuyDialogMessage(ref List<string> resultList, ref string buyInfo, bool fromDetail)
	{
		UserStatus us = Singleton<UserStatus>.GetInstance();

		int addGacha = 0;
		int addTicket = 0;
		int oldGacha = us.playerState.gacha;
		int oldTicket = us.playerState.ticket;
		bool haveRare = false;
		CalcBuyInfo(ref addGacha, ref addTicket, ref haveRare, fromDetail);

		//売却、警告
		string str = string.Empty;
		// The count is the number of filled slots; opening from the detail view gives 1, because
		// the hold put that card alone in slot 0.
		str += Utility.ColorDefaultTextStr + "演員 " + this.mSelectCardInfo.GetEnableSelectNum() + "確定要與    張告別嗎？";
		resultList.Add(str);

		//レアリティ中より高く、警告
		if (haveRare)
		{
			str = string.Empty;
			str += Utility.ColorDefaultTextStr + "所選的演員中有Ｒ(★２)以上。\n確定要告別嗎？";
			resultList.Add(str);
		}

		// Cleared before adding lines, so a release that gains nothing shows no gain lines.
		buyInfo = string.Empty;
		// 持っているポイントの変更
		if (addGacha > 0)
		{
			buyInfo += Utility.ColorDefaultTextStr + "轉蛋pt: " + oldGacha + " → " + 
				Utility.ColorParameterUpStr + (oldGacha + addGacha) + "\n";
		}
		// 持っているチケットの変更
		if (addTicket > 0)
		{
			buyInfo += Utility.ColorDefaultTextStr + "兌換券: " + oldTicket + " → " + 
				Utility.ColorParameterUpStr + (oldTicket + addTicket) + "";
		}
	}

	/// <summary>
	/// Adds to the values passed in, so callers start them at zero. The detail path counts only the
	/// card on display; otherwise every filled slot is counted.
	/// </summary>
	private void CalcBuyInfo(ref int addGacha, ref int addTicket, ref bool isHaveRare, bool fromDetail)
	{
		if (fromDetail)
		{
			CardData cd = this.mCardDetailDisp.GetComponent<CardDetailDisp>().DispCardData;
			
			addGacha += cd.price;
			addTicket += cd.ticket;
			
			//重要度
			if ((int)cd.rarity >= 2)
			{
				// Rarity values of 2 and above set the warning flag.
				isHaveRare = true;
			}
		}
		else
		{
			for (int i = 0; i < SelectCardInfo.LIST_LENGTH; i++)
			{
				ulong _dataId = this.mSelectCardInfo.GetByIndex(i);
				ThumbnailInfo thumb = this.mThumbnailInfoList.Find(item=>item.m_cardData.dataId==_dataId); 
				if( thumb == null ) continue;
				
				CardData cd = thumb.m_cardData;
				
				addGacha += cd.price;
				addTicket += cd.ticket;
				
				//重要度
				if ((int)cd.rarity >= 2)
				{
					isHaveRare = true;
				}
			}
		}
	}

	/// <summary>
	/// Refills a wrapped cell from its realIndex unless a fast drag has turned refilling off.
	/// </summary>
	private void WpOnInitializeItem(GameObject go, int wrapIndex, int realIndex)
	{
		if (this.mIsInitializeItem == true)
		{
			ThumbnailContainer tc = go.GetComponent<ThumbnailContainer>();
			if (tc != null)
			{
				this.UpdateThumbnail(tc, realIndex);
			}
		}
	}

	private void UpdateThumbnail(ThumbnailContainer _tc,int realIndex, List<ulong> _updateCardDataIdList = null )
	{
		for (int i=0; i<_tc.mCardThumbnail.Length; ++i)
		{
			CardThumbnail ct = _tc.mCardThumbnail[i];
			// Two rows per column: realIndex 3 with i = 1 gives entry 7. Cells past the end of the
			// list are hidden.
			int index = realIndex * 2 + i;
			if (index >= 0 && index < this.mThumbnailInfoList.Count)
			{
				ct.gameObject.name = index.ToString();
				ct.gameObject.SetActive(true);
				ThumbnailInfo ti = this.mThumbnailInfoList[index];

				if( _updateCardDataIdList == null || _updateCardDataIdList.IndexOf(ti.m_cardData.dataId) >= 0 ) {
					ct.Init (0, ti.m_cardData, false, true,CardThumbnail.DeckParameterType.LEVEL);
					ti.DecorateThumbnail(ct);
					this.SettingValueStatus(ct, ti.m_cardData);
				}
			}
			else
			{
				ct.gameObject.SetActive(false);
			}
		}
		return;
	}

	/// <summary>
	/// Redraws only the cards whose ids are in the list, using each container's name as its
	/// realIndex.
	/// </summary>
	private void UpdateThumbnailList(List<ulong> _updateCardDataIdList)
	{
		for (int i=0; i<this.mThumbnailObjList.Length; ++i)
		{
			this.UpdateThumbnail(this.mThumbnailObjList[i],int.Parse(this.mThumbnailObjList[i].gameObject.name), _updateCardDataIdList);
		}
	}

	/// <summary>
	/// Redraws every visible card, as needed after a sort or a new Setting.
	/// </summary>
	private void UpdateThumbnailAll()
	{
		for (int i=0; i<this.mThumbnailObjList.Length; ++i)
		{
			this.UpdateThumbnail(this.mThumbnailObjList[i],int.Parse(this.mThumbnailObjList[i].gameObject.name));
		}
	}
}
