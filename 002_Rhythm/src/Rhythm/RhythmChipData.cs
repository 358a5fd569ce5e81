/*
 * Holds one note of a rhythm chart: panel, timing, hold, slide and break settings fixed at
 * construction, plus public mutable judgement fields. The constructor derives the preview,
 * window-start and release times from the hit time. For slides it also finds the end panel by
 * rotating within a four-panel ring. Reset puts the chip back to ST_STAY with no result.
 */
using System;
using System.Collections.Generic;

namespace Rhythm {
	public class RhythmChipData {
		public readonly int m_panelIndex;
		public readonly long m_nextYokokuTime;
		public readonly long m_hitTime;
		public readonly long m_includeTime;
		public readonly long m_holdTime;
		public readonly bool m_isSync;
		public readonly bool m_isNextConnect;
		public readonly bool m_isEndConnect;
		public readonly bool m_isLastConnectHold;
		public readonly int m_rowIndex;
		public readonly MusicalData.Segment m_segment;
		public readonly SlideType m_slideType;
		public readonly int m_slideEndPanelIndex;
		public readonly BreakType m_breakType;

		public readonly long m_startTime;
		public readonly long m_detachTime;

		public State m_state;
		public ChipResultState m_oldChipState;
		public ResultIF m_result;

		public MusicalData.NoteResult m_preNoteResult;

		public bool m_breakResult;

		/// <summary>
		/// Two rings of four panel indices. A slide travels around the ring that holds its start
		/// panel, in the listed order.
		/// </summary>
		private static readonly List<List<int>> PanelPostionTemporary = new List<List<int>> () {
			new List<int> () { 0, 1, 5, 4 },
			new List<int> () { 2, 3, 7, 6 }
		};

		public List<RhythmSkillController.SkillData> m_tapSkill = new List<RhythmSkillController.SkillData> ();
		//--------------------------------------------------
		// ■method
		public RhythmChipData( int pi, long ht, long it, long hold, SlideType slide, BreakType breakType, bool sync, int ri, bool nxtct, bool endct, bool lastcthd, MusicalData.Segment segment ) {
			m_panelIndex = pi;
			m_hitTime = ht;
			m_includeTime = it;
			m_holdTime = hold;
			m_isSync = sync;
			m_isNextConnect = nxtct;
			m_isEndConnect = endct;
			m_isLastConnectHold = lastcthd;

			m_rowIndex = ri;
			m_segment = segment;
			// Preview time is ConfigData.TapCheckBorderBefore ahead of the hit, e.g. hit 5000 with
			// a border of 200 gives 4800.
			m_nextYokokuTime = m_hitTime - ConfigData.TapCheckBorderBefore;
			// The window opens includeTime before the hit and releases hold after it. For example,
			// hit 5000, include 300 and hold 1000 give start 4700 and detach 6000.
			m_startTime = m_hitTime - m_includeTime;
			m_detachTime = m_hitTime + hold;

			m_oldChipState = ChipResultState.CRS_POLLING;
			m_state = State.ST_STAY;
			m_result = null;
			m_preNoteResult = MusicalData.NoteResult.NO;

			m_slideType = slide;
			if( m_slideType != SlideType.NONE ) {
				// Any panel not in the first ring is treated as being in the second.
				var side = ( PanelPostionTemporary[0].IndexOf( m_panelIndex ) >= 0 ) ? 0 : 1;
				var indexOf = PanelPostionTemporary[side].IndexOf( m_panelIndex );

				// NORMALn steps n places forward and REVERSEn steps n places back (4 - n forward).
				// For example, panel 1 with NORMAL2 goes from index 1 to 3 and ends on panel 4.
				switch( m_slideType ) {
				case SlideType.NORMAL1:
					indexOf = ( indexOf + 1 ) % 4;
					break;

				case SlideType.NORMAL2:
					indexOf = ( indexOf + 2 ) % 4;
					break;

				case SlideType.NORMAL3:
					indexOf = ( indexOf + 3 ) % 4;
					break;

				case SlideType.REVERSE1:
					indexOf = ( indexOf + 3 ) % 4;
					break;

				case SlideType.REVERSE2:
					indexOf = ( indexOf + 2 ) % 4;
					break;

				case SlideType.REVERSE3:
					indexOf = ( indexOf + 1 ) % 4;
					break;
				}

				m_slideEndPanelIndex = PanelPostionTemporary[side][indexOf];
			}
			m_breakType = breakType;
		}

		/// <summary>
		/// Only state and result are cleared; m_oldChipState, m_preNoteResult and m_breakResult
		/// keep their values.
		/// </summary>
		public void Reset() {
			m_state = State.ST_STAY;
			m_result = null;
		}

		//--------------------------------------------------
		/// <summary>
		/// リザルトクラスに保持されているリザルトデータのインターフェース
		/// </summary>
		public interface ResultIF {
			ChipResultData result{ get; }
		}

		/// <summary>
		/// 発生する状態のenum
		/// </summary>
		public enum State {
			/// <summary>
			/// 譜面上に存在するだけ
			/// </summary>
			ST_STAY,
			/// <summary>
			/// プレイヤから判定可能な状態
			/// </summary>
			ST_ACTIVE,
			/// <summary>
			/// 終了
			/// </summary>
			ST_RESOLVED,
		}
		public enum SlideType {
			NONE,
			NORMAL1,
			NORMAL2,
			NORMAL3,
			REVERSE1,
			REVERSE2,
			REVERSE3,
		}

		public enum BreakType {
			NONE,
			FRONT,
			BACK,
		}
	}
}
