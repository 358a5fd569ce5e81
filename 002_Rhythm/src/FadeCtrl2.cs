/*
 * Fades a sprite or texture with two TweenAlpha components on the same object, chosen by
 * tweenGroup: group 0 plays for In and group 1 for Out, and each is restarted from its beginning.
 * m_isDisp turns a repeated In or Out call into a no-op. Callbacks passed in are queued and run
 * once when a tween finishes. The renderers are disabled after an In completes and re-enabled at
 * the start of Out.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// UIのフェード演出を行う
/// SpriteかTextureをセットするかAttachComponentにアタッチすること
/// </summary>
public class FadeCtrl2 : MonoBehaviour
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
	
	TweenAlpha[] m_tweenAlpha;

	//=========================================================================
	// 内部メソッド
	//=========================================================================
	/// <summary>
	/// 初期化関数
	/// </summary>
	void Awake()
	{
		m_isDisp = true;

		{
			TweenAlpha[] tas = transform.GetComponents<TweenAlpha>();
			m_tweenAlpha = new TweenAlpha[2];
			foreach (var item in tas) {
				// Slots are filled by tweenGroup, so groups must be 0 or 1; any other value
				// throws, and a repeated group keeps the last component found.
				m_tweenAlpha[item.tweenGroup] = item;
			}
		}

		// コールバック設定
		m_callback = new List<EventDelegate>();
		// Both tweens share one finish handler, which can tell them apart only through m_isDisp.
		EventDelegate.Set (m_tweenAlpha[0].onFinished, OnFinishedAlpha);
		EventDelegate.Set (m_tweenAlpha[1].onFinished, OnFinishedAlpha);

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
		if (false == m_isDisp) {
			return;
		}
		m_isDisp = false;
	
		if (cb_ != null) {
			EventDelegate.Add(m_callback, cb_);
		}
		m_tweenAlpha[0].delay = delay_;
		m_tweenAlpha[0].ResetToBeginning();
		m_tweenAlpha[0].PlayForward();
	}

	/// <summary>
	/// アルファ値が 0 -> 1に変更する OUT処理
	/// </summary>
	public void Out(EventDelegate.Callback cb_ = null, float delay_ = 0.0f)
	{
		if (true == m_isDisp) {
			return;
		}
		m_isDisp = true;

		if (cb_ != null) {
			EventDelegate.Add(m_callback, cb_);
		}
		if (m_spr) {
			m_spr.enabled = true;
		}
		if (m_tex) {
			m_tex.enabled = true;
		}

		m_tweenAlpha[1].delay = delay_;
		m_tweenAlpha[1].ResetToBeginning();
		m_tweenAlpha[1].PlayForward();
	}

	// アルファ値が変更された際の終了コールバック
	public void OnFinishedAlpha()
	{
		if (false == m_isDisp) {
			if (m_spr) {
				m_spr.enabled = false;
			}
			if (m_tex) {
				m_tex.enabled = false;
			}
		}
		// The list is copied and cleared before running, so a callback that queues another
		// callback leaves it for the next fade.
		List<EventDelegate> callbacks = new List<EventDelegate>(m_callback);
		m_callback.Clear ();
		for (int i = 0; i < callbacks.Count; i++) {
			callbacks[i].Execute();
		}
	}

}
