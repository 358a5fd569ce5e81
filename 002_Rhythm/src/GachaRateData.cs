/*
 * Holds the rate tables shown for one gacha, split into tabs. Each TabInfoData holds RateDataAll
 * entries, and each entry has current and bonus rarity rates plus a card lineup. MakeDummy fills
 * the whole structure from the matching GachaData in UserStatus, one tab per purchase button.
 */
using System.Collections.Generic;

public class GachaRateData
{
	public enum RateType : int
	{
		None = 0,
		Bonus,			// 通常BONUS(おまけ)
		Box,			// BOXガチャ
		Stepup,			// ステップアップガチャ
		StepupBonus,	// ステップアップガチャ BONUS(おまけ)
		StepupSelect,	// ステップアップガチャ 確定特殊枠部分
		Max,
	}

	public int gachaID;
	public int kind;
	public int step;
	public int stepMax;
	public List<TabInfoData> tabInfoDataList;

	public enum TabType : int
	{
		Default = 0,
		One = Default,
		Multi,
		Special,
		Max,
		MAX = Max,
	}

	public enum UpDownType : int
	{
		None = 0,
		Up,
		Down,
		Max,
	}

	public GachaData.Kind GachaKind
	{
		get
		{
			return (GachaData.Kind)this.kind;
		}
	}

	/// <summary>
	/// Returns the name of the first tab whose type matches, or an empty string when there is no
	/// list or no match.
	/// </summary>
	public string GetTabName(TabType _tabType)
	{
		if (tabInfoDataList != null)
		{
			TabInfoData tabInfoData = tabInfoDataList.Find(item => item.GetTabType == _tabType);
			if (tabInfoData != null)
			{
				return tabInfoData.tabName;
			}
		}

		return string.Empty;
	}

	public class RateData
	{
		public CardData.RARITY rarity;
		public float rate;
		public int upDown;

		public bool IsRateExist
		{
			get
			{
				// Rates below 0.001 count as absent: 0.0005 gives false, while 0.001 gives true.
				if (this.rate < 0.001f)
				{
					return false;
				}
				return true;
			}
		}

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

		public UpDownType GetUpDown
		{
			get
			{
				return (UpDownType)this.upDown;
			}
		}
	}

	public class CardLineupData
	{
		public int	id;             //!! カードID
		public int	isPickup;
		public string	rate;           //!! 排出率(2.000%の形式で格納されている)
		public string	rate2;          //!! 排出率(小数点持ちの形の%表示)

		public bool IsPickupCard
		{
			get
			{
				return (this.isPickup == 0) ? false : true;
			}
		}

		public bool IsNextRateExist
		{
			get
			{
				// A null or empty rate2 means there is no second rate to show.
				return (string.IsNullOrEmpty(this.rate2)) ? false : true;
			}
		}

		/// <summary>
		/// 排出率
		/// </summary>
		public string RateString
		{
			get
			{
				return rate;
			}
		}

		public string Rate2String
		{
			get
			{
				return rate2;
			}
		}
	}

	public class RateDataAll
	{
		public int		rateType;	// レートタイプ(0~5 RateType参照)
		public int		drawCounts;	// 回数
		public List<RateData>			rateDataNowList;	// 今回引く場合の排出率
		public List<RateData>			rateDataBonusList;	// おまけ有りの場合の排出率
		public List<CardLineupData>		cardLineupDataList;	// 排出カード
	}

	public class TabInfoData
	{
		public int	tabType;
		public int	index;
		public int	isPickupLineup;
		public string	tabName;
		public List<RateDataAll> rateDataAllList;

		public TabType GetTabType
		{
			get
			{
				return (TabType)this.tabType;
			}
		}

		/// <summary>
		/// An index at or past Count yields None instead of reading the list.
		/// </summary>
		public RateType GetRateType(int _index)
		{
			if (_index < rateDataAllList.Count)
			{
				return (RateType)rateDataAllList[_index].rateType;
			}
			return RateType.None;
		}

		public bool IsPickupLineup
		{
			get
			{
				return (this.isPickupLineup == 0) ? false : true;
			}
		}

		/// <summary>
		/// drawCounts 10 gives "10次"; an index at or past Count gives an empty string.
		/// </summary>
		public string GetDrawCountsText(int _index)
		{
			if (_index < rateDataAllList.Count)
			{
				return string.Format("{0}次", rateDataAllList[_index].drawCounts);
			}
			return string.Empty;
		}
	}

