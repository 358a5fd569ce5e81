using UnityEngine;

/// <summary>
/// Loads an asset bundle by name and hands its main object (a prefab, for example) to the callback.
/// </summary>
public class AssetBundleLoadCallback : AssetCallBackBase
{
	public delegate void CallBack(UnityEngine.Object obj_);

	private AssetBundleLoadCallback.CallBack m_extCallBack;

	public AssetBundleLoadCallback(string name_, AssetBundleLoadCallback.CallBack extCb_ = null)
	{
		this.m_assetName = name_;
		this.m_extCallBack = extCb_;
		AssetbundleLoader.getInstance(false).Load(name_, new AssetbundleLoader.CallBack(this.BaseCallBack));
	}

	public void BaseCallBack(UnityEngine.Object obj_)
	{
		if (obj_ == null)
		{
			Dorbetor.Log.e("AssetBundleLoadCallback : null.");
		}
		this.m_isReady = true;
		if (this.m_extCallBack != null)
		{
			this.m_extCallBack(obj_);
		}
	}
}
