using UnityEngine;

/// <summary>
/// Tween the object's scale.
/// </summary>
public class TweenScaleExt : TweenScale
{
    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenScaleExt Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScaleExt comp = UITweener.Begin<TweenScaleExt>(go, duration);
		// Start from the current scale, so the change continues from wherever the object is now.
		comp.from = comp.value;
        comp.to = scale;

        // A zero or negative duration applies the target scale at once and stops the tween.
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
