using UnityEngine;

/// <summary>
/// A tween of a plain value: value runs from from to to and is read by the code that owns the
/// tween.
/// </summary>
public class TweenParam : TweenBase
{
	public Vector3 from;
	public Vector3 to;

	private Vector3 m_value;

	public Vector3 value
	{
		get { return m_value; }
	}

	protected override void OnUpdate( float factor_, bool isFinished_ )
	{
		m_value = from * ( 1.0f - factor_ ) + to * factor_;
	}
}
