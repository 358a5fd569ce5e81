/*
 * Runs purchase-service calls from on-screen debug buttons and logs the results that come back
 * through two callback interfaces. Start logs readiness, then sets the HTTP base address and the
 * connector factory. The "init Purchase" button registers this object with PurchaseService and
 * keeps the returned id. "dest Purchase" hands that id back before destroying the service. The
 * buy, product-list and age buttons fire requests, and the interface methods only log their status
 * codes, network codes and data.
 */
using UnityEngine;

public class PurchaseSample : UnityEngine.MonoBehaviour, PaymentVerifyInterface, PurchaseInterface
{
  /// <summary>
  /// Holds the id that PurchaseService.init returns; it stays 0 until the init button is pressed,
  /// so pressing "dest Purchase" first passes 0.
  /// </summary>
  int PurchaseServiceId;

	// Use this for initialization
  void Start()
  {
    UnityEngine.Debug.Log("is Ready :" + PurchaseService.isReady());

    // Both HTTP settings run once in Start, ahead of the button handlers in OnGUI that issue
    // requests.
    Dorbetor.Http.base_url = "http://localhost/symfony/web/app_dev.php/";
    Dorbetor.Http.Init(new Dorbetor.HttpConnector.Creater(Dorbetor.UniWebConnector.Factory));
  }

	// Update is called once per frame
	void Update () {
		
	}
  void OnGUI()
  {
    if (GUI.Button(new Rect(10, 10, 300, 30), "init Purchase"))
    {
      // The same object is passed twice, once for each of the two callback interfaces the class
      // implements.
      PurchaseServiceId = PurchaseService.init(this, this);
    }
    if (GUI.Button(new Rect(10, 50, 300, 30), "dest Purchase"))
    {
      // The registration is released by its id, then the service is destroyed, and isReady is
      // logged to show the state after teardown.
      PurchaseService.dest(PurchaseServiceId);
      PurchaseService.destroy();
      UnityEngine.Debug.Log("is Ready :" + PurchaseService.isReady());
    }
    if (GUI.Button(new Rect(10, 100, 300, 30), "iOS buyProduct"))
    {
      // The two buy buttons differ only in the product identifier string, and both pass null as
      // the second argument.
      PurchaseService.buyProduct("com.dorbetor.GachidamaTest.P000", null);

    }
    if (GUI.Button(new Rect(10, 140, 300, 30), "Android buyProduct"))
    {
      PurchaseService.buyProduct("com.company.theatre.test000", null);
    }

    if (GUI.Button(new Rect(10, 180, 300, 30), "getProductsList"))
    {
      PurchaseService.getProductsList();
    }
    if (GUI.Button(new Rect(10, 220, 300, 30), "setAge 2015/01"))
    {
      // Fixed values matching the button label, year 2015 and month 1.
      int year = 2015;
      int month = 1;
      PurchaseService.setAge(year, month);
    }
    if (GUI.Button(new Rect(10, 260, 300, 30), "getAge"))
    {
      PurchaseService.getAge();
    }

    if (GUI.Button(new Rect(10, 300, 300, 30), "isReady"))
    {
      UnityEngine.Debug.Log("is Ready :" + PurchaseService.isReady());
    }
  }

  public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
  {
    UnityEngine.Debug.Log("OnPaymentTransaction; status(" + status + ")");

    bool is_error = false;
    string msgid = string.Empty;

    // レスポンスコードの取得
    switch (status)
    {
      // In-progress statuses only log; is_error stays false, so the formatting block below is
      // skipped.
      case Purchase.PAYMENT_TRANSACTION.PURCHASING:
      case Purchase.PAYMENT_TRANSACTION.PURCHASED:
      case Purchase.PAYMENT_TRANSACTION.VERIFY:
        UnityEngine.Debug.Log("儲值處理中");
        break;
      // Failure statuses set is_error but leave msgid empty, so the block below logs "error : "
      // with no text after it.
      case Purchase.PAYMENT_TRANSACTION.FAILED:
      case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
      case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
        UnityEngine.Debug.Log("儲值失敗");
        is_error = true;
        break;
      // NOT_ALLOWED and ALREADY_PURCHASING set both a message id and is_error, so they reach the
      // formatting block with non-empty text.
      case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
        UnityEngine.Debug.Log("未許可");
        msgid = "Server.Purchase.PaymentUnAuth";
        is_error = true;
        break;
      case Purchase.PAYMENT_TRANSACTION.CANCELED:
        UnityEngine.Debug.Log("取消");
        break;
      case Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING:
        msgid = "Server.Purchase.PaymentChecking";
        is_error = true;
        break;
      // NONE and any unlisted value set a message id but leave is_error false, so the formatting
      // block does not run for them.
      case Purchase.PAYMENT_TRANSACTION.NONE:
      default:
        UnityEngine.Debug.Log("未知錯誤");
        msgid = "Server.Purchase.NetworkError";
        break;
    }

    // エラーダイアログに表示させるメッセージの整形
    if (is_error == true)
    {
      // Turns "<br>" into a newline and "[status]" into the enum name; the ids set above contain
      // neither placeholder, so they pass through unchanged.
      msgid = msgid.Replace("<br>", "\n");
      msgid = msgid.Replace("[status]", status.ToString());

      UnityEngine.Debug.Log("error : " + msgid);
    }
  }

  public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
  {
    // The network code is appended only when it is above 0: a code of 0 logs just the status,
    // while 503 adds "  netstate: 503".
    UnityEngine.Debug.Log("OnPaymentVerify: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
  }

  public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
  {
    UnityEngine.Debug.Log("OnUpdateAgeLimitRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
  }

  public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
  {
    UnityEngine.Debug.Log("OnFindAgeLimitRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
    UnityEngine.Debug.Log("Age data :" + year + "/" + month);
  }

  public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
  {
    UnityEngine.Debug.Log("OnProductsListRequest: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));

    // Dumps each item's fields, and prints the discount section only when discount_assets has at
    // least one entry.
    foreach (PurchaseItemTypeData item in data)
    {
      UnityEngine.Debug.Log("purchase_item_data_id : " + item.purchase_item_data_id);
      UnityEngine.Debug.Log("name : " + item.name);
      UnityEngine.Debug.Log("price : " + item.price);
      UnityEngine.Debug.Log("item_identifier : " + item.item_identifier);
      UnityEngine.Debug.Log("asset_type_id : " + item.asset_type_id);
      UnityEngine.Debug.Log("asset_id : " + item.asset_id);
      UnityEngine.Debug.Log("asset_count : " + item.asset_count);
      UnityEngine.Debug.Log("effective_from : " + item.effective_from);
      UnityEngine.Debug.Log("effective_to : " + item.effective_to);

      if(item.discount_assets.Length > 0)
      {
        UnityEngine.Debug.Log("Discount Data");

        foreach(PurchaseDiscountTypeData discount_item in item.discount_assets)
        {
          UnityEngine.Debug.Log("discount asset_type_id : " + discount_item.asset_type_id);
          UnityEngine.Debug.Log("discount asset_id : " + discount_item.asset_id);
          UnityEngine.Debug.Log("discount asset_count : " + discount_item.asset_count);
        }
      }
    }
  }
  //最初の購入支払う時にエラーか判断する
  public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg)
  {
    UnityEngine.Debug.Log("OnCouldBuyPaymentFailed: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
  }
  //StoreCommonTransactionLog
  //StoreTransactionItem
  public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
  {
   UnityEngine.Debug.Log("OnGetSCTL: " + status + (neterr_code > 0 ? "  netstate: " + neterr_code : string.Empty));
  }
}
