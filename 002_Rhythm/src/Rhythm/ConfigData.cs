/*
 * Loads rhythm-game tuning values from a JSON Hashtable into one shared ConfigData, built by
 * Create and read through GetInstance. It maps hit timing to judgements and combo counts to
 * ratios. Setup must run before lag2result or TapCheckBorderAfter, because it picks the main or
 * the sub border set that both of them read. ChipResultData is an immutable record of one note's
 * judgement state, lag and result.
 */
using System;
using System.Collections;
using Server;

namespace Rhythm
{
	public class ConfigData
	{
		/// <summary>
		/// Used for every rank except EASY and NORMAL; lag2result compares the lag against it
		/// starting at index 0.
		/// </summary>
		private readonly long[] m_rankBorder = new long[4]; //Sランク, A⁺, A⁻,B
		private readonly long[] m_subRankBorder = new long[4]; //上に同じ
		private readonly long m_breakBorder;
		private readonly long m_subBreakBorder;
		/// <summary>
		/// Setup assigns one of the arrays above by reference, not a copy. This is null until Setup
		/// runs, and writing into it changes the loaded borders.
		/// </summary>
		public long[] m_temporaryRankBorder;
		public long m_temporaryBreakBorder;

		public readonly int[] m_addToughness = new int[6];
		public readonly int[] m_timingRatio = new int[6];
		
		public readonly int m_holdRatio;
		public readonly int m_syncRatio;
		public readonly int m_breakRatio;
		public readonly int m_slideRatio;

		public readonly int[] comboRatioBorder = new int[ConfigData.COMBO_TABLE_SIZE]; //何回以内ならコンボ設計倍率
		public readonly int[] comboRatio = new int[ConfigData.COMBO_TABLE_SIZE];       //連続回数ごとのコンボ倍率

		public readonly int m_friendlyRatio;
		public readonly int m_lovelyAddRatio;

		public readonly int m_dispOffsetTime;
		
		// 公演誘導用デバッグ
		// ダミーの称号ポイント
		public readonly int m_dummyTotalPersonalPoint;

		public const int COMBO_TABLE_SIZE = 7;

		public readonly float m_resultEffectHideTime = 0.5f;

		private static ConfigData instance = null;

		/// <summary>
		/// Each value must be a boxed double and is truncated toward zero when cast. A missing key
		/// returns null and the unboxing throws, so every key except ResultEffectHideTime is
		/// required.
		/// </summary>
		private ConfigData(Hashtable jsonData)
		{
			for (int i = 0; i < m_rankBorder.Length; i++) {
				m_rankBorder[i] = (long)((double)jsonData["RankBorder" + i]);
			}
			for (int i = 0; i < m_subRankBorder.Length; i++) {
				m_subRankBorder[i] = (long)((double)jsonData["SubRankBorder" + i]);
			}

			m_breakBorder = (long)((double)jsonData["BreakBorder"]);
			m_subBreakBorder = (long)((double)jsonData["SubBreakBorder"]);
			// Element 0 of both arrays is never loaded and stays 0. The keys are read in reverse:
			// i = 1 reads suffix 4 (6 - 2), and i = 5 reads suffix 0.
			for (int i = 1; i < 6; i++) {
				// 逆順に格納されているようだ
				m_timingRatio[i] = (int)((double)jsonData["TimingRatio"+(m_timingRatio.Length-(i+1))]);
				m_addToughness[i] = (int)((double)jsonData["AddToughness" + (m_timingRatio.Length - (i + 1))]);
			}

			m_holdRatio = (int)((double)jsonData["HoldRatio"]);
			m_syncRatio = (int)((double)jsonData["SyncRatio"]);
			m_slideRatio = (int)((double)jsonData["SlideRatio"]);
			m_breakRatio = (int)((double)jsonData["BreakRatio"]);
			for (int i = 0; i < ConfigData.COMBO_TABLE_SIZE; i++) {
				comboRatioBorder[i] = (int)((double)jsonData["ComboRatioBorder" + i]);
				comboRatio[i] = (int)((double)jsonData["ComboRatio" + i]);
			}

			m_friendlyRatio = (int)((double)jsonData["FriendlyRatio"]);
			m_lovelyAddRatio = (int)((double)jsonData["LovelyAddRatio"]);
			
			m_dummyTotalPersonalPoint = (int)((double)jsonData["DummyTotalPersonalPoint"]);

			if (jsonData.ContainsKey("ResultEffectHideTime")) {
				m_resultEffectHideTime = (float)((double)jsonData["ResultEffectHideTime"]);
			}

			m_dispOffsetTime = (int)((double)jsonData["DispOffsetTime"]);
		}

