/*
 * Runs the home screen banner area. Awake caches its controllers, creates a guard mask and queues
 * a banner list request through RequestCtrl. RequestCtrl then calls OnRequest, which raises the
 * guard mask and asks RequestManager for the player banner list. When the request ends,
 * OnFinishedRequest marks completion, lowers the mask and starts the loop banner with
 * menuCommonDisp. Show, Hide and BannerButtonEnable forward to the loop banner and the fixed event
 * banner, so Awake must have run before they are called.
 */
using UnityEngine;

/// <summary>
/// ホーム-バナー
/// </summary>
public class BannerBaseMain : MonoBehaviour
{
	//============================
	// UTAGE
	//============================
	// ホーム
	public MenuCommonDisp						menuCommonDisp;

	//=============================
	// private
	//=============================
	private RequestCtrl 						m_requestCtrl;
	private GuardMaskCtrl 						m_guardMaskCtrl;
	private LoopBannerBaseCtrl					m_loopBannerCtrl;
	private TweenPositionDisp					m_dispLoopBanner;
	private TweenPositionDisp					m_dispFixBanner;
	/// <summary>
	/// Set only in OnFinishedRequest and never reset, so IsRequestFinish stays true from the first
	/// completed request onward.
	/// </summary>
	private bool 								m_isRequestFinish			= false;	// リクエストが完了している

	//=============================
	// properties
	//=============================
	/// <summary>
	/// バナーの全リクエストが終了したらtrue
	/// </summary>
	public bool IsRequestFinish{get{return(m_isRequestFinish);}}

	//=============================
	// Unity関数
	//=============================
	/// <summary>
	/// 初期化
	/// </summary>
	void Awake()
	{
		// リクエスト管理
		m_requestCtrl		= base.transform.GetSafeComponent<RequestCtrl>();
		m_guardMaskCtrl		= base.transform.GetSafeComponent<GuardMaskCtrl>();
		// The loop banner controller is on the child LoopBannerBase, while the tween that slides
		// the loop banner in and out is on its parent LoopBannerPosBase.
		m_loopBannerCtrl	= base.transform.SafeFind("LoopBannerPosBase/LoopBannerBase").GetSafeComponent<LoopBannerBaseCtrl>();
		m_dispLoopBanner	= base.transform.SafeFind("LoopBannerPosBase").GetSafeComponent<TweenPositionDisp>();
		m_dispFixBanner		= base.transform.SafeFind("FixEventBannerBase").GetSafeComponent<TweenPositionDisp>();
		m_guardMaskCtrl.Create(9999, false);

		// バナーリクエスト
		m_requestCtrl.OrderRequest(OnRequest, OnFinishedRequest, false);
	}

	//=============================
	// コールバック関数
	//=============================
	/// <summary>
	/// バナーリクエスト
	/// </summary>
	void OnRequest()
	{
		m_guardMaskCtrl.On();
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(true, true, true);
	}

	/// <summary>
	/// リクエスト終了時
	/// </summary>
	void OnFinishedRequest()
	{
		// リクエスト完了
		m_isRequestFinish = true;
		// 操作許可
		m_guardMaskCtrl.Off();

		// バナー起動
		m_loopBannerCtrl.Setting(menuCommonDisp);
	}

	//=============================
	// 公開関数
	//=============================
	/// <summary>
	/// 報酬クエスト完了バッジを再計算
	/// </summary>
	public void RenewRewardQuestBadge()
	{
		// Returns without doing anything if called before Awake has cached the controller.
		if(m_loopBannerCtrl == null) return;
		m_loopBannerCtrl.RenewRewardQuestBadge();
	}

	/// <summary>
	/// 表示
	/// </summary>
	public void Show()
	{
		m_dispLoopBanner.Show();
		m_dispFixBanner.Show();
	}

	/// <summary>
	/// バナー隠す
	/// </summary>
	public void Hide()
	{
		m_dispLoopBanner.Hide();
		m_dispFixBanner.Hide();
	}

	/// <summary>
	/// バナーボタンの入力切り替え
	/// </summary>
	/// <param name="isEnable_"></param>
	public void BannerButtonEnable(bool isEnable_)
	{
		// Assigned directly with no null check, so this needs Awake to have run first.
		m_loopBannerCtrl.isButtonEnable = isEnable_;
	}
}
