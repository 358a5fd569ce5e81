using UnityEngine;

/// <summary>
/// TweenDispCtrl on the alpha of the widget, or else the panel, on its object: Show fades to to.x,
/// Hide fades back to from.x and then deactivates the object.
/// </summary>
public class TweenAlphaDisp : TweenDispCtrl
{
	private void Awake()
	{
		dispType = ( GetComponent<UIWidget>() != null ) ? DISP_TYPE.WIDGET_ALPHA : DISP_TYPE.PANEL_ALPHA;
	}

	public void Show( EventDelegate.Callback callback_ )
	{
		AddCallback( callback_ );
		Show();
	}

	public void Hide( EventDelegate.Callback callback_ )
	{
		AddCallback( callback_ );
		Hide();
	}

	private void AddCallback( EventDelegate.Callback callback_ )
	{
		if ( callback_ != null )
		{
			EventDelegate.Add( onFinished, callback_, true );
		}
	}

	/// <summary>
	/// Shows at once, at the end of the tween.
	/// </summary>
	public void On()
	{
		enabled = false;
		tweenFactor = 1.0f;
		gameObject.SetActive( true );
		UIRect _rect = ( dispType == DISP_TYPE.WIDGET_ALPHA ) ? (UIRect)GetComponent<UIWidget>() : GetComponent<UIPanel>();
		if ( _rect != null )
		{
			_rect.alpha = to.x;
		}
	}
}
