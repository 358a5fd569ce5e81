/*
 * Models one gacha as the client receives it, plus the checks run before a draw. After the fields
 * are filled, InitParam copies the gacha's ID, kind and name into every GachaButtonData, and for
 * box gachas the remaining count as well, so each button can run its own checks. For a draw, the
 * button's GetConditionType picks a condition. CheckGachaExec then tests the player's jewels,
 * points or tickets from the UserStatus singleton, runs CheckGachaLimit and CheckPresentBoxLimit,
 * and on success has SetDialogText fill the confirm dialog. One CheckResultData is passed by ref
 * through all of these steps and collects the error type and dialog text.
 */
using System.Collections.Generic;

public class GachaData
{
	public int gachaID;
	/// <summary>
	/// Stored as a raw int and read through GachaV2Type; it starts at None (0) until data sets it.
	/// </summary>
	public int type_v2 = (int)V2Type.None;
	public int kind;	// 1:通常 2:ステップアップ 3:BOX
	public string bannerImage;
	public string title;
	public ulong startTime;
	public ulong endTime;
	public string infoMsg;
	public string gachaName;	// 転蛋名
	public string tabName;
	/// <summary>
	/// InitParam writes gachaID, gachaKind, gachaName and remainBox into each entry; GetButtonData
	/// and GetButtonType search this list by buttonID.
	/// </summary>
	public List<GachaButtonData> buttonList;
	public List<CardLineupData> cardLineupList;
	public string description;
	public int stepType;
	public List<StepupCardData>	stepupCardList;
	/// <summary>
	/// Null unless the gacha carries box data; BoxID, IsBoxResetOK and GetRemainText fall back to
	/// 0, false or an empty string when it is null.
	/// </summary>
	public BoxInfoData boxInfoData;
	public List<BoxLineupData> boxLineupList;
	public List<RateData> defaultRateList;
	public List<RateData> specialRateList;
	public List<RateData> bonusRateList;
	public int	isPickup;

	/// <summary>
	/// ガチャのタイプ
	/// </summary>
	public enum TabType : int
	{
		Default = 0,	/** おすすめ */
		/// <summary>
		/// Alias of Default, so both names give 0.
		/// </summary>
		Recommended = Default,
		Selection,		/** 選べるガチャ */
		Ticket,			/** チケットガチャ */
		Friend,			/** フレンドガチャ */
		Max,
		MAX = Max,
	};

	/// <summary>
	/// ガチャのタイプV2 (DeckListのかたち)
	/// </summary>
	public enum V2Type : int
	{
		None = 0,
		Recommended = 1,	/** おすすめ */
		Selection = 2,		/** 選べるガチャ */
		Ticket = 3,			/** チケットガチャ */
		Friend = 4,			/** フレンドガチャ */
		Max = 5,
		/// <summary>
		/// Lies far outside the 1 to 4 range, so GachaTabType maps it, like None and Max, to
		/// TabType.Max.
		/// </summary>
		Tutorial = 999999999,	/** チュートリアルガチャ */
	};

	public enum Kind : int
	{
		None = 0,
		Normal,
		StepUp,
		Box,
		Max,
	};

	public enum StepType : int
	{
		None = 0,
		Lopp,
		Endless,
		Max,
	};

	/// <summary>
	/// GetJewelName returns this for the free jewel and jewelTollName for the paid one.
	/// </summary>
	private const string jewelName = "夢石";		/** 夢石名 */
	private const string jewelTollName = "付費夢石";	/** 付費夢石名 */

	/// <summary>
	/// Returns the tab label kept in UserStatus; when that lookup reports failure, the empty string
	/// is returned instead of whatever the lookup left in result.
	/// </summary>
	public static string GetGachaName(TabType _tabType)
	{
		string result = string.Empty;
		if (Singleton<UserStatus>.GetInstance().GetGachaTabName(_tabType, ref result))
		{
			return result;
		}

		return string.Empty;
	}

	/// <summary>
	/// Maps the stored V2 type onto the tab enum: Recommended becomes Default, the others keep
	/// their name, and None, Max, Tutorial or any unlisted value yield TabType.Max, which
	/// GetButtonType turns into ButtonType.None.
	/// </summary>
	public TabType GachaTabType
	{
		get
		{
			TabType type = TabType.Max;
			switch (this.GachaV2Type)
			{
				case V2Type.Recommended:
					type = TabType.Default;
					break;
				case V2Type.Selection:
					type = TabType.Selection;
					break;
				case V2Type.Ticket:
					type = TabType.Ticket;
					break;
				case V2Type.Friend:
					type = TabType.Friend;
					break;
				default:
					break;
			}
			return type;
		}
	}

	public V2Type GachaV2Type
	{
		get
		{
			// A plain cast with no range check, so an unlisted number comes back as an unnamed
			// V2Type value.
			return (V2Type)this.type_v2;
		}
	}

