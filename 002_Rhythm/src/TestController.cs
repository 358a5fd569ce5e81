/*
 * A test scene controller. Awake sets up the scene, logs in and queues WaitBoot with TermBoot as
 * its last handler. TermBoot queues RequestCore, which hands RequestTest and RequestCallback to
 * Request. RequestTest issues a batch of player, card, avatar, friend, item and master requests.
 * RequestCallback logs and activates the scene main object.
 */
using UnityEngine;

public class TestController : SceneCtrlBase
{
	private void Awake()
	{
		SceneSetting(connectingLayer, guardMaskLayer, null, null);
		Login(null);
		AddTask(WaitBoot, null, null, TermBoot);
	}

	private bool WaitBoot(object value_)
	{
		// Returns true only once Boot reports its initialization is done; otherwise returns false.
		if (Boot.isDoneInit())
			return true;
		return false;
	}

	private bool TermBoot(object value_)
	{
		Debug.Log("Term: Exec Request Test");
		base.AddTask(RequestCore, null, null);
		return true;
	}

	private bool RequestCore(object value_)
	{
		Debug.Log("Core: Request Test Start");
		// Logs whether a request host is set, by negating isNoHost.
		Debug.Log("Request Host = " + (!MonoSingleton<RequestManager>.GetInstance().isNoHost).ToString());
		Request(RequestTest, RequestCallback);
		return true;
	}

	private void RequestTest()
	{
		// Every argument is a fixed literal that differs per request; the meaning of each one is
		// defined by RequestManager and MasterManager.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCharacterDataList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatar(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGiftItemList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestCardList(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetDeckList(true, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestOrderMstVersionMaster(true, false);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreAvatarDeckData(0, false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestUpdateTheatreSpectator(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestUpdateBackstageStatus(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerFriends(false, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerAcceptFriends(false, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestTheatreIsNewAvatar(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestIsNewItem(true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBannerList(false, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerLoginBonus(true, true, false);
	}

	private void RequestCallback()
	{
		Debug.Log("Request Callback");
		sceneMain.gameObject.SetActive(true);
	}
}
