/*
 * Runs the backstage screen, where three doors each hide an idol whose character ID comes from the
 * first three entries of the player's gift character list. Awake caches the door widgets, builds
 * the idol models and finds the dialogs. Start then opens or closes the doors by the remaining
 * gift-send count, or starts a scripted tutorial when tutorial MAIN007 is complete and MAIN008 is
 * not. Tapping a door knocks on it, and OnFinishedKnockAnim opens it, shows a heart gauge and the
 * idol's message. Tapping the open door again fades out and loads the GiftMain scene for that
 * idol. BackstageCtrlParam holds the shared state: the selected door and the character ID behind
 * each door.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackstageMain : MonoBehaviour
{
	private const string KEY_BACKSTAGE_IS_PLAY_TUTORIAL = "key_backstage_is_play_tutorial";

	/// <summary>
	/// Sizes every per-door array. The lookups in Awake are written out for indices 0 to 2, so this
	/// constant and those lookups must change together.
	/// </summary>
	public const int BACKSTAGE_IDOL_MAX = 3;

	BackstageMenuMain m_menu;

	UIButton[] m_doorBtn;
	UISprite[] m_lightOff;

	Transform[] m_door;
	UISprite[] m_roomNo;

	NGUISpriteAnimation[] m_doorAnim;

	TweenAlphaDisp[] m_idolEfTwAlphaDisp;

	GameObject m_knockEffect;

	HeartGageCtrl m_heartGage;

	GameObject[] m_idolModel;

	GameObject m_effectObject;

	ItemUseDialogCtrl m_itemUseDialogCtrl;

	IdolFaceCtrl[] m_idolFaceCtrl;

	CommonDialogCtrl m_tensionMaxDialogCtrl;

	/// <summary>
	/// Set in Awake. When true, Awake skips building models and door taps take the scripted path.
	/// </summary>
	bool m_isTutorial = false;
	public enum TUTORIAL_STEP
	{
		START = 0,
		END_KNOCK,
		END_IN,
	}
	/// <summary>
	/// Advanced only by this class: END_KNOCK after the first knock finishes, END_IN when the door
	/// is entered. Exposed through GetTutorialStep.
	/// </summary>
	TUTORIAL_STEP m_tutorialStep;
	TutorialBackstageMain m_tutorialBackstageMain;

	public bool IsTutorial()
	{
		return m_isTutorial;
	}

	public TUTORIAL_STEP GetTutorialStep()
	{
		return m_tutorialStep;
	}

	LocalUserStatus m_userStatus;

	BackstageCtrlParam m_backstageCtrlParam;

	/// <summary>
	/// The order matters here. The status snapshot must load before BackstageCtrlParam reads the
	/// gift list, and m_menu.Setting must run before Start calls SettingOpen or SettingClose on the
	/// menu.
	/// </summary>
	void Awake()
	{
		if (Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN007) &&
			!Singleton<UserStatus>.GetInstance().IsCompleteTutorialMain(PlayerData.TutorialMainID.MAIN008))
		{
			m_isTutorial = true;
		}

		m_userStatus = new LocalUserStatus();
		m_userStatus.Load();

		m_backstageCtrlParam = new BackstageCtrlParam(m_userStatus.m_giftCharList);

		m_menu = transform.parent.SafeFind("TheaterBackstageMenuMain").GetSafeComponent<BackstageMenuMain>();
		m_menu.Setting();

		m_doorBtn = new UIButton[BACKSTAGE_IDOL_MAX];
		m_doorBtn[0] = transform.SafeFind("Door_0").GetSafeComponent<UIButton>();
		m_doorBtn[1] = transform.SafeFind("Door_1").GetSafeComponent<UIButton>();
		m_doorBtn[2] = transform.SafeFind("Door_2").GetSafeComponent<UIButton>();

		m_lightOff = new UISprite[BACKSTAGE_IDOL_MAX];
		m_lightOff[0] = m_doorBtn[0].transform.SafeFind("LightOff").GetSafeComponent<UISprite>();
		m_lightOff[1] = m_doorBtn[1].transform.SafeFind("LightOff").GetSafeComponent<UISprite>();
		m_lightOff[2] = m_doorBtn[2].transform.SafeFind("LightOff").GetSafeComponent<UISprite>();

		m_doorAnim = new NGUISpriteAnimation[BACKSTAGE_IDOL_MAX];
		m_doorAnim[0] = m_doorBtn[0].transform.SafeFind("Background").GetSafeComponent<NGUISpriteAnimation>();
		m_doorAnim[1] = m_doorBtn[1].transform.SafeFind("Background").GetSafeComponent<NGUISpriteAnimation>();
		m_doorAnim[2] = m_doorBtn[2].transform.SafeFind("Background").GetSafeComponent<NGUISpriteAnimation>();

		Transform backstage = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetIdolPlaneBackstage();
		m_idolModel = new GameObject[BACKSTAGE_IDOL_MAX];
		m_idolFaceCtrl = new IdolFaceCtrl[BACKSTAGE_IDOL_MAX];
		// For each room, the parent plane is activated. Outside the tutorial, the model for
		// idolSet[i] is loaded from Resources, parented to the room with an identity transform and
		// given the IdolFaceCtrl that [face] tags drive later. In the tutorial these slots stay
		// null until SettingTutorial fills slot 1.
		for (int i = 0; i < m_idolModel.Length; ++i)
		{
			Transform room = backstage.SafeFind("Room_" + i);
			room.parent.gameObject.SetActive(true);

			if (m_isTutorial == false)
			{
				GameObject tmp = (GameObject)Resources.Load(IdolCtrl.idolResourcePath[m_backstageCtrlParam.idolSet[i]]);
				m_idolModel[i] = (GameObject)Instantiate(tmp);
				// The object is named after the third '/'-separated segment of its resource path,
				// so "a/b/c" gives "c".
				m_idolModel[i].transform.name = IdolCtrl.idolResourcePath[m_backstageCtrlParam.idolSet[i]].Split('/')[2];
				m_idolModel[i].transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(m_backstageCtrlParam.idolSet[i], string.Empty);
				m_idolModel[i].transform.parent = room;
				m_idolModel[i].transform.localPosition = Vector3.zero;
				m_idolModel[i].transform.localScale = Vector3.one;
				m_idolModel[i].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
				m_idolFaceCtrl[i] = m_idolModel[i].transform.gameObject.AddComponent<IdolFaceCtrl>();
			}

			// The room's background texture is found by climbing three parents above the room, and
			// it is loaded through TextureAssetCallBack with no callback.
			UITexture textBg = room.parent.parent.parent.SafeFind("BackgroundPanel/Backstage/Room_" + i + "/Room").GetSafeComponent<UITexture>();

            new TextureAssetCallBack(ref textBg, "theatre_bs_heaven2", null);

		}

		m_door = new Transform[BACKSTAGE_IDOL_MAX];
		m_door[0] = transform.SafeFind("Door_0");
		m_door[1] = transform.SafeFind("Door_1");
		m_door[2] = transform.SafeFind("Door_2");

		m_roomNo = new UISprite[BACKSTAGE_IDOL_MAX];
		m_roomNo[0] = m_door[0].SafeFind("Num").GetSafeComponent<UISprite>();
		m_roomNo[1] = m_door[1].SafeFind("Num").GetSafeComponent<UISprite>();
		m_roomNo[2] = m_door[2].SafeFind("Num").GetSafeComponent<UISprite>();

		m_idolEfTwAlphaDisp = new TweenAlphaDisp[BACKSTAGE_IDOL_MAX];
		m_idolEfTwAlphaDisp[0] = m_door[0].SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		m_idolEfTwAlphaDisp[1] = m_door[1].SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();
		m_idolEfTwAlphaDisp[2] = m_door[2].SafeFind("Effect").GetSafeComponent<TweenAlphaDisp>();

		// A particle under the menu's present-count display; DecideRoom switches it on when a
		// visit is spent.
		m_effectObject = m_menu.transform.SafeFind("RightAnchor/PresentNumBase/Particle").gameObject;

		m_heartGage = transform.SafeFind("HeartGage").GetSafeComponent<HeartGageCtrl>();

		m_knockEffect = transform.SafeFind("KnockEffect").gameObject;

		m_itemUseDialogCtrl = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetItemUseDialogCtrl();

		m_tensionMaxDialogCtrl = transform.SafeFind("TensionMaxDialog").GetSafeComponent<CommonDialogCtrl>();

	}
	public void LoadBackground(TextureAssetCallBack.CallBack cb_)
	{
		UITexture bg = transform.SafeFind("Bg").GetSafeComponent<UITexture>();

        new TextureAssetCallBack(ref bg, "theatre_bs_bg", cb_);
	}

	/// <summary>
	/// Reloads the snapshot on every enable, so giftSendNum in Start and the character data read
	/// after a knock reflect the current UserStatus. On the first enable this follows the load
	/// already done in Awake.
	/// </summary>
	void OnEnable()
	{
		m_userStatus = new LocalUserStatus();
		m_userStatus.Load();
	}

	void Start()
	{
		if (m_isTutorial)
		{
			OnDecideTutorial();
			Singleton<TheaterComponent>.GetInstance().menuCommonDisp.JewelShopBtnActive(false);
		}
		else
		{
			// A zero or negative send count disables all doors, and the menu shows its heal
			// button.
			if (m_userStatus.m_PlayerState.giftSendNum <= 0)
			{
				SettingClose();

			}
			else
			{
				SettingOpen();
			}
		}
		
	}

	void OnDecideTutorial()
	{
        SettingTutorial();
	}
	/// <summary>
	/// Sends the MAIN008 tutorial update request, then opens the doors normally.
	/// </summary>
	void OnCancelTutorial()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialMain(
			PlayerData.TutorialMainID.MAIN008, false, true, false);
		SettingOpen();
	}

	/// <summary>
	/// Disables all doors without showing their LightOff covers and hides the common function
	/// buttons. It then places character 2 in the middle room, overwriting idolSet[1], so door 1 is
	/// the only door with a model. TutorialSettingKnock and TutorialSettingIn re-enable that door
	/// later.
	/// </summary>
	void SettingTutorial()
	{
		m_tutorialBackstageMain = transform.GetSafeComponent<TutorialBackstageMain>();
		m_tutorialBackstageMain.Setting(this);
		m_tutorialBackstageMain.enabled = true;
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetMenuCommonDisp().SetFuncBtnActive(false);

		for (int i = 0; i < BACKSTAGE_IDOL_MAX; ++i)
		{
			m_doorBtn[i].enabled = false;
			m_lightOff[i].gameObject.SetActive(false);
		}

		Transform backstage = Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetIdolPlaneBackstage();
		Transform room = backstage.SafeFind("Room_1");
		room.parent.gameObject.SetActive(true);
		m_backstageCtrlParam.idolSet[1] = 2;
		GameObject tmp = (GameObject)Resources.Load(IdolCtrl.idolResourcePath[2]);
		m_idolModel[1] = (GameObject)Instantiate(tmp);
		m_idolModel[1].transform.name = IdolCtrl.idolResourcePath[2].Split('/')[2];
		m_idolModel[1].transform.GetSafeComponent<SDCharaAtlasSetting>().SettingAtlas(2, string.Empty);
		m_idolModel[1].transform.parent = room;
		m_idolModel[1].transform.localPosition = Vector3.zero;
		m_idolModel[1].transform.localScale = Vector3.one;
		m_idolModel[1].transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 0));
		m_idolFaceCtrl[1] = m_idolModel[1].transform.gameObject.AddComponent<IdolFaceCtrl>();

		m_menu.SettingOpen();
	}
	void TermTutorial()
	{

	}

	/// <summary>
	/// The reverse of SettingClose: the doors become clickable and their LightOff covers are
	/// hidden.
	/// </summary>
	void SettingOpen()
	{
		for (int i = 0; i < BACKSTAGE_IDOL_MAX; ++i)
		{
			m_doorBtn[i].enabled = true;
			m_lightOff[i].gameObject.SetActive(false);
		}

		m_menu.SettingOpen();
	}
	void SettingClose()
	{
		for (int i = 0; i < BACKSTAGE_IDOL_MAX; ++i)
		{
			m_doorBtn[i].enabled = false;
			m_lightOff[i].gameObject.SetActive(true);
		}

		m_menu.SettingClose();
	}

	public void SetDoorButtonEnable(bool flag_)
	{
		for (int i = 0; i < m_doorBtn.Length; ++i)
		{
			m_doorBtn[i].enabled = flag_;
		}
	}

	/// <summary>
	/// The door index comes from the text after the underscore in the button name, so "Door_2"
	/// gives 2. All doors are disabled first so no second tap lands while effects or dialogs run.
	/// OnFinishedKnockAnim or cancelling the tension dialog turns them back on.
	/// </summary>
	public void OnClickDoor()
    {
		SetDoorButtonEnable(false);

		Transform btnTr = UIButton.current.transform;
		int idol = int.Parse(btnTr.name.Split('_')[1]);
		// A tap on the door that is already open enters the room; a tap on any other door knocks
		// on it.
		if (m_backstageCtrlParam.tgtId == idol)
		{
			if (m_isTutorial == false)
			{
				// When tension has reached its limit, a confirmation dialog comes first, and
				// OnClosedTensionMaxDialog decides whether to enter.
				if (Singleton<UserStatus>.GetInstance().playerState.tension >= Singleton<UserStatus>.GetInstance().playerState.tensionLimit)
				{
					m_tensionMaxDialogCtrl.Open(OnClosedTensionMaxDialog);
				}
				else
				{
					DecideRoom();
				}
			}
			else
			{
				MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);
				m_tutorialStep = TUTORIAL_STEP.END_IN;
				Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetFadeCtrl().Out(LoadLevelGift, 1.0f);
			}
		}
		else
		{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.TAP_DOOR, false, false);
			// A tgtId of -1 means no door has been opened yet. Otherwise the previous door is
			// closed, its number shown again, and the gauge and comment hidden before the
			// selection moves.
			if (m_backstageCtrlParam.tgtId != -1)
			{
				MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CLOSE_DOOR, false, false);
				m_doorAnim[m_backstageCtrlParam.tgtId].PlayAnimationStrong("Close", null);
				m_roomNo[m_backstageCtrlParam.tgtId].gameObject.SetActive(true);
				m_heartGage.gameObject.SetActive(false);
				m_menu.HideText();
			}
			m_backstageCtrlParam.tgtId = idol;

			// Two knock effects are placed under the tapped button at fixed offsets. Only the
			// second gets the 8.0 delay and the finish callback, so OnFinishedKnockAnim runs once
			// per knock.
			GameObject knockEff = (GameObject)Instantiate(m_knockEffect);
			knockEff.transform.parent = btnTr;
			knockEff.transform.localScale = Vector3.one;
			knockEff.transform.localPosition = new Vector3(36f, 10f, 0f);
			knockEff.SetActive(true);

			GameObject knockEff2 = (GameObject)Instantiate(m_knockEffect);
			knockEff2.transform.parent = btnTr;
			knockEff2.transform.localScale = Vector3.one;
			knockEff2.transform.localPosition = new Vector3(-29f, -42f, 0f);
			knockEff2.SetActive(true);

			TexUVAnim animCtrl = knockEff2.transform.GetSafeComponent<TexUVAnim>();
			animCtrl.delayTime = 8.0f;
			animCtrl.SetCallback(OnFinishedKnockAnim);
		}
	}


	/// <summary>
	/// "DecideBtn" enters the room despite the tension limit. Cancel or Close only re-enable the
	/// doors. Any other button name leaves the doors disabled.
	/// </summary>
	void OnClosedTensionMaxDialog()
	{
		switch (m_tensionMaxDialogCtrl.GetClickBtnName())
		{
			case "DecideBtn":
				DecideRoom();
				break;
			case "CancelBtn":
			case "CloseBtn":
				SetDoorButtonEnable(true);
				break;
		}
	}



	/// <summary>
	/// Shows the count one lower before the scene changes, then fades out over 1.0 into
	/// LoadLevelGift.
	/// </summary>
	void DecideRoom()
	{
		m_menu.DispDecPresentNum();
		m_effectObject.SetActive(true);
		MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_DECIDE, false, false);
		Singleton<TheaterComponent>.GetInstance().theatreCtrl.GetFadeCtrl().Out(LoadLevelGift, 1.0f);
	}



	/// <summary>
	/// The chosen character ID and the tutorial flag are handed to GiftMainController through
	/// static setters before the scene load.
	/// </summary>
	public void LoadLevelGift()
	{
		int idol = m_backstageCtrlParam.GetTgtIdolId();
		GiftMainController.SetGiftCharaID(idol);
		GiftMainController.SetTutorialEnable(m_isTutorial);
		Application.LoadLevel("GiftMain");
	}




	/// <summary>
	/// Finds the CharacterData for the idol behind the selected door. If none matches, it returns
	/// early and the doors stay disabled.
	/// </summary>
	public void OnFinishedKnockAnim()
    {
		CharacterData data = null;
		for (int i = 0; i < m_userStatus.m_characterList.Count; ++i)
		{
			if (m_userStatus.m_characterList[i].characterId == m_backstageCtrlParam.idolSet[m_backstageCtrlParam.tgtId])
			{
				data = m_userStatus.m_characterList[i];
				break;
			}
		}
		if (data == null)
		{
			return;
		}

		SetDoorButtonEnable(true);

		m_doorAnim[m_backstageCtrlParam.tgtId].PlayAnimationStrong("Open", null);
		m_roomNo[m_backstageCtrlParam.tgtId].gameObject.SetActive(false);

		// Avoids a division by zero below; note that the 100 is written back into the shared
		// CharacterData.
		if (data.lovelyExpMax == 0)
		{
			data.lovelyExpMax = 100;
		}
		// Each completed level adds 100, plus the percentage reached within the current level. For
		// example, level 3 with 45 of 150 exp gives 200 + 30 = 230.
		int val = ((data.lovelyLvNum - 1) * 100) + ((int)((float)data.lovelyExp / (float)data.lovelyExpMax * 100.0f));
		m_heartGage.Set(val);
		m_heartGage.transform.parent = m_door[m_backstageCtrlParam.tgtId];
		m_heartGage.transform.localScale = Vector3.one;
		m_heartGage.transform.localPosition = new Vector3(18f, 126f, 0f);
		m_heartGage.gameObject.SetActive(true);

		m_idolEfTwAlphaDisp[m_backstageCtrlParam.tgtId].On();
		m_idolEfTwAlphaDisp[m_backstageCtrlParam.tgtId].Hide(null);

		if (m_isTutorial == false)
		{
			// Literal backslash-n sequences in the message become real newlines. A [face:N] tag is
			// prepended so the parser sets the idol's expression before the text is shown.
			string chatText = m_userStatus.m_giftCharList[m_backstageCtrlParam.tgtId].message.Replace(@"\n", "\n");
			chatText = "[face:" + m_userStatus.m_giftCharList[m_backstageCtrlParam.tgtId].faceType.ToString() + "]" + chatText;
			ChangeTextScriptCheck(m_backstageCtrlParam.tgtId, data.name, chatText);

			Singleton<DORVELIOCmnLib>.GetInstance().PlaySE(m_userStatus.m_giftCharList[m_backstageCtrlParam.tgtId].voice, AdxSoundManager.CueSheetType.VOICE, false);
		}
		else
		{
			// The tutorial uses fixed text with face 1, records END_KNOCK and keeps the doors
			// disabled until the tutorial enables door 1.
			string dialogText = "[face:1]………你有什麼事嗎？\n" + "我現在正複習舞蹈動作有點忙…";
			ChangeTextScriptCheck(m_backstageCtrlParam.tgtId, data.name, dialogText);
			m_tutorialStep = TUTORIAL_STEP.END_KNOCK;
			SetDoorButtonEnable(false);
		}
	}


	/// <summary>
	/// A cursor into the message, shared with MsgScriptWork. That method consumes a whole tag and
	/// leaves the cursor past its ']', which is why the loop continues without incrementing.
	/// </summary>
	int m_msgCnt;
	/// <summary>
	/// Builds the displayed string one character at a time. For example, "[face:2]Hi[br]there" sets
	/// face 2 and shows "Hi", a newline, then "there".
	/// </summary>
	void ChangeTextScriptCheck(int tgtId_, string name_, string text_)
	{
		string disp = string.Empty;

		m_msgCnt = 0;
		while (true)
		{
			if (text_.Length <= m_msgCnt)
			{
				break;
			}

			if (text_[m_msgCnt] == '[')
			{
				MsgScriptWork(tgtId_, text_, ref disp);
				continue;
			}

			disp += text_[m_msgCnt];

			++m_msgCnt;
		}

		m_menu.ChangeText(tgtId_, name_, disp);
	}

	/// <summary>
	/// Collects the text from '[' through the first ']'. If it contains colons, the tag is reduced
	/// to its name plus ']' and each parameter is parsed as an int. For example, "[face:2]" splits
	/// into "[face" and "2]", giving tag "[face]" and parameter 2.
	/// </summary>
	void MsgScriptWork(int tgtId_, string text_, ref string disp_)
	{
		List<int> param = new List<int>();

		string tmpWords = string.Empty;

		while (true)
		{
			tmpWords += text_[m_msgCnt];

			++m_msgCnt;

			if (tmpWords.Contains("]"))
			{
				break;
			}
		}

		if (tmpWords.Contains(":"))
		{
			int size;
			string[] tmpParam = tmpWords.Split(':');
			tmpWords = tmpParam[0] + "]";

			for (int i = 1; i < tmpParam.Length; ++i)
			{
				string tmpWords2 = tmpParam[i];
				string buffer = string.Empty;

				size = 0;
				while (true)
				{
					buffer += tmpWords2[size];
					++size;

					if ((tmpWords2[size] == ':') || (tmpWords2[size] == ']'))
					{
						break;
					}
				}

				param.Add(int.Parse(buffer));

			}
		}

		// Colour tags become NGUI hex colour codes. [face] changes the idol's expression, [voice]
		// and [se] produce no output, and unknown tags are logged and dropped.
		switch (tmpWords)
		{
		case "[br]":
			disp_ += "\n";
			break;
		case "[white]":
			disp_ += "[FFFFFF]";
			break;
		case "[black]":
			disp_ += "[343434]";
			break;
		case "[gray]":
			disp_ += "[969696]";
			break;
		case "[red]":
			disp_ += "[FA5064]";
			break;
		case "[green]":
			disp_ += "[14C800]";
			break;
		case "[blue]":
			disp_ += "[00AFFF]";
			break;
		case "[yellow]":
			disp_ += "[EBEB00]";
			break;
		case "[face]":
			m_idolFaceCtrl[tgtId_].ChangeFace((IdolFaceCtrl.FACE_TYPE)param[0]);
			break;
		case "[voice]":

			break;
		case "[se]":

			break;
		default:
			Debug.LogError("unknown message script.");
			break;
		}
	}




	/// <summary>
	/// Offers to spend a STAFF item to restore visits; OpenBackStage runs when the dialog closes.
	/// </summary>
	public void OnClickedHealButton()
	{
		m_itemUseDialogCtrl.Open(
		"恢復訪問次數",
		"要使用[FB60AA]工作證[343434]恢復訪問次數嗎？",
		"已恢復休息室的訪問次數！",
		ItemData.TYPE.STAFF,
		OpenBackStage
		);
	}



	/// <summary>
	/// If no item was used, the theater mode is set back to BACKSTAGE. If one was used, the counter
	/// is refreshed and the doors open.
	/// </summary>
	public void OpenBackStage()
	{
		if (m_itemUseDialogCtrl.IsUse == false)
		{
			Singleton<TheaterComponent>.GetInstance().theatreCtrl.TheaterMode = TheatreController.THEATER_MODE.BACKSTAGE;
		}
		else
		{
			MonoSingleton<TheaterSound>.GetInstance().PlaySE(TheaterSound.SE_LABEL.CMN_HEAL, false, false);
			m_menu.RenewPresentNum();
			SettingOpen();
		}

	}



	/// <summary>
	/// This method and TutorialSettingIn both re-enable only door 1, the one room given a model in
	/// the tutorial.
	/// </summary>
	public void TutorialSettingKnock()
	{
		m_doorBtn[1].enabled = true;
	}


	public void TutorialSettingIn()
	{
		m_doorBtn[1].enabled = true;
	}

	/// <summary>
	/// A snapshot of UserStatus references. If characterList is null, the table from
	/// NoHostCharacterData is used instead.
	/// </summary>
	class LocalUserStatus
	{
		public PlayerData.State m_PlayerState;
		public List<CharacterData> m_characterList;
		public List<GiftData.GiftChar> m_giftCharList;

		public LocalUserStatus()
		{
		}

		public void Load()
		{
			m_PlayerState = Singleton<UserStatus>.GetInstance().playerState;
			m_characterList = Singleton<UserStatus>.GetInstance().characterList;

            if (m_characterList == null)
            {
                m_characterList = Singleton<NoHostCharacterData>.GetInstance().GetDataTableList();
            }

			m_giftCharList = Singleton<UserStatus>.GetInstance().giftCharList;

		}

	}

	class BackstageCtrlParam
	{
		public int tgtId;

		public int[] idolSet;

		/// <summary>
		/// The gift list must hold at least BACKSTAGE_IDOL_MAX entries; each door takes the entry
		/// at its own index.
		/// </summary>
		public BackstageCtrlParam(List<GiftData.GiftChar> idol_)
		{

			// 部屋番号
			tgtId = -1;

			// 部屋に入っているアイドルのキャラID
			// アイドルのマスタ駆動情報を取る場合、この変数を使ってアクセスすること
			idolSet = new int[BACKSTAGE_IDOL_MAX];
			for (int i = 0; i < BACKSTAGE_IDOL_MAX; i++)
			{
				idolSet[i] = idol_[i].characterId;
			}

		}

		/// <summary>
		/// The clamp makes an unset tgtId of -1 read slot 0.
		/// </summary>
		public int GetTgtIdolId()
		{
			int tgt = Mathf.Clamp(tgtId, 0, BACKSTAGE_IDOL_MAX);
			return idolSet[tgt];
		}
	}

}
