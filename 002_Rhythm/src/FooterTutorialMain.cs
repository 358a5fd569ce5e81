/*
 * Runs a short tutorial overlay that fades in, waits for one tap and fades out. Setting prepares
 * the character model, message and arrow, then fades the panel in. When that fade ends, a message
 * and arrow appear and the mode becomes FADE_OUT. A tap in that mode fades the panel out. The end
 * of the fade-out sends a tutorial update request for MINI018 and runs onFinished. Setting must
 * run before any tap, since it caches the tween and labels the other methods use.
 */
using UnityEngine;

public class FooterTutorialMain : MonoBehaviour
{
	private enum MODE
	{
		FADE_IN,
		START,
		MUSICAL,
		FADE_OUT,
		FINISH,
	}

	/// <summary>
	/// Executed after the fade-out finishes.
	/// </summary>
	public EventDelegate onFinished;
	private MODE m_mode;
	private TweenAlpha m_tweenAlpha;
	private UILabel m_message;
	private Transform m_allow;
	private TweenPosition m_darkBaseTp;

	public void Setting()
	{
		SDCharaCtrl sdCharaCtrl = this.transform.SafeFind("UIPanel/SDCharaPanel/SDChara").GetSafeComponent<SDCharaCtrl>();
		sdCharaCtrl.ChangeIdolModel( 1, false );

		m_message = this.transform.SafeFind( "UIPanel/SDCharaPanel/Comment/Board/Message" ).GetSafeComponent<UILabel>();
		m_allow = this.transform.SafeFind( "UIPanel/AllowBase" );
		m_allow.gameObject.SetActive( false );

		m_darkBaseTp = this.transform.SafeFind( "UIPanel/DarkSprBase" ).GetSafeComponent< TweenPosition >();

		this.gameObject.SetActive( true );
		m_tweenAlpha = this.transform.SafeFind( "UIPanel" ).GetSafeComponent<TweenAlpha>();
		m_tweenAlpha.from = 0.0f;
		m_tweenAlpha.to = 1.0f;
		EventDelegate.Set( m_tweenAlpha.onFinished, OnFinishedStartAlpha );
		m_tweenAlpha.PlayForward();
	}

	public void OnFinishedStartAlpha()
	{
		// Clears the fade-in callback so the same tweener can be reused for the fade-out.
		m_tweenAlpha.onFinished.Clear();

		m_darkBaseTp.PlayForward();
		m_message.text = "[000000]準備好了嗎？\n那麼事不宜遲，前往[FF0000]音樂劇[000000]囉！";
		this.transform.SafeFind( "UIPanel/SDCharaPanel/Comment" ).gameObject.SetActive( true );

		m_allow.gameObject.SetActive( true );
		m_allow.localPosition = new Vector3( 0.0f, -115.0f, 0.0f );
		// The mode goes straight to FADE_OUT, so the next tap closes the overlay.
		m_mode = MODE.FADE_OUT;
	}

	public void OnTap()
	{
		// Taps in any mode other than FADE_OUT do nothing; switching to FINISH makes repeat taps
		// ignored.
		switch ( m_mode ) {
			case MODE.START:	/* 処理なし */break;
			case MODE.FADE_OUT:
				m_tweenAlpha.from = 1.0f;
				m_tweenAlpha.to = 0.0f;
				// Rewound so the tween runs from the new from value 1 down to 0.
				m_tweenAlpha.ResetToBeginning();
				EventDelegate.Set( m_tweenAlpha.onFinished, OnFinishedEndAlpha );
				m_tweenAlpha.PlayForward();
				m_mode = MODE.FINISH;
				break;
		}
	}

	public void OnFinishedEndAlpha()
	{
		m_tweenAlpha.onFinished.Clear();
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMini( PlayerData.TutorialMiniID.MINI018, false, true, false );
		onFinished.Execute();
	}
}
