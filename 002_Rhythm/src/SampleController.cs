/*
 * Runs the sample scene as a step machine in Update. Nothing happens until the user session key
 * exists. Entering a step issues server requests (NO, CONNECT) or shows a panel (SAMPLE_MAIN,
 * SAMPLE_SUB). The panels switch screens by changing Mode; the active step sees the change, ends
 * its panel, and goes back through CONNECT to open the panel that matches the new mode. A
 * connection indicator is shown while any request is in flight.
 */
using UnityEngine;

public class SampleController : Base {
	
	private enum STEP
	{
		NO,
		CONNECT,
		SAMPLE_MAIN,
		SAMPLE_SUB,
		MAX
	}
	
	public enum MODE
	{
		NO,
		SAMPLE_MAIN,
		SAMPLE_SUB,
		MAX
	}
	
	private STEP m_step;
	/// <summary>
	/// MAX differs from every step used, so the first Update runs the entry action for NO.
	/// </summary>
	private STEP m_stepHis = STEP.MAX;
	private MODE m_mode;
	public MODE Mode{ get{ return m_mode;} set{ m_mode = value; }}
	
	private MenuCommonDisp 	m_menuDisp;
	
	private SampleMain	m_sampleMain;
	private SampleSub	m_sampleSub;
		
	private GameObject m_goConnect;
	
	void Awake()
	{
		Boot.DebugInit();
		
		Transform tf = GameObject.Find("SamplePanel").transform;
		
		m_menuDisp 	= tf.Find("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		m_menuDisp.SetBgAsset("menu_bg_system");
		m_menuDisp.SetReturnDelegate(this, "SetReturn");
		
		
		m_sampleMain 	= tf.Find("SampleMain").GetComponent<SampleMain>();
		// The panels start hidden so that activating them in Update fires their OnEnable fade-in.
		m_sampleMain.gameObject.SetActive (false);
		
		m_sampleSub		= tf.Find("SampleSub").GetComponent<SampleSub>();
		m_sampleSub.gameObject.SetActive (false);
		
		Transform TfUIRoot = GameObject.Find("UI Root (2D)").transform;
		Transform TfIndicator = Utility.FindChild(TfUIRoot, "Indicator");
		
		m_goConnect	=  TfIndicator.SafeFind("IndConnect").gameObject;
		m_goConnect.SetActive (false);
		
		MonoSingleton<CommonWindow>.GetInstance().Load();
		Singleton<TextResourceManager>.GetInstance().Load();
	}
	
	void OnEnable()
	{
		
	}
	
	void Start () 
	{		
		m_step = STEP.NO; //　トップへ
		
	}
	
	void Update()
	{
		if (Singleton<UserStatus>.GetInstance().sKey == null)
		{
			return;
		}
		
		// Entry actions run once, on the frame the step changes.
		if (m_step != m_stepHis)
		{
			m_stepHis = m_step;
			switch (m_step)
			{
			case STEP.NO:
				SetRequest ();
				break;
				
			case STEP.CONNECT:
				SetRequest ();
				break;
				
			case STEP.SAMPLE_MAIN:
				m_sampleMain.gameObject.SetActive (true);
				m_menuDisp.gameObject.SetActive(true);
				break;
				
			case STEP.SAMPLE_SUB:
				m_sampleSub.gameObject.SetActive (true);
				m_menuDisp.gameObject.SetActive(true);
				break;
				
			default:
				break;
			}
		}
		
		switch (m_step)
		{
		case STEP.NO:
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ())
			{
				// The mode is set before CONNECT is entered, so SetRequest on that entry sees
				// SAMPLE_MAIN and skips the basic player request.
				m_mode		= MODE.SAMPLE_MAIN;
				
				m_menuDisp.Init(false, true, true);
				
				m_step		= STEP.CONNECT;
			}
			break;
			
		case STEP.CONNECT:
			// The step waits until requests are finished and the menu assets are received, then
			// opens the panel for the current mode.
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting () && m_menuDisp.GetIsReceivedAssets ())
			{
				switch (m_mode)
				{
					case MODE.SAMPLE_MAIN:	m_step = STEP.SAMPLE_MAIN;	break;
					case MODE.SAMPLE_SUB:	m_step = STEP.SAMPLE_SUB;	break;
				}
			}
			break;
			
		case STEP.SAMPLE_MAIN:
			// The mode is changed from outside, for example by SampleMain.PressChangeSubMode; then
			// the panel fades out, and CONNECT requests fresh state before opening the sub panel.
			if (m_mode != MODE.SAMPLE_MAIN)
			{
				m_menuDisp.Init(true, false, false);
				m_sampleMain.SetEnd ();
				m_step	= STEP.CONNECT;
			}
			
			break;
			
		case STEP.SAMPLE_SUB:
			if (m_mode != MODE.SAMPLE_SUB)
			{
				m_menuDisp.Init(false, true, true);
				m_sampleSub.SetEnd ();
				m_step	= STEP.CONNECT;
			}
			break;
			
		default:
			break;
		}
		
		SetDispConnect();
	}
	
	public void SetReturn()
	{
		switch (m_step)
		{
			
		case STEP.SAMPLE_SUB:
			// SampleSub.GetIsReturn returns true, so return on the sub screen always goes back to
			// the main mode; on other steps it does nothing.
			if(m_sampleSub.GetIsReturn())
			{
				m_mode = MODE.SAMPLE_MAIN;
			}
			break;	
			
		default:
			break;
		}
	}
	
	private void SetDispConnect()
	{
		if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting ())
		{
			// The indicator is toggled only when its state differs from the request state.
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
	
	private void SetRequest ()
	{
		switch (m_mode)
		{
		// Only while the mode is still NO, that is on the first entry, are basic player data
		// requested; player state is requested on every entry.
		case MODE.NO:
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic();
			break;
		case MODE.SAMPLE_MAIN:
			break;
		case MODE.SAMPLE_SUB:
			break;
    	}
		
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState();
		
	}
	
}
