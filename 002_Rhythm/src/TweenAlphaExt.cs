using UnityEngine;

/// <summary>
/// Tween the object's alpha.
/// </summary>
public class TweenAlphaExt : TweenAlpha
{
    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenAlphaExt Begin(GameObject go, float duration, float _from, float _to)
    {
        TweenAlphaExt comp = UITweener.Begin<TweenAlphaExt>(go, duration);
        comp.from = _from;
        comp.to = _to;

        // A zero or negative duration jumps straight to the end value and stops the tween from
        // running.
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
