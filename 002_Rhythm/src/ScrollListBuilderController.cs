/*
 * Scene controller for the scroll-list test. Boot fetches the player basic and state data plus the
 * card and skill master tables. Scene init runs the debug boot setup, prepares DialogBuilder with
 * a UIButtonCustom component and hides its parts. The scene-request phase fetches the present box
 * lists and card-related data, and its completion starts the scene main.
 */
using UnityEngine;

public class ScrollListBuilderController : SceneCtrlBase
{
	//==========================================================================================
	// unity method
	//==========================================================================================
	protected override void OnInitBoot()
	{
	}
	/// <summary>
	/// Only the card and skill masters are requested, without the story or user masters that the
	/// other test controllers load.
	/// </summary>
	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false);

		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
	}
	protected override void OnFinishedRequestBoot()
	{
	}
	protected override void OnInitScene()
	{
		// Debug setup runs before DialogBuilder is configured in the next three calls.
		Boot.DebugInit(false);
		// Setting runs first, then UIButtonCustom is appended, then all parts are deactivated.
		this.DialogBuilder().Setting();
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		this.DialogBuilder().PartsAllActive(false);
	}
	/// <summary>
	/// Unlike the other controllers, this one does real work in the scene-request phase, and
	/// StartSceneMain waits for it.
	/// </summary>
	protected override void OnRequestScene()
	{
		// プレゼント通知を受け取る
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxList(0, 300, true);
		// The box count is requested along with the list and the log, each fetched with the
		// arguments 0 and 300.
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxListNum(true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetPresentBoxLog(0, 300, true);

		// カードIDから得る情報取得
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(false);
		// RequestCardPictorial passes true, while the card list and deck list requests pass false.
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(false);
	}
	/// <summary>
	/// Reached after the present-box and card requests above.
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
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
