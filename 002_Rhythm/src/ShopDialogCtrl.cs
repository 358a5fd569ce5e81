/*
 * Runs the in-game stone purchase flow. On enable it finds its child dialogs, registers with
 * PurchaseService as both verify and purchase listener, and queues a product-list and age lookup
 * through RequestCtrl. A COMPLETED product list becomes ShopItemData once the service is ready and
 * is handed to the jewel dialog, where a BUY choice either opens the age check or starts
 * buyProduct. Store and verify callbacks set m_paymentTransactionState, m_paymentResult and
 * m_successMode, and Update reads these to close the jewel dialog, show the result, refresh player
 * data and finally call TermWork. Most info dialogs close into TermShopDialog, which starts that
 * final sequence.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ShopDialogCtrl : MonoBehaviour, PaymentVerifyInterface, PurchaseInterface
{
	/// <summary>
	/// Executed by TermWork after the stone display is renewed and before this object is
	/// deactivated; null is allowed.
	/// </summary>
	public EventDelegate OnFinished;

	private RequestCtrl m_requestCtrl;
	private MenuCommonDisp m_menuCommonDisp;
	private JewelDialogCtrl m_jewelDialogCtrl;
	private AgeCheckDialog2Ctrl m_ageCheckDialogCtrl;
	private ShopInfoPanelCtrl m_shopInfoDialogCtrl;
	private AgeCheckInfoDialogCtrl m_ageCheckInfoDialogCtrl;
	/// <summary>
	/// Handle from PurchaseService.init in OnEnable; TermWork passes it back to
	/// PurchaseService.dest.
	/// </summary>
	private int m_purchaseServiceId;
	/// <summary>
	/// Product list from the last COMPLETED list callback. OnRequestPurchaseBuyProduct indexes it
	/// with the jewel dialog's listIdx, which works because CreateShopList builds
	/// m_shopItemDataList in the same order.
	/// </summary>
	private PurchaseItemTypeData[] m_getItemTypeList;
	private List<JewelDialogCtrl.ShopItemData> m_shopItemDataList;
	/// <summary>
	/// Last verify status, set in OnPaymentVerify and reset to NONE in TermWork.
	/// </summary>
	private PaymentVerify.STATUS_CODE m_paymentResult;
	/// <summary>
	/// Product of the current purchase; Update sends it with the cancel-order request when the
	/// transaction ends in CHECK_IN or CANCEL_OR_ERROR.
	/// </summary>
	private PurchaseItemTypeData m_buyProductData;
	// バナー管理用
	private List<GameObject> m_bannerObjList;
	// お支払い進行状況のチェック用
	private enum PAYMENT_TRANSACTION_STATE : int{
		NO_CHECK = 0,
		CHECK_IN,
		PARCHASING,
		SUCCESS,
		CANCEL_OR_ERROR,
	}
	/// <summary>
	/// CHECK_IN is set when a purchase is issued. OnPaymentTransaction sets SUCCESS on PURCHASED,
	/// and moves any other status that arrives while still CHECK_IN to CANCEL_OR_ERROR.
	/// </summary>
	private PAYMENT_TRANSACTION_STATE m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
	// 夢石購入処理が完了した際クライアントが使用しているプレイヤー情報最新化用
	private enum REQUEST_STATE : int {
		NONE = 0,
		REQUEST,
		WAIT,
		FINISH,
	}
	/// <summary>
	/// Final sequence run by Update. REQUEST sends refresh requests (plus a cancel order for an
	/// unfinished payment), WAIT polls RequestManager until it is idle, and FINISH calls TermWork,
	/// which sets it back to NONE.
	/// </summary>
	private REQUEST_STATE m_requestState = REQUEST_STATE.NONE;
	private enum SUCCESS_MODE : int
	{
		NONE = 0,
		CLOSE_JEWEL_DIALOG,
		CLOSE_JEWEL_DIALOG_WAIT,
		OPEN_RESULT_DIALOG,
	}
	/// <summary>
	/// Success sequence run by Update after a verified purchase. An open jewel dialog is closed
	/// first (CLOSE_JEWEL_DIALOG, then CLOSE_JEWEL_DIALOG_WAIT); then OPEN_RESULT_DIALOG shows the
	/// success info and returns to NONE.
	/// </summary>
	private SUCCESS_MODE m_successMode = SUCCESS_MODE.NONE;

	// 年齢制限設定済み判定
	private static bool isAgeSet = false;

	/// <summary>
	/// Components are looked up only on the first enable. The banner list, service registration,
	/// success mode and transaction state are reset on every enable, so reopening the shop starts a
	/// fresh flow. PurchaseService.init runs before the product-list request is queued.
	/// </summary>
	void OnEnable()
	{
		if (m_menuCommonDisp == null) {
			m_menuCommonDisp = transform.parent.GetSafeComponent<MenuCommonDisp> ();
		}

		if (m_requestCtrl == null) {
			m_requestCtrl = transform.SafeFind ("RequestCtrl").GetSafeComponent<RequestCtrl> ();
		}

		if (m_jewelDialogCtrl == null) {
			m_jewelDialogCtrl = transform.SafeFind ("JewelDialogBase").GetSafeComponent<JewelDialogCtrl> ();
		}

		if (m_ageCheckDialogCtrl == null) {
			m_ageCheckDialogCtrl = transform.SafeFind( "AgeCheckDialog2Base" ).GetSafeComponent<AgeCheckDialog2Ctrl>();
		}

		if (m_shopInfoDialogCtrl == null) {
			m_shopInfoDialogCtrl = transform.SafeFind( "ShopInfoPanel/ShopInfoDialogBase" ).GetSafeComponent<ShopInfoPanelCtrl>();
		}

		if (m_ageCheckInfoDialogCtrl == null) {
			m_ageCheckInfoDialogCtrl = transform.SafeFind ("AgeCheckInfoDialogBase").GetSafeComponent<AgeCheckInfoDialogCtrl> ();
		}

		m_bannerObjList = new List<GameObject> ();
		m_purchaseServiceId = PurchaseService.init(this, this);
		m_requestCtrl.OrderRequest( OnRequestPurchaseGetProductsList, OnFinishedPurchaseGetProductsList ) ;
		m_successMode = SUCCESS_MODE.NONE;
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;
	}

	/// <summary>
	/// Runs when RequestCtrl executes the queued request; the answers come back asynchronously
	/// through the listener callbacks below.
	/// </summary>
	private void OnRequestPurchaseGetProductsList(){
		Dorbetor.Log.i ("OnRequestPurchaseGetProductsList");
		// 商品一覧の情報を取得
		PurchaseService.getProductsList();
		// 年齢制限設定済みかどうか
		PurchaseService.getAge();
	}

	private void OnFinishedPurchaseGetProductsList(){
	}

	/// <summary>
	/// Acts only once the age dialog has tweened down to zero scale. If no birth date was set, the
	/// purchase is treated as cancelled; otherwise the chosen year and month go to the confirmation
	/// dialog.
	/// </summary>
	public void OnFinishedAgeCheck() {
		if (m_ageCheckDialogCtrl.transform.localScale == Vector3.zero) {
			if (m_ageCheckDialogCtrl.isAgeSet == false) {
				OpenCancelDialog();
				return ;
			}
			m_ageCheckInfoDialogCtrl.Begin(
				m_ageCheckDialogCtrl.birthYear,
				m_ageCheckDialogCtrl.birthMonth
			);
		}
	}

	/// <summary>
	/// OK queues the setAge request, and CANCEL reopens the age input dialog so the date can be
	/// entered again. Any other result does nothing.
	/// </summary>
	public void OnFinishedAgeCheckInfo() {
		if (m_ageCheckInfoDialogCtrl.transform.localScale == Vector3.zero) {
			switch (m_ageCheckInfoDialogCtrl.result) {
			case AgeCheckInfoDialogCtrl.RESULT.OK:
				m_requestCtrl.OrderRequest( OnRequestPurchaseSetAge, OnFinishedPurchaseSetAge );
				break;
			case AgeCheckInfoDialogCtrl.RESULT.CANCEL:
				m_ageCheckDialogCtrl.gameObject.SetActive( true );
				break;
			}
		}
	}

	private void OnRequestPurchaseSetAge() {
		// 年齢制限設定値更新
		Dorbetor.Log.i ("OnRequestPurchaseSetAge");
		// The age dialog holds the calendar year and a 0-based month; the month is sent 1-based,
		// e.g. month 0 is sent as 1.
		PurchaseService.setAge(m_ageCheckDialogCtrl.birthYear,m_ageCheckDialogCtrl.birthMonth + 1);
	}

	private void OnFinishedPurchaseSetAge() {
	}

	/// <summary>
	/// Only flags REQUEST; Update does the refresh and shutdown over the following frames.
	/// TermShopDialog does the same and is the close callback for most info dialogs.
	/// </summary>
	private void WorkFinish() {
		m_requestState = REQUEST_STATE.REQUEST;
	}

	private void TermShopDialog() {
		m_requestState = REQUEST_STATE.REQUEST;
	}

	/// <summary>
	/// Last step, called from Update in FINISH. It renews the stone display, notifies OnFinished,
	/// deactivates the shop, releases the PurchaseService registration and clears state so the next
	/// OnEnable starts clean.
	/// </summary>
	private void TermWork(){
		m_menuCommonDisp.RenewDispStoneNum ();
		if (OnFinished != null) {
			OnFinished.Execute ();
		}
		gameObject.SetActive (false);
		PurchaseService.dest(m_purchaseServiceId);
		PurchaseService.destroy();
		m_paymentResult = PaymentVerify.STATUS_CODE.NONE;
		m_requestState = REQUEST_STATE.NONE;
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.NO_CHECK;

		// バナー削除
		foreach(GameObject obj in m_bannerObjList){
			// Destroys the banner clones made by CreateBannerList; the list object itself is
			// replaced in OnEnable.
			Destroy(obj);
		}
	}


	/// <summary>
	/// While isAgeSet is false, BUY goes through the age dialog first. isAgeSet is static, so once
	/// an age callback sets it, it also holds for later shop openings. RESUME leaves the flow as it
	/// is.
	/// </summary>
	public void OnFinishedJewel()
	{
		switch (m_jewelDialogCtrl.result) {
		case JewelDialogCtrl.RESULT.BUY:
			if( isAgeSet == false ){
				m_ageCheckDialogCtrl.gameObject.SetActive( true );
			} else {
				m_requestCtrl.OrderRequest( OnRequestPurchaseBuyProduct, OnFinishedPurchaseBuyProduct ) ;
			}
			break;
		case JewelDialogCtrl.RESULT.CANCEL:
			OpenCancelDialog ();
			break;
		case JewelDialogCtrl.RESULT.RESUME:
			break;
		}
	}

	/// <summary>
	/// The jewel dialog's listIdx indexes m_getItemTypeList directly. The state becomes CHECK_IN
	/// before the store call, so OnPaymentTransaction can tell a pending purchase from one that has
	/// ended. On Android and iPhone the store purchase starts with the store identifier and the
	/// item data id as a string.
	/// </summary>
	private void OnRequestPurchaseBuyProduct(){
		Dorbetor.Log.i ("OnRequestPurchaseBuyProduct");
		// 商品を選ぶ際のINDEXを取得
		int listIdx = m_jewelDialogCtrl.listIdx;
		// listIdxに合う商品をlistの中から探す
		PurchaseItemTypeData itemData = m_getItemTypeList [listIdx];
		m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CHECK_IN;
		m_buyProductData = itemData;
		// 購入処理実行
		if (Application.platform == RuntimePlatform.Android) {
			PurchaseService.buyProduct (itemData.item_identifier, m_buyProductData.purchase_item_data_id.ToString());
		} else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			PurchaseService.buyProduct (itemData.item_identifier, m_buyProductData.purchase_item_data_id.ToString());
		} else {
			// On other platforms the purchase is simulated. Setting SUCCESS means the final
			// sequence in Update sends no cancel order, and the dummy dialog closes into
			// TermShopDialog.
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.SUCCESS;
			m_shopInfoDialogCtrl.Begin ("夢石購買dummy", "以為有購買夢石。\n(為debug用只在UNITY_EDITOR啟動時追加)", TermShopDialog);
		}
	}

	private void OnFinishedPurchaseBuyProduct(){
	}

	/// <summary>
	/// Close callback of the success dialog. It acts only at zero scale and then starts the final
	/// sequence.
	/// </summary>
	public void OnFinishedInfo() {
		if (m_shopInfoDialogCtrl.transform.localScale == Vector3.zero) {
			Dorbetor.Log.i ("Purchase Finish.");
			WorkFinish();
		}
	}

	//一覧情報取得時のコールバッグ
	public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status_, PurchaseItemTypeData[] data_, int neterr_code_)
	{
		// COMPLETED continues with no dialog. NETERROR, NONE and FAILED open error dialogs that
		// close into TermShopDialog, and every non-COMPLETED status returns before the list is
		// stored.
		Debug.Log("OnProductsListRequest: " + status_ + (neterr_code_ > 0 ? "  netstate: " + neterr_code_ : string.Empty));
		switch (status_)
		{
		case Purchase.PURCHASE_LIST_REQUEST.COMPLETED:
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NETERROR:
			OpenNetErrorDialog();
			break;
		case Purchase.PURCHASE_LIST_REQUEST.NONE:
		case Purchase.PURCHASE_LIST_REQUEST.FAILED:
			OpenCommonErrorDialog();
			break;
		}
		if (status_ != Purchase.PURCHASE_LIST_REQUEST.COMPLETED) return;

		m_getItemTypeList = data_;
		// The list is stored at once, but it is built in a coroutine because building must wait
		// for PurchaseService.isReady.
		StartCoroutine (shopItemDataListSetting(data_));
	}

	/// <summary>
	/// yield return 0 waits one frame, so isReady is polled once per frame. The list is then built
	/// and passed to the jewel dialog, and the coroutine keeps waiting for as long as the service
	/// is not ready.
	/// </summary>
	public IEnumerator shopItemDataListSetting(PurchaseItemTypeData[] data_){
		while (PurchaseService.isReady () == false) {
			yield return 0;
		}
		CreateShopList (data_);
		m_jewelDialogCtrl.Setting (this, m_shopItemDataList);
	}

	//バナーリスト生成
	public void CreateBannerList(){
		// すでに作成済みだったら何もしない
		if (m_bannerObjList.Count > 0) return;

		// Does nothing if banners already exist. With one or more commercial entries, it hides the
		// none label and clones the BannerBase template once per entry, loading each entry's img
		// path into its texture. With a null or empty list it only shows the none label.
		if (Singleton<UserStatus>.GetInstance ().purchaseCommercialList != null &&
		    Singleton<UserStatus>.GetInstance ().purchaseCommercialList.Count > 0) {

			GameObject BannerObj = transform.SafeFind ("JewelDialogBase/CampaignBase/BannerListPanel/BannerBase").gameObject;
			transform.SafeFind ("JewelDialogBase/CampaignBase/CampaignUIBase/NoneLabel").gameObject.SetActive(false);
			for (int i = 0; i < Singleton<UserStatus>.GetInstance ().purchaseCommercialList.Count; i++) {
				GameObject BannerObjInstance = (GameObject)Instantiate (BannerObj);
				BannerObjInstance.transform.parent = BannerObj.transform.parent;
				// Clones stack downward 106 units apart from y = 58: entry 0 at 58, entry 1 at
				// -48, entry 2 at -154.
				BannerObjInstance.transform.localPosition = new Vector3 (0, 58f - (i * 106f), 0f);
				BannerObjInstance.transform.localScale = Vector3.one;
				//バナーにテクスチャをセット
				UITexture BannerTex = BannerObjInstance.transform.SafeFind ("BannerTex").GetSafeComponent<UITexture> ();
				Hashtable obj = (Hashtable)Singleton<UserStatus>.GetInstance ().purchaseCommercialList [i];
				string path = (string)obj ["img"];
				new TextureAssetCallBack (ref BannerTex, path);
				m_bannerObjList.Add (BannerObjInstance);
				BannerObjInstance.SetActive (true);
			}
		} else {
			GameObject BannerObj = transform.SafeFind ("JewelDialogBase/CampaignBase/BannerListPanel/BannerBase").gameObject;
			transform.SafeFind ("JewelDialogBase/CampaignBase/CampaignUIBase/NoneLabel").gameObject.SetActive(true);
		}

	}

	//ショップ情報作成
	private void CreateShopList(PurchaseItemTypeData[] data_){
		// Builds one ShopItemData per product, in input order; each call replaces
		// m_shopItemDataList.
		Dorbetor.Log.i ("CreateShopList");
		m_shopItemDataList = new List<JewelDialogCtrl.ShopItemData>();
		foreach (PurchaseItemTypeData itemDataOne in data_) {
			JewelDialogCtrl.ShopItemData shopDataOne = new JewelDialogCtrl.ShopItemData ();
			AssetData.Asset assetOne = new AssetData.Asset (
				itemDataOne.asset_type_id,
				itemDataOne.asset_id,
				itemDataOne.asset_count
			);
			shopDataOne.asset = assetOne;
			shopDataOne.assetName = itemDataOne.unityasset;
			shopDataOne.price = (int)itemDataOne.price;
			// The name is split on underscores. "A_B_C" gives name "A" and saleTime "B", and "A"
			// alone gives saleTime null.
			string[] nameArray = itemDataOne.name.Split ("_"[0]);
			shopDataOne.name = nameArray [0];
			if (nameArray.Length == 1) {
				// "_"が含まれていない場合、saleにnullとして格納
				shopDataOne.saleTime = null;
			} else {
				// "_"後の値をセール表記として格納
				shopDataOne.saleTime = nameArray [1];
			}
			shopDataOne.bonusAsset = null;
			// A discount asset of ITEM type with asset id 1002 only sets assetAppendNum. Any other
			// discount asset becomes bonusAsset, so when there are several, the last one wins.
			if (itemDataOne.discount_assets.Length > 0) {
				foreach (PurchaseDiscountTypeData bonus in itemDataOne.discount_assets) {
					AssetData.Asset temp = new AssetData.Asset (
						bonus.asset_type_id,
						bonus.asset_id,
						bonus.asset_count
					);
					if (temp.assetType == (int)AssetData.TYPE.ITEM && temp.assetId == 1002) {
						shopDataOne.assetAppendNum = temp.assetNum;
						continue;
					}
					shopDataOne.bonusAsset = temp;
				}
			}
			Singleton<AppLog>.GetInstance ().Log ("itemDataOne.purchase_campain_sale_count = "+itemDataOne.purchase_campain_sale_count + " : itemDataOne.purchase_campain_user_sale_count = " + itemDataOne.purchase_campain_user_sale_count);
			// num is the campaign sale count minus the user's sale count; for example 3 - 1 = 2.
			shopDataOne.num = itemDataOne.purchase_campain_sale_count - itemDataOne.purchase_campain_user_sale_count;
			m_shopItemDataList.Add (shopDataOne);
		}
	}

	//計費トランザクションのステータスが変更されたときのコールバック
	public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
	{
		// Maps the store status to flags. Only PURCHASED sets SUCCESS, and PURCHASING only logs.
		// After the switch, any status that finds the state still at CHECK_IN (PURCHASING
		// included) moves it to CANCEL_OR_ERROR, so the final sequence sends a cancel order. Only
		// the first true flag, in the order exception, error, deferred, cancel, opens a dialog.
		Singleton<AppLog>.GetInstance().Log ("OnPaymentTransaction; status("+status+")");
		bool isCancel = false;
		bool isError = false;
		bool isDeferred = false;	
		bool isException = false;
		string error = string.Empty;
		switch (status)
		{
		case Purchase.PAYMENT_TRANSACTION.PURCHASING:
			Singleton<AppLog>.GetInstance().Log ("購買中");
			break;
		case Purchase.PAYMENT_TRANSACTION.PURCHASED:
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.SUCCESS;
			break;
		case Purchase.PAYMENT_TRANSACTION.EXCEPTION:
			isException = true;
			break;

		case Purchase.PAYMENT_TRANSACTION.FAILED:
		case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
		case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
			Singleton<AppLog>.GetInstance().Log ("計費失敗");
			isError = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
			Singleton<AppLog>.GetInstance().Log ("未許可");
			error = "Server.Purchase.PaymentUnAuth";
			isError = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.CANCELED:
			Singleton<AppLog>.GetInstance().Log ("取消");
			isCancel = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING:
			error = "Server.Purchase.PaymentChecking";
			isError = true;
			break;
		case Purchase.PAYMENT_TRANSACTION.DEFERRED:
			Singleton<AppLog>.GetInstance().Log ("Family share申請中");
			isDeferred = true;
			break;

		default:
			Singleton<AppLog>.GetInstance().Log ("未知錯誤");
			error = "Server.Purchase.NetworkError";
			isError = true;
			break;
		}
		if (m_paymentTransactionState == PAYMENT_TRANSACTION_STATE.CHECK_IN) {
			m_paymentTransactionState = PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR;
		}
		// The <br> and [status] placeholders are substituted only for logging; exception and error
		// both show the common error dialog, which does not use this text.
		if (isException) {
			Debug.Log ("!!! PURCAHSE EXCEPTION !!!");
			error = error.Replace ("<br>", "\n");
			error = error.Replace ("[status]", status.ToString ());
			Singleton<AppLog>.GetInstance().Log (error);
			OpenCommonErrorDialog ();
		} else if (isError) {
			error = error.Replace ("<br>", "\n");
			error = error.Replace ("[status]", status.ToString ());
			Singleton<AppLog>.GetInstance().Log (error);
			OpenCommonErrorDialog ();
		} else if (isDeferred) {
			OpenDeferredDialog ();
		} else if (isCancel) {
			OpenCancelDialog ();
		}
	}

	//Verify結果受取りのコールバック
	public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
	{
		// The status is recorded first. ALREADY returns with no dialog. INVALID opens the editor
		// notice, which has no close callback and so does not start the final sequence.
		Debug.Log("OnPaymentVerify: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
		m_paymentResult = status;
		switch (status)
		{
		case PaymentVerify.STATUS_CODE.SUCCESS:
			break;
		case PaymentVerify.STATUS_CODE.SVERROR:
			OpenNetErrorDialog ();
			break;
		case PaymentVerify.STATUS_CODE.ALREADY:
			break;

		case PaymentVerify.STATUS_CODE.INVALID:
			OpenUnityDialog ();
			break;
		default:
			Singleton<AppLog>.GetInstance().Log ("未知錯誤");
			OpenCommonErrorDialog ();
			break;
		}
		if (status != PaymentVerify.STATUS_CODE.SUCCESS) return;

		Singleton<AppLog>.GetInstance().Log ("SUCCESS IN");


	// On success the main asset and every discount asset are added to the local player status.
	// Null data skips this grant but still starts the success sequence.
	if(data !=null){
		Dorbetor.Log.i("found data.");
		//受け取ったデータから購入したアイテムデータを再現
		AssetData.Asset assetOne = new AssetData.Asset (
			data.asset_type_id,
			data.asset_id,
			data.asset_count
		);
		Dorbetor.Log.i("get asset data. id:"+data.asset_id);

		//実アイテムをゲット
		Singleton<UserStatus>.GetInstance().AddPlayerAsset(assetOne);
		Dorbetor.Log.i("add player asset. count:"+data.asset_count);

		//受け取ったデータからディスカウントアイテムも作成
		if (data.discount_assets != null) {
			foreach (PurchaseDiscountTypeData bonus in data.discount_assets) {
				Dorbetor.Log.i("found bonus asset. type:"+bonus.asset_type_id);
				assetOne = new AssetData.Asset (
					bonus.asset_type_id,
					bonus.asset_id,
					bonus.asset_count
				);
				Dorbetor.Log.i("get bonus asset. id:"+bonus.asset_id);
				
				//購入で入手したアイテムをゲットさせる
				Singleton<UserStatus>.GetInstance().AddPlayerAsset(assetOne);
				Dorbetor.Log.i("add bonus asset. count:"+bonus.asset_count);
			}
		}
	}

		// A new success sequence starts only if none is running. An open jewel dialog is closed
		// first; otherwise the result dialog opens directly on the next Update.
		if (m_successMode == SUCCESS_MODE.NONE) {
			if (m_jewelDialogCtrl.gameObject.activeSelf) {
				m_successMode = SUCCESS_MODE.CLOSE_JEWEL_DIALOG;
			} else {
				m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
			}
		}
	}

	/// <summary>
	/// Asks the jewel dialog to close; Update then waits in CLOSE_JEWEL_DIALOG_WAIT until its
	/// GameObject is inactive.
	/// </summary>
	private void SuccessCloseJewelDialog()
	{
		m_jewelDialogCtrl.ResumeClose ();
		m_successMode = SUCCESS_MODE.CLOSE_JEWEL_DIALOG_WAIT;
	}

	/// <summary>
	/// The success dialog closes into OnFinishedInfo. The mode goes back to NONE so Update does not
	/// open the dialog again.
	/// </summary>
	private void SuccessOpenResultDialog(){
		OpenSuccessDialog ();
		Singleton<AppLog>.GetInstance().Log ("open result dialog.");
		m_successMode = SUCCESS_MODE.NONE;
	}

	//年齢制限更新のコールバック
	public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
	{
		// Only COMPLETED sets the static isAgeSet and sends the list to the jewel dialog again;
		// the user then has to choose BUY again. Errors open dialogs that close into
		// TermShopDialog.
		Debug.Log("OnUpdateAgeLimitRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
		switch (status) {
		case Purchase.AGE_LIMIT_UPDATE.NONE:
		default:
			OpenCommonErrorDialog ();
			break;
		case Purchase.AGE_LIMIT_UPDATE.COMPLETED:
			break;
		case Purchase.AGE_LIMIT_UPDATE.SVERROR:
		case Purchase.AGE_LIMIT_UPDATE.NETERROR:
			OpenNetErrorDialog ();
			break;
		}
		if (status != Purchase.AGE_LIMIT_UPDATE.COMPLETED) return;
		isAgeSet = true;
		m_jewelDialogCtrl.Setting (this, m_shopItemDataList);
		}

	//年齢制限照合のコールバック
	public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
	{
		// On FIRST a fixed year 1900 and month 1 are sent through setAge without asking the user,
		// and isAgeSet stays unchanged here. Only statuses not listed in the switch set isAgeSet.
		Debug.Log("OnFindAgeLimitRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
		Debug.Log ("Age data :" + year + "/" + month);
		switch (status) {
		case Purchase.AGE_LIMIT_REQUEST.FIRST:
			PurchaseService.setAge (1900, 1);
			break;
		case Purchase.AGE_LIMIT_REQUEST.NONE:
		case Purchase.AGE_LIMIT_REQUEST.FAILED:
		case Purchase.AGE_LIMIT_REQUEST.INVALID:
			OpenCommonErrorDialog ();
			break;
		case Purchase.AGE_LIMIT_REQUEST.SVERROR:
		case Purchase.AGE_LIMIT_REQUEST.NETERROR:
			OpenNetErrorDialog ();
			break;
		case Purchase.AGE_LIMIT_REQUEST.CANCEL:
			OpenCancelDialog ();
			break;
		default:
			isAgeSet = true;
			break;
		}
		}

	//年齢制限確認時の購入エラーのコールバック
	public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg)
	{
		// Every branch opens a dialog that closes into TermShopDialog. For MESSAGE, a null or
		// empty title or message falls back to the network error dialog.
		Debug.Log("OnCouldBuyPaymentFailed: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));

		switch (status){
		case Purchase.COULD_BUY_PAYMENT_FAILED.NONE:
		default:
			OpenCommonErrorDialog();
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.AGE_LIMIT:
			OpenAgeLimitDialog();
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.MESSAGE:
			OpenMessageErrorDialog(title, msg);
			break;
		case Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR:
		case Purchase.COULD_BUY_PAYMENT_FAILED.NETERROR:
			OpenNetErrorDialog();
			break;
		}

	}
	// SCT表記のためのURLを取得
	public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
	{
		// Only logs the status and network code.
		Debug.Log("OnGetSCTL: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
	}


	void OpenSuccessDialog()
	{
		m_shopInfoDialogCtrl.Begin ("購買夢石", "購買夢石結束。", OnFinishedInfo);
	}

	void OpenCancelDialog()
	{
		m_shopInfoDialogCtrl.Begin ("取消購買", "已取消購買。", TermShopDialog);
	}

	void OpenDeferredDialog()
	{
		m_shopInfoDialogCtrl.Begin ("購買夢石", "等待購買許可。\n許可後請重新購買夢石。", TermShopDialog);
	}
	
	void OpenProductsListDialog()
	{
		m_shopInfoDialogCtrl.Begin ("購買名單取得　失敗", "購買名單取得　失敗", TermShopDialog);
	}

	void OpenAgeLimitDialog()
	{
		m_shopInfoDialogCtrl.Begin ("超過限購額度", "因您的年齡限制每月使用金額\n已達上限，故無法使用本服務。\n每個月的額度，未滿13歳為5000円，\n未滿20歳為20000円。", TermShopDialog);
	}

	void OpenMessageErrorDialog(string title, string msg)
	{
		if (string.IsNullOrEmpty(title) == false && string.IsNullOrEmpty(msg) == false) {
			m_shopInfoDialogCtrl.Begin (title, msg, TermShopDialog);
		} else {
			OpenNetErrorDialog();
		}
	}

	void OpenNetErrorDialog()
	{
		m_shopInfoDialogCtrl.Begin ("連線錯誤", "無法購買。\n請在收訊良好的地方重新連線。", TermShopDialog);
	}

	void OpenCommonErrorDialog()
	{
		m_shopInfoDialogCtrl.Begin ("夢石購買　失敗", "夢石購買　失敗", TermShopDialog);
	}
		
	void OpenUnityDialog()
	{
		// Passes no close callback, so closing this dialog does not start the final sequence.
		m_shopInfoDialogCtrl.Begin ("UnityEditor執行中", "在UnityEditor無法測試計費處理。", null);
	}

	#region -------------------------------- Update
	void Update() {
		// The success sequence is handled before the final sequence, and each sequence advances at
		// most one state per frame. For example, REQUEST sends the requests on one frame, WAIT
		// polls on later frames, and FINISH calls TermWork after that.
		switch (m_successMode) {
		case SUCCESS_MODE.CLOSE_JEWEL_DIALOG:
			//1.
			Debug.Log (m_successMode);
			SuccessCloseJewelDialog ();
			break;
		case SUCCESS_MODE.CLOSE_JEWEL_DIALOG_WAIT:
			//2.
			Debug.Log (m_successMode);
			// Returning here also skips the final-sequence switch for this frame.
			if (m_jewelDialogCtrl.gameObject.activeSelf) {
				return;
			}
			m_successMode = SUCCESS_MODE.OPEN_RESULT_DIALOG;
			break;
		case SUCCESS_MODE.OPEN_RESULT_DIALOG:
			Debug.Log (m_successMode);
			SuccessOpenResultDialog ();
			break;
		default :
			break;
		}
		switch (m_requestState) {
		case REQUEST_STATE.NONE:
			return;
		case REQUEST_STATE.REQUEST:
			// Both refresh requests are sent once. A cancel order is added only for CHECK_IN or
			// CANCEL_OR_ERROR; SUCCESS and NO_CHECK send none.
			MonoSingleton<RequestManager>.GetInstance ().RequestPlayerState (true, true, false, true);
			MonoSingleton<RequestManager>.GetInstance ().RequestItemList (true, true, false);
			Dorbetor.Log.i("m_paymentTransactionState = " + m_paymentTransactionState);
			switch (m_paymentTransactionState) {
			case PAYMENT_TRANSACTION_STATE.CHECK_IN:
				MonoSingleton<RequestManager>.GetInstance ().RequestOrderCancelBuyPayment (m_buyProductData, true, true, false);
				break;
			case PAYMENT_TRANSACTION_STATE.CANCEL_OR_ERROR:
				MonoSingleton<RequestManager>.GetInstance ().RequestOrderCancelBuyPayment (m_buyProductData, true, true, false);
			break;
			}
			m_requestState = REQUEST_STATE.WAIT;
			break;
		case REQUEST_STATE.WAIT:
			// Stays in WAIT while RequestManager reports requests in progress.
			if (MonoSingleton<RequestManager>.GetInstance ().GetIsRequesting (false)) {
				return;
			}
			m_requestState = REQUEST_STATE.FINISH;
			break;
		case REQUEST_STATE.FINISH:
			TermWork();
			break;
		}


		return;
	}
	#endregion
}
