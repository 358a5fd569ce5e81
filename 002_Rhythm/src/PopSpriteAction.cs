/*
 * Pops target open when Exec is called: Update, running each frame while this component is
 * enabled, scales it through a 0.2 s overshoot, holds it at full size, then hides it and fires
 * onFinished.
 */
using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// スプライト（吹き出し等）を飛び出させる
//------------------------------------------------------------------------------------
// Exec で target を出してスケール 0 から POP_TIME 秒で少し大きめに膨らませ、dispTime 秒出して
// 消す。消えたら onFinished を実行して自分を無効にする。動くのは有効な間（Update）。
//====================================================================================
public class PopSpriteAction : MonoBehaviour
{
	private const float POP_TIME = 0.2f;
	private const float POP_OVER_SCALE = 1.2f;

	public GameObject target;
	public float dispTime = 2.0f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	private float m_time;

	public void Exec()
	{
		m_time = 0.0f;
		target.transform.localScale = Vector3.zero;
		target.SetActive( true );
	}

	private void Update()
	{
		m_time += Time.deltaTime;
		if ( m_time < POP_TIME )
		{
			// Swells past full size and settles back to it.
			float _t = m_time / POP_TIME;
			// Example at POP_TIME 0.2: m_time 0.05 gives _t 0.25 and a scale of Lerp(0, 1.2, 0.5)
			// = 0.6, while m_time 0.15 gives _t 0.75 and Lerp(1.2, 1.0, 0.5) = 1.1.
			float _scale = ( _t < 0.5f ) ? Mathf.Lerp( 0.0f, POP_OVER_SCALE, _t * 2.0f ) : Mathf.Lerp( POP_OVER_SCALE, 1.0f, _t * 2.0f - 1.0f );
			target.transform.localScale = Vector3.one * _scale;
			return;
		}
		target.transform.localScale = Vector3.one;
		if ( m_time < POP_TIME + dispTime )
		{
			return;
		}

		target.SetActive( false );
		enabled = false;
		EventDelegate.Execute( onFinished );
	}
}
