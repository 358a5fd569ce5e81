using UnityEngine;

/// <summary>
/// Loads an SD character atlas and puts every sprite of the character model on it. The part
/// sprites keep their names, since each character atlas holds the same part names.
/// </summary>
public class AtlasAssetCallbackSDChara : AssetCallBackBase
{
	public delegate void CallBack();

	private GameObject m_target;

	private int m_charaId;

	private AtlasAssetCallbackSDChara.CallBack m_extCallBack;

	public AtlasAssetCallbackSDChara(GameObject target_, int charaId_, string name_, AtlasAssetCallbackSDChara.CallBack extCb_ = null)
	{
		this.m_target = target_;
		this.m_charaId = charaId_;
		this.m_assetName = name_;
		this.m_extCallBack = extCb_;
		AssetbundleLoader.getInstance(false).Load(name_, new AssetbundleLoader.CallBack(this.BaseCallBack));
	}

	public void BaseCallBack(UnityEngine.Object obj_)
	{
		if (obj_ == null)
		{
			Dorbetor.Log.e("AtlasAssetCallbackSDChara : null. chara " + this.m_charaId);
			return;
		}
		// The model may have been destroyed while the atlas was loading.
		if (this.m_target == null)
		{
			return;
		}
		UIAtlas atlas = ((GameObject)obj_).GetSafeComponent<UIAtlas>();
		foreach (UISprite sprite in this.m_target.GetComponentsInChildren<UISprite>(true))
		{
			sprite.atlas = atlas;
		}
		this.m_isReady = true;
		if (this.m_extCallBack != null)
		{
			this.m_extCallBack();
		}
	}
}
