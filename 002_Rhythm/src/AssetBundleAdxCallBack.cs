/*
 * Requests an asset bundle from AdxFileManager and records it when the callback arrives, setting
 * the inherited ready flag and forwarding the bundle to an optional caller callback.
 */
using UnityEngine;

public class AssetBundleAdxCallBack : AssetCallBackBase {

	public delegate void CallBack(AssetBundle _obj);

	private AssetBundle  m_obj;

	private CallBack	 m_extCallBack;

	public AssetBundleAdxCallBack(ref AssetBundle _obj, string _name, string _path, CallBack _extCb = null) {
		m_obj      = _obj;
		m_assetName = _name;
		m_extCallBack = _extCb;
		AdxFileManager.GetInstance(true).LoadAssetBundleFile(_path, CallBackAssetBundle);
	}

	public AssetBundle GetAssetBundle() { return m_obj; }
	
	/// <summary>
	/// AssetBundleが読み込んだAssetBundleを返すコールバック用メソッド
	/// </summary>
	/// <param name="_obj">Asset bundle.</param>
	public void CallBackAssetBundle( AssetBundle _obj) {
		// A null bundle is logged but still stored, marked ready and forwarded.
		if (_obj == null) {
            Dorbetor.Log.e("AssetBundle call back : null.");
		}

		m_obj = _obj;
		m_isReady = true;
		
        if (m_extCallBack != null) {
            m_extCallBack(m_obj);
        }
	}
}

/// <summary>
/// Holds the ready flag and asset name shared by load-callback holders.
/// </summary>
public class AssetCallBackBase {
	protected bool	   m_isReady;
	public    bool 	   IsReady { get { return m_isReady; } }        /// AssetBundleの読み込みが完了しているか

    protected string   m_assetName;
    public    string   AssetName { get { return m_assetName; } }        /// Assetの名前
}