		/// <summary>
		/// The first border at or above num wins. With borders 10, 30, 50, … a count of 25 stops at
		/// index 1 and returns comboRatio[1]. Counts above every border get the last ratio.
		/// </summary>
		public int ComboNum2Ratio(int num)
		{
			for (int i = 0; i < ConfigData.COMBO_TABLE_SIZE; i++) {
				if (comboRatioBorder[i] >= num) {
					return comboRatio[i];
				}
			}
			return comboRatio[ConfigData.COMBO_TABLE_SIZE - 1];
		}

		// どれだけ早く、または遅く叩いたらそれ以下のものにしてもらうかの処理
		public MusicalData.NoteResult lag2result(long lag)
		{
			// Early and late hits count alike. With borders 30, 60, 90, 120, a lag of -45 becomes
			// 45 and gives GREAT. Anything beyond the third border gives BAD.
			long l = Math.Abs(lag);
			if (l <= m_temporaryRankBorder[0]) {
				return MusicalData.NoteResult.BRAVO;
			} else if (l <= m_temporaryRankBorder[1]) {
				return MusicalData.NoteResult.GREAT;
			} else if (l <= m_temporaryRankBorder[2]) {
				return MusicalData.NoteResult.SAFE;
			} else if (l <= m_temporaryRankBorder[3]) {
				return MusicalData.NoteResult.BAD;
			} else {
				return MusicalData.NoteResult.BAD;
			}
		}

		public void Setup(MusicalGameData mgd)
		{
			// EASY and NORMAL use the sub borders; every other rank uses the main ones.
			if (mgd.mm_rank == MusicalData.Rank.EASY || mgd.mm_rank == MusicalData.Rank.NORMAL) {
				m_temporaryRankBorder = m_subRankBorder;
				m_temporaryBreakBorder = m_subBreakBorder;
			} else {
				m_temporaryRankBorder = m_rankBorder;
				m_temporaryBreakBorder = m_breakBorder;
			}
		}

		public long TapCheckBorderAfter { get { return m_temporaryRankBorder[m_temporaryRankBorder.Length - 1]; } }
		public static long TapCheckBorderBefore { get { return 300; } }

		/// <summary>
		/// Replaces any earlier instance; GetInstance returns null until this has run.
		/// </summary>
		public static void Create(Hashtable jsonData)
		{
			instance = new ConfigData(jsonData);
		}

		public static ConfigData GetInstance()
		{
			return instance;
		}
	}

	// 一つのMusicalDataの判定結果をまとめたもの
	public class ChipResultData
	{
		private readonly ChipResultState m_state;
		private readonly long m_timeLag;
		private readonly MusicalData.NoteResult m_noteResult;

		// 何も操作をしていないデータ
		public ChipResultData()
		{
			m_state = ChipResultState.CRS_POLLING;
			m_timeLag = 0;
			m_noteResult = MusicalData.NoteResult.NO;
		}

		public ChipResultData(ChipResultState st, long lag, MusicalData.NoteResult nr)
		{
			m_state = st;
			m_timeLag = lag;
			m_noteResult = nr;
		}

		public ChipResultState state
		{
			get
			{
				return m_state;
			}
		}
		public long timeLag
		{
			get
			{
				return m_timeLag;
			}
		}
		public MusicalData.NoteResult noteResult
		{
			get
			{
				return m_noteResult;
			}
		}
	}
}
