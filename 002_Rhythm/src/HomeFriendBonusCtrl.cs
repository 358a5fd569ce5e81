/// <summary>
/// Opens and closes a bonus popup with two chained TweenScale groups. Opening plays group 0 and
/// then group 1 forward, and closing plays group 1 and then group 0 in reverse. m_isWorking blocks
/// OnClickClose until each animation and its 0.1-second delay have finished. The close path ends by
/// invoking the callback given to Open and hiding the object. The labels show the help count and
/// help point from UserStatus's login bonus.
/// </summary>
public class HomeFriendBonusCtrl : SystemCtrlBase
{
	EventDelegate.Callback m_callback = null;
	HashGeneric				m_tweenerList = null;
	bool					m_isWorking = false;

	float					m_time = 0.0f;

	public void Open( EventDelegate.Callback cb_ )
	{
		this.gameObject.SetActive( true );
		m_callback = cb_;

		m_tweenerList = new HashGeneric();
		// Tweens are keyed by tweenGroup, so the popup needs child TweenScales in groups 0 and 1.
		// Each Open builds the table anew.
		TweenScale[] find = this.transform.GetComponentsInChildren<TweenScale>();
		foreach( TweenScale elem in find )
		{
			m_tweenerList.Add( elem.tweenGroup, elem );
		}


		this.transform.SafeFind( "Base/MsgLabel" ).GetSafeComponent<UILabel>().text = "[000000]在其他劇場進行了[FF0000]" + Singleton< UserStatus >.GetInstance().loginBonus.musicalHelpNum + "次[000000]的友情演出！[-]";
		this.transform.SafeFind( "Base/Msg2Label" ).GetSafeComponent<UILabel>().text = "[000000]作為獎勵已獲得轉蛋 pt[FF0000]x" + Singleton< UserStatus >.GetInstance().loginBonus.musicalHelpPoint + "[000000]。[-]";

		EventDelegate.Set( m_tweenerList.Get< TweenScale >( 0 ).onFinished, new EventDelegate.Callback( OnFinishedOpenStep0 ) );

		m_tweenerList.Get< TweenScale >( 0 ).PlayForward();
		m_isWorking = true;
	}

	void OnFinishedOpenStep0()
	{
		EventDelegate.Set( m_tweenerList.Get< TweenScale >( 1 ).onFinished, new EventDelegate.Callback( OnFinishedOpenStep1 ) );

		m_tweenerList.Get< TweenScale >( 1 ).PlayForward();
	}
	
	void OnFinishedOpenStep1()
	{
		// Clearing both lists removes the open-step callbacks before the close path sets its own.
		m_tweenerList.Get< TweenScale >( 0 ).onFinished.Clear();
		m_tweenerList.Get< TweenScale >( 1 ).onFinished.Clear();

		
		AddTask( UpdateClearDelay );
	}
	
	/// <summary>
	/// Adds Time.deltaTime each call and returns false until 0.1 seconds have built up. It then
	/// resets m_time to 0 so that the close delay starts from zero.
	/// </summary>
	bool UpdateClearDelay( System.Object value_ )
	{
		m_time += UnityEngine.Time.deltaTime;
		if( m_time < 0.1f ) return false;
		m_time = 0.0f;

		m_isWorking = false;

		return true;
	}

	public void OnClickClose()
	{
		// m_isWorking is true from Open until the opening delay ends, and again while closing, so
		// clicks in those windows are ignored.
		if( m_isWorking ) { return; }
		m_isWorking = true;

		EventDelegate.Set( m_tweenerList.Get< TweenScale >( 1 ).onFinished, new EventDelegate.Callback( OnFinishedCloseStep0 ) );

		m_tweenerList.Get< TweenScale >( 1 ).PlayReverse();
	}

	void OnFinishedCloseStep0()
	{
		EventDelegate.Set( m_tweenerList.Get< TweenScale >( 0 ).onFinished, new EventDelegate.Callback( OnFinishedCloseStep1 ) );
		
		m_tweenerList.Get< TweenScale >( 0 ).PlayReverse();
	}
	
	void OnFinishedCloseStep1()
	{
		AddTask( UpdateClearDelayFinish );
	}
	
	bool UpdateClearDelayFinish( System.Object value_ )
	{
		m_time += UnityEngine.Time.deltaTime;
		if( m_time < 0.1f ) return false;
		m_time = 0.0f;

		m_isWorking = false;
		// The caller's callback runs before the popup is deactivated.
		m_callback.Invoke();

		this.gameObject.SetActive( false );

		return true;
	}
}
