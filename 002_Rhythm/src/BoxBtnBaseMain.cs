using UnityEngine;

/// <summary>
/// 白枠ボタン
/// </summary>
public class BoxBtnBaseMain : SystemCtrlBase {

	//===================================
	// unity関数
	//===================================
	/// <summary>
	/// アウェイク
	/// </summary>
	void Awake()
	{
		// これ飾り
		UITexture cast = transform.SafeFind("Bg").GetSafeComponent<UITexture>();
		// The texture is loaded asynchronously with no completion callback.
		new TextureAssetCallBack(ref cast , "my_base_button", null);
        
	}
}
