/*
 * Drives rhythm-game audio: one CriAtomExPlayer for the BGM, plus child CriAtomSources for
 * tap/break SE, the solo voice and the skill voice. SetupByCpkBind binds the song and solo-voice
 * cpk archives and records the solo-voice cue sheet name. SetupBySoundSetting then builds the
 * player on the hca file and registers voice cue sheets using that name, so it expects the bind to
 * have finished first. PlayBgm runs PlaySound, which applies fades, prepares the playback and
 * resumes it. playbackObs, m_isPrepareFinish and m_pauseTime are the shared state that getPlayTime
 * and the isFinish* checks read.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Rhythm
{
public class RhythmSoundController : MonoBehaviour
{
	// 1000ms無音状態が含まれることに注意
	private const int silentTime = 1000;
	
	public long m_startTime;

	private bool m_isAttachFade;
	private CriAtomExPlayer atom_player;
	private CriAtomExPlayback? playbackObs;  // ゲーム中の音データ
	
	int m_tapSeIndex = - 1;
	
	// プレパレーションが終わったかどうか
	private bool m_isPrepareFinish;
	bool m_isRestart;
	public bool IsPrepareFinish{
		get{return m_isPrepareFinish;}
	}
	// リスタートかどうか
	public bool IsRestart{
		get{return m_isRestart;}
		set{m_isRestart = value;}
	}
	
	CriAtomSource m_tapAtomSource;	// タップSe
	string m_currentSoloVoiceCueName = string.Empty;
	CriAtomSource m_soloVoiceAtomSource;	// ソロボイス
	static readonly string SkillVoicePrefix = "SkillVoice";
	CriAtomSource m_skillVoiceAtomSource;	// スキルボイス
	
	RhythmController m_rhythmCtrl;
	void Awake()
	{
		m_tapAtomSource =transform.FindChild("TapSE").GetComponent<CriAtomSource>();
		m_soloVoiceAtomSource= transform.FindChild("SoloVoice").GetComponent<CriAtomSource>();
		m_skillVoiceAtomSource = transform.FindChild("SpecialSkillVoice").GetComponent<CriAtomSource>();
		m_rhythmCtrl = GameObject.Find("RhythmController").GetComponent<RhythmController>();
		
		CriWareErrorHandler.lastErrorMessage = null;
	}
	
	void Start()
	{
		
	}
	
	IEnumerator PlaySound(bool isAttachFade){
		AdxSoundManager _asm = AdxSoundManager.GetInstance(true);
		//タイトル、パーツ毎のフェードイン、フェードアウト値の設定
		SetFadeAtPose(isAttachFade);
		// フレックス譜面ならパートサウンドフェード設定
		if( RhythmGameData.m_version > 0f)
		{
			// Runs after SetFadeAtPose, so for flex charts the part fades replace whichever pose
			// values it sets.
			SetFadeAtPart(m_rhythmCtrl.GetRhythmData().m_personal.mm_segment , IsRestart);
		}
		// リスタート時は譜面生成スキップしない
		IsRestart = true;
		m_isAttachFade = isAttachFade;
		// Volume is zero when BGM is muted in the manager or MuteVolumeForce has set the internal
		// flag.
		atom_player.SetVolume(_asm.m_muteBGM||this.isMuteInternal?0f: _asm.m_volumeBGM);
		atom_player.SetStartTime(m_startTime);
		playbackObs = atom_player.Prepare();
		// Prepare leaves the playback paused; this polls once per frame until it reports Playing,
		// then releases it with Resume.
		while(playbackObs.Value.GetStatus() != CriAtomExPlayback.Status.Playing)
			yield return null;
		Debug.Log("Prepare Finish");
		playbackObs.Value.Resume(CriAtomEx.ResumeMode.PreparedPlaybackOnly);
		m_isPrepareFinish = true;
		// Clearing the pause time makes getPlayTime report live playback time again.
		m_pauseTime = 0;
	}
	/// <summary>
	/// フレックス譜面のパートごとのフェードイン、アウト処理
	/// </summary>
	/// <param name="_segment">パート</param>
	/// <param name="_isRestart">リスタートかどうか</param>
	public void SetFadeAtPart(MusicalData.Segment _segment, bool _isRestart = false)
	{
		// Fade lengths are the part border intervals minus the 1000 ms of silence. For example, an
		// interval of 3000 gives a 2000 ms fade. Segments other than A, B and C leave the fades
		// untouched.
		int jump_end_time = (int)m_rhythmCtrl.GetRhythmData().m_partBorderInterval[0];
		int end_time = (int)m_rhythmCtrl.GetRhythmData().m_partBorderInterval[1];
		switch(_segment)
		{
		case MusicalData.Segment.PART_A:
			atom_player.SetFadeOutTime(jump_end_time - silentTime);
			break;
		case MusicalData.Segment.PART_B:
			if(!_isRestart)
				atom_player.SetFadeInTime(jump_end_time - silentTime);  // リスタート時のフェードイン回避
			atom_player.SetFadeOutTime(end_time - silentTime);
			break;
		case MusicalData.Segment.PART_C:
			if(!_isRestart)
				atom_player.SetFadeInTime(end_time - silentTime);
			break;
		}
	}
	/// <summary>
	/// 表演指定（表演Select・Demoしか使われていない）のフェードインフェードアウト値
	/// </summary>
	/// <param name="_isAttachFade">isAttachFade false:演出で速く終わらせる　true:楽曲を終わらせる;</param>
	public void SetFadeAtPose(bool _isAttachFade)
	{
		// true gives a 500 ms fade-out and a 1000 ms fade-in; false gives 200 ms and 100 ms.
		if(_isAttachFade)
		{
			atom_player.SetFadeOutTime(500);
			atom_player.SetFadeInTime(silentTime);
		}
		else
		{
			atom_player.SetFadeOutTime(200);
			atom_player.SetFadeInTime(100);
		}
	}
	/// <summary>
	/// Plaies the bgm.
	/// </summary>
	/// <param name="isAttachFade">isAttachFade false:演出で速く終わらせる　true:楽曲を終わらせる;</param>
	public void PlayBgm(bool isAttachFade = false)
	{
		m_isPrepareFinish = false;
		StartCoroutine(PlaySound(isAttachFade));
	}
	
	/// <summary>
	/// タップSEの再生予約
	/// より後ろのSEが優先される
	/// </summary>
	public void RequestTapSE(string name)
	{
		// IndexOf returns -1 for an unknown name, so such a request never raises the pending
		// index. Among requests made before one flush, the highest index wins: with requests for 1
		// and 3, index 3 plays.
		int index = System.Array.IndexOf(RhythmPanelController.TapSeName, name);
		if(m_tapSeIndex < index)
		{
			m_tapSeIndex = index;
		}
	}
	
	/// <summary>
	/// Plaies the tap SE.
	/// -1の時は再生しない
	/// </summary>
	public void PlayTapSE()
	{
		if(m_tapSeIndex >= 0)
		{
			m_tapAtomSource.Play(RhythmPanelController.TapSeName[m_tapSeIndex]);
			// Resets so each request plays once.
			m_tapSeIndex = -1;
		}
	}
	
	bool m_isBreak = false;
	/// <summary>
	/// ブレイクSEの再生予約
	/// </summary>
	public void RequestBreakSE()
	{
		m_isBreak = true;
	}
	
	/// <summary>
	/// Plaies the break SE.
	/// </summary>
	public void PlayBreakSE()
	{
		OptionMenuData om = Singleton<OptionMenuData>.GetInstance();
		// When the option at index 2 is off, the request stays pending.
		if(m_isBreak && om.swRhythmEffect[2] )
		{
			m_tapAtomSource.Play("yt_103");
			m_isBreak = false;
		}
	}
	
	/// <summary>
	/// ソロボイスを再生
	/// </summary>
	public CriAtomExPlayback? PlaySoloVoice()
	{
		return m_soloVoiceAtomSource.Play();
	}
	
	/// <summary>
	/// スキルボイスを再生
	/// </summary>
	public CriAtomExPlayback? PlaySkillVoice(int _charaId, int _voiceId)
	{
		// A character id of 0 returns null without playing.
		if(_charaId == 0)
			return null;
		string name = AdxSoundManager.GetVoiceCueName(_charaId, _voiceId, "skv_");
		return m_skillVoiceAtomSource.Play(name);
	}
	
	/// <summary>
	/// bgmのFinish終了に近づいたら音を停止する
	/// </summary>
	public void FinishBgm()
	{
		if(!isStop()) atom_player.Stop();
		// Marks preparation finished so isFinish can report true once the playback is removed.
		m_isPrepareFinish = true;
	}

	/// <summary>
	/// BGMのストップ
	/// </summary>
	public void StopBgm()
	{
		// Acts only after preparation has finished. It zeroes the pause and start times so the
		// next PlayBgm starts from the top.
		if(atom_player != null && m_isPrepareFinish)
		{
			m_pauseTime = 0;
			m_startTime = 0;
			m_isPrepareFinish = false;
			
			atom_player.Stop();
		}
	}
	
	/// <summary>
	/// BGMポーズ
	/// </summary>
	long m_pauseTime = 0;
	public void PauseBgm()
	{
		// While m_pauseTime is non-zero, getPlayTime returns it and isFinish, isFinishNotes and
		// isFinishFade all return false.
		m_pauseTime = getPlayTime();
		atom_player.Stop();
	}
	/// <summary>
	/// BGM再生再開
	/// </summary>
	public void RestartBgm()
	{
		// PlayBgm starts from the stored pause time; PlaySound clears m_pauseTime only after
		// playback is running.
		m_startTime = m_pauseTime;
		PlayBgm();
	}
	public void SetStartBgmTime(long st)
	{
		m_startTime = st;
	}
	/// <summary>
    /// 楽曲停止状態
    /// </summary>
    /// <returns></returns>
    public bool isStop()
	{
		// True when no playback was prepared or the playback has been removed.
		return !playbackObs.HasValue || this.playbackObs.Value.GetStatus() == CriAtomExPlayback.Status.Removed;
	}
	/// <summary>
    /// 楽曲の終了
    /// </summary>
    public bool isFinish()
	{
		// Requires a removed playback, an existing player, finished preparation and no pause.
		// Errors from the player status or the CRI error handler are logged, but the result is
		// still true.
		if(this.playbackObs.HasValue && atom_player != null && m_isPrepareFinish 
			&& m_pauseTime == 0 && this.playbackObs.Value.GetStatus() == CriAtomExPlayback.Status.Removed)
		{
			if(atom_player.GetStatus() == CriAtomExPlayer.Status.Error)
			{
				Debug.LogError("RhythmSoundController.isFinish: ExPlayback is removed finished by ExPlayer status error ");
			}
			if(!string.IsNullOrEmpty(CriWareErrorHandler.lastErrorMessage))
			{
				Debug.LogError("RhythmSoundController.isFinish:" + CriWareErrorHandler.lastErrorMessage);
			}
			return true;
		}
		return false;
	}
	/// <summary>
    /// パートの終了
    /// </summary>
    /// <returns></returns>
	public bool isFinishNotes(RhythmGameData _rhyhmData)
	{
		// Only flex charts (version > 0) check part ends: part A ends at partBorder[0] and part B
		// at partBorder[1]. Other segments, and non-flex charts, return false.
		if(RhythmGameData.m_version > 0f)
		{
			switch(_rhyhmData.m_personal.mm_segment)
			{
			case MusicalData.Segment.PART_A:
				return (getPlayTime() >= _rhyhmData.m_partBorder[0]) && m_isPrepareFinish && m_pauseTime == 0;
			case MusicalData.Segment.PART_B:
				return (getPlayTime() >= _rhyhmData.m_partBorder[1]) && m_isPrepareFinish && m_pauseTime == 0;
			}
		}
		return false;
	}
	/// <summary>
	/// パートフェード開始
	/// </summary>
	/// <param name="_rhyhmData">Rhyhm data.</param>
	public bool isFinishFade(RhythmGameData _rhyhmData)
	{
		if(RhythmGameData.m_version > 0f)
		{
			switch(_rhyhmData.m_personal.mm_segment)
			{
			case MusicalData.Segment.PART_A:
				// The threshold is border + interval - silentTime. For example, a border of 60000
				// and an interval of 3000 give 62000.
				return getPlayTime() >= (_rhyhmData.m_partBorder[0] + _rhyhmData.m_partBorderInterval[0]) - silentTime && !m_isPrepareFinish && m_pauseTime == 0;
			case MusicalData.Segment.PART_B:
				return getPlayTime() >= (_rhyhmData.m_partBorder[1] + _rhyhmData.m_partBorderInterval[1]) - silentTime && !m_isPrepareFinish && m_pauseTime == 0;
			}
		}
		return false;
	}
	/// <summary>
	/// 専用コンポーネントでの演奏時間を取得
	/// </summary>
	public long getPlayTime()
	{
		if(m_pauseTime != 0)	// ポーズ時はその時間を、以外は実時間
			return m_pauseTime;
		if(!playbackObs.HasValue) return 0;
		long val = this.playbackObs.Value.GetTime();
		// 処理タイミングの違いで、0未満の値が返ってくる場合がある
		if(val < 0) val = long.MaxValue;
		return val;
	}
	
	/// <summary>
	/// 演奏時間中にマスターボリュームを変更
	/// </summary>
	public void UpdateVolume()
	{
		// フラグはリセット
		isMuteInternal = false;
		if(atom_player != null)
		{
			if(playbackObs.HasValue)
			{
				AdxSoundManager _asm = AdxSoundManager.GetInstance();
				atom_player.SetVolume(_asm.m_muteBGM?0f: _asm.m_volumeBGM);
				// Pushes the new volume onto the playback that is already running.
				atom_player.Update(playbackObs.Value);
			}
		}
	}
	/// <summary>
	/// 内部フラグに沿って、演奏時間中にマスターボリュームを変更
	/// </summary>
	bool isMuteInternal = false;
	public void MuteVolumeForce()
	{
		// Takes effect on the next PlaySound, which reads this flag when it sets the volume.
		isMuteInternal = true;
	}
	
	/// <summary>
	/// 自動リズムゲームで使うサウンドエラーと思われた internal_m なし m_ありの楽曲探し用
	/// </summary>
	public static void MakeSoundFileName(string prefix, float version, ref string cpkName, ref string hcaName, ref string msgScript)
	{
		// Worked example with prefix "m_100123" and a non-zero version. The last character becomes
		// "1", giving "m_100121". The hca name is "hca/" + "m_1001" + "0" + the character at index
		// 7 + "_hca.hca" = "hca/m_100101_hca.hca". The cpk name is "RhythmDL_1001". The prefix
		// needs at least 8 characters.
		MakeCpkFileName(prefix, ref cpkName);
		string tmpPrefix = prefix;
		if(version != 0)
			tmpPrefix = tmpPrefix.Substring(0,tmpPrefix.Length-1) + "1";
		hcaName = "hca/"
			+ tmpPrefix.Substring(0,"m_1001".Length)
			+"0"
			+ tmpPrefix.Substring("m_10010".Length, 1)
			+ "_hca.hca";
		MakeMsgScriptFileName(prefix, ref msgScript);
	}
	public static void MakeCpkFileName(string prefix, ref string cpkName)
	{
		cpkName = "RhythmDL_" + prefix.Substring("m_".Length, "1001".Length);
	}
	public static void MakeMsgScriptFileName(string prefix, ref string msgScript)
	{
		msgScript = prefix.Substring("m_".Length, "1001".Length) + "_massage";
	}

	public bool IsSetup()
	{
		return atom_player != null;
	}
	/// <summary>
	/// フォーマットに沿った音源を再生
	/// </summary>
	public IEnumerator SetupByCpkBind(string fileName, RhythmGameData rgd)
	{
		if(atom_player != null)
		{
			// Releases any previous player before binding, so a stale player never points at
			// unbound archives.
			atom_player.Dispose();
			atom_player = null;
		}
		
		string cpkName = string.Empty;
		MakeCpkFileName(fileName, ref cpkName);

		yield return StartCoroutine(BindCpk(cpkName, rgd));
	}
	/// <summary>
	/// 従来の生データ音源を再生
	/// </summary>
    public void SetupBySoundSetting(string fileName, float cpkFormatVersion, RhythmGameData rgd)
	{
		if(atom_player != null)
		{
			atom_player.Dispose();
			atom_player = null;
		}
		
		string cpkName = string.Empty, hcaName = string.Empty, msgScript = string.Empty;
		MakeSoundFileName(fileName, cpkFormatVersion, ref cpkName, ref hcaName, ref msgScript);

		// Of the three names, only hcaName is used here.
		SettingSound(hcaName, rgd);
	}
	
	/// <summary>
	/// 終了処理
	/// </summary>
	void OnDisable()
	{
		// Releases only the player; the archives stay bound. DisposeSound releases both.
		if(atom_player != null)
		{
			atom_player.Dispose();
			atom_player = null;
		}
	}
	public void DisposeSound()
	{
		if(atom_player != null)
		{
			atom_player.Dispose();
			atom_player = null;
		}
		UnbindCpk();
	}

//----
	List<MasterData.CpkVersion> m_currentCpkList = null;
	/// <summary>
	/// cpkのバインド
	/// </summary>
	/// <param name="cpkName">cpk name</param>
	/// <param name="rgd">rhythm data</param>
	IEnumerator BindCpk(string cpkName, RhythmGameData rgd)
	{
		// Drops the previous song's bindings before the new list replaces m_currentCpkList.
		UnbindCpk();
		
		int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
		m_currentCpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(cpkName, nowTime);
		m_currentSoloVoiceCueName = "SoloVoice" + rgd.GetSoloVoideID().ToString();
		// The solo-voice archives are appended to the song's list, so UnbindCpk releases both
		// together.
		m_currentCpkList.AddRange(Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(m_currentSoloVoiceCueName,nowTime));
		
		
		// Cpkバインド
		foreach(MasterData.CpkVersion cpk in m_currentCpkList)
		{
			AdxFileManager.GetInstance().BindCpkFile(cpk.cpk_file_name, cpk.priority);
		}
		
		// Waits frame by frame until every requested archive reports as bound.
		while(!AdxFileManager.GetInstance().IsBindCpkFileAll()){
			yield return null;
		}
		
		Debug.Log("bind complete");
	}
	/// <summary>
	/// 再生前にセットしておく
	/// </summary>
	void SettingSound(string hcaName, RhythmGameData rgd )
	{
		atom_player = new CriAtomExPlayer(256, 4);
		
		atom_player.SetFile(AdxFileManager.GetInstance().GetBinder(), hcaName);
		
		atom_player.SetFormat(CriAtomEx.Format.HCA);
		// The fader must be attached for the SetFadeInTime and SetFadeOutTime calls made in
		// PlaySound.
		atom_player.AttachFader();
		
		// 選曲で試聴をかけているので、リズム内でBGM音量を調整してはいけない
		
		// ボイス
		if( rgd.m_tutorialMode != 1 && rgd.m_calibrationMode == 0)
		{
			CriAtom.AddCueSheet(m_currentSoloVoiceCueName, m_currentSoloVoiceCueName + ".acb", m_currentSoloVoiceCueName + ".awb", AdxFileManager.GetInstance().GetBinder());
			m_soloVoiceAtomSource.cueSheet = m_currentSoloVoiceCueName;
			m_soloVoiceAtomSource.cueName = AdxSoundManager.GetVoiceCueName(rgd.m_leaderCard.characterId, rgd.GetSoloVoideID(),"sv_");

			int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			if(Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(SkillVoicePrefix,nowTime).Count > 0)
			{
				CriAtom.AddCueSheet(SkillVoicePrefix, SkillVoicePrefix + ".acb", SkillVoicePrefix + ".awb", AdxFileManager.GetInstance().GetBinder());
				m_skillVoiceAtomSource.cueSheet = SkillVoicePrefix;
			}
		}
		
		Debug.Log("SettingSound complete");
	}
	
	
	/// <summary>
	/// cpkのバインド解除
	/// </summary>
	void UnbindCpk()
	{
		// Runs only when a bound list is recorded and an AdxFileManager instance exists. Both
		// voice cue sheets are removed with the bindings.
		if(m_currentCpkList != null && AdxFileManager.GetInstance(false) != null)
		{
			foreach(MasterData.CpkVersion cpk in m_currentCpkList)
			{
				AdxFileManager.GetInstance().UnblindCpk(cpk.cpk_file_name);
			}
			m_currentCpkList = null;
			
			CriAtom.RemoveCueSheet(SkillVoicePrefix);
			CriAtom.RemoveCueSheet(m_currentSoloVoiceCueName);
		}
	}
}

}
