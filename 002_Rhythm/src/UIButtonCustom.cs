/*
 * Press messages from UICamera record the time and whether the button is enabled; a drag or a
 * release cancels the press. Update fires onLongPress once the hold reaches LONG_PRESS_TIME and
 * sets a flag that makes the next OnClick skip. While either list of handlers runs, the static
 * current points at this button and is reset even if a handler throws. OnEnable clears the state
 * so a press cut off by deactivation does not carry over.
 */
using UnityEngine;
using System.Collections.Generic;

//====================================================================================
// ゲーム用ボタン
//------------------------------------------------------------------------------------
// クリックで adxCueNameByOnClick の SE を鳴らしてから onClick を実行する。
// 押したまま LONG_PRESS_TIME 秒たつと onLongPress を実行し、その時のクリックは無視する。
// ドラッグすると長押しは取り消される。
//====================================================================================
public class UIButtonCustom : UIButton
{
	private const float LONG_PRESS_TIME = 0.8f;

	/// <summary>
	/// The button whose onClick or onLongPress is running.
	/// </summary>
	public static new UIButtonCustom current;

	public List<EventDelegate> onLongPress = new List<EventDelegate>();
	public string adxCueNameByOnClick = "yt_01";

	private bool m_isPress = false;
	private bool m_isLongPress = false;
	/// <summary>
	/// realtimeSinceStartup is used, so the hold time ignores Time.timeScale.
	/// </summary>
	private float m_pressTime;

	private void OnEnable()
	{
		m_isPress = false;
		m_isLongPress = false;
	}

	//====================================================================================
	// 押下（UICamera から送られる）
	//====================================================================================
	protected virtual void OnPress( bool isPressed_ )
	{
		if ( isPressed_ )
		{
			// A press on a disabled button never starts the long-press timer.
			m_isPress = isEnabled;
			m_isLongPress = false;
			m_pressTime = Time.realtimeSinceStartup;
		}
		else
		{
			m_isPress = false;
		}
	}

	private void OnDrag( Vector2 delta_ )
	{
		m_isPress = false;
	}

	private void Update()
	{
		// With no onLongPress handlers, a hold does nothing and the release still counts as a
		// click.
		if ( m_isPress == false || onLongPress.Count == 0 )
		{
			return;
		}
		if ( Time.realtimeSinceStartup - m_pressTime < LONG_PRESS_TIME )
		{
			return;
		}

		// Cleared so a long press fires only once per press.
		m_isPress = false;
		m_isLongPress = true;
		current = this;
		try
		{
			EventDelegate.Execute( onLongPress );
		}
		finally
		{
			current = null;
		}
	}

	//====================================================================================
	// クリック
	//====================================================================================
	protected override void OnClick()
	{
		// The release that ends a long press is not a click.
		if ( m_isLongPress )
		{
			m_isLongPress = false;
			return;
		}
		if ( isEnabled == false )
		{
			return;
		}

		if ( string.IsNullOrEmpty( adxCueNameByOnClick ) == false )
		{
			// The sound plays before the handlers, and not at all when the cue name is null or
			// empty or the button is disabled.
			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE( adxCueNameByOnClick );
		}

		current = this;
		try
		{
			base.OnClick();
		}
		finally
		{
			current = null;
		}
	}

	//====================================================================================
	// 選択時の演出（このオブジェクトの TweenPosition を最初から再生する）
	//====================================================================================
	public void InitAnimation()
	{
		TweenPosition _tween = GetComponent<TweenPosition>();
		if ( _tween == null )
		{
			return;
		}
		// The factor is reset to 0 so the tween replays from its start even after it has finished.
		_tween.tweenFactor = 0.0f;
		_tween.PlayForward();
	}
}
