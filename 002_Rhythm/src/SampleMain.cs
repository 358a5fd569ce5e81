/*
 * Runs the main sample panel. Enabling it fades it in and replays its tweens forward. SetEnd
 * blocks input, plays the tweens backward, fades out, and hides the panel when the fade finishes.
 * The buttons switch the controller to sub mode or open and close a sub menu behind a guard mask.
 */
using UnityEngine;


public class SampleMain : MenuBase 
{
	
	public UITweener[] ActiveTweeners;
	public GameObject GuardMask;
	public GameObject SubMenuListBase;
	
	public SampleController m_Controller;
	
	private TweenAlpha 			m_myAnim;
	
	public void SetEnd()
	{
		m_isDecide = true;
		SetEndAnim();
	}
	
	private void SetBeginAnim ()
	{
		SetTweenAlpha ( this.gameObject, ref m_myAnim, 0.0f, 1.0f, 0.2f);
		foreach (UITweener t in ActiveTweeners)
		{
			// The first Play sets the direction, so ResetToBeginning rewinds to that direction's
			// start before playing again.
			t.Play (true);
			t.ResetToBeginning();
			t.Play (true);
		}
	}

	private void SetEndAnim ()
	{
		foreach (UITweener t in ActiveTweeners)
		{
			t.Play (false);
			t.ResetToBeginning();
			t.Play (false);
		}
		
		SetTweenAlpha ( this.gameObject, ref m_myAnim, 1.0f, 0.0f, 0.2f);
		// The true flag adds the handler as one-shot, so the panel hides once per fade-out.
		EventDelegate.Add( m_myAnim.onFinished, new EventDelegate(EventSetActiveFalse), true);
	}
	
	public void EventSetActiveFalse()
	{
		m_isDecide = false;
		this.gameObject.SetActive(false);
		
	}
	
	
	void Awake()
	{
		m_isDecide = false;
	}
	
	void OnEnable()
	{
		SetBeginAnim ();
	}
	
	void Start () 
	{			
		
	}
	
	void Update()
	{
		
	}

	public void PressChangeSubMode()
	{
		// While the panel is closing, presses are ignored until EventSetActiveFalse clears the
		// flag.
		if (m_isDecide)
		{
			return;
		}
		m_Controller.Mode = SampleController.MODE.SAMPLE_SUB;
	}
	
	public void PressOpenSubMenuList()
	{
		if (m_isDecide)
		{
			return;
		}
		
		GuardMask.SetActive(true);
		SubMenuListBase.SetActive(true);
		
		// These are gathered after activation, since inactive children would be left out.
		UITweener[] SubMenuList = SubMenuListBase.GetComponentsInChildren<UITweener>();
		
		foreach (UITweener tween in SubMenuList)
		{
			tween.ResetToBeginning();
			
			tween.Play(true);
		}
	}
	
	public void PressCloseSubMenuList()
	{
		GuardMask.SetActive(false);
		SubMenuListBase.SetActive(false);
	}
}