	public Kind GachaKind
	{
		get
		{
			return (Kind)this.kind;
		}
	}

	// ガチャ情報初期化後に呼ばれる
	public void InitParam()
	{
		// Turns null into an empty string, so after this call the name copied into the buttons and
		// used in dialog text is not null.
		if(string.IsNullOrEmpty(this.gachaName))
		{
			this.gachaName = string.Empty;
		}

		// 購入に必要な転蛋情報をセットする
		if (buttonList != null)
		{
			foreach (GachaButtonData buttonData in buttonList)
			{
				if (buttonData != null)
				{
					buttonData.gachaID = this.gachaID;
					buttonData.gachaKind = this.GachaKind;
					buttonData.gachaName = this.gachaName;
					// remainBox is filled only for box gachas that have box data; other buttons
					// keep their previous value (0 on a fresh object), and CheckGachaLimit reads
					// it only for Kind.Box.
					if (this.GachaKind == GachaData.Kind.Box && boxInfoData != null)
					{
						buttonData.remainBox = boxInfoData.remainNow;
					}
				}
			}
		}
	}

	public StepType GachaStepType
	{
		get
		{
			return (StepType)this.stepType;
		}
	}

	/// <summary>
	/// Gives 0 when boxInfoData is null, so 0 also stands for no box.
	/// </summary>
	public int BoxID
	{
		get
		{
			int id = 0;
			if (boxInfoData != null)
			{
				id = boxInfoData.boxID;
			}
			return id;
		}
	}

	public bool IsBoxResetOK()
	{
		bool result = false;
		if (boxInfoData != null)
		{
			// Any non-zero flag counts as true; missing box data counts as false.
			result = (boxInfoData.isResetOK == 0) ? false : true;
		}
		return result;
	}

	/// <summary>
	/// 残り枚数の表示用文字取得
	/// </summary>
	/// <param name="_rarity"></param>
	/// <returns></returns>
	public string GetRemainText(CardData.RARITY _rarity)
	{
		// Builds the remaining-count label with a leading colour tag. RARITY.NO asks for the
		// whole-box total, which is red-tagged only at 0: remainNow 0 gives "[ff0000]0" and 7
		// gives "7". Any other rarity uses the matching remainList entry as now/max, black-tagged
		// while now > 0 and red at 0: now 0 with max 5 gives "[ff0000]0/5". With no box data or no
		// matching entry the result stays empty.
		string result = string.Empty;

		if (boxInfoData != null)
		{
			if ((CardData.RARITY.NO == _rarity))
			{
				if (boxInfoData.remainNow == 0)
				{
					result = "[ff0000]" + boxInfoData.remainNow.ToString();
				}
				else
				{
					result = boxInfoData.remainNow.ToString();
				}
			}
			else
			{
				if (boxInfoData.remainList != null)
				{
					foreach (BoxRemainInfo remainInfo in boxInfoData.remainList)
					{
						if (remainInfo.rarity == _rarity)
						{
							if (remainInfo.now > 0)
							{
								result = string.Format("[000000]{0}/{1}", remainInfo.now, remainInfo.max);
							}
							else
							{
								result = string.Format("[ff0000]{0}/{1}", remainInfo.now, remainInfo.max);
							}
							// Returns on the first matching rarity, so any later entry for the
							// same rarity in remainList is ignored.
							return result;
						}
					}
				}
			}
		}
		return result;
	}

	/// <summary>
	/// ボタンタイプ取得
	/// </summary>
	/// <param name="_buttonID"></param>
	/// <returns></returns>
	public GachaButton.ButtonType GetButtonType(int _buttonID)
	{
		// Only the recommended and selection tabs look at the button's asset. The paid jewel
		// master ID gives TollJewel and the free one gives Jewel; any other asset, or a buttonID
		// with no match, stays None. Ticket and Friend tabs ignore the buttonID entirely.
		GachaButton.ButtonType type = GachaButton.ButtonType.None;
		switch (this.GachaTabType)
		{
			case TabType.Default:
			case TabType.Selection:
				GachaButtonData buttonData = this.GetButtonData(_buttonID);
				if (buttonData != null)
				{
					switch ((ItemData.JEWEL_MST)buttonData.AssetMstID)
					{
						case ItemData.JEWEL_MST.BUY:
							type = GachaButton.ButtonType.TollJewel;
							break;
						case ItemData.JEWEL_MST.FREE:
							type = GachaButton.ButtonType.Jewel;
							break;
						default:
							break;
					}
				}
				break;
			case TabType.Ticket:
				type = GachaButton.ButtonType.Ticket;
				break;
			case TabType.Friend:
				type = GachaButton.ButtonType.Friend;
				break;
			default:
				break;
		}
		return type;
	}

