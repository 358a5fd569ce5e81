/*
 * Shows the leader character's name and cycles that character's theatre talk lines in a label,
 * advancing on click or once the accumulated count reaches changeTime. Awake reads the leader ID
 * from HomeController, so the controller must already hold it. With no ID or no lines, the panel
 * deactivates itself, which also stops Update and turns OnClickComment into a no-op. m_count adds
 * YmCmnLib's per-frame value and is reset on every change, so a click restarts the timer.
 */
using System.Collections.Generic;

public class HomeCommentBaseMain : SystemCtrlBase
{
	UILabel							m_commentLabel		= null;
	HomeController					m_controller		= null;
	List< CharacterData.TheatreTalkInfo >	m_mesList		= null;
	int								m_mesIdx			= 0;

	float							m_count				= 0.0f;
	public float changeTime = 180.0f;

	CharacterData.ID				m_charaId			= CharacterData.ID.DUMMY;

	void Awake()
	{
		m_controller = this.Controller< HomeController >();

		m_commentLabel = this.transform.SafeFind( "TextBaseSpr/TextLabel" ).GetSafeComponent<UILabel>();

		m_charaId = m_controller.LeaderCardCharaId ;

		// With no leader character the panel is hidden and nothing else is set up.
		if( m_charaId == CharacterData.ID.DUMMY )
		{
			this.gameObject.SetActive( false );
			return;
		}

		UILabel nameLabel = this.transform.SafeFind( "NameBaseSpr/NameLabel" ).GetSafeComponent< UILabel >();
		nameLabel.text = Singleton< CharacterDataProfileTable >.GetInstance().GetMainProfile( m_charaId ).name;

		if( Singleton< UserStatus >.GetInstance().characterList != null )
		{
			// Character IDs start at 1 while characterList starts at 0, so ID 3 reads element 2.
			m_mesList = Singleton< UserStatus >.GetInstance().characterList[ (int)m_charaId - 1 ].theatreTalk;
		}

		if( m_mesList == null || m_mesList.Count <= 0 )
		{
			this.gameObject.SetActive( false );
			return;
		}

		m_mesIdx = 0;
		if( m_mesList[ m_mesIdx ].talkText != null )
		{
			// Literal backslash-n sequences in the stored text become real line breaks.
			m_commentLabel.text =  m_mesList[ m_mesIdx ].talkText.Replace( @"\n", "\n" );
		}
		else
		{
			m_commentLabel.text = "[" + m_mesIdx.ToString() + "]: 未設定文字" ;
		}
	}

	void ChangeComment( bool isVoice_ = false )
	{
		m_mesIdx++;

		// Wraps around the list: with 3 lines, index 2 advances to 3 and is reset to 0.
		if( m_mesIdx >= m_mesList.Count ) 
		{
			m_mesIdx = 0;
		}

		if( m_mesList.Count > 0 )
		{
			if( m_mesList[ m_mesIdx ].talkText != null )
			{
				m_commentLabel.text =  m_mesList[ m_mesIdx ].talkText.Replace( @"\n", "\n" );
			}
			
			else
			{	
				m_commentLabel.text =  "[" + m_mesIdx.ToString() + "]: null！";
			}
		}

		m_count = 0;
	}

	public void OnClickComment()
	{
		// Guards clicks that arrive after Awake has hidden the panel.
		if( !this.gameObject.activeSelf )
			return;
		ChangeComment( true );
	}

	void Update()
	{
		m_count += Singleton< YmCmnLib >.GetInstance().GetCountValue();
	
		if( m_count >= changeTime )
		{
			m_count = 0;
			ChangeComment(false);
		}
	}
}
