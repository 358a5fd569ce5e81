/*
 * Runs the tutorial's opening story and then the player's name entry, working through callbacks
 * that fire in a fixed chain. When the story ends it sends the progress and story-finish requests,
 * fades out, swaps to the name-entry panel, waits for its textures in a coroutine and fades back
 * in. A small per-frame step machine then opens the character message and enables touch, and
 * OnClickText moves it on. Submitting a name leads to a confirmation dialog and an NG-word check
 * before the name request is sent. Scene switching happens through the controller's queued
 * SceneMode: ENTRY waits for the request and fires the fade-out, and FINISH leaves the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;


/// <summary>
/// scene main タイトル
/// </summary>
public class TutorialNameEntryMain : MonoBehaviour {
	//======================================================================
	// extend_variables
	//======================================================================
	private enum MSG_MODE
	{
		OPEN_NAMEENTRY = 0,

	}

	private enum TUTORIAL_STEP
	{
		WAIT = 0,
		MSG_SHOW,
		MSG_WAIT,
		CHECK_NEXT,
	}

	//======================================================================
	// variables
	//======================================================================
	// reference
	public TutorialNameEntryController	m_controller;		// メインコントローラ
	private FadeCtrl					m_fadeFillter;		// フェードコントローラ
	private CommonDialogCtrl			m_dialogCtrl;		// ダイアログコントローラ
	private CommonDialogCtrl			m_errorCtrl;
	private StorySceneMain				m_storySceneMain;
	private NameEntryBase				m_nameEntryBase;

	private CharaMsgWndCtrl				m_charaMsgWndCtrl;
	private	UISprite					m_charaMsgWndCursor;
	
	private	Transform					m_castingBaseMain;

	// interface
	private CheckTouch					m_checkTouch;		// タッチを管理してる奴
	
	// work_variable
	private OrderData.GachaResultData	m_cardResult;		// ガチャ結果
	
	/// <summary>
	/// Moves WAIT → MSG_SHOW (after the name-entry fade-in) → MSG_WAIT (message open) → CHECK_NEXT
	/// (on touch) → WAIT.
	/// </summary>
	private TUTORIAL_STEP				m_step;
	private MSG_MODE					m_msgMode;
	/// <summary>
	/// While positive, Update counts it down and skips all step handling.
	/// </summary>
	private float						m_msgWait;

	public UIFont m_checkFont;

	private bool m_bDefaultName = false;
	private string m_entry_name = string.Empty;

	private string default_name = "真戸香";

	//--------------------------------
	// public methods
	//--------------------------------

	// dialog text
	private string[] TutorialMessageList = new string[]
	{
		"[chara:1][face:2][black]我的名字是[red]朝日奈響也[black]。[wait:30][br][black]方便的話，能告訴我你叫什麼名字嗎？[wait:30][br]",
	};

#region 色んな名前に登録するータ
	
	static	 Dictionary<string,	int>age;

	static Dictionary<string, int> agf;

	static string[] random_name_a = new string[]{
		"知性的",
		"楚楚可憐的",
		"華麗的",
		"美麗的",
		"開朗的",
		"秀麗的",
		"令人愉快的",
		"幸福的",
		"充滿朝氣的",
		"純真的",
		"冷靜的",
		"爽快的",
		"天然的",
		"惹人憐愛的",
		"狡黠的",
		"明朗的",
		"高雅的",
		"優雅的",
		"優美的",
		"熱心的",
		"認真的",
		"有活力的",
		"世界第一的",
		"時尚",
		"美好的",
		"實力派的",
		"備受肯定的",
		"朝氣蓬勃的",
		"自由的",
		"聰明的",
		"有所堅持的",
		"有夢想的",
		"溫柔的",
		"高貴的",
		"新人的",
		"王牌",
		"老手",
		"大人物",
		"備受期待的",
		"新星",
		"有名",
		"熱血",
		"著名的",
		"初出茅廬",
		"有才能的",
		"有才華的",
		"偉大的",
		"一流的",
		"年輕能幹的",
		"出名的",
		"熟練的",
		"一等一的",
		"秀麗的",
		"充滿光輝的",
		"英俊的",
		"清廉的",
		"親切的",
		"純粹的",
		"典雅的",
		"有名的",
		"凜然的",
		"華貴的",
		"高尚的",
		"善書的",
		"輝煌的",
		"耀眼的",
	};
	static string[] random_name_b = new string[]{
		"編劇",
		"撰稿人",
		"作家",
		"劇作家",
		"音樂劇作家"
	};
#endregion
	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
    {
		// dialog_load_check
		m_fadeFillter = m_controller.GetFadeCtrl();
		// These come from the controller's inspector fields, not from its Awake, so the order in
		// which the two Awake calls run does not matter here.
		m_dialogCtrl = m_controller.GetDialogCtrl();
		m_errorCtrl = m_controller.GetErrorCtrl();

		m_storySceneMain = base.transform.SafeFind("StoryScenePrefab").GetSafeComponent<StorySceneMain>();
		m_nameEntryBase = base.transform.SafeFind("NameEntryBase").GetSafeComponent<NameEntryBase>();

		EventDelegate ed = new EventDelegate();
		ed.Set(this, "OnClickNemeEntryDecide");
		// The handler is bound by method name, so renaming OnClickNemeEntryDecide breaks submit.
		m_nameEntryBase.nameInput.onSubmit.Add(ed);

		m_nameEntryBase.nameInput.defaultText = this.default_name;

		m_charaMsgWndCtrl = base.transform.SafeFind("CharacterMessageWindow").GetSafeComponent<CharaMsgWndCtrl>();
		m_charaMsgWndCtrl.SetDispFinishCallback(OnFinishedDispCharaMsg);
		m_charaMsgWndCursor = base.transform.SafeFind("CharacterMessageWindow/CommonMessageWindow/Cursor").GetSafeComponent<UISprite>();

		// check_touch
		m_checkTouch = m_controller.GetCheckTouchCtrl();
		EventDelegate.Set(m_checkTouch.GetDelegate(), OnClickText);
		m_step = TUTORIAL_STEP.WAIT;
		// Touch stays off until the MSG_SHOW step opens the message, so taps during the story and
		// fades are ignored.
		m_checkTouch.enabled = false;


		m_cardResult = new OrderData.GachaResultData();
		m_cardResult.getBox = new List<OrderData.GachaResultData.GetBox>();

		int cardCount = 0;
		// Builds seven result entries from CardData.getTestData, each flagged as new.
		for (int i = 0;i < 7;i++) {
			OrderData.GachaResultData.GetBox getBox = new OrderData.GachaResultData.GetBox();

			getBox.card = CardData.getTestData(cardCount);
			getBox.isNew = true; 
			m_cardResult.getBox.Add(getBox);
		}
		m_cardResult.type_v2 = 999999999;

		m_storySceneMain.gameObject.SetActive(true);
		m_storySceneMain.EnableMenuBtn(false);
		// The name-entry part starts only when this story ends, through OnFinishedFirstDrama.
		m_storySceneMain.SetSceneEndCallback(OnFinishedFirstDrama);
		m_storySceneMain.LoadScript("md_0101");

		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialNewMain(PlayerData.TutorialNewMainID.NEW001_01, false, true, false);
	}

	public void OnFinishedDispCharaMsg()
	{
	}

	public void OnFinishedFirstDrama()
	{
		// Both progress requests go out before the fade, and the fade-out callback swaps the
		// panels.
		MonoSingleton<RequestManager>.GetInstance().RequestOrderUpdateTutorialNewMain(PlayerData.TutorialNewMainID.NEW001_02, false, true, false);
		MonoSingleton<RequestManager>.GetInstance().RequestOrderFinishStory(DramaData.STORY_TYPE.MAIN, 101, false, true, false, true);

		m_fadeFillter.Out(OnFinishedFadeOutEndDrama);
	}
	public void OnFinishedFadeOutEndDrama()
	{
		m_storySceneMain.gameObject.SetActive(false);
		m_nameEntryBase.gameObject.SetActive(true);

		StartCoroutine(coLoadNameEntryTexWait());
	}

	public IEnumerator coLoadNameEntryTexWait()
	{
		// Textureロード
		m_nameEntryBase.StartLoadTexture();
		// Holds the fade-in until the name-entry texture requests have finished.
		yield return m_nameEntryBase.WaitForRequesting(this);

		m_fadeFillter.In(OnFinishedFadeInNameEntry);
	}

	public void OnFinishedFadeInNameEntry()
	{
		m_msgMode = MSG_MODE.OPEN_NAMEENTRY;
		m_step = TUTORIAL_STEP.MSG_SHOW;

		m_nameEntryBase.StartAnim();
	}

	public void OnClickNemeEntryDecide() {
		// Cuts the input to its first 8 characters before the font check, e.g. "ABCDEFGHIJ"
		// becomes "ABCDEFGH".
		if (this.m_nameEntryBase.nameInput.value.Length > 8) {
			this.m_nameEntryBase.nameInput.value = this.m_nameEntryBase.nameInput.value.Substring(0, 8);
		}

		// Drops characters that the label's bitmap font cannot show, so the confirmed name only
		// holds characters that can be shown.
		this.m_entry_name = UnregisteredFontChecker.cutStringUnregisteredFont(this.m_nameEntryBase.nameInput.value, this.m_nameEntryBase.nameInput.label.bitmapFont, true, false);

		// Removes half-width and full-width spaces only to test for emptiness; m_entry_name keeps
		// its spacing.
		string name = this.m_entry_name.Replace(" ", string.Empty).Replace("　", string.Empty);

		// An input that is blank or all spaces, e.g. three full-width spaces, falls back to the
		// input's default text and sets m_bDefaultName.
		if (name == string.Empty) {
			this.m_bDefaultName = true;
			this.m_entry_name = this.m_nameEntryBase.nameInput.defaultText;
		}
		else {
			this.m_bDefaultName = false;
		}

		string msg = "確認使用\n" + this.m_entry_name + " 嗎？";

		var dlgLabel = this.m_dialogCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>();
		dlgLabel.text = msg;
		this.m_dialogCtrl.Open(OnClosedNemeEntryDialogCallback);
	}

	private string GetRandomName()
	{
		// Random.Range on ints excludes the maximum, so each index stays within its array; the
		// result joins one word from each list.
		string name = random_name_a[Random.Range(0, random_name_a.Length)]+ random_name_b[Random.Range(0, random_name_b.Length)];
		
		return name;
	}

	public void OnClosedNemeEntryDialogCallback()
	{
		string btnName = m_dialogCtrl.GetClickBtnName();
		switch (btnName) {
			case "DecideBtn":

				string NgWord;
				string name = this.m_entry_name.Replace(" ", string.Empty).Replace("　", string.Empty);
				// The check runs on the space-stripped name, so spaces cannot split a banned word;
				// NgWord receives the text wrapped in the given colour tags for the error dialog.
				bool wordFlg = Singleton<MasterStatus>.GetInstance().CheckNgWord(MasterData.NgWord.TYPE.NAME, name, out NgWord, "[ff0000]", "[-]");
				if (wordFlg) {
					string msg = "[000000]" + NgWord + "" + string.Empty;
					UILabel msgLabel = m_errorCtrl.transform.SafeFind("DialogPanel/InfoDialogBase/MsgLabel").GetSafeComponent<UILabel>();
					msgLabel.text = msg;

					m_errorCtrl.Open(OnClosedErrorDialogCallback);

					// A banned name stops here: nothing is sent, and the player can edit and
					// submit again.
					break;
				}

				MonoSingleton<RequestManager>.GetInstance().RequestOrderEntryPlayerNameBoth(this.m_entry_name, true, true, true);//ゲームデータ更新

				// The callback is registered before ENTRY is queued, so the controller is already
				// in CONNECT and fires the fade-out only after the name request finishes.
				m_controller.SetSceneModeConnectCallback(OnFinishedSendNameCallback);
				m_controller.SceneMode = TutorialNameEntryController.SCENE_MODE.ENTRY;

				break;

			case "CancelBtn":

				// デフォルト名前に戻す
				m_nameEntryBase.nameInput.defaultText = this.default_name;
				break;
			case "CloseBtn":
				break;
		}
	}


	public void OnClosedErrorDialogCallback()
	{
		string btnName = m_dialogCtrl.GetClickBtnName();
		switch (btnName) {
			case "DecideBtn":
			case "CloseBtn":
				break;
		}
	}

	public void OnFinishedSendNameCallback()
	{
		m_fadeFillter.Out(OnFinishedFadeOutToNextTutorial);
	}
	public void OnFinishedFadeOutToNextTutorial()
	{
		// Queuing FINISH makes the controller send the tutorial progress and load the rhythm
		// scene.
		m_controller.SceneMode = TutorialNameEntryController.SCENE_MODE.FINISH;
	}

	/// <summary>
	/// Raises the click text event.
	/// </summary>
	public void OnClickText()
	{
		// A first tap while text is still appearing shows the whole message and plays a sound
		// effect; either way the cursor is hidden and the step moves to CHECK_NEXT.
		if (m_charaMsgWndCtrl.IsDispFinished() == false)
		{
			m_charaMsgWndCtrl.SetDispAllMes();
			AdxSoundManager.GetInstance(true).PlayAdx(AdxSoundManager.CueSheetType.COMMON_SE, "yt_01", false);
			m_charaMsgWndCursor.enabled = false;
			m_step = TUTORIAL_STEP.CHECK_NEXT;
		}
		else {
			m_charaMsgWndCursor.enabled = false;
			m_step = TUTORIAL_STEP.CHECK_NEXT;
		}
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	private void Update()
	{
		if( m_msgWait > 0.0f ){
			m_msgWait -= Time.deltaTime;
			return;
		}

		switch( m_step ){

		// wait
		case TUTORIAL_STEP.WAIT:
			break;
		
		// show
		case TUTORIAL_STEP.MSG_SHOW:

			// Opens the message only once: the step moves to MSG_WAIT on the same frame, and touch
			// is enabled so that OnClickText can move it on.
			switch( m_msgMode ){
			case MSG_MODE.OPEN_NAMEENTRY:
				m_charaMsgWndCtrl.Open( TutorialMessageList[0] );
				break;
			}

			m_checkTouch.enabled = true;
			m_step = TUTORIAL_STEP.MSG_WAIT;
			break;

		case TUTORIAL_STEP.MSG_WAIT:
			break;

		case TUTORIAL_STEP.CHECK_NEXT:
			
			// 最初の状態
			switch( m_msgMode ){
			case MSG_MODE.OPEN_NAMEENTRY:
				break;
			}

			// Always true inside this case, so CHECK_NEXT returns to WAIT, and nothing further
			// happens until a later MSG_SHOW.
			if (m_step == TUTORIAL_STEP.CHECK_NEXT) {
				m_step = TUTORIAL_STEP.WAIT;

			}
			break;
		}
	}

}
