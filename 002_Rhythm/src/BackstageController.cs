/*
 * Sets up and runs the backstage scene. Boot queues master-data and player, card and deck
 * requests. Scene init starts the music, registers this object as the scene controller, finds the
 * shared menu display and holds a white fade guard. The request phase then runs a coroutine that
 * sends its requests one at a time, waiting for the request manager to go idle after each, and
 * then loads the background texture. The texture callback finishes the menu setup, starts the
 * scene and fades it in.
 */
using System.Collections;
using UnityEngine;

public class BackstageController : SceneCtrlBase
{
	/// <summary>
	/// Assigned in OnInitScene, so it is null before scene init; the property and
	/// StartMenuCommonDisp both rely on that step having run.
	/// </summary>
	private MenuCommonDisp m_menuCommonDisp;
	public MenuCommonDisp MenuCommonDisp
	{
		get
		{
			return this.m_menuCommonDisp;
		}
	}

	protected override void OnInitBoot()
	{
	}

	protected override void OnRequestBoot()
	{
		// These boot requests are only queued here; OnFinishedRequestBoot does nothing with their
		// results.
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.COMMON_NG_WORD, false, null);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.CARD_MST, false, null);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
	}

	protected override void OnFinishedRequestBoot()
	{
	}

	protected override void OnInitScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_dressroom01");
		// Registering the controller lets other components reach MenuCommonDisp through
		// Controller<BackstageController>(), as BackstageMenuBaseMain does.
		SetController(this);
		base.DialogBuilder().AppendComponent<UIButtonCustom>();
		base.DialogBuilder().PartsAllActive(false);
		this.m_menuCommonDisp = this.sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
		// The white guard stays up until BeginGuardFadeIn in OnFinishedLoadTexBg, which runs only
		// after every scene request and the background texture have finished.
		base.SetGuardFadeOut(Color.white);
	}

	protected override void OnRequestScene()
	{
		// The coroutine is started by name, so the string must match the method name exactly.
		base.StartCoroutine("CoroutineSetWaitRequest");
	}

	protected override void OnFinishedRequestScene()
	{
	}

	private IEnumerator CoroutineSetWaitRequest()
	{
		// Each request is followed by a wait, so the requests run strictly one after another. The
		// theatre-talk request reads playerState.LeaderCharacter when it is called, so it comes
		// after the player-state request and its wait.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerDetail(false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBadgeState(false, true, false);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataTheatreTalk(Singleton<UserStatus>.GetInstance().playerState.LeaderCharacter, false, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(true, true, true);
		yield return base.StartCoroutine("CoroutineWaitRequest");
		// The background load starts only after all requests are done, and OnFinishedLoadTexBg
		// carries the scene forward from there.
		UITexture _tex = this.sceneMain.SafeFind("BgPanel/BgTex").GetSafeComponent<UITexture>();
		new TextureAssetCallBack(ref _tex, "theatre_bs_bg", new TextureAssetCallBack.CallBack(this.OnFinishedLoadTexBg));
		yield break;
	}

	private IEnumerator CoroutineWaitRequest()
	{
		// Polls once per frame; the scene stays behind the guard for as long as the request
		// manager reports it is busy.
		while (MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
		{
			yield return null;
		}
		yield break;
	}

	private void OnFinishedLoadTexBg(UITexture tex_)
	{
		// Menu setup and StartSceneMain are deferred until the background texture is ready, so
		// nothing appears over an empty background.
		this.m_menuCommonDisp.Init(false, true, true, true);
		this.m_menuCommonDisp.InitTitle(true, "休息室", true);
		this.m_menuCommonDisp.SetHeaderTpDisp(true);
		base.StartSceneMain();
		base.BeginGuardFadeIn(0.5f, Color.white, new EventDelegate.Callback(this.OnFinishedFadeIn));
	}

	private void OnFinishedFadeIn()
	{
	}

	protected override bool OnUpdateScene()
	{
		Singleton<YmCmnLib>.GetInstance().Update();
		return false;
	}

	/// <summary>
	/// Shows or hides the left anchor, header and footer together, but the tension gauge's Show is
	/// called whatever isDisp_ is.
	/// </summary>
	public void StartMenuCommonDisp(bool isDisp_)
	{
		this.m_menuCommonDisp.transform.SafeFind("LeftAnchor").gameObject.SetActive(isDisp_);
		this.m_menuCommonDisp.transform.SafeFind("Header").gameObject.SetActive(isDisp_);
		this.m_menuCommonDisp.transform.SafeFind("Footer").gameObject.SetActive(isDisp_);
		this.m_menuCommonDisp.transform.SafeFind("Header/TensionGageBase").GetSafeComponent<DispTweenCtrl>().Show();
	}
}
