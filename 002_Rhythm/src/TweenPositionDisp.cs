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

	public bool IsDisp
	{
		get { return m_isDisp; }
	}

	public void Show()
	{
		m_isDisp = true;
		PlayReverse();
	}

	public void Hide()
	{
		m_isDisp = false;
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
	}
}
