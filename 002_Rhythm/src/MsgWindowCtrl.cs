/*
 * Shows a message box that opens and closes with a UITweener and reveals its text one character at
 * a time. SetShow loads text and opens the box; Update reveals characters while the box is open
 * and no tween runs, and shows the cursor once all text is out. SetHide plays the tween backwards,
 * and OnFinishTween clears the busy flag when either tween ends.
 */
using UnityEngine;

public class MsgWindowCtrl : MonoBehaviour
{
	private UILabel 		m_mesStr = null;
	private GameObject 		m_goName = null;
	private UILabel 		m_nameStr = null;
	private GameObject		m_goCursor = null;
	
	private string  		m_message = string.Empty;
	private int				m_mesDispLoc	= 0;
	/// <summary>
	/// Seconds of real time between characters, so Time.timeScale does not slow the reveal.
	/// </summary>
	private float			m_mesDispTimeSetting = 0.05f;
	private float			m_mesDispTime	= 0.0f;
	private	bool			m_isAct = false;
	public	bool			isAct
	{
		get{
			return m_isAct;
		}
	}
	public bool isActMes
	{
		get{
			// True while characters remain to reveal or a tween is playing.
			return m_mesDispLoc < m_message.Length || m_isAct;
		}
	}

	private TweenScale m_anim;
	private UITweener m_tween;
	private	bool			m_isClose = true;
	
	void Awake()
	{
		m_mesStr = transform.SafeFind("MessageStr").GetSafeComponent<UILabel>();
		m_goName = transform.SafeFind("NameFrame").gameObject;
		m_nameStr = m_goName.transform.SafeFind("NameStr").GetSafeComponent<UILabel>();
		m_goCursor = transform.SafeFind("Cursor").gameObject;
		m_goCursor.SetActive(false);
		
		m_tween = transform.GetComponent<UITweener>();
		
		m_nameStr.text = string.Empty;
		m_mesStr.text = string.Empty;
	}
	
	public void SetShow(string _mes)
	{
		m_mesStr.text = string.Empty;
		m_message = Utility.ConvMesString(_mes);
		m_mesDispLoc = 0;
		m_mesDispTime = Time.realtimeSinceStartup;

		// The open tween plays only when closed; on an open box new text just restarts the reveal.
		if(m_isClose){
			m_tween.PlayForward();
			m_isClose = false;
			m_isAct = true;
			EventDelegate.Set(m_tween.onFinished, OnFinishTween);
		}
	}

	public void SetHide()
	{
		m_tween.PlayReverse();
		m_isClose = true;
		m_isAct = true;
		EventDelegate.Set(m_tween.onFinished, OnFinishTween);
	}
	
	public void SetName(string _name)
	{
		if(string.IsNullOrEmpty(_name)){
			if(m_goName.activeSelf){
				m_goName.SetActive(false);
			}
			return;
		}
		
		if(!m_goName.activeSelf){
			m_goName.SetActive(true);
		}
		
		if(m_nameStr.text.CompareTo(_name) != 0){
			m_nameStr.text = _name;
			// A changed name holds back the next character by an extra 0.5 s.
			m_mesDispTime = Time.realtimeSinceStartup + 0.5f;
		}
	}
	
	public void SetDispAllMes()
	{
		m_mesDispLoc = m_message.Length;
		m_mesStr.text = m_message.Substring(0, m_mesDispLoc);
	}
	
	public void SetFontSize(int _size)
	{
		if(_size > 0){
			m_mesStr.fontSize = _size;
		}else{
			m_mesStr.fontSize = 35;
		}
		m_mesStr.text = string.Empty;
	}
	
	public void OnFinishTween()
	{
		m_isAct = false;
	}
	
	private void SetMesString()
	{
		// Nothing advances while a tween runs (m_isAct) or after SetHide.
		if(gameObject.activeSelf && m_mesStr != null && !m_isAct && !m_isClose){
            float current = Time.realtimeSinceStartup - m_mesDispTime;
            
			if(m_message.Length > m_mesDispLoc &&
                current > m_mesDispTimeSetting){
                
                m_mesDispLoc++;
                // When the character just revealed is '[', jumps past the next ']' so a markup tag
                // appears whole: for "[ff0000]Hi" the position goes from 1 to 8. Without a ']' it
                // skips 8 characters, clamped to the length; a '[' in the last position is not
                // skipped.
                if(m_message.Length > m_mesDispLoc &&
                    m_message[m_mesDispLoc-1] == '['){
                        int close = m_message.IndexOf(']', m_mesDispLoc);
                        m_mesDispLoc = (close >= 0) ? close + 1 : m_mesDispLoc + 8;
                        if(m_mesDispLoc > m_message.Length){
                            m_mesDispLoc = m_message.Length;
                        }
                }

				m_mesStr.text = m_message.Substring(0, m_mesDispLoc);
				m_mesDispTime = Time.realtimeSinceStartup;
			}
		}
	}
	
	public bool IsTextFinish()
	{
		//calc only
		if(m_message.Length > 0 &&
			m_mesDispLoc >= m_message.Length)
		{
			return true;
		}
		return false;
	}

	void Update ()
	{
		SetMesString();
		
		if(m_message.Length > 0 &&
			m_mesDispLoc >= m_message.Length)
		{
			if(!m_goCursor.activeSelf){
				m_goCursor.SetActive(true);
			}
		}else{
			if(m_goCursor.activeSelf){
				m_goCursor.SetActive(false);
			}
		}
	}
}
