/*
 * Drives a character's speech bubble. Setting is called by an IdolCtrl and takes effect once. When
 * a theatre controller exists, it loads the talk list from the player's character data. Otherwise,
 * it builds a single entry from the visited friend's comment. Update advances to the next comment
 * every changeTime counts unless paused, and a click advances with voice. ChangeComment replays
 * the bubble tween, cycles the index and sets the text with literal "\n" turned into line breaks.
 * It then optionally plays a voice and changes the idol's face.
 */
using UnityEngine;

public class IdolCommentCtrl : MonoBehaviourCtrl
{
	/// <summary>
	/// Measured in the units returned by GetCountValue, which are added every frame.
	/// </summary>
	public float		changeTime;

	private IdolCtrl	m_sdIdol;
	private int			m_charaId;
	private TweenScale	m_commentAnimTween;
	private UILabel		m_commentLabel;

	private System.Collections.Generic.List<CharacterData.TheatreTalkInfo> m_mesList;
	private int			m_mesIdx;
	private float		m_count;
	private bool		m_isInit;

	/// <summary>
	/// Indexed by character id minus one; gives the voice for the friend theatre's single comment.
	/// </summary>
	private string[]	m_friendTheaterVoiceList = new string[] {
																"sv_01101", 
																"sv_02101", 
																"sv_03101", 
																"sv_04101", 
																"sv_05101", 
																"sv_06101", 
																"sv_07101"
															};
	/// <summary>
	/// Indexed the same way; played when a talk entry's voice is "0".
	/// </summary>
	private string[]	m_mainQuestVoiceList = new string[] {
																"sv_01006",
																"sv_02007",
																"sv_03004",
																"sv_04004",
																"sv_05008",
																"sv_06409",
																"sv_07005"
															};

	public void Setting( IdolCtrl ctrl_ )
	{
		// Only the first call takes effect, so later model changes in IdolCtrl keep the first
		// controller and character id.
		if ( m_sdIdol == null )
		{
			//設定
			m_sdIdol = ctrl_;
			m_charaId = m_sdIdol.GetSdCharaId();

			//吹き出し

			Transform comment = this.transform.SafeFind( "Comment" );
			m_commentAnimTween = comment.GetSafeComponent< TweenScale >();
			m_commentAnimTween.isNoControllStartTween = true;

			m_commentLabel = comment.SafeFind( "Board/Message" ).GetSafeComponent< UILabel >();
			m_mesList = new System.Collections.Generic.List<CharacterData.TheatreTalkInfo>();

			if ( Singleton<TheaterComponent>.GetInstance().theatreCtrl != null )
			{
				if ( Singleton<UserStatus>.GetInstance().characterList != null )
				{
					// The character list is indexed by id minus one; if that list is null, the
					// talk list stays empty.
					m_mesList =  Singleton<UserStatus>.GetInstance().characterList[ m_charaId - 1 ].theatreTalk;
				}
			}
			else
			{
				//フレンドシーン用
				m_mesList = new System.Collections.Generic.List<CharacterData.TheatreTalkInfo>();
				CharacterData.TheatreTalkInfo data = new CharacterData.TheatreTalkInfo();
				data.talkText = "[393939]" + TheatreController.GetFriendTheaterData().friendData.thxComment;
				data.voice = m_friendTheaterVoiceList[ m_charaId - 1 ];
				data.faceType = (int)IdolCtrl.FACE_TYPE.NORMAL;
				m_mesList.Add( data );
			}
			m_mesIdx = 0;

			if ( m_mesList.Count > 0 )
			{
				if ( m_mesList[ m_mesIdx ].talkText != null )
				{
					m_commentLabel.text = m_mesList[ m_mesIdx ].talkText.Replace( "\\n", "\n" );
				}
				else
				{
					// Missing text is shown as the index with a null marker.
					m_commentLabel.text = "[" + m_mesIdx.ToString() + "]: null！";
				}
			}

			m_isInit = true;
		}
	}

	private void ChangeComment( bool isVoice_ = false )
	{
		if ( m_isInit )
		{
			//吹き出し
			m_commentAnimTween.ResetToBeginning();
			m_commentAnimTween.PlayForward();

			++ m_mesIdx;
			// Wraps back to 0 after the last entry.
			if ( m_mesIdx >= m_mesList.Count ) {
				m_mesIdx = 0;
			}
			if ( m_mesList.Count > 0 )
			{
				if ( m_mesList[ m_mesIdx ].talkText != null )
				{
					m_commentLabel.text = m_mesList[ m_mesIdx ].talkText.Replace( "\\n", "\n" );
					if ( isVoice_ )
					{
						if ( m_mesList[ m_mesIdx ].voice == "0" )
						{
							MonoSingleton< TheaterSound >.GetInstance().PlayVoiceWait( m_mainQuestVoiceList[ m_charaId - 1 ], 30, false );
						}
						else
						{
							MonoSingleton< TheaterSound >.GetInstance().PlayVoiceWait( m_mesList[ m_mesIdx ].voice, 30, false );
						}
					}
				}
				else
				{
					m_commentLabel.text = "[" + m_mesIdx.ToString() + "]: null！";
				}

				m_sdIdol.ChangeFace( ( IdolCtrl.FACE_TYPE )m_mesList[ m_mesIdx ].faceType );
			} 

			// Resetting the timer means a clicked change also delays the next automatic one.
			m_count = 0.0f;
		}
	}

	public void OnClickComment()
	{
		ChangeComment( true );
	}

	private void Update() 
	{
		//更新を止める
		if ( IsPause() )	return;

		m_count += Singleton<YmCmnLib>.GetInstance().GetCountValue();
		if ( m_count >= changeTime ) {
			m_count = 0;
			ChangeComment();
		}
	}
}
