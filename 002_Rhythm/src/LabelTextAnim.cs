/*
 * Reveals a label's text over time: SetText resets the count, Update adds every character whose
 * time has come, and Renew writes head plus the revealed part to the label. Skip and Clear jump
 * the count to the end or back to zero.
 */
using UnityEngine;

//====================================================================================
// UILabel の文字送り
//------------------------------------------------------------------------------------
// SetText の文字を speed 秒に一文字ずつ出す。head は先頭に付ける書式（色など）。
// NGUI の書式 [...] は一度に出す。
//====================================================================================
public class LabelTextAnim : MonoBehaviour
{
	public string head = string.Empty;
	public float speed = 0.05f;		// 一文字の秒数
	public int fontsize = 42;

	private UILabel m_label;
	private string m_text = string.Empty;
	private int m_count = 0;
	private float m_time = 0.0f;

	private UILabel Label
	{
		get
		{
			if ( m_label == null )
			{
				m_label = transform.GetSafeComponent<UILabel>();
			}
			return m_label;
		}
	}

	public void SetText( string text_ )
	{
		// Null becomes empty so Length and Substring stay valid.
		m_text = ( text_ != null ) ? text_ : string.Empty;
		m_count = 0;
		m_time = 0.0f;
		Label.fontSize = fontsize;
		Renew();
	}

	public void Skip()
	{
		m_count = m_text.Length;
		Renew();
	}

	public void Clear()
	{
		m_text = string.Empty;
		m_count = 0;
		Renew();
	}

	public bool isFinished()
	{
		return m_count >= m_text.Length;
	}

	private void Update()
	{
		if ( isFinished() )
		{
			return;
		}

		m_time += Time.deltaTime;
		// A long frame can reveal several characters, and leftover time carries over to the next
		// frame; a speed of zero reveals everything in one frame.
		while ( m_time >= speed && isFinished() == false )
		{
			m_time -= speed;
			Next();
		}
		Renew();
	}

	private void Next()
	{
		// A markup tag such as [ff0000] or [-] is shown whole, with the character after it.
		while ( m_count < m_text.Length && m_text[m_count] == '[' )
		{
			int _end = m_text.IndexOf( ']', m_count );
			// An unclosed bracket ends the skip and is revealed as a plain character.
			if ( _end < 0 )
			{
				break;
			}
			m_count = _end + 1;
		}
		if ( m_count < m_text.Length )
		{
			m_count++;
		}
	}

	private void Renew()
	{
		Label.text = head + m_text.Substring( 0, m_count );
	}
}
