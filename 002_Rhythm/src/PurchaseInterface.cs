/*
 * Callbacks for purchase steps: age-limit lookup and update, the product list, buy-failure title
 * and message, transaction status, and a URL for SCTL. When a call through this interface omits
 * the network error code, it is 0.
 */
using UnityEngine;

public interface PurchaseInterface {

	void OnFindAgeLimitRequest( Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code = 0 );

	void OnUpdateAgeLimitRequest( Purchase.AGE_LIMIT_UPDATE status, int neterr_code = 0 );

	void OnProductsListRequest( Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code = 0 );

	void OnCouldBuyPaymentFailed( Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code = 0, string title = null, string msg = null );

	void OnPaymentTransaction( Purchase.PAYMENT_TRANSACTION status );

	void OnGetSCTL( Purchase.SCTL_REQUEST status, string url, int neterr_code = 0 );
}
