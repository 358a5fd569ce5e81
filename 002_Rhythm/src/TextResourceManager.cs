/*
 * Holds text entries keyed by their type string. Load creates the empty dictionary, LoadCallBack
 * fills it from a list of Data, and GetText returns an entry's text. Load must run before
 * LoadCallBack, since LoadCallBack adds to the dictionary without creating it.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// テキストリソースマネージャ
/// </summary>
public class TextResourceManager : Singleton<TextResourceManager> {

    // テキストデータクラス.
    public class Data {
        public int id;
        public string type;
        public string text;

        public Data() {
            id = 0;
            type = "no";
            text = "no";
        }
    }

    // データ辞書
    private Dictionary<string, Data> m_dataDict;

    public string GetText(string _type) {
        if (m_dataDict != null && m_dataDict.Count > 0) {
            // Only a null or empty dictionary takes the logged fallback. A type missing from a
            // filled dictionary throws KeyNotFoundException from the indexer.
            return m_dataDict[_type].text;
        } else {
            Dorbetor.Log.e("Text Resource is not received.");
            return string.Empty;
        }
    }

    /// <summary>
    /// 外部からのロード [サーバに投げてリソースを仕分ける].
    /// </summary>
    public void Load() {
        if (m_dataDict == null) {
            m_dataDict = new Dictionary<string, Data>();
            Dorbetor.Log.i("Request lang_text_jp.");
        }
    }

    /// <summary>
    /// ロード後のコールバック処理.
    /// </summary>
    public void LoadCallBack( List<Data> _res ){

        for (int i = 0; i < _res.Count; i++) {

            Data param = new Data();

            param.id = _res[i].id;
            param.type = _res[i].type;
            param.text = _res[i].text;

            // Dictionary.Add throws on a type that is already present, so each type may appear
            // only once across all callbacks.
            m_dataDict.Add( param.type, param );
            Dorbetor.Log.i("Add TextResource :" + param.type);
        }

        Dorbetor.Log.i("TextResource dictionary Loaded.");
    }
}
