/*
 * Shakes a GameObject around a fixed base position as an NGUI tween. Each update adds a per-axis
 * shake in the range -1 to 1, scaled by an amplitude that blends from 'from' to 'to' over the
 * tween. WAVE derives the shake from the sine of the tween factor, while RANDOM draws a new random
 * vector at fixed time intervals. Begin configures the component and captures the base position.
 * The value property writes the result to the transform or, for an anchored UIRect, moves the
 * rect.
 */
using UnityEngine;

/// <summary>
/// Tween the object's position.
/// </summary>

[AddComponentMenu("NGUI/Tween/Tween Shake")]
public class TweenShake : UITweener {
    public Vector3 from;
    public Vector3 to;
    [HideInInspector]
    public Vector3 base_value;

    public enum SHAKE_TYPE
    {
        RANDOM,
        WAVE,
    }
    public SHAKE_TYPE shakeType;

    Vector3 shake; // -1 から 1 までの乱数

    [HideInInspector]
    public Vector3 shake_offset; // ランダム

    public float speed = 1.0f;

    [HideInInspector]
    public bool worldSpace = false;

    Transform mTrans;
    UIRect mRect;
    float _random_time;

    public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

    [System.Obsolete("Use 'value' instead")]
    public Vector3 position { get { return this.value; } set { this.value = value; } }

    public Vector3 value {
        get {
            return worldSpace ? cachedTransform.position : cachedTransform.localPosition;
        }
        set {
            if (mRect == null || !mRect.isAnchored || worldSpace) {
                if (worldSpace) cachedTransform.position = value;
                else cachedTransform.localPosition = value;
            }
            else {
                // For an anchored UIRect, the target is turned into a delta from the current local
                // position, and MoveRect shifts the rect by that amount.
                value -= cachedTransform.localPosition;
                NGUIMath.MoveRect(mRect, value.x, value.y);
            }
        }
    }

    void Awake() {
        mRect = GetComponent<UIRect>();
    }

    /// <summary>
    /// Tween the value.
    /// </summary>

    protected override void OnUpdate(float factor, bool isFinished) {
        if (shakeType == SHAKE_TYPE.WAVE) {
            float param = factor * speed;
            // Mathf.Sin takes radians, so 360 per unit of factor*speed gives about 57 full cycles.
            // shake_offset gives each axis its own phase.
            shake = new Vector3(Mathf.Sin(360 * (shake_offset.x + param)), Mathf.Sin(360 * (shake_offset.y + param)), Mathf.Sin(360 * (shake_offset.z + param)));
        }
        else {
            // This is measured in real frame time, not by the tween factor: a new vector is drawn
            // every speed seconds. Begin sets the timer to speed, so a fresh component shows no
            // shake until the first draw.
            _random_time -= Time.deltaTime;
            if (_random_time <= 0) {
                shake = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
                _random_time = speed;
            }
        }
        // Example: from=(10,0,0), to=zero, factor 0.25 and shake.x=0.5 give an x offset of
        // 0.5*10*0.75 = 3.75 from base_value.
        value = base_value + Vector3.Scale(shake, from) * (1f - factor) + Vector3.Scale(shake, to) * factor;
    }

    /// <summary>
    /// Start the tweening operation.
    /// </summary>

    static public TweenShake Begin(GameObject go, float duration, float _speed, Vector3 _from,
  Vector3 _to, SHAKE_TYPE _type = SHAKE_TYPE.WAVE ) {
        TweenShake prev = go.GetComponent<TweenShake>();
        bool wasRunning = prev != null && prev.enabled;
        TweenShake comp = UITweener.Begin<TweenShake>(go, duration);
        comp.from = _from;
        comp.to = _to;
        comp.speed = _speed;
        comp._random_time = _speed;
        // The shake is relative to the position at the time Begin is called, or to the base of a
        // shake still running.
        comp.base_value = (wasRunning && comp == prev) ? comp.base_value : comp.value;
        comp.shakeType = _type;

        if (duration <= 0f) {
            comp.Sample(1f, true);
            comp.enabled = false;
        }

        if (_type == SHAKE_TYPE.WAVE) {
            comp.shake_offset = new Vector3(Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f), Random.Range(-1.0f, 1.0f));
        }

        return comp;
    }

    [ContextMenu("Set 'From' to current value")]
    public override void SetStartToCurrentValue() {
        
    }

    [ContextMenu("Set 'To' to current value")]
    public override void SetEndToCurrentValue() {
        
    }

    [ContextMenu("Assume value of 'From'")]
    void SetCurrentValueToStart() {
        
    }

    [ContextMenu("Assume value of 'To'")]
    void SetCurrentValueToEnd() {
      
    }

	/// <summary>
	/// Compoenntの破棄.
	/// </summary>
	public void DestroyComponent() {
		Destroy(this);
	}
}
