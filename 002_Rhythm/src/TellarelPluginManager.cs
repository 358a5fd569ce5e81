/*
 * Unity component that forwards landing, login, binding, shortcut and purchase calls to the
 * TellarelPlugin on the same GameObject. The plugin's replies arrive as strings in getResponse,
 * which passes them to every listener on the static CallBack delegate. A purchase sets purchasing
 * and subscribes AndroidPurchaseResponse. That handler maps the failed, cancelled and success
 * texts to status names for dorbetorPurchase, then unsubscribes itself. Start must run before the
 * forwarding methods, because they use the plugin reference that Start fetches.
 */
using UnityEngine;

/// <summary>
/// Makes Unity add a TellarelPlugin to the GameObject if none is there, so the GetComponent call in
/// Start finds one.
/// </summary>
[RequireComponent(typeof(TellarelPlugin))]
public class TellarelPluginManager : MonoSingleton<TellarelPluginManager> {
    public delegate void CallbackResponse(string result);
    private TellarelPlugin tellarelPlugin;
    public static PurchaseService dorbetorPurchaseService;
    public static Purchase dorbetorPurchase = null;
    public static bool purchasing = false;
    public static bool isPurchaseResponse = false;
    /// <summary>
    /// Static multicast delegate shared by every instance; ClearListener also drops a pending
    /// purchase handler.
    /// </summary>
    public static CallbackResponse CallBack = null;

    /// <summary>
    /// Returns an empty string until Start has fetched the plugin. After that, the id depends on
    /// which substring the HTTP base URL holds, with "1" as the fallback; a URL containing "dctios"
    /// gives "11".
    /// </summary>
    public string GetServerId
    {
        get
        {
            if (tellarelPlugin != null)
            {
                // This test comes first, so a URL holding both substrings gives "99".
                if (Dorbetor.Http.base_url.Contains("dctvpn"))
                {
                    return "99";
                }
                else if (Dorbetor.Http.base_url.Contains("dctios"))
                {
                    return "11";
                }
                else
                {
                    return "1";
                }
            }
            else
            {
                return string.Empty;
            }
        }
    }

	// Use this for initialization
	void Start () {
        tellarelPlugin = GetComponent<TellarelPlugin>();
	}
	
	public void callonLanding(bool isShowGuest = true)
	{
        tellarelPlugin.callonLanding(isShowGuest);
	}
    public void callLogin() 
	{
        tellarelPlugin.callonLogin();
    }
    public void callBind() 
	{
        tellarelPlugin.callonBinding();
    }
    public void callPurchase(string productId, string account, string toAccount, string serverId, string extra)
    {
        purchasing = true;
        tellarelPlugin.callonPurchase(productId, account, toAccount, serverId, extra);
        // Each call adds one more subscription. A subscription is removed only when a failed,
        // cancelled or success result arrives.
        CallBack += AndroidPurchaseResponse;
    }
    //展示快捷窗	
	public void callonShowShortcut(string account)
    {
        tellarelPlugin.callonShowShortcut(account);
    }
    //隐藏快捷窗
	void CloseS()
	{
		tellarelPlugin.callonCloseShortcut();
	}

    /// <summary>
    /// Receives the plugin's result text, logs it, then passes it to every subscribed listener.
    /// </summary>
    public void getResponse(string result)
    {
        Debug.Log(result);
        if (CallBack != null)
        {
            CallBack(result);
        }
    }

    public static void AddListener(CallbackResponse cb)
    {
        CallBack += cb;
    }

    public static void RemoveListener(CallbackResponse cb)
    {
        CallBack -= cb;
    }
    public static void ClearListener()
    {
        CallBack = null;
    }
    /// <summary>
    /// Failure and cancel must match their texts exactly, but success only needs to contain
    /// "purchase success", so extra text after it still matches.
    /// </summary>
    private void AndroidPurchaseResponse(string tellarelResult)
    {
        switch (tellarelResult)
        {
            case "purchase failed":
                isPurchaseResponse = true;
                OnPluginPaymentTransaction("PaymentTransactionFailed");
                CallBack -= AndroidPurchaseResponse;
                
                break;
            case "purchase cancel":
                isPurchaseResponse = true;
                OnPluginPaymentTransaction("PaymentTransactionPushCancel");
                CallBack -= AndroidPurchaseResponse;

                break;
            // Closing the SDK leaves the handler subscribed and isPurchaseResponse unchanged.
            case "close SDK":
                break;
            default:
                if (tellarelResult.Contains("purchase success"))
                {
                    isPurchaseResponse = true;
                    OnPluginPaymentTransaction("PaymentTransactionPurchased");
                    CallBack -= AndroidPurchaseResponse;
                }
                break;
        }
    }
    /// <summary>
    /// Sets the flag itself as well, so direct callers also mark that a response came. The status
    /// is forwarded only if a purchase object has been assigned.
    /// </summary>
    public void OnPluginPaymentTransaction(string status)
    {
        isPurchaseResponse = true;
        
        if (dorbetorPurchase != null)
        {
            dorbetorPurchase.OnPluginPaymentTransaction(status);
        }
    }
    /// <summary>
    /// Reports the plugin's own state rather than the static purchasing flag.
    /// </summary>
    public bool isPurchaing() {
        return tellarelPlugin.isPurchaing();
    }
}
