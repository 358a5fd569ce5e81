/*
 * Scene controller for the encryption test, driven through SceneCtrlBase's hooks. Boot queues
 * player basic and state data, the master tables marked by the inline comments, and the player
 * lists. Scene init deactivates all dialog parts. The scene main starts when the scene-request
 * phase finishes, and each update drives YmCmnLib.
 */
using UnityEngine;

public class EncryptionTestController : SceneCtrlBase
{
	//==========================================================================================
	// unity method
	//==========================================================================================
	protected override void OnInitBoot()
	{
	}
	/// <summary>
	/// The boot request set is the same as MenuCommonDispTestController's, though this scene never
	/// looks up a MenuCommonDisp.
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

		// システム表示で必要
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_AGREE_MST, false);



		// Every list request here passes false except RequestTheatreAvatar.
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(false);
		// The only request in this method that passes true.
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
	/// <summary>
	/// Unlike ScrollListBuilderController, DialogBuilder().Setting() is not called before the parts
	/// are deactivated.
	/// </summary>
	protected override void OnInitScene()
	{
		this.DialogBuilder().PartsAllActive(false);
	}
	protected override void OnRequestScene()
	{
	}
	/// <summary>
	/// OnRequestScene queues nothing, so the scene main starts right after that phase.
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		StartSceneMain();
	}

	/// <summary>
	/// Returns false on every call; YmCmnLib's update runs only through this hook here.
	/// </summary>
	protected override bool OnUpdateScene()
	{
		YmCmnLib.GetInstance().Update();
		return false;
	}
}
