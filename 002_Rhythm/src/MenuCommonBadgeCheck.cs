/*
 * Refreshes the footer badges after an OrderCardAwake request. Update waits for a request to
 * start, looks for that named request while requests run, and waits for all of them to end. It
 * then requests the player badge state and, once that request is gone, calls FooterBadgeCheck on
 * MenuCommonDisp.
 */
using UnityEngine;

public class MenuCommonBadgeCheck : MonoBehaviour {

	private enum MODE
	{
		ORDER_WAIT = 0,
		SEARCH,
		FINISH_WAIT,
		RENEW_WAIT,
	}

	MODE m_mode;
	MenuCommonDisp m_menuCommonDisp;
	private string[] RequestName = {
		"OrderCardAwake",
	};

	void Awake()
	{
		m_menuCommonDisp = transform.GetSafeComponent<MenuCommonDisp>();
	}

	void Update()
	{
		switch(m_mode)
		{
		case MODE.ORDER_WAIT:
			if( !RequestManager.GetInstance().GetIsRequesting() ){
				return;
			}
			m_mode = MODE.SEARCH;
			break;

		case MODE.SEARCH:
			bool isFound = false;
			for( int i=0; i<RequestName.Length; i++ ){
				if( RequestManager.GetInstance().isRequest(RequestName[i]) ){
					isFound = true;
					break;
				}
			}
			if( isFound ){
				m_mode = MODE.FINISH_WAIT;
			}

			// Checked after the search, so if all requests ended this frame the mode returns to
			// waiting even when the name was found.
			if( !RequestManager.GetInstance().GetIsRequesting() ){
				m_mode = MODE.ORDER_WAIT;
			}
			break;

		case MODE.FINISH_WAIT:
			if( RequestManager.GetInstance().GetIsRequesting() ){
				return;
			}
			// バッジのチェックをします、はい
			RequestManager.GetInstance().RequestPlayerBadgeState(true, true, false);
			m_mode = MODE.RENEW_WAIT;
			break;

		case MODE.RENEW_WAIT:
			if( RequestManager.GetInstance().isRequest("PlayerBadgeState") ){
				return;
			}
			m_menuCommonDisp.FooterBadgeCheck();
			m_mode = MODE.ORDER_WAIT;
			break;
		}
	}
}
