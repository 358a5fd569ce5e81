/*
 * Plays the inherited animation after a delay. The first wait uses m_firstDelayTime when
 * m_firstDelay is set, and delayTime otherwise. With loop on, each play sets up the next delayTime
 * wait. Each target is a realtime stamp taken at enable or at play, and it is compared against
 * m_playTime, a clock that moves forward only in Update.
 */
using UnityEngine;

/// <summary>
/// アニメーションループ遅延処理クラス
/// </summary>
	public class AnimationDelayLoop : AnimationDelayController
	{
		public bool m_firstDelay = false;
		public float m_firstDelayTime = 0f;
		
		private float m_firstBeginTime = 0f;
		
		private bool m_isFirstDelay = true;
		
		void OnEnable()
		{
			m_isBegin = false;
			m_firstBeginTime = Time.realtimeSinceStartup + m_firstDelayTime;
			m_beginTime = Time.realtimeSinceStartup + delayTime;
			m_playTime = Time.realtimeSinceStartup;
			m_isFirstDelay = m_firstDelay;
		}
		
	    void Update () 
	    {
			if( m_isBegin == false && animation.isPlaying == false )
			{
				// The clock moves by scaled frame time, and only on frames where the animation is
				// idle and not yet begun. A looped wait therefore counts from when playback stops.
				// For example, with delayTime 1 the animation plays again once about 1 second of
				// idle frames has passed.
				m_playTime += Time.deltaTime;
				if( m_isFirstDelay )
				{
					DelayAnimation( m_firstBeginTime );
				}
				else
				{
					DelayAnimation( m_beginTime );
				}
		
			}
	    }
		
		/// <summary>
		/// アクションを遅延させる
		/// </summary>
		/// <param name="_delayTime"></param>
		private void DelayAnimation( float _delayTime)
		{
			if( _delayTime < m_playTime )
			{
				animation.Play();
				m_isBegin = true;
				m_isFirstDelay = false;
				// Clearing m_isBegin again lets Update keep counting toward the new m_beginTime
				// after this play ends.
				if( loop == true )
				{
					m_beginTime = Time.realtimeSinceStartup + delayTime;
					m_playTime = Time.realtimeSinceStartup;
					m_isBegin = false;
				}
			}
		}
		

	}
