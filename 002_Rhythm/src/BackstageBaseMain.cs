/*
 * Runs a three-door backstage screen: Awake wires up scene components, places character models
 * behind the doors and enables or disables the doors before fading in. Tapping a door sends it
 * through OnClickDoor, a short timed wait and SettingIdol, which opens the door, shows that
 * character's heart gauge and parses a tagged line of dialogue into display text. Tapping the same
 * door again either fades straight to the "GiftMain" scene or first checks tension through
 * DecideRoom and a confirmation dialog. When one tutorial step is done and the next is not, the
 * screen instead runs a scripted walkthrough driven by a touch panel and a step counter.
 * m_backstageCtrlParam.tgtId carries the open door between these calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class BackstageBaseMain : SystemCtrlBase
{
	private const string KEY_BACKSTAGE_IS_PLAY_TUTORIAL = "key_backstage_is_play_tutorial";
	// コントローラ
	private BackstageController m_controller;
	// 共通メニュー表示
	private MenuCommonDisp	m_menuCommonDisp;


	// 設定
	public const int	BACKSTAGE_IDOL_MAX = 3;

	// チュートリアル
	private CharaMsgWndCtrl				m_charaMsgWndCtrl;
	/// <summary>
	/// Working queue of tutorial lines; ShowMessage shows the front entry and then removes it.
	/// </summary>
	private List<string>				m_tutorialMessageList;
	private Transform					m_attentionArrow;
	private TUTORIAL_STEP				m_step;
	/// <summary>
	/// Lines are shown in this order, one per ShowMessage call: the first from InitTutorial, the
	/// second on step MSG_SHOW_1, the third from SettingIdol after the first door opens, and the
	/// last two on MSG_SHOW_2 and MSG_SHOW_3.
	/// </summary>
	private string[] TutorialMessageList =
	{
		// 1
		"[chara:1][face:2][black]這裡是能跟我們主要角色七個人互動的[red]休息室[black]喔。[wait:30][br][black]現在為你說明休息室的使用方法！[wait:30][br]",
		// 2
		"[chara:1][face:1][black]在休息室贈送[red]探訪禮物[black]就可以提升[red]張力[black]。[wait:30][br][black]試著敲敲門看看誰會出來吧。[wait:30][br]",
		// 3
		"[chara:1][face:1][black]敲門後[red]七名角色之中的某一個人[black]會來應門！[wait:30][br][red]再點一次相同的地方[black]角色就會讓你進入房間囉。[wait:30][br]",
        // 4
        "[chara:1][face:1][black]基本上休息室[red]1天只能進去5次[black]，[wait:30][br][black]這次就不算在5次內了。[wait:30][br]",
        // 5
        "[chara:1][face:1][black]敲敲看其他門，可以確認有誰在，[wait:30][br][black]這次就點選伊織試試看吧！[wait:30][br]",
	};

	// ドアアニメ
	private NGUISpriteAnimation[]	m_doorAnim;

	// ハートゲージ
	private HeartGageCtrl	m_heartGage;

	// メニュー
	private BackstageMenuBaseMain	m_menu;

	// エフェクトキー
	private float					m_time;
	/// <summary>
	/// One fade effect per door, indexed by door number like m_doorAnim, flashed by SettingIdol
	/// when that door opens.
	/// </summary>
	private TweenAlphaDisp[]		m_idolEfTwAlphaDisp;

	// チュートリアル
	private bool		m_isTutorial;
	private GameObject	m_effectObject;

	// メッセージ解析位置
	private int				m_msgCnt;

	// アイドル
	private GameObject[]	m_idolModel;
	/// <summary>
	/// Indexed by door number; MsgScriptWork's [face] tag writes to the entry for the target door,
	/// so that entry must exist before any dialogue for that door is parsed.
	/// </summary>
	private IdolFaceCtrl[]	m_idolFaceCtrl;

	// チュートリアル用タッチパネル
	private UIEventTrigger	m_eventTrigger;

	// アイテム使用ダイアログ
	private ItemUseDialogCtrl	m_itemUseDialogCtrl;

	// 楽屋パラメータ
	private BackstageCtrlParam	m_backstageCtrlParam;
	//---------------------------------------------
	// Awake

	/// <summary>
	/// 初期化
	/// </summary>
	private void Awake()
	{
		// The common menu display is taken from the controller and used both here and by the
		// tutorial setup.
		m_controller = Controller<BackstageController>();
		m_menuCommonDisp = m_controller.MenuCommonDisp;

		// Built from the user's gift character list; its first three entries become the characters
		// behind doors 0 to 2.
		m_backstageCtrlParam = new BackstageCtrlParam(Singleton<UserStatus>.GetInstance().giftCharList);
    
		SearchBasicComponent(false);

		m_eventTrigger = base.transform.SafeFind("MainPanel/BackstageMain/Tutorial/TouchEventPanel").GetSafeComponent<UIEventTrigger>();

		// ドアのアニメ取得
		m_doorAnim = new NGUISpriteAnimation[3];
		// Each door button's "Background" child holds the sprite animation that SettingIdol and
		// OnClickDoor play as "Open" and "Close".
		m_doorAnim[0] = AccessComponent<UIButton>("Door_0").transform.SafeFind("Background").GetSafeComponent<NGUISpriteAnimation>();
		m_doorAnim[1] = AccessComponent<UIButton>("Door_1").transform.SafeFind("Background").GetSafeComponent<NGUISpriteAnimation>();
		m_doorAnim[2] = AccessComponent<UIButton>("Door_2").transform.SafeFind("Background").GetSafeComponent<NGUISpriteAnimation>();
		// ハートゲージ取得
		m_heartGage = base.transform.SafeFind("MainPanel/BackstageMain/HeartGage").GetSafeComponent<HeartGageCtrl>();

		// メニュー
		m_menu = base.transform.SafeFind("MainPanel/BackstageMenuBase").GetSafeComponent<BackstageMenuBaseMain>();
		// The menu is set up here, before SettingOpen or SettingClose below call into it.
		m_menu.Setting();

		// エフェクトオブジェクト
		m_effectObject = m_menu.transform.SafeFind("RightAnchor/PresentNumBase/Particle").gameObject;

		m_idolEfTwAlphaDisp = new TweenAlphaDisp[3];

		m_idolEfTwAlphaDisp[0] = AccessComponent<UIButton>("Door_0").transform.SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		m_idolEfTwAlphaDisp[1] = AccessComponent<UIButton>("Door_1").transform.SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		m_idolEfTwAlphaDisp[2] = AccessComponent<UIButton>("Door_2").transform.SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();

		// アイドルテクスチャ初期化
		m_idolModel = new GameObject[3];
		m_idolFaceCtrl = new IdolFaceCtrl[3];
    
		// 使用ダイアログ
		m_itemUseDialogCtrl = base.transform.SafeFind("MainPanel/ItemUseDialog").GetSafeComponent<ItemUseDialogCtrl>();

		// チュートリアル判定
		m_isTutorial = false;
		// The tutorial runs only when MAIN007 is complete and MAIN008 is not; in every other case
		// the normal screen is built.
		if( Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain( PlayerData.TutorialMainID.MAIN007 ) && !Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain( PlayerData.TutorialMainID.MAIN008 ) )
		{
			m_isTutorial = true;
		}

		// The tutorial branch places no character models here; InitTutorial later creates the one
		// behind door 1.
		if (m_isTutorial)
		{
			m_menuCommonDisp.SetBingoCheckBtnInvalid(false);

			// 部屋テクスチャ
			for( int i = 0; i < m_idolModel.Length; i++ )
			{
				// Tutorial rooms get only their background texture, and the light-off overlays are
				// hidden so every room looks lit.
				Transform tgt = base.transform.SafeFind("BackgroundPanel/Backstage/Room_" + i.ToString());
				UITexture uitex = tgt.SafeFind("Room").GetSafeComponent<UITexture>();
				new TextureAssetCallBack( ref uitex, "theatre_bs_heaven2" );
			}

			for (int i=0; i<3; ++i)
			{
				AccessComponent<UISprite>("LightOff_" + i.ToString()).gameObject.SetActive(false);
			}
		}
		else
		{
			for( int i = 0; i < m_idolModel.Length; i++ )
			{
				Transform tgt = base.transform.SafeFind("BackgroundPanel/Backstage/Room_" + i.ToString());

				// アイドル表示
				{
					// The prefab path comes from the character id assigned to this door; the
					// object is named after the path's third '/'-separated segment, so each path
					// needs at least three segments.
					GameObject	prefab = (GameObject)Resources.Load( IdolCtrl.idolResourcePath[ m_backstageCtrlParam.idolSet[i] ] );
					m_idolModel[i] = (GameObject)Instantiate(prefab);
					m_idolModel[i].transform.name = IdolCtrl.idolResourcePath[ m_backstageCtrlParam.idolSet[i] ].Split('/')[2];
					m_idolModel[i].transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(m_backstageCtrlParam.idolSet[i], string.Empty);
					m_idolModel[i].transform.parent			= tgt;
					// Each model sits under its room transform, 75 units below the room origin, at
					// unit scale with no rotation.
					m_idolModel[i].transform.localPosition	= new Vector3( 0.0f, -75.0f, 0.0f );
					m_idolModel[i].transform.localScale		= Vector3.one;
					m_idolModel[i].transform.localRotation	= Quaternion.Euler( new Vector3( 0.0f, 0.0f, 0.0f ) );
					m_idolFaceCtrl[i]						= m_idolModel[i].transform.gameObject.AddComponent<IdolFaceCtrl>();
				}
				UITexture uitex = tgt.SafeFind("Room").GetSafeComponent<UITexture>();
				new TextureAssetCallBack( ref uitex, "theatre_bs_heaven2" );
			}

			// チュートリアルでなく、かつ訪問可能
			if( Singleton<UserStatus>.GetInstance().playerState.giftSendNum > 0 )
			{
				// Doors open only when giftSendNum is above zero; at zero they stay disabled with
				// the light-off overlays shown.
				SettingOpen();
			}
			else
			{
				SettingClose();
			}
		}

		// Both branches end with a half-second fade-in from white; the tutorial and mission-clear
		// handling waits for OnFinishedFadeIn.
		BeginGuardFadeIn( 0.5f, Color.white, new EventDelegate.Callback( OnFinishedFadeIn ) );
	}

	/// <summary>
	/// Enables all three doors and hides their light-off overlays; also used by OpenBackStage after
	/// a visit-count recovery.
	/// </summary>
	private void SettingOpen()
	{
		for( int i = 0; i < 3; i++ )
		{
			ActiveDoorButton("Door_" + i.ToString(), true);
			AccessComponent<UISprite>("LightOff_" + i.ToString()).gameObject.SetActive(false);
		}

		m_menu.SettingOpen();
	}

	/// <summary>
	/// Disables all three doors and shows their light-off overlays, for when no visits remain.
	/// </summary>
	private void SettingClose()
	{
		for( int i = 0; i < 3; i++ )
		{
			ActiveDoorButton("Door_" + i.ToString(), false);
			AccessComponent<UISprite>("LightOff_" + i.ToString()).gameObject.SetActive(true);
		}

		m_menu.SettingClose();
	}

	//---------------------------------------------
	// フェードイン

	/// <summary>
	/// フェードイン完了
	/// </summary>
	private void OnFinishedFadeIn()
	{
		m_controller.StartMenuCommonDisp( true );

		if( m_isTutorial )
		{
			// InitTutorial is passed as the task's init step, so the tutorial setup starts only
			// after the fade-in.
			AddTask( UpdateTutorial, InitTutorial, TermTutorial );
		}
        else if( Singleton<UserStatus>.GetInstance().giftResult != null &&
                Singleton<UserStatus>.GetInstance().giftResult.isMissionClear )
        {
            // The flag is cleared before the bingo info is set, so a later fade-in does not act on
            // the same result twice.
            Singleton<UserStatus>.GetInstance().giftResult.isMissionClear = false;
            Singleton<UserStatus>.GetInstance().SetMenuSdInfo( MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo(
				CharacterData.ID.MAX
			) );
        }
	}

	private void ShowMessage()
	{
		// Returns quietly once all five tutorial lines have been used.
		if (m_tutorialMessageList.Count <= 0)
		{
			return;
		}

		DORVELIOCmnLib.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);

		m_charaMsgWndCtrl.Open(m_tutorialMessageList[0]);

		// Removing the shown line lets the next call show the following one.
		m_tutorialMessageList.RemoveAt(0);
	}

	/// <summary>
	/// Switches off both the UIButton and its BoxCollider, so a disabled door neither changes
	/// appearance nor receives taps.
	/// </summary>
	private void ActiveDoorButton(string name_, bool isActive_)
	{
		AccessComponent<UIButton>(name_).enabled = isActive_;
		var	bcol = AccessComponent<UIButton>(name_).transform.GetComponent<BoxCollider>();
		bcol.enabled = isActive_;
	}

	//---------------------------------------------
	// チュートリアル
	private bool InitTutorial( object value_ )
	{
		// Hides the jewel shop and function buttons during the tutorial and shows the tutorial
		// layer holding the message window, arrow and touch panel.
		m_isTutorial = true;
		m_menuCommonDisp.JewelShopBtnActive( false );
		m_menuCommonDisp.SetFuncBtnActive( false );

		// チュートリアル用UI出す
		var	trans		= base.transform.SafeFind("MainPanel/BackstageMain/Tutorial");
		trans.gameObject.SetActive(true);
	
		m_charaMsgWndCtrl = base.transform.SafeFind("MainPanel/BackstageMain/Tutorial/CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback(OnDispFinishedText);

		m_attentionArrow = base.transform.SafeFind("MainPanel/BackstageMain/Tutorial/AttentionArrow");
		
		// 誰かわからない方のアイドル
		Transform idolTrans = base.transform.SafeFind("BackgroundPanel/Backstage/Room_1");
		idolTrans.parent.gameObject.SetActive(true);
		// Door 1 is forced to character id 2, so SettingIdol and GetTgtIdolId resolve that door to
		// this character.
		m_backstageCtrlParam.idolSet[ 1 ] = 2;
		GameObject prefab = (GameObject)Resources.Load(IdolCtrl.idolResourcePath[2]);
		m_idolModel[1] = (GameObject)Instantiate(prefab);
		m_idolModel[1].transform.name = IdolCtrl.idolResourcePath[2].Split('/')[2];
		m_idolModel[1].transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(2, string.Empty);
		m_idolModel[1].transform.parent = idolTrans;
		m_idolModel[1].transform.localPosition = new Vector3(0.0f, -75.0f, 0.0f);
		m_idolModel[1].transform.localScale = Vector3.one;
		m_idolModel[1].transform.localRotation = Quaternion.Euler(new Vector3(0.0f, 0.0f, 0.0f));
		m_idolFaceCtrl[1] = m_idolModel[1].transform.gameObject.AddComponent<IdolFaceCtrl>();

		// 専用のボタン処理にする
		EventDelegate.Set(this.AccessComponent<UIButton>("Door_1").onClick, OnClickDoor );

		// メッセージリスト作成
		m_tutorialMessageList = new List<string>();
		// Copies the message array into a fresh list, so the tutorial can be consumed without
		// changing the array.
		for (int i=0; i<TutorialMessageList.Length; ++i)
		{
			m_tutorialMessageList.Add(TutorialMessageList[i]);
		}
		
		ShowMessage();

		// Step starts at MSG_SHOW_0 because the first line is already on screen; each later tap
		// moves one step forward.
		m_step = TUTORIAL_STEP.MSG_SHOW_0;

		return true;
	}

	/// <summary>
	/// Handler for the tutorial touch panel. A tap while text is still being revealed only
	/// completes the text; otherwise it advances m_step by one and acts on the new step.
	/// </summary>
	public void OnClickTouchEventPanel()
	{
		if (!m_charaMsgWndCtrl.IsDispFinished())
		{
			// 文章表示中
			DORVELIOCmnLib.GetInstance().PlaySE("yt_01", AdxSoundManager.CueSheetType.COMMON_SE);
			m_charaMsgWndCtrl.SetDispAllMes();
			return;
		}

		// Relies on TUTORIAL_STEP's declaration order; reordering the enum changes the tutorial
		// sequence.
		++m_step;

		switch (m_step)
		{
		case TUTORIAL_STEP.MSG_SHOW_1:
			ShowMessage();
			break;

		// Points the player at door 1 and hides the touch panel, so the next input must be a door
		// tap, which OnClickDoor handles.
		case TUTORIAL_STEP.ATTENTION_DOOR:
			m_attentionArrow.gameObject.SetActive(true);
			DORVELIOCmnLib.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE);
			ActiveDoorButton("Door_1", true);
			m_eventTrigger.gameObject.SetActive(false);
			break;

		case TUTORIAL_STEP.MSG_SHOW_2:
		case TUTORIAL_STEP.MSG_SHOW_3:
			ShowMessage();
			break;

        // After the last line, door 1 is offered again; since tgtId is already 1, this second tap
        // takes the tutorial branch in OnClickDoor and leaves for the gift scene.
        case TUTORIAL_STEP.PLAY_WAIT_IN:
            m_attentionArrow.gameObject.SetActive(true);
            DORVELIOCmnLib.GetInstance().PlaySE("yt_79", AdxSoundManager.CueSheetType.COMMON_SE);
            ActiveDoorButton("Door_1", true);
            m_eventTrigger.gameObject.SetActive(false);
            break;
		}
	}

	public void OnDispFinishedText()
	{
		
	}

	/// <summary>
	/// The tutorial task's update and term steps do nothing and return true; the tutorial is driven
	/// by the touch panel and door handlers instead.
	/// </summary>
	private bool UpdateTutorial( object value_ )
	{
		return true;
	}

	private bool TermTutorial( object value_ )
	{
		return true;
	}

	//---------------------------------------------
	// ドアボタン

	/// <summary>
	/// 決定演出
	/// </summary>
	private void DecideRoom()
	{
		// Closes the tension dialog if it is open, shows a guard mask, updates the gift count
		// display, then starts a one-second countdown handled by UpdateWaitEffect.
		this.DialogBuilder().Close();
		DispGuardMaskLayer(true, 1.0f / 255.0f);
        m_menu.DispDecPresentNum();

		m_effectObject.SetActive(true);
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE);
		m_time = 1.0f;

		AddTask( UpdateWaitEffect, null, null );
	}

	/// <summary>
	/// 決定演出
	/// </summary>
	private bool UpdateWaitEffect( object value_ )
	{
		// Returns false while the countdown lasts; once it reaches zero it removes the mask,
		// starts a one-second fade-out to OnFinishedFadeToGift and returns true.
		if( m_time > 0.0f )
		{
			m_time -= Time.deltaTime;
			return false;
		}

		DispGuardMaskLayer(false, 0.5f);
		BeginGuardFadeOut( 1.0f, Color.white, new EventDelegate.Callback( OnFinishedFadeToGift ) );

		return true;
	}

	/// <summary>
	/// ドア押談時コールバック
	/// </summary>
	public void OnClickDoor()
	{
		// All doors are disabled first, so no second tap can arrive during the door wait or the
		// dialog; SettingIdol or the cancel handler turns them back on.
		ActiveDoorButton("Door_0", false);
		ActiveDoorButton("Door_1", false);
		ActiveDoorButton("Door_2", false);
		var tgt	= UIButton.current.transform;

		// Door number comes from the tapped button's name, for example "Door_2" split on '_' gives
		// 2.
		int id	= int.Parse( tgt.name.Split('_')[1] );

		// Tapping the door that is already open means entering the room; tapping any other door
		// opens that one instead.
		if( m_backstageCtrlParam.tgtId == id )
		{
			// Tutorial entry skips the tension check and fades out directly.
			if (m_isTutorial)
			{
				MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE);
				BeginGuardFadeOut( 1.0f, Color.white, new EventDelegate.Callback( OnFinishedFadeToGift ) );
				return;
			}
			// Below the tension limit the visit goes ahead at once; at or above it a confirmation
			// dialog is shown first.
			if( Singleton<UserStatus>.GetInstance().playerState.tension < Singleton<UserStatus>.GetInstance().playerState.tensionLimit )
			{
				DecideRoom();
				return;
			}

			// All dialog parts are hidden first, then only the base, title, message and three
			// buttons are switched on and placed.
			this.DialogBuilder().PartsAllActive( false );
			this.DialogBuilder()
				.PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize( "DialogBaseSpr", new Vector2( 680, 320) )
				.PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel( "TitleBaseLabel", "張力量表已滿" ).ChangePos<UILabel>( "TitleBaseLabel", new Vector3( 0, 150, 0 ) )
				.PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel( "MessageBaseLabel", "就算贈送探訪禮物也無法增加張力量表了，\n確定要繼續嗎？" ).ChangePos<UILabel>( "MessageBaseLabel", new Vector3( 0, 50, 0 ) )
				.PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>( "DecideBtnBase", new Vector3( 205, -110, 0 ) )
				.PartsActive<UIButtonCustom>("CancelBtnBase", true).ChangePos<UIButtonCustom>( "CancelBtnBase", new Vector3( -205, -110, 0 ) )
				.PartsActive<UIButtonCustom>("CloseBtnBase", true).ChangePos<UIButtonCustom>( "CloseBtnBase", new Vector3( 327, 145, 0 ) )
				.Open( 0.0f );

			// Confirming runs DecideRoom; both Cancel and Close re-enable the doors without
			// leaving.
			EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, OnClickDlgBtnDecideTensionMaxDialog );
			EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, OnClickDlgBtnCancelTensionMaxDialog );
			EventDelegate.Set( this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, OnClickDlgBtnCancelTensionMaxDialog );

			return;
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_DOOR);
		// tgtId is -1 until a door has opened; otherwise the previously open door is closed, its
		// number sprite shown again and its gauge and text hidden.
		if( m_backstageCtrlParam.tgtId != -1 )
		{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CLOSE_DOOR);
			m_doorAnim[m_backstageCtrlParam.tgtId].PlayAnimationStrong("Close");
			AccessComponent<UISprite>("Num_" + m_backstageCtrlParam.tgtId.ToString()).gameObject.SetActive(true);
			m_heartGage.gameObject.SetActive(false);
			m_menu.HideText();
		}

		if (m_isTutorial)
		{
			m_attentionArrow.gameObject.SetActive(false);
		}

		// The new door is recorded before the wait, and SettingIdol reads it when the 0.5-second
		// countdown ends.
		m_backstageCtrlParam.tgtId = id;

		m_time = 0.5f;

		AddTask( UpdateWaitDoorSe, null, null );
	}

	private void OnClickDlgBtnDecideTensionMaxDialog()
	{
		DecideRoom();
	}

	/// <summary>
	/// Closes the dialog and re-enables all three doors; tgtId stays unchanged, so the same door
	/// stays open.
	/// </summary>
	private void OnClickDlgBtnCancelTensionMaxDialog()
	{
		this.DialogBuilder().Close();
		for( int i = 0; i < 3; i++ )
		{
			ActiveDoorButton("Door_" + i.ToString(), true);
		}
	}

	/// <summary>
	/// ドア開き待ち
	/// </summary>
	private bool UpdateWaitDoorSe( object value_ )
	{
		// Unlike UpdateWaitEffect, this subtracts before checking, then resets m_time to zero so
		// the shared countdown does not go negative.
		m_time -= Time.deltaTime;
		if( m_time > 0.0f )
		{
			return false;
		}

		m_time = 0.0f;
		SettingIdol();
		return true;
	}

	/// <summary>
	/// アイドル設定
	/// </summary>
	private void SettingIdol()
	{
		// Finds the user's record for the character behind the target door by matching characterId
		// against idolSet.
		CharacterData	userData	= null;

		for( int i = 0; i < Singleton<UserStatus>.GetInstance().characterList.Count; i++ )
		{
			if( Singleton<UserStatus>.GetInstance().characterList[i].characterId == m_backstageCtrlParam.idolSet[ m_backstageCtrlParam.tgtId ] )
			{
				userData	= Singleton<UserStatus>.GetInstance().characterList[i];
				break;
			}
		}

		// With no match nothing below runs, so the door buttons switched off in OnClickDoor stay
		// off.
		if( userData == null )
		{
			return;
		}

		ActiveDoorButton("Door_0", true);
		ActiveDoorButton("Door_1", true);
		ActiveDoorButton("Door_2", true);


		m_doorAnim[m_backstageCtrlParam.tgtId].PlayAnimationStrong( "Open" );
		AccessComponent<UISprite>("Num_" + m_backstageCtrlParam.tgtId.ToString()).gameObject.SetActive(false);


		int	id = m_backstageCtrlParam.GetTgtIdolId();

		// ハート（Lv＋経験値ゲージ）
		{
			// A zero maximum is replaced by 100 in the record itself, so the ratio below always
			// has a nonzero divisor.
			if( userData.lovelyExpMax == 0 )
			{
				userData.lovelyExpMax = 100;
			}

			// Each level is worth 100 points plus the percentage of the current level's
			// experience, for example level 3 with 40 of 80 gives 2*100 + 50 = 250.
			int	gageVal = (userData.lovelyLvNum - 1) * 100 + (int)( (float)userData.lovelyExp / (float)userData.lovelyExpMax * 100 );
			m_heartGage.Set(gageVal);
			// The gauge is reparented onto the opened door and placed at a fixed offset above it.
			m_heartGage.transform.parent		= AccessComponent<UIButton>("Door_" + m_backstageCtrlParam.tgtId.ToString()).transform;
			m_heartGage.transform.localScale	= Vector3.one;
			m_heartGage.transform.localPosition	= new Vector3( 18.0f, 126.0f, 0.0f );
			m_heartGage.gameObject.SetActive(true);
		}

		m_idolEfTwAlphaDisp[m_backstageCtrlParam.tgtId].On();
		m_idolEfTwAlphaDisp[m_backstageCtrlParam.tgtId].Hide(null);

		if (!m_isTutorial)
		{
			// Literal backslash-n sequences in the stored line become real line breaks, and a face
			// tag built from faceType is put in front for the parser.
			string message = Singleton<UserStatus>.GetInstance().giftCharList[ m_backstageCtrlParam.tgtId ].message.Replace("\\n", "\n");
			message = "[face:" + Singleton<UserStatus>.GetInstance().giftCharList[ m_backstageCtrlParam.tgtId ].faceType.ToString() + "]" + message;
			ChangeTextScriptCheck( m_backstageCtrlParam.tgtId, userData.name, message );

			DORVELIOCmnLib.GetInstance().PlaySE(Singleton<UserStatus>.GetInstance().giftCharList[m_backstageCtrlParam.tgtId].voice, AdxSoundManager.CueSheetType.VOICE);
		}
		else
		{
			// セリフ
            string message = "[face:1]………你有什麼事嗎。\n我現在正在複習舞蹈動作有點忙…";

			// The tutorial uses a fixed line, then disables the doors and restores the touch panel
			// so the next tutorial line can be advanced.
			ChangeTextScriptCheck( m_backstageCtrlParam.tgtId, userData.name, message );

			ActiveDoorButton( "Door_0", false );
			ActiveDoorButton( "Door_1", false );
			ActiveDoorButton( "Door_2", false );
			m_eventTrigger.gameObject.SetActive(true);

			ShowMessage();
		}
	}
	
	// メッセージ用
	private void ChangeTextScriptCheck( int tgtId_, string name_, string text_ )
	{
		// Walks the text with the shared m_msgCnt cursor; plain characters are copied, and at '['
		// MsgScriptWork consumes the whole tag and moves the cursor past it, so the loop continues
		// without advancing.
		string disp = string.Empty;
		m_msgCnt = 0;
		while( m_msgCnt < text_.Length )
		{
			if( text_[m_msgCnt] == '[' )
			{
				MsgScriptWork( tgtId_, text_, ref disp );
				continue;
			}
			disp += text_[m_msgCnt];

			m_msgCnt++;
		}

		m_menu.ChangeText( tgtId_, name_, disp );
	}

	/// <summary>
	/// スクリプトの中身を見る
	/// </summary>
	/// <param name="tgtId_">メッセージ送ったキャラ</param>
	/// <param name="text_">文全体</param>
	/// <param name="disp_">置き換え後の文</param>
	private void MsgScriptWork( int tgtId_, string text_, ref string disp_ )
	{
		// Reads from '[' up to and including the first ']', then turns any ':'-separated values
		// into integers; for example "[face:2]" becomes the word "[face]" with the value 2.
		List<int>	valList = new List<int>();
		string		word = string.Empty;
		while( true )
		{
			word += text_[m_msgCnt];
			m_msgCnt++;

			if( word.Contains( "]" ) )
			{
				break;
			}
		}

		// : があった場合は、値までのぞけるようにする
		if( word.Contains( ":" ) )
		{
			string[] work	= word.Split(':');

			// The tag name is rebuilt with a closing bracket so the switch below matches it
			// without its values.
			word			= work[0] + "]";
			for( int i = 1; i < work.Length; i++ )
			{
				string	val	= work[i];
				string	num	= string.Empty;
				int		cnt	= 0;

				// Copies characters until the next ':' or ']'; the first character is taken before
				// any check, so each value needs at least one character.
				while( true )
				{
					num += val[cnt];
					cnt++;

					if( ( val[cnt] == ':' ) || ( val[cnt] == ']' ) )
					{
						break;
					}
				}

				valList.Add( int.Parse( num ) );
			}
		}

		// Colour names add bracketed colour codes to the display text, [br] adds a newline, [face]
		// changes the target door's face, and [voice] and [se] are consumed without effect.
		switch( word )
		{
		case "[br]":	disp_ += "\n";		break;
		case "[white]":	disp_ += "[FFFFFF]";break;
		case "[black]":	disp_ += "[343434]";break;
		case "[gray]":	disp_ += "[969696]";break;
		case "[red]":	disp_ += "[FA5064]";break;
		case "[green]":	disp_ += "[14C800]";break;
		case "[blue]":	disp_ += "[00AFFF]";break;
		case "[yellow]":disp_ += "[EBEB00]";break;
		case "[face]":	m_idolFaceCtrl[tgtId_].ChangeFace( (IdolFaceCtrl.FACE_TYPE)valList[0] );	break;
		case "[voice]":	break;
		case "[se]":	break;
		// Unrecognised tags are logged and dropped from the displayed text.
		default:
			Debug.LogError( "unknown message script." );
			break;
		}
	}

	/// <summary>チュートリアルの状態</summary>
	private enum TUTORIAL_STEP
	{
		/// <summary>
		/// START is not assigned by the shown code; InitTutorial begins at MSG_SHOW_0.
		/// </summary>
		START,				// 開始
		MSG_SHOW_0,			// 1文目表示
		MSG_SHOW_1,			// 2文目表示
		ATTENTION_DOOR,		// 扉を強調
		MSG_SHOW_2,			// 3文目
		MSG_SHOW_3,			// 4文目
        PLAY_WAIT_IN,       // 入室待ち
		FINISH,				// 終了
	}

	/// <summary>楽屋の制御パラメータ</summary>
	private class BackstageCtrlParam
	{
		/// <summary>
		/// Door number currently open, or -1 when none is; OnClickDoor updates it.
		/// </summary>
		public int		tgtId;
		public int[]	idolSet;

		public BackstageCtrlParam( List<GiftData.GiftChar> idol_ )
		{
			tgtId	= -1;
			idolSet	= new int[ BACKSTAGE_IDOL_MAX ];
			for( int i = 0; i < BACKSTAGE_IDOL_MAX; i++ )
			{
				// Reads the first BACKSTAGE_IDOL_MAX entries, so the gift character list must hold
				// at least three.
				idolSet[i]	= idol_[i].characterId;
			}
		}

		/// <summary>扉を開いたアイドルのID取得</summary>
		public int GetTgtIdolId()
		{
            var tmpTgtId = Mathf.Clamp(tgtId, 0, BACKSTAGE_IDOL_MAX); // tgtIdが見つからんかったら最初のやつを使っとく
			return idolSet[tmpTgtId];
		}
	}

	//---------------------------------------------
	// 休息室

	/// <summary>
	/// 休息室到達
	/// </summary>
	private void OnFinishedFadeToGift()
	{
		// Passes the chosen character and the tutorial flag to GiftMainController before loading
		// the "GiftMain" scene.
		int	id = m_backstageCtrlParam.GetTgtIdolId();
		GiftMainController.SetGiftCharaID( id );
		GiftMainController.SetTutorialEnable( m_isTutorial );
		Application.LoadLevel("GiftMain");
	}

	//---------------------------------------------
	// 訪問回数回復

	/// <summary>
	/// 回復ボタン押下
	/// </summary>
	public void OnClickedHealButton()
	{
		// Asks to spend a STAFF item and calls OpenBackStage when the dialog finishes.
		m_itemUseDialogCtrl.Open( "恢復訪問次數", "[343434]要使用[FB60AA]工作證[343434]恢復訪問次數嗎？", "已恢復休息室的訪問次數！", ItemData.TYPE.STAFF, OpenBackStage );
	}

	/// <summary>
	/// 休息室起動
	/// </summary>
	public void OpenBackStage()
	{
		// The callback does nothing unless the dialog reports the item was used; otherwise it
		// refreshes the gift count and reopens the doors.
		if( !m_itemUseDialogCtrl.IsUse )
		{
			return;
		}

		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_HEAL);
		m_menu.RenewPresentNum();
		SettingOpen();
	}
}
