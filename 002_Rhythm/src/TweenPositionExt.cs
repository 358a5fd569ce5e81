using UnityEngine;

/// <summary>
/// Tween the object's position.
/// </summary>
public class TweenPositionExt : TweenPosition
{
    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenPositionExt Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPositionExt comp = UITweener.Begin<TweenPositionExt>(go, duration);
		// Start from the current position, so the move continues from wherever the object is now.
		comp.from = comp.value;
        comp.to = pos;

        // A zero or negative duration jumps straight to pos and stops the tween.
        if (duration <= 0f)
        {
            comp.Sample(1f, true);
            comp.enabled = false;
        }
        return comp;
    }
	
	/// <summary>
	/// Compoenntの破棄.
	/// </summary>
	public void DestroyComponent() {
        Destroy(this);
	}
}
