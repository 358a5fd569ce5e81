/*
 * Moves this object within its parent while a tap is held, by the frame-to-frame tap movement from
 * the YmCmnLib singleton, converted through a Camera found three parents up. The movement is
 * scaled, masked per axis, ignored below a squared length of 1, and clamped by clip. Reset tweens
 * the object back to defaultPosition.
 */
using UnityEngine;

/// <summary>
/// ドラッグでの移動を行う
/// 移動範囲のClipを指定できる
/// </summary>
public class DragTransform : MonoBehaviour {

	public Vector3 defaultPosition;
	public bool horizontal;
	public bool vertical;
	/// <summary>
	/// Used as ranges, not as a rectangle: x and y are the minimums, and width and height are the
	/// maximums.
	/// </summary>
	public Rect  clip;

	private Camera m_uiCam;

	private bool m_isDrag;
	private Vector3 m_addVector;

	private void Start()
	{
		if( null==m_uiCam){
			m_uiCam=this.transform.parent.parent.parent.GetComponent<Camera>();
		}
	}

	public void Reset(){
		var tp= this.transform.GetSafeComponent<TweenPosition>();
		if( null==tp){
			tp=this.transform.gameObject.AddComponent<TweenPosition>();
		}

		tp.from=this.transform.localPosition;
		tp.to=defaultPosition;
		tp.PlayForward();
	}

	public void InputClear(){
		m_isDrag=false;
	}

	// Update is called once per frame
	void Update () {
		// おしてない
		if( false==Singleton<YmCmnLib>.GetInstance().IsTap()){
			return ;
		}
		// ドラッグではない
		if ( Singleton<YmCmnLib>.GetInstance().IsTapTrigger()){
			return;
		}

		// ドラッグ移動分を算出
		Vector2 prev=(Vector2)m_uiCam.ScreenToWorldPoint(Singleton<YmCmnLib>.GetInstance().GetPrevTapPoint());
		Vector2 now=(Vector2)m_uiCam.ScreenToWorldPoint(Singleton<YmCmnLib>.GetInstance().GetTapPoint());
		// This is scaled by half the shorter screen side in integer math, so on a 1136x640
		// landscape screen d is multiplied by 320.
		var d=now-prev;

		// 画面ピクセル分補正
		if( Screen.width>Screen.height){
			// 横長
			d=d*(Screen.height/2);
		}else{
			// 縦長
			d=d*(Screen.width/2);
		}

		if( false==horizontal){
			// no horizontal move
			d.x=0.0f;
		}
		if( false==vertical){
			// no vertical move
			d.y=0.0f;
		}

		if( d.sqrMagnitude<1.0f){
			// あまりにも動いていないなら
			return;
		}

		var pos=this.transform.localPosition+new Vector3( d.x, d.y, 0.0f);

		pos.x = Mathf.Clamp( pos.x, clip.x, clip.width );
		pos.y = Mathf.Clamp( pos.y, clip.y, clip.height );

		this.transform.localPosition=pos;
	}
}
