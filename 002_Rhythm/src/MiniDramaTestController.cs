/*
 * Test scene controller for mini dramas. On init it builds the drama list from a text file and
 * hands itself to the scene's MiniDramaTestBaseMain, which reads TgtList. Before the scene main
 * starts, it requests player and theatre data and overrides two ranking values. It then waits in a
 * coroutine until the common CPK audio files are bound.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

public class MiniDramaTestController : SceneCtrlBase
{
    public AdxSoundManager m_adxMngr;
    private List<SdCommercialData> m_tgtList = null;
    public List<SdCommercialData> TgtList { get { return m_tgtList; } }


#region scene

    protected override void OnInitScene()
    {
        // 一回遊んだら捨てる方式。
        m_tgtList = null;
        // m_tgtList was just cleared, so every init rebuilds the list from the file.
        if ( m_tgtList == null || m_tgtList.Count == 0 )
        {
            SetTargetListFromFile( ref m_tgtList );
        }
        SceneMainComponent<MiniDramaTestBaseMain>().SetSceneCtrl( this );
    }

    protected override void OnRequestScene()
    {
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( false, true, true );
        MonoSingleton<RequestManager>.GetInstance().RequestPlayerState( false, true, true, true );
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar( true, true, true );
        MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData( 0, false, true, true );
    }

    protected override void OnFinishedRequestScene()
    {
        // Fixed ranking values written over the player state after the requests finish.
        Singleton<UserStatus>.GetInstance().playerState.eventRankingRank = 151874;
        Singleton<UserStatus>.GetInstance().playerState.eventRankingPrevRank = 1;
         Coroutine( DebugConnect, OnFinishedDebugConnect );
    }

    /// <summary>
    /// Started by Coroutine() together with OnFinishedDebugConnect, which starts the scene main, so
    /// the scene main is started only after the CPK files are bound and the voice data is updated.
    /// </summary>
    private IEnumerator DebugConnect( object value_ )
    {
        // CPKファイルのバージョン取得
        MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode( MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false );

        // CPKファイルリスト情報を更新
        AdxFileManager.GetInstance( true ).UpdateStageTable();

        // 必要なCPKファイルとバインドする
        AdxFileManager.GetInstance( true ).BindCpkListMaster( AdxFileManager.STAGE.COMMON );

        // CPKファイルのバインドが完了するまでウエイト
        while ( !AdxFileManager.GetInstance( true ).IsBindCpkFileAll() )
        {
            // Polls once per frame until every bound CPK file is ready.
            yield return new WaitForEndOfFrame();
        }

        m_adxMngr.UpdateVoiceData();

        Debug.Log( "CPK Bind Finished." );
    }

    private void OnFinishedDebugConnect()
    {
        StartSceneMain();
    }

#endregion scene

    // テキストファイル読み込みで台本データ作成しちゃう版
    public static void SetTargetListFromFile( ref List<SdCommercialData> tgtList_ )
    {
        // Reads every line of the UTF-8 text file into the script_list of a single
        // SdCommercialData with master_id 0, so the resulting list always has exactly one entry.
        // An empty file gives one entry with no lines. The ref argument is replaced with the new
        // list.
        var fi = new FileInfo( Application.dataPath + "/User/LorviDor/Script/MiniDrama/Test/TestMiniDramaScript.txt" );
        var sr = new StreamReader( fi.OpenRead(), System.Text.Encoding.UTF8 );
        string buf;
        tgtList_ = new List<SdCommercialData>();
        var add_data = new SdCommercialData();
        add_data.master_id = 0;
        add_data.script_list = new List<string>();
        while (true)
        {
            buf = sr.ReadLine();
            if (buf == null)
            {
                break;
            }
            add_data.script_list.Add( buf );
        }
        sr.Close();
        tgtList_.Add( add_data );
    }

}