	/// <summary>
	/// ボタンIDからボタン情報取得
	/// </summary>
	/// <param name="_buttonID"></param>
	/// <returns></returns>
	public GachaButtonData GetButtonData(int _buttonID)
	{
		// Linear search that returns the first button with this ID, or null when none matches. It
		// iterates buttonList directly, so the list must already be set.
		GachaButtonData result = null;
		foreach (GachaButtonData buttonData in buttonList)
		{
			if (buttonData.buttonID == _buttonID)
			{
				result = buttonData;
				break;
			}
		}
		return result;
	}

	public class TicketInfoData
	{
		public int ticketId;		//!! チケットID
		public int ticketCost;		//!! チケット消費量
		public int ticketNum;		//!! チケット持ち枚数
		public string ticketName;	//!! チケット名
		public string ticketMessage;	//!!チケットメッセージ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public TicketInfoData()
		{
			this.ticketId = 0;
			// The cost defaults to 1 ticket, while the message alone starts as null rather than
			// empty.
			this.ticketCost = 1;
			this.ticketNum = 0;
			this.ticketName = string.Empty;
			this.ticketMessage = null;
		}
	}

	/* チケットガチャ判定用*/
	// 条件用タイプ
	public enum CONDITIONTYPE : int
	{
		NONE = 0,
		NOMAL,
		SALE,		// セール
		MARKUP,		// もりもり
		TICKET,
		TICKET_ONLY,
		SP_TICKET_ONLY,
		MAX,
	};

	// 参照エラー
	public enum ERROR_TYPE : int
	{
		NONE = 0,
		SHORTAGE_JEWEL,
		SHORTAGE_TOLL_JEWEL,
		SHORTAGE_POINT,
		SHORTAGE_TICKET,
		LIMIT_NUMBER,			/** 回数上限 */
		LIMIT_TIME,				/** 期限 */
		LIMIT_CARD,				/** カード枠 */
		LIMIT_BOX,				/** ギフトボックス */
		LIMIT_REMAIN_BOX,		/** 箱内の残り枚数 */
		LIMIT_REMAIN_RESET_BOX,	/** 箱内の残り枚数(リセット) */
		UNKNOWN,
		MAX,
	}

	/// <summary>
	/// Carries one purchase check through CheckGachaExec: the condition, the error last set, ticket
	/// details for ticket draws, and the dialog title and message. Each setter overwrites the error
	/// fields written before it.
	/// </summary>
	public class CheckResultData
	{
		public CONDITIONTYPE conditionType;
		public ERROR_TYPE errType;

		// +追加時にセット
		public int ticketId;		/** ticketId	(CONDITIONTYPE.TICKETで有効) */
		public int ticketNum;		/** 持ってるチケット	(CONDITIONTYPE.TICKETで有効) */
		public string ticketName;
		public string dialogTitle;	/** タイトル(使ってない) */
		public string dialogMsg;	/** メッセージ */

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public CheckResultData()
		{
			this.conditionType = CONDITIONTYPE.NONE;
			this.errType = ERROR_TYPE.NONE;
			this.ticketId = 0;
			this.ticketNum = 0;
			this.ticketName = null;
			this.dialogTitle = null;
			this.dialogMsg = null;
		}
		/// <summary>
		///  消費エラー(夢石エラー文) セット
		/// </summary>

		public void SetJewelErrMsg(bool isToll)
		{
			// isToll selects the paid-jewel form of the shortage error; CheckGachaExec passes
			// assetID == 1001 for it.
			if (isToll)
			{
				errType = ERROR_TYPE.SHORTAGE_TOLL_JEWEL;
				dialogTitle = "付費夢石不足";
				dialogMsg = "\n付費夢石" + "   不足故無法抽取轉蛋。";
			}
			else
			{
				errType = ERROR_TYPE.SHORTAGE_JEWEL;
				dialogTitle = "夢石不足";
				dialogMsg = "\n夢石" + "   不足故無法抽取轉蛋。";
			}
		}

		/// <summary>
		///  消費エラー(チケット) セット
		/// </summary>
		public void SetTicketErrMsg()
		{
			// Overwrites any earlier error type and dialog text with the ticket shortage message.
			errType = ERROR_TYPE.SHORTAGE_TICKET;
			dialogTitle = "票券不足";
			dialogMsg =  "   票券不足故無法抽取轉蛋。";
		}
	}

	/// <summary>
	/// Groups the gachas listed under one tab; tabType starts at Max, meaning no tab, until Init
	/// assigns one.
	/// </summary>
	public class GachaTabInfoData
	{
		public TabType tabType;
		public int index;
		public int gachaID;
		public List<GachaData> gachaList;

		/// <summary>
		///  コンストラクタ
		/// </summary>
		public GachaTabInfoData()
		{
			tabType = TabType.Max;
			index = 0;
			gachaID = 0;

			gachaList = new List<GachaData>();
		}

		public void Init(TabType _tabType)
		{
			tabType = _tabType;
			index = 0;
			gachaID = 0;
			// Clear keeps the same list object, so any holder of gachaList sees it emptied rather
			// than replaced.
			gachaList.Clear();
		}
	}

