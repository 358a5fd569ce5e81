/*
 * Moves its object by the drag distance each frame while a tap is held, only on the allowed axes,
 * and keeps the result inside clip. Tap state comes from the YmCmnLib singleton, and the first
 * frame of a tap is skipped. The movement from the previous tap point to the current one is turned
 * into world units by the UI camera and then multiplied by half the shorter screen side. Reset
 * tweens the object back to defaultPosition.
 */
using UnityEngine;

public class TransformDragCtrl : MonoBehaviour {

	public Camera uiCam;
	public Vector3 defaultPosition;

	public bool horizontal;
	public bool vertical;

	public Rect clip;	// x, y, width, height.

	bool m_isDrag;
	Vector3 m_addVector;

	// Use this for initialization
	void Start () {
		if (uiCam == null) {
			// If no camera is set in the inspector, one is found by its path in the scene.
			uiCam = GameObject.Find ("UI Root (2D)/Camera").GetComponent<Camera> ();
		}
	}

	// Reset Position.
	public void Reset() {

		// An existing TweenPosition is reused, or a new one is added, and it animates from the
		// current position to defaultPosition.
		TweenPosition tween = Extensions.GetSafeComponent<TweenPosition> (transform);

		if (tween == null) {
			tween = transform.gameObject.AddComponent<TweenPosition> ();
		}

		tween.from = transform.localPosition;
		tween.to = defaultPosition;
		tween.PlayForward ();
	}

	public void InputClear() {
		m_isDrag = false;
	}

	// Update is called once per frame
	void Update () {

		// Drags are handled only while a tap is held, and the first frame of the tap is skipped.
		if (!Singleton<YmCmnLib>.GetInstance ().IsTap ()) {
			return;
		}

		if (Singleton<YmCmnLib>.GetInstance ().IsTapTrigger ()) {
			return;
		}

		Vector2 prevTap = uiCam.ScreenToWorldPoint (Singleton<YmCmnLib>.GetInstance ().GetPrevTapPoint ());
		Vector2 nowTap  = uiCam.ScreenToWorldPoint (Singleton<YmCmnLib>.GetInstance ().GetTapPoint ());

		Vector2 length = nowTap - prevTap;

		// 縦画面固定の時は変更.
		if (Screen.width > Screen.height) {
			// Uses half the shorter screen side with integer division, so on a 1080x1920 portrait
			// screen a world movement of 0.01 becomes 5.4 units.
			length *= (float)(Screen.height / 2);
		} else {
			length *= (float)(Screen.width / 2);
		}

		// 許可しない方向は無効.
		if (horizontal == false) {
			length.x = 0f;
		}
		if (vertical == false) {
			length.y = 0f;
		}

		// 閾値を超えているかチェック.
		if (length.sqrMagnitude < 1f) {
			// Per frame, any movement whose squared length is below 1 is ignored.
			return;
		}

		// ドラッグ処理.
		Vector3 pos = this.transform.localPosition + new Vector3 (length.x, length.y);

		// 制限.
		pos.x = Mathf.Clamp(pos.x, clip.x, clip.width );
		pos.y = Mathf.Clamp(pos.y, clip.y, clip.height );

		this.transform.localPosition = pos;
	}
}
