/*
 * Loads a text file through AdxFileManager. When it arrives, the string is stored for GetTxt, the
 * load is marked ready, and the string is forwarded to the optional callback.
 */
using UnityEngine;

public class TxtAdxCallBack : AssetCallBackBase {
    public delegate void CallBack(string _txt);

    private string m_txt;
    private CallBack m_extCallBack;

    /// <summary>
    /// コンストラクタ.
    /// </summary>
    public TxtAdxCallBack(ref string _txt, string _name, string _path, CallBack _extCb = null) {
        // Only the current value is copied. The loaded string later replaces m_txt but does not
        // reach the caller's ref variable.
        m_txt = _txt;
        m_assetName = _name;
        m_extCallBack = _extCb;

        AdxFileManager.GetInstance(true).LoadTextFile(_path, CallBackTxt);
    }

    public string GetTxt() {
        return m_txt;
    }

    /// <summary>
    /// テキストコールバック.
    /// </summary>
    public void CallBackTxt(string _obj) {
        if (_obj == null)
        {
            Dorbetor.Log.e("Texture call back : null.");
        }

        m_txt = _obj;

        m_isReady = true;

        if (m_extCallBack != null) {
            m_extCallBack(m_txt);
        }
    }
}