	public class GachaButtonData
	{
		public int		disp;			// 表示/非表示 (0:非表示 1:表示)
		public int		buttonID;			//!! 購入ボタン単位ID
		public int		assetID;			//!! 消費ID : アイテムID(1)、チケットID(3)
		public int		type;				//!! アイテムタイプ (1:UnitCard , 2:Item , 4:Weapon , 5:Deck , 6:Assets 7:Partner)
		public int		cost;				//!! 消費数
		public int		costDefault;		//!! 通常の消費数
		public int		drawCounts;			//!! 抽選回数
		public int		canPlayCounts;		//!! プレイ可能回数　-1でアンリミテッド
		public ulong	endTime;			//!! 終了時間 : 0以外指定で,指定時間までしか引けない
		public int		addItemCounts;		//!! 獲得アイテム数
		public int		addItemKinds;		//!! 獲得アイテム種類数
		public string	balloonMessage;		//!! 吹き出しメッセージ
		public string	warningMessage;		//!! 警告メッセージ

		// 購入に必要なガチャ情報
		public int					gachaID;	// ガチャID
		public GachaData.Kind	gachaKind;	// ガチャタイプ
		public int					remainBox;	// 箱の残り枚数
		public string				gachaName;	// ガチャ名

		/// <summary>
		/// アイテムタイプ
		/// </summary>
		public ItemData.TYPE ItemType
		{
			get
			{
				// The thousands part of assetID is the item type. For example, 3005 / 1000 = 3, so
				// every ID from 3000 to 3999 maps to type value 3; integer division drops the
				// rest.
				return (ItemData.TYPE)(assetID / 1000);
			}
		}

		/// <summary>
		/// Typed view over the raw type field; this value drives the branches in CheckGachaExec,
		/// CheckPresentBoxLimit and SetDialogText.
		/// </summary>
		public AssetData.TYPE AssetType
		{
			get
			{
				return (AssetData.TYPE)this.type;
			}
			set
			{
				this.type = (int)value;
			}
		}

		public int AssetMstID
		{
			get
			{
				return this.assetID;
			}
			set
			{
				this.assetID = value;
			}
		}

		/// <summary>
		/// 支払いメッセージに使うアイテム名
		/// </summary>
		/// <param name="_itemName"></param>
		public bool GetGachaButtonItemName(ref string _itemName)
		{
			// Sets the plain consume label and switches to the paid label only for the paid jewel.
			// The result is false only for a jewel whose master ID is neither BUY nor FREE;
			// tickets and every other type return true.
			bool result = false;

			_itemName = "消費";
			switch (ItemType)
			{
				case ItemData.TYPE.GACHA_TICKET:
					result = true;
					break;
				case ItemData.TYPE.JEWEL:
					switch ((ItemData.JEWEL_MST)assetID)
					{
						case ItemData.JEWEL_MST.BUY:
							result = true;
							_itemName = "(付費) 消費";	/** 付費夢石消費 */
							break;
						case ItemData.JEWEL_MST.FREE:
							result = true;
							break;
						default:
							break;
					}
					break;
				default:
					result = true;
					break;
			}

			return result;
		}

		/// <summary>
		/// 消費アイテムの保持数
		/// </summary>
		public int GetGachaItemCount(ref string _itemName)
		{
			// Sums num over every owned item of this button's item type whose mstId equals
			// assetID, so several stacks of the same item add up. Tickets take their name from the
			// asset master and keep the old name if the entry is missing. Jewels take it from
			// GetJewelName, which gives null for an unknown jewel ID, and other types leave it
			// unchanged.
			int count = 0;
			List<ItemData> itemList = Singleton<UserStatus>.GetInstance().GetItemType(this.ItemType);

			switch (ItemType)
			{
				case ItemData.TYPE.GACHA_TICKET:
					MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst(this.assetID);
					if (mst != null)
					{
						_itemName = mst.name;
					}
					break;
				case ItemData.TYPE.JEWEL:
					_itemName = GetJewelName();	// アイテム名の作りが頭悪すぎるので見かけしこしこ
					break;
				default:
					break;
			}

			foreach (var item in itemList)
			{
				if (item.mstId == this.assetID)
				{
					count += item.num;
				}
			}

			return count;
		}


