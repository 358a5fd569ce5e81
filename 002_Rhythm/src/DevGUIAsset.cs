/*
 * Draws a debug overlay with buttons for a forced reboot and a jump to HOME, each behind a
 * confirmation dialog. It lists asset bundle keys still loading and already loaded, shows the
 * loader's debug log, and offers a cache-clear button. It also prints the server time and the boot
 * URLs. The asset panels, cache button and info text are skipped while the loader returns null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// Debug表示用
public class DevGUIAsset : MonoBehaviour
{
    /// <summary>
    /// True after the cache has been cleaned since the last enable; it switches the button label to
    /// "Done".
    /// </summary>
    bool clean = false;

    void OnEnable()
    {
        clean = false;
    }

    void Update()
    {
    }

    void OnGUI()
    {
        GUI.matrix = DevGUI.GetScreenFitGUIMatrix();

        GUIStyle textArea_style = new GUIStyle(GUI.skin.textArea);
        textArea_style.fontSize = 20;

        if( GUI.Button(new Rect(1036, 10, 80, 40), "REBOOT") )
        {
            SystemDialogController.GetInstance().Open("debug","要為測試強制重新啟動嗎？");
            // Only the confirm button gets an action; the cancel button is passed null.
            SystemDialogController.GetInstance().SetBtn("取消", null, "重新啟動", delegate() {
                RequestManager.GetInstance().SetSceneBoot(); });
        }

        if( GUI.Button(new Rect(1036, 70, 80, 40), "GoHOME") )
        {
            SystemDialogController.GetInstance().Open("debug","要為測試轉移至HOME嗎？");
            SystemDialogController.GetInstance().SetBtn("取消", null, "往HOME", delegate() {
                RequestManager.GetInstance().SetSceneMenuTop(); });
        }

        // Returning here still leaves the reboot and home buttons drawn.
        if( AssetbundleLoader.getInstance(true) == null )
        {
            return;
        }

        Dictionary<string, List<AssetbundleLoader.CallBack>>    loading = AssetbundleLoader.getInstance(false).getLoadingDict();
        Dictionary<string, UnityEngine.Object>                  prefabs = AssetbundleLoader.getInstance(false).getPrefabsDict();
        string debug_log = AssetbundleLoader.getInstance(false).getDebugLog();

        // Rows are 20 high in a column at x=650; with two loading keys, they sit at 120 and 140,
        // "loaded" at 180, and loaded keys start at 200.
        int     xx = 650;
        int     yy = 100;
        int     w = 300;
        int     h = 20;

        GUI.TextField( new Rect( xx, yy, w, h ), string.Format( "loading..." ) );
        yy += h;

        foreach( KeyValuePair<string, List<AssetbundleLoader.CallBack>> prefab in loading )
        {
            GUI.TextField( new Rect( xx, yy, w, h ), string.Format( "{0}" , prefab.Key ) );
            yy += h;
        }
        yy += h;
        GUI.TextField( new Rect( xx, yy, w, h ), string.Format( "loaded" ) );

        yy += h;
        foreach( KeyValuePair<string, UnityEngine.Object> prefab in prefabs )
        {
            GUI.TextField( new Rect( xx, yy, w, h ), string.Format( "{0}" , prefab.Key ) );
            yy += h;
        }

        xx = 10;
        yy = 0;
        w = 600;
        h = 500;
        GUI.TextArea( new Rect( xx, yy, w, h ), debug_log );

        xx = 650;
        yy = 10;
        w = 60;
        h = 60;
        bool result = GUI.Button( new Rect( xx, yy, w, h ), clean ? "Done" : "Clean" );
        if( result == true )
        {
            bool caching_clean_result = Caching.CleanCache();
            if( caching_clean_result == false )
            {
                Debug.LogWarning( "Caching.CleanCache:Failed" );
            }
            // The label becomes "Done" even if CleanCache reported failure.
            clean = true;
        }

        string base_url = string.Empty;
        string adx_url = string.Empty;
        string assetbundle_url = string.Empty;
        // Null URLs become empty strings so the text shows blanks; ip_addr is passed as is.
        if( Boot.base_url != null ) 
        {
            base_url = Boot.base_url;
        }
        if( Boot.adx_url != null ) 
        {
            adx_url = Boot.adx_url;
        }
        if( Boot.assetbundle_url != null ) 
        {
            assetbundle_url = Boot.assetbundle_url;
        }

        string unixtime = string.Empty;
        // Time appears only once playerBasic exists; fields are not zero-padded, so five minutes
        // shows as "5分".
        if( Singleton<UserStatus>.GetInstance().playerBasic != null )
        {
			DateTime dt = Utility.UnixTime2LocalDateTime( Singleton<UserStatus>.GetInstance().playerBasic.now() );
            unixtime = 
                dt.Year.ToString() + "年" +
                dt.Month.ToString() + "月" +
                dt.Day.ToString() + "日" +
                dt.Hour.ToString() + "時" +
                dt.Minute.ToString() + "分" +
                dt.Second.ToString() + "秒";
        }
        string text = string.Format( "{0}\n ip {1}\n base {2}\n adx {3}\n asset {4}" , 
                        unixtime ,
                        Boot.ip_addr , 
                        base_url ,
                        adx_url ,
                        assetbundle_url );
        GUI.TextArea( new Rect(10, 500, 600, 140), text, textArea_style );
    }
}
