using UnityEngine;

/// <summary>
/// Tween the CriAtomSource's volume.
/// </summary>

[RequireComponent(typeof(CriAtomSource))]
[AddComponentMenu("NGUI/Tween/Tween Adx Volume")]
public class TweenAdxVolume : UITweener
{
	CriAtomSource mSource;

	public CriAtomSource audioSource
	{
		get
		{
			// The component is looked up lazily; if it is missing, the tween disables itself and
			// value reads as 0.
			if (mSource == null)
			{
				mSource = GetComponent<CriAtomSource>();

				if (mSource == null)
				{
					Debug.LogError ("TweenAdxVolume needs an CriAtomSource to work with", this);
					enabled = false;
				}
			}
			return mSource;
		}
		
		set
		{
			mSource = value;
		}
	}

	/// <summary>
	/// This uses mSource directly, so it does nothing until audioSource or value has looked up the
	/// component.
	/// </summary>
	public void StopAudioSource()
	{
		if (mSource != null) 
		{
			mSource.Stop();
		}
	}

	/// <summary>
	/// Tween volume value.
	/// Obsolete because you can't mix Colors and floats in Inspectors. That's Unity's design.
	/// </summary>

	[System.Obsolete("Use 'value' instead")]
	public float volume { get { return this.value; } set { this.value = value; } }

	/// <summary>
	/// Tween value.
	/// </summary>

	public float value { get { return audioSource != null ? mSource.volume : 0f; } set { if (audioSource != null) mSource.volume = value; } }
		
	/// <summary>
	/// Tween the value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }
	/// <summary>
	/// The range only limits the inspector; Begin stores targetVolume without clamping.
	/// </summary>
	[Range(0, 1)]
	public float from = 1f;
	
	[Range(0, 1)]
	public float to = 1f;

	/// <summary>
	/// Start the tweening operation.
	/// </summary>
	static public TweenAdxVolume Begin (GameObject go, float duration, float targetVolume)
	{
		TweenAdxVolume comp = UITweener.Begin<TweenAdxVolume>(go, duration);
        // Start from the source's current volume, so a fade continues from wherever it is now.
        comp.from = comp.value;
        comp.to = targetVolume;
		return comp;
	}

	/// <summary>
	/// Set the 'from' value using the current value.
	/// </summary>
	public override void SetStartToCurrentValue () { from = value; }

	/// <summary>
	/// Set the 'to' value using the current value.
	/// </summary>
	public override void SetEndToCurrentValue () { to = value; }
}
