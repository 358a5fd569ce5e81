/*
 * Loads and places a character model under this object and swaps its face sprite. Awake takes the
 * model id from the player's leader character when a theatre controller exists, or from the
 * visited friend's data otherwise. ChangeIdolModel destroys any previous model and instantiates
 * the prefab for the id. It sets the atlas, resets the transform with optional mirroring, caches
 * the face sprite and hands itself to an IdolCommentCtrl. ChangeFace maps a FACE_TYPE to a sprite
 * name by its index.
 */
using UnityEngine;

public class IdolCtrl : MonoBehaviour
{
	public enum FACE_TYPE
	{
		NONE,
		NORMAL,
		SMILE,
		SORROW,
		ANGRY,
		SURPRISE,
		SHY,
	}
	/// <summary>
	/// When left unset, the comment controller is taken from the theatre controller.
	/// </summary>
	public IdolCommentCtrl idolCommentCtrl;

	private GameObject m_idol;
	private GameObject m_idol2;
	int m_idolModelId;
	private UISprite m_faceSpr;
	private FACE_TYPE m_nowFace;
	/// <summary>
	/// Index 0 is empty so that a character id indexes the table directly.
	/// </summary>
	static public string[] idolResourcePath = new string[]{
															string.Empty,
															"DORVELIO/SDIdol/sd_chr_00",
															"DORVELIO/SDIdol/sd_chr_01",
															"DORVELIO/SDIdol/sd_chr_02",
															"DORVELIO/SDIdol/sd_chr_03",
															"DORVELIO/SDIdol/sd_chr_04",
															"DORVELIO/SDIdol/sd_chr_05",
															"DORVELIO/SDIdol/sd_chr_06"
														};
	/// <summary>
	/// Ordered like FACE_TYPE; NONE and NORMAL share the same sprite.
	/// </summary>
	private string[] faceSpriteName = new string[]{
														"face",
														"face",
														"face_laugh",
														"face_dilemma",
														"face_angry",
														"face_surprise",
														"face_shy"
													};
	private int m_charaId;
	private string m_extName;
	private IdolCommentCtrl m_idolCommentCtrl;
	private GameObject m_tmpAsset;
	private bool m_isFlip;

	public void ChangeIdolModel( int id_, bool isFlip_ = false, string ext_ = "" ) 
	{
		//前のモデル削除
		if(m_idol != null){
			GameObject.Destroy(m_idol);
		}

		// Out-of-range ids are replaced by a random leader character id.
		if ( id_ >= idolResourcePath.Length ) {
			id_ = Singleton< DORVELIOCmnLib >.GetInstance().GetRandomReaderCharacterId();
		}
		m_charaId = id_;
		m_extName = ext_;
		m_isFlip = isFlip_;

		//Prehubを読み込み
		GameObject hubAsset = (GameObject)Resources.Load( idolResourcePath[ id_ ] );
		m_idol = (GameObject)GameObject.Instantiate( hubAsset );
		// The object is named after the third path segment, for example "sd_chr_00" for id 1.
		m_idol.transform.name = idolResourcePath[ id_ ].Split('/')[2];
		SDCharaAtlasSetting atlasCtrl = m_idol.transform.GetSafeComponent< SDCharaAtlasSetting >();
		atlasCtrl.SettingAtlas( id_, ext_ );

		m_idol.transform.parent = this.transform;
		m_idol.transform.localPosition = Vector3.zero;
		// Mirroring is done with a negative x scale.
		m_idol.transform.localScale = m_isFlip ? new Vector3( -1,1,1 ) : Vector3.one;
		m_idol.transform.localRotation = Quaternion.Euler( new Vector3( 0, 0, 0 ) );

		//Spriteを取ってくる
		m_faceSpr = m_idol.transform.SafeFind( "merge/body/head/face" ).GetSafeComponent<UISprite>();
		// The face is tracked as NORMAL for the new model.
		m_nowFace = FACE_TYPE.NORMAL;

		//コメント
		if ( idolCommentCtrl == null )
		{
			m_idolCommentCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetIdolCommentCtrl();
		}
		else
		{
			m_idolCommentCtrl = idolCommentCtrl;
		}

		// IdolCommentCtrl.Setting acts only on its first call.
		m_idolCommentCtrl.Setting( this );
	}

	private void OnFinishedCharaAssetLoad() 
	{
	}

	private void Awake() 
	{
		string ext = string.Empty;

		if ( Singleton<TheaterComponent>.GetInstance().theatreCtrl != null ) {
			m_idolModelId = Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter;
		}
		else {
			m_idolModelId = TheatreController.GetFriendTheaterData().friendData.LeaderCharacter;
		}
		ChangeIdolModel(m_idolModelId, false, ext);
	}

	public int GetSdCharaId()
	{
		return m_charaId;
	}

	public FACE_TYPE GetFaceTypeNow()
	{
		return m_nowFace;
	}

	public void ChangeFace( FACE_TYPE type_ )
	{
		// Values past the sprite table log an error and leave the face unchanged.
		if ( faceSpriteName.Length <= ( int )type_ ) {
			Debug.LogError( "unknown sd chara facetype." );
			return;
		}

		// Asking for the current face again does nothing.
		if ( type_ == m_nowFace ) {
			return;
		}

		Singleton< YmCmnLib >.GetInstance().ChangeSpriteNGUINoFit( m_faceSpr, faceSpriteName[ ( int )type_ ] );
		m_nowFace = type_;
	}


	public void OnClickIdol()
	{
	}
}
