using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UIのフェード演出を行う
/// SpriteかTextureをセットするかAttachComponentにアタッチすること
/// </summary>
public class FadeCtrl : MonoBehaviour
{
	/// <summary>
	/// スプライト
	/// </summary>
	public UISprite m_spr;

	/// <summary>
	/// テクスチャ
	/// </summary>
	public UITexture m_tex;

	/// <summary>
	/// 画面内に表示されているか
	/// </summary>
	bool m_isDisp;

	/// <summary>
	/// コールバック
	/// </summary>
	List<EventDelegate> m_callback;
	
	/// <summary>
	/// Required on this object; Awake destroys the component when it is missing.
	/// </summary>
	TweenAlpha m_tweenAlpha;

	//=========================================================================
	// 内部メソッド
	//=========================================================================
	/// <summary>
	/// 初期化関数
	/// </summary>
	void Awake()
	{
		// Starts as shown; In is the first call that has any effect.
		m_isDisp = true;

		m_tweenAlpha = this.transform.GetSafeComponent<TweenAlpha>();
		if (null == m_tweenAlpha) {
			Singleton<LogCatcher>.GetInstance().LogError("FadeCtrl : tweenalpha component not found");
			Destroy(this);
			return;
		}

		// コールバック設定
		m_callback = new List<EventDelegate>();
		// Set replaces any existing onFinished delegates with this one.
		EventDelegate.Set (m_tweenAlpha.onFinished, OnFinishedAlpha);

		// SpriteかTextureが指定されてるなら処理しない
		if (null == m_spr) {
			m_spr = transform.GetComponent<UISprite>();
		}
		if (null == m_tex) {
			m_tex = transform.GetComponent<UITexture>();
		}
	}

	//=========================================================================
	// インターフェース
	//=========================================================================
	/// <summary>
	/// アルファ値が 1 -> 0に変更する IN処理
	/// </summary>
	public void In(EventDelegate.Callback cb_ = null, float delay_ = 0.0f)
	{
		// Ignored while already hidden, so a repeated In neither queues its callback nor restarts
		// the tween.
		if (false == m_isDisp) {
			return;
		}
		m_isDisp = false;
	
		if (cb_ != null) {
			EventDelegate.Add(m_callback, cb_);
		}
		m_tweenAlpha.delay = delay_;
		// Forward plays the tween toward hidden; Out plays the same tween in reverse.
		m_tweenAlpha.PlayForward();
	}

	/// <summary>
	/// アルファ値が 0 -> 1に変更する OUT処理
	/// </summary>
	public void Out(EventDelegate.Callback cb_ = null, float delay_ = 0.0f)
	{
		// Ignored while already shown.
		if (true == m_isDisp) {
			return;
		}
		m_isDisp = true;

		if (cb_ != null) {
			EventDelegate.Add(m_callback, cb_);
		}
		// Re-enabled before fading back because OnFinishedAlpha disabled them at the end of In.
		if (m_spr) {
			m_spr.enabled = true;
		}
		if (m_tex) {
			m_tex.enabled = true;
		}

		m_tweenAlpha.delay = delay_;
		m_tweenAlpha.PlayReverse();
	}

	// アルファ値が変更された際の終了コールバック
	public void OnFinishedAlpha()
	{
		// Widgets are disabled only after fading out.
		if (false == m_isDisp) {
			if (m_spr) {
				m_spr.enabled = false;
			}
			if (m_tex) {
				m_tex.enabled = false;
			}
		}
		// Callbacks are taken out and then run once, so each one fires for a single fade.
		List<EventDelegate> callbacks = new List<EventDelegate>(m_callback);
		m_callback.Clear ();
		for (int i = 0; i < callbacks.Count; i++) {
			callbacks[i].Execute();
		}
	}

}
