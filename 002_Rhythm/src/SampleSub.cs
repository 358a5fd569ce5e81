/*
 * Runs the sub sample panel with the same fade-in on enable and the same fade-out and hide on
 * SetEnd as the main panel; the controller uses GetIsReturn to allow going back to main.
 */
using UnityEngine;

public class SampleSub : MenuBase 
{
	
	public UITweener[] ActiveTweeners;
	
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
	
	public bool GetIsReturn()
	{
		// This is always true, so every return press on this panel goes back to the main mode.
		return true;
	}
}
