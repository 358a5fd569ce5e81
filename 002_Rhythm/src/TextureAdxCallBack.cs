/*
 * Loads a texture file through AdxFileManager at construction. When it arrives, the texture is
 * placed on the given UITexture, the asset is marked ready, and the UITexture is passed to the
 * optional caller callback.
 */
using UnityEngine;

/// <summary>
/// ADX用のテクスチャコールバック.
/// </summary>
public class TextureAdxCallBack : AssetCallBackBase {
    public delegate void CallBack(UITexture _tex);

    private UITexture m_tex;
    private CallBack m_extCallBack;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public TextureAdxCallBack(ref UITexture _tex, string _name, string _path, CallBack _extCb = null) {
        m_tex = _tex;
        m_assetName = _name;
        m_extCallBack = _extCb;

        AdxFileManager.GetInstance(true).LoadTextureFile(_path, CallBackTexture);
    }

    public UITexture GetUITexture() {
        return m_tex;
    }

    public Texture GetTexture() {
        return m_tex.mainTexture;
    }

    /// <summary>
    /// テクスチャコールバック.
    /// </summary>
    public void CallBackTexture(Texture _obj) {
        // A null texture is only logged here; it is still assigned, and the load still counts as
        // ready.
        if (_obj == null)
        {
            Dorbetor.Log.e("Texture call back : null.");
        }

        m_tex.mainTexture = _obj;

        m_isReady = true;

        if (m_extCallBack != null) {
            m_extCallBack(m_tex);
        }
    }
}
