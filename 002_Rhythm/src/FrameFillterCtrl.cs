/*
 * Fades the FillterSpr alpha tween forward on Show and backward on Hide. When the tween finishes,
 * it invokes the callback passed to the latest Show or Hide call. Hide never deactivates the
 * object; only End does.
 */
using UnityEngine;

/// <summary>
/// 画面フィルター
/// </summary>
public class FrameFillterCtrl : SystemCtrlBase
{
	// 非公開フィールド
	private TweenAlpha						m_ta;
	private EventDelegate.Callback			m_callback;

	//===============================
	// unity関数
	//===============================
	/// <summary>
	/// アウェイク
	/// </summary>
	void Awake()
	{
		m_ta = transform.SafeFind("FillterSpr").GetSafeComponent<TweenAlpha>();
		EventDelegate.Set(m_ta.onFinished, OnFinishedTA);
	}
	
	// 開く！
	public void Show(EventDelegate.Callback cb_, float delay_ = 0f)
	{
		transform.gameObject.SetActive(true);
		m_callback = cb_;
		m_ta.delay = delay_;
		m_ta.PlayForward();
	}
	
	// 閉じる
	public void Hide(EventDelegate.Callback cb_, float delay_ = 0f)
	{
		m_callback = cb_;
		m_ta.delay = delay_;
		m_ta.PlayReverse();
	}
	
	// トゥイーンが完了したら
	public void OnFinishedTA()
	{
		// The callback is invoked without a null check, so Show and Hide need a non-null cb_.
		m_callback();
	}

	public void End()
	{
		gameObject.SetActive(false);
	}
}
