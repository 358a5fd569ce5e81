/*
 * Holds, for one song on the selector, its series and group master rows plus five per-segment game
 * data and master records, with a flag for a pending download. UnionData and UnionMstData pick one
 * segment by the segment index in RhythmTestData, which must lie in 0..4 or the array access
 * throws. The static GetDummyData overloads fill every segment with deterministic sample values
 * derived from an index i and a rank, so screens can run without server data. The group master
 * then copies the test-selected segment's group id and title.
 */
using System;
using static MasterData;

namespace Rhythm
{
	/// <summary>
	/// セレクター側で使用するミュージカルデータの入れ物.
	/// </summary>
	public class SelectorMusicalData
	{
		/// <summary>シリーズ(アイドル)マスターデータ.</summary>
		public SeriesMst m_mstSeries;

		/// <summary>ミュージカルグループマスターデータ.</summary>
		public PerformMusicalGroup m_mstGroup;

		/// <summary>5分割されたミュージカルゲームデータ.</summary>
		public MusicalGameData[] m_mgdBySegment = new MusicalGameData[5];

		/// <summary>5分割されたミュージカルマスターデータ.</summary>
		public PerformMst[] m_mstBySegment = new PerformMst[5];

		/// <summary>ダウンロードが必要な場合.</summary>
		public bool m_isNeedDownload;

		/// <summary>
		/// 初期化.
		/// </summary>
		/// <param name="isNeedDownload">ダウンロードが必要な場合 true.</param>
		public SelectorMusicalData(bool isNeedDownload = false)
		{
			m_isNeedDownload = isNeedDownload;
		}

		/// <summary>
		/// テストデータで指定された分割のミュージカルゲームデータ.
		/// </summary>
		public MusicalGameData UnionData
		{
			get { return m_mgdBySegment[Singleton<RhythmTestData>.GetInstance().seggment]; }
		}

		/// <summary>
		/// テストデータで指定された分割のマスターデータ.
		/// </summary>
		public PerformMst UnionMstData
		{
			get { return m_mstBySegment[Singleton<RhythmTestData>.GetInstance().seggment]; }
		}

		/// <summary>
		/// 選曲情報部で使用するミュージカルタイトル.
		/// </summary>
		public string MusicalTitleByInformation
		{
			get
			{
				// Falls back to an empty string when no series master is attached.
				return m_mstSeries != null
					? m_mstSeries.name
					: string.Empty;
			}
		}

		#region Dummy

		/// <summary>
		/// ダミーデータの作成.
		/// </summary>
		/// <param name="i">簡易ID.　初期タイトルや成績を少し異なる値にします.</param>
		/// <param name="_rank">ランク.</param>
		/// <param name="type">楽曲種別.</param>
		/// <param name="isComboSet">コンボ設定を変更するか.</param>
		/// <returns>生成したデータ.</returns>
		public static SelectorMusicalData GetDummyData(int i, MusicalData.Rank _rank, int type, bool isComboSet = false)
		{
			var data = new SelectorMusicalData(false);
			// rank is zero-based: a rank whose enum value is 2 gives rank 1, and it scales the
			// level, AP cost and play count below.
			var rank = (int)_rank - 1;

			for (int segment = 0; segment < data.m_mgdBySegment.Length; segment++)
			{
				// Example for i = 10 with rank 1: attribute 10 % 3 + 1 = 2, group id 10 % 8 + 1001
				// + 1 * 1000 = 2003, AP 4 * 2 = 8 per segment and 99 * 2 = 198 for FULL.
				var mgd = new MusicalGameData {
					mm_title = "dummy of musical" + i,
					mm_level = (rank * 5 + i) % MusicalData.MAX_MUSICAL_LEVEL_NUM + 1,
					mm_attribute = (CardData.ATTRIBUTE)(i % 3 + 1),
					mm_segment = (MusicalData.Segment)segment,
					mm_rank = _rank,
					mm_groupID = i % 8 + 1001 + i / 8 * 1000,
					mm_type = (MusicalData.Type)type,
					mm_needAP = segment == (int)MusicalData.Segment.FULL
						? 99 * (rank + 1)
						: 4 * (rank + 1),
					mm_rankBorderList = new int[] { 1000, 2000, 3000, 4000 },
					mm_damageList = new int[] { 0, 51, 51, 0, 0, 0 }
				};
				mgd.mm_level = mgd.mm_level > MusicalData.MAX_MUSICAL_LEVEL_NUM ? MusicalData.MAX_MUSICAL_LEVEL_NUM : mgd.mm_level;

				// Fills each existing slot of the rank reward list; rarity cycles through 1..3,
				// offset by segment times i.
				for (int j = 0; j < mgd.mm_rankRewardList.Length; j++)
				{
					var rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)((j + segment * i) % 3 + 1);
					rewardData.name = "卡片";
					rewardData.type = AssetData.TYPE.CARD;
					rewardData.num = j + 1;
					rewardData.mstId = 20001 + j;
					mgd.mm_rankRewardList[j] = rewardData;
				}

				// With isComboSet the combo borders come from RhythmTestData; otherwise they are a
				// fixed 5, 6, 7, 8.
				if (isComboSet)
				{
					mgd.mm_comboBorderList = Singleton<RhythmTestData>.GetInstance().comboBorder;
				}
				else
				{
					mgd.mm_comboBorderList = new int[] { 5, 6, 7, 8 };
				}

				for (int j = 0; j < mgd.mm_comboRewardList.Length; j++)
				{
					var rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)(j % 3 + 1);
					rewardData.name = j % 2 == 0 ? "轉蛋 pt" : "戀愛度";
					rewardData.type = (j % 2 == 0) ? AssetData.TYPE.GACHA : AssetData.TYPE.LOVELY;
					rewardData.num = j + 1;
					mgd.mm_comboRewardList[j] = rewardData;
				}

