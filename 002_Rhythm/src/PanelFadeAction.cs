/*
 * Fades a UIPanel's alpha linearly and calls a callback once at the end. Each enable restarts a
 * fade from 1 to 0 with the callback from SetCallback; because that callback is cleared after it
 * runs, it has to be set again before the next enable.
 */
using UnityEngine;

//====================================================================================
// パネルのフェード
//------------------------------------------------------------------------------------
// 有効になった時、パネルを不透明から透明にして（画面のフェードイン）SetCallback の
// コールバックを呼ぶ。Begin でアルファを from から to へ動かし、終わるとコールバックを呼ぶ。
//====================================================================================
public class PanelFadeAction : MonoBehaviour
{
	private const float FADE_IN_TIME = 0.2f;

	private UIPanel m_panel;
	private float m_from;
	private float m_to;
	private float m_duration;
	private float m_time;
	private bool m_isFade = false;
	private EventDelegate.Callback m_callback;

	private void OnEnable()
	{
		Begin( 1.0f, 0.0f, FADE_IN_TIME, m_callback );
	}

	public void SetCallback( EventDelegate.Callback callback_ )
	{
		m_callback = callback_;
	}

	public void Begin( float from_, float to_, float duration_, EventDelegate.Callback callback_ )
	{
		if ( m_panel == null )
		{
			m_panel = transform.GetSafeComponent<UIPanel>();
		}
		m_from = from_;
		m_to = to_;
		m_duration = duration_;
		m_time = 0.0f;
		m_callback = callback_;
		m_panel.alpha = m_from;
		m_isFade = true;
	}

	private void Update()
	{
		if ( m_isFade == false )
		{
			return;
		}

		m_time += Time.deltaTime;
		// A zero or negative duration skips the lerp and sets the end alpha on the first Update.
		if ( m_time < m_duration )
		{
			m_panel.alpha = Mathf.Lerp( m_from, m_to, m_time / m_duration );
			return;
		}

		m_panel.alpha = m_to;
		m_isFade = false;
		if ( m_callback != null )
		{
			// The callback is cleared before the call, so a callback that starts a new Begin keeps
			// its own callback.
			EventDelegate.Callback _callback = m_callback;
			m_callback = null;
			_callback();
		}
	}
}
