/*
 * Scene controller that exercises MenuCommonDisp. Boot queues player data, the masters the inline
 * comments tie to menu buttons, and the player lists. Scene init hides all dialog parts and finds
 * the MenuCommonDisp component under its panel. After the scene-request phase, it configures the
 * menu's header, footer and title and then starts the scene main, so OnInitScene must have stored
 * m_menuCommonDisp before OnFinishedRequestScene uses it.
 */
using UnityEngine;

public class MenuCommonDispTestController : SceneCtrlBase
{
	//==========================================================================================
	// member
	//==========================================================================================
	private MenuCommonDisp m_menuCommonDisp = null;

	//==========================================================================================
	// unity method
	//==========================================================================================
	protected override void OnInitBoot()
	{
	}
	/// <summary>
	/// The same requests as EncryptionTestController.OnRequestBoot, with the same flags.
	/// </summary>
	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false);

		// メニュー左側情報ボタンで必要
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false);

		// カード画像のダウンロードで必要
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);

		// 右側スキルボタンで必要
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);

		// USER_AGREE_MST is requested here without a comment; EncryptionTestController labels the
		// same request as needed for the system display.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST, false);



		// Every list request passes false except RequestTheatreAvatar at the next line.
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true);
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(false);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(false);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false);
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(false);
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(false);
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(false);

		//left_info_btn で必要
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(false);

	}
	protected override void OnFinishedRequestBoot()
	{
	}
	protected override void OnInitScene()
	{
		this.DialogBuilder().PartsAllActive(false);
		

		// The path is resolved under sceneMain, so renaming MenuCommonDispPanel or the child in
		// the scene breaks this lookup.
		m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

	}
	protected override void OnRequestScene()
	{
	}
	/// <summary>
	/// OnRequestScene queues nothing, so the menu is set up as soon as this phase is reached.
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		// Shows the header and the footer without the return button; all four options are passed
		// by name.
		m_menuCommonDisp.Init(
			_btn_return: false,
			_header: true,
			_footer: true,
			_fadedelay: true
		);
		// Enables the title bar and sets its text to the scene name, with the same fade-delay flag
		// as Init.
		m_menuCommonDisp.InitTitle(
			_enable: true,
			_label: "MenuCommonDispTest",
			_fadedelay: true
		);

		// Called last, after the menu is configured.
		StartSceneMain();
	}

	/// <summary>
	/// Returns false on every call, and drives YmCmnLib's per-frame update.
	/// </summary>
	protected override bool OnUpdateScene()
	{
		YmCmnLib.GetInstance().Update();
		return false;
	}

}
