/*
 * Counts a label's number toward a target over frames: a constructor fixes the start, end and
 * per-frame step, and CoroutineAct, run as a coroutine, writes each value through SetNum until the
 * gap to the end is within one step, then writes the end value and calls finish. SetNum also
 * raises the linked label and fills the gauge.
 */
using UnityEngine;
using System.Collections;

//====================================================================================
// 数字のカウント演出
//------------------------------------------------------------------------------------
// CoroutineAct をコルーチンで回すと、ラベルの数字を毎フレーム step ずつ始めの値から終わりの値
// まで動かし、着いたらコールバックを呼ぶ。checkSkipFunc が true を返すとすぐ終わりの値にする。
// step を指定しない時は約 50 回で着く幅（最低 1）。ラベルには preStr + 数字 + postStr を出す。
//   linkLabel : 数字がこのラベルの値を超えたら、このラベルも同じ数字にする（ハイスコア）
//   gage      : 動いた分だけゲージの fillAmount を進める
//====================================================================================
public class NumEffectCtr
{
	private const int DEFAULT_STEP_NUM = 50;

	public delegate void FinishDelegate();
	public delegate bool CheckSkipDelegate();

	public class LinkageGage
	{
		public UISprite gageSpr;
		public int num;
		public int numMax;

		public LinkageGage( UISprite gageSpr_, int num_, int numMax_ )
		{
			gageSpr = gageSpr_;
			num = num_;
			numMax = numMax_;
		}
	}

	public string preStr = string.Empty;
	public string postStr = string.Empty;
	public CheckSkipDelegate checkSkipFunc;

	private UILabel m_label;
	private UILabel m_linkLabel;
	private int m_fromNum;
	private int m_toNum;
	private float m_step;
	private FinishDelegate m_finish;
	private LinkageGage m_gage;

	// 0 から num_ まで
	public NumEffectCtr( UILabel label_, int num_, FinishDelegate finish_, string postStr_ )
		: this( label_, num_, 0, DefaultStep( num_ ), finish_ )
	{
		postStr = postStr_;
	}

	// 0 から num_ まで、linkLabel_ も連動
	public NumEffectCtr( UILabel label_, UILabel linkLabel_, int num_, string preStr_, FinishDelegate finish_ )
		: this( label_, num_, 0, DefaultStep( num_ ), finish_ )
	{
		m_linkLabel = linkLabel_;
		preStr = preStr_;
	}

	// fromNum_ から num_ まで step_ ずつ（減らす時は負の step_）、ゲージも連動
	public NumEffectCtr( UILabel label_, int num_, int fromNum_, float step_, FinishDelegate finish_, LinkageGage gage_ = null )
	{
		m_label = label_;
		m_toNum = num_;
		m_fromNum = fromNum_;
		m_step = step_;
		m_finish = finish_;
		m_gage = gage_;
	}

	private static float DefaultStep( int num_ )
	{
		// Integer division happens first: 120 gives max(1, 2) = 2 per frame, 30 gives 1, and a
		// negative num_ also gives 1.
		return Mathf.Max( 1, num_ / DEFAULT_STEP_NUM );
	}

	public IEnumerator CoroutineAct()
	{
		float _num = m_fromNum;
		// Direction comes from comparing against the end value, so only the size of the step
		// matters; a zero step jumps straight to the end.
		float _step = Mathf.Abs( m_step );
		// From 0 to 10 by 3 the label shows 0, 3, 6 and then 10, because 9 is already within one
		// step of 10.
		while ( _step > 0.0f && Mathf.Abs( m_toNum - _num ) > _step )
		{
			if ( checkSkipFunc != null && checkSkipFunc() )
			{
				break;
			}
			// The cast truncates fractional steps toward zero.
			SetNum( (int)_num );
			yield return null;
			_num += ( m_toNum > _num ) ? _step : -_step;
		}
		SetNum( m_toNum );

		if ( m_finish != null )
		{
			m_finish();
		}
	}

	private void SetNum( int num_ )
	{
		m_label.text = preStr + num_ + postStr;

		if ( m_linkLabel != null )
		{
			int _linkNum;
			// A link label whose text is not a plain integer is always overwritten.
			if ( int.TryParse( m_linkLabel.text, out _linkNum ) == false || num_ > _linkNum )
			{
				m_linkLabel.text = num_.ToString();
			}
		}

		if ( m_gage != null && m_gage.numMax > 0 )
		{
			// The fill is the gauge's starting count plus the distance moved so far, divided by
			// numMax; num 20 after moving 30 with numMax 100 gives 0.5.
			m_gage.gageSpr.fillAmount = (float)( m_gage.num + Mathf.Abs( num_ - m_fromNum ) ) / m_gage.numMax;
		}
	}
}
