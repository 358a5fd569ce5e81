/*
 * Shows single sprite effects from a fixed pool, each with its own lifetime: Disp picks a slot,
 * places, scales and restarts it, and records its start and end times; Update hides every active
 * slot whose end time has passed. The time arrays are made on the first Disp, so Update does
 * nothing before that.
 */
using UnityEngine;

//====================================================================================
// NGUI のスプライトを使ったパーティクルのプール
//------------------------------------------------------------------------------------
// Disp で空いているオブジェクトを一つ出し、そのトゥイーンを最初から再生して time_ 秒後に
// 消す。空きが無ければ isForce_ の時だけ一番古いものを使い直す。
//====================================================================================
public class NGUIParticlePool : MonoBehaviour
{
	public GameObject[] pool;

	private float[] m_endTime;
	private float[] m_startTime;

	//====================================================================================
	// 表示（depth_ が負ならウィジェットの深度はそのまま）
	//====================================================================================
	public void Disp( Vector3 pos_, float scale_, float time_, int depth_, bool isForce_ )
	{
		if ( m_endTime == null )
		{
			m_endTime = new float[pool.Length];
			m_startTime = new float[pool.Length];
		}

		int _idx = -1;
		for ( int i = 0; i < pool.Length; i++ )
		{
			if ( pool[i].activeSelf == false )
			{
				_idx = i;
				break;
			}
		}
		if ( _idx < 0 )
		{
			if ( isForce_ == false )
			{
				return;
			}
			// Forced reuse takes the slot with the earliest start time; with starts 3.0, 1.5 and
			// 2.0 it picks slot 1.
			_idx = 0;
			for ( int i = 1; i < pool.Length; i++ )
			{
				if ( m_startTime[i] < m_startTime[_idx] )
				{
					_idx = i;
				}
			}
		}

		GameObject _obj = pool[_idx];
		_obj.transform.localPosition = pos_;
		_obj.transform.localScale = Vector3.one * scale_;
		if ( depth_ >= 0 )
		{
			foreach ( UIWidget _widget in _obj.GetComponentsInChildren<UIWidget>( true ) )
			{
				_widget.depth = depth_;
			}
		}
		_obj.SetActive( true );
		foreach ( UITweener _tween in _obj.GetComponentsInChildren<UITweener>( true ) )
		{
			// Resetting the factor restarts tweens that had already finished.
			_tween.tweenFactor = 0.0f;
			_tween.PlayForward();
		}
		m_startTime[_idx] = Time.time;
		m_endTime[_idx] = Time.time + time_;
	}

	private void Update()
	{
		if ( m_endTime == null )
		{
			return;
		}
		for ( int i = 0; i < pool.Length; i++ )
		{
			// A slot ends by time, not by its tweens, so a tween longer than time_ is cut off when
			// the time is up.
			if ( pool[i].activeSelf && Time.time >= m_endTime[i] )
			{
				pool[i].SetActive( false );
			}
		}
	}
}
