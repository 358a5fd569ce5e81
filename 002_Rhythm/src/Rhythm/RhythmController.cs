/*
 * Runs one rhythm-game scene as a per-frame state machine on m_step. Awake takes one-shot tutorial
 * and calibration flags from shared data and starts a load coroutine. That coroutine builds
 * RhythmGameData, converts the chart into RhythmChipData through MusicDataConverter, loads
 * textures and finally calls GameStart. Update then steps through the start effect, tutorial or
 * calibration, play, solo, pause, failure, end effect, result upload, card stories and tips before
 * fading to the next scene. During play UpdatePlaying uses the sound time as its clock, puts due
 * chips on panels and judges finished ones. Coroutines and dialog callbacks move the machine only
 * by writing m_step, m_effStep or m_stepByCalib.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Rhythm
{
	/// <summary>
	/// Implements CardNewbieSceneInterface so the card story prefab can report back.
	/// OnStorySceneFinish clears m_isPlayingStory, which lets STORY_PLAY_WAIT return to STORY_START
	/// for the next reward card. All per-frame work is driven from Update through the STEP enum
	/// declared at the end of the class.
	/// </summary>
	public class RhythmController : Base, CardNewbieSceneInterface
	{
		// 外部プレハブ
		public GameObject resultSpr;
		/// <summary>
		/// Played as "RhythmFadeHide" when the start effect or the calibration menu opens, and as
		/// "RhythmFadeShow" in GOTO_MENU. GOTO_MENU_WAIT and calibration sub-step 301 poll its
		/// isPlaying, so the scene load waits for the fade to end.
		/// </summary>
		public Animation m_fadeAnime;
		/// <summary>
		/// Shared dialog for the tutorial prompts, the pause prompt in the tutorial and every
		/// calibration prompt. The pressed button index comes back only through the callback given
		/// to Open, and those callbacks advance m_step or m_stepByCalib.
		/// </summary>
		public SimpleDialogCtrl m_dialogCtrl;
		// 内部Assets
		private List<RhythmPanelController> m_panelCtrlList;
		/// <summary>
		/// Found by name in Awake; its getPlayTime value is the clock for every timing comparison
		/// in this class, including solo start and end, chip placement and tutorial waits.
		/// </summary>
		private RhythmSoundController m_soundCtrl;
		private RhythmGuiController m_guiCtrl;
		private RhythmGameData m_gameData;
		/// <summary>
		/// Root of the frame lines, assigned in SetupLine; UpdateStartEffect pauses and resumes its
		/// "lineAnimeAll" clip through it.
		/// </summary>
		private Transform baseLineTrns;
		/// <summary>
		/// Title bar that shows the musical title and credits; the end of its animation is what
		/// releases start effect step 0.
		/// </summary>
		private Transform baseLineTrns2;
		/// <summary>
		/// Places the judgement effect on a panel through ResuestEffect; its calibration and
		/// tutorial flags are switched on and off by those flows.
		/// </summary>
		private RhythmHitResultContoller m_tapEffectCtrl;
		private Transform m_bgObject;
		/// <summary>
		/// Connecting indicator; only SetDispConnect changes it.
		/// </summary>
		private GameObject m_goConnect;
		/// <summary>
		/// Scene loaded on exit. Awake sets "SelRhythm", or "RhythmTest" in debug mode, and
		/// GOTO_MENU replaces it for calibration and tutorial flows.
		/// </summary>
		private string MoveScene;
		private GameObject m_uiRootStory;
		/// <summary>
		/// Two labels: index 0 shows the chip number in debug mode, index 1 shows the play time in
		/// debug mode or the tap lag when dispInfo is set.
		/// </summary>
		private UILabel[] m_debugLabel;
		/// <summary>
		/// Number of chips removed from the front of the chart by the debug start time, added back
		/// to the chip index in the debug label so the numbers match the full chart. Example: 40
		/// chips before removal and 32 after give an offset of 8, so chip 0 is shown as 8.
		/// </summary>
		private int m_debugOffset;
		private TextureLoderWrapper m_textureLoderWrapper;
		/// <summary>
		/// Rows of hit information each panel reports per frame; it is the first dimension of
		/// m_panelHitInfo and the length of m_calcHitPanel.
		/// </summary>
		public static readonly int PANEL_HIT_INFO_NUM = 4;
		/// <summary>
		/// Start value for the search for the lowest current note index in UpdatePlaying; any real
		/// note index below it replaces it, and a row whose value is never replaced keeps
		/// m_calcHitPanel at -1.
		/// </summary>
		public static readonly int INVALID_PRIORITY = 65536;
		/// <summary>
		/// Card textures used per panel when the tutorial or calibration plays instead of a deck;
		/// loadCardTexture indexes it by panel number, so it needs at least PanelNum entries.
		/// </summary>
		private static readonly string[] TutorialFileName = new string[]
		{
			"card_c_20056",
			"card_c_20020",
			"card_c_20002",
			"card_c_20038",
			"card_c_20110",
			"card_c_20074",
			"card_c_20002",
			"card_c_20092",
		};
		/// <summary>
		/// Panel activity masks hidden at start effect step 6 for the panels of the first chip(s).
		/// UpdatePlaying shows mask i again when a row-1 chip whose index i is below the list count
		/// resolves.
		/// </summary>
		private List<GameObject> m_firstPanelMask;
		/// <summary>
		/// Set when a card story starts and cleared by OnStorySceneFinish; STORY_PLAY_WAIT polls
		/// it.
		/// </summary>
		private bool m_isPlayingStory;
		/// <summary>
		/// Card story prefab; Awake registers this controller with it and TIPS_START hides it.
		/// </summary>
		private CardNewbieScene m_cardNewbieScene;
		private TipsController m_tipsController;

		/// <summary>
		/// prepareSoloVoiceの再生インスタンスを保持する
		/// </summary>
		private CriAtomExPlayback? m_skillVoiceCAEP;
		/// <summary>
		/// Tutorial kind read from RhythmRamData in Awake; 0 means ordinary play. Besides the
		/// TutorialType comparisons, UploadResult tests it against the raw values 2 and 3.
		/// </summary>
		private int m_tutorialMode;
		/// <summary>
		/// 1 when the scene was entered as TutorialType.AGAIN, otherwise 0. After the tutorial, 0
		/// goes straight to the menu flow and 1 opens the practice-or-challenge dialog; the
		/// scenario step JUDGE_BY_MODE_SUB branches on it as well.
		/// </summary>
		private int m_tutorialModeSub;
		/// <summary>
		/// Solo-part messages built by CreateMassageScript, either none or three; UpdateMcEffect01
		/// starts one SoloMsgAction coroutine per entry.
		/// </summary>
		private List<SoloMsgScript> m_msgScriptList;

		/// <summary>
		/// ライフ量が０以下になった場合に、再リクエスト中に勝手に画面を操作できないように抑制する
		/// </summary>
		private GameObject m_tweenWatchGuardMask;

		private STEP _m_step;
		/// <summary>
		/// Plain pass-through over _m_step; every transition in the class is written through this
		/// property.
		/// </summary>
		private STEP m_step
		{
			get
			{
				return _m_step;
			}
			set
			{
				_m_step = value;
			}
		}

		/// <summary>
		/// Step to return to after the pause countdown. PauseStart saves the current step here and
		/// ResumeFromPause restores it; a continue after game over stores PLAYING here first.
		/// </summary>
		private STEP m_stepTemporary;

		/// <summary>
		/// The chart being played, in the converter's order. loadMusicData replaces the empty
		/// initial list, calibration rebuilds its entries in place, and the tutorial's
		/// CUSTOM_RHYTHM step swaps it.
		/// </summary>
		private List<RhythmChipData> m_chipDataList;
		private int oldQualityLevel;
		/// <summary>
		/// Gyro state saved in Awake and written back in OnDestroy.
		/// </summary>
		private bool oldGyroFlag;
		/// <summary>
		/// Cards whose story plays after the result, filled in STORY_MAKE_LIST.
		/// </summary>
		private List<CardData> m_dispStoryCardList;
		/// <summary>
		/// Starts at -1 so the pre-increment in STORY_START makes the first index 0; once it
		/// reaches the list count the flow moves on to tips.
		/// </summary>
		private int m_currentStoryIndex;
		/// <summary>
		/// Recomputed every frame: Update clears it, the playing states and the tutorial TEXT step
		/// set it, and it then drives the pause button and the auto-pause checks in
		/// OnApplicationPause, OnApplicationFocus and CheckOtherAudioPlaying.
		/// </summary>
		private bool isPauseEnable = false;
		/// <summary>
		/// Written by UploadResult (false when it starts, true at its end) and polled by
		/// UPLOAD_RESULT_WAIT.
		/// </summary>
		private bool isUploadFinish = false;
		private int count;

		/// <summary>
		/// SceneChangeを使わない変更あり遷移
		/// </summary>
		public static bool change_auto_play;

		/// <summary>
		/// SceneChangeを使わないFinish遷移
		/// </summary>
		public static bool change_end_play;
		/// <summary>
		/// Calibration kind from RhythmRamData. Nonzero selects the calibration flow and the fixed
		/// calibration chart; the value 1 is passed to the converter as calibration mode so the
		/// saved timing offset is not applied.
		/// </summary>
		private int m_calibrationMode;
		/// <summary>
		/// Sub-state of UpdateCalibration. 0 to 3 build and show the menu, 200 to 211 run the
		/// automatic measurement and the tap test, 300 to 303 leave, and 400, 500 and 600 with
		/// their +1 and +2 neighbours handle the interruption prompt raised from the measurement,
		/// the test and the menu.
		/// </summary>
		private int m_stepByCalib;
		/// <summary>
		/// Tells sub-step 208 where to go when test playback ends: 2, set after an automatic
		/// measurement, leads to the finish dialog at 209; 1, set when the test is started from the
		/// menu, returns to the menu at 2.
		/// </summary>
		private int m_stepByCalibSub;
		/// <summary>
		/// Timing offset in units of 10 ms, kept within -50..50 by the clamps. The scroll bar shows
		/// it as value/100 + 0.5, so -50 maps to 0, 0 to 0.5 and 20 to 0.7.
		/// </summary>
		private int m_calibResult;
		/// <summary>
		/// Play time seen on the previous frame of sub-step 201; a chip triggers the tap cue when
		/// its hit time lies in (previous, current].
		/// </summary>
		private long m_oldTimeByCalibration;
		/// <summary>
		/// Unshifted copy of the chart taken before calibration or the tutorial changes it. Rebuilt
		/// chips are taken from this copy, so repeated tests do not stack offsets.
		/// </summary>
		private List<RhythmChipData> musicDataTemporary;
		/// <summary>
		/// Return button collider during calibration playback; enabled while a measurement or test
		/// plays and disabled when playback ends or the button is pressed.
		/// </summary>
		public BoxCollider m_calibRetrunCollision;
		public UILabel m_calibNumLabel;
		public UIScrollBar m_calibScrollBar;
		/// <summary>
		/// Restarted each time a chip's hit time passes during sub-step 201, giving a visual beat
		/// while the intro dialog is open.
		/// </summary>
		private Animation m_calibTapAnime;
		/// <summary>
		/// Set at the end of loadStreamingAssetData; GameStart ignores calls until it is true.
		/// </summary>
		private bool m_isFinishLoad;
		private MusicDataConverter m_musicDataConverter;
		/// <summary>
		/// Shared sub-step counter for the start effect, the solo (MC) effects and the end effect.
		/// EffectWait coroutines add one after a delay, which is how the idle steps move on;
		/// entering a new effect resets it to 0 or 100.
		/// </summary>
		private int m_effStep;
		/// <summary>
		/// Time within "lineAnimeAll" at which the start effect paused the lines, so step 2 can
		/// resume from the same point.
		/// </summary>
		private float m_lineStopTime;
		/// <summary>
		/// Animation the current effect step waits on: each step that starts a clip stores it here
		/// and the next step polls isPlaying.
		/// </summary>
		private Animation m_obsAnimation;
		/// <summary>
		/// Animation states of the current end-effect stage; when skipping, their speed is set to
		/// 100 so they end almost at once.
		/// </summary>
		private List<AnimationState> m_currentAnimationList;
		/// <summary>
		/// Cached scene references for the performance effects, built in Awake.
		/// </summary>
		private PerformanceTemporary m_pt;
		/// <summary>
		/// Which branch the full solo effect reached: 0 while still in the opening stage, 1 once
		/// step 3 has started the background branch. Step 100 uses it to choose how to close.
		/// </summary>
		private int m_mcEffectStep;
		/// <summary>
		/// Set by a press of mouse button 0 during UpdateEndEffect. It speeds up the tracked clips,
		/// ends the voice waits and plays a skip sound; step 2 clears it.
		/// </summary>
		private bool m_skipFlag;
		/// <summary>
		/// Playback of the solo or result voice. It is stopped when the solo ends, polled by
		/// end-effect steps 3 and 4, and checked by UseSkill so a skill voice does not start over
		/// it.
		/// </summary>
		private CriAtomExPlayback? m_obsCriAtomExPlayback;
		/// <summary>
		/// Alternates between 0 and 1 on each effect request, choosing SkillEffect/CharaSprite00 or
		/// CharaSprite01 so back-to-back effects use different objects.
		/// </summary>
		private int m_currentSkillEffectIndex;
		/// <summary>
		/// Panel whose card art the skill effect shows; -1 means a skill without a panel, for which
		/// panel 2's art is used and the tension overlay is shown.
		/// </summary>
		private int m_currentSkillEffectPanel;
		private Animation m_skillEffectObsAnime;
		/// <summary>
		/// 0 idle, 1 requested by RequestSkillEffect, 2 playing. UpdateSkillEffect moves it 1 to 2
		/// to 0 and ResetSkillEffect forces 0.
		/// </summary>
		private int m_skillEffectStep;
		private Sprite m_tensionSkillSprite;
		/// <summary>
		/// Play time of the previous UpdatePlaying call. Timed events fire when their time t
		/// satisfies oldTime &lt; t &lt;= nowTime, so each fires once even if a frame jumps over t.
		/// </summary>
		private long oldTime;
		/// <summary>
		/// Row whose preview lines were last shown; starts at -1 so the first row differs from it.
		/// </summary>
		private int currentRow;
		/// <summary>
		/// Count of chips resolved so far.
		/// </summary>
		private int m_finishChipNum;
		/// <summary>
		/// Per frame, [row, panel] hit information written by each panel's UpdatePanelBefore after
		/// being cleared.
		/// </summary>
		private HitInfo[,] m_panelHitInfo;
		/// <summary>
		/// For each row, the panel chosen to receive that row's input this frame, or -1.
		/// </summary>
		private int[] m_calcHitPanel;
		/// <summary>
		/// For each panel, the strongest hit information among the rows it won this frame.
		/// </summary>
		private HitInfo[] m_calcPanelResult;
		private CharaMsgWndCtrl m_charaMsgWndCtrl;
		/// <summary>
		/// Finger pointer tweens: [0] is the one with tweenGroup 0, [1] the other; assigned in
		/// SetupTutorial.
		/// </summary>
		private TweenPosition[] m_fingerTween;
		/// <summary>
		/// Highlights for score, tap result, life and tap frame, turned on by the FOCUS scenario
		/// steps and off by FOCUS_HIDE.
		/// </summary>
		private UISprite[] m_emphasisSprite;
		private ParticleWrapper m_tutorialParticle;
		private MeshRenderer m_emphasisMesh;
		private GameObject m_successEffect;
		private UISprite m_charaMsgWndCursor;
		private Animation m_demoPlayBoard;
		private GameObject m_imageBoard;
		private UITexture m_imageBoardTexture;
		private ScenarioController m_scenarioController;
		/// <summary>
		/// Set by OnClickTutorialPanel and consumed (read, then cleared) once per UpdateTutorial
		/// call, so one tap counts once.
		/// </summary>
		private bool m_isTapByTutorialTextPanel;
		/// <summary>
		/// Gates UpdatePlaying inside the tutorial: set when a PLAY_RHYTHM step starts, cleared on
		/// STOP_RHYTHM or on a judged miss.
		/// </summary>
		private bool m_isEnablePlayingByTutorial;
		/// <summary>
		/// Realtime start of the tap-frame highlight; its pulsing alpha is measured from here.
		/// </summary>
		private float m_emphasisStartTime;
		/// <summary>
		/// Allocates every collection and fixed array up front so they are non-null before Awake
		/// and the load coroutines run; currentRow starts at -1.
		/// </summary>
		public RhythmController()
		{
			m_musicDataConverter = new MusicDataConverter();
			m_currentAnimationList = new List<AnimationState>();
			currentRow = -1;

			// Sized [PANEL_HIT_INFO_NUM, PanelNum] once here and cleared each frame in
			// UpdatePlaying, so the per-frame judging loop allocates nothing.
			m_panelHitInfo = new HitInfo[PANEL_HIT_INFO_NUM, RhythmGameData.PanelNum];
			m_calcHitPanel = new int[PANEL_HIT_INFO_NUM];
			m_calcPanelResult = new HitInfo[RhythmGameData.PanelNum];

			m_fingerTween = new TweenPosition[2];
			m_emphasisSprite = new UISprite[4];

			m_panelCtrlList = new List<RhythmPanelController>();
			m_debugLabel = new UILabel[2];

			m_textureLoderWrapper = new TextureLoderWrapper();

			m_firstPanelMask = new List<GameObject>();

			m_msgScriptList = new List<SoloMsgScript>();

			m_chipDataList = new List<RhythmChipData>();

			m_dispStoryCardList = new List<CardData>();
		}
		/// <summary>
		/// Returns the data built in loadRankBorder; it is null until that coroutine has run.
		/// </summary>
		public RhythmGameData GetRhythmData()
		{
		    return m_gameData;
		}
		/// <summary>
		/// True only in MC_MODE_BEGIN; during MC_MODE_FINISH skills and judgement treat notes as
		/// ordinary again.
		/// </summary>
		private bool isMcMode { get { return m_step == STEP.MC_MODE_BEGIN; } }
		private bool isDebugMode { get { return Singleton<RhythmTestData>.GetInstance().isEnable; } }
		/// <summary>
		/// Reads one-shot mode flags, prepares a local session when there is no server, configures
		/// cameras and device settings, caches scene objects and starts loading; play itself begins
		/// only when loading calls GameStart.
		/// </summary>
		private void Awake()
		{
			isPauseEnable = false;

			// Takes the tutorial type and clears it in shared data, so a later scene load does not
			// repeat the tutorial unless it is set again, as OnClickTutorialDialog does.
			m_tutorialMode = Singleton<RhythmRamData>.GetInstance().tutorialType;
			Singleton<RhythmRamData>.GetInstance().tutorialType = 0;

			m_calibrationMode = Singleton<RhythmRamData>.GetInstance().calibrationType;
			Singleton<RhythmRamData>.GetInstance().calibrationType = 0;

			// AGAIN replays the normal tutorial with sub-mode 1, which later offers the
			// practice-or-challenge dialog instead of moving on.
			if(m_tutorialMode == (int)RhythmRamData.TutorialType.AGAIN)
			{
				m_tutorialMode = (int)RhythmRamData.TutorialType.NORMAL_TUTO;
				m_tutorialModeSub = 1;
			}

			//NoHostモードの初期値設定
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				// No session key, or no-host mode: creates a local connection and session, starts
				// the player, card, deck, character and musical requests, and fills default
				// selections so the scene can run without a server.
				Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));

				Singleton<UserStatus>.GetInstance().sKey = new Ralnezo.CmnAccount.SessionKey();
				MonoSingleton<RequestManager>.GetInstance().isNoHost = true;
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false,true,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(false,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false,true,true);
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(0,0,false,true,true);
				Singleton<RhythmRamData>.GetInstance().selectDeckIndex = 0;
				// Takes the first entry of musicalFriendActorList as the friend, so that list
				// needs an element at this point.
				Singleton<RhythmRamData>.GetInstance().selectFriendId = Singleton<UserStatus>.GetInstance().musicalFriendActorList[0].id;
				Singleton<RhythmRamData>.GetInstance().useTensionPoint = true;
				Singleton<OptionMenuData>.GetInstance().InitData();
				Singleton<OptionMenuData>.GetInstance().swRhythmEffect[0] = true;
				// Effect switch 0 is forced on and switch 2 follows the test quality; switch 0
				// decides in UpdateMcEffectEx whether a full solo effect plays.
				Singleton<OptionMenuData>.GetInstance().swRhythmEffect[2] = Singleton<RhythmTestData>.GetInstance().rhythmQuality == OptionMenuData.RhythmQuality.HIGH;

				// Installs a perform-system entry with an open date range and a default MC voice,
				// so code reading the perform system finds data in no-host mode.
				var ps = new MasterData.PerformSystem();
				ps.start_date = "2000-01-01 00:00:00";
				ps.end_date = "2036-01-01 00:00:00";
				ps.active_flg = true;
				ps.default_mc_voice_id = 601;
				Singleton<MasterStatus>.GetInstance().SetPerformSystem(ps);
				SelMusicalManager.SettingEventByNohost();
			}

			//画面トランジションのロード
			MonoSingleton<CommonWindow>.GetInstance().Load();
			//テキストリソースマネージャのロード
			Singleton<TextResourceManager>.GetInstance().Load();

			// Gyro and auto-rotation are turned off during play; OnDestroy restores the saved gyro
			// flag and re-enables auto-rotation.
			oldGyroFlag = Input.gyro.enabled;
			Input.gyro.enabled = false;
			Utility.ScreenAutoRotateEnable(false);

			//SEの同時操作数の上限緩和
			AdxSoundManager.GetInstance().limitConcurrentEnable = true;

			// Found by object name, so renaming "SoundCtrl", "UI Root" or "TapEffectBox" in the
			// scene breaks these lookups.
			m_soundCtrl = GameObject.Find("SoundCtrl").GetComponent<RhythmSoundController>();
			m_guiCtrl = GameObject.Find("UI Root").GetComponent<RhythmGuiController>();
			m_tapEffectCtrl = GameObject.Find("TapEffectBox").GetComponent<RhythmHitResultContoller>();

			for (int i = 0; i < 2; i++)
			{
				m_debugLabel[i] = GameObject.Find("DebugLabel" + i).GetComponent<UILabel>();
				m_debugLabel[i].gameObject.SetActive(false);
			}

			// An event mask of 0 stops this camera from sending UI events, leaving input to the UI
			// camera.
			GameObject.Find("MiddleCamera").camera.eventMask = 0;

			// The background and front cameras copy the main camera's position, rotation and
			// orthographic size so all layers line up on screen.
			GameObject.Find("BgCamera").transform.localPosition = Camera.main.transform.position;
			GameObject.Find("BgCamera").transform.localRotation = Camera.main.transform.localRotation;
			GameObject.Find("BgCamera").camera.orthographicSize = Camera.main.orthographicSize;
			GameObject.Find("BgCamera").camera.eventMask = 0;

			GameObject.Find("FrontCamera").transform.localPosition = Camera.main.transform.position;
			GameObject.Find("FrontCamera").transform.localRotation = Camera.main.transform.localRotation;
			GameObject.Find("FrontCamera").camera.orthographicSize = Camera.main.orthographicSize;
			GameObject.Find("FrontCamera").camera.eventMask = 0;

			m_bgObject = GameObject.Find("BGs/bg").transform;

			Transform uiRootTrns = GameObject.Find("UI Root").transform;

			Transform indicatorTrns = Utility.FindChild(uiRootTrns, "Indicator");

			m_goConnect = indicatorTrns.SafeFind("IndConnect").gameObject;
			m_goConnect.SetActive(false);

			m_tipsController = GameObject.Find("TipsGui").transform.FindChild("PanelTips").GetComponent<TipsController>();

			m_cardNewbieScene = GameObject.Find("NewbieStory").transform.FindChild("CardNewbieScenePrefab").GetComponent<CardNewbieScene>();
			// Registers this controller so the story prefab's finish callback reaches
			// OnStorySceneFinish.
			m_cardNewbieScene.SetCardNewbieSceneInterface(this);

			m_tweenWatchGuardMask = uiRootTrns.FindChild("Camera/TweenWatchGuardMask").gameObject;

			// Built after the scene objects it looks up exist; it also searches this object's own
			// "Lines" child.
			m_pt = new PerformanceTemporary(this.transform);

			// Tutorial UI and scenario are prepared before loading, and the normal tutorial uses
			// deck 0.
			if (m_tutorialMode > 0)
			{
				SetupTutorial(m_tutorialMode);
				if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
				{
					Singleton<RhythmRamData>.GetInstance().selectDeckIndex = 0;
				}
			}

			MoveScene = "SelRhythm";

			// Debug mode writes a small file to persistentDataPath, returns to "RhythmTest"
			// afterwards and shows both labels; otherwise dispInfo shows only label 1.
			if (isDebugMode)
			{
				string out_path = Application.persistentDataPath + "/tmp.txt";
				System.IO.File.WriteAllText(out_path, "test");
				MoveScene = "RhythmTest";
				for (int i = 0; i < 2; i++)
				{
					m_debugLabel[i].gameObject.SetActive(true);
				}
			}
			else if (Singleton<RhythmTestData>.GetInstance().dispInfo)
			{
				m_debugLabel[1].gameObject.SetActive(true);
			}

			// Started by name as a coroutine; its last act is GameStart, which moves the machine
			// out of START_WAIT.
			StartCoroutine("loadStreamingAssetData");
		}

		private void OnDestroy()
		{
			// Restores quality level, gyro and auto-rotation when the scene is torn down.
			QualitySettings.SetQualityLevel(oldQualityLevel, true);
			Input.gyro.enabled = oldGyroFlag;
			Utility.ScreenAutoRotateEnable(true);
		}

		/// <summary>
		/// Returns a copy of the vector with only z replaced; used to place lines and effects at
		/// fixed depths.
		/// </summary>
		public static Vector3 SetVectorZ(Vector3 src, float z)
		{
			return new Vector3(src.x, src.y, z);
		}

		private void Start()
		{
			// In no-host mode binds three CPK archives by name before anything reads them.
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				AdxFileManager.GetInstance().BindCpkFile("Etcetera000", 0);
				AdxFileManager.GetInstance().BindCpkFile("DramaData000", 0);
				AdxFileManager.GetInstance().BindCpkFile("DramaData001", 0);
			}

			// Hides every PEx panel; start effect step 6 shows them again with their entry
			// animation.
			for (int i = 0; i < RhythmGameData.PanelNum; i++)
			{
				GameObject go = GameObject.Find("PEx" + i);
				if (go)
				{
					go.SetActive(false);
				}
			}

			// The guard mask stays off until END_EFFECT, where it blocks input for the end
			// sequence.
			m_tweenWatchGuardMask.SetActive(false);
		}

		private void Update()
		{
			// Cleared every frame; only the states below that allow pausing set it back to true.
			isPauseEnable = false;

			// Each case does one frame of work. Cases ending in WAIT only watch a flag or
			// animation, and many transitions happen outside this switch, in coroutines or dialog
			// callbacks.
			switch (m_step)
			{
				// NO lasts one frame, then START_WAIT waits for GameStart.
				case STEP.NO:
					m_step = STEP.START_WAIT;
					break;
				case STEP.START_WAIT:
					break;
				// START_EFFECT runs once: tutorial music in the normal tutorial and silence
				// otherwise, fade hidden, frame lines drawn with animation, and the tension bonus
				// banner when tension points are used.
				case STEP.START_EFFECT:
					if (m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO)
					{
						AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
					}
					else
					{
						AdxSoundManager.GetInstance().PlayBgm("bgm_drama_basic01", true);
					}

					m_fadeAnime.Play("RhythmFadeHide");
					SetupLine(true);
					m_effStep = 0;
					m_step = STEP.START_EFFECT_WAIT;

					if (Singleton<RhythmRamData>.GetInstance().useTensionPoint)
					{
						AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_78", false);

						m_pt.tensionBonusAnim[0].gameObject.SetActive(true);
						// Chooses the lottery effect shown first. Random.Range(0,100) gives 0..99,
						// so with 5 effects the index is 0..4; the list must not be empty.
						int tbi = UnityEngine.Random.Range(0, 100) % m_gameData.m_personal.md_tensionBonusResult.lotteryEffect.Count;
						var uisp = m_pt.tensionBonusTween[0].gameObject.GetComponent<UISprite>();
						uisp.spriteName = MusicalGameUtill.TensionBonusType2SprName(m_gameData.m_personal.md_tensionBonusResult.lotteryEffect[tbi]);
						m_pt.tensionBonusAnim[0].Play("tensionbonus_main_in");
					}
					else if(m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO && m_gameData.m_personal.mm_segment == MusicalData.Segment.FULL)
					{
						AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_43", false);
					}

					m_guiCtrl.SetGameDataTensionBonus(m_gameData);

					break;
				case STEP.START_EFFECT_WAIT:
					// Start effect done: tutorial modes go to the scenario, ordinary play and
					// calibration-free runs start the music.
					if (UpdateStartEffect())
					{
						m_step = (m_tutorialMode > 0) ? STEP.START_TUTORIAL : STEP.START_MISIC;
					}
					break;
				case STEP.START_CALIBRATION:
					if (UpdateCalibration())
					{
						m_step = STEP.GOTO_MENU;
					}
					break;
				case STEP.START_TUTORIAL:
					// UpdateTutorial returns true when the scenario reaches FINISH or when there
					// is no scenario.
					if(UpdateTutorial(ref isPauseEnable))
					{
						if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
						{
							// Sub-mode 0 finishes the tutorial; sub-mode 1 asks whether to
							// practise again or go on, and the dialog callback sets the next step.
							if (m_tutorialModeSub == 0)
							{
								m_step = STEP.GOTO_MENU;
							}
							else
							{
								List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
								list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習"));
								list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "挑戰!"));
								m_dialogCtrl.Open("複習節奏練習", "在遊玩音樂劇前\n要再練習一次節奏點擊和長按點擊嗎？\n\n※可以隨時中斷練習", list, false, this.OnClickTutorialDialog);
								m_step = STEP.NEXT_CHECK_BY_TUTORIAL;
							}
						}
						else
						{
							m_step = STEP.START_MISIC;
						}
					}
					break;
				// Idles until OnClickTutorialDialog sets GOTO_MENU.
				case STEP.NEXT_CHECK_BY_TUTORIAL:
					break;
				case STEP.START_MISIC:
					//WebPlayerでは起動時間が合うとchipDataListの再生中更新がなくなるのでリセット
					for (int i = 0; i < m_chipDataList.Count; i++)
					{
						// Chip states are reset so playback starts from a clean chart.
						m_chipDataList[i].Reset();
					}
					//停止して再生
					CriAtomPlugin.Pause(true);
					// The Atom plugin is paused and resumed straight away before BGM starts; the
					// same pair appears in END_EFFECT and on resume.
					CriAtomPlugin.Pause(false);
					m_soundCtrl.PlayBgm();
					m_step = STEP.PLAYING;

					break;
				case STEP.PLAYING:
					// Only PLAYING and the MC states enable the pause button, and the check after
					// the switch can still disable it while sound is not prepared.
					isPauseEnable = true;
					UpdatePlaying();
					break;
				case STEP.MC_MODE_BEGIN:
				case STEP.MC_MODE_FINISH:
					isPauseEnable = true;
				    // In the MC states the solo effect advances first and normal judging then
				    // runs, so notes keep playing during the solo.
				    UpdateMcEffectEx();
					UpdatePlaying();
					break;
				// The pause menu is open; PauseObserver leaves this state.
				case STEP.PAUSE_WAIT:
					//Pauseへの遷移中はここで操作をロックしている
					//OnApplicationPauseも関数を止められないので新規の問題なさそう
					//メンテ入るまで注視が必要です
					break;
				case STEP.FAILED_EFFECT:
					// FAILED_EFFECT runs once: game-over sound, skill visuals cleared and
					// UpdateFailedEffect started, which later sets UPLOAD_RESULT or resumes play.
					AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "jng_gameover01", false);
					ResetSkillEffect();
					StartCoroutine(UpdateFailedEffect());
					m_step = STEP.FAILED_EFFECT_WAIT;
					break;
				case STEP.FAILED_EFFECT_WAIT:
					break;
				case STEP.END_EFFECT:
					// END_EFFECT runs once: hides the pause button, raises the guard mask and
					// restarts the effect counter for UpdateEndEffect.
					CriAtomPlugin.Pause(true);
					CriAtomPlugin.Pause(false);
					m_step = STEP.END_EFFECT_WAIT;
					m_guiCtrl.SetPauseDisp(false);
					m_tweenWatchGuardMask.SetActive(true);
					m_effStep = 0;
					break;
				case STEP.END_EFFECT_WAIT:
					if (UpdateEndEffect())
					{
						m_step = STEP.UPLOAD_RESULT;
					}
					break;
				case STEP.UPLOAD_RESULT:
					// A playMusicalId of 0 means there is no musical to upload for. A finished
					// non-debug run still sends a finish request with zero values and shows the
					// result; debug runs leave, others go to tips.
					if (Singleton<RhythmRamData>.GetInstance().playMusicalId == 0)
					{
						if (m_gameData.m_isFinish && !isDebugMode)
						{
							MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(0,
								"0",
								0,
								0,
								0,
								new List<int>(),
								0,
								MusicalData.ComboStatus.NO,
								false,
								0,
								0,
								0,
								0,
								true, true, false);
							m_guiCtrl.MakeDictionary(m_gameData, m_textureLoderWrapper);
							m_step = STEP.RESULT_BEGIN;
						}
						else
						{
							if (isDebugMode)
							{
								m_step = STEP.GOTO_MENU;
							}
							else
							{
								m_step = STEP.TIPS_START;
							}
						}
					}
					else
					{
						// A real musical: UploadResult posts the score and refreshes data, then
						// sets isUploadFinish.
						StartCoroutine(
							UploadResult(Singleton<UserStatus>.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId)));
						m_step = STEP.UPLOAD_RESULT_WAIT;
					}
					break;
				case STEP.UPLOAD_RESULT_WAIT:
					// After the upload, a finished performance shows the result screen and an
					// abandoned or failed one goes straight to tips.
					if (isUploadFinish)
					{
						if (m_gameData.m_isFinish)
						{
							m_step = STEP.RESULT_BEGIN;
						}
						else
						{
							m_step = STEP.TIPS_START;
						}
					}
					break;
				case STEP.RESULT_BEGIN:
					// The background camera switches to a solid-colour clear for the result
					// screen.
					GameObject.Find("BgCamera").GetComponent<Camera>().clearFlags = CameraClearFlags.SolidColor;
			        //クリア判定エフェクト
					m_guiCtrl.StartResultEffect(m_gameData, this);
					m_step = STEP.RESULT_WAIT;
					break;
				case STEP.RESULT_WAIT:
					// When the result effect ends, BGM stops and the play field is cleared before
					// the story list is built.
					if (!m_guiCtrl.isPlayResultEffect())
					{
						m_step = STEP.STORY_MAKE_LIST;
						AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
						m_bgObject.gameObject.SetActive(false);
						m_guiCtrl.AllClear();
					}
					break;
				case STEP.STORY_MAKE_LIST:
					//card list
					foreach (MusicalData.RewardData rd in m_gameData.GetEnableRewardList(AssetData.TYPE.CARD))
					{
						//既に取得したカードは弾かれる。
						if (!Singleton<UserStatus>.GetInstance().IsAlreadyObtainedCard(rd.mstId))
						{
							// Only cards not yet obtained get a story; the cast expects
							// cardPictorialTable to hold a CardData under the reward id.
							CardData card = (CardData)Singleton<UserStatus>.GetInstance().cardPictorialTable[rd.mstId];
							m_dispStoryCardList.Add(card);
						}

						// Every reward card is then recorded in the pictorial, after the obtained
						// check for that card has been made.
						CardData newCard = new CardData();
						newCard.mstId = rd.mstId;
						Singleton<UserStatus>.GetInstance().AddCardPictorial(newCard);
					}

					//デバッグ用にnohostならカードを１枚足す。
					if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
					{
						// No-host mode replaces the list with exactly one test card so the story
						// flow can be exercised.
						m_dispStoryCardList.Clear();
						m_dispStoryCardList.Add(CardData.getTestData(0));
					}

					m_currentStoryIndex = -1;
					m_step = STEP.STORY_START;
					break;
				case STEP.STORY_START:
					// Waits until no request runs, then plays the next story or moves to tips.
					// Example: two cards use indexes 0 and 1; the third pass sees index 2 equal to
					// the count and goes to tips.
					if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
					{
						m_currentStoryIndex++;
						if (m_dispStoryCardList.Count > m_currentStoryIndex)
						{
							m_isPlayingStory = true;
							m_cardNewbieScene.Init(m_dispStoryCardList[m_currentStoryIndex]);
							m_cardNewbieScene.CallStartScene();
							m_step = STEP.STORY_PLAY_WAIT;
						}
						else
						{
							m_step = STEP.TIPS_START;
						}
					}
					break;
				case STEP.STORY_PLAY_WAIT:
					if (!m_isPlayingStory)
					{
						m_step = STEP.STORY_START;
					}
					break;
				case STEP.TIPS_START:
					m_cardNewbieScene.gameObject.SetActive(false);
					// Tips index 1 for a finished full-combo run; otherwise during an event
					// Random.Range(0,2) gives 0 or 1, and 0 picks 2 or 3 by event type. In all
					// other cases the controller keeps its existing index.
					if(m_gameData.m_isFinish && m_gameData.comboStatus == MusicalData.ComboStatus.ACHIEVED_FULL)
					{
						m_tipsController.m_useArrayIndex = 1;
					}
					else if(EventDataAccessor.Common.isEventEnable && UnityEngine.Random.Range(0,2) == 0)
					{
						switch(EventDataAccessor.Common.configType)
						{
							case EventDataAccessor.ConfigType.SCORE : m_tipsController.m_useArrayIndex = 2; break;
							case EventDataAccessor.ConfigType.DRAMA : m_tipsController.m_useArrayIndex = 3; break;
						}
					}
					m_tipsController.gameObject.SetActive(true);
					m_step = STEP.TIPS_WAIT;
					break;
				case STEP.TIPS_WAIT:
					if(m_tipsController.IsFinish())
					{
						m_step = STEP.GOTO_MENU;
					}
					break;
				case STEP.GOTO_MENU:
					// Stops BGM, restores the concurrent-sound limit, saves volume and disposes
					// the sound controller before choosing the next scene.
					AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
					AdxSoundManager.GetInstance().limitConcurrentEnable = AdxSoundManager.limitConcurrentEnableDefault;
					AdxSoundManager.GetInstance().SaveVolume();
					m_soundCtrl.DisposeSound();

					// Calibration returns to the options screen.
					if (m_calibrationMode != 0)
					{
						Singleton<EtcMenuData>.GetInstance().currentModeType = EtcMenuMainController.MODE_TYPE.OPTION;
						MoveScene = "EtcMenu";
					}
					else if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
					{
						
						if(m_tutorialModeSub == 0)
						{
							// Tutorial sub-mode 0 records tutorial progress and goes to the next
							// tutorial story; sub-mode 1 reloads "Rhythm", with tutorialType
							// already set by OnClickTutorialDialog.
							MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN003,false, true, false);
							MoveScene = "TutorialStory2";
						}
						else
						{
							MoveScene = "Rhythm";
						}
					}
					else if (m_tutorialMode == (int)RhythmRamData.TutorialType.FIRST_TIME)
					{
						MoveScene = "TutorialHome";
					}
					else
					{
						// Ordinary play: the musical list screen is told to skip its refresh, and
						// it receives the newly opened musicals and quest info prepared here.
						Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = true;
						#region Musical List Invite Check
						{
							//遊べるざまスを突っ込むとエラーが出るので、最新リストでミスマッチを確保し、新規のみをOpenListに
						    Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Clear();

							//パラメータからパラメータをSubする方法に変更する。
							var snap1 = new RhythmSnapGameData();
							// The user's current parameters minus the pre-game snapshot leave the
							// musicals that changed during this play; those still marked NO_PLAY
							// are the newly opened ones.
							snap1.SnapParameter(Singleton<UserStatus>.GetInstance(), m_gameData.m_preGameData.m_leaderCharaId);
							snap1.Sub(m_gameData.m_preGameData);
							#region Local Check
							foreach (var item in snap1.m_musicalSnapData)
							{
							    MusicalGameData mgd = Singleton<UserStatus>.GetInstance().musicalGameDataList.Find(item2 => item2.mm_mstID == item.mm_mstID);
							    if (mgd != null && mgd.md_playStatus == MusicalData.PlayStatus.NO_PLAY)
							    {
							        Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Add(mgd);
							    }
							} 
							#endregion

						    //BONUSEditionのSPLタグを保持しておく　No/S/A/B/C/
						    int[] segmentRatio = new[] { 0, 1, 2, 3, 4};
						    // Sorts by segment value through segmentRatio, which is the identity
						    // over 0..4, so segment values must stay in that range. Example:
						    // segments with values 3 and 1 sort as 1, then 3.
						    Singleton<RhythmRamData>.GetInstance().openMusicalDataList.Sort((a, b) => segmentRatio[(int)a.mm_segment] - segmentRatio[(int)b.mm_segment]);
						}
						#endregion
						#region Quest Candidate Check
						// Cleared first so a user without quest info passes null on; otherwise a
						// new list is handed over so later changes to the user's list do not reach
						// it.
						Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = null;
						if (Singleton<UserStatus>.GetInstance().mainQuestClearInfoList != null)
						{
							Singleton<RhythmRamData>.GetInstance().m_mainQuestClearInfoList = new List<PlayerData.MainQuestInfo>(Singleton<UserStatus>.GetInstance().mainQuestClearInfoList); 
						} 
						#endregion
					}
			        // The fade starts here; GOTO_MENU_WAIT loads the scene when it ends.
			        m_fadeAnime.Play("RhythmFadeShow");
					m_step = STEP.GOTO_MENU_WAIT;
					break;
				case STEP.GOTO_MENU_WAIT:
					if (!m_fadeAnime.isPlaying)
					{
						// Loads MoveScene once the fade has ended and resets the machine to NO.
						Application.LoadLevel(MoveScene);
						m_step = STEP.NO;
					}
					break;
				case STEP.RESUME_WAIT:
					break;
			}

			//onAudioPluginが解除できないので、チュートリアルのみ処理追加中 20130705現在
			//Pauseできない状態は、曲再生前と後
			if(m_step != STEP.START_TUTORIAL && !m_soundCtrl.IsPrepareFinish)
			{
				// Outside the tutorial, pausing stays off until the sound controller has finished
				// preparing.
				isPauseEnable = false;
			}

			// The pause button shows the final value; CheckOtherAudioPlaying may then pause play
			// if another app is playing audio.
			m_guiCtrl.SetPauseButtonEnable(isPauseEnable);
			CheckOtherAudioPlaying();

			// The static transition flags last only until the end of the frame in which they are
			// set.
			change_auto_play = false;
			change_end_play = false;

			//通信中はコネクティングの表示をする
			SetDispConnect();
		}
		private void SetDispConnect()
		{
			// Shows the indicator while a request runs, during the upload wait and during
			// START_WAIT, which covers loading; SetActive is only called when the state actually
			// changes.
			bool isActive = m_goConnect.activeSelf;
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() ||
				m_step == STEP.UPLOAD_RESULT_WAIT ||
				m_step == STEP.START_WAIT)
			{
				if (!isActive)
				{
					m_goConnect.SetActive(true);
				}
			}
			else
			{
				if (isActive)
				{
					m_goConnect.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Sets the title and credit labels and places the four frame lines from panel vertices.
		/// With isStartAnime it also plays the line and title animations that UpdateStartEffect
		/// watches.
		/// </summary>
		private void SetupLine(bool isStartAnime)
		{
			var panels = GameObject.Find("Panels").transform;

			var mpgm = m_gameData.m_groupMaster;

			baseLineTrns = GameObject.Find("Lines").transform;
			baseLineTrns2 = GameObject.Find("PanelTitleLine").transform;

			string title = m_gameData.m_personal.mm_title;
			// The normal tutorial uses a fixed title and drops the group master, so no credits are
			// written.
			if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
			{
				title = "\n音樂劇練習"; 
				mpgm = null;
			}

			baseLineTrns2.FindChild("tie_black_01/ContainerInfo/Label00").GetComponent<UILabel>().text = title;

			if (mpgm != null)
			{
				UILabel label = baseLineTrns2.FindChild("tie_black_01/ContainerInfo/Label01").GetComponent<UILabel>();
				label.text = string.Empty;
				if (mpgm.writer != string.Empty)
				{
					label.text = label.text + "作詞：" + mpgm.writer;
				}
				if (mpgm.writer != string.Empty && mpgm.composer != string.Empty)
				{
					label.text = label.text + "　　";
				}
				if (mpgm.composer != string.Empty)
				{
					label.text = label.text + string.Empty + mpgm.composer;
				}
				if (m_gameData.m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
				{
					label.text = string.Empty;
				}
			}

			//左のライン
			float z = -0.5f;
			// Each side line joins vertex 1 of an upper panel to vertex 3 of the panel below,
			// extended at both ends by half their distance. Example: vertices (0,10) and (0,-10)
			// differ by (0,20), so the line runs from (0,20) to (0,-20). Left uses PEx0/PEx4,
			// right PEx1/PEx5, centre PEx2/PEx6, all at z -0.5.
			Vector3[] lineVec0 = new Vector3[2];
			Vector3 panelAdjLeft0 =
				panels.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[1].vert
				- panels.Find("PEx" + 4).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			lineVec0[0] =
				SetVectorZ(panels.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[1].vert + panelAdjLeft0 * 0.5f, z);
			lineVec0[1] =
				SetVectorZ(panels.Find("PEx" + 4).GetComponent<RhythmPanelController>().verticesInfo[3].vert - panelAdjLeft0 * 0.5f, z);
			SetupLineSub(0, lineVec0);

			//右のライン
			Vector3[] lineVec1 = new Vector3[2];
			Vector3 panelAdjLeft1 =
				panels.Find("PEx" + 1).GetComponent<RhythmPanelController>().verticesInfo[1].vert
				- panels.Find("PEx" + 5).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			lineVec1[0] =
				SetVectorZ(panels.Find("PEx" + 1).GetComponent<RhythmPanelController>().verticesInfo[1].vert + panelAdjLeft1 * 0.5f, z);
			lineVec1[1] =
				SetVectorZ(panels.Find("PEx" + 5).GetComponent<RhythmPanelController>().verticesInfo[3].vert - panelAdjLeft1 * 0.5f, z);
			SetupLineSub(1, lineVec1);

			//中央
			Vector3[] lineVec2 = new Vector3[2];
			Vector3 panelAdjRight1 =
				panels.Find("PEx" + 2).GetComponent<RhythmPanelController>().verticesInfo[1].vert
				- panels.Find("PEx" + 6).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			lineVec2[0] =
				SetVectorZ(panels.Find("PEx" + 2).GetComponent<RhythmPanelController>().verticesInfo[1].vert + panelAdjRight1 * 0.5f, z);
			lineVec2[1] =
				SetVectorZ(panels.Find("PEx" + 6).GetComponent<RhythmPanelController>().verticesInfo[3].vert - panelAdjRight1 * 0.5f, z);
			SetupLineSub(2, lineVec2);

			//底
			z = -0.4f;
			// The bottom line joins vertex 2 of PEx0 to vertex 3 of PEx3 with the same
			// half-distance extension, at z -0.4.
			Vector3[] lineVec3 = new Vector3[2];
			Vector3 panelAdjUnder1 =
				panels.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[2].vert
				- panels.Find("PEx" + 3).GetComponent<RhythmPanelController>().verticesInfo[3].vert;
			lineVec3[0] =
				SetVectorZ(panels.Find("PEx" + 0).GetComponent<RhythmPanelController>().verticesInfo[2].vert + panelAdjUnder1 * 0.5f, z);
			lineVec3[1] =
				SetVectorZ(panels.Find("PEx" + 3).GetComponent<RhythmPanelController>().verticesInfo[3].vert - panelAdjUnder1 * 0.5f, z);
			SetupLineSub(3, lineVec3);

			if (isStartAnime)
			{
				baseLineTrns.GetComponent<Animation>().Play();
				baseLineTrns2.GetComponent<Animation>().Play("guiGameStartTitleAnime0");
			}
		}

		/// <summary>
		/// Writes both endpoints into the LineRenderer and its SimpleLineRenderer twin. The twin
		/// stays hidden until start effect step 10 swaps them, and the end effect swaps them back.
		/// </summary>
		private void SetupLineSub(int lineIndex, Vector3[] ele)
		{
			for (int i = 0; i < ele.Length; ++i)
			{
				m_pt.frameLine[lineIndex].SetPosition(i, ele[i]);
				m_pt.frameLineSub[lineIndex].SetElement(i, ele[i]);
				m_pt.frameLineSub[lineIndex].gameObject.SetActive(false);
			}
		}

		public void GameStart()
		{
			// Ignored unless the machine is waiting to start and loading has finished, so a second
			// call does nothing once play has begun.
			if (m_step == STEP.START_WAIT && m_isFinishLoad)
			{
				if (m_calibrationMode == 0)
				{
					m_step = STEP.START_EFFECT;
				}
				else
				{
					// Calibration stops any BGM and runs its own flow instead of the start effect.
					AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
					m_step = STEP.START_CALIBRATION;
				}
			}
		}

		public void GameExitForce()
		{
			// Loads MoveScene at once, skipping the fade, the result upload and the GOTO_MENU
			// cleanup.
			Application.LoadLevel(MoveScene);
		}

		public void PauseStart()
		{
			// Only playing, solo, calibration and tutorial states can pause. In the normal
			// tutorial a dialog offers to stop practising and nothing is paused; elsewhere panels,
			// BGM and skill animation freeze and the pause menu opens.
			if (m_step == STEP.PLAYING || m_step == STEP.MC_MODE_BEGIN || m_step == STEP.MC_MODE_FINISH || m_step == STEP.START_CALIBRATION || m_step == STEP.START_TUTORIAL)
			{
				if(m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
				{
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "繼續練習"));
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "挑戰!"));
					m_dialogCtrl.Open("中斷練習", "要中斷練習挑戰正式公演嗎？", list, false, this.OnClickTutorialDialog);
					// Depth 8 keeps the UI camera above the wipe while the dialog shows;
					// OnClickTutorialDialog sets it back to 3.
					m_guiCtrl.m_uiCamera.depth = 8f; //1fだとP_COMMON_WIPEに負ける
					m_guiCtrl.m_buttomPanel.SetActive(false);
				}
				else
				{
					m_soundCtrl.SetFadeAtPose(true);

					for (int j = 0; j < m_panelCtrlList.Count; j++)
					{
						m_panelCtrlList[j].m_pauseFlag = true;
					}
					m_soundCtrl.PauseBgm();
					m_guiCtrl.m_pauseMenuWindow.OpenWindow();
					WaitSkillEffect(true);

					m_guiCtrl.m_uiCamera.depth = 8f; //1fだとP_COMMON_WIPEに負ける
					// The current step is saved before entering PAUSE_WAIT so ResumeFromPause can
					// return to playing or a solo state.
					m_stepTemporary = m_step;
					m_step = STEP.PAUSE_WAIT;

					StartCoroutine(PauseObserver());
				}
			}
		}

		private IEnumerator PauseObserver()
		{
			bool isContinue = false;
			// Polls the pause menu each frame until it reports a choice; isContinue tells resume
			// from quit.
			while (!m_guiCtrl.m_pauseMenuWindow.GetResult(ref isContinue))
			{
				yield return null;
			}
			//一時ストップ解除直後は必ず再生
			m_soundCtrl.UpdateVolume();
			m_guiCtrl.m_uiCamera.depth = 3f;
			if (isContinue)
			{
				// Charts of version 1 or higher reapply the pause and segment fades before
				// resuming.
				if (RhythmGameData.m_version > 0)
				{
					//過去の作り込みによるチュートリアル対応
					m_soundCtrl.SetFadeAtPose(true);
					m_soundCtrl.SetFadeAtPart(m_gameData.m_personal.mm_segment, m_soundCtrl.IsRestart);
				}
				StartCoroutine(ResumeFromPause());
			}
			else
			{
				// Quitting clears panel effects and sends the result as an unfinished run.
				for (int i = 0; i < m_panelCtrlList.Count; i++)
				{
					m_panelCtrlList[i].ResetEffect();
				}
				m_step = STEP.UPLOAD_RESULT;
			}
		}

		private IEnumerator ResumeFromPause(bool isRestart = true)
		{
			// RESUME_WAIT holds Update while the countdown runs; panels are released and audio
			// restarted only after it.
			m_step = STEP.RESUME_WAIT;
			yield return StartCoroutine(m_guiCtrl.ResumeCountEffect());
			for (int i = 0; i < m_panelCtrlList.Count; i++)
			{
				m_panelCtrlList[i].m_pauseFlag = false;
			}
			//WebPlayerの仕様が固まったら必要かもしれないので、残します
			CriAtomPlugin.Pause(true);
			CriAtomPlugin.Pause(false);

			// true continues BGM from where it paused; false starts it from the time set by
			// SetStartBgmTime, which the game-over continue uses to rewind.
			if (isRestart)
			{
				m_soundCtrl.RestartBgm();
			}
			else
			{
				m_soundCtrl.PlayBgm();
			}
			// Unfreezes the skill clips frozen by PauseStart, then returns to the saved step.
			WaitSkillEffect(false);
			m_step = m_stepTemporary;
		}

		/// <summary>
		/// チュートリアル専用
		/// </summary>
		/// <param name="idx"></param>
		private void OnClickDisableBattle(int idx)
		{
			// Tutorial-only resume: restores volume and UI camera depth, then resumes the same way
			// a continue from the pause menu does.
			m_soundCtrl.UpdateVolume();
			m_guiCtrl.m_uiCamera.depth = 3f;
			StartCoroutine(ResumeFromPause());
		}

		/// <summary>
		/// Posts the play result and refreshes user data; tutorial modes 2 and 3 also send tutorial
		/// progress before and after. Each request is awaited by polling GetIsRequesting, and
		/// isUploadFinish is set only at the very end.
		/// </summary>
		private IEnumerator UploadResult(MusicalGameData playData)
		{
			isUploadFinish = false;
			if (m_tutorialMode == 2)
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN006,false, true, false);
	            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
	            {
	                yield return null;
	            }
			}
			long criErrorCode = 0;
			try
			{
				// Reads a numeric code from the last Atom error message: the characters between
				// the first one and the first colon. Example: "E1234: ..." has its colon at index
				// 5, so Substring(1, 4) gives 1234. A message without a colon or with non-digits
				// throws and gives -1; an empty message leaves 0.
				if (CriWareErrorHandler.lastErrorMessage != null && CriWareErrorHandler.lastErrorMessage != string.Empty)
				{
					criErrorCode = long.Parse(CriWareErrorHandler.lastErrorMessage.Substring(1, CriWareErrorHandler.lastErrorMessage.IndexOf(":") - 1));
				}
			}
			catch
			{
				criErrorCode = -1;
			}
			MonoSingleton<RequestManager>.GetInstance().
					RequestOrderFinishByMusical(playData.mm_mstID,
												playData.md_playingLogId,
												m_gameData.m_score,
												(int)m_gameData.scoreClearType,
												m_gameData.m_maxCombo,
												new List<int>
						                                {
															0,
						                                    m_gameData.m_chipRankNum[1],
						                                    m_gameData.m_chipRankNum[2],
						                                    m_gameData.m_chipRankNum[3],
						                                    m_gameData.m_chipRankNum[4],
						                                    m_gameData.m_chipRankNum[5],
						                                },
												m_gameData.m_retryNum,
												m_gameData.comboStatus,
												m_gameData.m_isMcModeClear,
												m_gameData.specialFlag,
												m_gameData.m_friendData != null ? m_gameData.m_friendData.id : 0,
												m_gameData.m_friendData != null ? m_gameData.m_friendData.leaderCardData.dataId : 0,
												criErrorCode,
												true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			if (m_tutorialMode == 3)
			{
				MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN009,false, true,false);
	            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
	            {
	                yield return null;
	            }
			}

			// Refreshes cards, items, player state, gifts, characters, basics, musicals and
			// avatars in that order before the result screen.
			yield return StartCoroutine(UploadResultByFinishAfter(playData));

			//最終表示用データを作成
			int timeout = 20*60;
			// Builds the result view data, then waits for its textures for at most 20*60 = 1200
			// frames, about 20 seconds at 60 fps, so a stalled download does not hold the flow.
			m_guiCtrl.MakeDictionary(m_gameData, m_textureLoderWrapper);
			//タイムアウトの時間、ダウンロード待ちをする（フリーズ防止）
			while (m_textureLoderWrapper.IsLoading && timeout > 0)
			{
				--timeout;
				yield return null;
			}

			//結果送信後の処理をしたらゲーム終了に移行
			isUploadFinish = true;
		}

		//リクエストに成功した時をトリガとして、使用される自分以外のインスタンスから使用
		/// <summary>
		/// 結果送信後の後、最新のデータを収集
		/// </summary>
		/// <returns></returns>
		public static IEnumerator UploadResultByFinishAfter(MusicalGameData playData)
		{
			//カードの新規取得や進化リストはこちらから取得する
			MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, false);

            // Public and static, so the same refresh can be run with only the musical data. Each
            // request starts after the previous one has finished, with RequestManager polled once
            // per frame.
            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

		    //カードLVUP系のアイテムが必要なさで
		    MonoSingleton<RequestManager>.GetInstance().RequestItemList(true,true, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			//ティッシュPの配布情報を、全体数が更新される可能性があるので拾っておく
			//ティッシュPの能力によるティッシュＢＯＸ消費数(2013/10/7制度対応)
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, false, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			//説明反映されないペナルティ回収系だったので配置
			MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			//成長ボードのLV表示が変わると怖いので、予防的に更新（恋愛度、ラスボら等）
			MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			//パワーとかでミュージカル難易度が埋まるのを予防する
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(true, true, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			//公演終了後に、自動記録で劇場クリアが取れるので、衣装リストを更新したい
			MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, false);

            while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
            {
                yield return null;
            }

			//投票ランキングの最新情報を拾う
			if (EventDataAccessor.Common.isEventEnable && playData.mm_type == MusicalData.Type.EVENT 
				&& EventDataAccessor.Common.isEnableVoteRanking)
			{
				// Vote ranking is refreshed only for event musicals while the event and its vote
				// ranking are both enabled.
				MonoSingleton<RequestManager>.GetInstance().RequestUserEventCharacterList(true, true, false);

				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					yield return null;
				}
			}
		}


		#region GameExitに合わせてこの辺を調整する
		private void OnApplicationPause(bool paused)
		{
			// After the song has finished, outside the normal tutorial, backgrounding does
			// nothing; in ordinary play it pauses when the app is paused and pausing is allowed.
			if (m_soundCtrl.isFinish() && m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO)
			{
				return;
			}
			if (paused && m_calibrationMode == 0 && m_tutorialMode == 0 && isPauseEnable)
			{
				PauseStart();
			}
		}

		//WebPlayerはこっちになるらしい
		private void OnApplicationFocus(bool focus)
		{
			// Same rule as OnApplicationPause, triggered by losing focus.
			if (m_soundCtrl.isFinish() && m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO)
			{
				return;
			}
			if (!focus && m_calibrationMode == 0 && m_tutorialMode == 0 && isPauseEnable)
			{
				PauseStart();
			}
		}
		#endregion

		/// <summary>
		/// 再生終了かDrop時には無視する
		/// </summary>
		private void CheckOtherAudioPlaying()
		{
			// Each frame of ordinary play, pauses if another application is playing audio while
			// pausing is allowed.
			if (m_soundCtrl.isFinish() && m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO)
			{
				return;
			}
			if (m_calibrationMode == 0 && m_tutorialMode == 0 && isPauseEnable)
			{
				if (AudioSessionPlugin.IsOtherAudioPlaying())
				{
					PauseStart();
				}
			}
		}

		//ミュージカル再生中に音楽ストーリーは中断
		public void OnStorySceneStart()
		{
		}
		/// <summary>
		/// Called by the story prefab when a card story ends; lets STORY_PLAY_WAIT advance.
		/// </summary>
		public void OnStorySceneFinish()
		{
			m_isPlayingStory = false;
		}

		#region Calibration機能

		/// <summary>
		/// // true ならSTEP終了
		/// </summary>
		/// <returns></returns>
		private bool UpdateCalibration()
		{
			// Returns false on every path; leaving happens at sub-step 302, which writes GOTO_MENU
			// to m_step itself.
			switch (m_stepByCalib)
			{
				case 0:
					// Step 0 draws lines without animation, swaps the game GUI for the calibration
					// GUI, shows every panel, copies the chart and shows the saved offset on the
					// scroll bar.
					SetupLine(false);
					m_guiCtrl.transform.FindChild("GameGui").gameObject.SetActive(false);
					m_guiCtrl.transform.FindChild("CalibrationGui").gameObject.SetActive(true);
					foreach (RhythmPanelController rpc in m_panelCtrlList)
					{
						rpc.gameObject.SetActive(true);
					}
					musicDataTemporary = new List<RhythmChipData>(m_chipDataList);

					m_calibResult = Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset;
					m_calibScrollBar.value = (m_calibResult / 100f) + 0.5f;

					m_calibTapAnime = m_dialogCtrl.transform.FindChild("TextureImage0/TapAnime").GetComponent<Animation>();

					m_stepByCalib = 1;
					break;

				//フェードインの確認待ち、メニュー
				case 1:
					// Hides the fade; the menu dialog opens on the next frame.
					m_fadeAnime.Play("RhythmFadeHide");
					m_stepByCalib = 2;
					break;
				case 2:
					// OnClickButtonCalibMenu maps button 0 to the automatic measurement (200), 1
					// to the test (205), 2 to saving (211) and any other index to the interruption
					// prompt (600).
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					m_dialogCtrl.transform.FindChild("ContainerCalibration").gameObject.SetActive(true);
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "自動調整"));
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "點擊測試"));
					list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "保存設定"));
					m_dialogCtrl.Open("手動調整點擊時機", "[000000]可移動刻度進行微調整。\n調整結束後記得點擊[FF0000]【點擊測試】[000000]確認結果喔。\n\n\n\n\n\n不知道怎麼調整的人可以先試試看[FF0000]【自動調整】[000000]！", list, true,
					    this.OnClickButtonCalibMenu, new Color32(255, 255, 255, 255), new Vector2(700f, 470f));
					m_stepByCalib = 3;
					break;
				// Idle states: 3 waits for a menu click, 401/501/601 for the prompt answer, 206
				// for the test start and 210 for the finish dialog; only callbacks move them on.
				case 3:
					break;

				//中断確認
				case 400:
				// Prompt shared by three sources: 400 from the measurement, 500 from test
				// playback, 600 from the menu. It stops BGM, lowers the UI camera to depth 4,
				// clears panel effects and steps to x01 to wait.
				case 500:
				case 600:
					var list2 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list2.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.NEGATIVE, "取消"));
					list2.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					m_dialogCtrl.Open("中斷調整", "是否要中斷調整點擊時機，回到目錄畫面？\n\n如果選擇中斷，\n現在設定的點擊時機將會重置。", list2, false, OnClickButtonCalibEnd, null, new Vector2(670, 400));

					m_soundCtrl.StopBgm();
					m_guiCtrl.m_uiCamera.depth = 4f; //1fだとP_COMMON_WIPEに負ける
					foreach (RhythmPanelController rpc in m_panelCtrlList)
					{
						rpc.ResetEffect();
					}
					m_stepByCalib++;
					break;
				case 401:
				case 501:
				case 601:
					break;
				case 402:
				case 502:
				case 602:
					// Cancel lands here as x02 and resumes the source: the measurement restarts at
					// 200, the test at 205, the menu at 2. OK goes to 300 instead.
					switch (m_stepByCalib)
					{
						case 402: m_stepByCalib = 200; break;
						case 502: m_stepByCalib = 205; break;
						case 602: m_stepByCalib = 2; break;
					}
					m_guiCtrl.m_uiCamera.depth = 3f;
					break;

				//自動調整
				case 200:
					// Intro for the automatic measurement: BGM plays while the dialog is open and
					// step 201 pulses the tap cue on every chip; Start moves on to 202.
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list3 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list3.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "Start！"));
					m_dialogCtrl.transform.FindChild("TextureImage0").gameObject.SetActive(true);
					m_dialogCtrl.Open("調整點擊時機", "跟著聲音響起的節奏點擊喜歡演員吧。\n總共會響４次。\n\n\n\n\n\n", list3, false,
						this.OnClickButtonCalibStart, null, new Vector2(670, 470));
					m_oldTimeByCalibration = 0;
					m_soundCtrl.PlayBgm();
					m_stepByCalib = 201;
					break;
				case 201:
					// Finds chips whose hit time falls in (previous frame time, current time] and
					// restarts the tap cue for each.
					long calibTime = m_soundCtrl.getPlayTime();
					for (int i = 0; i < m_chipDataList.Count; ++i)
					{
						if (m_chipDataList[i].m_hitTime > m_oldTimeByCalibration &&
							m_chipDataList[i].m_hitTime <= calibTime)
						{
							m_calibTapAnime.Stop();
							m_calibTapAnime.Play("RhythmCalibTap");
						}
					}
					m_oldTimeByCalibration = calibTime;
					break;
			    case 202:
			        // Restores unshifted chips from the copy so the measurement uses raw chart
			        // times.
			        for (int i = 0; i < m_chipDataList.Count; ++i)
			        {
			            m_chipDataList[i] =
			                new RhythmChipData(musicDataTemporary[i].m_panelIndex, musicDataTemporary[i].m_hitTime,
			                                   musicDataTemporary[i].m_includeTime, musicDataTemporary[i].m_holdTime,
			                                   musicDataTemporary[i].m_slideType, musicDataTemporary[i].m_breakType,
			                                   musicDataTemporary[i].m_isSync, musicDataTemporary[i].m_rowIndex,
			                                   musicDataTemporary[i].m_isNextConnect, musicDataTemporary[i].m_isEndConnect,
			                                   musicDataTemporary[i].m_isLastConnectHold, musicDataTemporary[i].m_segment);
			        }
					m_calibRetrunCollision.enabled = true;

					m_tapEffectCtrl.m_calibrationFlag = true;
					string[] objs = new[] { "BackLayer", "FrontLayer" };

					foreach (var rpc in m_panelCtrlList)
					{
						// BackLayer and FrontLayer are first set to Ignore Raycast and
						// BackLayer/Chara is then put back on the panel layer, so only the
						// character art takes taps; the second loop must run after the first.
						int ignoreRayCastLayer = LayerMask.NameToLayer("Ignore Raycast");
						for (int i = 0; i < objs.Length; i++)
						{
							RhythmPanelController.SetLayerByRecursive(rpc.transform.FindChild(objs[i]).gameObject, ignoreRayCastLayer);
						}
					}
					foreach (var rpc in m_panelCtrlList)
					{
						int panelLayer = rpc.GetLayer();
						RhythmPanelController.SetLayerByRecursive(rpc.transform.FindChild("BackLayer/Chara").gameObject, panelLayer);
						rpc.m_calibrationFlag = true;
					}
					m_stepByCalib = 2030;
					break;
				case 2030:
					// Waits until the intro audio has stopped before starting measurement
					// playback.
					if (m_soundCtrl.isStop())
					{
						m_soundCtrl.PlayBgm();
						m_stepByCalib = 203;
					}
					break;
				case 203:
					// Normal judging runs during the measurement and fills each chip's time lag.
					UpdatePlaying();

					if (m_soundCtrl.isFinish())
					{
						m_calibRetrunCollision.enabled = false;
						m_stepByCalib = 204;
					}
					break;
				case 204:
					// Averages the time lag of chips that got a result, clamps it to ±500 ms and
					// converts to 10 ms units by truncation. Example: lags 30, 50 and 70 average
					// 50, giving 5; an average of -57 gives -5.
					long longCalibResult = 0;
					int chipNum = 0;
					for (int i = 0; i < m_chipDataList.Count; i++)
					{
						if (m_chipDataList[i].m_result == null)
						{
							continue;
						}
						longCalibResult += m_chipDataList[i].m_result.result.timeLag;
						chipNum++;
					}
					longCalibResult /= chipNum;
					m_calibResult = Mathf.Clamp((int)longCalibResult, -500, 500);
					m_calibResult /= 10;
					m_calibScrollBar.value = (m_calibResult / 100f) + 0.5f;
					m_calibNumLabel.text = m_calibResult.ToString();

					m_stepByCalib = 205;
					// Sub value 2 makes the following test end at the finish dialog.
					m_stepByCalibSub = 2;
					break;
				case 205:
					// Test dialog; its Start button moves 206 to 207.
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list4 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list4.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "Start！"));
					m_dialogCtrl.Open("確認調整點擊時機", "實際試試看調整過後的點擊時機到底適不適合吧。", list4, false,
									  this.OnClickButtonCalibStart, null, new Vector2(670f, 250f));
					m_stepByCalib = 206;
					break;

				case 206:
					break;

				//確認１回目停止
				case 207:
					// Rebuilds every chip from the unshifted copy with hitTime + m_calibResult*10,
					// so the test plays with the chosen offset. Example: offset 5 moves a 1000 ms
					// chip to 1050 ms.
					for (int i = 0; i < m_chipDataList.Count; ++i)
					{
						m_chipDataList[i] =
							new RhythmChipData(musicDataTemporary[i].m_panelIndex,
											   musicDataTemporary[i].m_hitTime + m_calibResult*10,
											   musicDataTemporary[i].m_includeTime, musicDataTemporary[i].m_holdTime,
											   musicDataTemporary[i].m_slideType, musicDataTemporary[i].m_breakType,
											   musicDataTemporary[i].m_isSync, musicDataTemporary[i].m_rowIndex,
											   musicDataTemporary[i].m_isNextConnect, musicDataTemporary[i].m_isEndConnect,
											   musicDataTemporary[i].m_isLastConnectHold, musicDataTemporary[i].m_segment);
					}
					m_soundCtrl.PlayBgm();
					m_calibRetrunCollision.enabled = true;

					foreach (var rpc in m_panelCtrlList)
					{
						rpc.ResetEffect();
					}
					// Restores normal panel layers and turns the calibration flags off, so the
					// test behaves like real play.
					m_tapEffectCtrl.m_calibrationFlag = false;
					string[] objs3 = new[] { "BackLayer", "FrontLayer" };

					foreach (var rpc in m_panelCtrlList)
					{
						int panelLayer = rpc.GetLayer();
						for (int i = 0; i < objs3.Length; i++)
						{
							RhythmPanelController.SetLayerByRecursive(rpc.transform.FindChild(objs3[i]).gameObject, panelLayer);
						}
						rpc.m_calibrationFlag = false;
					}
					m_stepByCalib = 208;
					break;

				//２回目停止
				case 208:
					UpdatePlaying();

					if (m_soundCtrl.isFinish())
					{
						m_calibRetrunCollision.enabled = false;
						// When the test ends: after a measurement go to the finish dialog,
						// otherwise back to the menu.
						m_stepByCalib = (m_stepByCalibSub == 2) ? 209 : 2;
					}
					break;
				//調整終了
				case 209:
					List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>> list5 = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
					list5.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "ＯＫ"));
					// OnClickButtonCalibFinish returns to the menu at step 2, where the new value
					// can be saved or adjusted.
					m_dialogCtrl.Open("調整點擊時機結束", "從你點擊的時機計算出符合手感的數值。\n\n也可以手動調整數値\n找出適合自己的點擊時機吧。", list5, false,
						this.OnClickButtonCalibFinish, null, new Vector2(670, 400));
					m_stepByCalib = 210;
					break;
					
				case 211:
					// Saves the offset to the options, then leaves through 300, 301 (fade) and
					// 302.
					Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset = m_calibResult;
					Singleton<OptionMenuData>.GetInstance().SaveData();
					m_stepByCalib = 300;
					break;

				//曲終了
				case 300:
					m_stepByCalib = 301;
					break;

				//フェードアウト待ち
				case 301:
					if (!m_fadeAnime.isPlaying)
					{
						m_stepByCalib = 302;
					}
					break;

				//遷移開始
				case 302:
					// Hands control back to Update's GOTO_MENU; 303 has no case, so this machine
					// idles from here.
					m_step = RhythmController.STEP.GOTO_MENU;
					m_stepByCalib = 303;
					break;
			}

			return false;
		}


		private IEnumerator EffectWaitCalib(float wait, int toStep)
		{
			yield return new WaitForSeconds(wait);
			// Sets the calibration sub-step to toStep after wait seconds.
			m_stepByCalib = toStep;
		}

		private void OnClickButtonCalibStart(int idx)
		{
			// Start button of the measurement and test dialogs: hides the images, stops audio and
			// moves to the next sub-step, 201 to 202 or 206 to 207.
			m_dialogCtrl.transform.FindChild("TextureImage0").gameObject.SetActive(false);
			m_dialogCtrl.transform.FindChild("TextureImage1").gameObject.SetActive(false);
			m_soundCtrl.StopBgm();
			m_stepByCalib += 1;
		}

		private void OnClickButtonCalibFinish(int idx)
		{
			m_stepByCalib = 2;
		}

		private void OnClickButtonCalibMenu(int idx)
		{
			// Button 1 also sets the sub value to 1 so the test returns to the menu.
			if (idx == 0)
			{
				m_stepByCalib = 200;
			}
			else if (idx == 1)
			{
				m_stepByCalib = 205;
				m_stepByCalibSub = 1;
			}
			else if (idx == 2)
			{
				m_stepByCalib = 211;
			}
			else
			{
				m_stepByCalib = 600;
			}
			m_dialogCtrl.transform.FindChild("ContainerCalibration").gameObject.SetActive(false);
		}

		private void OnClickButtonCalibEnd(int idx)
		{
			// Button 0 (cancel) moves x01 to x02; button 1 (OK) leaves through 300 without saving.
			if (idx == 0)
			{
				m_stepByCalib += 1;
			}
			else if (idx == 1)
			{
				m_stepByCalib = 300;
			}
		}

		public void OnClickButtonCalibReturn()
		{
			m_calibRetrunCollision.enabled = false;
			// Return pressed during the measurement (203) goes to prompt 400; pressed at any other
			// time it goes to 500.
			m_stepByCalib = (m_stepByCalib == 203) ? 400 : 500;
		}


		public void OnValueChangeCalibNum()
		{
			// Inverse of the scroll bar mapping: 0.73 gives round(0.23*100) = 23; the bar's 0..1
			// range keeps the result within -50..50.
			m_calibResult = Mathf.RoundToInt((UIProgressBar.current.value - 0.5f) * 100f);
			m_calibNumLabel.text = m_calibResult.ToString();
		}

		public void OnClickButtonCalibCursor()
		{
			// A button named "ButtonL" steps down by 1 and any other steps up, clamped to -50..50,
			// then the bar follows.
			m_calibResult += (UIButtonCustom.current.name == "ButtonL") ? -1 : 1;
			m_calibResult = Mathf.Clamp(m_calibResult, -50, 50);
			m_calibNumLabel.text = m_calibResult.ToString();
			m_calibScrollBar.value = (m_calibResult / 100f) + 0.5f;
		}

		#endregion

		private IEnumerator loadStreamingAssetData()
		{
			// ロードするまでイージーモードで処理
			// ロードしたjsonの方でプレイデータは作ろう
			var uiCamera = GameObject.Find("UI Root/Camera").GetComponent<Camera>();
			// The UI camera stays above the wipe while loading and drops to 3 once data and skills
			// are ready.
			uiCamera.depth = 8f; //1fだとP_COMMON_WIPEに負ける

			// Order matters: loadRankBorder creates m_gameData, which loadMusicData and
			// loadCardTexture both read.
			yield return StartCoroutine("loadRankBorder");
			yield return StartCoroutine("loadMusicData");
			yield return StartCoroutine("loadCardTexture");

			m_guiCtrl.SetGameData(m_gameData, Singleton<OptionMenuData>.GetInstance().typeRhythmQuality);

			// Ordinary play sends the spend request, then waits both for it to finish and for the
			// musical's playing log id to become neither empty nor "0"; UploadResult later sends
			// that id.
			if (m_gameData.m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO && m_calibrationMode == 0)
			{
				//公演情報をリクエストして受け取る
				MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(
					Singleton<RhythmRamData>.GetInstance().playMusicalId,
					Singleton<UserStatus>.GetInstance().playerDecks[Singleton<RhythmRamData>.GetInstance().selectDeckIndex].index,
					m_gameData.m_friendData == null ? 0 : (ulong)m_gameData.m_friendData.id,
					m_gameData.m_friendData == null ? 0 : m_gameData.m_friendData.leaderCardData.mstId,
					Singleton<RhythmRamData>.GetInstance().useTensionPoint,
					Singleton<RhythmRamData>.GetInstance().useEventItem,
					RhythmRamData.RhythmTutorialType2TutorialMainID(m_tutorialMode),
					true,
					true,
					true);

				// 遊んでいる公演データが公演開始時に取得したプレイログIDを持っていてるのを確認
				MusicalGameData data = Singleton<UserStatus>.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
				if(data != null)
				{
					while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting()
						|| string.IsNullOrEmpty(data.md_playingLogId) || data.md_playingLogId == "0")
					{
						yield return null;
					}
				}
			}

			// Skills are initialised only once the chart and the game data exist.
			m_gameData.m_skillController.Init(m_gameData, Singleton<RhythmRamData>.GetInstance().useTensionPoint);
			uiCamera.depth = 3f;

			m_isFinishLoad = true;
			yield return new WaitForSeconds(0.5f);

			// Called after half a second; this is what moves START_WAIT on.
			GameStart();
		}

		private IEnumerator loadMusicData()
		{
			//javascriptからの起動時、読み込みと並走しないように
			while (!AdxSoundManager.GetInstance().IsReady)
			{
				// Waits for the sound manager before any CPK work.
				yield return null;
			}

			string fileNamePrefix = m_gameData.m_personal.GetFileNamePrefix();

			// Tutorial and calibration share one fixed chart prefix; debug mode then overrides it
			// with the first 8 characters of the test file name, the length of "m_100111".
			if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
			{
				fileNamePrefix = "m_900111";
			}
			else if (m_calibrationMode != 0)
			{
				fileNamePrefix = "m_900111";
			}

			if (isDebugMode)
			{
				fileNamePrefix = Singleton<RhythmTestData>.GetInstance().playFileName.Substring(0, "m_100111".Length);
			}

			if (MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				// Characters 2 to 5 of the prefix name the CPK. Example: "m_100111" gives "1001",
				// so "RhythmDL_1001_000" is bound.
				string cpkName = "RhythmDL_" + fileNamePrefix.Substring("m_".Length, "1001".Length);
				AdxFileManager.GetInstance().BindCpkFile(cpkName + "_000", 0);
			}

			// Order matters: ConvertConfig sets the chart version, which is stored globally and
			// read by SetupBySoundSetting, by Convert when picking the chart file and by the
			// segment handling below.
			yield return StartCoroutine(m_soundCtrl.SetupByCpkBind(fileNamePrefix, m_gameData));
			yield return StartCoroutine(m_musicDataConverter.ConvertConfig(this, fileNamePrefix));
			RhythmGameData.m_version = m_musicDataConverter.m_version;
			m_soundCtrl.SetupBySoundSetting(fileNamePrefix, RhythmGameData.m_version, m_gameData);
			
			yield return StartCoroutine(m_musicDataConverter.Convert(this, fileNamePrefix, isDebugMode,
				this.m_gameData.m_personal.mm_segment, (m_calibrationMode == 1)));
			// Messages are built from the converter output; CreateMassageScript reads the rank
			// digit from the prefix.
			CreateMassageScript(m_musicDataConverter.m_massageData, fileNamePrefix);

			// Chart, solo times and part borders move from the converter into the game data; the
			// solo chip count starts at 0 and is filled during play.
			m_chipDataList = m_musicDataConverter.m_chipDataList;
			m_gameData.m_mcStartTime = m_musicDataConverter.m_mcStartTime;
			m_gameData.m_mcEndTime = m_musicDataConverter.m_mcEndTime;
			m_gameData.m_mcVoiceTime = m_musicDataConverter.m_mcVoiceTime;
			m_gameData.m_partBorder[0] = m_musicDataConverter.m_partBorder[0];
			m_gameData.m_partBorder[1] = m_musicDataConverter.m_partBorder[1];
			m_gameData.m_partBorderInterval[0] = m_musicDataConverter.m_partBorderInterval[0];
			m_gameData.m_partBorderInterval[1] = m_musicDataConverter.m_partBorderInterval[1];
			m_gameData.m_mcChipNum = 0; //0で固定でスタートして、スタート後に探す
			m_gameData.m_mcMaxChipNum = m_musicDataConverter.m_maxMcChipNum;

			//途中から開始の場合、BGM、譜面に時間補正
			long delayTime = 0;
			// For part-only play of version 1+ charts, BGM starts partway: part B at partBorder[0]
			// - partBorderInterval[0]. Example: border 60000 and interval 2000 give a 58000 ms
			// start.
			if (RhythmGameData.m_version > 0)
			{
				MusicalData.Segment currentSegment = m_gameData.m_personal.mm_segment;
				if (currentSegment == MusicalData.Segment.PART_B)
				{
					delayTime += m_gameData.m_partBorder[0] - m_gameData.m_partBorderInterval[0];
				}
				else if (currentSegment == MusicalData.Segment.PART_C)
				{
					delayTime += m_gameData.m_partBorder[1] - m_gameData.m_partBorderInterval[1];
				}
			}
			if (isDebugMode)
			{
				// The debug start time is in seconds, so it is multiplied by 1000.
				delayTime += Singleton<RhythmTestData>.GetInstance().startTime * 1000;
			}
			if (isDebugMode)
			{
				m_gameData.m_personal.mm_damageList = Singleton<RhythmTestData>.GetInstance().damageList;
			}
			m_soundCtrl.SetStartBgmTime(delayTime);

			// A solo start of 0 turns the solo off, because UpdatePlaying only checks solo timing
			// when m_mcStartTime is nonzero; debug uses this when starting past the solo or with
			// noSolo.
			if (isDebugMode && (Singleton<RhythmTestData>.GetInstance().startTime * 1000) > m_gameData.m_mcStartTime)
			{
				m_gameData.m_mcStartTime = 0;
			}
			if (isDebugMode && Singleton<RhythmTestData>.GetInstance().noSolo)
			{
				m_gameData.m_mcStartTime = 0;
			}

			if (isDebugMode && Singleton<RhythmTestData>.GetInstance().randomSeed != 0)
			{
				// A nonzero debug seed fixes Unity's random sequence and then reassigns every
				// chip's panel through CustomizeRandomEx.
				UnityEngine.Random.seed = Singleton<RhythmTestData>.GetInstance().randomSeed;
				CustomizeRandomEx();
			}

			int preCount = m_chipDataList.Count;
			//指定したより前のデータを消去
			if (isDebugMode && Singleton<RhythmTestData>.GetInstance().startTime != 0)
			{
				// Chips before the debug start time are removed; m_maxChipNum and m_debugOffset
				// come from the remaining count.
				m_chipDataList.RemoveAll(
					s => Singleton<RhythmTestData>.GetInstance().startTime * 1000 > s.m_hitTime);
			}
			m_gameData.m_maxChipNum = m_chipDataList.Count;
			m_debugOffset = preCount - m_gameData.m_maxChipNum;

			Dorbetor.Log.w(m_chipDataList.Count);
		}

		private IEnumerator loadCardTexture()
		{
			//テクスチャ読み込み
			for (int i = 0; i < RhythmGameData.PanelNum; i++)
			{
				// Tutorial and calibration request the fixed card files per panel; ordinary play
				// requests each deck card's art for its rhythm position, then the friend leader,
				// the leader's name icon, both backgrounds and the tension bonus art.
				if (m_gameData.m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO
					|| m_calibrationMode != 0)
				{
					m_textureLoderWrapper.RequestLoad(TutorialFileName[i]);
				}
				else
				{
					m_textureLoderWrapper.RequestLoad(m_gameData.GetCardDataByRhythmIndex(i).fileCutinByShowType);
				}
			}
			if (m_gameData.m_friendData != null)
			{
				m_textureLoderWrapper.RequestLoad(m_gameData.m_friendData.leaderCardData.fileCutin);
			}

			string charaNameTextureName = string.Empty;
			if (m_gameData.m_leaderCard.isMainCharacter)
			{
				charaNameTextureName =
					Singleton<UserStatus>.GetInstance().characterList.Find(
						item => item.characterId == m_gameData.m_leaderCard.characterId).fileRhythmNameIcon;
				m_textureLoderWrapper.RequestLoad(charaNameTextureName);
			}
			m_textureLoderWrapper.RequestLoad(MakeBgName(m_gameData, true));
			m_textureLoderWrapper.RequestLoad(MakeBgName(m_gameData, false));
			m_textureLoderWrapper.RequestLoad("card_c_tensionbonus");
			// All textures are requested first and awaited together; none is read before IsLoading
			// turns false.
			while (m_textureLoderWrapper.IsLoading)
			{
				yield return null;
			}

			// Panels are set up in index order so m_panelCtrlList[i] is PEx i.
			m_panelCtrlList.Clear();
			Transform panels = GameObject.Find("Panels").transform;
			for (int i = 0; i < RhythmGameData.PanelNum; i++)
			{
				GameObject go = panels.FindChild("PEx" + i).gameObject;
				RhythmPanelController rpc = go.GetComponent<RhythmPanelController>();

				Texture setTex = null;
				int loveLevel = 0;
				if (m_gameData.m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO
					|| m_calibrationMode != 0)
				{
					setTex = m_textureLoderWrapper.GetTexture(TutorialFileName[i]);
				}
				else
				{
					CardData card = m_gameData.GetCardDataByRhythmIndex(i);
					CharacterData chara = Singleton<UserStatus>.GetInstance().GetCharaData(card.characterId);
					setTex = m_textureLoderWrapper.GetTexture(card.fileCutinByShowType);
					// Love level comes from the card's character; a missing character gives 0, and
					// tutorial panels use 0.
					loveLevel = chara != null ? chara.lovelyLvNum : 0;
				}
				rpc.Setup(ConfigData.GetInstance(), setTex, loveLevel, Singleton<OptionMenuData>.GetInstance().typeRhythmQuality);
				m_panelCtrlList.Add(rpc);
			}

			//テクスチャ生成
			Transform bgs = GameObject.Find("BGs").transform;
			// Sprites are cut from fixed pixel rectangles of the loaded textures at the given
			// pixels-per-unit.
			Texture2D tmp = (Texture2D)m_textureLoderWrapper.GetTexture(MakeBgName(m_gameData, false));
			bgs.FindChild("bg/bg").GetComponent<SpriteRenderer>().sprite =
				Sprite.Create(tmp, new Rect(0, 0, 1024, 425), new Vector2(0.5f, 0.5f), 100f);
			tmp = (Texture2D)m_textureLoderWrapper.GetTexture(MakeBgName(m_gameData, true));
			bgs.FindChild("bg_mc").GetComponent<SpriteRenderer>().sprite =
				Sprite.Create(tmp, new Rect(0, 0, 1024, 585), new Vector2(0.5f, 0.5f), 88.581314f);

			CardData _leaderCardData = m_gameData.GetCardDataByLeader();
			if (_leaderCardData != null)
			{
				tmp = (Texture2D)m_textureLoderWrapper.GetTexture(m_gameData.GetCardDataByLeader().fileCutinByShowType);
				// With a special MC effect the background leader sprite is left empty; the solo
				// effect still gets the leader art.
				bgs.FindChild("Chara/Chara/Spr").GetComponent<SpriteRenderer>().sprite =
					m_gameData.isSpecialMcEffect ? null : Sprite.Create(tmp, new Rect(0, 0, 566, 800), new Vector2(0.5f, 0.5f), 100f);

				m_pt.soloEffect.transform.FindChild("chara_01/chara_dummy").GetComponent<SpriteRenderer>().sprite =
					Sprite.Create(tmp, new Rect(0, 0, 566, 800), new Vector2(0.5f, 0.5f), 100f);
			}
			// A main-character leader also gets the name banner, and the eight cover sprites are
			// tinted with that character's base colour.
			if (m_gameData.m_leaderCard.isMainCharacter)
			{
				tmp = (Texture2D)m_textureLoderWrapper.GetTexture(charaNameTextureName);
				m_pt.soloEffect.transform.FindChild("text_01").GetComponent<SpriteRenderer>().sprite =
					Sprite.Create(tmp, new Rect(0, 0, 597, 86), new Vector2(0.5f, 0.5f), 100f);

				//色設定
				var _prof = Singleton<CharacterDataProfileTable>.GetInstance().
						GetMainProfile((CharacterData.ID)m_gameData.m_leaderCard.characterId);
				for (int i = 0; i < 8; ++i)
				{
					m_pt.soloEffect.transform.FindChild("cover" + i).GetComponent<SpriteRenderer>().color = _prof.musical_base_color;
				}
			}

			tmp = (Texture2D)m_textureLoderWrapper.GetTexture("card_c_tensionbonus");
			m_tensionSkillSprite =
				Sprite.Create(tmp, new Rect(0, 0, 566, 800), new Vector2(0.5f, 0.5f), 100f);

			// Start banners are filled only after their textures exist.
			SetupStartEffect();
		}

		/// <summary>
		/// Loads the rhythm config (a persistent Config.json in debug mode if present, otherwise
		/// the streaming asset), creates ConfigData, then builds RhythmGameData for the chosen
		/// musical or a dummy EASY musical.
		/// </summary>
		private IEnumerator loadRankBorder()
		{
			string data = string.Empty;

			if (isDebugMode)
			{
				// ファイルを上書きするテストをするので、先にチェックしてからファイルに入る。
				string out_path = Application.persistentDataPath + "/Config.json";
				if (System.IO.File.Exists(out_path))
				{
					data = System.IO.File.ReadAllText(out_path);
				}
			}

			System.Collections.Hashtable jdata = null;
			// An empty string means no override was read, so the streaming asset is loaded
			// instead.
			if (data == string.Empty)
			{
				JsonFileLoder jfl = new JsonFileLoder();
				yield return StartCoroutine(jfl.RequestLoadByStreamingAssets("CriSound/Config.json", null, true));
				jdata = jfl.m_decodeData as System.Collections.Hashtable;
			}
			else
			{
				jdata = Dorbetor.NewJSON.JsonDecode(data) as System.Collections.Hashtable;
			}

			ConfigData.Create(jdata);

			// Calibration and the normal tutorial have no musical, so dummy data is used.
			var mgd = (m_calibrationMode == 0 && m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO) ?
				Singleton<UserStatus>.GetInstance().GetMusicalGameData(
				Singleton<RhythmRamData>.GetInstance().playMusicalId) : null;
			m_gameData = new RhythmGameData(mgd != null ? mgd :
				SelectorMusicalData.GetDummyData(0,
				MusicalData.Rank.EASY, isDebugMode).UnionData,
				Singleton<UserStatus>.GetInstance(),
				Singleton<RhythmRamData>.GetInstance().selectDeckIndex,
				m_tutorialMode, m_tutorialModeSub, m_calibrationMode, isDebugMode);

			if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
			{
				//ゲームオーバーを出にくくする
				m_gameData.m_life = 500;
				// The normal tutorial gets large life and fixed rank borders so a beginner rarely
				// fails.
				m_gameData.m_totalToughness = 500;
				m_gameData.m_totalPerformance = 500;

				m_gameData.m_personal.mm_rankBorderList = new int[] { 1000, 2000, 3000, 4000 };
			}

			// Result effect hide time comes from the config just created.
			m_tapEffectCtrl.hideTime = ConfigData.GetInstance().m_resultEffectHideTime;
		}
		// 合わせ部分が解消できないのでこっちで持つ(レーンを２本としてチップ制御する)
		private void CustomizeRandomEx()
		{
			// Reassigns each chip to a random panel 0..7 while keeping the chart playable.
			// timeMemory holds the time until which each panel is busy, continueMemory keeps
			// chains on one panel keyed by their original panel, syncMemory puts the two chips of
			// a sync pair on opposite sides, and fixInterval can pull the next chip onto the same
			// panel.
			int fixInterval = -1;
			int syncMemory = -1;
			long[] timeMemory = new[] { -1L, -1L, -1L, -1L, -1L, -1L, -1L, -1L };
			int[] continueMemory = new[] { -1, -1, -1, -1, -1, -1, -1, -1 };
			// Seeds above 800 enable the fixed-interval pairs.
			bool isAity = Singleton<RhythmTestData>.GetInstance().randomSeed > 800;

			for (int i = 0; i < m_chipDataList.Count; ++i)
			{
				int setIndex = 0;
				bool isLock = false;
				bool isInterval = false;
				bool isContinued = false;

				// A chip continuing or ending a chain reuses its chain's panel; the end chip
				// releases the chain and still marks the panel busy.
				if ((m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect))
				{
					if (continueMemory[m_chipDataList[i].m_panelIndex] != -1)
					{
						setIndex = continueMemory[m_chipDataList[i].m_panelIndex];
						if (m_chipDataList[i].m_isEndConnect)
						{
							continueMemory[m_chipDataList[i].m_panelIndex] = -1;
							isLock = true;
						}
						isContinued = true;
					}
				}

				if (!isContinued)
				{
					// A pending fixed interval puts this chip on the previous chip's panel and is
					// consumed.
					if (fixInterval != -1)
					{
						setIndex = fixInterval;
						isInterval = true;
						fixInterval = -1;
					}
					else
					{
						// Up to 100 random picks. A panel is rejected while busy at the chip's
						// window start (hitTime - includeTime); for the second sync chip, a panel
						// on the first chip's side is rejected too. Example: busy until 5100, hit
						// 5400, include 400 gives 5000, so it is rejected. After 100 picks it logs
						// and keeps the last.
						int err = 0;
						while (true)
						{
							setIndex = UnityEngine.Random.Range(0, 8);
							err++;
							if (err > 100)
							{
								Dorbetor.Log.w("Error:" + i);
								break;
							}
							if (timeMemory[setIndex] >= 0
								&& timeMemory[setIndex] >= m_chipDataList[i].m_hitTime - m_chipDataList[i].m_includeTime)
							{
								continue;
							}
							//左右に１個ずつ
							if (m_chipDataList[i].m_isSync)
							{
								if (syncMemory != -1 && IsLeftIndex(syncMemory) == IsLeftIndex(setIndex))
								{
									continue;
								}
							}
							break;
						}
					}
					isLock = true;

					//ライト用。fixIntervalをセットする。合わせが出ないこと前提
					if (isAity && m_chipDataList[i].m_holdTime == 0 && !m_chipDataList[i].m_isNextConnect)
					{
						// A plain tap (no hold, no chain) pulls the next chip onto this panel when
						// Random.Range(0,5), which yields 0..4, returns 0; of a sync pair only the
						// second chip can do this.
						if (!m_chipDataList[i].m_isSync || syncMemory != -1)
						{
							if (UnityEngine.Random.Range(0, 5) == 0)
							{
								fixInterval = setIndex;
							}
						}
					}

					if (m_chipDataList[i].m_isNextConnect)
					{
						continueMemory[m_chipDataList[i].m_panelIndex] = setIndex;
					}
					// The first sync chip stores its panel and the second clears it, so pairs
					// alternate.
					if (m_chipDataList[i].m_isSync)
					{
						if (syncMemory == -1)
						{
							syncMemory = setIndex;
						}
						else
						{
							syncMemory = -1;
						}
					}
				}

				if (isLock)
				{
					// Busy until hitTime + holdTime, or + 100 ms for a tap. Example: a tap at 5000
					// blocks the panel until 5100.
					timeMemory[setIndex] = m_chipDataList[i].m_hitTime +
										   (m_chipDataList[i].m_holdTime > 0 ? m_chipDataList[i].m_holdTime : 100);

					// A hold also blocks every panel on the same side until it ends.
					if (m_chipDataList[i].m_holdTime > 0)
					{
						//同じ左右レーンは同じ時間をセットする。
						bool isLeftIndex = IsLeftIndex(setIndex);
						for (int j = 0; j < timeMemory.Length; j++)
						{
							if (isLeftIndex == IsLeftIndex(j))
							{
								timeMemory[j] = timeMemory[setIndex];
							}
						}
					}
				}

				// Rebuilt with the new panel. A pending fixed interval marks this chip as a chain
				// start and last hold, and the chip that consumes it becomes the chain end.
				m_chipDataList[i] = new RhythmChipData(setIndex, m_chipDataList[i].m_hitTime,
					m_chipDataList[i].m_includeTime, m_chipDataList[i].m_holdTime, m_chipDataList[i].m_slideType,
					m_chipDataList[i].m_breakType, m_chipDataList[i].m_isSync, m_chipDataList[i].m_rowIndex,
					m_chipDataList[i].m_isNextConnect || (fixInterval != -1),
					(m_chipDataList[i].m_isEndConnect || isInterval) && (fixInterval == -1),
					m_chipDataList[i].m_isLastConnectHold || (fixInterval != -1), m_chipDataList[i].m_segment);

			}
		}

		//LEFT/RIGHT/BUTTOM専用仕様 
		// の為、LEFT/RIGHTの２列とLEFTとRIGHTの一つ目の中心列に一致している
		// その場合UPもチェックする。上端の2列の共通一致もチェックする
		// ⇒本状態のUPと、BUTTOM以外は全て合わせおｋとなる。
		private void CustomizeRandom()
		{
			// Simpler random assignment: chains keep their panel, the second sync chip lands on
			// the other side and off the last used panel, and other chips avoid the previous
			// chip's panel (batsuMemory).
			int[] continueMemory = new int[] { -1, -1, -1, -1, -1, -1, -1, -1 };
			int syncMemory = -1;
			int batsuMemory = -1;
			for (int i = 0; i < m_chipDataList.Count; ++i)
			{
				int setIndex = 0;
				bool isContinued = false;
				//連続押しと終了の場合
				if ((m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect))
				{
					if (continueMemory[m_chipDataList[i].m_panelIndex] != -1)
					{
						setIndex = continueMemory[m_chipDataList[i].m_panelIndex];
						if (m_chipDataList[i].m_isEndConnect)
						{
							continueMemory[m_chipDataList[i].m_panelIndex] = -1;
						}
						isContinued = true;
					}
				}
				if (!isContinued)
				{
					//失敗MEMORY
					setIndex = UnityEngine.Random.Range(0, 8);
					if (m_chipDataList[i].m_isSync)
					{
						if (syncMemory != -1)
						{
							// Redraws until the side differs from the first sync chip and the
							// panel differs from batsuMemory.
							while (IsLeftIndex(syncMemory) == IsLeftIndex(setIndex) || setIndex == batsuMemory)
							{
								setIndex = UnityEngine.Random.Range(0, 8);
							}
							syncMemory = -1;
						}
						else
						{
							syncMemory = setIndex;
						}
					}
					else if (batsuMemory == setIndex)
					{
						while (setIndex == batsuMemory)
						{
							setIndex = UnityEngine.Random.Range(0, 8);
						}
					}
					if ((m_chipDataList[i].m_isNextConnect || m_chipDataList[i].m_isEndConnect))
					{
						continueMemory[m_chipDataList[i].m_panelIndex] = setIndex;
					}
				}
				//連続以外の失敗メモリ
				if (syncMemory == -1)
				{
					// batsuMemory updates only outside an open sync pair, so the first chip of a
					// pair does not count.
					batsuMemory = setIndex;
				}

				m_chipDataList[i] = new RhythmChipData(setIndex, m_chipDataList[i].m_hitTime,
					m_chipDataList[i].m_includeTime, m_chipDataList[i].m_holdTime, m_chipDataList[i].m_slideType,
					m_chipDataList[i].m_breakType, m_chipDataList[i].m_isSync, m_chipDataList[i].m_rowIndex,
					m_chipDataList[i].m_isNextConnect, m_chipDataList[i].m_isEndConnect,
					m_chipDataList[i].m_isLastConnectHold, m_chipDataList[i].m_segment);
			}
		}
		private string MakeBgName(RhythmGameData rgd, bool isMc, string debugPrefix = "")
		{
			if (isMc)
			{
				// MC background: the leader's icon background for a special MC effect, otherwise
				// the default.
				return rgd.isSpecialMcEffect ? rgd.GetCardDataByLeader().fileIconBGByShowType : "rhythm_bg_mc";
			}
			// Part-only plays outside the tutorial use the practice background and debug mode a
			// fixed one; otherwise the musical's own, with dummy art in no-host or dummy test
			// mode.
			if (m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO
				&& (rgd.m_personal.mm_segment != MusicalData.Segment.FULL))
			{
				return "rhythm_bg_practice";
			}
			if (isDebugMode)
			{
				return "rhythm_bg_1001";
			}
			return rgd.m_personal.GetBgFileName(MonoSingleton<RequestManager>.GetInstance().isNoHost || Singleton<RhythmTestData>.GetInstance().isDummyJacketAndBg);
		}
		private void SetupStartEffect()
		{
			// Fills the two start banners, left for the player's leader and right for the friend
			// leader: voice cues, card art, skill icon and skill name. Without a leader card
			// nothing changes.
			CardData cardData = m_gameData.GetCardDataByLeader();
			if (cardData != null)
			{
				Transform baseStart = GameObject.Find("GameGui").transform.FindChild("rhythm_start_skill").transform;
				string[] findNames = new string[]
				{
					"rhythm_start_skill_l",
					"rhythm_start_skill_r",
				};
				// Index 0 is the player's leader and 1 the friend's leader, null without a friend.
				CardData[] cardDatas = new[]
				{
					cardData,
					m_gameData.m_friendData != null ? m_gameData.m_friendData.leaderCardData : null,
				};
				//アクティブスキルボイスデータ
				string[] voiceDefault =
				{
					string.Empty,
					"sv_01008",
					"sv_02008",
					"sv_03005",
					"sv_04004",
					"sv_05306",
					"sv_06004",
					"sv_07005",
				};
				//リーダースキルボイスデータ
				string[] voiceLeader =
				{
					string.Empty,
					"sv_01006",
					"sv_02007",
					"sv_03301",
					"sv_04005",
					"sv_05102",
					"sv_06306",
					"sv_07007",
				};

				// The voice tables above are indexed by characterId with index 0 empty, so main
				// characters must have ids 1 to 7.
				bool message1 = false;
				var asps = baseStart.FindChild(findNames[0] + "/base/cala").GetComponents<AdxSoundPlay>();
				// A main character uses the default cue, a collaboration character a cue built as
				// "sv_" + id + "006" (id 12 gives "sv_12006"); others are silenced.
				if (cardDatas[0].isMainCharacter)
				{
					message1 = true;
					asps[0].adxCueName = voiceDefault[cardDatas[0].characterId];
					asps[0].adxCueSheet = AdxSoundManager.CueSheetType.VOICE;
				}
				else if (cardDatas[0].isCollaboCharacter)
				{
					message1 = true;
					asps[0].adxCueName = "sv_" + (cardDatas[0].characterId) + "006";
					asps[0].adxCueSheet = AdxSoundManager.CueSheetType.COLLABO_VOICE;
				}
				else
				{
					asps[0].enabled = false;
				}

				var asps2 = baseStart.FindChild(findNames[0] + "/base/cala/cala_eff").GetComponents<AdxSoundPlay>();
				// The friend leader's follow-up voice plays only when the player's leader spoke.
				if (message1 && cardDatas[1] != null && cardDatas[1].isMainCharacter)
				{
					asps2[0].adxCueName = voiceLeader[cardDatas[1].characterId];
					asps2[0].adxCueSheet = AdxSoundManager.CueSheetType.VOICE;
				}
				else if (message1 && cardDatas[1] != null && cardDatas[1].isCollaboCharacter)
				{
					asps2[0].adxCueName = "sv_" + (cardDatas[1].characterId) + "006";
					asps2[0].adxCueSheet = AdxSoundManager.CueSheetType.COLLABO_VOICE;
				}
				else
				{
					asps2[0].enabled = false;
				}

				// The second AdxSoundPlay stays enabled if the leader spoke, or if the friend is
				// an actual friend whose leader is a main or collaboration character.
				bool message2 = false;
				if(message1)
				{
					message2 = true;
				}
				else
				{
					//lockしてる
					if (m_gameData.m_friendData != null && m_gameData.m_friendData.friend)
					{
						if (cardDatas[1] != null && (cardDatas[1].isMainCharacter || cardDatas[1].isCollaboCharacter))
						{
							message2 = true;
						}
					}
				}

				if (!message2)
				{
					asps2[1].enabled = false;
				}

				for (int i = 0; i < findNames.Length; ++i)
				{
					Transform target = baseStart.FindChild(findNames[i] + "/base");
					// The right banner hides completely without a friend leader; otherwise it
					// shows the friend's name.
					if(i == 1)
					{
						if(cardDatas[i] != null)
						{
							UILabel label = target.FindChild("namebase/text").GetComponent<UILabel>();
							label.text = m_gameData.m_friendData.name;
						}
						else
						{
							target.parent.gameObject.SetActive(false);
							continue;
						}
					}
					foreach(UITexture ut in target.FindChild("cala").GetComponentsInChildren<UITexture>(true))
					{
						// The player's card uses its show-type art and the friend's card its plain
						// cut-in, matching what loadCardTexture requested.
						ut.mainTexture  = m_textureLoderWrapper.GetTexture((i == 0) ? cardDatas[i].fileCutinByShowType : cardDatas[i].fileCutin);

					}
					UISprite skillSprite = target.FindChild("textbase/icon_skill").GetComponent<UISprite>();
					UILabel skillWord = target.FindChild("textbase/text").GetComponent<UILabel>();
					UITexture effect = target.FindChild("cala/cala_eff").GetComponent<UITexture>();

					// The icon follows the first leader skill's type group. A friend leader from a
					// non-friend is greyed with a notice, and a card without a leader skill shows
					// a grey "none".
					if (cardDatas[i].isLeaderSkillEnable)
					{
						switch (cardDatas[i].leaderSkill[0].type)
						{
							//耐久アップ
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_SINGLE:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_MOD_ALL:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_SINGLE:
							case CardData.LeaderSkill.TYPE.TOUGHNESS_ADD_ALL:
								skillSprite.spriteName = "icon_skill_toughup";
								break;
							//出身点アップ
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_SINGLE:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_MOD_ALL:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_SINGLE:
							case CardData.LeaderSkill.TYPE.PERFORMANCE_ADD_ALL:
								skillSprite.spriteName = "icon_skill_performanceup";
								break;
							//抽選アップ
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_LOVELY_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_FRIEND_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_GACHA_POINT:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_RARE_ITEM:
							case CardData.LeaderSkill.TYPE.LOTTERY_UP_HIGH_RARE_ITEM:
								skillSprite.spriteName = "icon_skill_rewardup";
								break;
						}
						if (i == 1 && !m_gameData.m_friendData.friend)
						{
							skillSprite.color = Color.gray;
							skillWord.color = Color.gray;
							skillWord.text = "不是好友所以無法發動好友技能";
							effect.enabled = false;
						}
						else
						{
							skillWord.text = cardDatas[i].leaderSkill[0].name;
						}
					}
					else
					{
						skillSprite.color = Color.gray;
						skillSprite.spriteName = "icon_skill_none";
						skillWord.color = Color.gray;
						skillWord.text = "無";
						effect.enabled = false;
					}
				}
			}
		}
		private bool IsLeftIndex(int index)
		{
			// Panels 0, 1, 4 and 5 count as left, every other index as right; the random lane code
			// uses this to split sync pairs and to block a side during holds.
			switch (index)
			{
				case 0:
				case 1:
				case 4:
				case 5:
					return true;
				default:
					return false;
			}
		}

		private void CreateMassageScript(object data, string filePrefix)
		{
			// Cleared first, so null data leaves the solo without messages.
			m_msgScriptList.Clear();
			if (data == null)
			{
				return;
			}

			// Rank is the single character at index 6 ("m_1001".Length). Example: "m_100121" gives
			// 2.
			int rank = int.Parse(filePrefix.Substring("m_1001".Length, 1));

			var datas = data as System.Collections.ArrayList;
			var lstDatas = new List<Hashtable>(datas.ToArray(typeof(Hashtable)) as Hashtable[]);
			// JSON numbers arrive as double; entries with this rank or rank 0 qualify, and one is
			// chosen at random.
			lstDatas = lstDatas.FindAll(item => ((int)((double)item["rank"]) == rank) || ((int)((double)item["rank"]) == 0));

			if(lstDatas.Count > 0)
			{
				Hashtable jdata = lstDatas[UnityEngine.Random.Range(0,lstDatas.Count)];

				// The chosen entry must hold startTime0..2, msg0..2, waitTime0..2 and type0..2;
				// waitTime becomes the text animation speed.
				for (int i = 0; i < 3; ++i)
				{
					SoloMsgScript msg = new SoloMsgScript(
						m_gameData.m_leaderCard.characterId,			//キャラ固定かなー
						(float)((double)jdata["startTime" + i]),
						jdata["msg" + i].ToString(),
						m_gameData.m_groupMaster.rome_name,
						(float)((double)jdata["waitTime" + i]),
						(int)((double)jdata["type" + i]));
					m_msgScriptList.Add(msg);
				}
			}
		}

		private IEnumerator EffectTensionRoulette()
		{
			// Shows lottery effects 4 down to 0, one per tween cycle with a tick sound, so the
			// list needs at least five entries and the roulette stops on entry 0; then the decided
			// bonus text appears.
			m_pt.tensionBonusTween[0].gameObject.SetActive(true);
			var rouletteIcon = m_pt.tensionBonusTween[0].gameObject.GetComponent<UISprite>();
			for (int i = 0; i < 5; ++i)
			{
				rouletteIcon.spriteName = MusicalGameUtill.TensionBonusType2SprName(m_gameData.m_personal.md_tensionBonusResult.lotteryEffect[4 - i]);
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_79", false);
				foreach (UITweener ut in m_pt.tensionBonusTween)
				{
					ut.ResetToBeginning();
					ut.PlayForward();
				}

				// Waits for tween 0 to finish before the next icon.
				while (m_pt.tensionBonusTween[0].enabled)
				{
					yield return null;
				}
			}
			AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_80", false);
			m_pt.tensionBonusAnim[1].gameObject.SetActive(true);
			m_pt.tensionBonusAnim[1].gameObject.transform.FindChild("textbase/Label").GetComponent<UILabel>().text =
				m_gameData.m_personal.md_tensionBonusResult.currentEffectText;
			m_pt.tensionBonusAnim[1].Play("tensionbonus_decision_in");
		}
		/// <summary>
		/// ＵＰＤＡＴＥに移行してはいけない
		/// </summary>
		/// <returns></returns>
		private bool UpdateStartEffect()
		{
			// Returns true once step 99 is reached. Steps 1, 4 and 8 are idle and are left only by
			// EffectWait adding one after its delay.
			switch (m_effStep)
			{
				//説明位置表示待ち
				case 0:
					if (!baseLineTrns2.GetComponent<Animation>().isPlaying)
					{
						// When the title intro ends, the lines pause where they are for 3 seconds,
						// during which the tension roulette runs.
						m_lineStopTime = baseLineTrns.GetComponent<Animation>()["lineAnimeAll"].time;
						baseLineTrns.GetComponent<Animation>().Stop();

						m_effStep += 1;
						StartCoroutine("EffectWait", 3f);
						if (Singleton<RhythmRamData>.GetInstance().useTensionPoint)
						{
							StartCoroutine("EffectTensionRoulette");
						}
					}
					break;
				case 1:
					break;
				//線の再アニメ開始
				case 2:
					m_obsAnimation = baseLineTrns.GetComponent<Animation>();
					m_obsAnimation["lineAnimeAll"].time = m_lineStopTime;
					m_obsAnimation.Play();
					baseLineTrns2.GetComponent<Animation>().Play("guiGameStartTitleAnime1");
					m_effStep = 3;
					break;
				case 3:
					// When the lines finish, the begin effect starts and step 5 follows after 0.5
					// s; the tension banners close.
					if (!m_obsAnimation.isPlaying)
					{
						m_effStep = 4;
						m_guiCtrl.StartBeginEffect();
						StartCoroutine("EffectWait", 0.5f);
						if (Singleton<RhythmRamData>.GetInstance().useTensionPoint)
						{
							m_pt.tensionBonusAnim[0].Play("tensionbonus_main_out");
							m_pt.tensionBonusAnim[1].Play("tensionbonus_decision_out");
						}
					}
					break;
				//決定猶予
				case 4:
					break;
				//必殺技演出
				case 5:
					// Outside the tutorial the skill banner shows and m_obsAnimation ends on the
					// last banner's animation; in the tutorial it keeps the finished line
					// animation, so step 6 passes at once.
					if (m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO)
					{
						Transform trns = GameObject.Find("GameGui").transform.FindChild("rhythm_start_skill").transform;
						trns.gameObject.SetActive(true);
						string[] findNames = new string[]
						{
							"rhythm_start_skill_r",
							"rhythm_start_skill_l",
						};
						for (int i = 0; i < findNames.Length; ++i)
						{
							Transform target = trns.FindChild(findNames[i] + "/base");
							m_obsAnimation = target.GetComponent<Animation>();
						}
					}
					m_effStep = 6;
					break;
				case 6:
					if (!m_obsAnimation.isPlaying)
					{
						Transform trns = GameObject.Find("GameGui").transform.FindChild("rhythm_start_skill").transform;
						trns.gameObject.SetActive(false);

						//パネル発動エフェクト
						Transform panels = GameObject.Find("Panels").transform;
						// Per-panel entry animation index.
						int[] charaAnimationIndex = new[] { 0, 1, 2, 0, 1, 2, 2, 0 };
						for (int i = 0; i < RhythmGameData.PanelNum; i++)
						{
							GameObject go = panels.FindChild("PEx" + i).gameObject;
							if (go)
							{
								go.SetActive(true);
								m_obsAnimation =
									go.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
								m_obsAnimation.Play("charaAnime" + charaAnimationIndex[i]);

								// In ordinary play the panels of chip 0, and of chip 1 when it is
								// in row 1, get their activity mask hidden; the chart needs at
								// least two chips here.
								if (m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
								{
									continue;
								}
								//スタート最初のパネルにマスクをかけて利便性を向上させる。
								if (m_chipDataList[0].m_panelIndex == i ||
									((m_chipDataList[1].m_rowIndex == 1) && (m_chipDataList[1].m_panelIndex == i)))
								{
									GameObject mask = go.transform.FindChild("BackLayer/YOKOKU/ActivePanel").gameObject;
									mask.SetActive(false);
									m_firstPanelMask.Add(mask);
								}

								// A sync first chip shows the sync marker on the first two chips'
								// panels.
								if (m_chipDataList[0].m_isSync)
								{
									m_panelCtrlList[m_chipDataList[0].m_panelIndex].SetDispSync(true, 0);
									m_panelCtrlList[m_chipDataList[1].m_panelIndex].SetDispSync(true, 0);
								}
							}
						}

						m_effStep = 7;
					}
					break;
				case 7:
					if (!m_obsAnimation.isPlaying)
					{
						m_pt.tensionBonusAnim[0].gameObject.SetActive(false);
						m_pt.tensionBonusAnim[1].gameObject.SetActive(false);

						m_effStep = 8;
						StartCoroutine(EffectWait(1.0f));
						// Removes the RhythmPanel99 layer from the background camera; "& 31" keeps
						// the shift within 0..31, and an unknown layer (-1) becomes 31.
						GameObject.Find("BgCamera").GetComponent<Camera>().cullingMask &= ~(1 << (LayerMask.NameToLayer("RhythmPanel99") & 31));
					}
					break;
				case 9:
					// Step 9 plays the closing character animation on every panel; step 10 waits
					// for it, hides love levels and the tension base, swaps the frame lines for
					// their twins and hides the title.
					m_effStep = 10;
					Transform panels2 = GameObject.Find("Panels").transform;
					for (int i = 0; i < RhythmGameData.PanelNum; i++)
					{
						GameObject go = panels2.FindChild("PEx" + i).gameObject;
						if (go)
						{
							m_obsAnimation =
								go.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
							m_obsAnimation.Play("charaAnime7");
						}
					}
					break;
				case 10:
					if (!m_obsAnimation.isPlaying)
					{
						Transform panels3 = GameObject.Find("Panels").transform;
						for (int i = 0; i < RhythmGameData.PanelNum; i++)
						{
							GameObject go = panels3.FindChild("PEx" + i).gameObject;
							if (go)
							{
								go.transform.FindChild("BackLayer/Chara/LoveLv").gameObject.SetActive(false);
							}
						}

						m_pt.tensionEffectBase.gameObject.SetActive(false);
						for (int i = 0; i < m_pt.frameLine.Length; ++i)
						{
							m_pt.frameLine[i].enabled = false;
							m_pt.frameLineSub[i].gameObject.SetActive(true);
						}
						baseLineTrns2.gameObject.SetActive(false);
						m_effStep = 99;
					}
					break;
				case 99:
					return true;
			}
			return false;
		}

		/// <summary>
		/// Accepts an Animation so it can be passed to bgAnim.PlayAnimation as a callback; the solo
		/// effects also call it with null. Only main or collaboration leaders get a voice;
		/// otherwise the stored playback is cleared.
		/// </summary>
		public void RequestSoloVoice(Animation anm)
		{
		    if (m_gameData.GetCardDataByLeader().isMainCharacter || m_gameData.GetCardDataByLeader().isCollaboCharacter)
		    {
		        m_obsCriAtomExPlayback = m_soundCtrl.PlaySoloVoice();
		    }
		    else
		    {
                m_obsCriAtomExPlayback = null;
		    }
		}

        private void UpdateMcEffectEx()
        {
			// Effect switch 0 off gives the minimal line-only solo; with it on, main-character
			// leaders get the full effect and others the background effect.
			if(Singleton<OptionMenuData>.GetInstance().swRhythmEffect[0])
			{
                if (m_gameData.m_leaderCard.isMainCharacter)
                {
					UpdateMcEffect01();
                }
                else
                {
					UpdateMcEffect00();
                }
			}
			else
			{
				UpdateMcEffect02();
			}
        }

        /// <summary>
        /// Background solo for leaders that are not main characters. Steps 0 and 1 recolour the
        /// field; step 2 has no case and waits until UpdatePlaying sets 100 at the solo end; 100 to
        /// 102 restore colours and sprite positions.
        /// </summary>
        private void UpdateMcEffect00()
        {
            switch (m_effStep)
            {
                case 0:
                    // Entry animation per panel; step 101 uses another table for leaving.
                    int[] charaAnimationIndex = new[] { 3, 3, 4, 4, 3, 3, 4, 4 };
                    for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                    {
                        m_pt.panelCharaAnim[i].Play("charaAnime" + charaAnimationIndex[i]);
                    }

                    m_pt.bgAnim.PlayAnimation("bgAnime0", RequestSoloVoice);
                    m_pt.soloLineAnim[0].SetActive(true);
                    for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                    {
                        // Active-panel overlays hide while the background recolours and come back
                        // in step 1.
                        m_panelCtrlList[i].activePanel.gameObject.SetActive(false);
                    }

                    m_effStep++;
                    break;
                //色変わり待ち
                case 1:
                    //リズム中はアクティブ解除を見えないように
                    RhythmPanelController.ActivePanelAlpha = 0.3f;
                    // ActivePanelAlpha is static and shared by every panel: 0.3 during the solo,
                    // 0.5 afterwards.
                    if (!m_pt.bgAnim.m_animation.isPlaying)
                    {
                        m_pt.bgAnimSub.Play("bgAnime2");
                        for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                        {
                            m_panelCtrlList[i].activePanel.gameObject.SetActive(true);
                        }

                        m_effStep = 2;
                    }
                    break;
                //色戻り開始（キャラ位置と音声再生も含めている） 
                case 100:
                    // Stops the solo voice if one started, then plays the clear voice 309 when the
                    // solo was cleared.
                    if (m_obsCriAtomExPlayback.HasValue)
                    {
                        m_obsCriAtomExPlayback.Value.Stop();
                    }

                    if (m_gameData.m_isMcModeClear)
                    {
                        if (m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter)
                        {
                            AdxSoundManager.GetInstance().PlayVoice(
                                m_gameData.m_leaderCard.characterId, 309, "sv_");
                        }
                        m_pt.soloLineAnim[1].SetActive(true);
                    }

                    m_pt.bgAnim.PlayAnimation("bgAnime1", null);
                    m_effStep++;
                    break;

                case 101:
                    if (!m_pt.bgAnim.m_animation.isPlaying)
                    {
                        RhythmPanelController.ActivePanelAlpha = 0.5f;
                        int[] charaAnimationIndex2 = new[] {5, 5,0, 0, 5, 5, 0, 0};
                        for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                        {
                            m_pt.panelCharaAnim[i].Play("charaAnime" + charaAnimationIndex2[i]);
                        }
                        m_effStep++;
                    }
                    break;
                case 102:
                    // Waits for the background, the closing banner and panel 2's animation before
                    // resetting every character sprite.
                    if (!m_pt.bgAnim.m_animation.isPlaying && !m_pt.soloLineAnim[1].animation.isPlaying
                        && !m_pt.panelCharaAnim[2].isPlaying)
                    {
                        for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                        {
                            m_pt.panelCharaSprite[i].color = Color.white;
                            m_pt.panelCharaSprite[i].transform.localPosition = Vector3.zero;
                        }
                        m_pt.massageCamera.SetActive(false);
                        m_effStep++;
                    }
                    break;
                case 999:
                    m_step = STEP.PLAYING;
                    break;
            }
        }
        /// <summary>
        /// False only in steps 5 and 6 of the full solo; SoloMsgAction coroutines stop as soon as
        /// it turns true, so messages end with the solo.
        /// </summary>
        private bool isSoloFinishStep { get { return m_effStep != 5 && m_effStep != 6; } }

        /// <summary>
        /// Shows one solo message: picks the frame by ActType, tints it with the character's
        /// colour, waits startTime seconds, then plays the open, text and close clips, aborting at
        /// each wait once the solo has moved on.
        /// </summary>
        public IEnumerator SoloMsgAction(SoloMsgScript soloMsg)
        {
            var sem = m_pt.solEffectMsg[soloMsg.ActType];

            if (soloMsg.characterID != 0)
            {
                var prof = Singleton<CharacterDataProfileTable>.GetInstance().GetMainProfile((CharacterData.ID)soloMsg.characterID);
                sem.frame.color = prof.musical_base_color;
                sem.title.color = prof.musical_base_color;
            }
            string msg = soloMsg.massage;
            // Both text labels get the same message.
            UILabel label = sem.text[0];
            sem.text[1].text = msg;
            label.text = msg;
            sem.title.text = soloMsg.titleMsg;

            yield return new WaitForSeconds(soloMsg.startTime);

			//前途スキップのチェック（アニメビルド修正時）

            if (isSoloFinishStep)
            {
                yield break;
            }
            sem.baseObj.transform.parent.gameObject.SetActive(true);
            sem.baseObj.SetActive(true);

            sem.moveAnime.Play("soloanime_rhythm_baseanim_open01");

            while (sem.moveAnime.isPlaying)
            {
                if (isSoloFinishStep)
                {
                    yield break;
                }
                yield return null;
            }
            sem.moveAnime["soloanime_rhythm_textanim_01"].speed = soloMsg.speedRate;
            sem.moveAnime.Play("soloanime_rhythm_textanim_01");

            while (sem.moveAnime.isPlaying)
            {
                if (isSoloFinishStep)
                {
                    yield break;
                }
                yield return null;
            }
            sem.moveAnime.Play("soloanime_rhythm_baseanim_close01");

            while (sem.moveAnime.isPlaying)
            {
                if (isSoloFinishStep)
                {
                    yield break;
                }
                yield return null;
            }

        }

        /// <summary>
        /// Full solo effect for main-character leaders.
        /// </summary>
        private void UpdateMcEffect01()
        {
            switch (m_effStep)
            {
                //種類分けへ
                case 0:
                    m_mcEffectStep = 0;
                    int[] charaAnimationIndex = new[] { 3, 3, 4, 4, 3, 3, 4, 4 };
                    for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                    {
                        m_pt.panelCharaAnim[i].Play("charaAnime" + charaAnimationIndex[i]);
                    }
                    m_pt.soloEffect.SetActive(true);
                    // The solo voice starts with the effect; m_mcEffectStep 0 marks the opening
                    // stage.
                    RequestSoloVoice(null);
                    m_effStep = 1;
                    break;
                //色変わり待ち
                case 1:
                    //リズム中はアクティブ解除を見えないように
                    RhythmPanelController.ActivePanelAlpha = 0.3f;
                    if (!m_pt.soloEffect.animation.isPlaying)
                    {
                        m_effStep = 2;
                        // EffectWaitEx moves 2 to 3 after 3 s unless the step changed meanwhile,
                        // for example to 100 at the solo end.
                        StartCoroutine(EffectWaitEx(3f));
                    }
                    break;
                //分岐型XXスタート
                case 3:
                    // Speed 100 makes the background clip end almost at once; branch marker 1 is
                    // set with it.
                    m_pt.bgAnim.m_animation["bgAnime0"].speed = 100;
                    m_pt.bgAnim.PlayAnimation("bgAnime0", null);
                    m_pt.soloEffect.animation.Play("soloanime_rhythm02");

                    m_effStep = 4;
                    m_mcEffectStep = 1;
                    break;
                case 4:
                    if (!m_pt.bgAnim.m_animation.isPlaying)
                    {
                        m_effStep = 5;
                        // One message coroutine per script starts, and step 5 keeps
                        // isSoloFinishStep false while they run.
                        for (int i = 0; i < m_msgScriptList.Count; ++i)
                        {
                            StartCoroutine(SoloMsgAction(m_msgScriptList[i]));
                        }
                        m_pt.bgAnimSub.Play("bgAnime2");
                    }
                    break;
                case 5:
                    // When the solo clip ends the step moves to 6, which idles until the solo end
                    // sets 100.
                    if (!m_pt.soloEffect.animation.isPlaying)
                    {
						//前途スキップした時も通過する
                        m_effStep = 6;
                        m_pt.soloEffect.SetActive(false);
                    }
                    break;
                case 6:
                    break;
                //色戻り開始（キャラ位置と音声再生も含めている） 
                case 100:
                    if (m_obsCriAtomExPlayback.HasValue)
                    {
                        m_obsCriAtomExPlayback.Value.Stop();
                    }

                    if (m_gameData.m_isMcModeClear)
                    {
                        if (m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter)
                        {
                            AdxSoundManager.GetInstance().PlayVoice(
                                m_gameData.m_leaderCard.characterId, 309, "sv_");
                        }
                        m_pt.soloLineAnim[1].SetActive(true);
                    }
                    // Closing depends on progress: still in the opening stage, the solo clip plays
                    // to its end; otherwise the message frames fade and the background reverts.
                    if (m_mcEffectStep == 0)
                    {
                        m_pt.soloEffect.animation.Play("soloanime_rhythm02");
                        m_obsAnimation = m_pt.soloEffect.animation;
                    }
                    else
                    {
                        for (int i = 0; i < m_pt.solEffectMsg.Length; ++i)
                        {
                            m_pt.solEffectMsg[i].baseAnime.Play("soloanime_rhythm_baseanim_allfadeout");
                        }
                        m_pt.bgAnim.PlayAnimation("bgAnime1", null);
                        m_obsAnimation = m_pt.bgAnim.m_animation;
                    }
                    m_effStep++;

                    break;

                case 101:
                    if (!m_obsAnimation.isPlaying)
                    {
                        RhythmPanelController.ActivePanelAlpha = 0.5f;
                        int[] charaAnimationIndex2 = new[] { 5, 5, 0, 0, 5, 5, 0, 0 };
                        for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                        {
                            m_pt.panelCharaAnim[i].Play("charaAnime" + charaAnimationIndex2[i]);
                        }
                        m_effStep++;
                    }
                    break;
                case 102:
                    if (!m_pt.bgAnim.m_animation.isPlaying && !m_pt.soloLineAnim[1].animation.isPlaying
                        && !m_pt.panelCharaAnim[2].isPlaying)
                    {
                        for (int i = 0; i < RhythmGameData.PanelNum; ++i)
                        {
                            m_pt.panelCharaSprite[i].color = Color.white;
                            m_pt.panelCharaSprite[i].transform.localPosition = Vector3.zero;
                        }
                        m_pt.massageCamera.SetActive(false);
                        m_effStep++;
                    }
                    break;
                case 999:
                    // Step 999 hides the solo objects and returns to PLAYING.
                    m_pt.soloEffect.SetActive(false);
                    m_pt.soloLineAnim[0].SetActive(false);
                    m_pt.soloLineAnim[1].SetActive(false);
                    m_step = STEP.PLAYING;
                    break;
            }
        }
        private void UpdateMcEffect02()
        {
            // Minimal solo: banner and voice only; step 1 has no case and waits for UpdatePlaying
            // to set 100 at the solo end.
            switch (m_effStep)
            {
                //種類分けへ
                case 0:
                    m_pt.soloLineAnim[0].SetActive(true);
                    RequestSoloVoice(null);
                    m_effStep = 1;
                    break;
                //色戻り開始（キャラ位置と音声再生も含めている） 
                case 100:
                    if (m_obsCriAtomExPlayback.HasValue)
                    {
                        m_obsCriAtomExPlayback.Value.Stop();
                    }

                    if (m_gameData.m_isMcModeClear)
                    {
                        if (m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter)
                        {
                            AdxSoundManager.GetInstance().PlayVoice(
                                m_gameData.m_leaderCard.characterId, 309, "sv_");
                        }
                        m_pt.soloLineAnim[1].SetActive(true);
                    }
                    // Goes to 101, then to 999 once the closing banner animation ends.
                    m_effStep = 101;

                    break;
                case 101:
                    if (!m_pt.soloLineAnim[1].animation.isPlaying)
                    {
                        m_effStep = 999;
                    }
                    break;
                case 999:
                    m_pt.soloLineAnim[0].SetActive(false);
                    m_pt.soloLineAnim[1].SetActive(false);
                    m_step = STEP.PLAYING;
                    break;
            }
        }

        private bool UpdateEndEffect()
		{
			// Returns true only in the frame step 6 ends. A press of mouse button 0 sets the skip
			// flag, which speeds the tracked clips to 100 and ends the voice waits.
			bool isFinish = false;

			if (Input.GetMouseButtonDown(0))
			{
				m_skipFlag = true;
			}

			switch (m_effStep)
			{
				//キャラ再生
				case 0:
					m_currentAnimationList.Clear();
					Transform panels = GameObject.Find("Panels").transform;
					// Panels 2 and 6 play the closing character animation, tracked for skipping.
					int[] panelIndex = new[] { 2, 6 };
					for (int i = 0; i < panelIndex.Length; ++i)
					{
						GameObject go = panels.FindChild("PEx" + panelIndex[i]).gameObject;
						if (go)
						{
							go.SetActive(true);
							m_obsAnimation = go.transform.FindChild("BackLayer").FindChild("Chara").GetComponent<Animation>();
							m_obsAnimation.Play("charaAnime3");
							m_currentAnimationList.Add(m_obsAnimation["charaAnime3"]);
						}
					}
					++m_effStep;
					break;
				//再生待ち
				case 1:
					if(m_skipFlag)
					{
						foreach(AnimationState anim in m_currentAnimationList)
						{
							anim.speed = 100;
						}
					}
					if (!m_obsAnimation.isPlaying)
					{
						m_currentAnimationList.Clear();
						// クリアステムプ演出
						// 回収用名前はGameResultCharaAnime[12]
						m_guiCtrl.ForceUpdateScore();
						// The score is finalised before the clear animations on the UI root and
						// the clear effect start.
						m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
						m_obsAnimation.Play("guiGameResultCharaAnime0");
						m_currentAnimationList.Add(m_obsAnimation["guiGameResultCharaAnime0"]);
						GameObject go = GameObject.Find("ClearEffect");
						AnimationObserver observer = go.GetComponent<AnimationObserver>();
						m_obsAnimation = go.GetComponent<Animation>();
						observer.PlayAnimation("bgAnimeClear", null);
						m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear"]);
						m_effStep = 101;
					}
					break;
				//追加演出
				case 101:
					if(m_skipFlag)
					{
						foreach(AnimationState anim in m_currentAnimationList)
						{
							anim.speed = 100;
						}
					}
					if (!m_obsAnimation.isPlaying)
					{
						m_currentAnimationList.Clear();
						// Perfect combo takes precedence over full combo; with neither, no extra
						// clip plays.
						if (m_gameData.isPerfectCombo)
						{
							GameObject go = GameObject.Find("ClearEffect");
							m_obsAnimation = go.GetComponent<Animation>();
							m_obsAnimation.Play("bgAnimeClear_perfect");
							m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear_perfect"]);
						}
						else if (m_gameData.isFullCombo)
						{
							GameObject go = GameObject.Find("ClearEffect");
							m_obsAnimation = go.GetComponent<Animation>();
							m_obsAnimation.Play("bgAnimeClear_full");
							m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear_full"]);
						}
						m_effStep = 2;
					}
					break;
				//タップまち
				case 2:
					if(m_skipFlag)
					{
						foreach(AnimationState anim in m_currentAnimationList)
						{
							anim.speed = 100;
						}
						GameObject go = GameObject.Find("ClearEffect");
						// While skipping, the tap particle is told not to play when enabled.
						go.transform.FindChild("tap").GetComponent<ParticleWrapper>().m_PlayOnEnable = false;
					}
					if (!m_obsAnimation.isPlaying)
					{
						// A skip stops common sound effects and plays a single skip sound; the
						// flag is then cleared so the voice below is heard.
						if(m_skipFlag)
						{
							AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.COMMON_SE);
							AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_36", false);
						}
						m_skipFlag = false;

						// Voice 307 by default, 315 for perfect combo and 314 for full combo;
						// leaders that are not main or collaboration characters get no voice.
						int voiceId = 307;
						if (m_gameData.isPerfectCombo)
						{
							voiceId = 315;
						}
						else if (m_gameData.isFullCombo)
						{
							voiceId = 314;
						}
						if (m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter)
						{
							m_obsCriAtomExPlayback = AdxSoundManager.GetInstance().PlayVoice(
								m_gameData.m_leaderCard.characterId, voiceId, "sv_");
						}
						else
						{
							m_obsCriAtomExPlayback = null;
						}

						++m_effStep;
					}
					break;
				case 3:
					// Steps 3 and 4 each advance when the voice has ended or a skip was made.
					if(m_skipFlag)
					{
						++m_effStep;
					}
					else if (!AdxSoundManager.IsPlay(m_obsCriAtomExPlayback))
					{
						++m_effStep;
					}
					break;
				case 4:
					if(m_skipFlag)
					{
						++m_effStep;
					}
					else if (!AdxSoundManager.IsPlay(m_obsCriAtomExPlayback))
					{
						++m_effStep;
					}
					break;
				case 5:
					// Closing clips; when they end, the result BGM starts, the frame lines return
					// and true is returned.
					m_currentAnimationList.Clear();
					m_obsAnimation = GameObject.Find("UI Root").GetComponent<Animation>();
					m_obsAnimation.Play("guiGameResultCharaAnime1");
					m_currentAnimationList.Add(m_obsAnimation["guiGameResultCharaAnime1"]);
					m_obsAnimation = GameObject.Find("ClearEffect").GetComponent<Animation>();
					m_obsAnimation.Play("bgAnimeClear1");
					m_currentAnimationList.Add(m_obsAnimation["bgAnimeClear1"]);
					++m_effStep;
					break;
				case 6:
					if(m_skipFlag)
					{
						foreach(AnimationState anim in m_currentAnimationList)
						{
							anim.speed = 100;
						}
					}

					if (!m_obsAnimation.isPlaying)
					{
						AdxSoundManager.GetInstance().PlayBgm("bgm_rhythm_result01", true);
						isFinish = true;
						for (int i = 0; i < m_pt.frameLine.Length; ++i)
						{
							m_pt.frameLine[i].enabled = true;
							m_pt.frameLineSub[i].gameObject.SetActive(false);
						}
					}

					break;
			}

			return isFinish;
		}


		/// <summary>
		/// Fades every active panel from ActivePanelAlpha to 0 in 51 steps (50 down to 0
		/// inclusive), about 0.01 s apart.
		/// </summary>
		public IEnumerator EffectPanelFadeOut()
		{
			int color = 50;
			while (color >= 0)
			{
				foreach (RhythmPanelController rpc in m_panelCtrlList)
				{
					rpc.activePanel.color = new Color(1, 1, 1, RhythmPanelController.ActivePanelAlpha * (color / 50f));
				}
				yield return new WaitForSeconds(0.01f);
				color--;
			}
		}

		private IEnumerator UpdateFailedEffect()
		{
			// A continue rewinds 2 s before the failure, clamped at 0. Example: failing at 1500 ms
			// restarts at 0, at 9000 ms at 7000.
			long restartTime = m_soundCtrl.getPlayTime() - 2000;
			if(restartTime < 0)
			{
				restartTime = 0;
			}
			m_soundCtrl.StopBgm();
			// Chips on screen go back to waiting so they are put again after a continue.
			for (int i = 0; i < m_chipDataList.Count; ++i)
			{
				if (m_chipDataList[i].m_state == RhythmChipData.State.ST_ACTIVE)
				{
					m_chipDataList[i].m_state = RhythmChipData.State.ST_STAY;
				}
			}
			for (int i = 0; i < m_panelCtrlList.Count; i++)
			{
				m_panelCtrlList[i].ResetEffect();
			}
			
			// Clears any solo state so the game-over effect starts from the plain field.
			for (int i = 0; i < RhythmGameData.PanelNum; ++i)
			{
				m_pt.panelCharaSprite[i].gameObject.SetActive(true);
				m_pt.panelCharaSprite[i].color = Color.white;
				m_pt.panelCharaSprite[i].transform.localPosition = Vector3.zero;
			}
			m_pt.soloEffect.SetActive(false);
			m_pt.soloLineAnim[0].SetActive(false);
			m_pt.soloLineAnim[1].SetActive(false);
			m_pt.bgChara.SetActive(false);
			m_pt.bgMc.SetActive(false);
			m_pt.bgMcEffect.SetActive(false);
			m_pt.bgMain.color = Color.white;
			m_pt.massageCamera.SetActive(false);

			//ゲームオーバー演出
			GameObject go = GameObject.Find("GameOverEffect").gameObject;
			Animation anmObs = go.GetComponent<Animation>();
			anmObs.Play();
			// Waits for the game-over animation plus one second, plays failure voice 308 for main
			// or collaboration leaders and opens the continue window.
			while (anmObs.isPlaying)
			{
				yield return null;
			}
			yield return new WaitForSeconds(1f);

			//続けないなら結果送信へ
			bool isContinue = false;
			if (m_gameData.m_leaderCard.isMainCharacter || m_gameData.m_leaderCard.isCollaboCharacter)
			{
				AdxSoundManager.GetInstance().PlayVoice(
					m_gameData.m_leaderCard.characterId, 308, "sv_");
			}
			m_guiCtrl.m_continueWindow.OpenWindow(m_gameData.IsScoreBattlePlay);
			while (!m_guiCtrl.m_continueWindow.GetResult(ref isContinue))
			{
				yield return null;
			}

			if (!isContinue)
			{
				// Declining sends the result as unfinished.
				m_step = STEP.UPLOAD_RESULT;
			}
			else
			{
				//リトライ数を増やすのと最新の情報を拾うために行動を起こす
				MonoSingleton<RequestManager>.GetInstance().RequestOrderRetryByMusical(
					m_gameData.m_personal.mm_mstID, true, true, false);
				// Continuing sends a retry request and waits, then counts the retry, refills life
				// to total toughness, refreshes the GUI and hides the failure overlay.
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					yield return null;
				}

				m_gameData.m_retryNum++;
				m_gameData.m_life = m_gameData.m_totalToughness;
				m_guiCtrl.UpdateDataByTap(null, null);
				go.transform.FindChild("FadeMask").gameObject.SetActive(false);
				go.transform.FindChild("FailedSpr").gameObject.SetActive(false);

				// Playback restarts from restartTime through ResumeFromPause(false), which returns
				// to PLAYING after the countdown.
				m_soundCtrl.SetStartBgmTime(restartTime);
				m_stepTemporary = STEP.PLAYING;
				StartCoroutine(ResumeFromPause(false));
			}
		}

		private IEnumerator EffectWait(float wait)
		{
			// Adds one to m_effStep after the delay, whatever its value is by then.
			yield return new WaitForSeconds(wait);
			m_effStep += 1;
		}

		//タップで進める時の上書きチェック
		private IEnumerator EffectWaitEx(float wait)
		{
			// Adds one only if m_effStep still holds the value it had at the start, so a change
			// made meanwhile is not overwritten.
			int tmp = m_effStep;
			yield return new WaitForSeconds(wait);
			if (tmp == m_effStep)
			{
				m_effStep += 1;
			}
		}

		private void RequestSkillEffect(int panelIndex)
		{
			// Ignored when effect switch 1 is off or a request is still waiting to start; the
			// sprite index alternates 0, 1, 0.
			if (Singleton<OptionMenuData>.GetInstance().swRhythmEffect[1] &&
				m_skillEffectStep != 1)
			{
				m_skillEffectStep = 1;
				m_currentSkillEffectPanel = panelIndex;
				m_currentSkillEffectIndex = (m_currentSkillEffectIndex + 1) % 2;
			}
		}

		private void UpdateSkillEffect()
		{
			switch (m_skillEffectStep)
			{
				case 1:
					// Step 1 sets the chosen sprite's art, plays "skillEffect" from the start,
					// hides the obstacle panels and shows the mask; step 2 undoes this when the
					// clip ends.
					Transform baseFindSkill = transform.FindChild("SkillEffect/CharaSprite0" + m_currentSkillEffectIndex + "/base");
					if (m_currentSkillEffectPanel >= 0)
					{
						SpriteRenderer charaFront = baseFindSkill.FindChild("CharaSpriteFront").GetComponent<SpriteRenderer>();
						Sprite tex = m_panelCtrlList[m_currentSkillEffectPanel].GetCardTexture();
						baseFindSkill.FindChild("CharaSpriteBack").GetComponent<SpriteRenderer>().sprite = tex;
						charaFront.sprite = tex;
					}
					else
					{
						SpriteRenderer charaFront = baseFindSkill.FindChild("CharaSpriteFront").GetComponent<SpriteRenderer>();
						Sprite tex = m_panelCtrlList[2].GetCardTexture();
						baseFindSkill.FindChild("CharaSpriteBack").GetComponent<SpriteRenderer>().sprite = tex;
						charaFront.sprite = tex;
						//必殺技であることを伝える情報がないので、エフェクトでかぶせて演出
						m_pt.tensionSkillEffect.SetActive(true);
					}
					m_skillEffectObsAnime = baseFindSkill.GetComponent<Animation>();

					m_skillEffectObsAnime["skillEffect"].time = 0;
					m_skillEffectObsAnime.Play("skillEffect");
					SetDispBySkillObstacle(false);
					transform.FindChild("SkillEffect/mask").gameObject.SetActive(true);
					m_skillEffectStep = 2;
					break;
				case 2:

					if (!m_skillEffectObsAnime.isPlaying)
					{
						transform.FindChild("Lines/Line1").transform.localPosition = new Vector3(0, 0, 0);
						transform.FindChild("Lines/Line3").transform.localPosition = new Vector3(0, 0, 0);
						transform.FindChild("SkillEffect/mask").gameObject.SetActive(false);
						SetDispBySkillObstacle(true);
						m_pt.tensionSkillEffect.SetActive(false);

						m_skillEffectStep = 0;
					}
					break;
			}
		}

		private void WaitSkillEffect(bool isWait)
		{
			// Speed 0 freezes both skill clips during pause; 1 lets them run again.
			transform.FindChild("SkillEffect/CharaSprite00/base").GetComponent<Animation>()["skillEffect"].speed = isWait ? 0 : 1;
			transform.FindChild("SkillEffect/CharaSprite01/base").GetComponent<Animation>()["skillEffect"].speed = isWait ? 0 : 1;
		}

		private void ResetSkillEffect()
		{
			// Stops both skill objects, hides their sprites and restores lines, mask, obstacle
			// panels and the tension overlay; called before the solo, game over and the end
			// effect.
			m_skillEffectStep = 0;
			for (int i = 0; i < 2; i++)
			{
				Transform baseFindSkill = transform.FindChild("SkillEffect/CharaSprite0" + i + "/base");
				baseFindSkill.FindChild("CharaSpriteBack").GetComponent<SpriteRenderer>().enabled = false;
				baseFindSkill.FindChild("CharaSpriteFront").GetComponent<SpriteRenderer>().enabled = false;
				baseFindSkill.GetComponent<Animation>().Stop();
			}

			transform.FindChild("Lines/Line1").transform.localPosition = new Vector3(0, 0, 0);
			transform.FindChild("Lines/Line3").transform.localPosition = new Vector3(0, 0, 0);
			transform.FindChild("SkillEffect/mask").gameObject.SetActive(false);
			SetDispBySkillObstacle(true);
			m_pt.tensionSkillEffect.SetActive(false);
		}
		private void SetDispBySkillObstacle(bool d)
		{
			// Panels 1, 2, 5 and 6 are hidden and shown together by the skill effect.
			m_panelCtrlList[1].SetDispBySkillObstacle(d);
			m_panelCtrlList[2].SetDispBySkillObstacle(d);
			m_panelCtrlList[5].SetDispBySkillObstacle(d);
			m_panelCtrlList[6].SetDispBySkillObstacle(d);
		}

		/// <summary>
		/// One frame of play: reads the sound time, lets panels collect input and assigns each
		/// input row to a panel, works out part and solo state, puts due chips on panels, resolves
		/// finished ones, checks the song end and applies skills.
		/// </summary>
		private void UpdatePlaying()
		{
			//シーンの再生時間から再生の再開格納場所が変わるので、定期的に更新する
			long nowTime = m_soundCtrl.getPlayTime();
			if (isDebugMode)
			{
				m_debugLabel[1].text = "Time:";
				m_debugLabel[1].text += (nowTime / 1000).ToString();
			}

			// Hit info is cleared each frame before panels refill it.
			Array.Clear(m_panelHitInfo, 0, PANEL_HIT_INFO_NUM * RhythmGameData.PanelNum);

			//取っ払い期間チェック
			for (int i = 0; i < m_panelCtrlList.Count; ++i)
			{
				m_panelCtrlList[i].UpdatePanelBefore(nowTime, ref m_panelHitInfo);
			}

			//判定格納小箱(各パネルチップ0,1,2,3行目に対する全パネルの判定情報を抽出）
			for (int i = 0; i < PANEL_HIT_INFO_NUM; ++i)
			{
				//表示優先度を格納する変数(最小ポイントが次のチップ)
				int unitStripPoint = INVALID_PRIORITY;

				//色変えの処理の為に、表示順番を添字に設定しておく(-1=該当なし)
				m_calcHitPanel[i] = -1;

				// For each row, the panel with hit info and the lowest current note index wins.
				// Example: panels 3 and 5 report hits with note indexes 12 and 9, so panel 5 wins;
				// on equal indexes the lower panel keeps the row.
				for (int j = 0; j < RhythmGameData.PanelNum; ++j)
				{
					if (m_panelHitInfo[i, j] != HitInfo.NONE &&
						unitStripPoint > m_panelCtrlList[j].GetCurrentNoteIndex())
					{
						unitStripPoint = m_panelCtrlList[j].GetCurrentNoteIndex();
						m_calcHitPanel[i] = j; //対象時間の上から順番に対象パネルは記録される
					}
				}
			}


			Array.Clear(m_calcPanelResult, 0, RhythmGameData.PanelNum);

			//判定を数えて処理に投げる(0,1,2,3に対する処理を0,1,2,3インデックス順に計算し上書き）
			for (int i = 0; i < PANEL_HIT_INFO_NUM; ++i)
			{
				int calcIndex = m_calcHitPanel[i];
				// A panel that wins several rows keeps the highest HitInfo, relying on the order
				// NONE < HIT_DETACH < HIT_TOUCH.
				if (calcIndex >= 0 && m_calcPanelResult[calcIndex] < m_panelHitInfo[i, calcIndex])
				{
					m_calcPanelResult[calcIndex] = m_panelHitInfo[i, calcIndex];
				}
			}

			//取っ払い判定
			bool isTouchNow = (Input.touchCount > 0) || Input.GetMouseButton(0);

			for (int i = 0; i < RhythmGameData.PanelNum; ++i)
			{
				// Panels act on their merged result and on whether a touch or mouse button 0 is
				// down.
				m_panelCtrlList[i].UpdatePanelAfter(m_calcPanelResult[i], isTouchNow);
			}


			MusicalData.Segment currentSegment = m_gameData.m_personal.mm_segment;
			// A full play finds its current part from the borders. Example: borders 60000 and
			// 120000 put 90000 ms in part B.
			if (currentSegment == MusicalData.Segment.FULL)
			{
				//2013/08/30 パートA B Cの進行がずれないように判定
				if(nowTime < m_gameData.m_partBorder[0])
				{
					currentSegment = MusicalData.Segment.PART_A;
				}
				else if(nowTime < m_gameData.m_partBorder[1])
				{
					currentSegment = MusicalData.Segment.PART_B;
				}
				else
				{
					currentSegment = MusicalData.Segment.PART_C;
				}
			}

			//ソロ演出
			if (m_gameData.m_mcStartTime != 0)
			{
				// The solo starts when the sound time crosses m_mcStartTime; keys G and B also
				// start it and set the leader rarity to 1 or 3.
				if ((nowTime >= m_gameData.m_mcStartTime && oldTime < m_gameData.m_mcStartTime)
					|| Input.GetKeyDown(KeyCode.G) || Input.GetKeyDown(KeyCode.B)
					)
				{
					//イントロと被ることがあると、S演出になるので（２次対応）
					m_effStep = 0;
					m_step = STEP.MC_MODE_BEGIN;
					ResetSkillEffect();

					// The solo counts as cleared until a later check clears the flag.
					m_gameData.m_isMcModeClear = true;

					if (Input.GetKeyDown(KeyCode.B))
					{
						m_gameData.m_leaderMasterData.rarity = 3;
					}
					else if (Input.GetKeyDown(KeyCode.G))
					{
						m_gameData.m_leaderMasterData.rarity = 1;
					}
				}
				else if (m_step == STEP.MC_MODE_BEGIN &&
					(nowTime >= m_gameData.m_mcEndTime && oldTime < m_gameData.m_mcEndTime) ||
					Input.GetKeyDown(KeyCode.J)
					)
				{
					// Crossing m_mcEndTime in MC_MODE_BEGIN, or key J, starts the closing effect
					// at step 100.
					m_effStep = 100;
					m_step = STEP.MC_MODE_FINISH;
				}
			}

			// For version 1+ charts played from part B or C, skill timing uses time since the
			// part's start, with the same offset loadMusicData used.
			if (RhythmGameData.m_version > 0f && m_gameData.m_personal.mm_segment != MusicalData.Segment.FULL
				&& m_gameData.m_personal.mm_segment != MusicalData.Segment.PART_A)
			{
				//Part-Bからの場合はBTの経過時間から計算する
				long skillNowTime = nowTime;
				if (m_gameData.m_personal.mm_segment == MusicalData.Segment.PART_B)
				{
					skillNowTime = nowTime - (m_gameData.m_partBorder[0] - m_gameData.m_partBorderInterval[0]);
				}
				else if (m_gameData.m_personal.mm_segment == MusicalData.Segment.PART_C)
				{
					skillNowTime = nowTime - (m_gameData.m_partBorder[1] - m_gameData.m_partBorderInterval[1]);
				}
				m_gameData.m_skillController.UpdateActiveSkillFirst(skillNowTime, m_gameData, currentSegment, isMcMode);
			}
			else
			{
				m_gameData.m_skillController.UpdateActiveSkillFirst(nowTime, m_gameData, currentSegment, isMcMode);
			}

			// Chips are put when their start time comes within m_dispOffsetTime of the sound time,
			// so display lead time comes from the config.
			int disp = ConfigData.GetInstance().m_dispOffsetTime;
			for (int i = 0; i < m_chipDataList.Count; ++i)
			{
				//順次表示プロセス
				if (m_chipDataList[i].m_state == RhythmChipData.State.ST_STAY
					&& m_chipDataList[i].m_startTime <= nowTime + disp)
				{
					RhythmPanelController rpc = m_panelCtrlList[m_chipDataList[i].m_panelIndex];
					// Skills are rolled for the chip before it is put, so its tap-skill list is
					// complete when the panel gets it.
					UpdateSkill(i);
					bool isSlide = m_chipDataList[i].m_slideType != RhythmChipData.SlideType.NONE;

					//パネルは置くだけ、他に何もしないように
					m_chipDataList[i].m_result =
						rpc.PutBar(
							new PutChipData(
								i,
								m_chipDataList[i].m_startTime,
								m_chipDataList[i].m_includeTime,
								m_chipDataList[i].m_holdTime,
								m_chipDataList[i].m_slideType,
								m_chipDataList[i].m_breakType,
								m_chipDataList[i].m_isSync,
								m_chipDataList[i].m_isNextConnect,
								m_chipDataList[i].m_isEndConnect,
								m_chipDataList[i].m_isLastConnectHold,
								m_chipDataList[i].m_tapSkill,
								isSlide ? m_panelCtrlList[m_chipDataList[i].m_slideEndPanelIndex].getCorePos() : Vector3.zero
							));
					// From here the chip is judged through the result object the panel returned.
					m_chipDataList[i].m_state = RhythmChipData.State.ST_ACTIVE;
				}
				//操作プロセス
				else if (m_chipDataList[i].m_state == RhythmChipData.State.ST_ACTIVE)
				{
					// A finished chip is judged and resolved once.
					if (m_chipDataList[i].m_result.result.state == ChipResultState.CRS_FINISH)
					{
						//上段１行目の場合は、ダークネスを解除する（２行目并びに３行目はタイミングで実現される）
						if (m_chipDataList[i].m_rowIndex == 1 && i < m_firstPanelMask.Count)
						{
							// A row-1 chip shows the first-panel mask with the same index again.
							m_firstPanelMask[i].SetActive(true);
						}

						//時間くわしきに入ったので、判定と結果処理
						DecideActiveNoteAction(false, i, nowTime);
						if (m_gameData.m_life <= 0)
						{
							//ゲームオーバー
							if (!isDebugMode || !Singleton<RhythmTestData>.GetInstance().noDead)
							{
								m_soundCtrl.SetFadeAtPose(true);
								m_chipDataList[i].m_oldChipState = m_chipDataList[i].m_result.result.state;
								m_step = STEP.FAILED_EFFECT;
								// Game over, unless debug noDead, leaves the chip loop at once;
								// this chip is neither counted nor marked resolved.
								break;
							}
						}
						m_finishChipNum++;
						m_chipDataList[i].m_state = RhythmChipData.State.ST_RESOLVED;
					}
					else
					{
						if (m_chipDataList[i].m_oldChipState != m_chipDataList[i].m_result.result.state)
						{
							// The start of a hold or a slide is judged early (a pre-action) on the
							// frame its state changes.
							if (m_chipDataList[i].m_result.result.state == ChipResultState.CRS_HOLD)
							{
								//途中入り
								DecideActiveNoteAction(true, i, nowTime);
							}
						}

						//２段目以降のチップは次の行に入った瞬間に時間を進めることで判定を正しく出す
						//表示は仕方ない。。。。
						if (m_chipDataList[i].m_oldChipState != m_chipDataList[i].m_result.result.state)
						{
							if (m_chipDataList[i].m_result.result.state == ChipResultState.CRS_SLIDE)
							{
								DecideActiveNoteAction(true, i, nowTime);
							}
						}
					}

					//横ごく演出
					if (currentRow != m_chipDataList[i].m_rowIndex)
					{
						// Preview lines for the next row appear once per row, when the sound time
						// crosses the chip's preview time.
						if (nowTime >= m_chipDataList[i].m_nextYokokuTime && oldTime < m_chipDataList[i].m_nextYokokuTime)
						{
							UpdateYokoku(i, nowTime);
							currentRow = m_chipDataList[i].m_rowIndex;
						}
					}

					//Mcチェック表示前・時間前に表示が完了していたらここに入る。
					if (!m_gameData.m_isMcModeClear &&
						m_step == STEP.MC_MODE_BEGIN)
					{
						// A solo that has already failed closes at once.
						m_effStep = 100;
						m_step = STEP.MC_MODE_FINISH;
					}

					// Saved after the checks above so each state change is seen once.
					m_chipDataList[i].m_oldChipState = m_chipDataList[i].m_result.result.state;
				}
			}

			// End of notes and end of fade each stop the music and disable pausing.
			if (m_soundCtrl.isFinishNotes(m_gameData))
			{
				m_soundCtrl.StopBgm();
				isPauseEnable = false;
			}
			if (m_soundCtrl.isFinishFade(m_gameData))
			{
				m_soundCtrl.FinishBgm();
				isPauseEnable =false;
			}

			//再生チップ数と終了チップ数が一致したら終了
			//チップ０の対戦用に交差用と比較していますが。。混乱させるかも
			if (m_soundCtrl.isFinish() && m_tutorialMode != (int)RhythmRamData.TutorialType.NORMAL_TUTO && m_calibrationMode == 0)
			{
				// At the end of ordinary play debug mode writes each judged chip's hit time, state
				// and lag to result.txt; then skill visuals clear and the end effect starts.
				if (isDebugMode)
				{
					string out_txt = string.Empty;
					for (int i = 0; i < m_chipDataList.Count; i++)
					{
						if (m_chipDataList[i].m_result != null)
						{
							out_txt += m_chipDataList[i].m_hitTime.ToString() + " : " + m_chipDataList[i].m_result.result.state +
							 " : " + m_chipDataList[i].m_result.result.timeLag + "\n";
						}
					}
					string out_path = Application.persistentDataPath + "/result.txt";
					System.IO.File.WriteAllText(out_path, out_txt);
				}
				ResetSkillEffect();
				m_gameData.m_isFinish = true;
				m_step = STEP.END_EFFECT;
			}

			PlaySkillResult psr = null;
			// Called with a null result, so only effects that need none (life, score) apply here;
			// mask and ratio effects apply inside DecideActiveNoteAction.
			PlaySkill(ref psr);
			UpdateSkillEffect();

			// oldTime is saved for the next frame's crossing checks.
			m_guiCtrl.UpdateDataByTime(nowTime, currentSegment, m_step == STEP.MC_MODE_BEGIN);
			oldTime = nowTime;

			m_soundCtrl.PlayTapSE();
			m_soundCtrl.PlayBreakSE();
		}

		/// <summary>
		/// isPreActionStart true judges the start of a hold or slide: only a provisional result is
		/// stored and feedback shown. false is the final judgement, applied to score, life and
		/// combo through PutHitResult and the GUI.
		/// </summary>
		private void DecideActiveNoteAction(bool isPreActionStart, int noteIndex, long nowTime)
		{
			//事前の発動予約を取得して、発動予約済みに修正をかける
			m_gameData.m_skillController.UpdateActiveSkillTapBefore(noteIndex, nowTime);

			//更に発動予約がされていたら、判定の変更処理もする
			PlaySkillResult psr = new PlaySkillResult();
			// Skills reserved for this tap apply first, and their result can raise the raw grade.
			PlaySkill(ref psr);

			MusicalData.NoteResult baseNoteResult = m_chipDataList[noteIndex].m_result.result.noteResult;
			long timeLag = m_chipDataList[noteIndex].m_result.result.timeLag;
			MusicalData.NoteResult updateNoteResult = DecideNoteResult(baseNoteResult, psr, timeLag);

			// The skill controller gets the raised result, the provisional result (NO on a
			// provisional call) and current counts, and may trigger further skills.
			m_gameData.m_skillController.UpdateActiveSkillTapAfter(
				isPreActionStart, m_gameData, updateNoteResult, isPreActionStart ? MusicalData.NoteResult.NO : m_chipDataList[noteIndex].m_preNoteResult,
				m_chipDataList[noteIndex].m_panelIndex,
				m_gameData.m_chipRankNum[(int)updateNoteResult],
				m_gameData.m_combo,
				nowTime, isMcMode, m_chipDataList[noteIndex].m_tapSkill
				);

			//効果を再度発動させて Next Quest #29371 に対応
			PlaySkill(ref psr);
			// Skills triggered by this tap are applied; if the first pass left the grade
			// unchanged, it is recomputed with them.
			if (baseNoteResult == updateNoteResult)
			{
				updateNoteResult = DecideNoteResult(m_chipDataList[noteIndex].m_result.result.noteResult, psr, timeLag);
			}

			//破壊チェック
			if (m_chipDataList[noteIndex].m_breakType != RhythmChipData.BreakType.NONE)
			{
				// Break notes get their break result from the raw grade and lag.
				m_chipDataList[noteIndex].m_breakResult = RhythmGameData.CheckBreak(m_chipDataList[noteIndex],
					baseNoteResult, timeLag, psr, isPreActionStart);
			}

			//事前判定と事後判定
			RhythmGameData.PutHitTriggerResult putHit = new RhythmGameData.PutHitTriggerResult();
			if (isPreActionStart)
			{
				m_chipDataList[noteIndex].m_preNoteResult = updateNoteResult;
			}
			else
			{
				putHit = m_gameData.PutHitResult(m_chipDataList[noteIndex], updateNoteResult, psr, isMcMode);
			}

			//エフェクト
			int effPanelIndex = m_chipDataList[noteIndex].m_panelIndex;
			//Slideの判定が通ったら終点に表示する。BOOは始点に出す
			if (!isPreActionStart && m_chipDataList[noteIndex].m_slideType != RhythmChipData.SlideType.NONE
				&& updateNoteResult != MusicalData.NoteResult.BOO)
			{
				// A judged slide shows its effect on the end panel; a BOO stays on the start
				// panel.
				effPanelIndex = m_chipDataList[noteIndex].m_slideEndPanelIndex;
			}
			EffectWrapper ew = m_tapEffectCtrl.ResuestEffect(
				effPanelIndex,
				SetVectorZ(
				m_panelCtrlList[effPanelIndex].getCorePos(),
				-6f),
				updateNoteResult,
				m_gameData.m_skillController.stockSkillList, isMcMode,
				m_chipDataList[noteIndex].m_breakResult,
				ref putHit);

			if (isPreActionStart)
			{
				bool isGreatCombo = false;
				// A provisional result that counts toward combo makes the hold or slide glow as a
				// great combo.
				if (RhythmGameData.ChipResultState2ComboEnable(updateNoteResult))
				{
					isGreatCombo = true;
				}
				if (m_chipDataList[noteIndex].m_slideType == RhythmChipData.SlideType.NONE)
				{
					m_panelCtrlList[m_chipDataList[noteIndex].m_panelIndex].SetHoldAction(isGreatCombo);
				}
				else
				{
					m_panelCtrlList[m_chipDataList[noteIndex].m_panelIndex].SetSlideAction(isGreatCombo);
				}
			}
			else
			{
				m_guiCtrl.UpdateDataByTap(putHit, ew);
			}

			if (isDebugMode)
			{
				m_debugLabel[0].text = "Chip:";
				m_debugLabel[0].text += (noteIndex + m_debugOffset).ToString();
			}
			else if (Singleton<RhythmTestData>.GetInstance().dispInfo && baseNoteResult != MusicalData.NoteResult.BOO)
			{
				m_debugLabel[1].text = "Tap:" + timeLag.ToString();
			}
		}

		private MusicalData.NoteResult DecideNoteResult(MusicalData.NoteResult baseResult, PlaySkillResult prs, long lag)
		{
			// Only the size of the lag matters.
			long calcLag = System.Math.Abs(lag);
			MusicalData.NoteResult decideResult = baseResult;

			// borderUpMask takes priority over borderUpValue. When any mask bit is set, the
			// additive widening is ignored. Each bit raises one result by exactly one grade: BOO
			// to BAD, BAD to SAFE, SAFE to GREAT, GREAT to BRAVO.
			if (prs.borderUpMask > 0)
			{
				switch (decideResult)
				{
					case MusicalData.NoteResult.BOO:
						if ((prs.borderUpMask & (1 << 0/*BOO*/)) != 0)
						{
							decideResult = MusicalData.NoteResult.BAD;
						}
						break;
					case MusicalData.NoteResult.BAD:
						if ((prs.borderUpMask & (1 << 1/*BAD*/)) != 0)
						{
							decideResult = MusicalData.NoteResult.SAFE;
						}
						break;
					case MusicalData.NoteResult.SAFE:
						if ((prs.borderUpMask & (1 << 2/*SAFE*/)) != 0)
						{
							decideResult = MusicalData.NoteResult.GREAT;
						}
						break;
					case MusicalData.NoteResult.GREAT:
						if ((prs.borderUpMask & (1 << 3/*GREAT*/)) != 0)
						{
							decideResult = MusicalData.NoteResult.BRAVO;
						}
						break;
				}
			}
			else if (prs.borderUpValue > 0)
			{
				// Additive widening: the lag is reduced by the bonus, not below 0, and re-graded,
				// and the result never drops below the original. Example: lag -45 with bonus 20
				// grades a lag of 25.
				long l = calcLag - prs.borderUpValue;
				if (l < 0)
				{
					l = 0;
				}
				decideResult = ConfigData.GetInstance().lag2result(l);
				if (decideResult < baseResult)
				{
					decideResult = baseResult;
				}
			}
			return decideResult;
		}

		public void UpdateYokoku(int index, long nowTime)
		{
			//黄色線の解除
			for (int j = 0; j < m_panelCtrlList.Count; j++)
			{
				// Clears sync and break markers on every panel, then marks the sync chips of the
				// next row.
				m_panelCtrlList[j].SetDispSync(false, 0);
				m_panelCtrlList[j].SetDispBreak(false, 0);
			}

			//次から特殊効果判定２列分（事実上１つ）について黄色線をだす必要あり
			for (int i = index + 1; i < m_chipDataList.Count; i++)
			{
				//表示開始時間
				long t = m_chipDataList[i].m_startTime - (m_chipDataList[i].m_includeTime / 2);
				//残り１行だったら引っ張られてしまうのでクランプしておこう
				if (t < nowTime)
				{
					// A marker starts half the include time before the chip's start; times already
					// past are moved to now.
					t = nowTime;
				}

				if (m_chipDataList[index].m_rowIndex + 1 == m_chipDataList[i].m_rowIndex)
				{
					m_panelCtrlList[m_chipDataList[i].m_panelIndex].SetDispSync(m_chipDataList[i].m_isSync, t);
				}
				//今回で見つからなければ抜けだす
				else if (m_chipDataList[index].m_rowIndex + 1 < m_chipDataList[i].m_rowIndex)
				{
					// Chips are in row order, so the loop stops at the first chip beyond the next
					// row.
					break;
				}
			}
		}

		private void PlaySkill(ref PlaySkillResult psr)
		{
			// For each active stocked skill not yet used this turn: a reserved skill's first pass
			// only moves it to the reserve list, which UpdateSkill attaches to the next chip put;
			// the next pass applies its effect. UseSkill then marks it used.
			for (int i = 0; i < m_gameData.m_skillController.stockSkillList.Count; ++i)
			{
				RhythmSkillController.SkillData sd = m_gameData.m_skillController.stockSkillList[i];
				if (sd.isActive && !sd.m_useByTurn)
				{
					bool isUseMaxSkipFlag = false;
					if (sd.m_isReserve && !sd.m_reserveOffFlag)
					{
						sd.m_reserveOffFlag = true;
						m_gameData.m_skillController.reserveSkillList.Add(sd);
					}
					else
					{
						isUseMaxSkipFlag = true;
						sd.m_reserveOffFlag = false;
						switch (sd.m_effectType)
						{
							case SkillEffectType.SET_01://ライフ増減
								m_gameData.AddLife(sd.m_effectValue);
								break;
							case SkillEffectType.SET_02://判定評価上方修正直接記述(ダメージ減少)
								// Mask and ratio effects need a result object and are skipped when
								// psr is null.
								if (psr != null) psr.borderUpMask |= sd.m_effectValue;
								break;
							case SkillEffectType.SET_03://スコア増減
								m_gameData.AddScore(sd.m_effectValue);
								break;
							case SkillEffectType.SET_06://被ダメージ
								if (psr != null)
								{
									// Damage ratio scales multiplicatively. Example: 100 with a 30
									// skill gives 70; a second 30 skill gives 49.
									psr.damageRatio = (psr.damageRatio * (100 - sd.m_effectValue)) / 100;
									psr.damageRatio = Mathf.Max(psr.damageRatio, 0);
								}
								break;
							case SkillEffectType.SET_08://コンボ中断をしのぐ
								if (psr != null) psr.comboConnectMask |= sd.m_effectValue;
								break;
							case SkillEffectType.SET_10://判定評価上方修正加算(ダメージ減少)
								if (psr != null)
								{
									psr.borderUpValue += sd.m_effectValue;
									//関数で消えないようにする
									if (sd.m_isPlayedSkillVoice)
									{
										// A widening skill whose voice has played does not replay
										// voice or effect.
										isUseMaxSkipFlag = false;
									}
								}
								break;
							// Life change is the effect value times entry 1 of the damage list.
							case SkillEffectType.SET_11://ダメージ無視
								// OKだけの時は弱スキルの効果量になるように
								m_gameData.AddLife(sd.m_effectValue * m_gameData.m_personal.mm_damageList[1]);
								break;
						}
					}
					UseSkill(sd, isUseMaxSkipFlag);
				}
			}
		}

		/// <summary>
		/// Plays a voice when effects are wanted, no skill or solo voice is playing and the solo is
		/// off; the first panel's card picks it, its own extra voice first. Outside the solo a
		/// visual effect is requested as well. The skill is counted and marked used this turn in
		/// every case.
		/// </summary>
		private void UseSkill(RhythmSkillController.SkillData sd, bool isSkillEffect)
		{
			//スキル発動ボイスの再生
			//折角なので再生中は、再生しないように
			if (isSkillEffect && !AdxSoundManager.IsPlay(m_skillVoiceCAEP) &&
				!AdxSoundManager.IsPlay(m_obsCriAtomExPlayback) && !isMcMode)
			{
				//使ったので以降は重複再生しないように固定フラグon
				sd.m_isPlayedSkillVoice = true;
				if (sd.m_panelIndex.Count > 0)
				{
					var card = m_gameData.GetCardDataByRhythmIndex(sd.m_panelIndex[0]);
					if (card.exSkillVoiceID != 0)
					{
						m_skillVoiceCAEP = m_soundCtrl.PlaySkillVoice(card.characterId, card.exSkillVoiceID);
					}
					else
					{
    					int voiceID = RhythmSkillController.EffectType2VoiceId(sd.m_effectType);
						m_skillVoiceCAEP =  AdxSoundManager.GetInstance().PlayVoice(card.characterId,
							voiceID, "sv_");
					}
				}
			}

			if (!isMcMode && isSkillEffect)
			{
				if (sd.m_panelIndex.Count > 0)
				{
					RequestSkillEffect(sd.m_panelIndex[0]);
				}
				else
				{
					RequestSkillEffect(-1);
				}
			}
			sd.m_useCountByOnce++;
			sd.m_useByTurn = true;
		}

		public void UpdateSkill(int noteIndex)
		{
			// Rolls skills for the chip about to be put: SPT_102 on every chip, SPT_013 on every
			// term.value-th chip counting from 1. Example: value 10 rolls on note indexes 9, 19,
			// 29.
			for (int j = 0; j < m_gameData.m_skillController.stockSkillList.Count; ++j)
			{
				RhythmSkillController.SkillData sd = m_gameData.m_skillController.stockSkillList[j];
				for (int k = 0; k < sd.m_proc.Count; k++)
				{
					SkillProcTerms term = sd.m_proc[k];
					switch (term.type)
					{
						case SkillProcType.SPT_102://ランダム
							// isActiveCount is raised only around the isActive check and lowered
							// again after it.
							sd.isActiveCount++;
							// Random.Range(0,100) yields 0..99, so a lottery value of 30 succeeds
							// on 30 of the 100 values.
							if (sd.isActive && UnityEngine.Random.Range(0, 100) < sd.lotteryValue)
							{
								m_chipDataList[noteIndex].m_tapSkill.Add(sd);
							}
							sd.isActiveCount--;
							break;
						case SkillProcType.SPT_013://判定毎
							int j2 = noteIndex + 1;
							if (j2 != 0 && j2 % term.value == 0)
							{
								sd.isActiveCount++;
								if (sd.isActive && UnityEngine.Random.Range(0, 100) < sd.lotteryValue)
								{
									m_chipDataList[noteIndex].m_tapSkill.Add(sd);
								}
								sd.isActiveCount--;
							}
							break;
					}
				}
			}

			//残り物
			for (int j = 0; j < m_gameData.m_skillController.reserveSkillList.Count; ++j)
			{
				RhythmSkillController.SkillData sd = m_gameData.m_skillController.reserveSkillList[j];
				// Reserved skills attach to this chip and the reserve list is emptied.
				m_chipDataList[noteIndex].m_tapSkill.Add(sd);
			}

			m_gameData.m_skillController.reserveSkillList.Clear();
		}

		#region Tutorial専用のコード

		public void SetupTutorial(int type)
		{
			// Finds the tutorial UI once; later calls only rebuild the scenario. Types above 2
			// outside FIRST_TIME get no scenario, so UpdateTutorial ends at once.
			if (m_charaMsgWndCtrl == null)
			{
				Transform trns = GameObject.Find("TutorialGui").transform;
				m_charaMsgWndCtrl = trns.FindChild("CharacterMessageWindow").GetComponent<CharaMsgWndCtrl>();
				m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);
				m_charaMsgWndCursor =
					m_charaMsgWndCtrl.transform.FindChild("CommonMessageWindow/Cursor").GetComponent<UISprite>();

				TweenPosition[] tp = trns.FindChild("ContainerFinger/SpriteFinger").GetComponents<TweenPosition>();
				foreach (TweenPosition t in tp)
				{
					if (t.tweenGroup == 0)
					{
						m_fingerTween[0] = t;
					}
					else
					{
						m_fingerTween[1] = t;
					}
				}

				m_emphasisSprite[0] = trns.FindChild("SpriteEmphasis").GetComponent<UISprite>();
				m_emphasisSprite[1] = trns.FindChild("SpriteEmphasis2").GetComponent<UISprite>();
				m_emphasisSprite[2] = trns.FindChild("SpriteEmphasis3").GetComponent<UISprite>();
				m_emphasisSprite[3] = trns.FindChild("SpriteEmphasis4").GetComponent<UISprite>();

				m_successEffect = trns.FindChild("Success").gameObject;
				m_emphasisMesh = trns.FindChild("SpriteEmphasis4/panel/panel1").GetComponent<MeshRenderer>();
				m_demoPlayBoard = trns.FindChild("PanelDemoPlay").GetComponent<Animation>();

				m_imageBoard = trns.FindChild("PanelImage").gameObject;
				m_imageBoardTexture = m_imageBoard.transform.FindChild("Base/Texture").GetComponent<UITexture>();
			}

			m_scenarioController = new ScenarioController(type);
			if( type>2 && m_tutorialMode !=(int)RhythmRamData.TutorialType.FIRST_TIME)
			{
				m_scenarioController = null;
			}
		}

		public void OnClickTutorialPanel()
		{
			m_isTapByTutorialTextPanel = true;
		}

		/// <summary>
		/// Runs one frame of the scenario: the current param's type picks the action, advanceParam
		/// moves to the next (its argument chooses a branch), and m_mainStep/m_subStep hold
		/// progress inside a step. Returns true while the current step is FINISH.
		/// </summary>
		public bool UpdateTutorial(ref bool isPauseEnable)
		{
			//スキル説明等の外部呼び出し時のため、NULLチェック
			if (m_scenarioController == null)
			{
				return true;
			}
			// The panel tap is taken here so one tap counts for one frame.
			bool isTapPanel = m_isTapByTutorialTextPanel;
			m_isTapByTutorialTextPanel = false;
			//FallLineとかが抑止されますので
			if(m_scenarioController.isPlaying && m_isEnablePlayingByTutorial)
			{
			    // Notes run only while a scenario plays and a PLAY_RHYTHM step has enabled them.
			    UpdatePlaying();
			}

			ScenarioParam param = m_scenarioController.currentParam;
			switch (param.type)
			{
				case ScenarioType.INIT:
					m_charaMsgWndCtrl.gameObject.SetActive(true);
					//テスト実装以外で利用する時は初回はセンショ化しないといけないよ
					m_scenarioController.advanceParam(-1);
					// The original chart is copied before any custom chart replaces it.
					musicDataTemporary = new List<RhythmChipData>(m_chipDataList);
					break;

				case ScenarioType.WAIT:
					switch (m_scenarioController.m_mainStep)
					{
						case 0:
							// mainStep 1 idles until it becomes 2, then the scenario advances.
							StartCoroutine(m_scenarioController.Wait(param.val[0]));
							m_scenarioController.m_mainStep = 1;
							break;
						case 1:
							break;
						case 2:
							m_scenarioController.advanceParam();
							break;
					}
					break;

				case ScenarioType.TEXT:
					isPauseEnable = true;
					switch (m_scenarioController.m_mainStep)
					{
						case 0:
							if(m_tutorialMode == (int)RhythmRamData.TutorialType.NORMAL_TUTO)
							{
								AdxSoundManager.GetInstance().PlayBgm("bgm_drama_basic01", true);
							}

							// Shows message val[subStep]; a tap first completes the typing, then
							// shows the next message (mainStep back to 0) or advances once every
							// val entry has been shown.
							m_charaMsgWndCtrl.Open(ScenarioController.GetMassage(param.val[m_scenarioController.m_subStep]));

							m_scenarioController.m_mainStep++;
							m_scenarioController.m_subStep++;
							break;
						case 1:
							
							//テキストボックスがタッチされたら
							if (isTapPanel)
							{
								if (!m_charaMsgWndCtrl.isAct)
								{
									AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
								}

								//テキストの表示完了されていなかったら中断の処理
								if (!m_charaMsgWndCtrl.IsDispFinished())
								{
									m_charaMsgWndCtrl.SetDispAllMes();
								}
								else if (m_scenarioController.m_subStep >= param.val.Length)
								{
									m_scenarioController.advanceParam();
								}
								else
								{
									m_scenarioController.m_mainStep = 0;
								}
							}
							break;
					}
					break;

				case ScenarioType.TEXT_CLOSE:
					m_charaMsgWndCtrl.Close();
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.PLAY_BGM:
					AdxSoundManager.GetInstance().PlayBgm("bgm_drama_basic01", true);
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.PLAY_RHYTHM:
				case ScenarioType.PLAY_RHYTHM_AUTO:
				{
				    m_isEnablePlayingByTutorial = true;

				    //チュートリアルチップデータ用に元データ配列で初期化しといて
				    for (int i = 0; i < m_panelCtrlList.Count; i++)
				    {
				        // Auto steps let panels play themselves; every chip is reset so the chart
				        // replays from its start.
				        m_panelCtrlList[i].m_autoFlag = (param.type == ScenarioType.PLAY_RHYTHM_AUTO);
				    }

				    for (int i = 0; i < m_chipDataList.Count; ++i)
				    {
				        m_chipDataList[i].Reset();
				    }
				    // Real play stops the tutorial BGM and restores volume; auto play with val[0]
				    // 0 does the same, otherwise audio is muted during the demo.
				    if (param.type == ScenarioType.PLAY_RHYTHM)
				    {
				        AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
				        m_soundCtrl.UpdateVolume();
				    }
				    else if (param.val[0] == 0)
				    {
				        m_soundCtrl.UpdateVolume();
				        AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);
				    }
				    else
				    {
				        m_soundCtrl.MuteVolumeForce();
				    }
				    if (param.val != null)
				    {
				        // val[0] 0 resets the miss count, and val[1], if present, sets the start
				        // time in ms.
				        if (param.val[0] == 0)
				        {
				            m_scenarioController.m_missNum = 0;
				        }
				        if (param.val.Length > 1)
				        {
				            m_soundCtrl.SetStartBgmTime(param.val[1]);
				        }
				    }
				    m_soundCtrl.PlayBgm(true);
				    m_scenarioController.advanceParam();
				}
					break;

				case ScenarioType.STOP_RHYTHM:
					for (int i = 0; i < m_panelCtrlList.Count; i++)
					{
						m_panelCtrlList[i].ResetEffect();
					}
					m_isEnablePlayingByTutorial = false;
					// val[0] 0 stops the music; other values leave it running.
					if (param.val[0] == 0)
					{
						m_soundCtrl.StopBgm();
					}
					m_guiCtrl.UpdateDataByTime(0, MusicalData.Segment.PART_A, false);
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.PAUSE_RHYTHM:
					m_soundCtrl.PauseBgm();
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.RESTART_RHYTHM:
					m_soundCtrl.RestartBgm();
					m_scenarioController.advanceParam();
					break;

				//パネルの説明可能
				case ScenarioType.FINGER_ACTION:
					//phase-4で、チュートリアルの最後でパネル一つ分位置をずらす
					if (param.val[0] < 2)
					{
						// val[0] 0 or 1 picks the finger tween (0 also gets fixed from and to
						// positions for every val[1]); 2 or more hides finger 0.
						if (param.val[0] == 0)
						{
							m_fingerTween[param.val[0]].from = new Vector3(-260, -85f, 0);
							switch (param.val[1])
							{
								case 0: m_fingerTween[param.val[0]].to = new Vector3(-225f, -50f, 0); break;
								case 1: m_fingerTween[param.val[0]].to = new Vector3(-225f, -50f, 0); break;
								case 2: m_fingerTween[param.val[0]].to = new Vector3(-225f, -50f, 0); break;
							}
						}
						m_fingerTween[param.val[0]].gameObject.SetActive(true);
						m_fingerTween[param.val[0]].ResetToBeginning();
						m_fingerTween[param.val[0]].PlayForward();
					}
					else
					{
						m_fingerTween[0].gameObject.SetActive(false);
					}
					m_scenarioController.advanceParam();
					break;

				//タップの判定が甘すぎるよねー
				case ScenarioType.PLAYING_JUDGE_PROCESS:
					// Waits until the sound passes chip val[0]'s hit time plus val[1] ms, plus its
					// hold when three values are given.
					long playingJudgeProcessTime =
						m_chipDataList[param.val[0]].m_hitTime + param.val[1];
					if (param.val.Length == 3)
					{
						playingJudgeProcessTime += m_chipDataList[param.val[0]].m_holdTime;
					}
					if (playingJudgeProcessTime < m_soundCtrl.getPlayTime())
					{
						m_scenarioController.advanceParam();
					}
					break;
				case ScenarioType.PLAYING_JUDGE_RESULT:
					int targetIndex = param.val[0];
					int finishCount = 0;

					// Checks chips before val[0]. The first finished chip graded below SAFE stops
					// play: a negative lag branches to 3 (or 5 if its provisional result also
					// missed), otherwise to 4. If all are finished at SAFE or better, branch 1;
					// otherwise it waits.
					for (int i = 0; i < targetIndex; i++)
					{
						bool isMiss = false;
						bool isPreAction = false;
						if (m_chipDataList[i].m_result != null && m_chipDataList[i].m_result.result.state == ChipResultState.CRS_FINISH)
						{
							if (m_chipDataList[i].m_result.result.noteResult < MusicalData.NoteResult.SAFE)
							{
								isMiss = true;
								if (m_chipDataList[i].m_preNoteResult != MusicalData.NoteResult.NO &&
									m_chipDataList[i].m_preNoteResult < MusicalData.NoteResult.SAFE)
								{
									isPreAction = true;
								}
							}
							else
							{
								finishCount++;
							}
						}
						if (isMiss)
						{
							for (int j = 0; j < m_panelCtrlList.Count; j++)
							{
								m_panelCtrlList[j].ResetEffect();
							}
							m_isEnablePlayingByTutorial = false;
							m_soundCtrl.StopBgm();
							m_scenarioController.m_missNum++;
							if (m_chipDataList[i].m_result.result.timeLag < 0)
							{
								m_scenarioController.advanceParam(isPreAction ? 5 : 3);
							}
							else
							{
								m_scenarioController.advanceParam(4);
							}
							break;
						}
					}

					if (finishCount == targetIndex)
					{
						for (int i = 0; i < m_panelCtrlList.Count; i++)
						{
							m_panelCtrlList[i].ResetEffect();
						}
						m_scenarioController.advanceParam(1);
					}
					break;

				case ScenarioType.FOCUS_SCORE:
					m_emphasisSprite[0].gameObject.SetActive(true);
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.FOCUS_TAP_FRAME:
					m_emphasisSprite[3].gameObject.SetActive(true);
					// The highlight starts transparent; its pulsing alpha is set at the end of
					// each call.
					m_emphasisMesh.material.color = new Color32(252, 244, 23, 0);
					m_emphasisMesh.gameObject.SetActive(true);
					m_emphasisStartTime = Time.realtimeSinceStartup;
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.FOCUS_TAP_RESULT:
					switch (m_scenarioController.m_mainStep)
					{
						case 0:
							RhythmGameData.PutHitTriggerResult putHit = new RhythmGameData.PutHitTriggerResult();
							// Plays a BRAVO effect on panel 1; step 2, reached after the scenario
							// wait, pauses its particles and text to hold the pose.
							m_tapEffectCtrl.m_tutorialFlag = true;
							m_tutorialParticle =
								m_tapEffectCtrl.ResuestEffect(1,
															  SetVectorZ(m_panelCtrlList[1].getCorePos(),
																		 -6f), MusicalData.NoteResult.BRAVO,
															  new List<RhythmSkillController.SkillData>(),
															  false,
															  false,
															  ref putHit) as ParticleWrapper;
							m_soundCtrl.PlayTapSE();
							StartCoroutine(m_scenarioController.Wait(18f));
							m_scenarioController.m_mainStep = 1;
							break;
						case 1:
							break;
						case 2:
							m_emphasisSprite[1].gameObject.SetActive(true);
							if (m_tutorialParticle != null)
							{
								m_tutorialParticle.ParticleData.Pause();
								m_tutorialParticle.transform.parent.FindChild("text").GetComponent<Animation>().Stop();
							}
							m_scenarioController.advanceParam();
							break;
					}
					break;

				case ScenarioType.FOCUS_LIFE:
					m_emphasisSprite[2].gameObject.SetActive(true);
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.FOCUS_HIDE:
					m_tapEffectCtrl.m_tutorialFlag = false;
					m_emphasisSprite[0].gameObject.SetActive(false);
					m_emphasisSprite[1].gameObject.SetActive(false);
					m_emphasisSprite[2].gameObject.SetActive(false);
					m_emphasisSprite[3].gameObject.SetActive(false);
					m_emphasisMesh.gameObject.SetActive(false);
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.CUSTOM_RHYTHM:
					//譜面をカスタマイズする
					//1.0(ルートステージ)のチュートリアルで使っている
					switch (m_scenarioController.m_mainStep)
					{
						case 0:
							// Types 0 and 1 replace the chart at once; 2 and 3 start an async
							// conversion, and step 1 waits for m_lsConvertFinish before taking the
							// converter's list.
							CustomMusicalData(param.val[0], ref m_chipDataList);
							m_scenarioController.m_mainStep = 1;
							break;
						case 1:
							if (m_musicDataConverter.m_lsConvertFinish)
							{
								switch (param.val[0])
								{
									case 2:
									case 3:
										m_chipDataList = m_musicDataConverter.m_chipDataList;
										break;
								}
								m_scenarioController.advanceParam();
							}
							break;
					}
					break;

				case ScenarioType.JUDGE_BY_MODE_SUB:
					// Branch index equals the sub-mode, 0 or 1.
					m_scenarioController.advanceParam(m_tutorialModeSub);
					break;

				case ScenarioType.JUDGE_BY_MISS_COUNT:
					// Branch 0 with no misses, branch 1 otherwise.
					m_scenarioController.advanceParam((m_scenarioController.m_missNum < 1) ? 0 : 1);
					break;

				case ScenarioType.FINISH:
					//メッセージを消去する
					switch (m_scenarioController.m_mainStep)
					{
						case 0:
							// Hides the message window once; UpdateTutorial keeps returning true
							// while FINISH is current.
							m_charaMsgWndCtrl.gameObject.SetActive(false);
							m_scenarioController.m_mainStep = 1;
							break;
						case 1:
							break;
					}

					break;
				case ScenarioType.OPEN_RETRY_DIALOGUE:
					switch (m_scenarioController.m_mainStep)
					{
						case 0:
							m_scenarioController.m_mainStep = 1;
							string retryMessage = string.Empty;
							var list = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
							list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習"));
							list.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "繼續前進"));
							m_guiCtrl.m_uiCamera.depth = 8f; //1fだとP_COMMON_WIPEに負ける
							m_guiCtrl.m_buttomPanel.SetActive(false);

							// Message chosen by val[0]. OnClickRetryDialog sets mainStep 2 and
							// subStep to the button, so "practice" (0) branches to 1 and the other
							// button to 2.
							switch (param.val[0])
							{
								case 0: retryMessage = "要再練習一次點擊嗎？"; break;
								case 1: retryMessage = "要再練習一次長按嗎？"; break;
								case 2: retryMessage = "要再練習一次連續點擊嗎？"; break;
								
							}
							m_dialogCtrl.Open("確認", retryMessage + "\n\n※如果點擊時機不合，\n新手導覽結束後，\n 可以從option調整。", list, false, this.OnClickRetryDialog);
							break;
						case 1:
							break;
						case 2:
							m_scenarioController.advanceParam(m_scenarioController.m_subStep == 0 ? 1 : 2);
							break;
					}
					break;
				case ScenarioType.PLAY_EFFECT:
					switch (param.val[0])
					{
						case 0:
							AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_80", false);
							// Toggling off then on restarts the success effect.
							m_successEffect.SetActive(false);
							m_successEffect.SetActive(true);
							break;
					}
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.DEMO_PLAY_BOARD_ACTION:
					m_demoPlayBoard.gameObject.SetActive(true);
					m_demoPlayBoard.Play(param.val[0] == 0 ? "DemoTopOut" : "DemoTopIn");
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.IMAGE_BOARD_SET:
					new TextureAssetCallBack(ref m_imageBoardTexture, "tutorial_image0" + param.val[0], null);
					// Image 2 uses the opaque shader, others the transparent one.
					m_imageBoardTexture.shader = param.val[0] == 2 ?
						Shader.Find("Unlit/ChromaPack Opaque") : Shader.Find("Unlit/ChromaPack Transparent 18bpp");
					m_scenarioController.advanceParam();
					break;

				case ScenarioType.IMAGE_BOARD_ACTION:
					m_imageBoardTexture.width = (int)m_imageBoardTexture.mainTexture.mipMapBias;
					m_imageBoardTexture.height = m_imageBoardTexture.mainTexture.height;
					m_imageBoard.gameObject.SetActive(param.val[0] != 0);
					m_scenarioController.advanceParam();
					break;
			}
			//テキスト表示時のみカーソルを表示
			m_charaMsgWndCursor.enabled = (param.type == ScenarioType.TEXT);

			if (m_emphasisMesh.gameObject.activeSelf)
			{
				// topY is hundredths of a second modulo 100, so alpha runs 20..39 once per second.
				// Example: 0.5 s gives topY 50 and alpha 30.
				int topY = (int)((Time.realtimeSinceStartup - m_emphasisStartTime) * 100f);
				topY = topY % 100;
				int view = (int)(20f * (topY / 100f)) + 20;
				m_emphasisMesh.material.color = new Color32(252, 244, 23, (byte)view);
			}

			return param.type == ScenarioType.FINISH;
		}

		public void OnDispFinishedText()
		{
		}

		/// <summary>
		/// Clears the list passed by reference, then: 0 puts the first three original chips on
		/// panels 1, 2 and 3; 1 places two sync chips on panels 1 and 2 at 2500 ms in row 0 and
		/// shows their markers; 2 and 3 start converting other charts, whose list is taken once
		/// conversion ends.
		/// </summary>
		public void CustomMusicalData(int type, ref List<RhythmChipData> listData)
		{
			listData.Clear();
			switch (type)
			{
				case 0:
					//最初のは上から全部
					RhythmChipData temporary0 = new RhythmChipData(1, musicDataTemporary[0].m_hitTime, musicDataTemporary[0].m_includeTime, musicDataTemporary[0].m_holdTime,
					    musicDataTemporary[0].m_slideType, musicDataTemporary[0].m_breakType, musicDataTemporary[0].m_isSync, musicDataTemporary[0].m_rowIndex,
					    musicDataTemporary[0].m_isNextConnect, musicDataTemporary[0].m_isEndConnect, musicDataTemporary[0].m_isLastConnectHold, musicDataTemporary[0].m_segment);
					listData.Add(temporary0);
					RhythmChipData temporary1 = new RhythmChipData(2, musicDataTemporary[1].m_hitTime, musicDataTemporary[1].m_includeTime, musicDataTemporary[1].m_holdTime,
					    musicDataTemporary[1].m_slideType, musicDataTemporary[1].m_breakType, musicDataTemporary[1].m_isSync, musicDataTemporary[1].m_rowIndex,
					    musicDataTemporary[1].m_isNextConnect, musicDataTemporary[1].m_isEndConnect, musicDataTemporary[1].m_isLastConnectHold, musicDataTemporary[1].m_segment);
					listData.Add(temporary1);
					RhythmChipData temporary2 = new RhythmChipData(3, musicDataTemporary[2].m_hitTime, musicDataTemporary[2].m_includeTime, musicDataTemporary[2].m_holdTime,
					    musicDataTemporary[2].m_slideType, musicDataTemporary[2].m_breakType, musicDataTemporary[2].m_isSync, musicDataTemporary[2].m_rowIndex,
					    musicDataTemporary[2].m_isNextConnect, musicDataTemporary[2].m_isEndConnect, musicDataTemporary[2].m_isLastConnectHold, musicDataTemporary[2].m_segment);
					listData.Add(temporary2);
					break;
				case 1:
					//二次案：下側で最初のチャレンジをしてもらう
					RhythmChipData temporary5 = new RhythmChipData(1, 2500, musicDataTemporary[0].m_includeTime, musicDataTemporary[0].m_holdTime,
						musicDataTemporary[0].m_slideType, musicDataTemporary[0].m_breakType, true, 0,
						musicDataTemporary[0].m_isNextConnect, musicDataTemporary[0].m_isEndConnect, musicDataTemporary[0].m_isLastConnectHold, musicDataTemporary[0].m_segment);
					listData.Add(temporary5);
					RhythmChipData temporary6 = new RhythmChipData(2, 2500, musicDataTemporary[0].m_includeTime, musicDataTemporary[0].m_holdTime,
						musicDataTemporary[0].m_slideType, musicDataTemporary[0].m_breakType, true, 0,
						musicDataTemporary[0].m_isNextConnect, musicDataTemporary[0].m_isEndConnect, musicDataTemporary[0].m_isLastConnectHold, musicDataTemporary[0].m_segment);
					listData.Add(temporary6);
					m_panelCtrlList[listData[0].m_panelIndex].SetDispSync(true, 0);//視力向上
					m_panelCtrlList[listData[1].m_panelIndex].SetDispSync(true, 0);//視力向上
					break;
				case 2://独自譜面入れ替え1.0
					StartCoroutine(m_musicDataConverter.Convert(this, "m_900121",
						false, (MusicalData.Segment.NO), false));
					break;
				case 3://独自譜面入れ替え2.0 
					StartCoroutine(m_musicDataConverter.Convert(this, "m_900131",
						false, (MusicalData.Segment.NO), false));
					break;
			}
		}

		/// <summary>
		/// Restores UI depth and buttons. From the pause dialog in START_TUTORIAL only button 1
		/// leaves; elsewhere button 0 sets the next run to AGAIN and any other to FIRST_TIME, and
		/// GOTO_MENU picks the scene.
		/// </summary>
		public void OnClickTutorialDialog(int index)
		{
			m_guiCtrl.m_uiCamera.depth = 3f; //1fだとP_COMMON_WIPEに負ける
			m_guiCtrl.m_buttomPanel.SetActive(true);

			//練習中に「挑戦」以外が選ばれた時は何もしない
			if (!(m_step == STEP.START_TUTORIAL && index != 1))
			{
				Singleton<RhythmRamData>.GetInstance().tutorialType =
					(index == 0) ? (int)RhythmRamData.TutorialType.AGAIN : (int)RhythmRamData.TutorialType.FIRST_TIME;
				m_step = STEP.GOTO_MENU;
			}
		}

		public void OnClickRetryDialog(int index)
		{
			m_guiCtrl.m_uiCamera.depth = 3f; //1fだとP_COMMON_WIPEに負ける
			m_guiCtrl.m_buttomPanel.SetActive(true);
			// Hands the choice to OPEN_RETRY_DIALOGUE step 2.
			m_scenarioController.m_mainStep = 2;
			m_scenarioController.m_subStep = index;
		}

		#endregion

        /// <summary>
        /// Loads a chart's config and note JSON from the bound CPK, or local files in debug mode,
        /// and turns them into RhythmChipData with the timing offset, part borders and solo times
        /// applied. ConvertConfig must run before Convert, since m_version decides the chart file.
        /// </summary>
        public class MusicDataConverter
        {
			/// <summary>
			/// True when the chart came from a local debug file.
			/// </summary>
			public bool m_isLocal;
			/// <summary>
			/// Set false when Convert starts and true when it ends; the tutorial's CUSTOM_RHYTHM
			/// step polls it.
			/// </summary>
			public bool m_lsConvertFinish;
            public Hashtable m_musicData;
            public Hashtable m_configData;
            public object m_massageData;
            public List<RhythmChipData> m_chipDataList;
            /// <summary>
            /// Count of chips whose raw hit time lies between the solo start and end.
            /// </summary>
            public int m_maxMcChipNum;
            public long m_mcStartTime;
            public long m_mcEndTime;
            public long m_mcVoiceTime;
            /// <summary>
            /// Part borders in ms: [0] between A and B, [1] between B and C; 0 for charts without
            /// parts.
            /// </summary>
            public long[] m_partBorder = new long[2];
            /// <summary>
            /// Lead-in before each border; part B or C play starts this much earlier.
            /// </summary>
            public long[] m_partBorderInterval = new long[2];
            /// <summary>
            /// Chart format version from the config, 0 when missing; 1 or more changes file naming
            /// and part handling.
            /// </summary>
            public float m_version;
            public bool m_isBreakExist;
            public bool m_isConnectHoldExist;
            public IEnumerator ConvertConfig(MonoBehaviour mb, string fileNamePrefix)
            {
				m_configData = null;
				string data_config = string.Empty;
				yield return null;

				if (data_config == string.Empty)
				{
					JsonFileLoder jfl = new JsonFileLoder();

					// The config name replaces the last prefix character with "1". Example:
					// "m_100114" gives "music/m_100111_config.json", loaded only when the binder
					// reports a nonzero size.
					string name = fileNamePrefix.Substring(0, fileNamePrefix.Length - 1) + "1";
					string filePath = "music/" + name + "_config.json";
					if (AdxFileManager.GetInstance().GetBinder().GetFileSize(filePath) > 0)
					{
						yield return mb.StartCoroutine(jfl.RequestLoadByCpk(filePath, null));
						//ファイルを読み込んでいる途中で勝手にVISIONを終了した場合など起き得るので、Nullチェックは必須
						if (mb != null)
						{
							// Stops if the MonoBehaviour was destroyed during the load.
							m_configData = jfl.m_decodeData as Hashtable;
							if (m_configData.ContainsKey("version"))
							{
								// version is stored as a string and parsed as a whole number.
								m_version = long.Parse((string)m_configData["version"]);
							}
						}
					}
				}
			}

			public IEnumerator Convert(MonoBehaviour mb, string fileNamePrefix,
				bool isDebugMode, MusicalData.Segment segment = MusicalData.Segment.NO,
				bool isCalibrationMode = false)
            {
				m_lsConvertFinish = false;
				m_musicData = null;
				m_massageData = null;
				m_isLocal = false;
                string data_music = string.Empty;
                yield return null;

                //--- acbファイル名取得
                string cpkName = string.Empty;
                string msgName = string.Empty;
                // CPK and message file names come from the prefix through the sound controller's
                // helpers.
                RhythmSoundController.MakeCpkFileName(fileNamePrefix, ref cpkName);
                RhythmSoundController.MakeMsgScriptFileName(fileNamePrefix, ref msgName);

                if (isDebugMode)
                {
                    //@@@Debug用ファイル読み込み
                    string read_path = Application.persistentDataPath + "/MusicalTest/";
                    if (System.IO.Directory.Exists(read_path))
                    {
                        string[] files = System.IO.Directory.GetFiles(read_path);
                        foreach (string file in files)
                        {
                            // In debug mode a local file named like the test file replaces the
                            // chart, and a matching message file replaces the messages.
                            if (System.IO.Path.GetFileName(file) == Singleton<RhythmTestData>.GetInstance().playFileName)
                            {
								m_isLocal = true;
                                data_music = System.IO.File.ReadAllText(file);
                            }
                            if (System.IO.Path.GetFileName(file) == msgName + ".json")
                            {
                                string data_massage = System.IO.File.ReadAllText(file);
                                m_massageData = Dorbetor.NewJSON.JsonDecode(data_massage);
                            }
                        }
                    }
                }
                if (data_music == string.Empty)
                {
                    JsonFileLoder jfl = new JsonFileLoder();
                    // Version 1+ loads the "1"-suffixed chart, the same name the config uses;
                    // older charts load the prefix itself.
                    if (m_version > 0f)
                    {
                        //m_version 1.0以降は新譜面対応
                        string path = "music/" + fileNamePrefix.Substring(0, fileNamePrefix.Length - 1) + "1.json";
                        yield return mb.StartCoroutine(jfl.RequestLoadByCpk(path, null));
                    }
                    else
                    {
                        yield return mb.StartCoroutine(jfl.RequestLoadByCpk("music/" + fileNamePrefix + ".json", null));
                    }
                    m_musicData = jfl.m_decodeData as Hashtable;
                }
                else
                {
                    m_musicData = Dorbetor.NewJSON.JsonDecode(data_music) as Hashtable;
                }
                // Messages come from the CPK unless the debug folder supplied them.
                if (m_massageData == null)
                {
                    JsonFileLoder jfl = new JsonFileLoder();
                    yield return mb.StartCoroutine(jfl.RequestLoadByCpk("massage/" + msgName + ".json", null));
                    m_massageData = jfl.m_decodeData;
                }
                ConvertChipData(fileNamePrefix, m_musicData, segment, isCalibrationMode, isDebugMode);
                Dorbetor.Log.w("load music file @" + fileNamePrefix + ".json");

				m_lsConvertFinish = true;
            }
            private void ConvertChipData(string fileNamePrefix, Hashtable _jsonData,
                MusicalData.Segment segment, bool isCalibrationMode, bool isDebugMode)
            {
                // Offset in ms added to every time. Debug mode takes it from the file, overridden
                // by RhythmRamData unless calibrating; otherwise it is the option offset ×10, or 0
                // when calibrating. Example: option 5 shifts notes 50 ms later.
                long saveOffset = 0;
                if (isDebugMode)
                {
					if (_jsonData.ContainsKey("saveOffset"))
					{
						saveOffset = long.Parse((string)_jsonData["saveOffset"]);
					}
                    //calibMode時は0をサーバーへリクエスト
                    if (Singleton<RhythmRamData>.GetInstance().saveOffset != 0
                        && isCalibrationMode == false)
                    {
                        saveOffset = Singleton<RhythmRamData>.GetInstance().saveOffset;
                    }
                }
                else
                {
                    saveOffset = Singleton<OptionMenuData>.GetInstance().numRhythmTimingOffset * 10;
                    if (isCalibrationMode) saveOffset = 0;
                }

                //キャリブレーション値を加算
                if (_jsonData.ContainsKey("partBorderAB"))
                {
                    // Borders shift by the offset only when nonzero, so charts without parts keep
                    // 0.
                    m_partBorder[0] = long.Parse((string)_jsonData["partBorderAB"]);
                    m_partBorder[1] = long.Parse((string)_jsonData["partBorderBC"]);

                    //初期値がない曲(=パートなし,m_partBorder=0)はリズムオフセットを足さない
                    if (m_partBorder[0] != 0)
                    {
                        m_partBorder[0] += saveOffset;
                        m_partBorder[1] += saveOffset;
                    }
                }
                // Intervals are read whenever partBorderAB exists, so a chart with borders must
                // also give both interval keys.
                if (_jsonData.ContainsKey("partBorderAB"))
                {
                    m_partBorderInterval[0] = long.Parse((string)_jsonData["borderIntervalAB"]);
                    m_partBorderInterval[1] = long.Parse((string)_jsonData["borderIntervalBC"]);

                    if (m_partBorderInterval[0] != 0)
                    {
                        m_partBorderInterval[0] += saveOffset;
                        m_partBorderInterval[1] += saveOffset;
                    }
                }
                // Solo times are read only for full plays; part plays keep 0 and get no solo.
                if (segment == MusicalData.Segment.FULL && _jsonData.ContainsKey("mcStartTime"))
                {
                    m_mcStartTime = long.Parse((string)_jsonData["mcStartTime"]);
                    m_mcEndTime = long.Parse((string)_jsonData["mcEndTime"]);
                    m_mcVoiceTime = long.Parse((string)_jsonData["mcVoiceTime"]);

                    if (m_mcStartTime != 0)
                    {
                        m_mcStartTime += saveOffset;
                        m_mcEndTime += saveOffset;
                        m_mcVoiceTime += saveOffset;
                    }
                }

                System.Collections.ArrayList jsonArray = (System.Collections.ArrayList)_jsonData["musicData"];
                int rowIndex = 0;
                m_chipDataList = new List<RhythmChipData>();
                // Capacity is set to the JSON count up front.
                m_chipDataList.Capacity = jsonArray.Count;

                for (int i = 0; i < jsonArray.Count; ++i)
                {
                    Hashtable data = jsonArray[i] as Hashtable;

                    long hitTime = (long)((double)data["hitTime"]);

                    //現在地判定調整前の時間で判定する
                    if (m_mcStartTime <= hitTime && m_mcEndTime >= hitTime)
                    {
                        // Solo chips are counted on the hit time before the offset is added.
                        m_maxMcChipNum++;
                    }
                    hitTime += saveOffset;

                    // Full plays tag each chip with its part by the shifted hit time.
                    MusicalData.Segment segmentTemporary = segment;
                    if (segmentTemporary == MusicalData.Segment.FULL)
                    {
                        if (hitTime < m_partBorder[0])
                        {
                            segmentTemporary = MusicalData.Segment.PART_A;
                        }
                        else if (hitTime < m_partBorder[1])
                        {
                            segmentTemporary = MusicalData.Segment.PART_B;
                        }
                        else
                        {
                            segmentTemporary = MusicalData.Segment.PART_C;
                        }
                    }

                    // Version 1+ part plays keep only chips inside the chosen part and renumber
                    // rows: the counter rises whenever a kept chip's JSON row differs from the
                    // previous JSON entry's. Example: rows 5, 5, 6 after a row-4 entry become 1,
                    // 1, 2.
                    if (m_version > 0 && segment != MusicalData.Segment.FULL)
                    {
                        //二次レベルの方は大規模な修正
                        bool include = false;
                        if (segment == MusicalData.Segment.PART_A &&
                            hitTime < m_partBorder[0] ||
                            segment == MusicalData.Segment.PART_B && (hitTime >= m_partBorder[0] && hitTime < m_partBorder[1]) ||
                            segment == MusicalData.Segment.PART_C && hitTime >= m_partBorder[1])
                        {
                            SpecialChipCheck(data);

                            if (i > 0)
                            {
                                Hashtable preData = jsonArray[i - 1] as Hashtable;
                                if ((int)((double)data["rowIndex"]) == (int)((double)preData["rowIndex"]))
                                {
                                    include = true;
                                }
                            }
                            if (!include)
                            {
                                rowIndex++;
                            }
                            // isNextConnect 1 marks a chain continuation and 2 a chain end;
                            // missing keys mean false.
                            m_chipDataList.Add(
                                new RhythmChipData(
                                    (int)((double)data["panelIndex"]),
                                    hitTime,
                                    (long)((double)data["includeTime"]),
                                    (long)((double)data["holdTime"]),
                                    (data.ContainsKey("slideType") ? (RhythmChipData.SlideType)((int)((double)data["slideType"]))
                                        : RhythmChipData.SlideType.NONE),
                                    (data.ContainsKey("breakType") ? (RhythmChipData.BreakType)((int)((double)data["breakType"]))
                                        : RhythmChipData.BreakType.NONE),
                                    (int)((double)data["isSync"]) == 1,
                                    rowIndex,
                                    data.ContainsKey("isNextConnect") && (int)((double)data["isNextConnect"]) == 1,
                                    data.ContainsKey("isNextConnect") && (int)((double)data["isNextConnect"]) == 2,
                                    data.ContainsKey("isLastConnectHold") && (int)((double)data["isLastConnectHold"]) == 1,
                                    segmentTemporary
                                ));
                        }
                    }
                    else
                    {
                        // Other plays keep every chip and take rowIndex from the JSON, 0 when
                        // missing.
                        SpecialChipCheck(data);
                        m_chipDataList.Add(
                            new RhythmChipData(
                                (int)((double)data["panelIndex"]),
                                hitTime,
                                (long)((double)data["includeTime"]),
                                (long)((double)data["holdTime"]),
                                (data.ContainsKey("slideType") ? 
                                    (RhythmChipData.SlideType)((int)((double)data["slideType"])) : RhythmChipData.SlideType.NONE),
                                (data.ContainsKey("breakType") ? 
                                    (RhythmChipData.BreakType)((int)((double)data["breakType"])) : RhythmChipData.BreakType.NONE),
                                (int)((double)data["isSync"]) == 1,
                                (data.ContainsKey("rowIndex")) ? (int)((double)data["rowIndex"]) : 0,
                                data.ContainsKey("isNextConnect") && (int)((double)data["isNextConnect"]) == 1,
                                data.ContainsKey("isNextConnect") && (int)((double)data["isNextConnect"]) == 2,
                                data.ContainsKey("isLastConnectHold") && (int)((double)data["isLastConnectHold"]) == 1,
                                segmentTemporary
                            ));
                    }
                }
            }

			private void SpecialChipCheck(Hashtable hdata)
			{
				// Flags breaks when a chip has a breakType key, and connected holds when a chain
				// end has hold time; this method only ever sets them.
				if (hdata.ContainsKey("breakType"))
				{
					m_isBreakExist = true;
				}
				if (hdata.ContainsKey("isNextConnect") && (int)((double)hdata["isNextConnect"]) == 2 
					&& (long)((double)hdata["holdTime"]) > 0)
				{
					m_isConnectHoldExist = true;
				}
			}
        }
        /// <summary>
        /// Looks up the effect objects once by fixed scene paths so the effect code can use them
        /// directly; it needs "UI Root", "Effects", "Panels", "BGs", the tension bonus object and
        /// the controller's "Lines" child.
        /// </summary>
        public class PerformanceTemporary
        {
            public AnimationObserver bgAnim;
            public Animation bgAnimSub;
            public GameObject bgChara;
            public GameObject bgMc;
            public GameObject bgMcEffect;
            public SpriteRenderer bgMain;
            public GameObject massageCamera;
            public GameObject tensionEffectBase;
            public UITweener[] tensionBonusTween;
            public GameObject tensionSkillEffect;
            public GameObject soloEffect;

            /// <summary>
            /// Per-panel character Animation and sprite, indexed like the panels.
            /// </summary>
            public Animation[] panelCharaAnim = new Animation[RhythmGameData.PanelNum];
            public SpriteRenderer[] panelCharaSprite = new SpriteRenderer[RhythmGameData.PanelNum];
            public GameObject[] soloLineAnim = new GameObject[2];
            public Animation[] tensionBonusAnim = new Animation[2];

            /// <summary>
            /// Four frame lines and their simple twins, in SetupLine's order: left, right, centre,
            /// bottom.
            /// </summary>
            public LineRenderer[] frameLine = new LineRenderer[4];
            public SimpleLineRenderer[] frameLineSub = new SimpleLineRenderer[4];


			/// <summary>
			/// Left, centre and right message frames; SoloMsgScript.ActType indexes them.
			/// </summary>
			public SolEffectMsg[] solEffectMsg = new SolEffectMsg[3];

			public PerformanceTemporary(Transform tr)
            {
                Transform transform = GameObject.Find("UI Root").transform;
                Transform effectTransform = GameObject.Find("Effects").transform;
                Transform linesTransform = tr.FindChild("Lines").transform;

                tensionSkillEffect = transform.FindChild("GameGui/PanelBack").gameObject;
                soloEffect = effectTransform.FindChild("soloanime_rhythm").gameObject;

                Transform pe = GameObject.Find("Panels").transform;
                for (int i = 0; i < RhythmGameData.PanelNum; i++)
                {
                    GameObject go = pe.FindChild("PEx" + i).gameObject;
                    Transform charaTransform = go.transform.FindChild("BackLayer").FindChild("Chara");
                    panelCharaAnim[i] = charaTransform.GetComponent<Animation>();
                    panelCharaSprite[i] = charaTransform.FindChild("Spr").GetComponent<SpriteRenderer>();
                }

                Transform BGs = GameObject.Find("BGs").transform;
                bgAnim = BGs.GetComponent<AnimationObserver>();
                bgAnimSub = BGs.FindChild("Chara").GetComponent<Animation>();
                bgChara = BGs.FindChild("Chara").gameObject;
                bgMc = BGs.FindChild("bg_mc").gameObject;
                bgMcEffect = BGs.FindChild("eff_mc_01").gameObject;
                bgMain = BGs.FindChild("bg/bg").GetComponent<SpriteRenderer>();
                massageCamera = transform.FindChild("CameraBack").gameObject;

                Transform baseStart = GameObject.Find("UI Root/GameGui/solo_base_start").transform;
                soloLineAnim[0] = baseStart.FindChild("base").gameObject;
                soloLineAnim[1] = baseStart.FindChild("base2").gameObject;
                Transform baseTransform = GameObject.Find("rhythm_tensionbonus_anim").transform;
                tensionEffectBase = baseTransform.parent.gameObject;
                tensionBonusAnim[0] = baseTransform.FindChild("main").GetComponent<Animation>();
                tensionBonusAnim[1] = baseTransform.FindChild("decision").GetComponent<Animation>();
                tensionBonusTween = baseTransform.FindChild("main/base1/icon").GetComponents<UITweener>();

				solEffectMsg[0] 
					= new SolEffectMsg(transform.FindChild("CameraBack/solopart_effect_2_l"));
				solEffectMsg[1] 
					= new SolEffectMsg(transform.FindChild("CameraBack/solopart_effect_2_c"));
				solEffectMsg[2] 
					= new SolEffectMsg(transform.FindChild("CameraBack/solopart_effect_2_r"));

                for (int i = 0; i < frameLine.Length; i++)
                {
                    frameLine[i] = linesTransform.transform.FindChild("Line" + i).GetComponent<LineRenderer>();
                    frameLineSub[i] = frameLine[i].transform.FindChild("SimpleLine").GetComponent<SimpleLineRenderer>();
                }
            }

            //リトライ対応の為newに変更
			public class SolEffectMsg
			{
				public GameObject baseObj;
				public Animation baseAnime, moveAnime;
				public UILabel title;
				public UILabel[] text = new UILabel[2];
				public UISprite frame;
				/// <summary>
				/// Caches one message frame: the outer object, its fade and move animations, the
				/// title, two text labels and the frame sprite.
				/// </summary>
				public SolEffectMsg(Transform tr)
				{
					baseObj = tr.gameObject;
					baseAnime = tr.FindChild("position").animation;
					moveAnime = tr.FindChild("position/base_main").animation;

					title = tr.FindChild("position/base_main/Sprite/text_title").GetComponent<UILabel>();
					text[0] = tr.FindChild("position/base_main/Sprite/text_main/text").GetComponent<UILabel>();
					text[1] = tr.FindChild("position/base_main/Sprite/text_main/text2").GetComponent<UILabel>();
					frame = tr.FindChild("position/base_main/Sprite/Sprite_2").GetComponent<UISprite>();
				}
			}
        }

        /// <summary>
        /// One solo message: character for tinting, delay in seconds, text, title, text speed and a
        /// type whose value modulo 100 is the frame index. Example: 102 uses frame 2; the result
        /// must be 0..2.
        /// </summary>
        public class SoloMsgScript
        {
            public int characterID;
            public float startTime;
            public string titleMsg;
            public string massage;
            public float speedRate;
            public int typeId;
            public SoloMsgScript(int ci, float st, string msg, string title, float speed, int type)
            {
                characterID = ci;
                startTime = st;
				massage = msg;
				titleMsg = title;
                speedRate = speed;
                typeId = type;
            }

            /// <summary>
            /// // 0L:左（下）からスッ,1R:右（下）からスッ,2M:真ん中（下）からスッ,3(変更予定):左右（下）から,
            /// </summary>
            public int ActType { get { return (typeId % 100); } }
        }
        /// <summary>
        /// Order matters: UpdatePlaying keeps the larger value per panel, so touch beats detach and
        /// detach beats none.
        /// </summary>
        public enum HitInfo
        {
            NONE,       //連打防止反応
            HIT_DETACH, //連打可用反応
            HIT_TOUCH,   //長押し適用反応
        }
        /// <summary>
        /// Collects skill effects for one judgement. borderUpMask and comboConnectMask use bit 0
        /// for BOO up to bit 4 for BRAVO, and the ratios are percentages starting at 100.
        /// </summary>
        public class PlaySkillResult
        {
            public int borderUpMask = 0;
            public long borderUpValue = 0;
            public int comboConnectMask = 0;
            public MusicalData.NoteResult comboOutResult;
            public int scoreRatio = 100;
            public int damageRatio = 100;
            public bool isComboConnect(MusicalData.NoteResult noteResult)
            {
                // Combo survives the given result only if its bit is set; NO shares bit 0 with
                // BOO, and an empty mask returns false.
                if (comboConnectMask > 0)
                {
                    switch (noteResult)
                    {
                        case MusicalData.NoteResult.NO:
                            return (comboConnectMask & (1 << 0/*BOO*/)) != 0;
                        case MusicalData.NoteResult.BOO:
                            return (comboConnectMask & (1 << 0/*BOO*/)) != 0;
                        case MusicalData.NoteResult.BAD:
                            return (comboConnectMask & (1 << 1/*BAD*/)) != 0;
                        case MusicalData.NoteResult.SAFE:
                            return (comboConnectMask & (1 << 2/*SAFE*/)) != 0;
                        case MusicalData.NoteResult.GREAT:
                            return (comboConnectMask & (1 << 3/*GREAT*/)) != 0;
                        case MusicalData.NoteResult.BRAVO:
                            return (comboConnectMask & (1 << 4/*BRAVO*/)) != 0;
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// States of the main machine; this class never compares them by order or number.
        /// </summary>
        private enum STEP
        {
            NO,

            START_WAIT,
            START_EFFECT,
			START_EFFECT_WAIT,
			START_TUTORIAL,
			NEXT_CHECK_BY_TUTORIAL,
			START_MISIC,
			START_CALIBRATION,
			PLAYING,
            MC_MODE_BEGIN,
            MC_MODE_FINISH,
			PAUSE_WAIT,

            END_EFFECT,
            END_EFFECT_WAIT,

            FAILED_EFFECT,
            FAILED_EFFECT_WAIT,

            UPLOAD_RESULT,
            UPLOAD_RESULT_WAIT,

            RESULT_BEGIN,
            RESULT_WAIT,

            STORY_MAKE_LIST,
            STORY_START,
            STORY_PLAY_WAIT,

            TIPS_START,
            TIPS_WAIT,

            GOTO_MENU,
            GOTO_MENU_WAIT,
            RESUME_WAIT,

            /// <summary>
            /// MAX has no case in Update.
            /// </summary>
            MAX
        }
    }
}
