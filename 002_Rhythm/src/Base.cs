using UnityEngine;


public class Base : MonoBehaviour {
 
    // =========================================
    // 処理中断API = Assert
    //  ことのほか　Mobile環境ではExceptionのハンドリングが上手く動かず
    //  エラーに気付くのが遅れてしまう状況が多いため　独自で実装
    //  利用用途は　不正状態実行時にゲーム全体を中断させること
    //  そういったケースはGameObject.Destroy(this)で回避できないため
    //  基底クラスで定義する
    // =========================================
     #if DEBUG
    	[System.Diagnostics.Conditional("DEBUG")]
    #endif
	protected static void Assert(bool _isCond, string _msg) {
		if(!_isCond) {
            Dorbetor.Log.e(_msg);
        	throw (new System.Exception());
		}
    }

    public static void SafeDestroy<T>(ref T _obj) where T : MonoBehaviour {
        if (_obj != null) {
            Destroy (_obj);
            _obj = null;
        }
    }
    
    // =========================================
    // END
    // =========================================
}
