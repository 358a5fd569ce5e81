// 課金検証: after the store reports a purchase, its receipt goes to the server, which checks the payment
// and gives the item. Server call, in the form of Purchase's purchase/* calls (GET, the parameters
// X_OR-encoded in the last path segment):
//   purchase/verify_payment/{X_OR(JSON {"sid", "receipt", "signature", "purchase_item_data_id"})}
// answered with the Rpc envelope (see Ralnezo/Rpc.cs):
//   "err" null : SUCCESS, "data" = {"asset_type_id", "asset_id", "asset_count",
//                "discount_assets": [{"asset_type_id", "asset_id", "asset_count"}…]} (what was given)
//   "err" 1 : FAILED (no payment for this purchase), 2 : SVERROR, 3 : ALREADY (given before), other : INVALID
using System.Collections;
using UnityEngine;

public class PaymentVerify
{
	public enum STATUS_CODE
	{
		NONE,
		SUCCESS,
		ALREADY,
		FAILED,
		SVERROR,
		INVALID,
	}

	public delegate void Reconnector();

	private static PaymentVerifyInterface callback = null;

	//-----------------------------
	/**
	 *  初期化: gameObj is the owner of the purchase service; verifying needs nothing on it.
	 */
	public static void init(GameObject gameObj, PaymentVerifyInterface _callback)
	{
		callback = _callback;
	}

	public static void destroy()
	{
		callback = null;
	}

	//-----------------------------
	/**
	 *  レシート検証
	 */
	public static void verifyData(string sid, string receipt, string signature, string itemDataId)
	{
		Hashtable postData = new Hashtable();
		postData.Add("sid", sid);
		postData.Add("receipt", receipt);
		postData.Add("signature", signature);
		postData.Add("purchase_item_data_id", itemDataId);
		string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, Dorbetor.NewJSON.JsonEncode(postData));

		Dorbetor.HttpHandler h = new Dorbetor.HttpHandler("purchase/verify_payment/" + encrypted, Dorbetor.HttpHandler.Method.GET);
		Reconnector recon = delegate() {
			Dorbetor.Http.connect(h);
		};

		h.loaded = delegate(byte[] data) {
			Ralnezo.Rpc rpc = new Ralnezo.Rpc(Ralnezo.Security.Mode.X_OR, data);
			if (rpc.err != null) {
				int err = (int)(double)rpc.err;
				if (err == 1) {
					result(STATUS_CODE.FAILED, null, -1, recon);
				} else if (err == 2) {
					result(STATUS_CODE.SVERROR, null, -1, recon);
				} else if (err == 3) {
					result(STATUS_CODE.ALREADY, null, -1, recon);
				} else {
					result(STATUS_CODE.INVALID, null, -1, recon);
				}
			} else if (rpc.data is Hashtable) {
				result(STATUS_CODE.SUCCESS, new PaymentVerifyTypeData((Hashtable)rpc.data), -1, recon);
			} else {
				result(STATUS_CODE.INVALID, null, -1, recon);
			}
		};

		h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
			result(STATUS_CODE.SVERROR, null, error_code, recon);
		};

		Dorbetor.Http.connect(h);
	}

	private static void result(STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, Reconnector recon)
	{
		if (callback != null) callback.OnPaymentVerify(status, data, neterr_code, recon);
	}
}
