/*
 * Lets the Escape key press a chosen NGUI button: Update projects the target to the screen,
 * raycasts NGUI there and sends OnClick only if the target's own collider is the hit. CheckAbort
 * is a separate static check that offers to quit the app.
 */
using UnityEngine;

public class EscClickerNGUI : MonoBehaviour 
{
	/// <summary>
	/// Setting the target also looks up the camera that renders its layer.
	/// </summary>
	public GameObject	tgtObject 		{ set { _tgtObject = value; if (null != _tgtObject) { m_guiCamera = NGUITools.FindCameraForLayer(_tgtObject.layer);} } }
	[SerializeField] protected GameObject _tgtObject = null;

	public Transform	tgtTransform	= null;
	public Collider		tgtCollider		= null;

	private Camera m_guiCamera = null;

	//
	#region MonoDevelop Procedure

	// Use this for initialization
	void Awake () 
	{
		// Any target field left unset defaults to this object, its transform or its collider.
		if ( ! _tgtObject ) {
			_tgtObject = gameObject;
		}
		if ( ! tgtTransform ) {
			tgtTransform = _tgtObject.transform;
		}
		if ( ! tgtCollider ) {
			tgtCollider = _tgtObject.collider;
		}

		m_guiCamera = NGUITools.FindCameraForLayer(_tgtObject.layer);
	}

	// Update is called once per frame
	void Update () 
	{
		//********** [ESC]按下 **********//
		if ( Input.GetKeyDown ( KeyCode.Escape ) && m_guiCamera && _tgtObject  && _tgtObject.activeInHierarchy && ! RequestManager.GetInstance().GetIsRequesting() ) {

			//********** 座標計算WorldPoint->ScreenPoint **********//
			Vector3 screenPoint = m_guiCamera.WorldToScreenPoint(tgtTransform.position);

			//********** NGUI向けチェック **********//
			if ( UICamera.Raycast( screenPoint ) ) {
				// Fires only when the target is the topmost NGUI collider at that point, so a
				// covering panel blocks it.
				if( UICamera.lastHit.collider == tgtCollider ) {
					//********** Button.cs(GameObject.OnClick)実行 **********//
					_tgtObject.SendMessage( "OnClick" );
				}
			}
		}
	}
		
	#endregion


	/// <summary>
	/// Returns true when Escape opened the quit dialog; no request, system dialog or tween may be
	/// active.
	/// </summary>
	public static bool CheckAbort()
	{
		if ( Input.GetKeyDown ( KeyCode.Escape ) && ! RequestManager.GetInstance().GetIsRequesting() &&
				! SystemDialogController.GetInstance().IsActiveDialog() && !UITweener.IsStartTween() ) {

			SystemDialogController.GetInstance().Open( "確認", "結束程式。" );
			// The OK button quits the application; the other button closes with no callback.
			SystemDialogController.GetInstance().SetBtn( "取消", null, "OK", delegate {
				Application.Quit();
			});
			return( true );
		}
		return( false );
	}
}
