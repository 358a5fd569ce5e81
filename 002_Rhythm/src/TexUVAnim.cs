/*
 * Each frame adds the elapsed time and recomputes the texture's uvRect from the total, so the
 * frame shown depends only on time since Start. A UITexture must be on the same object.
 */
using UnityEngine;

//====================================================================================
// UITexture の UV コマ送り
//------------------------------------------------------------------------------------
// テクスチャを divX x divY に分けたコマを、左上から frameTime 秒ずつ繰り返し出す。
// delayTime が 0 より大きければ、その秒数がたった時にコールバックを一度呼ぶ。
//====================================================================================
public class TexUVAnim : MonoBehaviour
{
	public int divX = 1;
	public int divY = 1;
	public float frameTime = 0.1f;
	public float delayTime = 0.0f;

	private UITexture m_tex;
	private float m_time = 0.0f;
	private EventDelegate.Callback m_callback;

	public void SetCallback( EventDelegate.Callback callback_ )
	{
		m_callback = callback_;
	}

	private void Start()
	{
		m_tex = transform.GetSafeComponent<UITexture>();
		Renew();
	}

	private void Update()
	{
		m_time += Time.deltaTime;
		Renew();

		if ( m_callback != null && delayTime > 0.0f && m_time >= delayTime )
		{
			// The callback is cleared before it runs, so it fires once even if it throws.
			EventDelegate.Callback _callback = m_callback;
			m_callback = null;
			_callback();
		}
	}

	private void Renew()
	{
		// For example, with divX 4, divY 2, frameTime 0.1 and 0.55 seconds elapsed, the frame is
		// 5: column 1, row 1, giving a rect at x 0.25, y 0. A frameTime of zero or less holds
		// frame 0.
		int _frame = ( frameTime > 0.0f ) ? (int)( m_time / frameTime ) % ( divX * divY ) : 0;
		float _w = 1.0f / divX;
		float _h = 1.0f / divY;
		m_tex.uvRect = new Rect( ( _frame % divX ) * _w, 1.0f - ( _frame / divX + 1 ) * _h, _w, _h );
	}
}
