/*
 * Menu button that fades itself and its BtnTitle child in when it starts or is re-enabled. It
 * shows the BtnEff effect when chosen. On SetEnd it fades both out and deactivates itself when the
 * title fade finishes.
 */
using UnityEngine;

public class MenuBtnDecide : MenuBase {
	// Members
	private GameObject	m_goTitle;
	private GameObject	m_goEff;
	private TweenAlpha	m_decideAnim;
	private TweenAlpha	m_beginAnim;
	private TweenAlpha	m_endAnim;

	// Callbacks

	void OnEnable()
	{
		// On re-enable, destroys old tweens and clears the decided flag, so each showing starts a
		// fresh fade-in.
		if(m_goTitle)
		{
			SafeDestroy(ref m_decideAnim);
			SafeDestroy(ref m_beginAnim);
			SafeDestroy(ref m_endAnim);
			m_isDecide = false;
			SetBeginAnim();
		}
	}

	// Use this for initialization
	void Awake()
	{
		m_goTitle = transform.Find("BtnTitle").gameObject;
		m_goEff = transform.Find("BtnEff").gameObject;
		m_goEff.SetActive(false);
	}

	void Start ()
	{
		SetBeginAnim();
	}

	// Update is called once per frame
	void Update ()
	{

	}

	public void SetDecide()
	{
		m_goEff.SetActive(true);
		m_isDecide = true;
	}

	private void SetBeginAnim()
	{
		SetTweenAlpha(gameObject , ref m_decideAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn);
		SetTweenAlpha(m_goTitle, ref m_beginAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn);
	}

	private void SetEndAnim()
	{
		SetTweenAlpha(gameObject , ref m_decideAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn);
		SetTweenAlpha(m_goTitle, ref m_endAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn);
	}

	public void SetEnd()
	{
		// Ignored when already hidden or when an end fade exists, so repeated calls attach only
		// one finish handler.
		if( !gameObject.activeSelf || m_endAnim){ return; }
		SetEndAnim();
		EventDelegate Callback = new EventDelegate();
		Callback.Set(this, "EventSetActiveFalse");
		// The handler is bound by method name, so EventSetActiveFalse must keep that exact name.
		m_endAnim.onFinished.Add(Callback);
	}

	public void EventSetActiveFalse()
	{
		Dorbetor.Log.i(name + ": Set Active false.");
		SafeDestroy(ref m_decideAnim);
		SafeDestroy(ref m_beginAnim);
		SafeDestroy(ref m_endAnim);
		gameObject.SetActive(false);
	}
}
