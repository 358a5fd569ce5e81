// Stand-in for NGUI (not rebuilt): TweenRotation, tweens the object's local rotation between two sets of
// Euler angles (each angle moves on its own, so a turn of more than 360 degrees spins).
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(from * (1f - factor) + to * factor);
	}

	public override void SetStartToCurrentValue() { from = value.eulerAngles; }
}
