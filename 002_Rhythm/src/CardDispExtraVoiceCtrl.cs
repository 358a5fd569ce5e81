/*
 * Decides which introduction voices a card may play, and plays the solo voice with the background
 * music lowered. Awake reads the default solo voice id from the perform system master for the
 * current time. Setup, called by the background controller with a card master id, fills a
 * three-slot enable table from the master data and the user's pictorial data. PlaySoloVoice then
 * starts a coroutine that binds the voice's CPK, registers its cue sheet, plays it on this
 * object's CriAtomSource, and restores the BGM volume once playback ends.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using static MasterData;
using UnityEngine;

// ガシャ後に出るカードの紹介演出（ボイス）
public class CardDispExtraVoiceCtrl : MonoBehaviour
{
	// ボイス情報のタイプ
	enum VoiceType
	{
		/// <summary>
		/// The values index m_voiceEnable, and Max is that array's length.
		/// </summary>
		SoloMain = 0,
		SoloSub = 1,
		Skill = 2,
		Max = 3,
	}

	// ボイスの再生可否
	enum EnableType
	{
		/// <summary>
		/// Every slot starts at NoVoice when Setup allocates the array.
		/// </summary>
		NoVoice = 0,
		PlayOK = 1,
		PlayNG = 2,
	}

	// ボイスの再生可否
	EnableType[] m_voiceEnable = null;

	// ソロボイスの管理用
	public GameObject cpkSceneBindManagerPrefab;
	private CpkSceneBindManager m_cpkSceneBindManager;
	private CriAtomSource m_soloVoiceAtomSource;

	private CardMst m_cardMst;
	private CardData m_cardPictorialData;
	private List<PerformMusicalGroup> m_musicalGroupList = new List<PerformMusicalGroup>();

	/// <summary>
	/// Setup overwrites this with the voice id of the last musical group that has a special MC card
	/// record.
	/// </summary>
	private int m_specialSoloVoiceID = 601;
	/// <summary>
	/// Stays 601 when Awake finds no perform system entry.
	/// </summary>
	private int m_defaultSoloVoiceID = 601;

	// CpkSceneBindManagerを生成する
	private void CreateCpkSceneBindManager()
	{
		// Reuses an existing manager found by object name; a newly created one is renamed so later
		// calls find it instead of creating another.
		GameObject gameObject = GameObject.Find( "CpkSceneBindManager" );
		if( gameObject == null ) 
		{
			gameObject = (GameObject)Instantiate( cpkSceneBindManagerPrefab );
			gameObject.transform.name = "CpkSceneBindManager";
		}
		m_cpkSceneBindManager = gameObject.GetComponent<CpkSceneBindManager>();
	}

	void Awake()
	{
		int date = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int systemMstID = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId( MasterManager.MASTER_TYPE.PERFORM_SYSTEM );

		MasterData.PerformSystem performData = Singleton<MasterStatus>.GetInstance().GetPerformSystem( date, systemMstID );

		if( performData != null ) {
			m_defaultSoloVoiceID = performData.default_mc_voice_id;
		}
	}

	/// <summary>
	/// Both card records must be present. Setup nulls them when the card has no voice, which turns
	/// all playback into a no-op.
	/// </summary>
	bool isCardEnable 
	{ 
		get {
			return ( m_cardMst != null && m_cardPictorialData != null );
		}
	}

	// セットアップ
	public void Setup( int cardMstId )
	{
		// CpkSceneBindManagerを生成する
		CreateCpkSceneBindManager();

		m_soloVoiceAtomSource = GetComponent<CriAtomSource>();
		m_cardMst = Singleton<MasterStatus>.GetInstance().GetCardMst( cardMstId );
		m_cardPictorialData = Singleton<UserStatus>.GetInstance().GetCardPictorial( cardMstId );
		m_musicalGroupList.Clear();
		// A new array is made on each call, so flags from a previous card do not carry over.
		m_voiceEnable = new EnableType[(int)(VoiceType.Max)];
		// ボイスの存在有無のチェック
		if( isCardEnable && ( m_cardPictorialData.isMainCharacter || m_cardPictorialData.isCollaboCharacter ) ) {
			Hashtable tmpPerMusicGroup = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroupList();
			// For each group, a special record makes SoloMain follow the awake state; otherwise
			// SoloSub is allowed. For example, groups A (with a record) and B (without) on a card
			// not yet awakened give SoloMain=PlayNG and SoloSub=PlayOK, so the default voice
			// plays.
			foreach( DictionaryEntry tmp in tmpPerMusicGroup ){
				MasterData.PerformMusicalGroup performMusicalGroup = (MasterData.PerformMusicalGroup)tmp.Value;
				MasterData.PerformPubliclyMcCard performPubliclyMcCard = Singleton<MasterStatus>.GetInstance().GetPerformPubliclyMcCardMst( (int)cardMstId, (int)performMusicalGroup.group_mst_id );

				if( performPubliclyMcCard != null ) {
					// 特別ボイスがあるときは、AwakeStateに従う
					m_voiceEnable[(int)(VoiceType.SoloMain)]
						= ( m_cardPictorialData.isAlreadyAwake == true )? EnableType.PlayOK : EnableType.PlayNG;
					m_musicalGroupList.Add( performMusicalGroup );
					m_specialSoloVoiceID = performPubliclyMcCard.mc_voice_id;
				}
				else {
					// 特別ボイスがないときは、共通でなら流す
					m_voiceEnable[(int)(VoiceType.SoloSub)] = EnableType.PlayOK;
				}
				
			}
			
			// The skill slot stays NoVoice unless the card has a skill.
			if( m_cardPictorialData.isSkillEnable ) {
				m_voiceEnable[(int)VoiceType.Skill]
					= ( m_cardPictorialData.isTestPlaySkillVoiceMain == true )? EnableType.PlayOK : EnableType.PlayNG;
			}
		}
		else {
			m_cardMst = null;
			m_cardPictorialData = null;
		}
	}

	// スキルボイスを再生
	IEnumerator PlaySkillVoice()
	{
		if( isCardEnable ) {
			if( m_cardPictorialData.isSkillEnable ) {
				// Only the first skill's type picks the voice id.
				int voiceId = Rhythm.RhythmSkillController.EffectType2VoiceId( m_cardPictorialData.skill[0].type );

				// Lowers the BGM: a stored volume under 0.1 becomes 0, and any other becomes 0.1.
				// The stored value is restored once the voice has been removed.
				float tmpVolume = PlayerPrefs.GetFloat( "ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME );
				AdxSoundManager.GetInstance( true ).m_volumeBGM = (tmpVolume < 0.1f)? 0.0f : 0.1f;
			    AdxSoundManager.GetInstance( true ).UpdateVolume();
			    
				CriAtomExPlayback? tmppa = AdxSoundManager.GetInstance( true ).PlayVoice( m_cardMst.character_mst_id, voiceId, "sv_" );
				if( tmppa != null ) {
					while( tmppa.Value.GetStatus() != CriAtomExPlayback.Status.Removed ) {
						yield return null;
					}
				}
				AdxSoundManager.GetInstance( true ).m_volumeBGM = tmpVolume;
    			AdxSoundManager.GetInstance( true ).UpdateVolume();
			}
		}
	}
	
	// ソロボイスを再生
	public void PlaySoloVoice()
	{
		StartCoroutine( PlaySoloVoiceCore() );
	}

	// ソロボイスを再生
	IEnumerator PlaySoloVoiceCore()
	{
		if( isCardEnable ) {
			int voiceId = 0;
			// 再生されるボイスを抽出
			if( m_voiceEnable[(int)VoiceType.SoloMain] == EnableType.PlayOK ) {
				voiceId = m_specialSoloVoiceID;
			}
			else if( m_voiceEnable[(int)VoiceType.SoloSub] == EnableType.PlayOK ) {
				voiceId = m_defaultSoloVoiceID;
			}
			
			if( voiceId != 0 ) {
				string cueName = "SoloVoice" + voiceId.ToString();
				m_cpkSceneBindManager.RequestBind( cueName );
				// CPKバインドが全て完了するのを待つコルーチン
				while (!m_cpkSceneBindManager.IsBindCpkFileAll()) {
					yield return null;
				}
				// The cue sheet and its acb and awb files share the SoloVoice<id> name; for
				// example, id 601 gives SoloVoice601.acb and SoloVoice601.awb.
				CriAtom.AddCueSheet( cueName, cueName + ".acb", cueName + ".awb", AdxFileManager.GetInstance( true ).GetBinder() );
				m_soloVoiceAtomSource.cueSheet = cueName;
				m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName( m_cardMst.character_mst_id, voiceId, "sv_" );
				
				float tmpVolume = PlayerPrefs.GetFloat( "ADXSoundVolumeBGM", AdxSoundManager.DEFAULT_VOLUME );
				AdxSoundManager.GetInstance( true ).m_volumeBGM = (tmpVolume < 0.1f)? 0.0f : 0.1f;
			    AdxSoundManager.GetInstance( true ).UpdateVolume();
			    CriAtomExPlayback? tmppa = m_soloVoiceAtomSource.Play();
			    if( tmppa != null ) {
				    // Waits until the playback is removed, then restores the saved BGM volume.
				    while( tmppa.Value.GetStatus() != CriAtomExPlayback.Status.Removed ) {
					    yield return null;
				    }
			    }
			    AdxSoundManager.GetInstance( true ).m_volumeBGM = tmpVolume;
				AdxSoundManager.GetInstance( true ).UpdateVolume();
			}
		}
		yield return null;
	}
}
