using UnityEngine;

public class CustomEase
{
	//====================================================================================
	// イージングする値
	//------------------------------------------------------------------------------------
	// To で目標値と時間を決め、毎フレーム Step を呼ぶと Time.deltaTime だけ進む。
	// Step は動いたフレーム（目標値に着いたフレームを含む）だけ true を返す。
	//====================================================================================
	public class EaseVal
	{
		public delegate float EaseEq( float t_ );

		private float m_value;
		private float m_from;
		private float m_to;
		private float m_length;
		private float m_time;
		private float m_progress = 1.0f;
		private bool m_isMove = false;
		private EaseEq m_eq;

		public EaseVal( float value_, EaseEq eq_ )
		{
			m_eq = eq_;
			Init( value_ );
		}

		//====================================================================================
		// 値をすぐに設定する（動きは止まる）
		//====================================================================================
		public void Init( float value_ )
		{
			m_value = value_;
			m_from = value_;
			m_to = value_;
			m_progress = 1.0f;
			m_isMove = false;
		}

		//====================================================================================
		// 今の値から to_ まで length_ 秒で動かす
		//====================================================================================
		public void To( float to_, float length_, EaseEq eq_ )
		{
			m_from = m_value;
			m_to = to_;
			m_length = length_;
			m_time = 0.0f;
			m_progress = 0.0f;
			if ( eq_ != null )
			{
				m_eq = eq_;
			}
			m_isMove = true;
		}

		public bool Step()
		{
			if ( m_isMove == false )
			{
				return false;
			}

			m_time += Time.deltaTime;
			if ( m_length <= 0.0f || m_time >= m_length )
			{
				// The last step lands exactly on the target.
				m_progress = 1.0f;
				m_value = m_to;
				m_isMove = false;
			}
			else
			{
				float _t = m_time / m_length;
				m_progress = ( m_eq != null ) ? m_eq( _t ) : _t;
				m_value = m_from + ( m_to - m_from ) * m_progress;
			}
			return true;
		}

		public float Get()
		{
			return m_value;
		}

		//====================================================================================
		// 増える方向の進み具合（0 -> 1）。減る方向に動いている時は 1 -> 0 になる。
		//====================================================================================
		public float GetDirectionalProgress()
		{
			return ( m_to >= m_from ) ? m_progress : 1.0f - m_progress;
		}
	}

	//====================================================================================
	// イージング関数（t_ : 0 -> 1）
	//====================================================================================
	public static class EaseFunc
	{
		private const float BACK_OVERSHOOT = 1.70158f;

		public static float BackOut( float t_ )
		{
			float _t = t_ - 1.0f;
			return _t * _t * ( ( BACK_OVERSHOOT + 1.0f ) * _t + BACK_OVERSHOOT ) + 1.0f;
		}

		public static float ExpoIn( float t_ )
		{
			return ( t_ <= 0.0f ) ? 0.0f : Mathf.Pow( 2.0f, 10.0f * ( t_ - 1.0f ) );
		}

		public static float ExpoOut( float t_ )
		{
			return ( t_ >= 1.0f ) ? 1.0f : 1.0f - Mathf.Pow( 2.0f, -10.0f * t_ );
		}
	}
}
