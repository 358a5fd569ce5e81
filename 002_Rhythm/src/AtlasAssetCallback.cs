/*
 * Requests an asset bundle by name when constructed. When the loader calls BaseCallBack, the
 * result is applied to a UISprite or a UIAtlas field. The object is then marked ready, and the
 * loaded object goes to an optional extra callback.
 */
using System;
using UnityEngine;

public class AtlasAssetCallback : AssetCallBackBase
{
	public delegate void CallBack(UnityEngine.Object obj_);

	private UISprite m_sprite;

	private UIAtlas m_atlas;

	private AtlasAssetCallback.CallBack m_extCallBack;

	public AtlasAssetCallback(ref UISprite sprite_, string name_, AtlasAssetCallback.CallBack extCb_ = null)
	{
		this.m_sprite = sprite_;
		this.m_atlas = null;
		this.m_assetName = name_;
		this.m_extCallBack = extCb_;
		AssetbundleLoader.getInstance(false).Load(name_, new AssetbundleLoader.CallBack(this.BaseCallBack));
	}

	public AtlasAssetCallback(ref UIAtlas atlas_, string name_, AtlasAssetCallback.CallBack extCb_ = null)
	{
		this.m_atlas = atlas_;
		this.m_sprite = null;
		this.m_assetName = name_;
		this.m_extCallBack = extCb_;
		AssetbundleLoader.getInstance(false).Load(name_, new AssetbundleLoader.CallBack(this.BaseCallBack));
	}

	public void BaseCallBack(UnityEngine.Object obj_)
	{
		if (obj_ == null)
		{
			// Logging does not stop the method, so a null result still marks the object ready and
			// reaches the extra callback.
			Dorbetor.Log.e("AtlasAssetCallBack : null.");
		}
		if (this.m_sprite != null && obj_ != null)
		{
			GameObject gameObject = (GameObject)obj_;
			UIAtlas safeComponent = gameObject.GetSafeComponent<UIAtlas>();
			// Keeps the sprite name up to its first underscore and adds the asset name's text
			// after its first underscore. For example, sprite "icon_a" and asset "atlas_b" give
			// "icon_b". The asset name must contain an underscore.
			string spriteName = this.m_sprite.spriteName.Split(new char[]
			{
				"_"[0]
			})[0];
			this.m_sprite.atlas = safeComponent;
			this.m_sprite.spriteName = spriteName + "_" + this.m_assetName.Split(new char[]
			{
				"_"[0]
			})[1];
		}
		else if (this.m_atlas != null)
		{
			this.m_atlas = (obj_ as UIAtlas);
		}
		// Set even when nothing loaded, so being ready does not mean the load succeeded.
		this.m_isReady = true;
		if (this.m_extCallBack != null)
		{
			this.m_extCallBack(obj_);
		}
	}
}
