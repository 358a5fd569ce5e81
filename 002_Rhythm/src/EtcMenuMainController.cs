/*
 * On load, sets up common resources, finds the option and friend panels beside this object, and
 * shows the one that EtcMenuData names. The friend panel's return button and the common header's
 * return both fade back to the main menu level. Each frame, a connection indicator is shown while
 * a request is in progress and hidden otherwise.
 */
using UnityEngine;

public class EtcMenuMainController : MonoBehaviour
{
	#region enum

	public enum MODE_TYPE
	{
		FRIEND,
		OPTION,
	}

	#endregion

	#region Member

	private MenuCommonDisp m_menuCommonDisp;
	private FriendMainController m_friendMenu;
	private OptionMenuController m_optionMenu;
	private GameObject m_activeMenu;
	private GameObject m_goConnect;

	#endregion 

	protected void Awake()
	{
		MonoSingleton<CommonWindow>.GetInstance().Load();
		
		Singleton<TextResourceManager>.GetInstance().Load();

        Rhythm.SelMusicalManager.SettingByNohost();
		
		//Set Menu Prefab
		m_optionMenu = transform.parent.Find("OptionMenuPanel").GetComponent<OptionMenuController>();
		m_friendMenu = transform.parent.Find("FriendMenuPanel").GetComponent<FriendMainController>();

		// Both return paths share this handler, so either one leaves the scene the same way.
		m_friendMenu.ReturnButton.onClick.Add(new EventDelegate(OnClickRetrunButton));

		//Initialize
		switch (Singleton<EtcMenuData>.GetInstance().currentModeType)
		{
			case MODE_TYPE.FRIEND: m_activeMenu = m_friendMenu.gameObject; break;
			case MODE_TYPE.OPTION: m_activeMenu = m_optionMenu.gameObject; break;
		}
		m_activeMenu.SetActive(true);

		m_menuCommonDisp = GameObject.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuCommonDisp.SetBgAsset("cast_bg_common_yellow");

		// This is bound by a name string, so renaming OnClickRetrunButton means changing this
		// string too.
		m_menuCommonDisp.SetReturnDelegate(this, "OnClickRetrunButton");

		Transform uiRoot2D = GameObject.Find("UI Root (2D)").transform;
		Transform indicator = Utility.FindChild(uiRoot2D, "Indicator");
		m_goConnect = indicator.SafeFind("IndConnect").gameObject;
		// The indicator starts hidden, and from then on SetDispConnect sets it every frame.
		m_goConnect.SetActive(false);

		AdxSoundManager.GetInstance().PlayBgm("bgm_home01");
	}

	protected void Update()
	{
		SetDispConnect();
	}

	#region Event 

	public void OnClickRetrunButton()
	{
		//再生するシーケンスなし
		m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.MENU);
	}

	#endregion

	private void SetDispConnect()
	{
		// SetActive is called only when the state changes, not on every frame.
		if (RequestManager.GetInstance().GetIsRequesting(false))
		{
			if (!m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if (m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(false);
			}
		}
	}
}
