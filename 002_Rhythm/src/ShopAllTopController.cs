/*
 * Runs the shop top scene. On boot and scene entry it requests player and master data, then runs a
 * task that asks the purchase service for its product list and waits for OnProductsListRequest
 * before it shows the sale badges, the common header and the fade-in. The buttons switch to other
 * shop scenes or open DialogBuilder dialogs for buying extra card capacity or a full AP heal with
 * jewels. Each purchase runs click → confirm dialog → close callback that snapshots the old values
 * → server request → result dialog comparing the snapshot with the new state. The remaining
 * payment-interface callbacks are empty.
 */
using System;
using UnityEngine;

public class ShopAllTopController : SceneCtrlBase, PaymentVerifyInterface, PurchaseInterface
{
	private MenuCommonDisp m_menuCommonDisp;

	/// <summary>
	/// Handle returned by PurchaseService.init in InitCheckSaleJewel and passed to
	/// PurchaseService.dest once the sale check ends.
	/// </summary>
	private int m_purchaseServiceId;

	/// <summary>
	/// Set when any listed store product counts as on sale, and shown as the jewel shop button's
	/// sale badge.
	/// </summary>
	private bool m_isJewelSale;

	/// <summary>
	/// MainCheckSaleJewel waits on this flag. OnProductsListRequest sets it on both the failure and
	/// the success path, so a failed query still lets the scene start, only without the jewel
	/// badge.
	/// </summary>
	private bool m_isFinishJewelSaleCheck;

	/// <summary>
	/// Snapshot taken just before a purchase request, so the result dialog can show old → new. It
	/// is shared by the card-capacity and AP flows and rewritten at the start of each.
	/// </summary>
	private int m_prevJewel;

	private int m_prevAp;

	/// <summary>
	/// Jewel price of a full AP heal, taken from the system master row or 5 when no row is found.
	/// </summary>
	private int m_healUseJewel;

	/// <summary>
	/// Card-capacity purchase values filled by OnClickAppendCardBox: slots gained, jewel price and
	/// the cap on bought slots. The defaults 5, 5 and 100 hold when master data is missing.
	/// </summary>
	private int m_appendCardBoxNum;

	private int m_prevCardBox;

	private int m_appendUseJewel;

	private int m_appendNumLimit;

	protected override void OnInitBoot()
	{
	}