		/// <summary>
		/// 条件にあったタイプの取得
		/// </summary>
		/// <returns></returns>
		public CONDITIONTYPE GetConditionType()
		{
			// Tickets map to TICKET and any non-jewel type maps to NOMAL. Jewels compare cost with
			// costDefault: cost 2500 against costDefault 3000 gives SALE, 3500 gives MARKUP and an
			// equal cost gives NOMAL.
			GachaData.CONDITIONTYPE type = GachaData.CONDITIONTYPE.NONE;
			switch (ItemType)
			{
				case ItemData.TYPE.GACHA_TICKET:
					type = GachaData.CONDITIONTYPE.TICKET;
					break;
				case ItemData.TYPE.JEWEL:
					type = GachaData.CONDITIONTYPE.NOMAL;
					if (cost < costDefault)
					{
						type = GachaData.CONDITIONTYPE.SALE;
					}
					else if (cost > costDefault)
					{
						type = GachaData.CONDITIONTYPE.MARKUP;
					}
					break;
				default:
					type = GachaData.CONDITIONTYPE.NOMAL;
					break;
			}
			return type;
		}


		/// <summary>
		/// 転蛋購入制限チェック
		/// </summary>
		/// <param name="_resultData"></param>
		/// <returns></returns>
		public bool CheckGachaLimit(ref CheckResultData _resultData)
		{
			// All three checks run even after one fails, and each failure overwrites errType, so
			// the last failing check wins. An ended period beats box shortage, which beats the
			// play count: a button with canPlayCounts 0 whose period has ended reports LIMIT_TIME.
			// The dialog text is chosen from that final errType, and true means the draw is
			// blocked.
			bool result = false;

			// 上限回数
			if (!this.IsEnableLimitCount())
			{
				_resultData.errType = ERROR_TYPE.LIMIT_NUMBER;
				result = true;
			}

			// 箱の残り枚数
			if (this.gachaKind == Kind.Box && !this.IsEnableBoxRemainCount())
			{
				// An empty box asks for a reset, while a box that still holds cards but fewer than
				// drawCounts reports a plain shortage: remainBox 3 with drawCounts 10 gives
				// LIMIT_REMAIN_BOX.
				if (this.remainBox == 0)
				{
					_resultData.errType = ERROR_TYPE.LIMIT_REMAIN_RESET_BOX;
				}
				else
				{
					_resultData.errType = ERROR_TYPE.LIMIT_REMAIN_BOX;
				}
				result = true;
			}

			// 期間
			if (!this.IsEnableTime())
			{
				_resultData.errType = ERROR_TYPE.LIMIT_TIME;
				result = true;
			}

			if (result)
			{
				switch (_resultData.errType)
				{
					case ERROR_TYPE.LIMIT_NUMBER:
						_resultData.dialogTitle = "轉蛋次數上限";

						_resultData.dialogMsg = "\n轉蛋次數已達上限" + "\n故無法抽取更多轉蛋。";
						break;
					case ERROR_TYPE.LIMIT_REMAIN_BOX:
						// 箱内在庫不足
						_resultData.dialogTitle = "演員不足";
						_resultData.dialogMsg = "\n轉蛋内的所剩演員數不足";
						break;
					case ERROR_TYPE.LIMIT_REMAIN_RESET_BOX:
						// 箱内在庫無し
						_resultData.dialogTitle = "演員不足";
						_resultData.dialogMsg = "\n轉蛋内已無演員" + "\n請重置";
						break;
					case ERROR_TYPE.LIMIT_TIME:
						_resultData.dialogTitle = "期間限定";

						_resultData.dialogMsg = "\n轉蛋期間已結束" + "\n故無法抽取更多轉蛋。";
						break;
					default:
						break;
				}
			}

			return result;
		}

		/// <summary>
		/// 箱転蛋枚数限界まで引いたか
		/// </summary>
		/// <returns></returns>
		private bool IsEnableBoxRemainCount()
		{
			// True while the box still holds one full draw: remainBox 10 with drawCounts 10
			// passes, and 9 fails.
			bool result = false;
			if (this.remainBox >= this.drawCounts)
			{
				result = true;
			}
			return result;
		}


