/*
 * Both methods look up the Camera on this object at each call, so the object must carry one; a
 * setting stays until the other method is called.
 */
using UnityEngine;

//====================================================================================
// レターボックスのマスク用カメラ
//------------------------------------------------------------------------------------
// 画面外の余白を塗りつぶすか（色クリア）、前のカメラの絵を残すか（深度クリア）を切り替える。
//====================================================================================
public class LetterBoxMask : MonoBehaviour
{
	public void SetClearFlagColor()
	{
		GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
	}

	public void SetClearFlagDepth()
	{
		GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
	}
}
