/*
 * Swaps an NGUI face sprite on a character model to match a requested expression, finding the
 * sprite lazily and ignoring a request for the face already shown.
 */
using UnityEngine;

public class IdolFaceCtrl : MonoBehaviour
{
	public enum FACE_TYPE
	{
		NONE,
		NORMAL,
		SMILE,
		SORROW,
		ANGRY,
		SURPRISE,
		SHY
	}

	private UISprite m_faceSpr;

	private IdolFaceCtrl.FACE_TYPE m_nowFace;

	/// <summary>
	/// Indexed by the FACE_TYPE value, so the order must match the enum; NONE and NORMAL share the
	/// same sprite.
	/// </summary>
	private string[] faceSpriteName = new string[]
	{
		"face",
		"face",
		"face_laugh",
		"face_dilemma",
		"face_angry",
		"face_surprise",
		"face_shy"
	};

	private void Start()
	{
		if (this.m_faceSpr == null)
		{
			this.m_faceSpr = base.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>();
			this.m_nowFace = IdolFaceCtrl.FACE_TYPE.NORMAL;
		}
	}

	public void ChangeFace(IdolFaceCtrl.FACE_TYPE type_)
	{
		// Rejects enum values past the end of the name table before any lookup.
		if (this.faceSpriteName.Length <= (int)type_)
		{
			Debug.LogError("unknown sd chara facetype.");
			return;
		}
		if (type_ == this.m_nowFace)
		{
			return;
		}
		if (this.m_faceSpr == null)
		{
			this.m_faceSpr = base.transform.SafeFind("merge/body/head/face").GetSafeComponent<UISprite>();
			this.m_nowFace = IdolFaceCtrl.FACE_TYPE.NORMAL;
		}
		Singleton<YmCmnLib>.GetInstance().ChangeSpriteNGUINoFit(this.m_faceSpr, this.faceSpriteName[(int)type_]);
		this.m_nowFace = type_;
	}
}
