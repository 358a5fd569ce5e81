/*
 * Singleton of rhythm test-mode settings: chart file, rank, debug toggles, simulation counts,
 * result overrides, combo and damage tables, skill and voice choices, all public and mutable with
 * preset defaults.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm {
	public class RhythmTestData : Singleton<RhythmTestData>
	{
		public bool isEnable;
		/// <summary>
		/// Three slots, each starting as an empty string rather than null.
		/// </summary>
		public string[] popupVal = new string[]{ string.Empty, string.Empty, string.Empty};
		public string playFileName = "m_100111.json";
		public int musicalGroupId = 1001;
		public MusicalData.Rank playMusicalRankByTestMode = MusicalData.Rank.EASY;
		public long startTime;

		public bool noSkill = true;
		public int randomSeed;
		public bool noDead;
		public bool noSolo;
		public bool autoPlay;
		public bool quickPlay;

		public SelMusicalManager.SimulateType simulatePlayType;
		public bool dispInfo;
		public bool isDebugDisp;
		public bool cloudFlag;
		public int simulatePlayNum = 10;
		public int seggment = 1;
		public OptionMenuData.RhythmQuality rhythmQuality;

		public SelMusicalManager.DebugClearType resultClearType;
		public SelMusicalManager.DebugComboStatus resultComboStatus;

		public bool newmode = true;
		/// <summary>
		/// Four combo thresholds in ascending order, 5 through 8.
		/// </summary>
		public int[] comboBorder = new int[]{ 5, 6, 7, 8 };
		
		public int[] damageList = new int[]{ 0, 51, 51, 0, 0, 0 };
		
		public int mainCharaId = 1;
		
		public int soloVoiceId = 601;
		public int soloVoiceNum = 1;
		
		public SkillEffectType skillEffectType = SkillEffectType.SET_01;
		
		public int skillPlayCount = -1;

		public int skillVoiceId;
		public int skillVoiceCpkId;

		/// <summary>
		/// Static, shared by every instance; its order (01, 03, 02, 06, 08, 09) is not ascending,
		/// so positions in it do not match the numeric suffixes.
		/// </summary>
		public static readonly List<SkillEffectType> SkillEffectTypeTable = new List<SkillEffectType> { SkillEffectType.SET_01, SkillEffectType.SET_03, SkillEffectType.SET_02, SkillEffectType.SET_06, SkillEffectType.SET_08, SkillEffectType.SET_09 };

		public int dummyTotalPerformance = 1000;
		public bool isDummyJacketAndBg;
	}
}
