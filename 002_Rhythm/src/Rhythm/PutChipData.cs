/*
 * Holds one note's timing both as intervals and as absolute times. All of it is computed once in
 * the constructor from a start time and two intervals.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	public class PutChipData
	{
		public int m_index = 0;							//識別用の固定番号
		public long m_startTime = 0L;					//生成された時間
		public long m_hitInterval = 0L;					//ヒットの間隔
		public long m_detachInterval = 0L;				//ホールド終了までの間隔
		public long m_slideInterval = 0L;					//スライド終了までの間隔
		public bool m_isSync = false;					//音に反応するもの
		public bool m_isNextConnect = false;			//横やつなぎを表すフラグ
		public bool m_isEndConnect = false;				//フリック消し対象のフラグ
		public bool m_isLastConnectHold = false;		//フリック消しで最後の一つ前がホールドだった場合のフラグ
		public long m_hitTime = 0L;						//time to hit
		public long m_detachTime = 0L;					//time to detach
		public long m_slideTime = 0L;					//time to slide end
		public RhythmChipData.SlideType m_slideType = 0; 	//スライドの種別
		public RhythmChipData.BreakType m_breakType = RhythmChipData.BreakType.NONE;		//フリック消しの種別
		public List<RhythmSkillController.SkillData> m_tapSkill;
		public bool m_isTapSkill;
		public Vector3 m_slidePos;						//スライド座標
		
		public PutChipData( int index, long st, long ht, long dtt, RhythmChipData.SlideType slt, RhythmChipData.BreakType breakType, bool sync, bool nxtct, bool endct, bool lastcthd, List<RhythmSkillController.SkillData> tapSkill, Vector3 slidePos )
		{
			m_startTime = st;
			m_hitInterval = ht;
			m_isSync = sync;
			m_isNextConnect = nxtct;
			m_isEndConnect = endct;
			m_isLastConnectHold = lastcthd;
		
			m_hitTime = m_startTime + m_hitInterval;
			m_slideType = slt;
			// The last interval is the hold length for a non-slide note and the slide length
			// otherwise; the unused interval and time stay 0. Example: st 1000, ht 2000, dtt 500
			// gives m_hitTime 3000 and m_detachTime 3500, or m_slideTime 3500 for a slide.
			if ( slt == RhythmChipData.SlideType.NONE )
			{
				m_detachInterval = dtt;
				m_slideInterval = 0;
				m_detachTime = m_startTime + m_hitInterval + m_detachInterval;
				m_slideTime = 0;
			}else{
				m_detachInterval = 0;
				m_slideInterval = dtt;
				m_detachTime = 0;
				m_slideTime = m_startTime + m_hitInterval + m_slideInterval;
				// m_slidePos is written only for slides; other notes keep Vector3.zero.
				m_slidePos = slidePos;
			}

			m_breakType = breakType;

			m_tapSkill = tapSkill;
			// tapSkill must not be null, since Count is read directly.
			m_isTapSkill = m_tapSkill.Count > 0;
			m_index = index;
		}
	}
}
