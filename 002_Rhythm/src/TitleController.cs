/*
 * Runs the title scene as a state machine that Update advances once per frame. From NO it requests
 * basic player info and shows the logo or the main title. A tap (SetSkipMain) can lead to a
 * warning dialog. The controller then checks and binds downloadable CPK packages for the tutorial
 * or common stage, shows the download window if needed, sends a batch of player data requests, and
 * loads the next scene based on tutorial progress. Fade, dialog and download-window callbacks move
 * m_step forward. Cache cleaning, rhythm package deletion and account takeover run through dialogs
 * opened over m_TitleDialogBase, each closed by a delegate that reads the clicked button's name.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Ralnezo;
using UnityEngine;

public class TitleController : MenuBase
{
	public GameObject m_goBg;//ＢＧ
	public GameObject m_goLogo;//ロゴ
	public GameObject m_goMain;//メイン
	public GameObject m_goMainNewuserTop;//「時間になりました」
	/// <summary>
	/// Shown instead of m_goMainNewuserTop when the player's main tutorial state is not NONE; the
	/// two are always hidden together when the flow moves past the title.
	/// </summary>
	public GameObject m_goMainTop;
	public GameObject m_goMainBtns;//利用規約などのボタンなど
	public GameObject m_goMainLogos;//提供ロゴ
	public GameObject m_goConnect;//コネクト
	public Animation m_LogoAnim;//ロゴアニメ
	public Animation m_MainAnim;//メインアニメ
	public WebViewWindow m_webview;//利用規約
	/// <summary>
	/// Update polls isDownloadFinish on this window during DATA_DOWNLOAD; EventSetDownloadDisp
	/// activates it and SetDownloadEnd fades it out.
	/// </summary>
	public DownloadDispMain m_downloadDisp;///ダウンロードウィンドウ

	/// <summary>
	/// Backdrop activated whenever one of the dialogs below is opened; the close delegates
	/// deactivate it on the paths that end the dialog flow.
	/// </summary>
	public GameObject m_TitleDialogBase;
	public SystemDialogBase m_TakeoverSelect;
	public SystemDialogBase m_TakeoverIssue;
	public SystemDialogBase m_TakeoverInput;
	public SystemDialogBase m_TakeoverMigrated;
	public SystemDialogBase m_TakeoverFinish;
	public SystemDialogBase m_CleanCache;
	public SystemDialogBase m_CleanPerformCPK;
	public SystemDialogBase m_CleanPerformCPKList;

	public UILabel m_VersionLabel; // バージョン

	/// <summary>
	/// Makes sure SetupMasterData is called only once per pass through MAIN; the NO step resets it.
	/// </summary>
	private bool m_isRequestMasterData;
	/// <summary>
	/// SetSkipLogo clears this, and because it is static, later loads of the title scene in the
	/// same process go straight to MAIN.
	/// </summary>
	private static bool m_isLogoDisp = true; // ロゴの表示・非表示。ゲームの起動中は表示、ホームに行って戻ってきた時は非表示

	private STEP m_step;
	/// <summary>
	/// Seconds since the last step change, added at the end of Update; DATA_DOWNLOAD_END is the
	/// only step that reads it.
	/// </summary>
	private float m_stepTime;

	//メンテナンスモード
	private static bool m_isMentenanceMode;
	//タイトルメインを飛ばす
	private static bool m_skipTitleMain;

	/// <summary>
	/// Static so other code can set it before this controller exists; while it is true, Update runs
	/// even without a session key and skips the player and master data requests.
	/// </summary>
	public static void SetMentenanceMode() { m_isMentenanceMode = true; }
	/// <summary>
	/// Start reads this once, clears it, and jumps straight to the download check.
	/// </summary>
	public static void SetSkipTitleMain() { m_skipTitleMain = true; }

	/// <summary>
	/// Master data loader; in normal mode the title buttons stay hidden until its IsSetupComplete
	/// is true.
	/// </summary>
	public UIMasterController m_uIMasterController;
	public CommonDialogCtrl m_informWarnCommonDialogCtrl;
	/// <summary>
	/// Check box state of the warning dialog; if it is true when the dialog closes, the warning is
	/// reported as received.
	/// </summary>
	public bool m_informWarnCommonDialogCheck;


	private void Awake()
	{
		m_step = STEP.NO;
		// m_isDecide is the guard the click handlers test, so it starts false to allow the terms
		// and cache dialogs to open.
		m_isDecide = false;

		Boot.DebugInit(false); // デバッグコンフィグの設定
		m_VersionLabel.text = "ver " + ServerConnector.GetGameVersion();
		m_informWarnCommonDialogCheck = false;
	}

	private void Start()
	{
		// Both start hidden; the NO step in Update decides which one to show.
		m_goLogo.SetActive(false);
		m_goMain.SetActive(false);

		// 画面クリアのフラグを戻しておく(バトルで書き換えているので念のため)
		Transform mask_camera = (AdxSoundManager.GetInstance(true) as MonoBehaviour).transform.FindChild("MaskCamera");
		// The mask camera is looked up as the child named "MaskCamera" under the sound manager's
		// object; if it is absent, the clear flag is left as it is.
		if (mask_camera != null)
		{
			mask_camera.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagColor();
		}

		m_goConnect.SetActive(false);

		// The skip path bypasses the logo, main and warning steps and sets m_isDecide so guarded
		// click handlers ignore input.
		if(m_skipTitleMain)
		{
			m_step = STEP.DATA_DOWNLOAD_WAIT_REQUEST;
			m_isDecide = true;

			m_stepTime = 0.0f;
			m_goMainNewuserTop.SetActive(false);
			m_goMainTop.SetActive(false);
			m_goMainBtns.SetActive(false);


            // アセットバンドルをリロードさせないよう削除して、BattleControllerから処理する
            m_skipTitleMain = false;
		}

		// The warning dialog stays hidden until SetInformWarnDialog opens it; the check box is
		// painted with its unchecked colour because the flag was cleared in Awake.
		m_informWarnCommonDialogCtrl.gameObject.SetActive(false);
		SetInformWarnDialogCheckBoxClickColor();
	}


	private void Update()
	{
		// キーがないなら入力を受け付けない
		// メンテモードじゃない場合はリターンする
		if( Singleton<UserStatus>.GetInstance().sKey == null && !m_isMentenanceMode ) return;

		// While neither a session key nor maintenance mode is present, the return above also skips
		// the step timer and the connect indicator at the end of this method.
		switch( m_step )
		{
		// NO waits until no request is pending, so the basic info request is never queued behind
		// another one.
		case STEP.NO:
			if (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
				{
					return;
				}

			// メンテナンスモードじゃないならプレイヤー基礎情報をリクエスト
			if( !m_isMentenanceMode )
			{
				// In maintenance mode no basic info is requested, and the MAIN step below then
				// skips master data loading and the buttons.
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic( true, true);
			}

			m_isRequestMasterData = false;

			// ロゴ表示してたらロゴ、してなかったらサーバーのトップページに遷移
			m_goBg.SetActive( true );
			if( m_isLogoDisp )
			{
				AdxSoundManager.GetInstance(true).PlayVoiceByCompanyCall();
				m_goLogo.SetActive(true);
				m_step = STEP.LOGO;
			}
			else
			{
				m_goMain.SetActive(true);
				m_step = STEP.MAIN;
			}

			// m_stepTime becomes one frame's delta at the end of this Update call.
			m_stepTime = 0.0f;

			break;
		case STEP.LOGO:
			// When the logo animation ends, the same SetSkipLogo that a tap calls moves on to
			// MAIN.
			if (!m_LogoAnim.isPlaying)
			{
				SetSkipLogo();
			}
			break;
		// MAIN runs several independent checks each frame; most of them wait until the main
		// animation has stopped.
		case STEP.MAIN:
			// モンテナンスモード
			if( m_isMentenanceMode && !m_MainAnim.isPlaying )
			{
				// OpenMentenanceWeb tests m_bOpenMenteWeb, so calling it every frame opens the
				// page only once.
				OpenMentenanceWeb();
			}

			// 提供ロゴ表示
			if( !m_goMainLogos.activeSelf && !m_MainAnim.isPlaying )
			{
				// activeSelf on the logos doubles as the one-shot guard for the title voice.
				m_goMainLogos.SetActive(true);
				AdxSoundManager.GetInstance(true).PlayVoiceByTitleCall();
			}

			// マスタデータロード
			if( !m_isMentenanceMode && !m_isRequestMasterData && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && !m_MainAnim.isPlaying )
			{
				// Runs once per MAIN pass because of m_isRequestMasterData, and only after pending
				// requests finish.
				m_uIMasterController.SetupMasterData();
				m_isRequestMasterData = true;
			}

			// メンテナンスモードではない
			if ( !m_isMentenanceMode )
			{
				// In version-up mode the buttons appear without waiting for master data; in normal
				// mode IsSetupComplete must also be true. In both branches the buttons' activeSelf
				// stops the block from running again.
				if ( MonoSingleton<RequestManager>.GetInstance().isVersionUpMode
				){
					if ( !m_goMainBtns.activeSelf && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && !m_MainAnim.isPlaying )
					{
						m_goMainBtns.SetActive(true);
						if( Singleton<UserStatus>.GetInstance().GetNowTutorialMain() != PlayerData.TutorialMainID.NONE)
						{
							m_goMainTop.SetActive(true);

						}else{
							m_goMainNewuserTop.SetActive(true);
						}
						// The asset bundle version check runs at the moment the buttons first
						// appear, when playerBasic has been received.
						CheckAssetbundleVersion();
					}
				}
				else if ( !m_goMainBtns.activeSelf && !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_uIMasterController.IsSetupComplete && !m_MainAnim.isPlaying )
				{
					m_goMainBtns.SetActive(true);
					if( Singleton<UserStatus>.GetInstance().GetNowTutorialMain() != PlayerData.TutorialMainID.NONE)
					{
						m_goMainTop.SetActive(true);
					}
					else
					{
						m_goMainNewuserTop.SetActive(true);
					}

					CheckAssetbundleVersion();
				}
			}

			// CheckAbort is called only while a title top is visible and none of the listed web
			// view, cache or takeover dialogs is active.
			if(m_goMainTop.activeSelf || m_goMainNewuserTop.activeSelf)
			{
				if(!m_webview.gameObject.activeSelf
				&& !m_CleanCache.gameObject.activeSelf
				&& !m_TakeoverSelect.gameObject.activeSelf
				&& !m_TakeoverIssue.gameObject.activeSelf
				&& !m_TakeoverInput.gameObject.activeSelf
				&& !m_TakeoverMigrated.gameObject.activeSelf
				&& !m_TakeoverFinish.gameObject.activeSelf)
				{
					EscClickerNGUI.CheckAbort();
				}
			}
			break;
		// Waits until no request is pending, then SetInformWarnDialog either opens the dialog or
		// moves on to the download request.
		case STEP.INFROMATION_WARN_CHECK:
			// インフォメーション警告情報リセット処理
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				SetInformWarnDialog();
			}
			break;
		// Idle while the dialog is open; informWarnDialogCloseCallBack moves to
		// INFROMATION_WARN_SEND.
		case STEP.INFROMATION_WARN_DIALOG:
			break;
		case STEP.INFROMATION_WARN_SEND:
			// Waits for the optional receipt request sent on close to finish before starting the
			// download flow.
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				SetDownLoadRequest();
			}
			break;
		// Until tutorial step MAIN007 is complete, the TUTORIAL stage list is checked; after that,
		// the COMMON list. The next two steps make the same choice.
		case STEP.DATA_DOWNLOAD_WAIT_REQUEST:
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				AdxFileManager.GetInstance(true).UpdateStageTable();
				if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)){
					//チュートリアルデータ取得
					AdxFileManager.GetInstance(true).CheckExistCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}else{
					//通常データ取得
					AdxFileManager.GetInstance(true).CheckExistCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				m_step = STEP.DATA_DOWNLOAD_WAIT_EXIST;
			}
			break;
		case STEP.DATA_DOWNLOAD_WAIT_EXIST:
			// Binding starts only after every existence check has finished.
			if (AdxFileManager.GetInstance(true).IsFinishCheckExistCpkFileAll())
			{
				if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)){
					//チュートリアルデータ取得
					AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}else{
					//通常データ取得
					AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				m_step = STEP.DATA_DOWNLOAD_WAIT_BIND;
			}
			break;
		case STEP.DATA_DOWNLOAD_WAIT_BIND:
			// The result of CheckDownLoadCpkListMaster chooses the path: true goes through
			// SetMainEnd to the download window, false goes straight to SetEnd.
			if (AdxFileManager.GetInstance(true).IsBindCpkFileAll())
			{
				bool tutorial_flg;
				if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)){
					//チュートリアルデータ取得確認を作成
					tutorial_flg = AdxFileManager.GetInstance(true).CheckDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
				}else{
					//通常データ取得確認を作成
					tutorial_flg = AdxFileManager.GetInstance(true).CheckDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
				}
				// A player whose tutorial state is NONE gets a create request before leaving this
				// step.
				if(Singleton<UserStatus>.GetInstance().GetNowTutorialMain() == PlayerData.TutorialMainID.NONE)
				{
					MonoSingleton<RequestManager>.GetInstance().RequestPlayerCreate(2, true, false, true, false);
				}
				if(tutorial_flg){
					SetMainEnd();
				}else{
					SetEnd();
				}
			}
			break;
		case STEP.DATA_DOWNLOAD:
			// Unused packages are uninstalled after the download and before the bind wait.
			if (m_downloadDisp.isDownloadFinish())
			{
				m_step = STEP.DATA_DOWNLOAD_END;
				m_stepTime = 0.0f;
				AdxFileManager.GetInstance(true).UnInstallCpkUnusedMaster();
			}
			break;
		case STEP.DATA_DOWNLOAD_END:
			// Waits at least one second and until everything is bound. For example, if binding
			// finishes 0.4 s after entry, the step still waits until m_stepTime passes 1.0.
			if (m_stepTime > 1.0f && AdxFileManager.GetInstance(true).IsBindCpkFileAll())
			{
				SetDownloadEnd();
			}
			break;
		case STEP.END_WAIT_REQUEST:
			// Reached through EventSetActiveFalse after the fade-out; all ten requests are issued
			// in one frame, and the next step waits for all of them.
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				// プレイヤー状態の再リクエスト
				MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);

				// キャラクター
				MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);

				// 劇場アバター
				MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);

				// プレゼント
				MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);

				// カード情報(所持)
				MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);

				// カード情報(編成済み)
				MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);

				// アイテム情報
				MonoSingleton<RequestManager>.GetInstance().RequestItemList(true, true, true);

				// アイドル図鑑情報
				MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true, true, true);

				// ストーリー情報
				MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true, true, true);

				// 回想アイテム情報
				MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true, true, true);

				// 終了
				m_step = STEP.END_WAIT_REQUEST_END;
				m_stepTime = 0.0f;
			}
			break;
		case STEP.END_WAIT_REQUEST_END:
			// Runs once no request is pending. It switches the mask camera from the colour clear
			// set in Start to depth clearing, stops the BGM, and picks the scene.
			if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting())
			{
				// 画面クリアのフラグを戻す
				Transform mask_camera = (AdxSoundManager.GetInstance(true) as MonoBehaviour).transform.FindChild("MaskCamera");
				if (mask_camera != null)
				{
					mask_camera.gameObject.GetSafeComponent<LetterBoxMask>().SetClearFlagDepth();
				}

				// END is set before LoadLevel, so Update does nothing further on later frames in
				// this scene.
				m_step = STEP.END;
				m_stepTime = 0.0f;

				// BGMの停止
				AdxSoundManager.GetInstance(true).Stop(AdxSoundManager.CueSheetType.BGM);

                // バッジ情報を取得
                Singleton<UserStatus>.GetInstance().badgeInfo.load();

                // ボイスデータ更新
                AdxSoundManager.GetInstance(true).UpdateVoiceData();

				// シーン遷移
				if(Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)){
					// Home is loaded once MAIN007 is complete; otherwise the current tutorial step
					// picks the scene.
					Application.LoadLevel("Home");
				}else{
					switch(Singleton<UserStatus>.GetInstance().GetNowTutorialMain())
					{
						case PlayerData.TutorialMainID.NONE:
							// A new player is moved to MAIN001 before entering name entry, the
							// same scene MAIN001 itself loads.
							MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(PlayerData.TutorialMainID.MAIN001);
							Application.LoadLevel("TutorialNameEntry");
							break;
						case PlayerData.TutorialMainID.MAIN001:
							Application.LoadLevel("TutorialNameEntry");
							break;
						case PlayerData.TutorialMainID.MAIN002:
							// tutorialType is set on the shared RhythmRamData instance before
							// loading: 1 for MAIN002 and 2 for MAIN005.
							Rhythm.RhythmRamData.GetInstance().tutorialType = 1;
							Application.LoadLevel("Rhythm");
							break;
						case PlayerData.TutorialMainID.MAIN003:
							Application.LoadLevel("TutorialStory2");
							break;
						case PlayerData.TutorialMainID.MAIN004:
							// MAIN004 loads the gacha-only variant when the player already holds
							// cards, and the cast select scene when the stock is null or empty.
							if(Singleton<UserStatus>.GetInstance().cardStock != null && Singleton<UserStatus>.GetInstance().cardStock.Count > 0){
								Application.LoadLevel("TutorialCastGachaOnly");
							}else{
								Application.LoadLevel("TutorialCastSelectOnly");
							}
							break;
						case PlayerData.TutorialMainID.MAIN005:
							Rhythm.RhythmRamData.GetInstance().tutorialType = 2;
							Application.LoadLevel("SelRhythm");
							break;
						case PlayerData.TutorialMainID.MAIN006:
							Application.LoadLevel("TutorialHome");
							break;
						// Any other tutorial value loads no scene and leaves the controller in
						// END.
						default:
							break;
					}
				}
			}
			break;
		case STEP.END:
			break;
		}

		// Added after the switch, so a step that reset the timer this frame starts at one frame's
		// delta.
		m_stepTime += Time.deltaTime;
		SetDispConnect();
	}

	// ロゴスキップ
	public void SetSkipLogo()
	{
		// Has no effect outside LOGO, so a tap after the animation has already moved on changes
		// nothing.
		if( m_step == STEP.LOGO )
		{
			// The logo fades out over 0.2 s while the main title is activated underneath it.
			SetFadeOut( m_goLogo, null, 0.2f );
			m_goMain.SetActive(true);
			m_step = STEP.MAIN;
			m_isLogoDisp = false;
			m_stepTime = 0.0f;
		}
	}

	// メインの時にタップで通信開始
	public void SetSkipMain()
	{
		// Acts only in MAIN with no request pending. Version-up mode opens the version-up window
		// and hides the title UI but keeps the step at MAIN. Pending warning data leads to the
		// warning check. Otherwise the download request starts.
		if( !MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_step == STEP.MAIN )
		{
			if (MonoSingleton<RequestManager>.GetInstance().isVersionUpMode)
			{
				MonoSingleton<RequestManager>.GetInstance().openVersionUpWindow();

				m_isDecide = true;
				m_stepTime = 0.0f;
				m_goMainNewuserTop.SetActive(false);
				m_goMainTop.SetActive(false);
				m_goMainBtns.SetActive(false);

			}
			else if( Singleton<UserStatus>.GetInstance()!= null
			&& Singleton<UserStatus>.GetInstance().playerBasic != null
			&& Singleton<UserStatus>.GetInstance().playerBasic.warnData != null)
			{
				m_step = STEP.INFROMATION_WARN_CHECK;
			}
			else
			{
				SetDownLoadRequest();
			}
		}
	}


	private void SetDownLoadRequest()
	{
		// Shared by SetSkipMain, SetInformWarnDialog and the INFROMATION_WARN_SEND step. Setting
		// m_isDecide makes the terms and cache handlers ignore taps from here on.
		m_step = STEP.DATA_DOWNLOAD_WAIT_REQUEST;
		m_isDecide = true;
		m_stepTime = 0.0f;
		m_goMainNewuserTop.SetActive(false);
		m_goMainTop.SetActive(false);
		m_goMainBtns.SetActive(false);
	}

	// 利用規約
	public void OnClickOpenTerms()
	{
		// Ignored once the flow has been decided or another guarded dialog is open.
		if( m_isDecide ) return;

		String url;

		url = "http://xxx.xxx.xxx.xxx/sp/rule/";
		m_webview.OpenURL( url, true );
	}

	// メンテナンスモードに切り替え
	public void ChangeMentenanceMode()
	{
		SetMentenanceMode();

		// A restart from NO is skipped while still in NO or LOGO. In LOGO, the flag takes effect
		// once MAIN is reached and the maintenance page opens.
		if( m_step != STEP.LOGO && m_step != STEP.NO )
		{
			m_step = STEP.NO;
		}
	}

  // メンテナンスWebを開いてるかどうか
  public bool IsOpenMentenanceWeb()
  {
    return m_bOpenMenteWeb;
  }

	/**
	 * メンテナンスウェブを表示する
	 */
	bool m_bOpenMenteWeb = false;
	/// <summary>
	/// m_bOpenMenteWeb is set here and cleared in CloseMentenanceWeb, so the MAIN step reopens the
	/// page only after it has been closed.
	/// </summary>
	private void OpenMentenanceWeb()
	{
		if (!m_bOpenMenteWeb)
		{
			string url = "contents/web/maintenance.html";
			m_webview.OpenURL(url, false);

			// 閉じた時にメンテナンスモードで通信が止まってしまうので、それを起動させる
			m_webview.SetCloseCallback(new EventDelegate.Callback(CloseMentenanceWeb));

			m_bOpenMenteWeb = true;
		}
	}

	/// <summary>
	/// Called by the web view's close callback. It clears the open and maintenance flags before
	/// SetSceneBoot so the next run of the title takes the normal path.
	/// </summary>
	public void CloseMentenanceWeb()
	{
		m_bOpenMenteWeb = false;
		m_isMentenanceMode = false;
		MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
	}

	/**
   * アセットバンドルのバージョンをチェック
   */
	private void CheckAssetbundleVersion()
	{
		// PlayerPrefs.GetInt returns 0 for a missing key, so the first check with any positive
		// server version clears the cache. For example, stored 3 and server 4 cause a clean and
		// store 4; the next call with 4 does nothing.
		int AssetbundleVersionOfCache = PlayerPrefs.GetInt("CleanAssetbundleVersion");
        // Without playerBasic, nothing is compared or cleaned.
        if ( Singleton<UserStatus>.GetInstance().playerBasic != null )
        {
            int AssetbundleVersion = Singleton<UserStatus>.GetInstance().playerBasic.assetVersion;

			if( AssetbundleVersion > AssetbundleVersionOfCache )
			{
				// notice: this method doesn't destroy objects that is referenced by scripts
				Resources.UnloadUnusedAssets();
				Caching.CleanCache();
				PlayerPrefs.SetInt( "CleanAssetbundleVersion", AssetbundleVersion);

			}
		}
	}


	/// <summary>
  /// PlayerPrefs以外のキャッシュ正常化
  /// 1)AB
  /// 2)MasterData
  /// 3)クラス・静的データ
  /// 4)PlayerPrefs
  /// </summary>
  public void OnClickCleanCache()
	{
		// Sets m_isDecide so a second tap, or the other guarded handlers, are ignored until the
		// close delegate clears it.
		if( m_isDecide ) return;

		m_TitleDialogBase.SetActive(true);
		m_CleanCache.Open(CloseCleanCacheDelegate);
		m_isDecide = true;
	}

	public void CloseCleanCacheDelegate()
	{
		// The clicked button's name chooses the action; names not listed fall through and only
		// reset m_isDecide.
		String btnName = m_CleanCache.GetClickBtnName();

		switch( btnName )
		{
			// References are released before the Unity cache is cleaned. Then all CPK packages are
			// uninstalled and the save file is deleted before the reboot prompt appears.
			case "DecideBtn":
				// ロード中のアセットバンドル関連の参照を解除する
				AssetbundleLoader.UnloadUnusedAssets();

				Caching.CleanCache();

				AdxFileManager.UnInstallCpkAll();

				// プレイヤーステータスをクリア
				PreviewLabs.PlayerPrefs.DeleteSaveFile();


				// マスターの情報もバージョンで見るので、全てのファイルを削除してもマスターバージョンが最折衷だと、
				// マスターを取りに行ってくれない
				// なので、versionMasterDataをクリアして更新し直す
				Singleton<MasterStatus>.GetInstance().versionMasterList = null;

				// イベント情報
				EventDataAccessor.Utill.ClearTemporaryData();
				//リズムデータクリア
				Rhythm.RhythmRamData.Destroy();

				// 再度データをダウンロードしにいく
				string title = "刪除快取";
				string message = "因重新構築資料，將重新啟動。";
				SystemDialogController.GetInstance().Open(title, message);
				
				// The prompt's single button hands control to SetSceneBoot, so the cleaned data is
				// rebuilt from the boot scene.
				SystemDialogController.GetInstance().SetBtn("重新啟動", ()=>{
					MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
				});

				m_TitleDialogBase.SetActive(false);

				break;
			case "CancelBtn":
			case "CloseBtn":
				m_TitleDialogBase.SetActive(false);
				break;
		}

		// Cleared on every outcome, including button names with no case.
		m_isDecide = false;
	}

	/// <summary>
  /// 楽曲データ(スキル諸々)
  /// </summary>
	public void OnClickCleanPerformCPK()
	{
		// Same guard pattern as the full cache clean.
		if( m_isDecide ) return;

		m_TitleDialogBase.SetActive(true);
		m_CleanPerformCPK.Open(CloseCleanPerformCPKDelegate);
		m_isDecide = true;
	}

	public void CloseCleanPerformCPKDelegate()
	{
		String btnName = m_CleanPerformCPK.GetClickBtnName();

		switch( btnName )
		{
			case "DecideBtn":
				// All CPK packages are unbound first, then CleanAllPerformCPK deletes the rhythm
				// package files.
				AdxFileManager.GetInstance(true).UnbindCpkAll();

				CleanAllPerformCPK();

				// イベント情報
				EventDataAccessor.Utill.ClearTemporaryData();
				//リズムデータクリア
				Rhythm.RhythmRamData.Destroy();

				// 再度データをダウンロードしにいく
				string title = "曲目資料完成";
				string message = "曲目資料完成。\n將重新啟動程式。";
				SystemDialogController.GetInstance().Open(title, message);
				
				SystemDialogController.GetInstance().SetBtn("OK", ()=>{
					MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
				});

				m_TitleDialogBase.SetActive(false);

				break;
			// Returns early, so m_isDecide and the backdrop stay set until
			// CloseCleanPerformCPKListDelegate handles the list dialog.
			case "ListBtn":
				SetupPerformCPKListDialog();
				m_CleanPerformCPKList.Open(CloseCleanPerformCPKListDelegate);
				return;
			case "CancelBtn":
			case "CloseBtn":
				m_TitleDialogBase.SetActive(false);
				break;
		}

		m_isDecide = false;
	}

	/// <summary>
	/// Deletes installed rhythm package files listed in master with download_stage 0. Installed
	/// files missing from master, or with another stage, are kept.
	/// </summary>
	private void CleanAllPerformCPK()
	{
		// マスタにある情報を取得
		Hashtable table = Singleton<MasterStatus>.GetInstance().GetCPKFileVersionList();
		HashGeneric CPKList = new HashGeneric();
		foreach( var key in table.Keys )
		{
			MasterData.CpkVersion info = (MasterData.CpkVersion)table[key];

			// Split on '_' keeps only names whose first field is "RhythmDL"; a name with no '_' is
			// compared whole.
			if( info.cpk_file_name.Split("_"[0])[0] != "RhythmDL" ) continue;

			CPKList.Add(info.cpk_file_name, info);
		}

		// 端末にあるファイルを取得
		DirectoryInfo dir = new DirectoryInfo(CriWare.installTargetPath);
		FileInfo[] info2 = dir.GetFiles();

		foreach( FileInfo info3 in info2 )
		{
			if( info3.Name.Split("_"[0])[0] != "RhythmDL" ) continue;

			// The extension is dropped by taking the text before the first '.'. For example,
			// "RhythmDL_12_3.cpk" is looked up as "RhythmDL_12_3".
			string name = info3.Name.Split("."[0])[0];
			if( !CPKList.ContainsKey(name) ) continue;

			MasterData.CpkVersion cpkInfo = CPKList.Get<MasterData.CpkVersion>(name);

			if( cpkInfo.download_stage != 0 ) continue;

			Debug.Log("Delete Perform CPK : " + info3.Name);

			string path = CriWare.installTargetPath + "/" + info3.Name;
			File.Delete(path);
		}
	}

	/// <summary>
	/// Rows created by the last SetupPerformCPKListDialog call; they are destroyed at the start of
	/// the next build.
	/// </summary>
	private List<GameObject> m_cleanPerformListObjList;
	/// <summary>
	/// One entry per musical group id (the second '_' field of a file name). version holds the full
	/// installed file names, cpkInfo the matching master entries, groupInfo the label source, obj
	/// the list row, and isCheck the user's choice.
	/// </summary>
	private class RhythmDLInfo
	{
		public string name;
		public List<string> version;
		public List<MasterData.CpkVersion> cpkInfo;
		public MasterData.PerformMusicalGroup groupInfo;
		public GameObject obj;
		public bool isCheck;
	}
	/// <summary>
	/// Keyed by group id string; rebuilt from scratch each time the list dialog is set up.
	/// </summary>
	private HashGeneric m_rhythmDLInfoTable;
	/// <summary>
	/// Builds the list in passes: group installed files by group id, attach master CPK entries and
	/// group info, then create a row for each eligible group.
	/// </summary>
	private void SetupPerformCPKListDialog()
	{
		if( m_cleanPerformListObjList != null && m_cleanPerformListObjList.Count > 0 )
		{
			foreach(GameObject listObj in m_cleanPerformListObjList)
			{
				GameObject.Destroy(listObj);
			}
		}

		// 端末にあるCPKを取得
		DirectoryInfo dir = new DirectoryInfo(CriWare.installTargetPath);
		FileInfo[] info = dir.GetFiles();

		m_rhythmDLInfoTable = new HashGeneric();

		foreach( FileInfo info2 in info )
		{
			if( info2.Name.Split("_"[0])[0] != "RhythmDL" ) continue;

			// For example, "RhythmDL_12_3.cpk" gives name "RhythmDL_12" and id "12"; a later
			// "RhythmDL_12_4.cpk" is added to the same entry's version list.
			string name = info2.Name.Split("_"[0])[0] + "_" + info2.Name.Split("_"[0])[1];
			string musicalGroupId = info2.Name.Split("_"[0])[1];

			if( m_rhythmDLInfoTable.ContainsKey(musicalGroupId) )
			{
				m_rhythmDLInfoTable.Get<RhythmDLInfo>(musicalGroupId).version.Add(info2.Name);
			}
			else
			{
				RhythmDLInfo rhythmDLInfo = new RhythmDLInfo();
				rhythmDLInfo.name = name;
				rhythmDLInfo.version = new List<string>();
				rhythmDLInfo.version.Add(info2.Name);
				rhythmDLInfo.cpkInfo = new List<MasterData.CpkVersion>();
				rhythmDLInfo.isCheck = false;
				m_rhythmDLInfoTable.Add(musicalGroupId, rhythmDLInfo);
			}
		}

		// マスタにある情報を取得
		Hashtable table = Singleton<MasterStatus>.GetInstance().GetCPKFileVersionList();
		foreach( var key in table.Keys )
		{
			MasterData.CpkVersion cpkinfo = (MasterData.CpkVersion)table[key];

			if( cpkinfo.cpk_file_name.Split("_"[0])[0] != "RhythmDL" ) continue;

			string musicalGroupId = cpkinfo.cpk_file_name.Split("_"[0])[1];
			// Master entries are attached only for groups that have at least one installed file.
			if( !m_rhythmDLInfoTable.ContainsKey(musicalGroupId) ) continue;

			// Entries already in the list are skipped, so the same master entry is stored once.
			if( !m_rhythmDLInfoTable.Get<RhythmDLInfo>(musicalGroupId).cpkInfo.Contains(cpkinfo) )
			{
				m_rhythmDLInfoTable.Get<RhythmDLInfo>(musicalGroupId).cpkInfo.Add(cpkinfo);
			}
		}

		// 楽曲情報を取得
		Hashtable table2 = Singleton<MasterStatus>.GetInstance().GetPerformMusicalGroupList();
		foreach( var key2 in table2.Keys )
		{
			// Master group keys are matched as strings through ToString, the same form the
			// file-name ids have.
			if( !m_rhythmDLInfoTable.ContainsKey(key2.ToString()) ) continue;

			m_rhythmDLInfoTable.Get<RhythmDLInfo>(key2.ToString()).groupInfo = (MasterData.PerformMusicalGroup)table2[key2];
		}

		// GameObjを生成
		Transform scrollpanelTr = m_CleanPerformCPKList.transform.SafeFind("InfoDialogBase/PerformList/ScrollPanel");
		// "BaseObj" is the template each row is cloned from.
		GameObject obj = scrollpanelTr.SafeFind("BaseObj").gameObject;

		int n = 0;
		bool hasObjFlg = false;
		m_cleanPerformListObjList = new List<GameObject>();
		foreach(var key in m_rhythmDLInfoTable.Keys)
		{
			RhythmDLInfo rhythmDLInfo = m_rhythmDLInfoTable.Get<RhythmDLInfo>(key.ToString());
			// A row is created only when every attached master entry has download_stage 0. A group
			// with no master entries passes this check but is then dropped when groupInfo is null.
			bool canNewDLFlg = true;

			// 配信対象のパフォーマンスDLのみを生成
			foreach( MasterData.CpkVersion cpkVersionInfo in rhythmDLInfo.cpkInfo )
			{
				if( cpkVersionInfo.download_stage != 0 )
				{
					canNewDLFlg = false;
					break;
				}
			}

			if(!canNewDLFlg) continue;

			// 楽曲情報が無ければ、対象マスタが未取得なので生成しない。
			if(rhythmDLInfo.groupInfo == null) continue;

			GameObject obj2 = GameObject.Instantiate(obj) as GameObject;
			obj2.transform.parent = scrollpanelTr;
			// Rows stack 60 units downward: row 0 at y 0, row 2 at y -120.
			obj2.transform.localPosition = new Vector3(0, n * -60, 0);
			obj2.transform.localScale = Vector3.one;
			// The row is named with the group id, which OnClickPerformListCheckBox reads back to
			// find its entry.
			obj2.name = key.ToString();

			obj2.gameObject.SetActive(true);
			hasObjFlg = true;

			obj2.transform.SafeFind("NameLabel").GetSafeComponent<UILabel>().text = rhythmDLInfo.groupInfo.name;

			rhythmDLInfo.obj = obj2;
			rhythmDLInfo.isCheck = false;

			m_cleanPerformListObjList.Add(obj2);

			n++;
		}

		// With no rows, the empty message is shown and the scroll bar hidden; otherwise the
		// reverse.
		if( !hasObjFlg )
		{
			m_CleanPerformCPKList.transform.SafeFind("InfoDialogBase/MsgLabel").gameObject.SetActive(true);
			scrollpanelTr.parent.SafeFind("ScrollBar").gameObject.SetActive(false);
		}
		else
		{
			m_CleanPerformCPKList.transform.SafeFind("InfoDialogBase/MsgLabel").gameObject.SetActive(false);
			scrollpanelTr.parent.SafeFind("ScrollBar").gameObject.SetActive(true);
		}
	}

	public void OnClickPerformListCheckBox()
	{
		// The pressed button is a child of the row, so its parent's name is the table key set
		// during setup.
		System.String name = UIButton.current.transform.parent.name;
		RhythmDLInfo info = m_rhythmDLInfoTable.Get<RhythmDLInfo>(name);

		info.isCheck = !info.isCheck;

		info.obj.transform.SafeFind("CheckBoxSpr/CheckSpr").gameObject.SetActive(info.isCheck);
	}

	public void OnClickPerformListAllCheck()
	{
		foreach(var key in m_rhythmDLInfoTable.Keys)
		{
			RhythmDLInfo rhythmDLInfo = m_rhythmDLInfoTable.Get<RhythmDLInfo>(key.ToString());

			// Entries without a row cannot be checked, so only listed groups are selected. This
			// button only sets checks and never clears them.
			if( rhythmDLInfo.obj == null ) continue;

			rhythmDLInfo.isCheck = true;

			rhythmDLInfo.obj.transform.SafeFind("CheckBoxSpr/CheckSpr").gameObject.SetActive(rhythmDLInfo.isCheck);
		}
	}

	public void CloseCleanPerformCPKListDelegate()
	{
		String btnName = m_CleanPerformCPKList.GetClickBtnName();

		switch(btnName)
		{
			case "DecideBtn":
				bool hasCheckFlg = false;
				foreach(var key in m_rhythmDLInfoTable.Keys)
				{
					RhythmDLInfo rhythmDLInfo = m_rhythmDLInfoTable.Get<RhythmDLInfo>(key.ToString());

					if(rhythmDLInfo.isCheck)
					{
						hasCheckFlg = true;
						break;
					}
				}

				// Decide with nothing checked closes like Cancel, without deleting anything or
				// rebooting.
				if(!hasCheckFlg)
				{
					m_TitleDialogBase.SetActive(false);
					break;
				}

				CleanCheckPerformCPK();

				// イベント情報
				EventDataAccessor.Utill.ClearTemporaryData();
				//リズムデータクリア
				Rhythm.RhythmRamData.Destroy();

				// 再度データをダウンロードしにいく
				string title = "曲目資料完成";
				string message = "曲目資料完成。\n將重新啟動程式。";
				SystemDialogController.GetInstance().Open(title, message);

				SystemDialogController.GetInstance().SetBtn("OK", ()=>{
					MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
				});

				m_TitleDialogBase.SetActive(false);
				break;
			case "CancelBtn":
			case "CloseBtn":
				m_TitleDialogBase.SetActive(false);
				break;
		}

		// Reached on every path through the switch, ending the guard set by
		// OnClickCleanPerformCPK.
		m_isDecide = false;
	}

	/// <summary>
	/// For each checked group, every installed version file is deleted, whatever its
	/// download_stage, and the group's row is destroyed.
	/// </summary>
	private void CleanCheckPerformCPK()
	{
		foreach(var key in m_rhythmDLInfoTable.Keys)
		{
			RhythmDLInfo rhythmDLInfo = m_rhythmDLInfoTable.Get<RhythmDLInfo>(key.ToString());

			if( !rhythmDLInfo.isCheck ) continue;

			foreach(string version in rhythmDLInfo.version)
			{
				Debug.Log("Delete Perform CPK : " + version);

				string path = CriWare.installTargetPath + "/" + version;
				File.Delete(path);
			}

			GameObject.Destroy(rhythmDLInfo.obj);
		}
	}

	/// <summary>
	/// 引き継ぎ発行ボタン押下時
	/// </summary>
	public void OnClickTakeover()
	{
		// Available only in MAIN; unlike the cache dialogs, it does not test or set m_isDecide.
		if( m_step != STEP.MAIN ) return;

		m_TitleDialogBase.SetActive(true);
		m_TakeoverSelect.Open(CloseTakeoverSelectDelegate);
	}

	public void CloseTakeoverSelectDelegate()
	{
		String btnName = m_TakeoverSelect.GetClickBtnName();

		switch( btnName )
		{
			case "IssueBtn":
				// Without a stored TAKEOVER_DATA_TIME, new credentials are requested and the
				// coroutine shows them. Otherwise the stored ID, password and time are read, and
				// any exception falls back to the same request.
				if ( !PlayerPrefs.HasKey("TAKEOVER_DATA_TIME") ){
					MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData(true, true);
					StartCoroutine(WaitForTakeOverIssue());
				}else{
					try
					{
						takeover_id = PlayerPrefs.GetString("TAKEOVER_DATA_ID");
						takeover_pass = PlayerPrefs.GetString("TAKEOVER_DATA_PASS");
						takeover_time = PlayerPrefs.GetString("TAKEOVER_DATA_TIME");
					}
					catch (Exception e)
					{
						Debug.Log("Takeover pref get:"+e);
						MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData(true, true);
						StartCoroutine(WaitForTakeOverIssue());
						break;
					}
					OpenTakeoverIssue();
				}
				break;
			case "InputBtn":
				m_TakeoverInput.Open(CloseTakeoverInputDelegate);
				break;
			case "CancelBtn":
				m_TitleDialogBase.SetActive(false);
				break;
			case "CloseBtn":
				m_TitleDialogBase.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// Credentials currently shown, filled from PlayerPrefs or the server response; the time is a
	/// string of milliseconds.
	/// </summary>
	private string takeover_id = String.Empty;
	private string takeover_pass = String.Empty;
	private string takeover_time = String.Empty;

	/// <summary>
	/// Waits until no request is pending. A null playerTakeOver closes the backdrop. Otherwise the
	/// three values are cached and saved; a save failure is only logged, and the issue dialog still
	/// opens.
	/// </summary>
	public IEnumerator WaitForTakeOverIssue()
	{
		// APIを実行中であれば、待つ
		yield return MonoSingleton<RequestManager>.GetInstance().WaitForRequesting(this);

		if ( Singleton<UserStatus>.GetInstance().playerTakeOver != null ){

			takeover_id = Singleton<UserStatus>.GetInstance().playerTakeOver.takeOverId;
			takeover_pass = Singleton<UserStatus>.GetInstance().playerTakeOver.password;
			takeover_time = Singleton<UserStatus>.GetInstance().playerTakeOver.validTime.ToString();

			try
			{
				PlayerPrefs.SetString("TAKEOVER_DATA_ID", takeover_id);
				PlayerPrefs.SetString("TAKEOVER_DATA_PASS", takeover_pass);
				PlayerPrefs.SetString("TAKEOVER_DATA_TIME", takeover_time);
				PlayerPrefs.Save();
			}
			catch (Exception e)
			{
				Debug.Log("Takeover pref set-save:"+e);
			}

			OpenTakeoverIssue();
		}else{
			m_TitleDialogBase.SetActive(false);
		}
	}

	private void OpenTakeoverIssue()
	{
		m_TakeoverIssue.Open(CloseTakeoverIssueDelegate);

		String id = takeover_id;
		String password = takeover_pass;
		String time = takeover_time;
		// サーバーから来るtimeはミリ秒なので1000で割る

		UInt64 takeOverTime = Convert.ToUInt64( time );
		bool isTakeOverTimeOver = false;
		if( Singleton<UserStatus>.GetInstance().playerBasic != null )
		{
			// Server now is in seconds, so it is scaled to milliseconds. For example, now 5000 s
			// becomes 5,000,000 ms, and a stored time of 4,999,000 counts as expired. Without
			// playerBasic, the credentials are never marked expired.
			UInt64 NowserverTime = (UInt64)Singleton<UserStatus>.GetInstance().playerBasic.now() * 1000;

			if( NowserverTime >= takeOverTime )
			{
				isTakeOverTimeOver = true;
			}
		}
		// Divided back to seconds for display; the cast keeps the value within int range.
		DateTime date = Utility.UnixTime2LocalDateTime((int)(takeOverTime / 1000));

		m_TakeoverIssue.transform.FindChild("InfoDialogBase/IDTextBase/Label").GetComponent<UILabel>().text = id;
		m_TakeoverIssue.transform.FindChild("InfoDialogBase/PassTextBase/Label").GetComponent<UILabel>().text = password;

		// Date parts are joined without zero padding, so minute 5 is shown as 5.
		string str_date = date.Year + "年" + date.Month + "月" + date.Day + "日" + date.Hour + "時" + date.Minute + "分";

		string msgString;
		// NGUI colour tags colour the text: an expired time shows a red notice, otherwise black
		// text with the date in red, closed by [-].
		if( isTakeOverTimeOver == true )
		{
			msgString = "[ff0000]已超過有效期限，請重新發行";
			m_TakeoverIssue.transform.FindChild("InfoDialogBase/MsgLabel").GetComponent<UILabel>().text = msgString;
		}
		else
		{
			msgString = "[000000]有效期限 [ff0000]" + str_date + "[-] 為止";
			m_TakeoverIssue.transform.FindChild("InfoDialogBase/MsgLabel").GetComponent<UILabel>().text = msgString;
		}
	}

	public void OnClickCopyID()
	{
		// Copies the cached value, which is the one shown in the issue dialog.
		CopyClipBoardPlugin.SetClipBoard( takeover_id );
	}

	public void OnClickCopyPASS()
	{
		CopyClipBoardPlugin.SetClipBoard( takeover_pass );
	}

	public void CloseTakeoverIssueDelegate()
	{
		String btnName = m_TakeoverIssue.GetClickBtnName();

		switch( btnName )
		{
			// Retry deletes all three stored keys so the new response replaces them, then requests
			// new credentials. Any other button closes the backdrop.
			case "RetryBtn":
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_TIME");
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_ID");
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_PASS");
				MonoSingleton<RequestManager>.GetInstance().RequestGetTakeOverData(true, true);
				StartCoroutine(WaitForTakeOverIssue());
				break;
			default:
				m_TitleDialogBase.SetActive(false);
				break;
		}
	}

	/// <summary>
	/// 引き継ぎ入力ボタン押下時
	/// </summary>
	public void OnClickTakeoverInput()
	{
		// Only in MAIN, like the issue button.
		if( m_step != STEP.MAIN ) return;

		m_TitleDialogBase.SetActive(true);
		m_TakeoverInput.Open(CloseTakeoverInputDelegate);
	}

	public void CloseTakeoverInputDelegate()
	{
		String btnName = m_TakeoverInput.GetClickBtnName();

		switch( btnName )
		{
			case "DecideBtn":
				TakeoverInput();
				break;
			case "CancelBtn":
			case "CloseBtn":
				m_TitleDialogBase.SetActive(false);
				break;
		}
	}

	private void TakeoverInput()
	{
		String id = m_TakeoverInput.transform.FindChild("InfoDialogBase/IDInput").GetComponent<UIInput>().value;
		String password = m_TakeoverInput.transform.FindChild("InfoDialogBase/PassInput").GetComponent<UIInput>().value;

		// An empty ID or password reopens the input dialog without sending a request.
		if( id == String.Empty || password == String.Empty )
		{
			m_TakeoverInput.Open(CloseTakeoverInputDelegate);
		}
		else
		{
			// The static error flag is cleared before each request so that only SetTakeOverError
			// during this request marks it as failed.
			m_bTakeOverError = false;
			MonoSingleton<RequestManager>.GetInstance().RequestOrderTakeOverUser(id, password, true, true);

			StartCoroutine(WaitForTakeOverInput());
		}
	}

	/// <summary>
	/// Static so request handling can flag a failure through SetTakeOverError without an instance.
	/// </summary>
	private static bool m_bTakeOverError = false;
	public static void SetTakeOverError() { m_bTakeOverError = true; }
	public IEnumerator WaitForTakeOverInput()
	{
		// APIを実行中であれば、待つ
		yield return MonoSingleton<RequestManager>.GetInstance().WaitForRequesting(this);

		// On error the input dialog reopens. On success the stored time key is removed, so the
		// next issue fetches fresh credentials.
		if( m_bTakeOverError )
		{
			m_TakeoverInput.Open(CloseTakeoverInputDelegate);
		}
		else
		{
			PlayerPrefs.DeleteKey("TAKEOVER_DATA_TIME");
			m_TakeoverFinish.Open(CloseTakeoverFinishDelegate);
		}
	}

	public void CloseTakeoverFinishDelegate()
	{
		String btnName = m_TakeoverFinish.GetClickBtnName();

		switch( btnName )
		{
			// Both buttons hand control to SetSceneBoot; other button names do nothing.
			case "DecideBtn":
			case "CloseBtn":
				// シーンブートを実行
				MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
				break;
		}
	}

	// メイン終了
	public void SetMainEnd()
	{
		// Called when the bind step reports that a download is needed. The step changes before the
		// fade, and m_isDecide stays true until EventSetDownloadDisp runs.
		m_step = STEP.DATA_DOWNLOAD;
		m_stepTime = 0.0f;
		m_isDecide = true;
		if( m_goMain.activeSelf )
		{
			EventDelegate ev = new EventDelegate();
			// The fade callback is bound by method name, so renaming EventSetDownloadDisp breaks
			// this link.
			ev.Set( this, "EventSetDownloadDisp" );
			SetFadeOut( m_goMain, ev, 0.5f );
		}
		else
		{
			EventSetDownloadDisp();
		}
	}

	// ダウンロードウィンドウ表示
	public void EventSetDownloadDisp()
	{
		// Hides the title and background, then fades the download window in over 0.5 s.
		m_goMain.SetActive(false);
		m_goBg.SetActive(false);
		m_isDecide = false;

		m_downloadDisp.gameObject.SetActive(true);
		SetFadeIn(m_downloadDisp.gameObject, null, 0.5f);
	}

	// ダウンロードウィンドウのダウンロード開始
	public void EventOnStartDownload()
	{
		// Uses the same MAIN007 rule as the Update steps to choose the TUTORIAL or COMMON list.
		if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)){
			// これだと大きすぎるので分割
			AdxFileManager.GetInstance(true).StartDownLoadCpkListMaster(AdxFileManager.STAGE.TUTORIAL);

		}else{
			// これだと大きすぎるので分割
			AdxFileManager.GetInstance(true).StartDownLoadCpkListMaster(AdxFileManager.STAGE.COMMON);
			
		}
	}

	// ダウンロードウィンドウのダウンロード完了
	public void EventOnFinishDownload()
	{
		// Binds the stage just downloaded; DATA_DOWNLOAD_END then waits for IsBindCpkFileAll.
		if(!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007)){
			// サーバーからデータを取ってきて格納
			AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.TUTORIAL);
		}else{
			//	大きいので分割
			AdxFileManager.GetInstance(true).BindCpkListMaster(AdxFileManager.STAGE.COMMON);
		}
	}

	// ダウンロードウィンドウのリトライ選択
	public void EventOnRetryDownload()
	{
		// ダウンロードしなおす
		AdxFileManager.GetInstance(true).RetryInstallCpkFileAll();
	}

	// ダウンロードウィンドウのキャンセル選択
	public void EventOnCancelDownload()
	{
		// Cancelling the download hands control to SetSceneBoot instead of continuing the title
		// flow.
		MonoSingleton<RequestManager>.GetInstance().SetSceneBoot();
	}

	// ダウンロード終了
	public void SetDownloadEnd()
	{
		// END is only a holding step during the 0.2 s fade; EventSetActiveFalse then moves on to
		// END_WAIT_REQUEST.
		m_step = STEP.END;
		m_stepTime = 0.0f;
		m_isDecide = true;

		{
			EventDelegate ev = new EventDelegate();
			ev.Set( this, "EventSetActiveFalse" );
			SetFadeOut( m_downloadDisp.gameObject, ev, 0.2f );
		}
	}


	// 通信が不要な場合
	public void SetEnd()
	{
		// The no-download path; if the main title is inactive, as on the skip path from Start, the
		// step moves on at once without a fade.
		m_goMainNewuserTop.SetActive(false);
		m_goMainTop.SetActive(false);

		m_step = STEP.END;
		m_stepTime = 0.0f;
		m_isDecide = true;

		if( m_goMain.activeSelf )
		{
			EventDelegate ev = new EventDelegate();
			ev.Set( this, "EventSetActiveFalse" );
			SetFadeOut( m_goMain, ev, 0.5f );
		}
		else
		{
			EventSetActiveFalse();
		}
	}

	public void EventSetActiveFalse()
	{
		// Fade-out callback for both SetDownloadEnd and SetEnd; it starts the final request batch
		// on the next Update.
		m_step = STEP.END_WAIT_REQUEST;
		m_stepTime = 0.0f;
		m_isDecide = false;
	}


	// 接続中ダイアログ
	private void SetDispConnect()
	{
		// The indicator shows while any request is pending, except during LOGO and while the main
		// animation is playing in MAIN. It is toggled only when its state changes.
		if( MonoSingleton<RequestManager>.GetInstance().GetIsRequesting() && m_step != STEP.LOGO && (m_step != STEP.MAIN || !m_MainAnim.isPlaying) )
		{
			if( !m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(true);
			}
		}
		else
		{
			if( m_goConnect.activeSelf )
			{
				m_goConnect.SetActive(false);
			}
		}
	}

	public void OnClickInformWarnDialogOK()
	{
		m_informWarnCommonDialogCtrl.Close();
	}

	public void OnClickInformWarnDialogCheckBoxClick()
	{
		// Toggles the flag and repaints the box so its colour always matches the state.
		m_informWarnCommonDialogCheck = (m_informWarnCommonDialogCheck == false);
		SetInformWarnDialogCheckBoxClickColor();
	}

	private void SetInformWarnDialog()
	{
		// The warning data is checked again because it may have changed between SetSkipMain and
		// this step; without it, the flow goes straight to the download request.
		if (Singleton<UserStatus>.GetInstance() != null
		&& Singleton<UserStatus>.GetInstance().playerBasic != null
		&& Singleton<UserStatus>.GetInstance().playerBasic.warnData != null)
		{
			UILabel title = m_informWarnCommonDialogCtrl.transform.Find("DialogPanel/InfoDialogBase/TitleLabel").GetComponent<UILabel>();

			UILabel message = m_informWarnCommonDialogCtrl.transform.Find("DialogPanel/InfoDialogBase/MsgLabel").GetComponent<UILabel>();

			title.text = Singleton<UserStatus>.GetInstance().playerBasic.warnData.titleh;
			message.text = Singleton<UserStatus>.GetInstance().playerBasic.warnData.message;

			// Each opening starts unchecked, whatever was chosen on an earlier opening.
			m_informWarnCommonDialogCheck = false;
			SetInformWarnDialogCheckBoxClickColor();

			m_informWarnCommonDialogCtrl.Open(informWarnDialogCloseCallBack);
			m_step = STEP.INFROMATION_WARN_DIALOG;
		}
		else
		{
			SetDownLoadRequest();
		}
	}

	void SetInformWarnDialogCheckBoxClickColor()
	{
		UISprite checkBox = m_informWarnCommonDialogCtrl.transform.Find("DialogPanel/InfoDialogBase/CheckBoxBtn/ButtonImage").GetComponent<UISprite>();

		// Grey (0.82) means unchecked; the coloured tint means checked.
		if (m_informWarnCommonDialogCheck)
		{
			checkBox.color = new Color(0.925f,0.33f,0.61f);
		}
		else
		{
			checkBox.color = new Color(0.82f, 0.82f, 0.82f);
		}
	}

	/**
     * ダイアログを閉じた時の処理
     */
	void informWarnDialogCloseCallBack()
	{
		// The receipt is sent only when the box is checked; either way, INFROMATION_WARN_SEND
		// waits for any pending request before starting the download.
		if (m_informWarnCommonDialogCheck)
		{
			MonoSingleton<RequestManager>.GetInstance().RequestOrderInformWarnRecived(Singleton<UserStatus>.GetInstance().playerBasic.warnData.id, false, true,true);
		}
		m_step = STEP.INFROMATION_WARN_SEND;
	}

	/// <summary>
	/// Steps Update switches on; Awake starts at NO, and the callbacks above move between the later
	/// steps.
	/// </summary>
	enum STEP
	{
		NO,
		LOGO, // ロゴ表示中
		MAIN, // メイン表示中
		INFROMATION_WARN_CHECK, // インフォメーション警告表示情報チェック
		INFROMATION_WARN_DIALOG, // インフォメーション警告表示ダイアログ
		INFROMATION_WARN_SEND, // インフォメーション警告送信処理
		DATA_DOWNLOAD_WAIT_REQUEST, // 初期通信終了しダウンロード開始待ち  ダウンロード判定をキャッシュチェックで行う
		DATA_DOWNLOAD_WAIT_EXIST, // CPKファイルが配信されているかをAPI通信中
		DATA_DOWNLOAD_WAIT_BIND, // CPKファイルのダウンロード状態を確認
		DATA_DOWNLOAD, // データダウンロード終了待ち
		DATA_DOWNLOAD_END, // バインド完了待ち
		END_WAIT_REQUEST, // 各情報取得リクエスト開始
		END_WAIT_REQUEST_END, // 各情報取得リクエスト終了待ち
		END, // 終了処理
		MAX,
	}
}
