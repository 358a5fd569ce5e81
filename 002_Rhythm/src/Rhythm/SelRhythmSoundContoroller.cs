/*
 * Plays one looping sound for the rhythm selection screen through a state machine that advances
 * one step per Update. RequestSound and StopSound only record the wanted file, CPK name and type.
 * In REQUEST_POLLING, Update compares the requested CPK name with the current one; on a change it
 * stops what is playing, unbinds its CPKs and then serves the new request. MUSICAL sounds bind CPK
 * versions taken from master data and play on this component's own CriAtomExPlayer, while BGM is
 * handed to AdxSoundManager without binding. The bound CPK list is static, so a later instance
 * unbinds what an earlier one left bound.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Rhythm
{
  /// <summary>
  /// リズムゲーセレクトのSE操作
  /// </summary>
  public class SelRhythmSoundContoroller : MonoBehaviour
  {
    //-------------------------------------------------------------
    /// <summary>
    /// サウンドタイプ
    /// </summary>
    public enum SOUND_TYPE
    {
      NONE = 0,
      MUSICAL,  //!< 音楽劇音
      BGM,      //!< 普通のBGM
    };
    /// <summary>
    /// 状態
    /// </summary>
    private enum STEP
    {
      NONE = 0,
      INIT,                       //!< 初期化
      REQUEST_POLLING,            //!< リクエスト待ち
      SETUP_BIND,                 //!< バインドサウンドデータのセットアップ
      SETUP_BIND_POLLING,         //!< バインドサウンドデータのセットアップ中
      SETUP_SOUND_FILE,           //!< サウンドファイルのセットアップ
      SETUP_SOUND_FILE_POLLING,   //!< サウンドファイルのセットアップ中
      START_SOUND,                //!< 歌い出し
      STOP_SOUND,                 //!< 音が再生中なので止める
      STOP_SOUND_POLLING,         //!< 止まるの待ち
      SETUP_UNBIND,               //!< アンバインドサウンドデータのセットアップ
      SETUP_UNBIND_POLLING,       //!< アンバインドサウンドデータのセットアップ中
    };
    /// <summary>
    /// Created in the INIT step and released by DisposeSound. Only the MUSICAL path starts playback
    /// through it.
    /// </summary>
    private CriAtomExPlayer m_atom_player;    //!< サウンドプレイヤー
    private CriAtomExPlayback m_playback;     //!< 再生ハンドル

    /// <summary>
    /// Starts at INIT, so the first Update creates the player before any request is handled.
    /// </summary>
    private STEP m_step = STEP.INIT;        //!< 状態
    private STEP m_oldStep = STEP.NONE;

    private string m_requestFileName = string.Empty;  //!< 再生ファイル名
    private string m_requestCpkName = string.Empty;   //!< 再生CPKファイル名
    private SOUND_TYPE m_requestSoundType;            //!< 再生サウンドタイプ

    private string m_currentFileName = string.Empty;
    private string m_currentCpkName = string.Empty;
    private SOUND_TYPE m_currentSoundType;
    /// <summary>
    /// Static, so it outlives a single instance. The INIT step of a new instance unbinds any CPKs
    /// still listed from an earlier one before accepting requests.
    /// </summary>
    private static List<MasterData.CpkVersion> m_currentCpkList = null;

    private bool m_isPlaySound; //!< 再生中か

    private bool m_isPlaySoundFirst;    //!< トリガー的なフラグ

    /// <summary>
    /// 流し始め
    /// </summary>
    public bool isPlaySoundFirst
    {
      // Set true by the first START_SOUND; nothing in this class sets it back to false.
      get { return m_isPlaySoundFirst; }
    }

    /// <summary>
    /// リクエスト受付中？
    /// </summary>
    public bool isRequestPolling
    {
      get {
        // True only while the machine is idle. A request recorded during the stop, bind or prepare
        // steps is picked up once the machine returns here.
        return (m_step == STEP.REQUEST_POLLING);
      }
    }

    /// <summary>
    /// サウンドのリクエスト
    /// </summary>
    /// <param name="_fileName">ファイル名</param>
    /// <param name="_type">サウンドタイプ</param>
    public void RequestSound( string _fileName, SOUND_TYPE _type = SOUND_TYPE.MUSICAL )
    {
      // A later call overwrites an earlier one that Update has not yet acted on, so only the last
      // request before the machine returns to REQUEST_POLLING counts.
      m_requestSoundType = _type;
      // masater dataで指定されたファイル名
      m_requestFileName = _fileName;
      switch( _type )
      {
      case SOUND_TYPE.BGM:
        // BGMのCPK名はそのもの
        m_requestCpkName = _fileName;
        break;

      case SOUND_TYPE.MUSICAL:
      default:
        // Uses the same conversion as Update's MUSICAL branch, so the requested and current CPK
        // names compare equal once the request is being served.
        RhythmSoundController.MakeCpkFileName( _fileName, ref m_requestCpkName );
        break;
      }
    }

    /// <summary>
    /// サウンドの停止リクエスト
    /// </summary>
    public void StopSound()
    {
      // Clearing the CPK name makes it differ from the playing one, which drives Update through
      // STOP_SOUND and SETUP_UNBIND. SETUP_UNBIND empties the current name, which then equals the
      // empty request, and the machine stays idle.
      m_requestFileName = string.Empty;
      m_requestCpkName = string.Empty;
      m_requestSoundType = SOUND_TYPE.NONE;
    }

    /// <summary>
    /// 破棄
    /// </summary>
    void OnDestroy()
    {
      DisposeSound();
    }

    /// <summary>
    /// サウンドの破棄
    /// </summary>
    public void DisposeSound()
    {
      // Afterwards the player is null; only the INIT step creates a new one.
      if( m_atom_player != null ) {
        m_atom_player.Dispose();
        m_atom_player = null;
      }
    }

    /// <summary>
    /// 更新
    /// </summary>
    private void Update()
    {
      if( m_oldStep != m_step )
      {
        m_oldStep = m_step;
      }

      switch( m_step )
      {
        // 初期化
      case STEP.INIT:
        m_atom_player = new CriAtomExPlayer( 256, 4 );
        m_atom_player.Loop( true );
        m_atom_player.AttachFader();
        m_atom_player.SetFadeOutTime( 500 );
        m_atom_player.SetFadeInTime( 1000 );
        AdxSoundManager adxSoundManager = AdxSoundManager.GetInstance();
        // The volume is read once here: 0 when BGM is muted, otherwise the manager's BGM volume.
        m_atom_player.SetVolume( adxSoundManager.m_muteBGM ? 0 : adxSoundManager.m_volumeBGM ); // VolumeBGM管理
        m_atom_player.UpdateAll();
        // A non-empty static list means CPKs from an earlier instance are still bound, so they are
        // unbound first. SETUP_UNBIND then returns to REQUEST_POLLING.
        if( ( m_currentCpkList != null ) && ( 0 < m_currentCpkList.Count ) )
        {
          m_step = STEP.SETUP_UNBIND;
        }
        else
        {
          m_step = STEP.REQUEST_POLLING;
        }
        break;
        // リクエスト受付中
      case STEP.REQUEST_POLLING:
        // While the names match nothing happens, so requesting the sound that is already playing
        // does nothing. On a change, a playing sound is stopped first, and a later frame with
        // m_isPlaySound false takes the new request.
        if( m_currentCpkName != m_requestCpkName )
        {
          // 音楽そのものが変わるので止める
          if( m_isPlaySound )
          {
            m_step = STEP.STOP_SOUND;
          }
          else
          {
            m_currentFileName = m_requestFileName;
            m_currentSoundType = m_requestSoundType;
            switch( m_currentSoundType )
            {
            case SOUND_TYPE.BGM:
              // BGM needs no CPK binding, so it goes straight to START_SOUND. An empty file name
              // only records the name and keeps the machine idle.
              m_currentCpkName = m_requestCpkName;
              if( m_currentFileName == string.Empty )
              {
                m_step = STEP.REQUEST_POLLING;
              }
              else
              {
                m_step = STEP.START_SOUND;
              }
              break;

            case SOUND_TYPE.MUSICAL:
            default:
              if( m_currentFileName == string.Empty )
              {
                m_step = STEP.REQUEST_POLLING;
                m_currentCpkName = string.Empty;
              }
              else
              {
                m_step = STEP.SETUP_BIND;
                // Starts the binding path: SETUP_BIND, SETUP_BIND_POLLING, SETUP_SOUND_FILE,
                // SETUP_SOUND_FILE_POLLING, then START_SOUND.
                RhythmSoundController.MakeCpkFileName( m_currentFileName, ref m_currentCpkName );
              }
              break;
            }
          }
        }
        break;
        // バインドファイルのセットアップ
      case STEP.SETUP_BIND:
        // バインドサウンドデータのセットアップ
        int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
        if( MonoSingleton<RequestManager>.GetInstance().isNoHost )
        {
          // Without a host, the time passed to the version lookup is 0 instead of the player's
          // current time.
          now = 0;
        }

        m_currentCpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast( m_currentCpkName,now );
        // An empty list only logs an error; the machine still advances with nothing bound.
        if( m_currentCpkList.Count == 0 )
        {
          Debug.LogError( "error SelThythmSoundContoroller:cant find cpk [ " + m_currentCpkName + " ]" );
        }
        foreach( var cpkInfo in m_currentCpkList )
        {
          AdxFileManager.GetInstance().BindCpkFile( cpkInfo.cpk_file_name,cpkInfo.priority );
        }
        m_step = STEP.SETUP_BIND_POLLING;
        break;

        // バインドファイルのセットアップ待ち
      case STEP.SETUP_BIND_POLLING:
        // Waits across frames until the file manager reports that every pending bind has finished.
        if( AdxFileManager.GetInstance().IsBindCpkFileAll() )
        {
          m_step = STEP.SETUP_SOUND_FILE;
        }
        break;

        // サウンドファイルのセットアップ
      case STEP.SETUP_SOUND_FILE:
        string _cueSheetName = string.Empty;
        string _pathCueName = string.Empty;
        string _soundFileName = string.Empty;
        // Index 0 selects the sound file. Of the three names produced, only the cue path is passed
        // to the player.
        RhythmSoundController.MakeSoundFileName( m_currentFileName,0,ref _cueSheetName,ref _pathCueName,ref _soundFileName );
        m_atom_player.SetFile( AdxFileManager.GetInstance().GetBinder(),_pathCueName );
        m_atom_player.SetFormat( CriAtomEx.Format.HCA );
        m_playback = m_atom_player.Prepare();
        m_step = STEP.SETUP_SOUND_FILE_POLLING;
        break;


        // サウンドファイルのセットアップ待ち
      case STEP.SETUP_SOUND_FILE_POLLING:
        // Waits until the prepared playback reports Playing before moving on.
        if( m_playback.GetStatus() == CriAtomExPlayback.Status.Playing )
        {
          m_step = STEP.START_SOUND;
        }
        break;

        // 歌い出し
      case STEP.START_SOUND:
        // 再生するサウンドファイルが変更された
        if( m_currentCpkName != m_requestCpkName )
        {
          // If the request changed during binding or preparing, the new sound is not started. The
          // bound CPKs are released so that the newer request can be served.
          m_step = STEP.SETUP_UNBIND;
        }
        else
        {
          // The sound manager's BGM cue sheet is stopped only on the first start after a stop, so
          // this sound does not overlap it.
          if( !m_isPlaySound )
          {
            // QSTM BGMがあれば止める
            AdxSoundManager.GetInstance().Stop( AdxSoundManager.CueSheetType.BGM );
          }

          // PLAY
          m_isPlaySound = true;
          m_isPlaySoundFirst = true;

          switch( m_currentSoundType )
          {
          case SOUND_TYPE.BGM:
            // BGM goes through the sound manager instead of m_atom_player, so the loop and fade
            // settings made in INIT do not apply to it.
            AdxSoundManager.GetInstance().PlayBgm( m_currentFileName,true );
            break;

          case SOUND_TYPE.MUSICAL:
          default:
            m_atom_player.Start();
            break;
          }

          m_step = STEP.REQUEST_POLLING;
        }
        break;
        // 音が再生中なので止める
      case STEP.STOP_SOUND:
        m_atom_player.Stop();
        // Both outputs are stopped whatever the current type is, since either may be playing.
        AdxSoundManager.GetInstance().Stop( AdxSoundManager.CueSheetType.BGM );

        m_step = STEP.STOP_SOUND_POLLING;
        break;
        // 止まるの待ち (これが無いと切り替え時に残ったりするのと、二回止めるなどしてシーケンスが狂う)
      case STEP.STOP_SOUND_POLLING:
        // m_isPlaySound is cleared only after the player reports Stop, so REQUEST_POLLING cannot
        // start the next sound too early.
        if( m_atom_player.GetStatus() == CriAtomExPlayer.Status.Stop )
        {
          m_isPlaySound = false;
          m_step = STEP.SETUP_UNBIND;
        }
        break;
        // アンバインドファイルのセットアップ
      case STEP.SETUP_UNBIND:
        // The list stays null if no MUSICAL sound was ever bound. In that case only the current
        // names are reset.
        if( m_currentCpkList != null )
        {
          foreach( var cpkInfo in m_currentCpkList )
          {
            AdxFileManager.GetInstance().UnblindCpk( cpkInfo.cpk_file_name );
          }
          m_currentCpkList.Clear();
        }
        m_currentFileName = string.Empty;
        m_currentCpkName = string.Empty;
        m_step = STEP.REQUEST_POLLING;
        break;
      }
    }
  }
}
