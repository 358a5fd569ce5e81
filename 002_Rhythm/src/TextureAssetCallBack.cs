/*
 * Requests the named asset bundle at construction. In BaseCallBack, the loaded object is put on
 * the UITexture as its main texture, the ready flag is set, and the optional external callback is
 * called. ClearSetTexture detaches the UITexture so that a later callback does nothing.
 */
using UnityEngine;

public class TextureAssetCallBack : AssetCallBackBase {
    public delegate void CallBack(UITexture _tex);

    private UITexture m_tex;
    private CallBack m_extCallBack;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public TextureAssetCallBack(ref UITexture _tex, string _name, CallBack _extCb = null) {
        m_tex = _tex;
        m_assetName = _name;
        m_extCallBack = _extCb;

        AssetbundleLoader.getInstance(false).Load(_name, BaseCallBack);
    }

    public UITexture GetUITexture() {
        return m_tex;
    }

    public void ClearSetTexture() {
        m_tex = null;
    }

    public Texture GetTexture() {
        return m_tex.mainTexture;
    }

    /// <summary>
    /// 基本コールバック処理.
    /// </summary>
    public void BaseCallBack(Object _obj) {
        if (_obj == null)
        {
            Dorbetor.Log.e("Texture call back : null.");
        }

        // After ClearSetTexture, the callback returns here, so m_isReady stays false and the
        // external callback is not called.
        if(m_tex == null)
        {
            // UIを破棄しているのに又ここに来ることがあるぽ.
            return;
        }

        m_tex.mainTexture = (Texture)_obj;

        m_isReady = true;

        if (m_extCallBack != null) {
            m_extCallBack(m_tex);
        }
    }
}
