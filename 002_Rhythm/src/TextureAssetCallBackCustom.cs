using UnityEngine;

// テクスチャ読み込み & 適用 用クラス
// ※ NGUI の UITexture を用います
public class TextureAssetCallBackCustom {

	public delegate void CallBack( UITexture _tex );
	private UITexture m_tex;
	private CallBack m_extCallBack;

	// 要求元の texture 名
	// 先行する他の読み込みリクエストに
	// 乗っ取られてさらに別のテクスチャを適用してしまわないよう判定するために使用
	private string m_reqestName;

	public TextureAssetCallBackCustom(){
	}

	/// <summary>
	/// 対象のUITextureを取得する
	/// </summary>
	public UITexture GetUITexture(){ return m_tex; }
	/// <summary>
	/// 対象のtextureを取得する
	/// </summary>
	public Texture GetTexture(){ return m_tex.mainTexture; }

	/// <summary>
	/// テクスチャ読み込み申請
	/// </summary>
	/// <param name="_tex">マッピング先のNGUIのUITexture</param>
	/// <param name="_name">assetbundle名 (assetbundleで管理されているtexture名)</param>
	/// <param name="_extCb">コールバック (NULLで省略)</param>
	public void RequestLoad( ref UITexture _tex, string _name, CallBack _extCb = null ){
		// The target, name and callback are overwritten on each call, so only the most recent
		// request's name is compared when a texture arrives.
		m_tex = _tex;
		m_reqestName = _name;
		m_extCallBack = _extCb;

		// assetbundleLoaderにリクエストを送る
		AssetbundleLoader.getInstance().Load( _name, BaseCallBack );
	}


	/// <summary>
	/// 読み込みコールバック情報
	/// </summary>
	public void BaseCallBack( Object _obj ){

		// null の場合 ※ assetbundle取得に失敗したパターン。
		if( _obj == null ){
			Dorbetor.Log.e ("Texture call back : null.");
		}

		// 要求と異なる texture が返ってきた場合は適用しない
		Texture tex = ( Texture )_obj;
		// A texture whose name differs from the latest request belongs to an older request and is
		// dropped. A null result is still applied and clears the texture.
		if(tex != null && m_reqestName != tex.name){
			return;
		}

		// テクスチャ適用
		m_tex.mainTexture = tex;
		
		// 拡張コールバック記入部
		if(m_extCallBack != null)
			m_extCallBack.Invoke(m_tex);
	}


}