				// Unlike the other reward lists, this one is allocated here, with five entries
				// alternating GACHA and LOVELY types.
				mgd.mm_allComboRewardList = new MusicalData.RewardData[5];
				for (int j = 0; j < mgd.mm_allComboRewardList.Length; j++)
				{
					var rewardData = new MusicalData.RewardData();
					rewardData.rarity = (MusicalData.RewardData.RARITY)(j % 3 + 1);
					rewardData.name = j % 2 == 0 ? "轉蛋 pt" : "戀愛度";
					rewardData.type = (j % 2 == 0) ? AssetData.TYPE.GACHA : AssetData.TYPE.LOVELY;
					rewardData.num = j + 1;
					mgd.mm_allComboRewardList[j] = rewardData;
				}

				var rewardDataFool = new MusicalData.RewardData();
				rewardDataFool.rarity = MusicalData.RewardData.RARITY.NORMAL;
				rewardDataFool.type = AssetData.TYPE.CARD;
				rewardDataFool.num = 1;
				rewardDataFool.mstId = 10001;
				mgd.mm_fullComboReward = rewardDataFool;
				// Full and perfect combo rewards share one RewardData instance, so changing one
				// changes both.
				mgd.mm_perfectComboReward = rewardDataFool;

				mgd.mm_playNumBorderList = new int[] { 1, 11, 15, 20 };
				// Sized from the border list so each of the four play-count borders gets a reward.
				mgd.mm_playNumRewardList = new MusicalData.RewardData[mgd.mm_playNumBorderList.Length];
				for (int j = 0; j < mgd.mm_playNumRewardList.Length; j++)
				{
					var rewardPlayData = new MusicalData.RewardData();
					rewardPlayData.rarity = (MusicalData.RewardData.RARITY)(j % 3 + 1);
					rewardPlayData.name = j % 2 == 0 ? "親密度" : "戀愛度";
					rewardPlayData.type = (j % 2 == 0) ? AssetData.TYPE.FRIENDLY : AssetData.TYPE.GACHA;
					rewardPlayData.num = j + 1;
					mgd.mm_playNumRewardList[j] = rewardPlayData;
				}

				mgd.mm_mcReward = new MusicalData.RewardData();
				mgd.mm_mcReward.rarity = MusicalData.RewardData.RARITY.RARE;

				mgd.md_playStatus = MusicalData.PlayStatus.NO_PLAY;
				mgd.md_clearRank = MusicalData.ClearType.B;
				mgd.md_comboStatus = (segment == (int)MusicalData.Segment.FULL)
					? MusicalData.ComboStatus.ACHIEVED_PERFECT
					: MusicalData.ComboStatus.ACHIEVED_FULL;
				// The master id packs group, rank and segment: group 2003, rank value 2 and
				// segment 1 give 200300 + 20 + 1 = 200321.
				mgd.mm_mstID = 0;
				mgd.mm_mstID += mgd.mm_groupID * 100;
				mgd.mm_mstID += (int)mgd.mm_rank * 10;
				mgd.mm_mstID += (int)mgd.mm_segment;

