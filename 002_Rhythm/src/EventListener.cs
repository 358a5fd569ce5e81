using UnityEngine;

/// <summary>
/// Event Script.
/// </summary>

public class EventListener : MonoBehaviour 
{
	
	/// <summary>
	/// Pass parameter
	/// </summary>
	public object						parameter;

	/// <summary>
	/// VoidDelegate
	/// </summary>
	public VoidDelegate					mOnClick;

	/// <summary>
	/// BoolDelegate
	/// </summary>
	public BoolDelegate					mOnPress;

	/// <summary>
	/// VectorDelegate
	/// </summary>
	public VectorDelegate				mOnDrag;

	/// <summary>
	/// ObjectDelegate
	/// </summary>
	public ObjectDelegate				mOnDrop;
	
	/// <summary>
	/// This GameObject is passed as the first argument so one handler can serve many objects. Unset
	/// delegates are ignored.
	/// </summary>
	void OnClick(){ if ( mOnClick != null ) mOnClick ( gameObject ); }
	void OnPress ( bool isPressed ){ if( mOnPress != null ) mOnPress( gameObject, isPressed ); }
	void OnDrag	 ( Vector2 delta ){	if( mOnDrag != null ) mOnDrag( gameObject, delta ); }
	void OnDrop	 ( GameObject go ){ if( mOnDrop != null ) mOnDrop( gameObject, go ); }
	

	/// <summary>
	/// Reuses an existing listener, so each object has at most one listener. Assigning a delegate
	/// field replaces the earlier handler.
	/// </summary>
	static public EventListener Get ( GameObject go )
	{
		EventListener listener = go.GetComponent< EventListener >();
		if ( listener == null ) listener = go.AddComponent< EventListener >();
		return listener;
	}
}
