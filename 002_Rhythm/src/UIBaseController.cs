/*
 * Sets up the card screen. It loads shared resources, prepares the common menu and the connection
 * indicator, and fills the card list and the first deck frame. When no requests are pending, it
 * binds a CPK file and starts the menu once. The return button loads the Home scene.
 */
using UnityEngine;



public class UIBaseController : MonoBehaviour
{
	private MenuCommonDisp 	m_menuDisp;

	private GameObject m_goConnect;
	
	public CardListCtrl m_CardListCtrl;
	
	public CardDeckFrame m_CardDeckFrame;

	void Awake()
	{
		// BootのAwakeで通しているがここで通さないと、システムのアセットバンドルを入手できないので、ここでも通しておく。
		Rhythm.SelMusicalManager.SettingByNohost();
		
		Boot.DebugInit();
		
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();
		
		m_menuDisp 	= GameObject.Find("MenuCommonDisp").transform.GetSafeComponent<MenuCommonDisp>();
		
		m_menuDisp.SetBgAsset("cast_bg_common_yellow");
		m_menuDisp.SetReturnDelegate(this, "SetReturn");
		
		Transform tf = GameObject.Find("UI Root (2D)").transform;
		Transform Indicator = Utility.FindChild(tf, "Indicator");
		m_goConnect	=  Indicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive (false);
	}
	
	void Start () 
	{
		if (m_CardListCtrl != null)
		{
			m_CardListCtrl.Init();
			m_CardListCtrl.Setting(CardListCtrl.MODE.CARD_LIST, null);
		}
		
		if (m_CardDeckFrame != null)
		{
			// This reads the first deck and the first friend actor, so both lists must be
			// non-empty when Start runs.
			m_CardDeckFrame.Init( Singleton<UserStatus>.GetInstance().playerDecks[0], CardDeckFrame.TYPE.SELECT);
			
			m_CardDeckFrame.UpdateDeckStatusByRhythm(	Singleton<UserStatus>.GetInstance().playerDecks[0]
												,	100111
												,	Singleton<UserStatus>.GetInstance().musicalFriendActorList[0]);
		}
	}
	
	private bool isInit = false;

	void Update()
	{
		// isInit makes this run once, on the first frame with no request pending.
		if (!isInit && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ())
		{
			AdxFileManager.GetInstance().BindCpkFile ("Etcetera000", 0);
			
			m_menuDisp.Init(false, false, false);
			isInit = true;
		}
		
		
		SetDispConnect();
	}
	
	public void SetReturn()
	{
		Application.LoadLevel ("Home");
	}

	private void SetDispConnect()
	{
		// The indicator is toggled only when its state differs from the request state.
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ())
		{
			if (!m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(true);
			}
		}else{
			if (m_goConnect.activeSelf)
			{
				m_goConnect.SetActive(false);
			}
		}
	}
}
