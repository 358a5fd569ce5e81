/*
 * Requests the present box count on Awake through RequestCtrl and covers the screen with a guard
 * mask until the request finishes. It then shows the Badge child when UserStatus reports more than
 * zero presents. A click plays a sound and fades to the present box level.
 */
using UnityEngine;

public class BtnPresentMain : MonoBehaviour
{
	public MenuCommonDisp menuCommonDisp;

	private RequestCtrl m_requestCtrl;

	private GuardMaskCtrl m_guardMaskCtrl;

	private UILabel m_badgePresentLabel;

	private bool m_isRequestFinish;

	/// <summary>
	/// Stays false until OnFinishedRequest runs, so callers can poll whether the badge state has
	/// been set.
	/// </summary>
	public bool IsRequestFinish => m_isRequestFinish;

	private void Awake()
	{
		m_requestCtrl = base.transform.GetSafeComponent<RequestCtrl>();
		m_guardMaskCtrl = base.transform.GetSafeComponent<GuardMaskCtrl>();
		m_requestCtrl.OrderRequest(OnRequest, OnFinishedRequest, false);
	}

	private void OnRequest()
	{
		m_guardMaskCtrl.Create(9999, false);
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(true, true, true);
	}

	private void OnFinishedRequest()
	{
		m_isRequestFinish = true;
		m_guardMaskCtrl.Erase();
		if (Singleton<UserStatus>.GetInstance().presentBoxListNum > 0)
		{
			base.transform.SafeFind("Badge").gameObject.SetActive(true);
		}
	}

	public void OnClickButton()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
		menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.PRESENT_BOX);
	}
}
