/*
 * Opens an invite dialog through its CommonDialogCtrl, caching that controller and the controller
 * of a sibling ErrorDialogBase on first use.
 */
using UnityEngine;

public class InviteDialogCtrl : MonoBehaviour
{
	private CommonDialogCtrl m_dialogCtrl;

	private CommonDialogCtrl m_errorDlgCtrl;

	public void Open()
	{
		if (m_dialogCtrl == null)
		{
			m_dialogCtrl = base.transform.GetSafeComponent<CommonDialogCtrl>();
		}
		if (m_errorDlgCtrl == null)
		{
			m_errorDlgCtrl = base.transform.parent.SafeFind("ErrorDialogBase").GetSafeComponent<CommonDialogCtrl>();
		}
		base.transform.gameObject.SetActive(true);
		m_dialogCtrl.Open(null);
	}

	public void OnClickInviteFriend()
	{
	}

	public void OnClickInviteCode()
	{
	}
}
