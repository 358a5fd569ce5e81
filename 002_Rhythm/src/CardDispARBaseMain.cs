/*
 * Shows one card's cut-in picture, which the user can drag, scale and rotate with a handle and
 * darken with a slider. SetCardData swaps the passed card for the user's pictorial-table record of
 * the same mstId, and Open resets the picture, hides it behind a loading icon and requests the
 * image. Each frame, Update turns the handle's offset from the base point (200,200) into the
 * picture's scale, clamped to 0.5–2, and its z rotation, and tints the picture grey by the slider
 * value. InRangeMoveBtn moves the handle back onto that clamped radius along the current rotation.
 */
using UnityEngine;


public class CardDispARBaseMain : MonoBehaviour
{
	CardData				m_tgtCardData;

	/// <summary>
	/// 立ち絵のテクスチャ
	/// </summary>
	public UITexture			m_charaTexture;
	/// <summary>
	/// 絵のドラッグオブジェクト
	/// </summary>
	public UIDragObject			charaDragObject;
	/// <summary>
	/// 絵の拡大縮小ドラッグオブジェクト
	/// </summary>
	public GameObject			charaMoveBtn;
	/// <summary>
	/// 絵の拡大縮小ドラッグオブジェクトの整地位置オブジェクト(charaMoveBtnをこの座標に固定する)
	/// </summary>
	public GameObject			charaMoveBtnReration;

	/// <summary>
	/// 明度調整スライダー
	/// </summary>
	public UIScrollBar			charaBrightness;

	/// <summary>
	/// 枠線
	/// </summary>
	public Draw2DLine			charaFrameLine;

	private TextureAssetCallBack texCb;



	public void SetCardData ( CardData data_ )
	{
		m_tgtCardData = (CardData)Singleton<UserStatus> .GetInstance().cardPictorialTable[data_.mstId];
	}

	public void Open()
	{
		gameObject.SetActive ( true );
		ResetCharaPos();
		m_charaTexture.mainTexture = null;
		m_charaTexture.enabled = false;
		Transform ic = m_charaTexture.transform.FindChild("LoadingIcon");
		if ( ic != null )
		{
			ic.gameObject.SetActive(true);
		}
		// The texture stays disabled until OnFinishedLoadTex hides the loading icon and enables
		// it.
		new TextureAssetCallBack ( ref m_charaTexture, m_tgtCardData.fileCutin, OnFinishedLoadTex );

		m_tgtCardData.GetMasterCopyrightName();
	}
	public void Close()
	{
		gameObject.SetActive ( false );
	}

	private void OnFinishedLoadTex( UITexture tex_ )
	{
		Transform ic = tex_.transform.FindChild("LoadingIcon");	
		if ( ic != null )
		{
			ic.gameObject.SetActive(false);
		}	
		tex_.enabled = true;
	}


	public void ResetCharaPos()
	{
		charaDragObject.transform.localPosition = Vector3 .zero;
		charaDragObject.transform.localScale    = Vector3 .one;
		charaDragObject.transform.localEulerAngles = Vector3 .zero;
		// The anchor object follows the picture centre so the handle can be placed relative to it.
		charaMoveBtnReration.transform.localPosition = charaDragObject.transform.localPosition;
		// Base handle point: Update reads (200,200) as scale 1 and rotation 0, so this matches the
		// reset transform above.
		charaMoveBtn.transform.localPosition    = new Vector3 ( 200, 200, 0 );
		charaBrightness.value = 1.0f;
		m_charaTexture.color = Color.white;

		InactiveCharaFrameLine ();
	}

	/// <summary>
	/// charaMoveBtnを複製する仕組みを使わないと、カード画像を移動した時に、拡大ボタンを捕まえられなくなるので、その処理用。
	/// カード画像が2倍以上2分の1以下に大きいか小さいかの場合、ボタンをずらす
	/// </summary>
	public void InRangeMoveBtn()
	{
		Vector3 bscPos = new Vector3( 200, 200, 0 );							// ドラッグボタンの始点
		Vector3 afPos = charaMoveBtn.transform.localPosition;

		float bscLen = bscPos.magnitude;	
		float afLen = afPos.magnitude;

		// Example: a handle at (600,600) gives ratio 3, clamped to 2, so the handle lands at
		// (400,400) rotated by the picture's angle.
		float lenRate = afLen / bscLen;
		if ( lenRate > 2.0f )
		{
			lenRate =  2.0f;
		}
		if ( lenRate < 0.5f  )
		{
			lenRate =  0.5f;
		}

		float oldRot = charaDragObject.transform.localEulerAngles.z;

		bscPos = bscPos * lenRate;
		// Quaternion.Euler turns counterclockwise, the same way Update's diffRot rotates the
		// picture, so the handle stays on its corner.
		bscPos = Quaternion.Euler ( 0f, 0f, oldRot ) * bscPos;

		charaMoveBtn.transform.localPosition = new Vector3( bscPos.x, bscPos.y, 0 );
	}

	public void ActiveCharaFrameLine()
	{
		charaFrameLine.color = new Color32(10,255,0,180);	
	}
	public void InactiveCharaFrameLine()
	{
		charaFrameLine.color = new Color32(255,255,255,120);
	}




	// Update is called once per frame
	void Update () 
	{

		// Re-pins the anchor to the picture centre every frame, since the picture may have been
		// dragged.
		charaMoveBtnReration.transform.localPosition = charaDragObject.transform.localPosition;

		Vector3 bscPos = new Vector3( 200, 200, 0 );							// ドラッグボタンの始点
		Vector3 oldPos = charaDragObject.transform.localPosition;				// 変更前の描画物の座標　重心
		Vector3 afPos = charaMoveBtn.transform.localPosition;					// 変更後の座標

		float bscLen = bscPos.magnitude;	
		float afLen = afPos.magnitude;

		// Example: a handle at (50,50) gives ratio 0.25, clamped to a scale of 0.5.
		float lenRate = afLen / bscLen;
		if ( lenRate > 2.0f )
		{
			lenRate =  2.0f;
		}
		if ( lenRate < 0.5f  )
		{
			lenRate =  0.5f;
		}
		charaDragObject.transform.localScale = new Vector3 ( lenRate, lenRate, 1 );

		Vector3 oldV =  bscPos;
		// Atan2(x, y) measures the angle clockwise from +y, which is 45° for the base point. A
		// handle at (0,283) gives 0°, so diffRot is 45 and the picture turns 45° counterclockwise,
		// following the handle.
		float oldRot = Mathf.Atan2( oldV.x, oldV.y) * Mathf.Rad2Deg ;
		Vector3 afV = afPos;
		float afRot = Mathf.Atan2( afV.x, afV.y) * Mathf.Rad2Deg ;
		float diffRot = (oldRot - afRot);
		charaDragObject.transform.localEulerAngles = new Vector3 ( 0f, 0f, diffRot );

		float brightness = charaBrightness.value;
		// The slider value multiplies RGB equally with alpha kept at 1: 1 leaves the picture
		// unchanged, 0 makes it black.
		m_charaTexture.color = new Color( brightness, brightness, brightness, 1);
	}
}
