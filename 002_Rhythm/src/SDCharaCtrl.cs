/*
 * Keeps one SD character model under this transform and swaps its face sprite. ChangeIdolModel
 * destroys the current instance, then instantiates either a prefab preloaded by CreateReserveModel
 * or the Resources path for the id, and caches the model's face sprite. ChangeFace then sets that
 * sprite by FACE_TYPE index.
 */
using UnityEngine;

public class SDCharaCtrl : MonoBehaviour
{
	/// <summary>
	/// Each value indexes faceSpriteName, where NONE and NORMAL both use "face".
	/// </summary>
	public enum FACE_TYPE
	{
		NONE = 0,
		NORMAL,
		SMILE,
		SORROW,
		ANGRY,
		SURPRISE,
		SHY,
	}

	//	アイドルズの名前
	public static string[] idolResourcePath = 
	{
		string.Empty,
		"DORVELIO/SDIdol/sd_chr_00", "DORVELIO/SDIdol/sd_chr_01", "DORVELIO/SDIdol/sd_chr_02", "DORVELIO/SDIdol/sd_chr_03",
		"DORVELIO/SDIdol/sd_chr_04", "DORVELIO/SDIdol/sd_chr_05", "DORVELIO/SDIdol/sd_chr_06", 
	};
	//	アイドルを今読んでいるか
	private GameObject m_idol = null;

	private int m_idolModelId = 0;

	//	顔の名前
	private string[] faceSpriteName = 
	{
		"face","face","face_laugh","face_dilemma","face_angry","face_surprise","face_shy"
	};
	
	//	顔の形
	private UISprite m_faceSpr = null;

	//	今の顔モデルの名前
	private FACE_TYPE m_nowFace = FACE_TYPE.NONE;

	private int m_charaId = 0;

	/// <summary>
	/// Prefab preloaded by CreateReserveModel; the next model change uses it once, whatever id is
	/// passed.
	/// </summary>
	private GameObject m_reserveModel = null;

	/// <summary>
	/// SDアイドル変換
	/// </summary>
	/// <param name="id_">アイドルId</param>
	public void ChangeIdolModel( int id_, bool isFlip_ = false )
	{
		// A repeated id skips reloading; DestroyModel resets the id to 0, so the next change after
		// a close always reloads.
		if( m_charaId == id_ ) { return; }

		DestroyModel();

		m_charaId = id_;

		if( id_ >= idolResourcePath.Length )
		{	//	キャラの存在保障
			// Range with int bounds excludes the maximum, so with 8 paths an out-of-range id
			// becomes a random 1 to 7, while m_charaId keeps the requested id.
			id_ = UnityEngine.Random.Range( 1, idolResourcePath.Length );
		}

		GameObject original = null;
		if( m_reserveModel == null )
		{
			original = ( GameObject )Resources.Load( idolResourcePath[ id_ ] );
		}
		else
		{
			original = m_reserveModel;
			m_reserveModel = null;
		}

		//	読み込みって無駄に時間かかる
		m_idol = ( GameObject )Instantiate( original );

		//	各自テクスチャセット
		m_idol.transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas( id_, string.Empty );

		m_idol.transform.parent = transform;
		m_idol.transform.localPosition = Vector3.zero;
		// A flip mirrors the model on the x axis.
		m_idol.transform.localScale = isFlip_ ? new Vector3( -1, 1, 1 ) : Vector3.one;
		m_idol.transform.localRotation = Quaternion.Euler(new Vector3(0,0,0));

		//	今の顔設定
		m_faceSpr = m_idol.transform.SafeFind( "merge/body/head/face" ).GetSafeComponent<UISprite>();
		// A new model counts as NORMAL, so a following ChangeFace(NORMAL) changes nothing.
		m_nowFace = FACE_TYPE.NORMAL;
	}

	public bool IsCreateModel()
	{
		return m_idol != null ? true : false;
	}

	public void CreateReserveModel( int id_ )
	{
		m_reserveModel = ( GameObject )Resources.Load( idolResourcePath [ id_ ] );
	}

	public void DestroyModel()
	{
		if( m_idol != null )
		{
			Destroy( m_idol );
		}
		m_charaId = 0;
	}

	public int GetSdCharaId()
	{
		return m_charaId;
	}
	/// <summary>
	/// 顔取得
	/// </summary>
	/// <returns></returns>
	public FACE_TYPE GetFaceTypeNow()
	{
		return m_nowFace;
	}
	/// <summary>
	/// 顔変換
	/// </summary>
	/// <param name="type_">顔の種類</param>
	public void ChangeFace( FACE_TYPE type_ )
	{
		//	顔の数を超えている
		if( faceSpriteName.Length <= ( int )type_ )
		{
			// Values past the end of the face names are rejected with an error log.
			Debug.LogError( "unknown sd chara facetype." );
			return;
		}
		//	現在の顔と変えたい顔が同じであれば別に着替えなくていい
		if( type_ == m_nowFace ) { return; }

		//	顔の画像名をセット。顔の種類の数だけセットしておくと良し
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit( m_faceSpr, faceSpriteName[( int )type_] );

		//	今の顔を記録
		m_nowFace = type_;
	}
}
