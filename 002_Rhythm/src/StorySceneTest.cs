/*
 * Runs StorySceneMain on its own for testing. Awake finds the "StoryScene" object, deactivates it
 * and registers StorySceneEnd as its end callback. Start launches a coroutine that connects to a
 * debug server, waits for Boot to initialise, loads the CPK version master, binds the common CPKs
 * and then re-registers two voice cue sheets. OnGUI shows the start and debug-bind buttons only
 * after init is done and every CPK is bound. Starting activates the scene with LoadAsset, and
 * push_start hides the buttons until StorySceneEnd clears it.
 */
using UnityEngine;
using System.Collections;

public class StorySceneTest : MenuBase {
    public TextAsset LoadAsset; // Debug利用なのでStoryTestSceneにだけついている

    /// <summary>
    /// Set in Awake; the later calls depend on a "StoryScene" object that carries a StorySceneMain
    /// component.
    /// </summary>
    private StorySceneMain m_StorySceneMain = null;

    /// <summary>
    /// True from the START SCENE press until the end callback; while set, both buttons are hidden.
    /// </summary>
    private bool push_start = false;
    /// <summary>
    /// Never reset, so DEBUG BIND can be used once per run.
    /// </summary>
    private bool debug_bind = false;

    /// <summary>
    /// True while BindDirectory runs, which hides START SCENE during a directory bind.
    /// </summary>
    private bool binding_now = false;

    //デバッグ接続先
    public Boot.IPADDR IPAddrType = Boot.IPADDR.Intra;

    /// <summary>
    /// Each name serves both as the cue sheet key and as the base file name, e.g.
    /// SystemVoice000.acb and SystemVoice000.awb.
    /// </summary>
    private static readonly string SystemVoiceCpkName = "SystemVoice000";
    private static readonly string CollaboVoiceCpkName = "CollaboVoice";

    private void Awake() {
        //シーン取得
        m_StorySceneMain = GameObject.Find ("StoryScene").GetComponent< StorySceneMain >();

        //非アクティブ化
        m_StorySceneMain.gameObject.SetActive (false);

        //終了時のコールバック指定
        m_StorySceneMain.SetSceneEndCallback (StorySceneEnd);

        //Home Backボタン有効
        m_StorySceneMain.EnableMenuBtn(true);
    }

    private void Start() {
        //デバッグ時のみ接続
        StartCoroutine (DebugConnect ());
        // メモリの表示off
        DevMemory.SetVisible(false);
    }

    //! デバッグ用にコネクト
    private IEnumerator DebugConnect() {
        //Boot用
        Boot.DebugServerConnection (IPAddrType);

        //初期化待ち
        while (!Boot.isDoneInit ()) {
            // Polls once per frame until Boot reports that initialisation is done.
            yield return null;
        }

        // これ入れてないと動かない
        MasterManager.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);

        // これ入れてないと動かない
        AdxFileManager.GetInstance( true ).UpdateStageTable();

        // 音声CPKのバインド
        AdxFileManager.GetInstance( true ).BindCpkListMaster( AdxFileManager.STAGE.COMMON );

        // Waits until the binder reports that all CPK files are bound, because the cue sheets
        // below read through that binder.
        while( !AdxFileManager.GetInstance( true ).IsBindCpkFileAll() ){
            yield return new WaitForEndOfFrame();
        }

        // Each sheet is removed before it is added again, and its acb/awb files are read through
        // the shared binder.
        CriAtom.RemoveCueSheet( SystemVoiceCpkName );
        CriAtom.AddCueSheet( SystemVoiceCpkName, SystemVoiceCpkName + ".acb", SystemVoiceCpkName + ".awb", AdxFileManager.GetInstance( true ).GetBinder() );

        CriAtom.RemoveCueSheet( CollaboVoiceCpkName );
        CriAtom.AddCueSheet( CollaboVoiceCpkName, CollaboVoiceCpkName + ".acb", CollaboVoiceCpkName + ".awb", AdxFileManager.GetInstance( true ).GetBinder() );
    }

    public void StorySceneEnd() {
        //終了
        m_StorySceneMain.SetEnd ();

        // Clearing the flag makes the buttons show again, so the scene can be started another
        // time.
        push_start = false;
    }

    private void OnGUI() {
        //ゲームシーン切り替え
        if (Boot.isDoneInit () && binding_now == false && push_start == false && AdxFileManager.GetInstance( true ).IsBindCpkFileAll() ) {
            if (GUI.Button (new Rect (20, 240, 210, 100), "START SCENE")) {
                push_start = true;

                //アクティブ化
                m_StorySceneMain.gameObject.SetActive (true);

                //Home Backボタン有効
                m_StorySceneMain.EnableMenuBtn(true);

                m_StorySceneMain.SetLoadAsset( LoadAsset );
            }
        }

        //デバッグディレクトリ読み込みボタン
        if (Boot.isDoneInit () && debug_bind == false && push_start == false && AdxFileManager.GetInstance( true ).IsBindCpkFileAll() ) {
            if (GUI.Button (new Rect (20, 500, 210, 80), "DEBUG BIND")) {
                debug_bind = true;

                // Points to a DramaDebug directory under the streaming assets path.
                string debug_path = CriWare.streamingAssetsPath + "/DramaDebug";
                StartCoroutine( BindDirectory (debug_path) );
            }
        }
    }

    private IEnumerator BindDirectory(string path) {
        binding_now = true;

        var _binder = AdxFileManager.GetInstance( true ).GetBinder();
        // Binds the directory into the shared binder, with no source binder given.
        var request = CriFsUtility.BindDirectory(_binder, (CriFsBinder)null, path);
        // Yields until the request finishes; binding_now is then cleared whether the bind
        // succeeded or failed.
        yield return request.WaitForDone(this);

        binding_now = false;

        if (request.error == null) {
            // success
            CriFsBinder.SetPriority(request.bindId, 9999);
            Debug.Log("Completed to bind Directory. (path=" + path +")");
        } else {
            // failed
            Debug.LogWarning("Failed to bind Directory. (path=" + path +")");
        }
    }
}
