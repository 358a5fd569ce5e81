/*
 * Central sound singleton on the CRI Atom runtime: it finds or creates itself, survives scene
 * loads, and after its first Update runs a coroutine that binds downloadable voice CPK files,
 * registers cue sheets and takes four CriAtomSource components from its "CRIWARE" child. Play
 * calls choose a source by CueSheetType and point it at that type's cue sheet, so the static
 * arrays must follow enum order. Volumes and mutes are read from PlayerPrefs in Awake, pushed to
 * CRI categories once the sources exist, changed by UI handlers and saved by SaveVolume. Play
 * calls return null until IsReady.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AdxSoundManager : MonoBehaviour {
    private class SoundFileData {
        private string fileName;
    }

    /// <summary>
    /// Each value's ordinal indexes CueSheetName, IsDLVoiceData, CategoryName and
    /// m_isExsitDLVoiceCpk; for example COLLABO_VOICE (4) maps to "CollaboVoice", a downloadable
    /// sheet, in the "Voice" category.
    /// </summary>
    public enum CueSheetType
    {
        COMMON_SE,
        VOICE,
        BGM,
        LOCAL_VOICE,
        COLLABO_VOICE,
    }

    private static readonly string SystemVoiceCpkName = "SystemVoice000";
    private static readonly string CollaboVoiceCpkName = "CollaboVoice";
	/// <summary>
	/// Each name is also the base of its .acb and .awb file names, and entries must stay in
	/// CueSheetType order.
	/// </summary>
	public static readonly string[] CueSheetName = new string[]
	{
        "Common",
        SystemVoiceCpkName,
        "BGM",
        "SystemVoiceLocal",
        CollaboVoiceCpkName,
	};
	/// <summary>
	/// True marks sheets read from downloaded CPK files through AdxFileManager's binder; false
	/// sheets are added from local files.
	/// </summary>
	public static readonly bool[] IsDLVoiceData = new bool[]
	{
        false,
        true,
        false,
        false,
        true,
	};
	/// <summary>
	/// CRI category whose volume SetVolumeInternal sets for each type; VOICE and COLLABO_VOICE
	/// share "Voice", so one setting covers both.
	/// </summary>
	public static readonly string[] CategoryName = new string[]
	{
		"SE",
		"Voice",
		"BGM",
        "VoiceLocal",
        "Voice",
	};
    private static AdxSoundManager m_instance = null; //インスタンス
    /// <summary>
    /// Used when PlayerPrefs holds no saved value, and by SetVolumeByDefault.
    /// </summary>
    public static readonly float DEFAULT_VOLUME = 0.7f;
   

    /// <summary>
    /// Destroys the manager's GameObject; once it is gone, GetInstance creates a fresh manager on
    /// its next call.
    /// </summary>
    public static void Finish()
    {
        if (m_instance != null) {
            Destroy(m_instance.gameObject);
        }
    }

	/// <summary>
	/// CRI管理オブジェクト
	/// </summary>
	private CriAtom m_criAtom;
	/// <summary>
	/// SE用オブジェクト
	/// </summary>
	private CriAtomSource m_criAtomSourceOnshot;

    /// <summary>
    /// Looping source for non-voice cues requested with isLoop, which includes every SwitchPlayAdx
    /// cue; InitManager sets its loop flag.
    /// </summary>
    private CriAtomSource m_criAtomSourceLoop;

	/// <summary>
	/// VOICE用オブジェクト
	/// </summary>
	private CriAtomSource m_criAtomSourceVoice;
	/// <summary>
	/// BGM用オブジェクト
	/// </summary>
    private CriAtomSource m_criAtomSourceBGM;
    public CriAtomSource CriAtomSourceBGM
    {
        get { return m_criAtomSourceBGM; }
    }
	/// <summary>
	/// 現在再生中のBGM
	/// </summary>
	private CriAtomExPlayback m_currentBgm = new CriAtomExPlayback();
	/// <summary>
	/// Name of the last cue started by PlayBgm; Stop(BGM) sets it to empty, and it is null before
	/// any BGM plays.
	/// </summary>
	private string m_currentBgmName = null;

    private CriWareInitializer m_criWareInitializer;
    public CriWareInitializer criWareInitializer
    {
        get { return m_criWareInitializer; }
    }

	/// <summary>
	/// Seven cues for PlayVoiceByCompanyCall, picked by an index from 0 to 6; the title list below
	/// is used the same way.
	/// </summary>
	private static string [] campany_call_list = new string[]
    {
        "sv_01002",
        "sv_02002",
        "sv_03002",
        "sv_04002",
        "sv_05002",
        "sv_06002",
        "sv_07002",
    };

	private static string [] title_call_list = new string[]
    {
        "sv_01001",
        "sv_02001",
        "sv_03001",
        "sv_04001",
        "sv_05001",
        "sv_06001",
        "sv_07001",
    };

	/// <summary>
	/// Returns the singleton, first adopting any AdxSoundManager already in the scene and otherwise
	/// creating a GameObject with one; with isCreate false it only returns the current value, which
	/// may be null.
	/// </summary>
	public static AdxSoundManager GetInstance( bool isCreate = true ) {
	    if ( m_instance == null && isCreate ) {
	        //スタティックインスタンスを設定
	        System.Type cType = typeof(AdxSoundManager);
	        m_instance = FindObjectOfType(cType) as AdxSoundManager;

	        if( m_instance == null ) {
	            string cTypeName = cType.ToString();
	            // Adding the component here runs its Awake, which calls CheckInstance and so
	            // GetInstance again before the next line assigns m_instance.
	            GameObject cObj = new GameObject( cTypeName, cType );                               //★オブジェクトの新規作成
            m_instance = cObj.GetComponent<AdxSoundManager>();                      //★インスタンスを対応させる
                                                                                  //❓エラー表示
	            if( m_instance == null ) {
	                Debug.LogError( "Problem during the creation of " + cTypeName, cObj );
	            }
	        }

	        //シーン間で引き継ぎ
	        if( m_instance != null ) {
	            // Keeps the manager and its CRI children alive across scene changes.
	            DontDestroyOnLoad( m_instance.gameObject );
	        }
	    }

	    //シーン内のインスタンスを返す
	    return m_instance;
	}
    /// <summary>
    /// Keeps only the singleton: a second manager destroys its own GameObject and returns false, so
    /// its Awake stops.
    /// </summary>
    protected bool CheckInstance() {
        if( this == GetInstance() ) {
            return (true);    //インスタンスが同じだったらtrueを返す
        }
        Destroy( gameObject );      //既にインスタンスが存在していたら消す
        return (false);
    }

    /// <summary>
    /// m_criAtom is set only inside InitManager, and that coroutine does not yield after setting
    /// it, so once this is true the four sources are assigned too.
    /// </summary>
    public bool IsReady {
        get
        {
            return (m_criAtom != null);
        }
    }

    void Awake()
    {
        if( !CheckInstance() ) {
            return;
        }

        // Expects a child named "CriWareLibraryInitializer" holding the CRI initializer, which is
        // exposed through criWareInitializer.
        m_criWareInitializer = transform.SafeFind("CriWareLibraryInitializer").GetComponent<CriWareInitializer>();

        InitVolume();
		// Defers CRI setup to the first Update, which starts InitManager exactly once.
		m_isInit = true;
    }
    
	private bool m_isInit = false;
	/// <summary>
	/// Waits for voice CPK binding, enables the CRIWARE child with the project ACF, registers the
	/// cue sheets, then takes the sources and applies the saved volumes.
	/// </summary>
	IEnumerator InitManager()
	{
        yield return StartCoroutine(BindVoiceData());

        m_criAtom = transform.SafeFind("CRIWARE").GetComponent<CriAtom>();
		
		// Resourcesフォルダの中のCriSoundフォルダに格納しているファイル
		m_criAtom.acfFile = "CriSound/TheatrePJ.acf";

		// CRIアタムを有効にする
		m_criAtom.gameObject.SetActive(true);

		// ACBファイルとAWBファイルのパス（OSごとに変更する
		for (int i = 0; i < CueSheetName.Length; i++) {
			string bindName = CueSheetName[i];
        	if (IsDLVoiceData[i]) {
                // A downloadable sheet is added only when BindVoiceData found and bound its CPK;
                // the collaboration sheet is skipped there, so at startup it stays unregistered
                // until UpdateVoiceData runs.
                if(m_isExsitDLVoiceCpk[i]) {
        	        CriAtom.AddCueSheet(bindName, (bindName + ".acb"), (bindName + ".awb"), AdxFileManager.GetInstance(true).GetBinder());
        	    }
        	} else {
        	    Utility.CriAtomAddCueSheetByLocal(bindName, (bindName + ".acb"), (bindName + ".awb"), null);
        	}
		}

		// Relies on the component order on the CRIWARE child: 0 is one-shot SE, 1 is looping SE, 2
		// is BGM and 3 is voice.
		CriAtomSource[] sources = transform.SafeFind("CRIWARE").GetComponents<CriAtomSource>();
		m_criAtomSourceOnshot = sources[0];
        m_criAtomSourceLoop   = sources[1];
        m_criAtomSourceLoop.loop = true;
        m_criAtomSourceBGM    = sources[2];
        m_criAtomSourceBGM.loop = true;
        m_criAtomSourceVoice  = sources[3];
		// Pushes the volumes read in Awake to the CRI categories now that the runtime is active.
		UpdateVolume();
	}

	/// <summary>
	/// One flag per CueSheetType, set by BindVoiceData for downloadable sheets and all set to true
	/// by UpdateVoiceData.
	/// </summary>
	private bool [] m_isExsitDLVoiceCpk = new bool[5] {false, false, false, false, false};
	/// <summary>
	/// For each downloadable sheet except the collaboration one, asks AdxFileManager to check its
	/// CPK and polls once per frame until all checks finish. If the file is present, it binds it
	/// and polls until all binds finish.
	/// </summary>
	IEnumerator BindVoiceData() {
        for (int i = 0; i < CueSheetName.Length; i++) {
            if(IsDLVoiceData[i]) {
            	string cpkFileName = CueSheetName[i];
            	if(cpkFileName == CollaboVoiceCpkName) continue; 
            	AdxFileManager.GetInstance(true).CheckExistCpkFile(cpkFileName);
            	while (!AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll()) { 
            		yield return null;
            	}
                if(!AdxFileManager.GetInstance(true).IsExsitCpkFile(cpkFileName)) {
                    m_isExsitDLVoiceCpk[i] = false;
                	continue;
                } else {
                    m_isExsitDLVoiceCpk[i] = true;
	           		AdxFileManager.GetInstance(true).BindCpkFile(cpkFileName, 0);
	            	while (!AdxFileManager.GetInstance(true).IsBindCpkFileAll()) {
	            		yield return null;
	            	}
	            }
            }
        }
	}

	/// <summary>
	/// Re-registers the system voice sheet from the binder. The collaboration sheet is
	/// re-registered only when master data lists collaboration CPK versions for the player's
	/// current time.
	/// </summary>
	public void UpdateVoiceData() {
		CriAtom.RemoveCueSheet(SystemVoiceCpkName);
    	CriAtom.AddCueSheet(SystemVoiceCpkName, (SystemVoiceCpkName + ".acb"), (SystemVoiceCpkName + ".awb"), AdxFileManager.GetInstance(true).GetBinder());
    	int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
        List<MasterData.CpkVersion> cpkVersionList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(CollaboVoiceCpkName, now);
        if(cpkVersionList.Count > 0) {
            CriAtom.RemoveCueSheet(CollaboVoiceCpkName);
        	CriAtom.AddCueSheet(CollaboVoiceCpkName, (CollaboVoiceCpkName + ".acb"), (CollaboVoiceCpkName + ".awb"), AdxFileManager.GetInstance(true).GetBinder());
        }
    	// Marks every entry as present; InitManager reads these flags only for downloadable
    	// sheets.
    	for (int i = 0; i < m_isExsitDLVoiceCpk.Length; i++) {
    		m_isExsitDLVoiceCpk[i] = true;
    	}
    }

	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update()
    {
        // With the limit on, the list of started cues is cleared here each frame, so each cue name
        // can start at most once per frame.
        if(limitConcurrentEnable) {
            m_playCueNameList.Clear();
        }

		// Starts InitManager on the first frame after a successful Awake, and never again.
		if (m_isInit) {
			m_isInit = false;
			StartCoroutine(InitManager());
		}
    }

	/// <summary>
	/// Returns null for a null name, before IsReady, or when the concurrency limit blocks the cue.
	/// </summary>
	public CriAtomExPlayback? PlayAdx(CueSheetType _type, string _cueName, bool isLoop = false)
	{
		if (_cueName == null) {
			Debug.LogError("error AdxSoundManager::PlayAdx CueName is null");
            return null;
		}

		if (IsReady) {
            if(limitConcurrentEnable) {
                // Example with the limit on: two calls for "se_a" in one frame start it once, and
                // the second returns null until Update clears the list.
                if(m_playCueNameList.IndexOf(_cueName) >= 0) {
                    return null;
                }
                m_playCueNameList.Add(_cueName);
            }
            // Only VOICE uses the voice source; every other type, including LOCAL_VOICE and
            // COLLABO_VOICE, shares the one-shot or looping source.
            var source = (_type == CueSheetType.VOICE ? m_criAtomSourceVoice : (isLoop ? m_criAtomSourceLoop : m_criAtomSourceOnshot));
            // The sheet is set on every call because the shared sources play cues from different
            // sheets.
            source.cueSheet = CueSheetName[(int)_type];
            return source.Play(_cueName);
		}

        return null;
    }

	/// <summary>
	/// Plays a BGM cue on the BGM source after stopping whatever that source was playing; with
	/// isContinue set, the same cue is left running.
	/// </summary>
	public CriAtomExPlayback? PlayBgm(string _cueName, bool isContinue = false)
	{
		if (_cueName == null) {
			Debug.LogError("error AdxSoundManager::PlayBgm CueName is null");
            return null;
		}

		if (IsReady) {
			CriAtomSource source = m_criAtomSourceBGM;

	        bool play = true;
	        // Example: PlayBgm("x", true) while "x" is Playing or in Prep returns the stored
	        // playback without a restart; if "x" has ended, it starts again.
	        if(isContinue && m_currentBgmName == _cueName && IsPlayBgm()) {
	            play = false;
	        }
	        if(play) {
				// BGM.bgmのキューブ名を設定する
                m_currentBgmName = _cueName;
				source.cueSheet = CueSheetName[(int)CueSheetType.BGM];
		        // Stopping first means only one BGM cue sounds on this source at a time.
		        source.Stop();
		        m_currentBgm = source.Play(_cueName);
	        }

			return m_currentBgm;
		}

        return null;
    }

	/// <summary>
	/// Character ID 0 plays nothing and returns null.
	/// </summary>
	public CriAtomExPlayback? PlayVoice(int _charaId, int _voiceId, string prefix = "sv_")
	{
		if (_charaId == 0) {
            return null;
        }
		string cueName = GetVoiceCueName(_charaId, _voiceId, prefix);
        // Main character IDs play from the system voice sheet; any other ID plays from the
        // collaboration sheet.
        return PlayAdx((CardData.IsMainCharacterID(_charaId) ? CueSheetType.VOICE : CueSheetType.COLLABO_VOICE), cueName);
    }

	/// <summary>
	/// Builds prefix, then a two-digit character ID, then a three-digit voice ID: character 3 with
	/// voice 12 gives "sv_03012", and a character ID of 123 simply widens to "123".
	/// </summary>
	public static string GetVoiceCueName(int _charaId, int _voiceId, string prefix = "sv_")
	{
		return prefix + _charaId.ToString("00") + _voiceId.ToString("000");
	}

    /// <summary>
    /// Returns the name only while the BGM source is playing or preparing; otherwise it returns an
    /// empty string.
    /// </summary>
    public string GetCurrentBgmName()
    {
        if (IsReady && IsPlayBgm()) {
            return m_currentBgmName;
        }

        return string.Empty;
    }

    /// <summary>
    /// Prep counts as playing, so a cue that is still loading is not restarted by PlayBgm.
    /// </summary>
    public bool IsPlayBgm()
    {
        CriAtomSource.Status state = m_criAtomSourceBGM.status;
        switch (state)
        {
        case (CriAtomSource.Status.Playing):
        case (CriAtomSource.Status.Prep):
            return true;
        }

        return false;
    }


    /// <summary>
    /// A null playback, as returned by refused play calls, counts as not playing.
    /// </summary>
    public static bool IsPlay(CriAtomExPlayback? caep)
    {
        if (caep != null) {
            CriAtomExPlayback v = (CriAtomExPlayback)caep;
            CriAtomExPlayback.Status state = v.status;
            switch (state)
            {
            case (CriAtomExPlayback.Status.Playing):
            case (CriAtomExPlayback.Status.Prep):
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Only BGM, COMMON_SE and VOICE are handled; other types do nothing.
    /// </summary>
    public void Stop(CueSheetType _type)
    {
        switch (_type)
        {
        case (CueSheetType.BGM):
            m_criAtomSourceBGM.Stop();
            m_currentBgmName = string.Empty;
            break;
        
        // SE covers both the one-shot and the looping source.
        case (CueSheetType.COMMON_SE):
            m_criAtomSourceOnshot.Stop();
            m_criAtomSourceLoop.Stop();
            break;

        case (CueSheetType.VOICE):
            m_criAtomSourceVoice.Stop();
            break;
        }
    }

    public void Stop()
    {
        Stop(CueSheetType.BGM);
        Stop(CueSheetType.COMMON_SE);
        Stop(CueSheetType.VOICE);
    }

    /// <summary>
    /// Reference-counted looping playback keyed by cue name: the first enable starts the cue, later
    /// enables only raise the count, and disables lower it until zero stops the cue; _isForce stops
    /// it at once. Example: enable, enable, disable leaves the count at 1 with the cue playing, and
    /// one more disable stops it.
    /// </summary>
    public CriAtomExPlayback? SwitchPlayAdx(CueSheetType _type, string _cueName, bool _isEnable, bool _isForce = false)
    {
        CriAtomExPlayback? caep = null;

        // !empty 時なりはじめる
        if (_isEnable) {
            // 再生していない時はじめて再生
            if (!m_enableCountList.ContainsKey(_cueName) || m_enableCountList[_cueName] == 0) {
                // The count starts only when playback was created, so a refused play leaves the
                // cue unregistered.
                caep = GetInstance().PlayAdx(_type, _cueName, true);
                if (caep != null) {
                    m_enableCountList[_cueName] = 1;
                    m_obsCriAtomExPlaybackList[_cueName] = ((CriAtomExPlayback)caep);
                }
            }
            else {
                m_enableCountList[_cueName]++;
            }
        // !empty 時再生解除
        } else {
            if (m_enableCountList.ContainsKey(_cueName)) {
                m_enableCountList[_cueName]--;
                // The count is clamped to zero, so a disable without a matching enable does not
                // leave it negative.
                if (m_enableCountList[_cueName] <= 0 || _isForce) {
                    m_enableCountList[_cueName] = 0;
                    m_obsCriAtomExPlaybackList[_cueName].Stop();
                }
            }
        }

        return caep;
    }

    /// <summary>
    /// Off by default; when on, PlayAdx refuses a cue already started in the same frame.
    /// </summary>
    private bool m_limitConcurrentEnable = limitConcurrentEnableDefault;
    public bool limitConcurrentEnable {
        get { return m_limitConcurrentEnable; }
        set { m_limitConcurrentEnable = value; }
    }

    public static bool limitConcurrentEnableDefault {
        get { return false; }
    }

    /// <summary>
    /// Cue names started this frame, used only while the limit is on.
    /// </summary>
    private List<string> m_playCueNameList = new List<string>();
    /// <summary>
    /// Per-cue enable count used by SwitchPlayAdx.
    /// </summary>
    private Dictionary<string, int>                  m_enableCountList             = new Dictionary<string, int>();
    /// <summary>
    /// Playback that SwitchPlayAdx stops when a cue's count reaches zero.
    /// </summary>
    private Dictionary<string,  CriAtomExPlayback> m_obsCriAtomExPlaybackList = new Dictionary<string, CriAtomExPlayback>();

    [Range(0, 1)]
    public float m_volumeSE = DEFAULT_VOLUME;
    [Range(0, 1)]
    public float m_volumeVoice = DEFAULT_VOLUME;
    [Range(0, 1)]
    public float m_volumeBGM = DEFAULT_VOLUME;

    /// <summary>
    /// Mute sets the CRI category volume to zero but leaves the stored volume unchanged, so
    /// unmuting restores it.
    /// </summary>
    public bool m_muteSE = false;
    public bool m_muteVoice = false;
    public bool m_muteBGM = false;


    /// <summary>
    /// Loads saved volumes and mutes into the fields only; they reach CRI when UpdateVolume runs
    /// after initialization.
    /// </summary>
    private void InitVolume()
    {
        m_volumeSE = PlayerPrefs.GetFloat("ADXSoundVolumeSE", DEFAULT_VOLUME);
        m_volumeVoice = PlayerPrefs.GetFloat("ADXSoundVolumeVoice", DEFAULT_VOLUME);
        m_volumeBGM = PlayerPrefs.GetFloat("ADXSoundVolumeBGM", DEFAULT_VOLUME);
        m_muteSE = (PlayerPrefs.GetInt("ADXSoundMuteSE", 0) == 1);
        m_muteVoice = (PlayerPrefs.GetInt("ADXSoundMuteVoice", 0) == 1);
        m_muteBGM = (PlayerPrefs.GetInt("ADXSoundMuteBGM", 0) == 1);
    }

    public void UpdateVolume()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, m_volumeBGM, m_muteBGM);
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, m_volumeSE, m_muteSE);
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, m_volumeVoice, m_muteVoice);
    }

    /// <summary>
    /// Also overwrites the fields, so a later SaveVolume stores the defaults.
    /// </summary>
    public void SetVolumeByDefault()
    {
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, AdxSoundManager.DEFAULT_VOLUME, false);
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, AdxSoundManager.DEFAULT_VOLUME, false);
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, AdxSoundManager.DEFAULT_VOLUME, false);
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// Stores the rounded value and the mute flag for the type, then sets the category volume, or
    /// zero when muted.
    /// </summary>
    private void SetVolumeInternal(CueSheetType cst, float _val, bool isMute)
    {
        // Example: 0.726 becomes 72.6, rounds to 73 and is stored as 0.73.
        float round = Mathf.Round(_val*100.0f)/100.0f;
        switch (cst)
        {
            case CueSheetType.BGM:
                m_volumeBGM = round;
                m_muteBGM = isMute;
                break;
            case CueSheetType.VOICE:
                m_volumeVoice = round;
                m_muteVoice = isMute;
                break;
            case CueSheetType.COMMON_SE:
                m_volumeSE = round;
                m_muteSE = isMute;
                break;
        }
        // Called for any type, but only the three types above update the stored fields.
        CriAtom.SetCategoryVolume(AdxSoundManager.CategoryName[(int)cst], isMute ? 0 : round);
    }

    /// <summary>
    /// Slider handlers read the slider that raised the current UI event and keep the current mute
    /// flag.
    /// </summary>
    public void SetVolumeUISliderSE() {
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, UIProgressBar.current.value, m_muteSE);
    }
    public void SetVolumeUISliderVoice() {
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, UIProgressBar.current.value, m_muteVoice);
    }
    public void SetVolumeUISliderBGM() {
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, UIProgressBar.current.value, m_muteBGM);
    }
    /// <summary>
    /// Toggle handlers keep the stored volume and take the mute flag from the toggle that raised
    /// the event.
    /// </summary>
    public void SetMuteUIToggleSE() {
        SetVolumeInternal(AdxSoundManager.CueSheetType.COMMON_SE, m_volumeSE, UIToggle.current.value);
    }
    public void SetMuteUIToggleVoice() {
        SetVolumeInternal(AdxSoundManager.CueSheetType.VOICE, m_volumeVoice, UIToggle.current.value);
    }
    public void SetMuteUIToggleBGM() {
        SetVolumeInternal(AdxSoundManager.CueSheetType.BGM, m_volumeBGM, UIToggle.current.value);
    }

    /// <summary>
    /// Writes mutes as 1 or 0, matching the reads in InitVolume, then flushes PlayerPrefs.
    /// </summary>
    public void SaveVolume()
    {
        PlayerPrefs.SetFloat("ADXSoundVolumeSE", m_volumeSE);
        PlayerPrefs.SetFloat("ADXSoundVolumeVoice", m_volumeVoice);
        PlayerPrefs.SetFloat("ADXSoundVolumeBGM", m_volumeBGM);
        PlayerPrefs.SetInt("ADXSoundMuteSE", m_muteSE ? 1 : 0);
        PlayerPrefs.SetInt("ADXSoundMuteVoice", m_muteVoice ? 1 : 0);
        PlayerPrefs.SetInt("ADXSoundMuteBGM", m_muteBGM ? 1 : 0);
        PlayerPrefs.Save();
    }
    
    public void PlayVoiceByCompanyCall()
    {
        // Integer Random.Range excludes its upper bound, so this picks an index from 0 to 6 of the
        // seven cues.
        int rand = Random.Range(0,7);
        PlayAdx(AdxSoundManager.CueSheetType.LOCAL_VOICE, campany_call_list[rand]);
    }
    public void PlayVoiceByTitleCall()
    {
        int rand = Random.Range(0,7);
        PlayAdx(AdxSoundManager.CueSheetType.LOCAL_VOICE, title_call_list[rand]);
    }
}
