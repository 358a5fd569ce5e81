/*
 * Loads the player's banner list when the home banner area wakes, then fills the looping banner.
 * Awake orders one request through RequestCtrl. OnRequest raises the guard mask and forces a fresh
 * banner list fetch. OnFinishedRequest lowers the mask, sets IsRequestFinish and sets up the loop
 * banner with menuCommonDisp, so that field must be assigned before the request ends.
 */
using UnityEngine;

public class HomeBannerBaseMain : SystemCtrlBase
{
    public MenuCommonDisp menuCommonDisp;

    private RequestCtrl     m_requestCtrl;
    private GuardMaskCtrl   m_guardMaskCtrl;
    private HomeLoopBannerCtrl m_loopBannerCtrl;
    private TweenPositionDisp m_dispLoopBanner;
    private bool m_isRequestFinish = false;
    public bool IsRequestFinish
    {
        get
        {
            return m_isRequestFinish;
        }
    }

    private void Awake()
    {
        m_requestCtrl = transform.GetSafeComponent<RequestCtrl>();
        m_guardMaskCtrl = transform.GetSafeComponent<GuardMaskCtrl>();
        m_loopBannerCtrl = transform.SafeFind("LoopBannerPosBase/LoopBannerBase").GetSafeComponent<HomeLoopBannerCtrl>();
        m_dispLoopBanner = transform.SafeFind("LoopBannerPosBase").GetSafeComponent<TweenPositionDisp>();

        m_guardMaskCtrl.Create(9999,false);

        m_requestCtrl.OrderRequest(OnRequest, OnFinishedRequest,false);
    }

    private void OnRequest()
    {
        m_guardMaskCtrl.On();
        // とりあえず強制で取ってみる
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(_isForce: true);
    }

    private void OnFinishedRequest()
    {
        m_isRequestFinish = true;
        m_guardMaskCtrl.Off();
        m_loopBannerCtrl.Setting(menuCommonDisp);
    }

    /// <summary>
    /// クエスト終了バッジ更新
    /// </summary>
    public void RenewRewardQuestBadge()
    {
        // Does nothing while Awake has not yet set the loop banner control.
        if (m_loopBannerCtrl == null)
        {
            return;
        }

        m_loopBannerCtrl.RenewRewardQuestBadge();
    }

    public void Show()
    {
        m_dispLoopBanner.Show();
    }
    public void Hide()
    {
        m_dispLoopBanner.Hide();
    }
    public void BannerButtonEnable(bool isEnable_)
    {
        m_loopBannerCtrl.isButtonEnable = isEnable_;
    }
}
