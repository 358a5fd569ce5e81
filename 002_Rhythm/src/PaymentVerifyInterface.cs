/*
 * Receives a payment verification status, its data, a network error code and a reconnector.
 */
using UnityEngine;

public interface PaymentVerifyInterface {

	void OnPaymentVerify( PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon );
}
