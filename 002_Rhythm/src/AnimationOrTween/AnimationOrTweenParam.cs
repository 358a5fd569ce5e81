using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Specify if something should be disabled when the animation finishes.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// Signs mirror Direction below: 1 goes with forward, -1 with reverse, and 0 means neither
		/// applies.
		/// </summary>
		DisableAfterForward = 1,
		DoNotDisable = 0,
		DisableAfterReverse = -1,
	}

	/// <summary>
	/// Direction that the tween should play, if played manually as opposed to by Play(forward) / Play(reverse).
	/// </summary>

	public enum Direction
	{
		Reverse = -1,
		Toggle = 0,
		Forward = 1,
	}

	/// <summary>
	/// What to do if the object this script is attached to is currently disabled.
	/// </summary>

	public enum EnableCondition
	{
		DoNothing = 0,
		EnableThenPlay = 1,
	}
}
