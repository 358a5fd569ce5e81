/*
 * On Awake, finds the Bg texture under RightAnchor/BoxBtnBase and builds a TextureAssetCallBack
 * for it with a fixed string.
 */
using UnityEngine;

public class TutorialMenuHomeMain : MenuBase {

	void Awake()
	{
		Setting();
	}
	
	private void Setting()
	{
		Transform boxBtnBase = this.transform.SafeFind( "RightAnchor/BoxBtnBase" );
		UITexture backTex = boxBtnBase.SafeFind( "Bg" ).GetSafeComponent<UITexture>();
		TextureAssetCallBack backTexCB = new TextureAssetCallBack( ref backTex,
																	"my_base_button" );
	}
}