	/// <summary>
	/// Boot data: basic player info and the system master table whose rows give the purchase prices
	/// below.
	/// </summary>
	protected override void OnRequestBoot()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(false, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM, false, null);
	}

	protected override void OnFinishedRequestBoot()
	{
	}

	/// <summary>
	/// Hides every dialog part up front so each later dialog can switch on only what it needs. Also
	/// caches the shared header component that every button handler uses.
	/// </summary>
	protected override void OnInitScene()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlayBGMStrong("bgm_home01");
		base.SetController(this);
		this.DialogBuilder().AppendComponent<UIButtonCustom>();
		this.DialogBuilder().PartsAllActive(false);
		base.SetGuardFadeOut(Color.white);
		this.m_menuCommonDisp = base.sceneMain.SafeFind("MenuCommonDispPanel/MenuCommonDisp").GetSafeComponent<MenuCommonDisp>();
	}

	/// <summary>
	/// Scene data: player state (jewels, AP, card counts), the item shop list scanned for sale
	/// badges, and the level master table used for the card-capacity cap.
	/// </summary>
	protected override void OnRequestScene()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerState(true, true, true, true);
		MonoSingleton<RequestManager>.GetInstance().RequestGetItemShopList(true, true, true);
		MonoSingleton<MasterManager>.GetInstance().RequestMasterRecode(MasterManager.MASTER_TYPE.USER_DATA_LV, false, null);
	}

	protected override void OnFinishedRequestScene()
	{
		// InitCheckSaleJewel starts the store query. MainCheckSaleJewel returns false until the
		// product-list callback has arrived, and true once it has built the scene.
		base.AddTask(new UpdateSystemCtrl.TaskDelegate(this.MainCheckSaleJewel), new UpdateSystemCtrl.TaskDelegate(this.InitCheckSaleJewel), null);
	}

	/// <summary>
	/// Resets both flags before the query so a leftover value cannot end the wait early. The answer
	/// comes back through OnProductsListRequest because this instance is passed to init.
	/// </summary>
	private bool InitCheckSaleJewel(object value_)
	{
		this.m_purchaseServiceId = PurchaseService.init(this, this);
		this.m_isJewelSale = false;
		this.m_isFinishJewelSaleCheck = false;
		PurchaseService.getProductsList();
		return true;
	}

	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_)
	{
		UnityEngine.Debug.Log("OnProductsListRequest: " + status_ + ((neterr_code_ <= 0) ? string.Empty : ("  netstate: " + neterr_code_)));
		// Any status other than COMPLETED still ends the check, leaving the jewel sale badge off.
		if (status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED)
		{
			this.m_isFinishJewelSaleCheck = true;
			return;
		}
		// A product counts as on sale when its name contains an underscore: "gem_sale" splits into
		// 2 parts, "gem" into 1. The first match ends the scan.
		foreach (PurchaseItemTypeData purchaseItemTypeData in data_)
		{
			string[] array = purchaseItemTypeData.name.Split(new char[]
			{
				"_"[0]
			});
			if (array.Length > 1)
			{
				this.m_isJewelSale = true;
				break;
			}
		}
		this.m_isFinishJewelSaleCheck = true;
	}

	private bool MainCheckSaleJewel(object value_)
	{
		if (!this.m_isFinishJewelSaleCheck)
		{
			return false;
		}
		// The purchase service is only needed for this check, so it is released before the scene
		// is built.
		PurchaseService.dest(this.m_purchaseServiceId);
		PurchaseService.destroy();
		bool active = false;
		// The item shop badge shows when any item has a nonzero sale_type. An empty list leaves it
		// hidden.
		for (int i = 0; i < Singleton<UserStatus>.GetInstance().itemShopItemList.Count; i++)
		{
			ItemShopData itemShopData = Singleton<UserStatus>.GetInstance().itemShopItemList[i];
			if (itemShopData.sale_type != 0)
			{
				active = true;
				break;
			}
		}
		base.SceneMain.SafeFind("MainPanel/JewelShopBtn/ButtonImage/SaleSpr").gameObject.SetActive(this.m_isJewelSale);
		base.SceneMain.SafeFind("MainPanel/ItemShopBtn/ButtonImage/SaleSpr").gameObject.SetActive(active);
		this.m_menuCommonDisp.Init(true, true, true, true);
		this.m_menuCommonDisp.InitTitle(true, "商店", true);
		// The scene starts and fades in only after the badges and header are set, so they are
		// already in place when the screen shows.
		base.StartSceneMain();
		base.BeginGuardFadeIn(0.5f, Color.white, null);
		if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.SHOP_TOP))
		{
			base.SceneMain.SafeFind("MiniTutorial").gameObject.SetActive(true);
		}
		return true;
	}

	protected override bool OnUpdateScene()
	{
		Singleton<YmCmnLib>.GetInstance().Update();
		return false;
	}

	public void OnClickReturn()
	{
		this.m_menuCommonDisp.FadeToLoadPrevLevel();
	}

	public void OnClickOpenJewelShop()
	{
		this.m_menuCommonDisp.OpenJewelShopDialog();
	}

	public void OnClickItemShop()
	{
		this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.ITEM_SHOP);
	}

	public void OnClickGoodsShop()
	{
		this.m_menuCommonDisp.FadeToLoadLevel(MenuCommonDisp.LEVEL_ID.GOODS_SHOP);
	}

	/// <summary>
	/// Opens one of four dialogs, checked in this order: total capacity would pass cardSlotLimit,
	/// bought capacity would pass m_appendNumLimit, too few jewels, and otherwise a confirm dialog.
	/// Only the confirm dialog's Decide button leads to a purchase; every other button just closes.
	/// </summary>
	public void OnClickAppendCardBox()
	{
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, systemMstId);
		// The level row is found through the system row's level_limit. If either row is missing,
		// the fixed defaults below stay in effect.
		MasterData.UserDataLv userDataLv = (userDataSystem != null) ? Singleton<MasterStatus>.GetInstance().GetUserDataLv(userDataSystem.level_limit) : null;
		this.m_appendUseJewel = 5;
		this.m_appendCardBoxNum = 5;
		this.m_appendNumLimit = 100;
		if (userDataSystem != null && userDataLv != null)
		{
			this.m_appendUseJewel = userDataSystem.add_card_having_price;
			this.m_appendCardBoxNum = userDataSystem.add_card_having_num;
			// The buyable cap is the gap between the overall card limit and the base capacity at
			// the level cap. For example, card_limit 300 and card_max 200 allow 100 bought slots.
			this.m_appendNumLimit = userDataSystem.card_limit - userDataLv.card_max;
		}
		// With 5 slots per purchase and a cardSlotLimit of 100, CardMax 95 gives 100 and is
		// allowed, while CardMax 96 gives 101 and is blocked.
		if (Singleton<UserStatus>.GetInstance().playerState.CardMax + this.m_appendCardBoxNum > Singleton<UserStatus>.GetInstance().playerBasic.cardSlotLimit)
		{
			// Every dialog starts by hiding all parts, because DialogBuilder's parts are shared
			// and the previous dialog's labels or buttons would otherwise stay visible.
			this.DialogBuilder().PartsAllActive(false);
			string msgText = Utility.ColorDefaultTextStr + "因演員持有數已超過上限\n故無法增加\n\n現在演員持有數：" + Singleton<UserStatus>.GetInstance().playerState.CardMax + "張\n演員持有最大數：" + Singleton<UserStatus>.GetInstance().playerBasic.cardSlotLimit + "張";
			this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "已無法再增加演員持有數").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
			// EventDelegate.Set replaces the handlers an earlier dialog left on these reused
			// buttons.
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			return;
		}
		// cardAdd is the capacity already bought: 95 + 5 = 100 passes a limit of 100, but 96 + 5
		// does not.
		if (Singleton<UserStatus>.GetInstance().playerState.cardAdd + this.m_appendCardBoxNum > this.m_appendNumLimit)
		{
			this.DialogBuilder().PartsAllActive(false);
			string msgText2 = Utility.ColorDefaultTextStr + "因演員持有數已達到可擴充數上限\n故無法增加\n\n現在演員持有數的可擴充數：" + Singleton<UserStatus>.GetInstance().playerState.cardAdd + "張\n現在演員持有數的可擴充數：" + this.m_appendNumLimit + "張";
			this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "已無法再增加演員持有數").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText2).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			return;
		}
		// A price equal to the jewel balance is allowed.
		if (this.m_appendUseJewel > Singleton<UserStatus>.GetInstance().playerState.jewel)
		{
			this.DialogBuilder().PartsAllActive(false);
			string msgText3 = Utility.ColorDefaultTextStr + "要增加演員持有數需要夢石" + this.m_appendUseJewel + "個";
			this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "夢石不足").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText3).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 50f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			return;
		}
		// The confirm text works out the capacity and jewel balance after purchase locally. The
		// result dialog later shows the values from playerState after the request.
		this.DialogBuilder().PartsAllActive(false);
		string msgText4 = string.Concat(new object[]
		{
			Utility.ColorDefaultTextStr,
			"要使用夢石",
			this.m_appendUseJewel,
			"個 來增加演員持有數嗎?\n\n演員持有：",
			Singleton<UserStatus>.GetInstance().playerState.CardMax,
			"張→",
			Utility.ColorParameterUpStr,
			Singleton<UserStatus>.GetInstance().playerState.CardMax + this.m_appendCardBoxNum,
			"張\n",
			Utility.ColorDefaultTextStr,
			"夢石：",
			Singleton<UserStatus>.GetInstance().playerState.jewel,
			"個→",
			Utility.ColorParameterDownStr,
			Singleton<UserStatus>.GetInstance().playerState.jewel - this.m_appendUseJewel,
			"個"
		});
		// Two-button layout puts Decide at x 200 and Cancel at x −200. Single-button dialogs
		// center Decide at x 0.
		this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "增加演員持有數").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText4).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(200f, -100f, 0f)).PartsActive<UIButtonCustom>("CancelBtnBase", true).ChangePos<UIButtonCustom>("CancelBtnBase", new Vector3(-200f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnDecideAppendCardBox));
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
	}

	/// <summary>
	/// Registers OnCloseDlgDecideAppendCardBox as the close callback and then closes, so the
	/// purchase starts from the close path and not straight from the click.
	/// </summary>
	private void OnClickDlgBtnDecideAppendCardBox()
	{
		this.DialogBuilder().SetCloseCallback(new EventDelegate.Callback(this.OnCloseDlgDecideAppendCardBox));
		this.DialogBuilder().Close();
	}

	private void OnCloseDlgDecideAppendCardBox()
	{
		// The snapshot must come before the request, because the result dialog reads playerState
		// again afterward to show old → new.
		this.m_prevCardBox = Singleton<UserStatus>.GetInstance().playerState.CardMax;
		this.m_prevJewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
		base.Request(new EventDelegate.Callback(this.RequestAddCardHavingShopItem), new EventDelegate.Callback(this.OnFinishedRequestAddCardHavingShopItem));
	}

	private void RequestAddCardHavingShopItem()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderAddCardHavingShopItem(false, true, true);
	}

	private void OnFinishedRequestAddCardHavingShopItem()
	{
		// Refreshes the header's jewel count, since the purchase spends jewels.
		this.m_menuCommonDisp.RenewDispStoneNum();
		this.DialogBuilder().PartsAllActive(false);
		string msgText = string.Concat(new object[]
		{
			Utility.ColorDefaultTextStr,
			"演員持有數已增加。\n\n",
			Utility.ColorDefaultTextStr,
			"演員持有數：",
			this.m_prevCardBox,
			"→",
			Utility.ColorParameterUpStr,
			Singleton<UserStatus>.GetInstance().playerState.CardMax,
			"\n",
			Utility.ColorDefaultTextStr,
			"夢石：",
			this.m_prevJewel,
			"個→",
			Utility.ColorParameterDownStr,
			Singleton<UserStatus>.GetInstance().playerState.jewel,
			"個"
		});
		this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "增加演員持有數").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
	}

	/// <summary>
	/// Uses the same dialog pattern as the card purchase: it is blocked at full AP, blocked when
	/// jewels fall short, and otherwise shows a confirm dialog.
	/// </summary>
	public void OnClickHealAp()
	{
		// localSp equal to SpMax already counts as full and blocks the heal.
		if (Singleton<UserStatus>.GetInstance().playerState.localSp >= Singleton<UserStatus>.GetInstance().playerState.SpMax)
		{
			this.DialogBuilder().PartsAllActive(false);
			string msgText = Utility.ColorDefaultTextStr + "因ＡＰ已達上限，故無法恢復";
			this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "ＡＰ已達上限").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 50f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			return;
		}
		this.m_healUseJewel = 5;
		int now = Singleton<UserStatus>.GetInstance().playerBasic.now();
		int systemMstId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.USER_DATA_SYSTEM);
		MasterData.UserDataSystem userDataSystem = Singleton<MasterStatus>.GetInstance().GetUserDataSystem(now, systemMstId);
		if (userDataSystem != null)
		{
			this.m_healUseJewel = userDataSystem.stamina_heal_jewel_num;
		}
		if (this.m_healUseJewel > Singleton<UserStatus>.GetInstance().playerState.jewel)
		{
			this.DialogBuilder().PartsAllActive(false);
			string msgText2 = Utility.ColorDefaultTextStr + "恢復AP需要夢石" + this.m_healUseJewel + "個";
			this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "夢石不足").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText2).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 50f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
			return;
		}
		this.DialogBuilder().PartsAllActive(false);
		string msgText3 = Utility.ColorDefaultTextStr + "要使用夢石" + this.m_healUseJewel + "個恢復全部AP嗎？\n\n(以AP上限值加上現有AP數。\n超過上限值時會大於限界)";
		this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "恢復全部AP").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText3).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(200f, -100f, 0f)).PartsActive<UIButtonCustom>("CancelBtnBase", true).ChangePos<UIButtonCustom>("CancelBtnBase", new Vector3(-200f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnDecideHealAp));
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CancelBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
	}

	/// <summary>
	/// Closes the open dialog. Every Close, Cancel and single-button Decide uses it.
	/// </summary>
	private void OnClickDlgBtnToClose()
	{
		this.DialogBuilder().Close();
	}

	/// <summary>
	/// Same close-callback hand-off as the card purchase: the heal request starts from
	/// OnCloseDlgDecideHealAp.
	/// </summary>
	private void OnClickDlgBtnDecideHealAp()
	{
		this.DialogBuilder().SetCloseCallback(new EventDelegate.Callback(this.OnCloseDlgDecideHealAp));
		this.DialogBuilder().Close();
	}

	private void OnCloseDlgDecideHealAp()
	{
		// Snapshots AP and jewels before the heal request for the result dialog's old → new lines.
		this.m_prevAp = Singleton<UserStatus>.GetInstance().playerState.localSp;
		this.m_prevJewel = Singleton<UserStatus>.GetInstance().playerState.jewel;
		base.Request(new EventDelegate.Callback(this.RequestHealStamina), new EventDelegate.Callback(this.OnFinishedRequestHealStamina));
	}

	private void RequestHealStamina()
	{
		MonoSingleton<RequestManager>.GetInstance().RequestOrderHealStamina(false, true, true);
		// Fetches basic player data again along with the heal order.
		MonoSingleton<RequestManager>.GetInstance().RequestPlayerBasic(true, true, true);
	}

	private void OnFinishedRequestHealStamina()
	{
		this.m_menuCommonDisp.RenewDispStoneNum();
		this.DialogBuilder().PartsAllActive(false);
		string msgText = string.Concat(new object[]
		{
			Utility.ColorDefaultTextStr,
			"已恢復全部AP。\n\n",
			Utility.ColorDefaultTextStr,
			"ＡＰ：",
			this.m_prevAp,
			"→",
			Utility.ColorParameterUpStr,
			Singleton<UserStatus>.GetInstance().playerState.localSp,
			"\n",
			Utility.ColorDefaultTextStr,
			"夢石：",
			this.m_prevJewel,
			"個→",
			Utility.ColorParameterDownStr,
			Singleton<UserStatus>.GetInstance().playerState.jewel,
			"個"
		});
		this.DialogBuilder().PartsActive<UISprite>("DialogBaseSpr", true).ChangeSpriteSize("DialogBaseSpr", new Vector2(680f, 320f)).PartsActive<UILabel>("TitleBaseLabel", true).ChangeLabel("TitleBaseLabel", "恢復全部AP").PartsActive<UILabel>("MessageBaseLabel", true).ChangeLabel("MessageBaseLabel", msgText).ChangePos<UILabel>("MessageBaseLabel", new Vector3(0f, 100f, 0f)).PartsActive<UIButtonCustom>("DecideBtnBase", true).ChangePos<UIButtonCustom>("DecideBtnBase", new Vector3(0f, -100f, 0f)).PartsActive<UIButtonCustom>("CloseBtnBase", true).Open(0f);
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("DecideBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
		EventDelegate.Set(this.DialogBuilder().AccessComponent<UIButtonCustom>("CloseBtnBase").onClick, new EventDelegate.Callback(this.OnClickDlgBtnToClose));
	}

	/// <summary>
	/// Required by the payment interfaces. This class only uses the product-list query, so these
	/// callbacks do nothing.
	/// </summary>
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
	}

	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
	}

	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
	}

	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
	}

	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg)
	{
	}

	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
	}
}