		/// <summary>
		/// 回数制限範囲内かどうかの判定
		/// </summary>
		/// <returns></returns>
		private bool IsEnableLimitCount()
		{
			// Any positive count passes as well; 0 and any negative other than -1 fail.
			bool result = false;
			//!!-回数制限範囲内?
			if ((this.canPlayCounts == -1) || (this.canPlayCounts > 0))
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// UNIX秒をDateTimeに変換
		/// </summary>
		/// <returns></returns>
		private System.DateTime GetTimeToLong(ulong seconds)
		{
			// Treats the seconds as a UTC Unix timestamp; the ulong is converted to double for
			// AddSeconds.
			return new System.DateTime(1970, 1, 1, 0, 0, 0, System.DateTimeKind.Utc).AddSeconds(seconds);
		}

		/// <summary>
		/// ガチャ時間内かどうか
		/// </summary>
		/// <returns></returns>
		public bool IsEnableTime()
		{
			// Compares the player's current time from playerBasic.now() with endTime, converted to
			// a DateTime and back to Unix seconds. A zero endtime counts as no deadline. Otherwise
			// the draw is allowed only strictly before endtime, so at endtime itself it is already
			// closed.
			bool result = false;

			int logintime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			int endtime = Utility.DateTime2UnixTime((this.GetTimeToLong(this.endTime)));
			if (endtime == 0 || logintime < endtime)
			{
				result = true;
			}

			return result;
		}


		/// <summary>
		/// カード枠とプレゼントBOXの空き容量を判定
		/// </summary>
		/// <param name="_resultData"></param>
		/// <returns></returns>
		public bool CheckPresentBoxLimit(ref CheckResultData _resultData)
		{
			// CARD, GACHA and every unlisted asset type need free card stock for all drawCounts
			// cards. ITEM needs present-box room for addItemKinds and combined room for drawCounts
			// plus those kinds. For example, with 5 free card slots, 2 free box slots, 10 draws
			// and 1 item kind, 2 < 1 is false but 5 + 2 < 10 + 1 is true, so the result is
			// LIMIT_BOX. True means blocked.
			bool result = false;

			int cardVacanctStock = Singleton<UserStatus>.GetInstance().GetVacantCardStock();
			int _vacantPresentBox = Singleton<UserStatus>.GetInstance().GetVacantPresentBox();
			int itemKind = 0;

			// アイテム枠
			switch (AssetType)
			{
				case AssetData.TYPE.CARD:
				case AssetData.TYPE.GACHA:
				default:
					// カード枠
					if (cardVacanctStock < this.drawCounts)
					{
						result = true;
						_resultData.errType = ERROR_TYPE.LIMIT_CARD;

						_resultData.dialogTitle = "注意";

						_resultData.dialogMsg = "\n持有演員數已答上限故無法抽取更多轉蛋。" + "\n請先整理持有演員";
					}
					break;
				case AssetData.TYPE.ITEM:
					itemKind = this.addItemKinds;
					if ((_vacantPresentBox < itemKind) || (cardVacanctStock + _vacantPresentBox < this.drawCounts + itemKind))
					{
						result = true;
						_resultData.errType = ERROR_TYPE.LIMIT_BOX;

						_resultData.dialogTitle = "注意";
						_resultData.dialogMsg = "\n禮物箱已滿故無法抽取更多轉蛋。" + "\n請先整理禮物箱";
					}
					break;
			}

			return result;
		}


		/// <summary>
		/// 消費アイテムの夢石の保有数取得
		/// </summary>
		/// <returns></returns>
		public int GetJewelNum()
		{
			// Reads paid or free jewels from playerState by master ID. Any non-jewel item or
			// unknown jewel ID gives 0, and CheckGachaExec still uses that 0 as ownerCount.
			int num = 0;
			switch (ItemType)
			{
				case ItemData.TYPE.JEWEL:
					switch ((ItemData.JEWEL_MST)assetID)
					{
						case ItemData.JEWEL_MST.BUY:
							num = Singleton<UserStatus>.GetInstance().playerState.jewelBuy;	/** 付費夢石数 */
							break;
						case ItemData.JEWEL_MST.FREE:
							num = Singleton<UserStatus>.GetInstance().playerState.jewel;
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}

			return num;
		}

		/// <summary>
		/// 消費アイテムがジュエルだった場合のジュエル名取得
		/// </summary>
		/// <returns></returns>
		private string GetJewelName()
		{
			// Null for anything but the paid or free jewel; C# string concatenation in
			// SetDialogText then adds nothing for it.
			string name = null;
			switch (ItemType)
			{
				case ItemData.TYPE.JEWEL:
					switch ((ItemData.JEWEL_MST)assetID)
					{
						case ItemData.JEWEL_MST.BUY:
							name = jewelTollName;	/** 付費夢石 */
							break;
						case ItemData.JEWEL_MST.FREE:
							name = jewelName;
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}

			return name;
		}

		/// <summary>
		/// ガチャで使用できるチケットを数えあげる
		/// </summary>
		/// <param name="_ticketId"></param>
		/// <param name="_ticketName"></param>
		/// <returns></returns>
		private int GetGachaTicketCount(int _ticketId, ref string _ticketName)
		{
			// Looks up the display name first, leaving _ticketName as it was when the master has
			// no entry, then adds up every owned ticket stack with this ID.
			int num = 0;
			List<ItemData> itemList = Singleton<UserStatus>.GetInstance().GetItemType(ItemData.TYPE.GACHA_TICKET);
			MasterData.AssetMst mst = Singleton<MasterStatus>.GetInstance().GetAssetMst(_ticketId);
			if (mst != null)
			{
				_ticketName = mst.name;
			}

			foreach (var item in itemList)
			{
				if (item.mstId == _ticketId)
				{
					num += item.num;
				}
			}

			return num;
		}

		/// <summary>
		/// フレンドガチャの無料ガチャ(GACHA_PT無料分)かどうかの判定
		/// </summary>
		public bool IsFriendFreeGacha()
		{
			// All three must hold at once: GACHA asset type, zero cost and buttonID 3. A free
			// GACHA button with any other ID returns false.
			if ((AssetData.TYPE.GACHA == AssetType) && (cost == 0) && (buttonID == 3))
			{
				return true;
			}
			return false;
		}


		/// <summary>
		/// 購入確認ダイアログのメッセージをセット
		/// </summary>
		/// <param name="_resultData"></param>
		public void SetDialogText(ref CheckResultData _resultData)
		{
			// Fills the confirm dialog once the checks pass. The jewel branch reads conditionType,
			// and the ticket branches read ticketName and ticketNum, all filled earlier by
			// CheckGachaExec. Each balance line shows owned → owned minus cost, so 300 jewels at
			// cost 50 shows 300 → 250. Unlisted asset or item types leave the dialog fields
			// untouched.
			int ownerCount = 0;

			switch (AssetType)
			{
				case AssetData.TYPE.GACHA:		// 好友轉蛋
					if (cost == 0)
					{
						// 好友轉蛋的免費轉蛋
						_resultData.dialogTitle = "好友轉蛋" + " " + "1次";
						_resultData.dialogMsg = Utility.ColorDefaultTextStr + "\n1日1次的免費轉蛋" + "\n要抽取嗎？";
					}
					else
					{
						ownerCount = Singleton<UserStatus>.GetInstance().playerState.gacha;
						_resultData.dialogTitle = "好友轉蛋" + " " + this.drawCounts + "次";
						_resultData.dialogMsg = Utility.ColorDefaultTextStr + "要消費轉蛋 pt 抽取好友轉蛋" + "\n" + this.drawCounts.ToString() + "次嗎？" + "\n" + "\n";
						_resultData.dialogMsg += "轉蛋pt : " + ownerCount.ToString() + " → " + Utility.ColorParameterDownStr + (ownerCount - cost).ToString();
					}
					break;
				case AssetData.TYPE.ITEM:
					switch (ItemType)
					{
						case ItemData.TYPE.JEWEL:
							ownerCount = GetJewelNum();
							_resultData.dialogTitle = this.gachaName + " " + this.drawCounts + "次";
							_resultData.dialogMsg = Utility.ColorDefaultTextStr + GetJewelName() + "消費" + "\n" + this.gachaName + "\n" + "抽取" + " " + this.drawCounts.ToString() + " 次" + "嗎？" + "\n" + "\n";
							_resultData.dialogMsg += GetJewelName() + " : " + ownerCount.ToString() + " → " + Utility.ColorParameterDownStr;
							switch (_resultData.conditionType)
							{
								case GachaData.CONDITIONTYPE.NOMAL:
									_resultData.dialogMsg += (ownerCount - cost).ToString();
									break;
								case GachaData.CONDITIONTYPE.SALE:
								case GachaData.CONDITIONTYPE.MARKUP:
									_resultData.dialogMsg += (ownerCount - cost).ToString();
									break;
								// A TICKET condition replaces the jewel message built above with
								// the ticket wording.
								case GachaData.CONDITIONTYPE.TICKET:
									_resultData.dialogMsg = Utility.ColorDefaultTextStr + _resultData.ticketName + "消費" + "\n" + this.gachaName + "\n" + "抽取" + " " + this.drawCounts.ToString() + " 次" + "嗎？" + "\n" + "\n";
									_resultData.dialogMsg += _resultData.ticketName + " : " + _resultData.ticketNum + " → " + Utility.ColorParameterDownStr;
									_resultData.dialogMsg += (_resultData.ticketNum - cost).ToString();
									break;
								default:
									break;
							}
							break;
						case ItemData.TYPE.GACHA_TICKET:
							_resultData.dialogTitle = this.gachaName + " " + this.drawCounts + "次";
							_resultData.dialogMsg = Utility.ColorDefaultTextStr + _resultData.ticketName + "消費" + "\n" + this.gachaName + "\n" + "抽取" + " " + this.drawCounts.ToString() + " 次" + "嗎？" + "\n" + "\n";
							_resultData.dialogMsg += _resultData.ticketName + " : " + _resultData.ticketNum + " → " + Utility.ColorParameterDownStr;
							_resultData.dialogMsg += (_resultData.ticketNum - cost).ToString();
							break;
						default:
							break;
					}
					break;
				default:
					break;
			}
		}


		/// <summary>
		/// 消費アイテムの条件確認
		/// </summary>
		/// <param name="_conditionType"></param>
		/// <param name="_resultData"></param>
		/// <returns></returns>
		public bool CheckGachaExec(CONDITIONTYPE _conditionType, ref CheckResultData _resultData)
		{
			// The condition is recorded first so that SetDialogText can read it. ownerCount is the
			// jewel balance and is 0 for non-jewel buttons. Ticket paths compare the owned ticket
			// count with drawCounts, while jewel and point paths compare with cost. Limit checks
			// run only if the resource check passed, and the || stops at a true CheckGachaLimit so
			// CheckPresentBoxLimit cannot overwrite its error. Dialog text is written only when
			// every check succeeds.
			bool result = false;
			_resultData.conditionType = _conditionType;

			int ownerCount = this.GetJewelNum();

			switch (_conditionType)
			{
				case CONDITIONTYPE.NOMAL:
					switch (AssetType)
					{
						case AssetData.TYPE.GACHA:	// 好友轉蛋
							// A free friend gacha skips the point balance check entirely.
							if (cost == 0)
							{
								result = true;
							}
							else
							{
								if (Singleton<UserStatus>.GetInstance().playerState.gacha >= cost)
								{
									result = true;
								}
								else
								{
									_resultData.errType = ERROR_TYPE.SHORTAGE_POINT;

									_resultData.dialogTitle = "點數不足";
									_resultData.dialogMsg = "\n" + "轉蛋 pt 不足故無法抽取更多轉蛋。";
								}
							}
							break;
						case AssetData.TYPE.ITEM:
							switch (ItemType)
							{
								case ItemData.TYPE.JEWEL:
									if (ownerCount >= cost)
									{
										result = true;
									}
									else
									{
										_resultData.SetJewelErrMsg(this.assetID == 1001);
									}
									break;
								case ItemData.TYPE.GACHA_TICKET:
									//owner num check
									_resultData.ticketId = this.assetID;
									_resultData.ticketNum = GetGachaTicketCount(_resultData.ticketId, ref _resultData.ticketName);
									if (_resultData.ticketNum >= this.drawCounts)
									{
										result = true;
									}
									else
									{
										_resultData.SetTicketErrMsg();
									}
									break;
								default:
									break;
							}
							break;
						default:
							break;
					}
					break;
				// SALE and MARKUP compare only the jewel balance with cost, without looking at
				// AssetType.
				case CONDITIONTYPE.SALE:
				case CONDITIONTYPE.MARKUP:
					if (ownerCount >= cost)
					{
						result = true;
					}
					else
					{
						_resultData.SetJewelErrMsg(this.assetID == 1001);
					}
					break;
				case CONDITIONTYPE.TICKET:
					//owner num check
					_resultData.ticketId = this.assetID;
					_resultData.ticketNum = GetGachaTicketCount(_resultData.ticketId, ref _resultData.ticketName);
					if (_resultData.ticketNum >= this.drawCounts)
					{
						result = true;
					}
					else
					{
						_resultData.SetTicketErrMsg();
					}
					break;
				default:
					break;
			}

			// 購入上限チェック
			if (result)
			{
				if (this.CheckGachaLimit(ref _resultData) || this.CheckPresentBoxLimit(ref _resultData))
				{
					result = false;
				}
			}

			if (result)
			{
				this.SetDialogText(ref _resultData);
				return result;
			}
			return result;
		}

	}

	public class CardLineupData
	{
		public int		id;             //!! カードID
		/// <summary>
		/// Thousandths of a percent: RateString shows 2500 as "2.500%" and 12345 as "12.345%",
		/// padding the remainder to three digits.
		/// </summary>
		public int		rate;           //!! 排出率

		/// <summary>
		/// 排出率
		/// </summary>
		public string RateString
		{
			get
			{
				//1000で割って小数部分を表示する
				string ret = string.Format("{0:d}.{1:d03}%", rate / 1000, rate % 1000);
				return ret;
			}
		}
	}

	public class StepupCardData
	{
		public int		id;             //!! カードID
		public int		selectId;       //!! 選択カードをセレクトしていないければ「0」が入ります

		public StepupCardData()
		{
		}
	}

	public class BoxRemainInfo
	{
		public CardData.RARITY	rarity;
		public int				now;
		public int				max;

		public BoxRemainInfo()
		{
		}
	}

	public class BoxInfoData
	{
		public List<BoxRemainInfo>	remainList;	//!! 残存枚数
		public int					remainNow;	//!! 箱全体の残存枚数
		public int					boxID;		//!! boxID
		public int					isResetOK;	//!! リセット促進フラグ

		public BoxInfoData()
		{
		}
	}

	public class BoxLineupData
	{
		public int	id;		//!! カードID
		public int  isGet;	//  1:まだ(0)、既に(1)
		public int	now;	//!! 残存枚数
		public int	max;	//!! 元々の枚数

		public BoxLineupData()
		{
		}
	}

	public class RateData
	{
		public CardData.RARITY	rarity;
		/// <summary>
		/// RateString prints this with F3, so 3.5 becomes "3.500", using the current culture's
		/// decimal separator.
		/// </summary>
		public float			rate;

		/// <summary>
		/// 排出率
		/// </summary>
		public string RateString
		{
			get
			{
				///通常3ケタの小数まで、計60除以下は1ケタ以下が重要なのでそこまでにする
				string ret = rate.ToString("F3");
				return ret;
			}
		}
	}
}
