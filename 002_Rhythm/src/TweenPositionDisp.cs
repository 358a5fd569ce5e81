using UnityEngine;

/// <summary>
/// Slides its object between the shown position (from) and the hidden position (to): Show plays
/// back to from, Hide plays on to to. It starts shown.
/// </summary>
public class TweenPositionDisp : TweenBase
{
	public Vector3 from;
	public Vector3 to;

	private bool m_isDisp = true;
	private EventDelegate.Callback m_callback;

	public bool IsDisp
	{
		get { return m_isDisp; }
	}

	public void Show( EventDelegate.Callback callback_ = null )
	{
		m_isDisp = true;
		m_callback = callback_;
		PlayReverse();
	}

	public void Hide( EventDelegate.Callback callback_ = null )
	{
		m_isDisp = false;
		m_callback = callback_;
		PlayForward();
	}

	public void Disp( bool isDisp_ )
	{
		if ( isDisp_ )
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	protected override void OnUpdate( float factor_, bool isFinished_ )
	{
		transform.localPosition = from * ( 1.0f - factor_ ) + to * factor_;

		// Only the latest Show or Hide calls back, once, when it arrives.
		if ( isFinished_ && m_callback != null )
		{
			EventDelegate.Callback _callback = m_callback;
			m_callback = null;
			_callback();
		}
	}
}
