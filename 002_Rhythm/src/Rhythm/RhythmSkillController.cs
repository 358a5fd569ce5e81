/*
 * Runs the skills of the cards on each rhythm panel during a song. For each skill it decides when
 * the activation terms are met and then makes a random draw to switch the skill on. Init builds
 * the skill list. Each frame, UpdateActiveSkillFirst ends effects whose duration has run out and
 * checks the time, life, mode and segment terms. After each judged note, UpdateActiveSkillTapAfter
 * checks the judgement, combo, panel and reward terms. Each met term adds one to a skill's
 * isActiveCount, and the draw happens only when that count reaches the number of terms. Because
 * UpdateActiveSkillFirst wipes the count of idle skills, all terms must be met between two of its
 * calls. m_oldTime carries the previous frame's time so time terms can detect when a mark is
 * crossed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Rhythm
{
	public class RhythmSkillController
	{
		public List<RhythmSkillController.SkillData> stockSkillList {
			get {
				return this.m_stockSkillList;
			}
		}

		/// <summary>
		/// Maps each proc type that counts judgements to the note result it counts. In every block
		/// of five from SPT_035 to SPT_064 the order is BOO, BAD, SAFE, GREAT, BRAVO; SPT_026
		/// counts BAD and SPT_027 counts BOO.
		/// </summary>
		private readonly Dictionary<SkillProcType, MusicalData.NoteResult> m_skillProcToResult;

		public RhythmSkillController()
		{
			Dictionary<SkillProcType, MusicalData.NoteResult> skillProcToResult = new Dictionary<SkillProcType, MusicalData.NoteResult>();
			skillProcToResult.Add(SkillProcType.SPT_035, MusicalData.NoteResult.BOO);
			skillProcToResult.Add(SkillProcType.SPT_036, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_037, MusicalData.NoteResult.SAFE);
			skillProcToResult.Add(SkillProcType.SPT_038, MusicalData.NoteResult.GREAT);
			skillProcToResult.Add(SkillProcType.SPT_039, MusicalData.NoteResult.BRAVO);
			skillProcToResult.Add(SkillProcType.SPT_040, MusicalData.NoteResult.BOO);
			skillProcToResult.Add(SkillProcType.SPT_041, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_042, MusicalData.NoteResult.SAFE);
			skillProcToResult.Add(SkillProcType.SPT_043, MusicalData.NoteResult.GREAT);
			skillProcToResult.Add(SkillProcType.SPT_044, MusicalData.NoteResult.BRAVO);
			skillProcToResult.Add(SkillProcType.SPT_045, MusicalData.NoteResult.BOO);
			skillProcToResult.Add(SkillProcType.SPT_046, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_047, MusicalData.NoteResult.SAFE);
			skillProcToResult.Add(SkillProcType.SPT_048, MusicalData.NoteResult.GREAT);
			skillProcToResult.Add(SkillProcType.SPT_049, MusicalData.NoteResult.BRAVO);
			skillProcToResult.Add(SkillProcType.SPT_050, MusicalData.NoteResult.BOO);
			skillProcToResult.Add(SkillProcType.SPT_051, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_052, MusicalData.NoteResult.SAFE);
			skillProcToResult.Add(SkillProcType.SPT_053, MusicalData.NoteResult.GREAT);
			skillProcToResult.Add(SkillProcType.SPT_054, MusicalData.NoteResult.BRAVO);
			skillProcToResult.Add(SkillProcType.SPT_055, MusicalData.NoteResult.BOO);
			skillProcToResult.Add(SkillProcType.SPT_056, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_057, MusicalData.NoteResult.SAFE);
			skillProcToResult.Add(SkillProcType.SPT_058, MusicalData.NoteResult.GREAT);
			skillProcToResult.Add(SkillProcType.SPT_059, MusicalData.NoteResult.BRAVO);
			skillProcToResult.Add(SkillProcType.SPT_060, MusicalData.NoteResult.BOO);
			skillProcToResult.Add(SkillProcType.SPT_061, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_062, MusicalData.NoteResult.SAFE);
			skillProcToResult.Add(SkillProcType.SPT_063, MusicalData.NoteResult.GREAT);
			skillProcToResult.Add(SkillProcType.SPT_064, MusicalData.NoteResult.BRAVO);
			skillProcToResult.Add(SkillProcType.SPT_026, MusicalData.NoteResult.BAD);
			skillProcToResult.Add(SkillProcType.SPT_027, MusicalData.NoteResult.BOO);
			m_skillProcToResult = skillProcToResult;

			this.m_stockSkillList = new List<RhythmSkillController.SkillData>();
			this.reserveSkillList = new List<RhythmSkillController.SkillData>();
		}

		/// <summary>
		/// Picks the voice id for a skill's effect type. Any type without a case keeps the
		/// noteFinish default, which SET_02 and SET_10 also get explicitly.
		/// </summary>
		public static int EffectType2VoiceId(SkillEffectType set)
		{
				const int noteFinish = 301;
				const int noteFever = 302;
				const int noteSpeed = 303;
				const int notePlus = 304;
				const int noteCool = 305;
				const int noteSparkle = 306;
				int voiceId = noteFinish;
				switch(set)
				{
				case SkillEffectType.SET_08:
						// ノーツ判定見えやすくする
						voiceId = noteFever;
						break;
				case SkillEffectType.SET_02:
				case SkillEffectType.SET_10:
						voiceId = noteFinish;
						break;
				case SkillEffectType.SET_03:
				case SkillEffectType.SET_07:
						voiceId = noteSpeed;
						break;
				case SkillEffectType.SET_01:
				case SkillEffectType.SET_11:
						voiceId = notePlus;
						break;
				case SkillEffectType.SET_05:
				case SkillEffectType.SET_06:
						voiceId = noteCool;
						break;
				case SkillEffectType.SET_09: 	// キラリ
						voiceId = noteSparkle;
						break;
				}
				return voiceId;
		}

		/// <summary>
		/// アクティブスキルの抽選
		/// </summary>
		private void LotteryActiveSkill(RhythmSkillController.SkillData sd, long time, bool isPreStart, bool isForce = false)
		{
			// プリスタートではスキルの抽選の開始と銅力の抽選だけを行う
			if (isPreStart)
			{
				// Before the song starts, only SET_02 and SET_10 skills may be drawn; every other
				// effect type returns here without touching its count.
				switch (sd.m_effectType)
				{
				case SkillEffectType.SET_02:
				case SkillEffectType.SET_10:
					break;
				default:
					return;
				}
			}

			// While the skill is idle, each call counts one met proc term, and the draw runs only
			// once the count reaches m_proc.Count or the call is forced. So a skill with two terms
			// needs both met before UpdateActiveSkillFirst resets the count. An already active
			// skill is left untouched, so a running effect is never restarted.
			if (sd.isActive == false)
			{
				sd.isActiveCount++;
				// isForce skips both the term count and the roll. Random.Range on ints yields 0 to
				// 99, so a lotteryValue of 100 always succeeds and 0 always fails unless the draw
				// is forced.
				if (sd.isActive || isForce)
				{
					// 抽選
					// スキルの抽選に成功した場合
					if (isForce || UnityEngine.Random.Range(0, 100) < sd.lotteryValue)
					{
						// Success starts a fresh effect: clearing the use count and recording the
						// start time lets the SCT_01 and SCT_02/SCT_10 expiry checks in
						// UpdateActiveSkillFirst measure from this moment.
						sd.m_useCountByOnce = 0;
						sd.m_startTime = time;
						// 判定後にonにしたスキルはfalseで返すのでタイミングを間違えないように
						sd.isActiveTrigger = true;
						sd.m_useByTurn = false;
						// A limit of -1 (unlimited) only goes further negative, so the
						// m_activeLimit == 0 skip in the update loops only blocks finite limits
						// that have run out; for example, a count of 2 blocks the skill after its
						// second success.
						sd.m_activeLimit--;
						sd.isActive = true;
					}
					else
					{
						// A failed roll drops isActiveCount to 0, so every term has to be met
						// again before the next draw.
						sd.isActive = false;
					}
				}
			}
		}

		/// <summary>
		/// Term and duration values given in seconds are multiplied by this before they are
		/// compared with time.
		/// </summary>
		private static readonly int SECOND = 1000;

		/// <summary>
		/// Per-frame pass in two loops. The first ends expired effects and wipes the partial term
		/// counts of idle skills. The second checks the time, life, mode and segment terms of every
		/// skill with activations left.
		/// </summary>
		public void UpdateActiveSkillFirst(long time, RhythmGameData rgd, MusicalData.Segment segment, bool isMcMode)
		{
			// アクティブスキルの解除処理
			foreach (RhythmSkillController.SkillData sd in this.m_stockSkillList)
			{
				if (sd.isActive)
				{
					// isActiveTrigger is true only from a successful draw until this point, which
					// gives callers one window to see the skill turn on.
					sd.isActiveTrigger = false;
					sd.m_useByTurn = false;
					// スキル効果中に
					switch (sd.m_continue.type)
					{
					// Count-based durations end once m_useCountByOnce reaches m_continue.value;
					// zeroing isActiveCount makes isActive false.
					case SkillContinueType.SCT_02:
					case SkillContinueType.SCT_10:
						// N回ノーツタップしたら効果終了
						if (sd.m_useCountByOnce >= sd.m_continue.value)
						{
							sd.isActiveCount = 0;
						}
						break;
					// 秒
					case SkillContinueType.SCT_01:
						// Duration in seconds: with value 5 and start 2000, the effect ends on the
						// first frame after 7000.
						if (time - sd.m_startTime > sd.m_continue.value * SECOND)
						{
							sd.isActiveCount = 0;
						}
						break;
					// Other duration types never end here, so a skill with one of them stays
					// active.
					default:
						break;
					}
				}
				else
				{
					// Idle skills lose any partial term count gathered since the last call.
					sd.isActiveCount = 0;
				}
			}

			foreach (RhythmSkillController.SkillData sd in this.m_stockSkillList)
			{
				// remaining_count が 0 であれば発動しないようにする
				if (sd.m_activeLimit == 0)
					continue;

				foreach (SkillProcTerms spt in sd.m_proc)
				{
					switch (spt.type)
					{
					// 秒で
					case SkillProcType.SPT_006:
						// Fires once, as time crosses the mark: for value 10, oldTime 9980 and
						// time 10010 trigger it, and later frames do not. Every time term skips
						// frames where time or oldTime is 0, which includes the first frame after
						// Init.
						if (time != 0 && this.m_oldTime != 0 && time >= spt.value * SECOND && this.m_oldTime < spt.value * SECOND)
						{
							LotteryActiveSkill(sd, time, false);
						}
						break;
					// 秒経過後
					case SkillProcType.SPT_007:
						// Unlike SPT_006, this is met on every frame at or after the mark.
						if (time != 0 && this.m_oldTime != 0 && time >= spt.value * SECOND)
						{
							LotteryActiveSkill(sd, time, false);
						}
						break;
					// 秒未満
					case SkillProcType.SPT_008:
						// Met on every frame up to and including the mark.
						if (time != 0 && this.m_oldTime != 0 && time <= spt.value * SECOND)
							LotteryActiveSkill(sd, time, false);
						break;
					// 秒毎
					case SkillProcType.SPT_009:
						// Fires when the whole period number grows: for value 5, oldTime 9990
						// gives 1 and time 10010 gives 2, so it triggers every 5 seconds.
						if (time != 0 && this.m_oldTime != 0 && (time / (spt.value * SECOND)) > (this.m_oldTime / (spt.value * SECOND)))
							LotteryActiveSkill(sd, time, false);
						break;
					// 耐久割合未満
					case SkillProcType.SPT_022:
						// Compares life as a whole percent of total toughness: life 300 of 1000
						// gives 30, which meets a value of 30. A zero total is skipped so the
						// division never runs.
						if (rgd.m_totalToughness != 0 && 100 * rgd.m_life / rgd.m_totalToughness <= spt.value)
							LotteryActiveSkill(sd, time, false);
						break;
					// mcモードかどうか
					case SkillProcType.SPT_031:
						// A value of 2 requires MC mode; any other value requires MC mode to be
						// off.
						if (isMcMode == (spt.value == 2))
							LotteryActiveSkill(sd, time, false);
						break;
					// セグメントが指定の種類の場合
					case SkillProcType.SPT_101:
						// spt.value is a bit mask over segments: bit 0 is PART_A, bit 1 PART_B and
						// bit 2 PART_C, so 5 matches A and C. Any other segment never matches.
						bool isSegmentTypeMatched = false;

						switch (segment)
						{
							case MusicalData.Segment.PART_A:
								isSegmentTypeMatched = (spt.value & 0x01) != 0;
								break;
							case MusicalData.Segment.PART_B:
								isSegmentTypeMatched = (spt.value & 0x02) != 0;
								break;
							case MusicalData.Segment.PART_C:
								isSegmentTypeMatched = (spt.value & 0x04) != 0;
								break;
						}
						if (isSegmentTypeMatched)
							LotteryActiveSkill(sd, time, false);
						break;

					default:
						break;
					}
				}
			}

			// 次回のために今回の時間を常に保持しておく
			m_oldTime = time;
		}

		public void UpdateActiveSkillTapBefore(int noteIndex, long time)
		{
		}

		/// <summary>
		/// Per-note pass: checks combo, judgement count, judgement run, life, panel and reward
		/// terms for every skill with activations left, then makes forced draws for the skills in
		/// tapSkill.
		/// </summary>
		public void UpdateActiveSkillTapAfter(bool isPreStart, RhythmGameData rgd, MusicalData.NoteResult noteResult, MusicalData.NoteResult preNoteResult, int panelIndex,int crsNum, int combo, long time, bool isMcMode, List<RhythmSkillController.SkillData> tapSkill)
		{
			foreach (RhythmSkillController.SkillData sd in this.m_stockSkillList)
			{
				// remaining_count が 0 であれば発動しないようにする
				if (sd.m_activeLimit == 0)
					continue;

				foreach (SkillProcTerms spt in sd.m_proc)
				{
					switch (spt.type)
					{
					// Nコンボ毎
					case SkillProcType.SPT_017:
						// This note and the previous one (or no previous note) must both keep the
						// combo; with value 10 and combo 9, crsNo is 10 and the draw runs.
						if (isPreStart == false && 
						    RhythmGameData.ChipResultState2ComboEnable(noteResult))
						{
							if (preNoteResult == MusicalData.NoteResult.NO ||
							    RhythmGameData.ChipResultState2ComboEnable(preNoteResult))
							{
								int crsNo = combo + 1;
								if (crsNo % spt.value == 0)
								{
									LotteryActiveSkill (sd, time, isPreStart);
								}
							}
						}
						break;

					// BOO回ノーツタップ
					case SkillProcType.SPT_035:
					// BAD回ノーツタップ
					case SkillProcType.SPT_036:
					// SAFE回ノーツタップ
					case SkillProcType.SPT_037:
					// GREAT回ノーツタップ
					case SkillProcType.SPT_038:
					// BRAVO回ノーツタップ
					case SkillProcType.SPT_039:
					// Exact count: fires only when crsNum + 1 equals value, for example value 3
					// with crsNum 2.
					if (noteResult == this.m_skillProcToResult[spt.type])
					{
						int crsNo = crsNum + 1;
						if (crsNo == spt.value)
						{
							LotteryActiveSkill (sd, time, isPreStart);
						}
					}
					break;

					// BOO回毎ノーツタップ
					case SkillProcType.SPT_050:
					// BAD回毎ノーツタップ
					case SkillProcType.SPT_051:
					// SAFE回毎ノーツタップ
					case SkillProcType.SPT_052:
					// GREAT回毎ノーツタップ
					case SkillProcType.SPT_053:
					// BRAVO回毎ノーツタップ
					case SkillProcType.SPT_054:
					if (noteResult == this.m_skillProcToResult[spt.type])
					{
						int crsNo = crsNum + 1;
						// Every multiple: value 4 fires at crsNum 3, 7, 11 and so on.
						if (crsNo % spt.value == 0)
						{
							LotteryActiveSkill (sd, time, isPreStart);
						}
					}
					break;

					// BOO回連続ノーツタップ
					case SkillProcType.SPT_055:
					// BAD回連続ノーツタップ
					case SkillProcType.SPT_056:
					// SAFE回連続ノーツタップ
					case SkillProcType.SPT_057:
					// GREAT回連続ノーツタップ
					case SkillProcType.SPT_058:
					// BRAVO回連続ノーツタップ
					case SkillProcType.SPT_059:
					// Run of this exact judgement: any other result resets the run, and once the
					// run reaches value every further match draws again. m_continuityCount is a
					// single counter per skill, shared by all of its run terms.
					if (noteResult == this.m_skillProcToResult[spt.type])
					{
						sd.m_continuityCount++;
						if (sd.m_continuityCount >= spt.value)
						{
							LotteryActiveSkill (sd, time, isPreStart);
						}
					}
					else
					{
						sd.m_continuityCount = 0;
					}
					break;

					// BOO回以上連続ノーツタップ
					case SkillProcType.SPT_060:
					// BAD回以上連続ノーツタップ
					case SkillProcType.SPT_061:
					// SAFE回以上連続ノーツタップ
					case SkillProcType.SPT_062:
					// GREAT回以上連続ノーツタップ
					case SkillProcType.SPT_063:
					// BRAVO回以上連続ノーツタップ
					case SkillProcType.SPT_064:

					// Uses the enum order, so any judgement at or above the mapped one keeps the
					// run going.
					if (noteResult >= m_skillProcToResult[spt.type])
					{
						sd.m_continuityCount++;
						if (sd.m_continuityCount >= spt.value)
						{
							LotteryActiveSkill (sd, time, isPreStart);
						}
					}
					else
					{
						sd.m_continuityCount = 0;
					}
					break;

					// 判定でライフが0以下になる場合
					case SkillProcType.SPT_026:
					case SkillProcType.SPT_027:
					case SkillProcType.SPT_065:
					// SPT_065 has no map entry, so its type is tested first and the lookup is
					// skipped. It checks every result, while 026 and 027 check only BAD and BOO.
					if (spt.type == SkillProcType.SPT_065 || noteResult == this.m_skillProcToResult[spt.type])
					{
						ConfigData cd = ConfigData.GetInstance();
						int[] viAdd = cd.m_addToughness;
						// Predicts life after this note: life 20 with an addToughness of -30 for
						// this result gives -10, which draws unless MC mode is on.
						int life = rgd.m_life + viAdd[(int)noteResult];
						if (life <= 0 && isMcMode == false)
						{
							LotteryActiveSkill (sd, time, isPreStart);
						}
					}
					break;

					// 指定判定でノーツタップ
					case SkillProcType.SPT_032:
						// spt.value is read as a NoteResult; 033 and 034 compare by enum order.
						if (noteResult == (MusicalData.NoteResult)spt.value)
							LotteryActiveSkill(sd, time, isPreStart);
						break;

					// 指定判定以上でノーツタップ
					case SkillProcType.SPT_033:
						if (noteResult >= (MusicalData.NoteResult)spt.value)
							LotteryActiveSkill(sd, time, isPreStart);
						break;

					// 指定判定以下でノーツタップ
					case SkillProcType.SPT_034:
						if (noteResult <= (MusicalData.NoteResult)spt.value)
							LotteryActiveSkill(sd, time, isPreStart);
						break;

					// 指定レーン(D)を押される
					case SkillProcType.SPT_030:
					// Only a value of 128 is handled. The draw runs once for each entry of
					// m_panelIndex equal to the tapped panel, so the skill on index 2, whose list
					// holds 2 and 6, matches taps on either.
					if (spt.value == 128)
					{
						foreach (int panel in sd.m_panelIndex)
						{
							if (panelIndex == panel)
							{
								LotteryActiveSkill (sd, time, isPreStart);
							}
						}

					}
					break;

					// 次のアシストmが X つ以内　次+1～n以内
					case SkillProcType.SPT_019:
					// A next reward index of 0 is skipped. With index 50, combo 47 and value 3, 50
					// - 47 = 3 meets the term.
					if (rgd.m_nextRewardNoteIndex != 0 &&
						rgd.m_nextRewardNoteIndex - combo <= spt.value)
					{
						LotteryActiveSkill (sd, time, isPreStart);
					}
					break;

					default:
						break;
					}
				}
			}

			// 重複抽選防止のため判定後にアクティブに
			foreach (RhythmSkillController.SkillData sd in tapSkill)
			{
				// ミスしたら発動不可
				if(noteResult >= MusicalData.NoteResult.SAFE)
				{
					// Forced draws run after every term check, and only for SAFE or better by enum
					// order. They skip the roll and the term count, but an already active skill
					// still stays as it is.
					LotteryActiveSkill(sd, time, isPreStart, true);
				}
				else
				{
					// 発動不可
					sd.m_reserveOffFlag = false;
				}
			}
		}

		/// <summary>
		/// Rebuilds the skill list for a song and clears m_oldTime, so time terms wait one frame.
		/// The order matters: test data replaces the card skills, the tension bonus skill is
		/// appended after that, and tutorial or calibration mode empties everything last.
		/// </summary>
		public void Init(RhythmGameData rgd, bool isFeverMode)
		{
			// スキルデータをコンストラクト
			this.m_stockSkillList.Clear();
			m_oldTime = 0;

			// Rhythm index 6 is not read on its own; the skill on index 2 also holds panel 6, so
			// SPT_030 taps there count for it.
			int[] tapIndex = new int[]{0, 1, 2, 3, 4, 5, 7};
			for (int i = 0; i < tapIndex.Length; i++)
			{
				CardData cd = rgd.GetCardDataByRhythmIndex(tapIndex[i]);
				if (cd == null)
					continue;

				List<int> panelList1 = new List<int>();
				panelList1.Add(tapIndex[i]);
				// 右－センター
				if (tapIndex[i] == 2)
				{
					panelList1.Add(6);
				}
				if (cd.skill != null)
				{
					// Only the first skill of each card is used.
					SkillData skillData = new SkillData(panelList1, cd.skill[0]);
					this.m_stockSkillList.Add(skillData);
				}
			}

			// s_noHostの場合テスト用のデータをセット
			if (MonoSingleton<RequestManager>.GetInstance().isNoHost == true)
			{
				this.m_stockSkillList = RhythmSkillController.GetTestData();
			}

			// テンションボーナスによる抽選スキル
			if (rgd.m_personal.md_tensionBonusResult != null && rgd.m_personal.md_tensionBonusResult.currentEffect.type == MusicalData.TensionBonusResult.EffectType.SKILL)
			{
				List<int> panelList3 = new List<int>();

				// The tension bonus skill has an empty panel list, so it never matches an SPT_030
				// tap.
				SkillData skillData = new SkillData(panelList3, rgd.m_personal.md_tensionBonusResult.lotterySkillData);
				this.m_stockSkillList.Add(skillData);
			}

			// チュートリアルのときはスキルなし
			if (rgd.m_tutorialMode == 1 || rgd.m_calibrationMode != 0)
			{
				this.m_stockSkillList.Clear();
			}
		}

		/// <summary>
		/// テスト用のスキルデータのリストを作る
		/// </summary>
		/// <returns>The test data.</returns>
		public static List<SkillData> GetTestData()
		{
			List<SkillData> result = new List<SkillData>();

			SkillData sdtest = new SkillData();

			sdtest.m_panelIndex = new List<int>();
			sdtest.m_panelIndex.Add(2);

			sdtest.m_effectType = SkillEffectType.SET_03;
			sdtest.m_effectValue = 300;

			// SPT_NNN
			sdtest.m_proc.Add(new SkillProcTerms());
			sdtest.m_proc[0].type = SkillProcType.SPT_013;
			sdtest.m_proc[0].value = 4;

			// SCT_NN SCT_01:秒 SCT_02:回
			sdtest.m_continue = new SkillContinueTerms();
			sdtest.m_continue.type = SkillContinueType.SCT_10;
			sdtest.m_continue.value = 1;

			// A lottery value of 100 makes every non-forced draw succeed, and a limit of -1 allows
			// unlimited activations.
			sdtest.m_lotteryValue = 100;
			sdtest.m_isReserve = false;
			sdtest.m_activeLimit = -1;

			result .Add(sdtest);

			return result;
		}


		#region メンバ変数

		// スキル配列
		private List<RhythmSkillController.SkillData> m_stockSkillList;
		private long m_oldTime;

		public List<RhythmSkillController.SkillData> reserveSkillList;


		// スキルデータ
		public  class SkillData
		{
			public SkillData()
			{
			}
			/// <summary>
			/// Proc terms are taken over as the card's own objects, not copies.
			/// </summary>
			public SkillData(List<int> panelIndex, CardData.Skill serverSkill)
			{
				m_panelIndex = panelIndex;
				m_effectType = serverSkill.type;
				m_effectValue = (int)serverSkill.value;
				// growValueAdd goes to the effect value for SET_03 and to the lottery value for
				// every other effect type.
				if (serverSkill.type == SkillEffectType.SET_03)
				{
					m_effectValue += serverSkill.growValueAdd;
				}

				foreach (SkillProcTerms spt in serverSkill.procTerms)
				{
					if (spt.type != SkillProcType.SPT_0NONE)
					{
						// SPT_001 supplies the lottery chance instead of becoming a term, so it
						// does not count toward the terms isActive needs.
						if (spt.type == SkillProcType.SPT_001)
						{
							m_lotteryValue = spt.value;
							if (serverSkill.type != SkillEffectType.SET_03)
							{
								m_lotteryValue += serverSkill.growValueAdd;
							}
						}
						else
						{
							m_proc.Add(spt);
							if(spt.type == SkillProcType.SPT_017)
							{
								// 保留を含んでいる
								m_isReserve = true;
							}
						}
					}
				}

				// SCT_N
				m_continue = serverSkill.continueTerms[0];
				// m_continue is the card's own SkillContinueTerms object, so replacing SCT_NONE
				// with SCT_10 and value 1 also changes the card data.
				if (m_continue.type == SkillContinueType.SCT_NONE)
				{
					m_continue.type = SkillContinueType.SCT_10;
					m_continue.value = 1;
				}

				// A server count of 0 becomes -1, meaning unlimited activations.
				m_activeLimit = serverSkill.count != 0 ? serverSkill.count : -1;
			}
			public SkillEffectType		m_effectType;
			public int					m_effectValue;
			public SkillContinueTerms	m_continue;
			public int					m_lotteryValue;			// 抽選値
			/// <summary>
			/// Percentage applied to m_lotteryValue in lotteryValue; 100 leaves it unchanged.
			/// </summary>
			public int					m_lotteryModValue = 100;// 抽選値の補正率
			public int					m_activeLimit;			// アクティブ可能数 -1で無制限
			public bool					m_isReserve;			// 保留が含まれているかどうか

			public int					isActiveCount;
			/// <summary>
			/// A skill is active once isActiveCount reaches its number of proc terms, so a skill
			/// with no terms always reads as active. Setting the property to true or false jumps
			/// the count to that number or to 0.
			/// </summary>
			public bool isActive
			{
				get
				{
					return isActiveCount >= m_proc.Count;
				}
				set
				{
					isActiveCount = value ? m_proc.Count : 0;
				}
			}

			public bool					isActiveTrigger;		// false->trueに遷移した場合のイベント取得用
			public long					m_startTime;			// この時間以降に効果の対象
			public int					m_useCountByOnce;		// ノーツをタップn回以上で継続

			public bool					m_useByTurn;			// 連続処理されないようにOff

			public int					m_continuityCount;		// 連続成功のカウント

			public List<int>			m_panelIndex = new List<int>();
			public List<SkillProcTerms>	m_proc = new List<SkillProcTerms>();

			public bool					m_reserveOffFlag;
			public bool					m_isPlayedSkillVoice;

			public int					lotteryValue
			{
				get
				{
					// Scales by a whole percent and caps at 100: 60 at 150 gives 90, while 80 at
					// 150 gives 120 and is capped to 100.
					return Mathf.Min(m_lotteryValue * m_lotteryModValue / 100, 100);
				}
			}


			/// <summary>
			/// 保留スキル発動チェック用のスキルを作る
			/// </summary>
			/// <param name="skillData">Skill data.</param>
			public static SkillData MakeSkillDataByReserve(SkillData skillData)
			{
				// The check skill keeps the effect type and value, one SPT_102 term and a one-use
				// duration. Its m_lotteryValue and m_activeLimit stay 0, so a non-forced draw
				// never succeeds and the update loops would skip it.
				SkillData sd = new SkillData();

				sd.m_effectType = skillData.m_effectType;
				sd.m_effectValue = skillData.m_effectValue;
				sd.m_proc.Add(new SkillProcTerms());
				sd.m_proc[0].type = SkillProcType.SPT_102;
				sd.m_proc[0].value = 0;
				sd.m_continue = new SkillContinueTerms();
				sd.m_continue.type = SkillContinueType.SCT_10;
				sd.m_continue.value = 1;
				return sd;
			}

			public void TraceMine()
			{
				// Needs at least one panel index; the tension bonus skill has none.
				string msg = "panelIndex:" + m_panelIndex[0] + "\n";
				msg +=  "m_effectType:" + m_effectType + "\n";
				msg +=  "m_effectValue:" + m_effectValue + "\n";
				msg +=  "m_lotteryValue:" + m_lotteryValue + "\n";

				for (int i = 0; i < m_proc.Count; i++)
				{
					msg +=  "spt" + i.ToString() + ":" + m_proc[i].type + ":" + m_proc[i].value + "\n";
				}
				msg +=  "m_continue:" + m_continue.type + ":" + m_continue.value + "\n";
				msg += "m_activeLimit:" + m_activeLimit;
				Debug.Log (msg);
			}

		}

		#endregion
	}
}