				mgd.mm_addExp = 100;
				for (int j = 0; j < mgd.mm_lovePointList.Length; j++)
				{
					mgd.mm_lovePointList[j] = 50 + 10 * j;
				}
				for (int j = 0; j < mgd.mm_friendPointList.Length; j++)
				{
					mgd.mm_friendPointList[j] = 20 + 10 * j;
				}
				// High score and play count vary with i and segment. The FULL play count is then
				// multiplied, e.g. with i = 10 and rank 1 it becomes (10 + s) * 20, where s is
				// FULL's segment value.
				mgd.md_highScore = i * segment + 100;
				mgd.md_totalPlayNum = i + segment;
				if (mgd.mm_segment == MusicalData.Segment.FULL)
				{
					mgd.md_totalPlayNum *= 19 + rank;
				}

				mgd.md_tensionBonusResult = new MusicalData.TensionBonusResult();
				mgd.md_tensionBonusResult.lotteryEffect = new System.Collections.Generic.List<MusicalData.TensionBonusResult.Effect>();
				// Five tension bonus effects, with types and values 1 through 5.
				for (int j = 0; j < 5; j++)
				{
					var effect = new MusicalData.TensionBonusResult.Effect();
					effect.type = (MusicalData.TensionBonusResult.EffectType)(j + 1);
					effect.value = j + 1;
					mgd.md_tensionBonusResult.lotteryEffect.Add(effect);
				}

				data.m_mgdBySegment[segment] = mgd;

				// The matching master record per segment: the asset name is the master id as text,
				// and the ids, type, rank and attribute mirror the game data.
				data.m_mstBySegment[segment] = new PerformMst();
				data.m_mstBySegment[segment].unityasset = mgd.mm_mstID.ToString();
				data.m_mstBySegment[segment].active_flg = true;
				data.m_mstBySegment[segment].start_date = "1970-01-01 00:00:00";
				data.m_mstBySegment[segment].end_date = "2036-01-01 00:00:00";
				data.m_mstBySegment[segment].perform_publicly_mst_id = mgd.mm_mstID;
				data.m_mstBySegment[segment].perform_publicly_musical_group_mst_id = mgd.mm_groupID;
				data.m_mstBySegment[segment].type = (int)mgd.mm_type;
				data.m_mstBySegment[segment].rank = (int)mgd.mm_rank;
				data.m_mstBySegment[segment].attribute = (int)mgd.mm_attribute;
			}

			// Built after the loop because UnionData needs a filled segment; the group id and name
			// come from the test-selected segment.
			data.m_mstGroup = new PerformMusicalGroup();
			data.m_mstGroup.group_mst_id = data.UnionData.mm_groupID;
			data.m_mstGroup.name = data.UnionData.mm_title;
			data.m_mstGroup.rome_name = "ABCDEFG";
			data.m_mstGroup.flavor_text = "ㄅㄆㄇㄈㄉㄊㄋㄌㄍㄎ";
			data.m_mstGroup.composer = "作曲：〇〇〇　○○○　編曲：〇〇〇　○○○";
			data.m_mstGroup.writer = "〇〇〇　○○○";
			data.m_mstGroup.index_priority = i;

			data.m_mstSeries = new SeriesMst();
			data.m_mstSeries.name = "dummy of musical" + i;

			return data;
		}

		/// <summary>
		/// ダミーデータの生成.
		/// </summary>
		/// <param name="i">データID.</param>
		/// <param name="_rank">ランク.</param>
		/// <param name="isComboSet">コンボ設定を変更するか.</param>
		/// <returns>生成したデータ.</returns>
		public static SelectorMusicalData GetDummyData(int i, MusicalData.Rank _rank, bool isComboSet = false)
		{
			// Derives the type from i, e.g. i = 10 gives type 2, so consecutive indices cycle
			// through three types.
			int type = i % 3 + 1;

			return GetDummyData(i, _rank, type, isComboSet);
		}
		#endregion
	}
}
