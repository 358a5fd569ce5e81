using UnityEngine;

/// <summary>
/// A tween that moves only its factor; the code that owns it reads tweenFactor, or a subclass
/// applies the factor in OnUpdate.
/// </summary>
public class TweenBase : UITweener
{
	protected override void OnUpdate( float factor_, bool isFinished_ )
	{
	}
}
