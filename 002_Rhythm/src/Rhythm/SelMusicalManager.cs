/*
 * Runs the rhythm selection scene, which moves between a musical list, a friend step, a deck
 * (casting) step, a matching-info step and a download screen. Awake finds each sub-screen
 * controller by object name and points their finish delegates at this class's transition methods.
 * Start hides every sub-screen, queues server requests and runs StartPrepareAction, which waits
 * for those requests, assets and cpk checks before it shows the musical list and lowers the input
 * guard. Each GoTo method swaps the active panel and sets m_returnCallBack, which SetReturn calls
 * from the header's return button. GoToMusicalMode starts RequestStartMusical, which stores the
 * chosen musical, deck and friend in RhythmRamData before handing over to play; the static no-host
 * methods fill UserStatus and MasterStatus with local data.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Ralnezo;

namespace Rhythm
{
	/// <summary>
	/// Sub-screen controllers reach this manager only through the finish delegates set in Awake and
	/// GoToCasting, and through the return delegate bound by name in Awake.
	/// </summary>
	public class SelMusicalManager : MonoBehaviour
	{
		/// <summary>
		/// Used as the starting value of m_simulateByComboRewardDialogResult, so that "no button
		/// chosen yet" differs from any real button index.
		/// </summary>
		private static readonly int INVALID_DIALOG_RESULT = 99;
		/// <summary>
		/// This reference and the controller references below are resolved by GameObject.Find in
		/// Awake. If a named object is missing, the chained GetComponent call throws there.
		/// </summary>
		private SelRhythmSoundContoroller	m_selSoundController;
		private SelRhythmMusicalController	m_selRhythmMusical	= null;
		private SelRhythmFriendContoroller	m_selRhythmFriend	= null;
		private SelRhythmCastingController	m_selRhythmCasting	= null;
		private SelMatchingInfoController	m_selMatchingInfo	= null;
		private DownloadDispMain			m_downloadDispMain	= null;
		private MenuCommonDisp				m_menuDisp			= null;
		private PanelFadeAction				m_fadeFilter		= null;
		private GameObject					m_tutorialPanel		= null;
		private GameObject					m_goConnect			= null;
		private GameObject					m_GuardMask			= null;
		private Transform			m_uiRootBack;

		/// <summary>
		/// -1 means no dialog button has been pressed. RequestStartMusical resets it to -1 and then
		/// polls until OnClickTutorialDialog stores the pressed index.
		/// </summary>
		private int					m_dialogResultIndex = -1;
		/// <summary>
		/// Set by GoToCasting and GoToFriend to the screen the back button should return to. Until
		/// one of them runs it is null, and SetReturn does nothing.
		/// </summary>
		private ReturnCallBack		m_returnCallBack;

		/// <summary>
		/// These public references are not looked up in Awake, so they must be assigned on the
		/// component in the scene.
		/// </summary>
		public SimpleDialogCtrl		m_cmnDialog			= null;
		public MiniTutorialCtrl		m_miniTutorialCtrl	= null;
		/// <summary>
		/// StartPrepareAction polls this panel's alpha and keeps the musical list hidden until it
		/// reaches exactly 0.
		/// </summary>
		public UIPanel				m_fadePanel			= null;
		
		/// <summary>
		/// GoToMatchingInfo sets this and the end of RequestStartMusical clears it. While it is
		/// true, RequestStartMusical skips every mini tutorial.
		/// </summary>
		private bool				m_matchingFlag		= false;
		/// <summary>
		/// Copy of RhythmRamData.tutorialType taken in Awake. It is compared against TutorialType
		/// values cast to int.
		/// </summary>
		private int					m_tutorialMode		= 0;
		/// <summary>
		/// Keeps the connecting indicator on during a coroutine even in frames where RequestManager
		/// has no request in flight.
		/// </summary>
		private bool				m_isDispConnecting	= false;
		/// <summary>
		/// chira tutolial
		/// </summary>
		List<MiniTutorialCtrl.TYPE> tutorialList		= null;
		
		/// <summary>
		/// Parameterless callback type used for m_returnCallBack.
		/// </summary>
		private delegate void ReturnCallBack();

		/// <summary>
		/// デバッグ用
		/// シミュレート機能
		/// </summary>
		public enum SimulateType
		{
			/// <summary>
			/// Only NO is tested in this class. Any other value sends GoToCasting and GoToFriend
			/// into SimulateByComboReward. The order matters because OnValueChangeSimulatePlayType
			/// turns a popup name into a value by its position in Enum.GetNames.
			/// </summary>
			NO = 0,
			SINGLE,
			SEGMENT,
			GROUP,
			MODE,
			ALL
		};

		/// <summary>
		/// Decided in StartPrepareAction. When true, the drum display is set up early and the
		/// combo-reward mini tutorial is shown after the start effect.
		/// </summary>
		private bool	m_isDispMiniTutorialByComboReward	= false;
		/// <summary>
		/// Only SimulateByComboRewardDialog writes this value.
		/// </summary>
		private int		m_simulateByComboRewardDialogResult	= INVALID_DIALOG_RESULT;
		/// <summary>
		/// Counters for the simulation, with one row per combo-reward slot plus a last row (index
		/// MAX_COMBO_REWARD_NUM) for the MC reward. The columns of this array are reward rarity
		/// values 0 to 3.
		/// </summary>
		private int[,]	m_simulateTemporary					= null;
		/// <summary>
		/// Same rows as m_simulateTemporary, but each column is a position in
		/// mm_allComboRewardList, so a cell counts how often one specific reward came up in one
		/// slot.
		/// </summary>
		private int[,]	m_simulateTemporary2				= null;

		/// <summary>
		/// デバッグ用
		/// クリア時の表示を指定機能
		/// </summary>
		public enum DebugClearType
		{
			/// <summary>
			/// OnValueChangeResultClearType maps a popup name to its position in this list, so the
			/// declaration order must stay as it is.
			/// </summary>
			NO = 0,
			D,
			C,
			B,
			A,
			S,
			OverS,
		};

		/// <summary>
		/// デバッグ用
		/// クリア時の表示を指定機能
		/// </summary>
		public enum DebugComboStatus
		{
			/// <summary>
			/// Mapped by position in Enum.GetNames in OnValueChangeResultPlayCombo, like
			/// DebugClearType.
			/// </summary>
			NO = 0,
			FULL,
			PERFECT,
		};

		/// <summary>
		/// Awakes this instance.
		/// </summary>
		private void Awake()
		{
			// In no-host mode this must run before the singleton loads below and before any
			// lookup, because it creates the session key and queues the requests that later steps
			// read.
			SettingByNohost();	// デバッグ用（nohostかどうかで挙動を変更するため、シーンでの初期化時に行う必要あり）
		
			Singleton<TheaterComponent>.GetInstance().Init();
			MonoSingleton<CommonWindow>.GetInstance().Load();
			Singleton<TextResourceManager>.GetInstance().Load();

			// チュートリアルが進んでいたら飛ばす
			if (Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008) && !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN009))
			{
				// This is written before the next line copies tutorialType, so a player between
				// MAIN008 and MAIN009 runs this scene in FIRST_MUSICAL mode.
				Singleton<RhythmRamData>.GetInstance().tutorialType = (int)RhythmRamData.TutorialType.FIRST_MUSICAL;
			}

			// All later tutorial checks in this class read this copy, not RhythmRamData.
			m_tutorialMode = Singleton<RhythmRamData>.GetInstance().tutorialType;

			// Each lookup goes by exact scene object name. The controllers stay inactive until
			// Start hides them and the transitions show them.
			m_selRhythmMusical	= GameObject.Find("SelRhythmMusical").GetComponent<SelRhythmMusicalController>();
			m_selRhythmFriend	= GameObject.Find("SelRhythmFriend").GetComponent<SelRhythmFriendContoroller>();
			m_selRhythmCasting	= GameObject.Find("SelRhythmCasting").GetComponent<SelRhythmCastingController>();
			m_selMatchingInfo	= GameObject.Find("SelMatchingInfo").GetComponent<SelMatchingInfoController>();
			m_downloadDispMain	= GameObject.Find("DownloadDisp").GetComponent<DownloadDispMain>();
			m_menuDisp			= GameObject.Find("MenuCommonDisp").GetComponent<MenuCommonDisp>();
			m_fadeFilter		= m_menuDisp.transform.FindChild("FadeFilter").GetComponent<PanelFadeAction>();
			m_selSoundController = GameObject.Find("SelRhythmSoundContoroller").GetComponent<SelRhythmSoundContoroller>();

			// 上下のボタンを連動するためにデリゲートを登録
			m_selRhythmCasting.m_selectFinishDelegate	= GoToMusicalMode;
			// Finishing the friend step goes to casting, and finishing casting or matching info
			// starts play. GoToCasting later re-points the casting delegate for score-match
			// events.
			m_selRhythmFriend.m_selectFinishDelegate	= GoToCasting;
			m_selMatchingInfo.m_selectFinishDelegate	= GoToMusicalMode;

			// The three controllers get the same tutorial mode that this class branches on.
			m_selRhythmMusical.m_tutorialMode = m_tutorialMode;
			m_selRhythmFriend.m_tutorialMode = m_tutorialMode;
			m_selRhythmCasting.m_tutorialMode = m_tutorialMode;
			m_menuDisp.SetBgAsset("cmn_bg_musical01");
			// Default header/footer setup for the musical list. The REVIEW case below calls Init
			// again with three arguments, which overrides this.
			m_menuDisp.Init(false, true, true, true);
			m_menuDisp.InitTitle(true, " ");
			// Binds the return button by the method name "SetReturn", so renaming that method
			// breaks the binding without any compile error.
			m_menuDisp.SetReturnDelegate(this,"SetReturn");
			m_menuDisp.SetHeaderEpDisp(false);
			m_menuDisp.SetHeaderTpDisp(true);

			// チュートリアル
			m_tutorialPanel = GameObject.Find("TextureTutorial");
			// Hidden at start; nothing else in this class turns it back on.
			m_tutorialPanel.SetActive(false);

			// UIの接続中表示
			Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
			// SetDispConnect toggles IndConnect every frame, so it starts hidden here.
			Transform oBase = Utility.FindChild(uiRoot, "Indicator");
			m_goConnect = oBase.SafeFind("IndConnect").gameObject; 
			m_goConnect.SetActive(false);

			// メニューの操作ロック用のマスク
			m_GuardMask = GameObject.Find("UI Root (2D)").transform.FindChild("GuardMask").gameObject;

			// Kept so that the background texture can be swapped below.
			m_uiRootBack = GameObject.Find("UI Root Back").transform; 

			// 各シーンの前処理
			switch (m_tutorialMode)
			{
				// Only REVIEW needs extra setup; every other mode, including unknown values, keeps
				// the defaults above.
				case (int)RhythmRamData.TutorialType.NOT_TUTORIAL:
				default:
					break;
				case (int)RhythmRamData.TutorialType.REVIEW:
					// 戻るボタン非表示
					m_menuDisp.Init(false, false, false);
					// SafeFind may give null, so both the frame and its component are checked
					// before use.
					Transform buttonFrame = m_menuDisp.transform.SafeFind("Footer/FunctionFrame");
					if (buttonFrame != null)
					{
						MenuFunctionBtnCtrl menuFunctionBtnCtrl = buttonFrame.GetSafeComponent<MenuFunctionBtnCtrl>();
						if (menuFunctionBtnCtrl != null)
						{
							// In review mode the footer buttons skip their badge check.
							menuFunctionBtnCtrl.isNoBadgeCheck = true;
						}
					}
					
					break;

				case (int)RhythmRamData.TutorialType.FIRST:
					break;
				case (int)RhythmRamData.TutorialType.HOLD:
					break;
				case (int)RhythmRamData.TutorialType.FIRST_MUSICAL:
					break;
			}


			// Looks up the musical last stored in playMusicalId. If it is not found, performMst is
			// null and the default background stays.
			MasterData.PerformMst performMst = Singleton<MasterStatus>.GetInstance().GetPerformMst(Singleton<RhythmRamData>.GetInstance().playMusicalId);
			if (performMst != null)
			{
				bool flag = false;
				// Special stages, and event stages while a drama event is on, swap in the
				// second background texture.
				if (performMst.type == (int)MusicalData.Type.SPECIAL)
				{
					flag = true;
				}
				else if (performMst.type == (int)MusicalData.Type.EVENT &&
						 EventDataAccessor.Common.isEventEnable && 
					EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.DRAMA)
				{
					flag = true;
				}

				if (flag)
				{
					// Hides TextureBG and shows TextureBG2, the swap described in the comment
					// above.
					m_uiRootBack.FindChild("TextureBG").gameObject.SetActive(false);
					m_uiRootBack.FindChild("TextureBG2").gameObject.SetActive(true);
				}
			}
			
		}


		/// <summary>
		/// Start this instance.
		/// </summary>
		private void Start()
		{
			// Every sub-screen starts hidden. StartPrepareAction shows the musical list only after
			// its data is ready.
			m_selRhythmFriend		.gameObject.SetActive(false);
			m_selRhythmCasting		.gameObject.SetActive(false);
			m_selRhythmMusical		.gameObject.SetActive(false);
			m_downloadDispMain		.gameObject.SetActive(false);
			m_selMatchingInfo		.gameObject.SetActive(false);

			// 選曲時に使用するデータを取得.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true);
			// These requests are only queued here. StartPrepareAction waits on GetIsRequesting
			// until all of them finish.
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(_isForce:true);
			MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(_isForce:true);
			MonoSingleton<RequestManager>.GetInstance().RequestCardList(_isForce:true);
			MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(_isForce:true);
			// The first argument is true only in REVIEW mode.
			MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(m_tutorialMode == (int)RhythmRamData.TutorialType.REVIEW, true, true);
			MonoSingleton<RequestManager>.GetInstance().RequestItemList(_isForce:true); 

			// 強制ダウンロード以外は選曲データを取得しない
			if (!Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip)
			{
				// Only this path refreshes the musical list and starts the home BGM.
				// StartPrepareAction clears the skip flag afterwards, so the next entry refreshes
				// again.
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(_isForce:true);

				AdxSoundManager.GetInstance().PlayBgm("bgm_home01");
			}

			// Applies the no-host event data after the requests above are queued. Like
			// SettingByNohost, its body runs only without a session key or in no-host mode.
			SettingEventByNohost();	// デバッグ用

			//　メニューの操作ロック用のマスクをON
			m_GuardMask.SetActive(true);
			// The guard mask blocks menu input until StartPrepareAction reaches its last line.
			StartCoroutine(StartPrepareAction());
		}


		// 最初のセットアップに必要なものを処理する
		private IEnumerator StartPrepareAction()
		{
			// ヘッダと選曲画面表示のため、各APIの受信の通信中を待つ
			m_isDispConnecting = true;
			// The header and the musical list need every request queued in Start, so this waits
			// until none is in flight.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			// ヘッダの表示のために各通信待ったり、キャラチェックしないといけないのでその待ち
			while(!m_menuDisp.GetIsReceivedAssets())
			{
				// Header assets and character checks must finish before InitPlayerStateDisp can
				// run.
				yield return null;
			}

			// 選曲データ読み込み待ち
			m_menuDisp.InitPlayerStateDisp();

			// The server's current time picks which cpk versions are valid at this moment.
			var nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			var groupIdList = Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.NO);

			// For each group id returned for Type.NO, the cpk entries valid at nowTime are found,
			// and those at download_stage 0 get an existence check.
			for (int i = 0; i < groupIdList.Count; ++i)
			{
				var cpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(UserStatus.GroupID2CpkName(groupIdList[i]), nowTime);

				foreach (var cpk in cpkList)
				{
					// Entries with a non-zero download_stage are skipped here; StartDownload
					// fetches them later.
					if (cpk.download_stage == 0)	// (キャッシュ取得のためのCheckExitFile)
					{
						AdxFileManager.GetInstance().CheckExistCpkFile(cpk.cpk_file_name);
					}
				}
			}
			// If a main-quest clear effect is pending, the combo-reward tutorial is held back.
			bool isMainQuestClearEffct = Singleton<RhythmRamData>.GetInstance().hasMainQuestClearInfo;
			// For example, no pending clear effect and two NORMAL groups make this true; the next
			// line then also requires the tutorial's own display flag.
			m_isDispMiniTutorialByComboReward = (!isMainQuestClearEffct) &&							// クリア演出中は出さない
												((Singleton<UserStatus>.GetInstance().GetMusicalGroupIdList(MusicalData.Type.NORMAL).Count) > 1);		// センタカードを獲得しており
			m_isDispMiniTutorialByComboReward = (m_isDispMiniTutorialByComboReward &&  
												 MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_COMBO_REWARD));	// 必要な表示フラグが立っていて

			// The cpk existence checks started in the loop above must all finish before the list
			// is built.
			while (!AdxFileManager.GetInstance().IsFinishCheckExistCpkFileAll())
			{
				yield return null;
			}

			// 選曲に使用するデータを得た後、表示
			m_selRhythmMusical.SetupMusicalGameData(!Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip);
			// Clearing the flag here means the skip applies to one scene entry only.
			Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = false;
			// Built here, after the musical data is set up.
			m_selRhythmCasting.MakeDictionary();

			// The drum is set up with its gauge frozen, so the combo gains pile up and can be
			// played after the tutorial.
			if (m_isDispMiniTutorialByComboReward)
			{
				// コンボ報酬のチュートリアル確認より前にコンボ表示更新まで進めて演出を溜めておく
				m_selRhythmMusical.InitDrum(0,false);
			}

			// SetupMusicalGameData()の中身は次フレームにはできあがる。更新問題回避。
			while (!m_selRhythmMusical.isSetupFinish)
			{
				// SetupMusicalGameData finishes on a later frame, so isSetupFinish is polled.
				yield return null;
			}
	
			// エフェクトが出終わるまで表示しない
			m_selRhythmMusical.gameObject.SetActive(true);
			
			// The list is active but the coroutine waits until the fade has cleared and the start
			// effect is over.
			while (m_fadePanel.alpha != 0f || !m_selRhythmMusical.isStartEffectFinish)
			{
				yield return null;
			}

			// From here the connecting indicator follows only real requests and the matching info.
			m_isDispConnecting = false;

			// チュートリアル表示（エフェクト後）
			if (m_isDispMiniTutorialByComboReward)
			{
				// The tutorial is shown only now, after the effect, so it does not overlap it.
				m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_COMBO_REWARD, true, null);

				// The tutorial closes by turning off its own GameObject, which ends this wait.
				while (m_miniTutorialCtrl.gameObject.activeSelf)
				{
					yield return null;
				}
				// Second drum pass with drawing enabled, to show the gauge update held back
				// earlier.
				m_selRhythmMusical.InitDrum(1, true);	// ちゃんとゲージを更新して描画
			}

			// マスクを下げる
			m_GuardMask.SetActive(false);
		}

		/// <summary>
		/// Update this instance.
		/// </summary>
		private void Update()
		{
			// Runs every frame so that the indicator follows requests started anywhere.
			SetDispConnect();

			if (Input.GetKeyDown(KeyCode.C))
			{
				// The C key starts a consistency check coroutine owned by this component.
				StartCoroutine(SelRhythmMusicalController.CheckConsistency(this));
			}
		}

		/// <summary>
		/// 編成画面への移動指示
		/// 次行先をここで決める
		/// </summary>
		public void GoToCasting()
		{
			// In simulation mode the casting step is replaced by the simulation routine.
			if (Singleton<RhythmTestData>.GetInstance().simulatePlayType != SimulateType.NO)
			{
				StartCoroutine(SimulateByComboReward(m_selRhythmMusical.m_decideMusicalData));
				return;
			}

			// チュートリアル以外時に指定
			if (m_tutorialMode != (int)RhythmRamData.TutorialType.REVIEW)
			{
				// Hides the name plate and switches the header to the casting layout, except in
				// REVIEW mode, where Awake's layout stays.
				m_menuDisp.transform.FindChild("Header/NameBase").gameObject.SetActive(false);
				m_menuDisp.Init(true, true, false, true);
			}
			
			// In FIRST_MUSICAL mode the return button is closed and the jewel shop button turned
			// off, so the first-musical tutorial cannot be left here.
			if (m_tutorialMode == (int)RhythmRamData.TutorialType.FIRST_MUSICAL)
			{
				m_menuDisp.CloseBtnReturn();
				m_menuDisp.JewelShopBtnActive(false);
			}

			// ここから隊伍画面へ
			m_menuDisp.InitTitle(true, "隊伍選擇");
			// Only the casting panel stays visible.
			m_selRhythmMusical	.gameObject.SetActive(false);
			m_selRhythmFriend	.gameObject.SetActive(false);
			m_selRhythmCasting	.gameObject.SetActive(true);

			// For an EVENT musical during a score-match event, the friend step is skipped: friend
			// id 0 is passed, finishing casting opens matching info, and back returns to the list.
			// Otherwise back goes to the friend step and finishing starts play.
			if (EventDataAccessor.Common.isEventEnable && 
				EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && 
				m_selRhythmMusical.m_decideMusicalData.mm_type == MusicalData.Type.EVENT)	// スコアマッチイベントで実行時の動作
			{
				m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, 0);
				m_selRhythmCasting.m_selectFinishDelegate = GoToMatchingInfo; 
				m_returnCallBack = GoToSelecotr;
			}
			else
			{
				// Passes the friend chosen in the friend step.
				m_selRhythmCasting.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, m_selRhythmFriend.currentFriendId);
				m_selRhythmCasting.m_selectFinishDelegate = GoToMusicalMode;
				m_returnCallBack = GoToFriend;
			}
		}

		/// <summary>
		/// 友情確認画面への移動指示
		/// 次行先をここで決める
		/// </summary>
		public void GoToFriend()
		{
			// デバッグ用処理
			if (Singleton<RhythmTestData>.GetInstance().quickPlay)
			{
				// Quick play skips the friend and deck screens and plays through at once.
				StartCoroutine(RequestQuickMusical(m_selRhythmMusical.m_decideMusicalData));	// 上記の場合クイック処理を実行する.
				return;
			}
			// Simulation also starts from this step, so both entry paths lead to it.
			if (Singleton<RhythmTestData>.GetInstance().simulatePlayType != SimulateType.NO)
			{
				StartCoroutine(SimulateByComboReward(m_selRhythmMusical.m_decideMusicalData));
				return;
			}

			// チュートリアル以外
			if (m_tutorialMode != (int)RhythmRamData.TutorialType.REVIEW)
			{
				// Friend step layout: return button and header, no footer. REVIEW mode keeps
				// Awake's layout.
				m_menuDisp.Init(_btn_return:true, _footer:false, _header:true);
			}

			// 隊伍側から入ったとき「友情演出選択」をスキップしない
			bool isFromCast = false;
			// This must be read before the casting panel is turned off below. If the user came
			// back from casting, the friend panel keeps its earlier state.
			if (m_selRhythmCasting.gameObject.activeSelf)
			{
				isFromCast = true;
			}

			m_menuDisp.InitTitle(true, "友情演出選擇");
			// From the friend step, back always goes to the musical list.
			m_returnCallBack = GoToSelecotr;
			m_selRhythmMusical	.gameObject.SetActive(false);
			m_selRhythmFriend	.gameObject.SetActive(true);
			m_selRhythmCasting	.gameObject.SetActive(false);

			// Friend data is reloaded only when coming from the musical list, for the newly
			// decided musical.
			if (!isFromCast)
			{
				m_selRhythmFriend.UpdateParameter(m_selRhythmMusical.m_decideMusicalData);
			}
		}

		/// <summary>
		/// 演目選択画面への移動指示
		/// </summary>
		public void GoToSelecotr()
		{
			// チュートリアル以外時に指定
			if (m_tutorialMode != (int)RhythmRamData.TutorialType.REVIEW)
			{
				// Undoes GoToCasting's header change: shows the name plate again and restores the
				// list layout.
				m_menuDisp.transform.FindChild("Header/NameBase").gameObject.SetActive(true);
				m_menuDisp.Init(false, true, true);
			}	

			m_menuDisp			.gameObject.SetActive(true);
			m_menuDisp			.InitTitle(true, " ");
			// Refreshes the current bar and jacket before the list is shown again.
			m_selRhythmMusical	.UpdateCurrentBar();
			m_selRhythmMusical	.ResetJacket(false);
			m_selRhythmMusical	.gameObject.SetActive(true);
			m_selRhythmFriend	.gameObject.SetActive(false);
			m_selRhythmCasting	.gameObject.SetActive(false);
			// Also hides the download screen, because this method is the way back from there too.
			m_downloadDispMain	.gameObject.SetActive(false);
		}

		/// <summary>
		/// 演目プレーへの移動指示
		/// </summary>
		public bool GoToMusicalMode()
		{
			// Uses the deck chosen in casting. A disabled deck makes this return false without any
			// transition, and the caller gets that result.
			var deck = Singleton<UserStatus>.GetInstance().playerDecks[m_selRhythmCasting.CurrentDeckIndex];
			
			if (deck.isEnableDeckByRhythm)
			{
				// 演目プレーに必要な次のデータを取得
				StartCoroutine(RequestStartMusical());
				// The request coroutine goes on without this method; true only means it was
				// started.
				return true;
			}
			else
			{
				return false;
			}
		}

		#region ダウンロード画面
		/// <summary>
		/// Raises the finished fade out by donw load event.
		/// </summary>
		public void OnFinishedFadeOutByDonwLoad()
		{
			// Runs when the fade reaches opaque: restarts the home BGM and leaves only the
			// download screen active.
			AdxSoundManager.GetInstance().PlayBgm("bgm_home01");
			m_menuDisp.gameObject.SetActive(false);
			m_selRhythmMusical.gameObject.SetActive(false);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_downloadDispMain.gameObject.SetActive(true);
		}

		/// <summary>
		/// ダウンロード画面への遷移へ
		/// </summary>
		public void GoToDonwLoad()
		{
			// Fades from 0 to 1 over 0.2 seconds; the panel swap waits for
			// OnFinishedFadeOutByDonwLoad.
			m_fadeFilter.Begin (0, 1, 0.2f, OnFinishedFadeOutByDonwLoad);
		}
		#endregion ダウンロード画面

		/// <summary>
		/// ランダム画面への遷移
		/// </summary>
		public void GoToRandomMusicalSelect()
		{
			// All work happens in the coroutine, which ends by moving to casting.
			StartCoroutine(RequestRandomMusicalSelect());
		}

		#region マッチング情報画面
		/// <summary>
		/// マッチング情報画面への遷移完了通知
		/// </summary>
		public void OnFinishedFadeOutByMatchingInfo()
		{
			// Once the screen is opaque, fades back from 1 to 0 and swaps the visible
			// panels; OnFinishedFadeIn does nothing.
			m_fadeFilter.Begin (1, 0, 0.2f, OnFinishedFadeIn);
			// Hides the selection panels behind the opaque screen while the fade back runs.
			m_selRhythmMusical.gameObject.SetActive(false);
			m_selRhythmFriend.gameObject.SetActive(false);
			m_selRhythmCasting.gameObject.SetActive(false);
			m_selMatchingInfo.gameObject.SetActive(true);
			// Passes the decided musical and the chosen deck to the matching screen.
			m_selMatchingInfo.UpdateParameter(m_selRhythmMusical.m_decideMusicalData, m_selRhythmCasting.CurrentDeckIndex);
		}

		/// <summary>
		/// マッチング情報画面への遷移指示
		/// </summary>
		public bool GoToMatchingInfo()
		{
			// The same deck check as GoToMusicalMode, done before the matching screen opens.
			var deck = Singleton<UserStatus>.GetInstance().playerDecks[m_selRhythmCasting.CurrentDeckIndex];

            // Set before the deck check, so it stays true even when this returns false. It is
            // cleared only at the end of RequestStartMusical.
            m_matchingFlag = true;
			if (deck.isEnableDeckByRhythm)
			{
				// Header/footer controls off, then a 0.5 second fade to opaque, after which
				// OnFinishedFadeOutByMatchingInfo swaps the panels.
				m_menuDisp.Init(false, false, false, true);
				m_fadeFilter.Begin (0, 1, 0.5f, OnFinishedFadeOutByMatchingInfo);
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion マッチング情報画面

		/// <summary>
		/// 画面表示が終わった際の処理
		/// </summary>
		public void OnFinishedFadeIn()
		{
			
		}

		/// <summary>
		/// ダウンロード開始指示
		/// </summary>
		public void StartDownload()
		{
			// Uses the highlighted entry (currentMusicalData), not the decided one.
			SelectorMusicalData selectData = m_selRhythmMusical.currentMusicalData;

			int nowTime = Singleton<UserStatus>.GetInstance().playerBasic.now();
			// Lists the cpk versions valid now for that entry's group.
			List<MasterData.CpkVersion> cpkList = Singleton<MasterStatus>.GetInstance().GetCpkFileVersionListByPrefixNameFast(UserStatus.GroupID2CpkName(selectData.UnionData.mm_groupID), nowTime);

			foreach (var cpk in cpkList)
			{
				// Every listed file is downloaded, whatever its download_stage.
				AdxFileManager.GetInstance().StartDownLoadCpkFile(cpk.cpk_file_name);
			}
		}

		/// <summary>
		/// ダウンロード完了報告（画面更新するための情報をほしい）
		/// </summary>
		public void FinishDownload()
		{
			// The screen refresh runs in a coroutine so it can be delayed.
			StartCoroutine(RefreshScene());
		}

		/// <summary>
		/// 遅らせて可視状態を変更
		/// </summary>
		/// <returns></returns>
		private IEnumerator RefreshScene()
		{
			// Waits one second before the menu returns.
			yield return new WaitForSeconds(1);
			// Resets the menu's change-music-selection state, then shows the menu again.
			m_menuDisp.SetChangeMusicSel(false);
			m_menuDisp.gameObject.SetActive(true);
		}

		/// <summary>
		/// 戻る挙動が変わる際のデリゲートで使用
		/// </summary>
		public void SetReturn()
		{
			// Calls the screen set by the last transition; before any transition nothing happens.
			if (m_returnCallBack != null) m_returnCallBack();
		}

		/// <summary>
		/// サーバー連携で必要なデータの取得して演目画面に遷移する
		/// </summary>
		/// <returns>The command.</returns>
		private IEnumerator RequestStartMusical()
		{
			// Yields one frame before doing anything.
			yield return null;

			// BGM stops here and again just before handing over to play.
			AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);

			// 選曲してすぐはFriendデータを取得してないため、FindFriendListから探す
			PlayerData.Friend selectFriend = null;
			// In score-match mode the friend step was skipped, so no friend is chosen and the
			// stored random musical id is reset to 0.
			if (EventDataAccessor.Common.isEventEnable && 
				EventDataAccessor.Common.configType == EventDataAccessor.ConfigType.SCORE && 
				m_selRhythmMusical.m_decideMusicalData.mm_type == MusicalData.Type.EVENT)	// スコアマッチイベントで実行時の動作
			{
				// 友情演出選択をスキップしているので、マスタで指定された友情演出を全てもたない場合でも
				// スコアマッチデータの再取得をしないためにここでリセット
				selectFriend = null;
				EventDataAccessor.Score.SetRandomMusicalMstId(0);
			}
			else
			{
				// If no entry matches the id, Find gives null and the stored friend id becomes 0.
				selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList.Find(item => item.id == m_selRhythmFriend.currentFriendId);
			}

			// A login check must finish before play starts.
			MonoSingleton<RequestManager>.GetInstance().RequestLoginCheck(_isForce:true);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			// 粒子が生成しきるまで待つ
			while (!m_selRhythmCasting.isFinishDecideParticle)
			{
				// Waits until the casting decide particles have finished spawning.
				yield return null;
			}

			// playMusicalId is also what Awake reads on the next entry to pick the background.
			Singleton<RhythmRamData>.GetInstance().playMusicalId = m_selRhythmMusical.m_decideMusicalData.mm_mstID;

			MusicalGameData playMusicalData;
			{
				// If UserStatus has no game data for the id, the decided list entry is used
				// instead.
				playMusicalData = Singleton<UserStatus>.GetInstance().GetMusicalGameData(Singleton<RhythmRamData>.GetInstance().playMusicalId);
				if (playMusicalData == null)
				{
					playMusicalData = m_selRhythmMusical.m_decideMusicalData;	// offline
				}
			}
			
			Singleton<RhythmRamData>.GetInstance().selectDeckIndex = m_selRhythmCasting.CurrentDeckIndex;
			// The friend id is 0 when no friend was found or in score-match mode.
			Singleton<RhythmRamData>.GetInstance().selectFriendId = (selectFriend != null) ? selectFriend.id : 0;

			// マッチング待ちから再スタートの時はミニチュートリアルをだら意タイミングがないので表示しない
			if (!m_matchingFlag)
			{
				// The playing tutorial is shown for ranks at NORMAL or above, once its display
				// flag is set.
				if (playMusicalData.mm_rank >= MusicalData.Rank.NORMAL || playMusicalData.mm_rank >= MusicalData.Rank.HARD)
				{
					if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING))
					{
						// チュートリアルを表示するか。
						m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING, true, null);

						while (m_miniTutorialCtrl.gameObject.activeSelf)
						{
							yield return null;
						}
					}
				}

				// The FULL-segment tutorial is checked separately, after the playing tutorial.
				if (playMusicalData.mm_segment == MusicalData.Segment.FULL)
				{
					if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_FULL))
					{
						// チュートリアルを表示するか。
						m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_FULL, true, null);

						while (m_miniTutorialCtrl.gameObject.activeSelf)
						{
							yield return null;
						}
					}
				}
				// チュートリアル取得
				if (tutorialList == null)
				{
					// The list is built only on the first call in this component's life; later
					// calls reuse it without rebuilding it for the new musical.
					yield return StartCoroutine(GetTutorialListFromMusicalJson(playMusicalData));
				}
				
				// Only the PLAYING2 and PLAYING3 types are handled; others in the list are
				// ignored.
				foreach (var tutorial in tutorialList)
				{
					switch (tutorial)
					{
					case MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2:
						if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2))
						{
							// チュートリアルを表示するか。
							m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2, true, null);

							while (m_miniTutorialCtrl.gameObject.activeSelf)
							{
								yield return null;
							}
						}
						break;

					case MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3:
						// PLAYING3 also requires that no scripted tutorial is running.
						if (m_tutorialMode == (int)RhythmRamData.TutorialType.NOT_TUTORIAL &&
							MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3))
						{
							// チュートリアルを表示するか。
							m_miniTutorialCtrl.Setting(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3, true, null);

							while (m_miniTutorialCtrl.gameObject.activeSelf)
							{
								yield return null;
							}
						}
						break;
					}
				}
			}
			// Cleared whether or not the tutorials were skipped, so the next play shows them
			// again.
			m_matchingFlag = false;

			// In REVIEW mode a two-button dialog asks before play. Button 0 switches to the HOLD
			// tutorial, and button 1 keeps REVIEW.
			if (m_tutorialMode == (int)RhythmRamData.TutorialType.REVIEW)
			{
				m_dialogResultIndex = -1;
				var buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "練習"));
				buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.MOVE_SCENE, "挑戰!"));

				m_cmnDialog.Open("複習節奏練習", "在音樂劇PLAY之前\n要再練習一次節奏點擊和長按點擊嗎？\n\n※練習隨時可以中斷", buttonList, false, OnClickTutorialDialog);

				while (m_dialogResultIndex == -1)
				{
					yield return null;
				}

				// ボタンを押したとき
				if (m_dialogResultIndex == 0)
				{
					// This changes RhythmRamData only; m_tutorialMode in this component stays
					// REVIEW.
					Singleton<RhythmRamData>.GetInstance().tutorialType = (int)RhythmRamData.TutorialType.HOLD;
				}
			}

			// Stopped again, since BGM could have started during the tutorials or the dialog.
			AdxSoundManager.GetInstance().Stop(AdxSoundManager.CueSheetType.BGM);

			// 音の停止完了まで待つ
			m_selSoundController.StopSound();

			// ポーリング中の通信が完了するまで待つ
			while (!m_selSoundController.isRequestPolling)
			{
				// Waits until the sound controller reports that its polling request has completed.
				yield return null;
			}

			// Hands over to play with sound effects muted.
			m_menuDisp.SetChangeMusicPlay(isMuteSE:true);
		}

		/// <summary>
		/// loadしないためのランダム画面情報の取得
		/// </summary>
		/// <returns>The command.</returns>
		private IEnumerator RequestRandomMusicalSelect()
	    {
			// Blocks input and shows the connecting indicator while the random pick is fetched.
			m_GuardMask.SetActive(true);
			m_isDispConnecting = true;

			// The sound effect plays only when no random musical id is stored yet.
			if (EventDataAccessor.Score.GetRandomMusicalMstId() == 0)
			{
				AdxSoundManager.GetInstance().PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_51");
			}
		
			// The request uses the rank of the musical currently shown.
			MonoSingleton<RequestManager>.GetInstance().RequestMusicalBattleUserList(0, (int)m_selRhythmMusical.currentMusicalRank, false, true, true);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			// The matched id is read into randomID before the display swap, and randomID is stored
			// afterwards.
			var randomID = Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId;

		    // モデルと表示情報を置き換え
			yield return StartCoroutine(m_selRhythmMusical.SetSelectedRandomMusical(Singleton<UserStatus>.GetInstance().musicalMatchingMusicalMstId));
			// Storing it means a repeat call skips the sound effect until RequestStartMusical
			// resets it to 0.
			EventDataAccessor.Score.SetRandomMusicalMstId(randomID);

			m_isDispConnecting = false;
			// Waits 0.8 seconds before input is released and casting opens.
			yield return new WaitForSeconds(0.8f);

			m_GuardMask.SetActive(false);
			GoToCasting();
	    }

		/// <summary>
		/// ダイアログは汎用なのでここに置かずParent階層以下の存在すべてにUnityEvent可能な状態があって欲しい
		/// または、この関数はテスト期間限定版なので、恒久的には汎用のUIスクリプトを作る
		/// </summary>
		void OnClickTutorialDialog(int index)
		{
			// The pressed button's index; RequestStartMusical's wait loop reads it.
			m_dialogResultIndex = index;
		}

		/// <summary>
		/// 接続中表示
		/// </summary>
		private void SetDispConnect()
		{
			// On while a request, a coroutine flag or the matching screen reports activity.
			// SetActive is called only when the state actually changes.
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() || m_isDispConnecting || m_selMatchingInfo.IsConnecting())
			{
				if (!m_goConnect.activeSelf) m_goConnect.SetActive(true);
			}
			else
			{
				if (m_goConnect.activeSelf) m_goConnect.SetActive(false);
			}
		}

		/// <summary>
		/// chira チュートリアルを取得
		/// </summary>
		/// <returns>The tutorial list from musical json.</returns>
		/// <param name="playMusicalData">Play musical data.</param>
		private IEnumerator GetTutorialListFromMusicalJson(MusicalGameData playMusicalData)
		{
			// A fresh list is created before conversion, so a partly filled list exists while the
			// converter runs.
			tutorialList = new List<MiniTutorialCtrl.TYPE>();
			RhythmController.MusicDataConverter convertor = new RhythmController.MusicDataConverter();

			// The config is converted first, then the chart data for the segment, one after the
			// other.
			yield return StartCoroutine(convertor.ConvertConfig(this, playMusicalData.GetFileNamePrefix()));
			yield return StartCoroutine(convertor.Convert(this, playMusicalData.GetFileNamePrefix(), Singleton<RhythmTestData>.GetInstance().isEnable, playMusicalData.mm_segment));

			// Adds one tutorial type for each feature the converter found: connect-hold adds
			// PLAYING2 and break adds PLAYING3.
			if (convertor.m_isConnectHoldExist)
			{
				tutorialList.Add(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING2);
			}

			if (convertor.m_isBreakExist)
			{
				tutorialList.Add(MiniTutorialCtrl.TYPE.MUSICAL_PLAYING3);
			}
		}
		
		/// <summary>
		/// 追加：オートプレイ
		/// </summary>
		public void OnValueChangeAutoPlay()
		{
			// Debug toggle handler; reads the toggle that fired the event.
			Singleton<RhythmTestData>.GetInstance().autoPlay = UIToggle.current.value;
		}

		/// <summary>
		/// 追加：クイックプレイ
		/// </summary>
		public void OnValueChangeQuickPlay()
		{
			// GoToFriend reads this flag to take the quick-play path.
			Singleton<RhythmTestData>.GetInstance().quickPlay = UIToggle.current.value;
		}

		/// <summary>
		/// 追加：AutoPlayDispInfo
		/// </summary>
		public void OnValueChangeDispInfo()
		{
			// Stores the toggle's value in dispInfo.
			Singleton<RhythmTestData>.GetInstance().dispInfo = UIToggle.current.value;
		}

		/// <summary>
		/// 追加：シミュレートタイプ
		/// </summary>
		public void OnValueChangeSimulatePlayType()
		{
			// Turns the chosen name into its position. Because NO is 0 and the rest run on in
			// order, the position equals the enum value; a name that is not found gives -1.
			string[] simulateType = Enum.GetNames(typeof(SimulateType));
			Singleton<RhythmTestData>.GetInstance().simulatePlayType = (SimulateType)Array.IndexOf(simulateType, UIPopupList.current.value);
		}

		/// <summary>
		/// 追加：シミュレート数
		/// </summary>
		public void OnValueChangeSimulatePlayNum()
		{
			int[] simulateNum = { 10, 50, 100, 200, 500, 1000 };
			// Looks up the parsed number in a fixed list of counts and stores the matching entry.
			Singleton<RhythmTestData>.GetInstance().simulatePlayNum = simulateNum[Array.IndexOf(simulateNum, int.Parse(UIPopupList.current.value))];
		}

		/// <summary>
		/// リザルトシーン時、指定クリアランク
		/// </summary>
		public void OnValueChangeResultClearType()
		{
			// The same name-to-position mapping, applied to the clear rank.
			string[] clearType = Enum.GetNames(typeof(DebugClearType));
			Singleton<RhythmTestData>.GetInstance().resultClearType = (DebugClearType)Array.IndexOf(clearType, UIPopupList.current.value);
		}

		/// <summary>
		/// リザルトシーン時、コンボ結果
		/// </summary>
		public void OnValueChangeResultPlayCombo()
		{
			string[] comboType = Enum.GetNames(typeof(DebugComboStatus));
			// The same name-to-position mapping, applied to the combo result.
			Singleton<RhythmTestData>.GetInstance().resultComboStatus = (DebugComboStatus)Array.IndexOf(comboType, UIPopupList.current.value);
		}

		/// <summary>
		/// コンボ報酬のシミュレート
		/// 演目一覧から演目報酬の実施割合、コンボ報酬の実施割合、その中身の結果をシミュレートする
		/// </summary>
		private IEnumerator SimulateByComboReward(MusicalGameData mgd)
		{
			// Shows a one-button notice and reloads the SelRhythm scene at once; the simulation
			// body in SimulateByComboRewardSub is not run from here.
			var buttonList = new List<KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>>();
			buttonList.Add(new KeyValuePair<SimpleDialogCtrl.BTN_TYPE, string>(SimpleDialogCtrl.BTN_TYPE.POSITIVE, "是"));
			m_cmnDialog.Open("debug", "此功能只能在Unity上使用", buttonList, false);
			
			Application.LoadLevel("SelRhythm");
			yield break;
		}

		/// <summary>
		/// シミュレートのメインの動き
		/// </summary>
		private IEnumerator SimulateByComboRewardSub(MusicalGameData mgd)
		{
			// One row per combo slot plus one for the MC reward. The 4 columns cover rarity values
			// 0 to 3.
			m_simulateTemporary = new int[MusicalData.MAX_COMBO_REWARD_NUM + 1, 4];
			m_simulateTemporary2 = new int[MusicalData.MAX_COMBO_REWARD_NUM + 1, MusicalData.MAX_COMBO_REWARD_TYPE_NUM];

			// Locked musicals and musicals that need more AP than the maximum are logged and
			// skipped.
			if (mgd.md_playStatus == MusicalData.PlayStatus.LOCK)
			{
				Debug.LogError("還沒有解鎖故跳過@" + mgd.mm_mstID);
				yield break;
			}

			if (mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.SpMax)
			{
				Debug.LogError("以最大AP也無法PLAY故跳過@" + mgd.mm_mstID);
				yield break;
			}

			// Each pass recovers AP if needed, spends one play on the server, and counts the
			// rewards the play returned.
			for (int i = 0; i < Singleton<RhythmTestData>.GetInstance().simulatePlayNum; ++i)
			{
				// AP回復.
				if (mgd.mm_needAP > Singleton<UserStatus>.GetInstance().playerState.localSp)
				{
					// Recovery happens only if jewels cover the recovery cost. PlayerBasic is then
					// refreshed so localSp reflects it; with too few jewels the run stops.
					if (Singleton<UserStatus>.GetInstance().playerState.jewel >= m_selRhythmMusical.m_apRecoveryJewelNum)
					{

						MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina(_isForce: false);
						while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
						{
							yield return null;
						}
						MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(_isForce: true);
						while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
						{
							yield return null;
						}
					}
					else
					{
						Debug.LogError("沒有可恢復的夢石故結束");
						yield break;
					}
				}

				// Each play uses the first deck and friend id 0.
				MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(mgd.mm_mstID, Singleton<UserStatus>.GetInstance().playerDecks[0].index, 0, 0, false, false, PlayerData.TutorialMainID.NONE, true, true, false);
				while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					yield return null;
				}

				for (int j = 0; j < mgd.mm_comboRewardList.Length; ++j)
				{
					// Slot j of the reward list goes into row j.
					InsertSimulateTemporary(mgd, mgd.mm_comboRewardList[j], j);
				}

				// MCあったらそっち
				if (mgd.mm_mcReward != null)
				{
					// The MC reward goes into the extra last row.
					InsertSimulateTemporary(mgd, mgd.mm_mcReward, MusicalData.MAX_COMBO_REWARD_NUM);
				}
			}

			// Header row: one column per reward from mm_allComboRewardList, a blank column, then
			// rarity names for values 1 to 3.
			string csv = ",";
			for (int i = 0; i < m_simulateTemporary2.GetLength(1); ++i)
			{
				csv += mgd.mm_allComboRewardList[i].GetDebugString() + ",";
			}
			csv += ",";

			for (int j = 1; j < 4; ++j)
			{
				csv += (MusicalData.RewardData.RARITY)j + ",";
			}
			csv += "\n";

			// Each row starts with the combo border for that slot, "---" past the list's end, or a
			// fixed label for the MC row, followed by per-reward counts and then rarity counts 1
			// to 3.
			for (int i = 0; i < m_simulateTemporary2.GetLength(0); ++i)
			{
				if (i < MusicalData.MAX_COMBO_REWARD_NUM)
				{
					if (i < mgd.mm_comboBorderList.Length)
					{
						csv += mgd.mm_comboBorderList[i].ToString() + ",";
					}
					else
					{
						csv += "---,";
					}
				}
				else
				{
					csv += "ソロ,";
				}
				for (int j = 0; j < m_simulateTemporary2.GetLength(1); ++j)
				{
					csv += m_simulateTemporary2[i, j].ToString() + ",";
				}
				csv += ",";

				for (int j = 1; j < 4; ++j)
				{
					csv += m_simulateTemporary[i, j].ToString() + ",";
				}
				csv += "\n";
			}
			// The file is named after the musical's master id under SimulateOut in persistent
			// data.
			string out_path = Application.persistentDataPath + "/SimulateOut/" + mgd.mm_mstID.ToString() + ".csv";
			System.IO.File.WriteAllText(out_path, csv, System.Text.Encoding.UTF8);
			yield break;
		}

		/// <summary>
		/// インサート
		/// </summary>
		private void InsertSimulateTemporary(MusicalGameData mgd, MusicalData.RewardData reward, int rewardIndex)
		{
			// Empty rewards (type NONE) are not counted.
			if (reward.type != AssetData.TYPE.NONE)
			{
				// Rewards are matched by their debug string. A reward missing from
				// mm_allComboRewardList is logged, not counted.
				int id = Array.FindIndex(mgd.mm_allComboRewardList, item => item.GetDebugString() == reward.GetDebugString());

				if (id != -1)
				{
					m_simulateTemporary[rewardIndex, (int)reward.rarity]++;
					m_simulateTemporary2[rewardIndex, id]++;
				}
				else
				{
					Debug.LogError("有不當道具:" + mgd.mm_mstID + ":" + reward.GetDebugString());
				}
			}
		}

		/// <summary>
		/// iOSで出したダイアログ用
		/// </summary>
		/// <param name="idx">Index.</param>
		private void SimulateByComboRewardDialog(int idx)
		{
			// Callback for the debug dialog; stores the chosen button index.
			m_simulateByComboRewardDialogResult = idx;
		}

		// デバッグ用
		/// <summary>
		/// 選曲からすぐゲームに進む為のサーバ連携
		/// </summary>
		/// <returns>The command.</returns>
		private IEnumerator RequestQuickMusical(MusicalGameData mgd)
		{
			// 選曲時に使用するデータを取得.
			MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);
			// The friend list must be fetched before its first entry can be used.
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			// 友情演出とデッキ選択はすっ飛ばす.（フレンド）
			// デバック用.（up）
			PlayerData.Friend selectFriend = Singleton<UserStatus>.GetInstance().musicalFriendActorList[0];

			// Spends a play with the first deck and the first friend's id and leader card.
			MonoSingleton<RequestManager>.GetInstance().RequestOrderSpendByMusical(mgd.mm_mstID, Singleton<UserStatus>.GetInstance().playerDecks[0].index, selectFriend.id, selectFriend.leaderCardData.mstId, false, false, PlayerData.TutorialMainID.NONE, true, true, false);
			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			// ↑で演目経験値更新されるので取りなおし
			mgd = Singleton<UserStatus>.GetInstance().GetMusicalGameData(m_selRhythmMusical.m_decideMusicalData.mm_mstID);

			MusicalData.ComboStatus status = MusicalData.ComboStatus.NO_ACHIEVED;
			// Finishes the play at once, passing the second rank border as the score.
			MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishByMusical(	mgd.mm_mstID,
																						mgd.md_playingLogId,
																						mgd.mm_rankBorderList[1],
																						1,
																						1,
																						new List<int>{0, 1, 1, 1, 1, 1},
																						0,
																						status,
																						false,
																						0,
																						0,
																						0,
																						0L,
																						true,
																						true,
																						false);

			while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				yield return null;
			}

			// 終ってから送るPU経験値を計算する(ランク1固定)
			yield return StartCoroutine(RhythmController.UploadResultByFinishAfter(mgd));

			// 終った演目の情報はここかなー
			Singleton<RhythmRamData>.GetInstance().playMusicalId = mgd.mm_mstID;
			// Clearing the skip flag makes the reloaded scene fetch the musical list again.
			Singleton<RhythmRamData>.GetInstance().isMusicalListUpdateSkip = false;
			// Reloading the scene runs Awake and Start again, with the finished musical as
			// playMusicalId.
			Application.LoadLevel("SelRhythm");
		} 

		/// <summary>
		/// noHost用。プレイのためのデータ（セッションキーとmusicalデータ）をローカルに作成する
		/// </summary> 
		public static void SettingByNohost()
		{
			// noHostの場合はここで初期化しておく
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				// ユーザ情報ディクショナリは一回初期化
				Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
				
				// A new session key and the isNoHost flag keep later checks in this method and in
				// SettingEventByNohost true.
				Singleton<UserStatus>.GetInstance().sKey				= new CmnAccount.SessionKey();
				MonoSingleton<RequestManager>.GetInstance().isNoHost	= true;

				// 実装時には無いけど、対象画面ではProgressBaseを作るため7つのAPIの通信が成功しないと遷移できない。
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(_isForce:true);
				// These requests are queued without waiting, and Start queues more of its own.
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(_isForce:true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(_isForce:true);
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(_isForce:true);
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(_isForce:true);
				MonoSingleton<RequestManager>.GetInstance().RequestMusicalList(_isForce:true);
				MonoSingleton<RequestManager>.GetInstance().RequestFindFriendActorList(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false, true, true);
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);

				// 最初の分は必要なデータだったとしても拾ってしまっているから、もう一回初期化
				MasterData.UserDataSystem uds = new MasterData.UserDataSystem();
				// A local system record, active and with a tension limit of 100, is placed into
				// MasterStatus.
				uds.active_flg = true;
				uds.tension_limit = 100;	// あとでタイムのリザルト作るならlocalにする
				uds.start_date = Utility.UnixEpoch.ToString();
				uds.end_date = "2036-01-01 00:00:00";
				Singleton<MasterStatus>.GetInstance().SetUserDataSystem(uds);


				// ここからサーバよりMCの情報を取ってくる + シリーズボーナス化に必要な処理
				for (int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; ++i) 
				{
					// Each card in stock gets a minimal card master entry with series 1, so the
					// series bonus below applies to it.
					MasterData.CardMst cardMst = new MasterData.CardMst();
					cardMst.card_mst_id = Singleton<UserStatus>.GetInstance().cardStock[i].mstId;
					cardMst.series_mst_id = 1;
					Singleton<MasterStatus>.GetInstance().SetCardMst(cardMst);
				}

				// One active series bonus with a bonus value of 1000 for rarity 2.
				MasterData.PerformSeriesBonus performSeriesBonus = new MasterData.PerformSeriesBonus();
				performSeriesBonus.awake = 0;			//　いあダになるまでは興味ない
				performSeriesBonus.active_flg = true;
				performSeriesBonus.rariry = 2;
				performSeriesBonus.start_date = Utility.UnixEpoch.ToString();
				performSeriesBonus.end_date = "2036-01-01 00:00:00";
				performSeriesBonus.bonus = 1000;        // レアなので1000を適当にいれた
				Singleton<MasterStatus>.GetInstance().SetPerformSeriesBonusMst(performSeriesBonus);

				// Sets tutorialMiniFlag to -1.
				Singleton<UserStatus>.GetInstance().playerBasic.tutorialMiniFlag = -1;
			}
		}

		/// <summary>
		/// noHost用。プレイのためのデータ（セッションキーとmusicalデータ）をローカルに作成する（イベント用）
		/// </summary>
		public static void SettingEventByNohost()
		{
			if (Singleton<UserStatus>.GetInstance().sKey == null || MonoSingleton<RequestManager>.GetInstance().isNoHost)
			{
				// Turns the event on in player state and points it at the manager record below by
				// the same id.
				Singleton<UserStatus>.GetInstance().playerState.eventEnableFlag = true;
				Singleton<UserStatus>.GetInstance().playerState.eventMangerMstId = 21001;

				// スコアマッチイベントだったら動作確認用ダミーを入れ込んでしまいます。
				Singleton<UserStatus>.GetInstance().playerState.eventPoint = 1200;
				// Fixed event point and ticket values, so that the event screens have numbers to
				// show.
				Singleton<UserStatus>.GetInstance().playerState.eventTicketNum = 9999;

				// デバッグ用にマスタとかトリックで入れ込みます
				MasterData.EventManager eventManager = new MasterData.EventManager();
				eventManager.id = 21001;
				eventManager.config_mst_id = 1;
				// This event manager record is placed into the master data with config type 2.
				eventManager.config_type = 2;
				eventManager.active_flg = true;
				eventManager.start_date = Utility.UnixEpoch.ToString();
				eventManager.end_date = "2036-01-01 00:00:00";
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_MANAGER, eventManager);

				// ポイントランキング報酬表示のために設定
				MasterData.EventPointRewardDrop epRewarodDrop = new MasterData.EventPointRewardDrop();
				// Point reward drop, reward item, ranking and story records each get minimal ids,
				// so the event screens find an entry for each type.
				epRewarodDrop.manager_mst_id = 1;
				epRewarodDrop.reward_item_mst_id = 1;
				epRewarodDrop.index = 1;
				epRewarodDrop.point_range = 100;
				epRewarodDrop.active_flg = true;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, epRewarodDrop);
				
				MasterData.EventPointRewardItem epRewarodItem = new MasterData.EventPointRewardItem();
				epRewarodItem.id = 1;
				epRewarodItem.asset_id_1 = 1;
				epRewarodItem.asset_num_1 = 1;
				epRewarodItem.asset_type_1 = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, epRewarodItem);

				MasterData.EventRankingRewardRange rrRange = new MasterData.EventRankingRewardRange();
				rrRange.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, rrRange);

				MasterData.EventRankingRewardItem rrItem = new MasterData.EventRankingRewardItem();
				rrItem.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, rrItem);

				MasterData.EventRankingRewardAgree rrAgree = new MasterData.EventRankingRewardAgree();
				rrAgree.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, rrAgree);

				MasterData.EventStoryClearReward eServeyReward = new MasterData.EventStoryClearReward();
				eServeyReward.id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, eServeyReward);

				MasterData.EventStoryClearUnlock eServeyUnlock = new MasterData.EventStoryClearUnlock();
				eServeyUnlock.terms_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, eServeyUnlock);

				MasterData.EventStoryClearTerms eServeyTerms = new MasterData.EventStoryClearTerms();
				eServeyTerms.terms_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, eServeyTerms);
				
				MasterData.EventStoryContents exContent = new MasterData.EventStoryContents();
				exContent.id = 1;
				exContent.config_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, exContent);

				// 使うかどうかは別として、表示チェックのために入れ込みます
				MasterData.EventPointBoostManager pointBoostManager = new MasterData.EventPointBoostManager();
				pointBoostManager.id = 1;
				pointBoostManager.event_manager_mst_id = 1;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, pointBoostManager);

				MasterData.EventSpecialEffectCard eventSpecialField = new MasterData.EventSpecialEffectCard();
				eventSpecialField.manager_mst_id = 1;
				eventSpecialField.card_mst_id = 20001;
				// This card gets 1.5 multipliers for point, score and ticket.
				eventSpecialField.point_magni = 1.5f;
				eventSpecialField.score_magni = 1.5f;
				eventSpecialField.ticket_magni = 1.5f;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, eventSpecialField);

				//ランクを各設定から取得するので設定値を入れ込みます
				MasterData.EventStoryConfig eventStoryConfig = new MasterData.EventStoryConfig();
				eventStoryConfig.id = 1;
				// Point multipliers per rank go from 1.1 for D up to 1.3 for S.
				eventStoryConfig.point_rank_s_magni = 1.3m;
				eventStoryConfig.point_rank_a_magni = 1.25m;
				eventStoryConfig.point_rank_b_magni = 1.2m;
				eventStoryConfig.point_rank_c_magni = 1.15m;
				eventStoryConfig.point_rank_d_magni = 1.1m;
				eventStoryConfig.point_special_magni = 1.1m;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, eventStoryConfig);

				MasterData.EventBattleConfig eventBattleConfig = new MasterData.EventBattleConfig();
				eventBattleConfig.id = 1;
				eventBattleConfig.point_rank_s_magni = 1.3m;
				eventBattleConfig.point_rank_a_magni = 1.25m;
				eventBattleConfig.point_rank_b_magni = 1.2m;
				eventBattleConfig.point_rank_c_magni = 1.15m;
				eventBattleConfig.point_rank_d_magni = 1.1m;
				eventBattleConfig.item_unityasset = "item_event_21001";
				eventBattleConfig.random_jacket_unityasset = "musicimage_9001";
				// The battle config also turns on random musical selection, which
				// GoToRandomMusicalSelect depends on.
				eventBattleConfig.active_musical_random_flg = true;
				Singleton<MasterStatus>.GetInstance().SetEventMasterInternal(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, eventBattleConfig);

				MasterData.AssetMst assetMst = new MasterData.AssetMst();
				assetMst.asset_id = 4001;
				// One extra asset master entry with type 4 and value 1.
				assetMst.type = 4;
				assetMst.value = 1;
				Singleton<MasterStatus>.GetInstance().SetAssetMst(assetMst);
			}
		}

		

		/// <summary>
		/// Fills the musical list with dummy data: 50 ids times 4 ranks gives 200 sets, each with
		/// its game data, perform masters, group and one cpk entry.
		/// </summary>
		public static void SettingMusicalByNohost()
		{
			Singleton<UserStatus>.GetInstance().musicalGameDataList = new List<MusicalGameData>();
			for (int j = 0; j < 50; ++j)
			{
				for (int i = 0; i < 4; ++i)
				{
					// Ranks are cast from i + 1, so ranks 1 to 4 are used.
					SelectorMusicalData data = SelectorMusicalData.GetDummyData(j, (MusicalData.Rank)(i + 1), false);
					foreach (var mgd in data.m_mgdBySegment)
					{
						Singleton<UserStatus>.GetInstance().musicalGameDataList.Add(mgd);
					}
					foreach (var mst in data.m_mstBySegment)
					{
						Singleton<MasterStatus>.GetInstance().SetPerformMst(mst);
					}
					Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(data.m_mstGroup);

					// cpk作る
					string file = string.Empty;
					RhythmSoundController.MakeCpkFileName(data.UnionData.GetFileNamePrefix(), ref file);
					MasterData.CpkVersion cpk = new MasterData.CpkVersion();
					// The cpk id is j * 100 + i; for example j = 3 and i = 2 gives 302.
					cpk.id = j * 100 + i;
					cpk.active_flg = true;
					// The cpk file name is built from the data's file prefix with "_000" added.
					cpk.cpk_file_name = file + "_000";
					cpk.start_date = Utility.UnixEpoch.ToString();
					cpk.end_date = "2036-01-01 00:00:00";
					Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk);
				}
			}
		

			// デバック用クイックミュージカル挿入
			var debugRank = MusicalData.Rank.MASTER;
			// One more dummy musical, id 51 at MASTER rank, for quick play.
			var mDummyData = SelectorMusicalData.GetDummyData(51, debugRank, 4, false);

			foreach (var mgd in mDummyData.m_mgdBySegment)
			{
				Singleton<UserStatus>.GetInstance().musicalGameDataList.Add(mgd);
			}
			foreach (var mst in mDummyData.m_mstBySegment)
			{
				Singleton<MasterStatus>.GetInstance().SetPerformMst(mst);
			}
			Singleton<MasterStatus>.GetInstance().SetPerformMusicalGroup(mDummyData.m_mstGroup);

			// cpk作る
			string file2 = string.Empty;
			RhythmSoundController.MakeCpkFileName(mDummyData.UnionData.GetFileNamePrefix(), ref file2);
			MasterData.CpkVersion cpk2 = new MasterData.CpkVersion();
			// Its cpk id is 5100 plus the MASTER rank value minus 1.
			cpk2.id = 5100 + (int)debugRank - 1;
			cpk2.active_flg = true;
			cpk2.cpk_file_name = file2 + "_000";
			cpk2.start_date = Utility.UnixEpoch.ToString();
			cpk2.end_date = "2036-01-01 00:00:00";
			Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk2);

			MasterData.CpkVersion cpk3 = new MasterData.CpkVersion();
			// A fixed extra cpk entry with id 601.
			cpk3.id = 601;
			cpk3.active_flg = true;
			cpk3.cpk_file_name = "SoloVoice601_000";
			cpk3.start_date = Utility.UnixEpoch.ToString();
			cpk3.end_date = "2036-01-01 00:00:00";
			Singleton<MasterStatus>.GetInstance().SetCpkFileVersion(cpk3);
		}

	}
}
