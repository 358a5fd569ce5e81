/*
 * Polls UITweener.IsStartTween every frame. When that state changes, it shows or hides the
 * GuardMaskPanel found under this transform and fires onExecuteCallback or onRestoreCallback.
 * m_isExecute makes each transition run once rather than every frame.
 */
using UnityEngine;

/// <summary>
/// UIの入力・モーション制御を行う
/// 制御中モーダレスのマスクを有効にする
/// 適用の場合はこのスクリプトがアタッチされている兄弟オブジェクトにGuardMaskPanelオブジェクトを格納すること
/// </summary>
public class InputController : MonoBehaviour
{
	/// <summary>
	/// 制御を開始した時に呼ばれるコールバック
	/// </summary>
	public EventDelegate onExecuteCallback;

	/// <summary>
	/// 制御が元に戻った時に呼ばれるコールバック
	/// </summary>
	public EventDelegate onRestoreCallback;

	// モーダレスマスク
	Transform m_guardMask;


	// 制御中
	bool m_isExecute;
	
	//=========================================================================
	// 内部メソッド
	//=========================================================================
	// 初期化関数
	void Awake()
	{
		if (null == m_guardMask) {
			m_guardMask = transform.SafeFind("GuardMaskPanel");
		}
		// Every instance calls this, and OnDestroy balances it with TermStartTween.
		UITweener.InitStartTween();
		m_isExecute = false;
	}
	
	// 終了関数
	void OnDestroy()
	{
		UITweener.TermStartTween();
	}
	
	// モーション開始後の制御
	void ExecuteWork()
	{
		if (true == m_isExecute) {
			return;
		}
	
		m_guardMask.gameObject.SetActive(true);
	
		// コールバックを呼ぶ
		if (null != onExecuteCallback) {
			onExecuteCallback.Execute();
		}
	
		m_isExecute = true;
	}
	
	// モーション終了後の制御
	void RestoreWork()
	{
		if (false == m_isExecute) {
			return;
		}
	
		m_guardMask.gameObject.SetActive(false);
	
		// コールバックを呼ぶ
		if (null != onRestoreCallback) {
			onRestoreCallback.Execute();
		}
	
		m_isExecute = false;
	}
	
	// 更新
	void Update()
	{
		if ( UITweener.IsStartTween() ) {
			ExecuteWork();
		}
		else {
			RestoreWork();
		}
	}
}