	/// <summary>
	/// ダミー生成
	/// </summary>
	/// <param name="_gachaId"></param>
	public void MakeDummy(int _gachaId)
	{
		// Does nothing when the gacha list is missing or has no entry with this ID, leaving the
		// current fields as they were.
		if(Singleton<UserStatus>.GetInstance().gachaDataList != null)
		{
			GachaData gachaData = Singleton<UserStatus>.GetInstance().gachaDataList.Find(item => item.gachaID == _gachaId);

			GachaData.Kind type = GachaData.Kind.Normal;
			if (gachaData != null)
			{
				type = gachaData.GachaKind;
				this.gachaID = _gachaId;
				this.kind = gachaData.kind;
				this.tabInfoDataList = new List<TabInfoData>();

				type = GachaData.Kind.Box; // 暫定処理
				this.kind = (int)GachaData.Kind.Box;

				// Because type was just set to Box, the loops below take their Box branches: each
				// tab gets one entry of rate type Box, an empty rate2 and no pickup card.
				for (int index = 0; index < gachaData.buttonList.Count; index++)
				{
					TabInfoData tabInfoData = new TabInfoData();
					GachaData.GachaButtonData buttonData = gachaData.buttonList[index];

					// The button's position becomes the tab type: 0 is One, 1 is Multi, 2 is
					// Special, and a fourth button casts to Max.
					tabInfoData.tabType = index;
					tabInfoData.index = index;
					tabInfoData.tabName = string.Format("{0}(暫定)", buttonData.drawCounts);
					tabInfoData.rateDataAllList = new List<RateDataAll>();

					// rateCount is the number of RateDataAll entries built for each tab: 16 for
					// step-up, 1 otherwise.
					int rateCount = 1;
					//ステップアップガチャは16回で1roop
					if (type == GachaData.Kind.StepUp)
					{
						rateCount = 16;
						step = 2;
						stepMax = rateCount;
					}
					else
					{
						tabInfoData.isPickupLineup = 1;
					}
					for (int j = 0; j < rateCount; j++)
					{
						RateDataAll rateDataAll = new RateDataAll();
						rateDataAll.rateType = (int)RateType.None;

						// Every tab after the first gets StepupBonus here, and the kind-specific
						// branch below overwrites it when the kind is StepUp or Box.
						if (index > 0)
						{
							rateDataAll.rateType = (int)RateType.StepupBonus;
						}

						if (type == GachaData.Kind.StepUp)
						{
							if (j == 0)
							{
								rateDataAll.rateType = (int)RateType.Stepup;
							}
							else
							{
								rateDataAll.rateType = (int)RateType.StepupSelect;
							}
						}
						else if (type == GachaData.Kind.Box)
						{
							rateDataAll.rateType = (int)RateType.Box;
						}

						rateDataAll.drawCounts = buttonData.drawCounts;
						rateDataAll.rateDataNowList = new List<RateData>();
						rateDataAll.rateDataBonusList = new List<RateData>();

						int cnt = gachaData.defaultRateList.Count;
						for (int i = 0; i < cnt; i++)
						{
							GachaData.RateData dataNow = gachaData.defaultRateList[i];
							RateData repNow = new RateData();
							repNow.rarity = dataNow.rarity;
							repNow.rate = dataNow.rate;
							// upDown cycles through the enum by position: i = 0 gives Up, 1 gives
							// Down, 2 gives None, and the pattern repeats.
							repNow.upDown = (i + 1) % (int)UpDownType.Max;
							rateDataAll.rateDataNowList.Add(repNow);
						}

						{
							// Appends one extra N entry at rate 1 with Up to the current list
							// only, so that list ends up one longer than the bonus list.
							RateData repNow = new RateData();
							repNow.rarity = CardData.RARITY.N;
							repNow.rate = 1;
							repNow.upDown = (int)UpDownType.Up;
							rateDataAll.rateDataNowList.Add(repNow);
						}

						for (int i = 0; i < cnt; i++)
						{
							GachaData.RateData dataBonus = gachaData.defaultRateList[i];
							RateData repBonus = new RateData();
							repBonus.rarity = dataBonus.rarity;
							repBonus.rate = dataBonus.rate;
							repBonus.upDown = (i + 1) % (int)UpDownType.Max;
							rateDataAll.rateDataBonusList.Add(repBonus);
						}

						rateDataAll.cardLineupDataList = new List<CardLineupData>();
						for (int i = 0, cnt2 = gachaData.cardLineupList.Count; i < cnt2; i++)
						{
							CardLineupData repCard = new CardLineupData();
							GachaData.CardLineupData gachaCard = gachaData.cardLineupList[i];
							repCard.id = gachaCard.id;
							// Divides by 100 and keeps three decimals: a rate of 2500 becomes
							// "25.000%" and 5 becomes "0.050%".
							repCard.rate = string.Format("{0:##0.000}%", gachaCard.rate / 100.0f);
							if (index > 0 && type != GachaData.Kind.Box)
							{
								repCard.rate2 = string.Format("{0:##0.000}%", gachaCard.rate / 100.0f);
							}
							else
							{
								repCard.rate2 = string.Empty;
							}

							// 先頭をピックアップ枠とする
							if (type != GachaData.Kind.Box)
							{
								// Outside box gachas, only the first lineup card is flagged as the
								// pickup.
								repCard.isPickup = (i == 0) ? 1 : 0;
							}
							else
							{
								repCard.isPickup = 0;
							}
							rateDataAll.cardLineupDataList.Add(repCard);
						}

						tabInfoData.rateDataAllList.Add(rateDataAll);
					}

					this.tabInfoDataList.Add(tabInfoData);
				}
			}
		}
	}
}
