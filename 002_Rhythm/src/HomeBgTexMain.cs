/*
 * Hides the attached UITexture in Awake and enables it again once its texture asset has finished
 * loading.
 */
using UnityEngine;

public class HomeBgTexMain : SystemCtrlBase
{
	
	private void Awake()
    {
        UITexture tex = transform.GetSafeComponent<UITexture>();
        tex.enabled = false;
        new TextureAssetCallBack(ref tex, "cmn_bg_musical", OnFinishedLoadTex);
    }

    private void OnFinishedLoadTex(UITexture tex_)
    {
        tex_.enabled = true;
    }
}
