/*
 * Scene controller for the capture test, driven through SceneCtrlBase's overridden hooks. The boot
 * hook queues master-table and player-data requests. Scene init looks up the MenuCommonDisp
 * component and starts a white guard fade-out. Once the scene requests finish, the scene main
 * starts, and YmCmnLib is updated on every scene update.
 */
using UnityEngine;

public class CaptureTexController : SceneCtrlBase
{
	//==========================================================================================
	// member
	//==========================================================================================
	private MenuCommonDisp		m_menuCommonDisp = null;
	//==========================================================================================
	// property
	//==========================================================================================
	public	MenuCommonDisp		MenuCommonDisp { get { return m_menuCommonDisp; } }

	//==========================================================================================
	// unity method
	//==========================================================================================
	protected override void OnInitBoot()
	{
	}
	/// <summary>
	/// Queues requests only and waits for none of them; completion is reported through
	/// OnFinishedRequestBoot, which is empty here.
	/// </summary>
	protected override void OnRequestBoot()
	{
		// Thirty-four master types are requested, and every one passes false as its second
		// argument.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COLLECTION_TREE_ASSET_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_MEMBER, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.STORY_LOVELY, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_SKILL_DETAIL, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_LEADER_SKILL_DETAIL, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_CONTINUE, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_TARGET, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.SKILL_TERMS_PROC, false);
		// The EVENT_ group runs from here through EVENT_STORY_CONTENTS and covers battle config,
		// point boost, point and ranking rewards, special-effect cards and story clear data.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_BATTLE_CONFIG, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_MANAGER, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_CONTENTS, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_GROUP, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_BOOST_MANAGER, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_DROP, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_POINT_REWARD_ITEM, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_AGREE, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_ITEM, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_RANKING_REWARD_RANGE, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_SPECIAL_EFFECT_CARD, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_REWARD, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_TERMS, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CLEAR_UNLOCK, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONFIG, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.EVENT_STORY_CONTENTS, false);
		// The PERFORM_ masters and CPK_FILE_VERSION close the master list; CPK_FILE_VERSION is not
		// requested by the other controllers in this document.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MST, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_SYSTEM, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_PUBLICLY_MC_CARD, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.PERFORM_MUSICAL_GROUP, false);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CPK_FILE_VERSION, false);

		// The first three player requests pass false and the rest pass true, unlike the other test
		// controllers, which pass false to most of these.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(false);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(false);
		// RequestPlayerState is issued a second time, this time with true, after the false call
		// above.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true);
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true);
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestItemList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestCollectionTreeUnlockList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestStoryDataList(true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardPictorial(true);
	}
	protected override void OnFinishedRequestBoot()
	{
	}
	/// <summary>
	/// Looks up MenuCommonDisp directly under sceneMain by name; MenuCommonDispTestController
	/// instead uses the path MenuCommonDispPanel/MenuCommonDisp, so the scene hierarchy must match
	/// the name used here.
	/// </summary>
	protected override void OnInitScene()
	{
		// The result is kept in m_menuCommonDisp and exposed through the MenuCommonDisp property;
		// nothing in this class calls Init on it.
		m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();

		// White matches the colour that CaptureTexBaseMain.Awake passes to BeginGuardFadeIn.
		SetGuardFadeOut(Color.white);
	}
	protected override void OnRequestScene()
	{
	}
	/// <summary>
	/// OnRequestScene queues nothing, so this follows the scene-request phase with no data to wait
	/// on.
	/// </summary>
	protected override void OnFinishedRequestScene()
	{
		StartSceneMain();
	}

	/// <summary>
	/// Returns false on every call, and YmCmnLib's per-frame Update is driven only from here in
	/// this scene.
	/// </summary>
	protected override bool OnUpdateScene()
	{
		YmCmnLib.GetInstance().Update();
		return false;
	}
}
