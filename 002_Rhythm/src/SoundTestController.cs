/*
 * A test scene for the sound system. When there is no session key, or RequestManager is in no-host
 * mode, Awake sets up HTTP, creates a session key, switches to no-host mode and queues the player
 * data requests. If musicalGameDataList is empty, it fills it with dummy musical data and
 * registers a cpk version for each set. The buttons then play fixed BGM and voice cues, request
 * musical sounds through m_selSoundController, stop them, reload the scene or play the
 * CriAtomSource on a child object.
 */
using UnityEngine;
using Ralnezo;

public class SoundTestController : MonoBehaviour 
{
    public Rhythm.SelRhythmSoundContoroller m_selSoundController;
    bool isSetup = false;

    int m_count = 0;

    void Awake()
    {
		// Either condition runs the setup, and setting isNoHost to true makes the setup repeat on
		// every later Awake.
		if( Singleton<UserStatus>.GetInstance ().sKey == null || MonoSingleton<RequestManager>.GetInstance ().isNoHost == true)
		{
			Dorbetor.Http.Init (new Dorbetor.HttpConnector.Creater (Dorbetor.UniWebConnector.Factory));
			Singleton<UserStatus>.GetInstance ().sKey = new CmnAccount.SessionKey ();

			MonoSingleton<RequestManager>.GetInstance ().isNoHost = true;
			MonoSingleton<RequestManager>.GetInstance ().RequestPlayerBasic (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestPlayerState (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestCardList (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestGetDeckList (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestCharacterDataList (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestMusicalList (true);
			MonoSingleton<RequestManager>.GetInstance ().RequestFindFriendActorList (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestCardPictorial (false);
			MonoSingleton<RequestManager>.GetInstance ().RequestPlayerBadgeState (false, true, false);
		}

		if( Singleton<UserStatus>.GetInstance().musicalGameDataList.Count == 0 )
		{
			// 6 musicals times 4 ranks make 24 dummy sets; ranks are passed as k + 1, so 1 to 4.
			for( var i = 0; i < 6; i++ )
			{
				for( var k = 0; k < 4; k++ )
				{
					var sel = Rhythm.SelectorMusicalData.GetDummyData(i, (MusicalData.Rank)(k+1), false);
					foreach( var data in sel.m_mgdBySegment )
					{
						Singleton<UserStatus>.GetInstance().musicalGameDataList.Add( data );
					}
					Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(sel.m_mstGroup);
			
					var name = string.Empty;
					Rhythm.RhythmSoundController.MakeCpkFileName(sel.UnionData.GetFileNamePrefix(), ref name);
					MasterData.CpkVersion version = new MasterData.CpkVersion();
					// The id is unique for each pair because k stays below 100: i = 2, k = 3 gives
					// 203.
					version.id = (i*100) + k;
					version.active_flg = true;
					// The cpk file name is derived from the union data's file name prefix, with
					// "_000" added.
					version.cpk_file_name = name + "_000";
					version.start_date = "2000-01-01 00:00:00";
					version.end_date = "2036-01-01 00:00:00";
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion( version );
				}
			}
			Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
		}
    }



	void OutLog( string log )
	{
        Singleton<LogCatcher>.GetInstance().AddLogError(log);
	}

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (AdxSoundManager.GetInstance(true).IsReady && isSetup == false)
        {
            isSetup = true;
        }
    }

    public void OnClickPlay()
    {
        var type = AdxSoundManager.CueSheetType.COMMON_SE;
        // Chooses the cue sheet type from the name of the pressed button's parent panel,
        // defaulting to COMMON_SE.
        if (UIButton.current.transform.parent.name == "_PanelSE")
        {
            type = AdxSoundManager.CueSheetType.COMMON_SE;
        }
        else if (UIButton.current.transform.parent.name == "_PanelBGM")
        {
            type = AdxSoundManager.CueSheetType.BGM;
        }
        else if (UIButton.current.transform.parent.name == "_PanelVoice")
        {
            type = AdxSoundManager.CueSheetType.VOICE;
        }

    }

    public void OnClickCursor()
    {
        var type = AdxSoundManager.CueSheetType.COMMON_SE;
        if (UIButton.current.transform.parent.name == "_PanelSE")
        {
            type = AdxSoundManager.CueSheetType.COMMON_SE;
        }
        else if (UIButton.current.transform.parent.name == "_PanelBGM")
        {
            type = AdxSoundManager.CueSheetType.BGM;
        }
        else if (UIButton.current.transform.parent.name == "_PanelVoice")
        {
            type = AdxSoundManager.CueSheetType.VOICE;
        }

    }


    public void OnClickTest()
    {
        // m_count is shared with OnClickTest2, so which cue each button plays depends on presses
        // of both buttons.
        if (m_count % 2 == 0)
        {
            AdxSoundManager.GetInstance(true).PlayBgm("bgm_drama_basic01", true);
        }
        else
        {
            AdxSoundManager.GetInstance(true).PlayBgm("bgm_home01", true);
        }
        m_count++;
    }

    public void OnClickTest2()
    {
        if (m_count % 2 == 0)
        {
            AdxSoundManager.GetInstance(true).PlayVoice(3, 309, "sv_");
        }
        else
        {
            AdxSoundManager.GetInstance(true).PlayVoice(2, 502, "sv_");
        }
        m_count++;
    }

    public void OnClickTest3()
    {
        m_selSoundController.RequestSound("m_100311", Rhythm.SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
    }
    public void OnClickTest4()
    {
        m_selSoundController.RequestSound("m_100111", Rhythm.SelRhythmSoundContoroller.SOUND_TYPE.MUSICAL);
    }
    public void OnClickTest5()
    {
        m_selSoundController.StopSound();
    }
    public void OnClickTest6()
    {
        // Reloads this scene by name.
        Application.LoadLevel( "SoundTest" );
    }

	public void OnClickTest7()
	{
		// Plays the CriAtomSource on the child named "BtnOrg1".
		this.transform.FindChild( "BtnOrg1" ).GetComponent<CriAtomSource>().Play();
	}
}
