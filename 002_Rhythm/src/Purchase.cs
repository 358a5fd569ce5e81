using UnityEngine;
using System.Collections;

/**
 *  課金処理
 *  
 *  プラットフォームネイティブの課金コードを呼ぶ準備を行い
 *  Unity側からアクセスできるようにする
 *  
 */
public class Purchase : MonoBehaviour
{
	private const string CONFRIM_AGE_LIMIT_OK 	  = "ConfrimAgeLimitOK";
    private const string CONFRIM_AGE_LIMIT_CANCEL = "ConfrimAgeLimitCancel";
    private const string INPUT_AGE_LIMIT_CANCEL 	= "InputAgeLimitCancel";
    private const string INPUT_AGE_LIMIT_RETRY 		= "InputAgeLimitRetry";
	// 購入成功時
	private const string PAYMENT_TRANSACTION_PURCHASING 		= "PaymentTransactionPurchasing";
	private const string PAYMENT_TRANSACTION_PURCHASED 			= "PaymentTransactionPurchased";
	private const string PAYMENT_TRANSACTION_FAILED 			= "PaymentTransactionFailed";
    private const string PAYMENT_TRANSACTION_RESTORE_FAILED     = "PaymentTransactionRestoreFailed";
	// エラー時
	private const string PAYMENT_TRANSACTION_VERIFY  				= "PaymentTransactionVerify";
	private const string PAYMENT_TRANSACTION_NOTFOUND 				= "PaymentTransactionProductNotFound";
	private const string PAYMENT_TRANSACTION_CANCEL 				= "PaymentTransactionPushCancel";
	private const string PAYMENT_TRANSACTION_NOTALLOWED 			= "PaymentTransactionNotAllowed";
    private const string PAYMENT_TRANSACTION_DEFERRED 			    = "PaymentTransactionDeferred";
    private const string PAYMENT_TRANSACTION_EXCEPTION 			    = "PaymentTransactionException";

	private  static  AndroidJavaObject mPurchase;
	private  static  Purchase instance;
    private  static  GameObject  mGameObject;

    private  static  PurchaseInterface  callback = null;

    private  static  string     mProductsId;
    private  static  string     mProductsItemDataId;
    private  static  string     mSessionId;

    private static   string     mAgeLimitInputYear = null;
    private static   string     mAgeLimitInputMonth = null;
    private  static  bool       bAgeLimitFirstAccess = false;
    private  static  bool       bConfrimAgeLimit = false;
    private  static  string     mErrorAgeLimitMsg = null;
    private  static  bool       mIsEnableSystemDialog = true;

	public Purchase ()
	{
   }

    //---------
	public void Start() {
        if (instance == null) {
            instance = this;
            TellarelPluginManager.dorbetorPurchase = this;
        }
    }

    //-----------------------------
    //購入リストリクエスト応答
    public enum PURCHASE_LIST_REQUEST
    {
        NONE,
        COMPLETED,
        FAILED,
        NETERROR,
    }

    //-----------------------------
    //年齢入力リクエスト応答
    public enum AGE_LIMIT_REQUEST
    {
        NONE,
        COMPLETED,
        FAILED,
        SVERROR,
        INVALID,
        ALREADY,
        CANCEL,
        FIRST,
        NETERROR,
    }

    public enum AGE_LIMIT_UPDATE
    {
        NONE,
        COMPLETED,
        SVERROR,
        NETERROR,
    }

    //-----------------------------
    //購入可否リクエスト失敗理由
    public enum COULD_BUY_PAYMENT_FAILED
    {
        NONE,
        AGE_LIMIT,
        MESSAGE,
        FAILED,
        SVERROR,
        NETERROR,
    }

    //-----------------------------
    //決済中
    public enum PAYMENT_TRANSACTION
    {
        NONE,
        PURCHASING,
        PURCHASED,
        FAILED,
        RESTORE_FAILED,
        NOT_FOUND,
        CANCELED,
        NOT_ALLOWED,
        ALREADY_PURCHASING,
        VERIFY,
        DEFERRED,
        EXCEPTION,
    }

    //-----------------------------
    //SCTLリクエスト応答
    public enum SCTL_REQUEST
    {
        NONE,
        COMPLETED,
        SVERROR,
        NETERROR,
    }

    //-----------------------------
    // 商品リスト
    protected class PurchaseListData
    {
        public PurchaseItemTypeData[] purchase_list;
    }

    //-----------------------------
    // 年齢入力チェック
    protected class AgeLimitData
    {
        public int        error;
        public string     input_year;
        public string     input_month;
        public string     confrim_msg;
    }

    //-----------------------------
    // 購入可否チェック
    protected class CouldBuyPaymentData
    {
        public int        error;
        public string     dialog_title;
        public string     dialog_msg;
    }

    private static int year
    {
        get {
            int value = 0;
            if( int.TryParse(mAgeLimitInputYear, out value) ) {
                return value;
            }
            return 0;
        }
    }

    private static int month
    {
        get {
            int value = 0;
            if( int.TryParse(mAgeLimitInputMonth, out value) ) {
                return value;
            }
            return 0;
        }
    }

    //-----------------------------
    /**
     *  初期化
     *  
     */
    public static void init(GameObject gameObj, PurchaseInterface _callback) 
    {
        if( gameObj != null)    mGameObject = gameObj;
        else                    mGameObject = new GameObject("PurchasePref");

        mGameObject.AddComponent<Purchase>();
        
        callback = _callback;
        bAgeLimitFirstAccess = true;
    }

    //-----------------------------
    /**
     *  システムダイアログ対応
     *  
     */
    public static void enableSystemDialog(bool is_enable)
    {
        mIsEnableSystemDialog = is_enable;
    }

    //-----------------------------
    /**
     *   商品、号数リストを取得return;エラーの場合はリスト空
     *  
     */
    public static void getProductsList(string sid)
    {
        mSessionId = sid;

        string url = "";
		#if UNITY_ANDROID
			url = "purchase/list_android/";
		#else
			url = "purchase/list_iphone/";
		#endif

		Hashtable postData = new Hashtable();
		postData.Add("sid", sid);
		string postDataJson = Dorbetor.NewJSON.JsonEncode(postData);
		string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, postDataJson);

		Dorbetor.HttpHandler h = new Dorbetor.HttpHandler(url+encrypted, Dorbetor.HttpHandler.Method.GET);
		trace(h.url);

		h.loaded = delegate (byte[] data) {
            Debug.Log("[s_d]purchase get item list");

			if( data == null ) {
                // 失敗時のイベント通知
                if( callback != null) callback.OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST.FAILED, null);
				return;
			}

			string returnString = System.Text.Encoding.UTF8.GetString(data);
			string decrypted 	= Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, returnString);

			if( decrypted != null ) {
				Hashtable resultData = (Hashtable)Dorbetor.NewJSON.JsonDecode(decrypted);
                ArrayList resultList = (ArrayList)resultData["purchase_list"];

                PurchaseItemTypeData[] datas = new PurchaseItemTypeData[resultList.Count];
                int idx = 0;
                foreach( Hashtable item in resultList ) {
                    datas[idx++] = new PurchaseItemTypeData(item);
                }

                if( resultData["purchase_info"] != null ) {
                    Hashtable purchaseInfo = (Hashtable)resultData["purchase_info"];
                    Singleton<UserStatus>.GetInstance().purchaseCommercialList = (ArrayList)purchaseInfo["commercial_mst_list"];
                }

                // 成功時のイベント通知
                if( callback != null) callback.OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST.COMPLETED, datas);
			} else {
                // 失敗時のイベント通知
                if( callback != null) callback.OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST.FAILED, null);
            }
		};

		h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
            // ネットワーク通信エラー
            if( callback != null) callback.OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST.NETERROR, null, error_code);
		};

		httpConnect(h);
    }

	//-----------------------------
    /**
     *   購入処理開始
     *  
     */
    public static void buyProduct(string sid, string products_id, string itemDataId = null)
    {
        if( mProductsId != null) {
            buyProductFailed(Purchase.PAYMENT_TRANSACTION.ALREADY_PURCHASING);
            return;
        }
        mProductsId = products_id;
        mProductsItemDataId = itemDataId;
        mSessionId = sid;
        couldBuyPaymentUserData(sid);
    }
	//-----------------------------
    /**
     *   購入処理リトライ
     *  
     */
    public static void retryProduct()
    {
        if( mProductsId == null) {
            buyProductFailed(Purchase.PAYMENT_TRANSACTION.NONE);
            return;
        }
        calcBuyingProduct(mProductsId);
    }

	//-----------------------------
	//購入プロンプト実行
	private static void calcBuyingProduct(string products_id) 
	{
		TellarelPluginManager spm = MonoSingleton<TellarelPluginManager>.GetInstance();
		
		spm.callPurchase(products_id, Singleton<UserStatus>.GetInstance().tellarelAccount.account, 
							string.Empty, spm.GetServerId, (mProductsItemDataId == null) ? string.Empty : mProductsItemDataId);

	}

    //-----------------------------
	//購入処理エラー戻り
	private static void buyProductFailed(Purchase.PAYMENT_TRANSACTION t = PAYMENT_TRANSACTION.NONE)
	{
        if( callback != null) {
            if( t == Purchase.PAYMENT_TRANSACTION.NONE)   t = Purchase.PAYMENT_TRANSACTION.FAILED;
            callback.OnPaymentTransaction(t);
        } else {
            finishPurchase();
        }
	}

    /**
	 * 購入状態による戻り値処理
	 */
	public static string getReceiptData()
	{
		// 購入成功を含む戻りの場合、成功にみなして処理を返す
		if (TellarelPluginManager.isPurchaseResponse && TellarelPluginManager.purchasing)
		{
			return "true";
		}

		return null;
	}

	public static string getSignature()
	{
		return "signature";
	}

    public static string  getItemDataId()
    {
        return mProductsItemDataId;
    }

	public static string getTransaction()
	{
		/// 監視中には、処理が走ってる
		if (TellarelPluginManager.purchasing && TellarelPluginManager.isPurchaseResponse)
		{
			return "true";
		}
		return null;
	}
   
    //-----------------------------
	//購入完了
	public static void finishPurchase()
	{
        mProductsId = null;
        trace("[Purchase]finishPurchase");
	}
	
    //-----------------------------
    //ゲームオブジェクトの破棄
	public static void destroy()
	{
		trace("[Purchase]destroy");
		if (mGameObject != null)
		{
			Destroy(mGameObject);
		}

        mProductsId = null;
        TellarelPluginManager.dorbetorPurchase = null;
		TellarelPluginManager.isPurchaseResponse = false;
		TellarelPluginManager.purchasing = false;
	}
	
    //-----------------------------
    // 残決済情報削除
    public static void debugAllClearPurchase()
    {
        // 決済フラグ武器(購入処理なしで完了)
        mPurchase.Call("finishTransaction");
    }

    //-----------------------------
    // 購入年齢情報を取得
    public static void findAgeLimitUserData(string sid)
    {

        // サーバから一度取得していたら、またアクセスしなくても良い。
        if( bConfrimAgeLimit) {
            if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.ALREADY, year, month);
            return;
        }

        mSessionId = sid;

        string url = "purchase/find_age_limit/";

        Hashtable postData = new Hashtable();
        postData.Add("sid", sid);
        string postDataJson = Dorbetor.NewJSON.JsonEncode(postData);
        string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, postDataJson);

        Dorbetor.HttpHandler h = new Dorbetor.HttpHandler(url+encrypted, Dorbetor.HttpHandler.Method.GET);
        trace(h.url);

        h.loaded = delegate (byte[] data) {

            string returnString = System.Text.Encoding.UTF8.GetString(data);

            // 復号
            Ralnezo.Rpc<AgeLimitData, int> rpc = new Ralnezo.Rpc<AgeLimitData, int>(Ralnezo.Security.Mode.X_OR, returnString, null);
            if( rpc.err > 0) {
                if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.FAILED, 0, 0);
                return;
            }

            if( rpc.data != null) {
                if( rpc.data.error != 0) {
                    // 空だった場合は確認ダイアログへ
                    bAgeLimitFirstAccess = true;
                    if( mIsEnableSystemDialog) {
                        showDialogConfrimAgeLimit(rpc.data.confrim_msg);
                    } else {
                        if(callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.FIRST, 0, 0);
                    }
                } else {
                    // 入力されていれば返答
                    bAgeLimitFirstAccess = false;
                    bConfrimAgeLimit = true;
                    mAgeLimitInputYear = rpc.data.input_year;
                    mAgeLimitInputMonth = rpc.data.input_month;
                    if(callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.ALREADY, year, month);
                }
            } else {
                // 無効戻りのイベント通知
                if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.INVALID, 0, 0);
            }
        };

        h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
            // ネットワーク通信エラー
            if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.NETERROR, 0, 0, error_code);
        };

        httpConnect(h);
    }

    //-----------------------------
    // 購入年齢情報を送信
    public static void updateAgeLimitUserData(string sid, string year, string month)
    {

        string url = "purchase/update_age_limit/";

        Hashtable postData = new Hashtable();
        postData.Add("sid", sid);
        postData.Add("year", year);
        postData.Add("month", month);
        string postDataJson = Dorbetor.NewJSON.JsonEncode(postData);
        string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, postDataJson);

        Dorbetor.HttpHandler h = new Dorbetor.HttpHandler(url+encrypted, Dorbetor.HttpHandler.Method.GET);
        trace(h.url);

        h.loaded = delegate (byte[] data) {

            string returnString = System.Text.Encoding.UTF8.GetString(data);

            // 復号
            Ralnezo.Rpc<AgeLimitData, int> rpc = new Ralnezo.Rpc<AgeLimitData, int>(Ralnezo.Security.Mode.X_OR, returnString, null);
            if( rpc.err > 0) {
                if( mIsEnableSystemDialog) {
                    showDialogSVErrorAgeLimit();
                } else {
                    if(callback != null) callback.OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE.SVERROR );
                }
                return;
            }

            if( rpc.data != null) {
                bAgeLimitFirstAccess = false;
                bConfrimAgeLimit = true;
                mAgeLimitInputYear = rpc.data.input_year;
                mAgeLimitInputMonth = rpc.data.input_month;

                if(callback != null) callback.OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE.COMPLETED);
            } else {
                // 無効戻りのイベント通知
                if( mIsEnableSystemDialog) {
                    showDialogSVErrorAgeLimit();
                } else {
                    if(callback != null) callback.OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE.SVERROR );
                }
            }
        };

        h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
            // ネットワーク通信エラー
            if( mIsEnableSystemDialog) {
                showDialogSVErrorAgeLimit();
            } else {
                if(callback != null) callback.OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE.NETERROR, error_code);
            }
        };

        httpConnect(h);
    }

    //-----------------------------
    // 年齢判定確認ダイアログ表示
    private static void showDialogConfrimAgeLimit(string msg)
    {
        if( !mIsEnableSystemDialog)  return;

        string title = "需要年齡認證";
        mPurchase.Call("showAlertConfrim",  title, msg);
    }
    //-----------------------------
    // 年齢入力画面表示
    public static void showInputAgeLimit(string sid)
    {
        if( !mIsEnableSystemDialog)  return;

        mSessionId = sid;
        mPurchase.Call( "showPickerInput", mAgeLimitInputYear, mAgeLimitInputMonth, bAgeLimitFirstAccess);
    }
    //-----------------------------
    // 保護者通知完了ダイアログ表示
    public static void showDialogThanksAgeLimit()
    {
        if( !mIsEnableSystemDialog)  return;

        string title = "認証結束";
        string msg   = "感謝您。\n年齡認証已結束。\n請繼續享受遊戲吧。";
        showDialog(title, msg);
    }

    //-----------------------------
    // 年齢判定エラーダイアログ表示
    public static void showDialogSVErrorAgeLimit()
    {
        if( !mIsEnableSystemDialog)  return;

        string title = "認証失敗";
        string msg   = "要重新送出嗎？";
        mPurchase.Call("showAlertSVError",  title, msg);
    }

    //-----------------------------
    // 購入可能かチェック
    private static void couldBuyPaymentUserData(string sid)
    {
        string url = "purchase/could_buy_payment/";

 		string osType = "Android";
        #if UNITY_IPHONE

			osType = "iOS";
 		#endif

        Hashtable postData = new Hashtable();
        postData.Add("sid", sid);
        postData.Add("os_type", osType);
        postData.Add("product_id", mProductsId);
        string postDataJson = Dorbetor.NewJSON.JsonEncode(postData);
        string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, postDataJson);

        Dorbetor.HttpHandler h = new Dorbetor.HttpHandler(url+encrypted, Dorbetor.HttpHandler.Method.GET);
        trace(h.url);

        h.loaded = delegate (byte[] data) {

            string returnString = System.Text.Encoding.UTF8.GetString(data);

            // 復号
            Ralnezo.Rpc<CouldBuyPaymentData, int> rpc = new Ralnezo.Rpc<CouldBuyPaymentData, int>(Ralnezo.Security.Mode.X_OR, returnString, null);
            if( rpc.err > 0) {
                calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR, -1);
                return;
            }

            if( rpc.data != null) {
                if( rpc.data.error > 0) {
                    if( rpc.data.error == 1) {
                        calcDialogCouldNotBuyByLimitAge(rpc.data.dialog_msg);
                    } else if( rpc.data.error == 3) {
                        // ティアード制限
                        calcDialogCouldNotBuyWithMsg(rpc.data.dialog_title, rpc.data.dialog_msg);
                    } else {
                        calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR, -1);
                    }
                } else {
                    // 購入可能なら、そのまま購入処理を開始
                    retryProduct();
                }
            } else {
                // 無効戻りのイベント通知
                calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.SVERROR, -1);
            }
        };

        h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
            // ネットワーク通信エラー
            calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED.NETERROR, error_code);
        };

        httpConnect(h);
    }

    //-----------------------------
    // 購入可能かチェック(年齢エラー)
    public static void calcDialogCouldNotBuyByLimitAge(string msg)
    {
        if( mIsEnableSystemDialog) {
            string title = "年齡認証錯誤";
            showDialog(title, msg);
        }
        finishPurchase();

        if(callback != null) callback.OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED.AGE_LIMIT);
    }

    //-----------------------------
    // 購入可能かチェック(普通のメッセージ)
    public static void calcDialogCouldNotBuyWithMsg(string title, string msg)
    {
        if( title == null) title = "購買錯誤";

        if( mIsEnableSystemDialog) {
            showDialog(title, msg);
        }
        finishPurchase();

        if(callback != null) callback.OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED.MESSAGE, -1, title, msg);
    }

    //-----------------------------
    // 購入可能かチェック(ネットワーク通信エラー)
    public static void calcDialogErrorCouldBuy(Purchase.COULD_BUY_PAYMENT_FAILED state, int neterr_code)
    {
        if( mIsEnableSystemDialog) {
            string title = "連線錯誤";
            string msg   = "請確認連線環境。";
            showDialog(title, msg);
        }
        finishPurchase();
        if(callback != null) callback.OnCouldBuyPaymentFailed(state, neterr_code);
    }

    //-----------------------------
    public void OnPluginConfrimAgeLimit(string status)
	{
        // 確認ダイアログの返答
        if( status == CONFRIM_AGE_LIMIT_OK ) {
            showInputAgeLimit(mSessionId);

        } else if(status == CONFRIM_AGE_LIMIT_CANCEL ) {
            // 確認ダイアログがキャンセルされたので、購入年齢情報を取得せずに終えたイベント通知
            if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.CANCEL, 0, 0);

        } else {
            // このパスはありえないけど、一応。無効戻りのイベント通知
            if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.INVALID, 0, 0);
        }
    }

    //-----------------------------
    public void OnPluginInputAgeLimitCompleted(string status)
    {
        // 年齢入力の返答
        Hashtable resultData = (Hashtable)Dorbetor.NewJSON.JsonDecode(status);
        Hashtable age_limit_data = (Hashtable)resultData["age_limit"];
        mAgeLimitInputYear = age_limit_data["year"].ToString();
        mAgeLimitInputMonth = age_limit_data["month"].ToString();
        // サーバへ反映させる
        updateAgeLimitUserData(mSessionId, mAgeLimitInputYear, mAgeLimitInputMonth);
    }

    //-----------------------------
    public void OnPluginInputAgeLimitFailed(string status)
    {
        if( status == INPUT_AGE_LIMIT_CANCEL ) {
            // 値を入力せずに終えたイベント通知
            if( callback != null) callback.OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST.CANCEL, 0, 0);
        } else if( status == INPUT_AGE_LIMIT_RETRY ) {
            // サーバへ再送信
            updateAgeLimitUserData(mSessionId, mAgeLimitInputYear, mAgeLimitInputMonth);
        }
    }

    //-----------------------------
	//  購入処理中戻り
	public void OnPluginPaymentTransaction(string status)
	{
		// 決済状態分類
		trace("OnPluginPaymentTransaction :" + status);
        
        Purchase.PAYMENT_TRANSACTION state = Purchase.PAYMENT_TRANSACTION.NONE;

		// 購入成功
		if ( status == PAYMENT_TRANSACTION_PURCHASING)
		{
            state = Purchase.PAYMENT_TRANSACTION.PURCHASING;
		}
		else if (status == PAYMENT_TRANSACTION_PURCHASED)
		{
            state = Purchase.PAYMENT_TRANSACTION.PURCHASED;
		}
		// 購入失敗
		else if (status == PAYMENT_TRANSACTION_FAILED)
		{
            state = Purchase.PAYMENT_TRANSACTION.FAILED;
            mProductsId = null;
		}
		else if (status == PAYMENT_TRANSACTION_RESTORE_FAILED)
		{
            state = Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED;
            mProductsId = null;
		}
		// 商品が無い
		else if (status == PAYMENT_TRANSACTION_NOTFOUND)
		{
            state = Purchase.PAYMENT_TRANSACTION.NOT_FOUND;
            mProductsId = null;
		}
		// ユーザーキャンセル
		else if (status == PAYMENT_TRANSACTION_CANCEL)
		{
            state = Purchase.PAYMENT_TRANSACTION.CANCELED;
            mProductsId = null;
		}
        // 購入出来ない
		else if (status == PAYMENT_TRANSACTION_NOTALLOWED)
		{
			state = Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED;
            mProductsId = null;
		}
        // 検証中
		else if (status == PAYMENT_TRANSACTION_VERIFY)
		{
			state = Purchase.PAYMENT_TRANSACTION.VERIFY;
		}
		
        // 延期
		else if (status == PAYMENT_TRANSACTION_DEFERRED)
		{
			state = Purchase.PAYMENT_TRANSACTION.DEFERRED;
		}

        // コード処理で例外が起きた
		else if (status == PAYMENT_TRANSACTION_EXCEPTION)
		{
			state = Purchase.PAYMENT_TRANSACTION.EXCEPTION;
		}

        // 各メッセージイベント扱いにする
        if( callback != null) {
            callback.OnPaymentTransaction(state);
        } else {
            switch( state) {
                case Purchase.PAYMENT_TRANSACTION.FAILED:
                case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
                case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
                case Purchase.PAYMENT_TRANSACTION.CANCELED:
                case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
                    finishPurchase();
                    break;
            }
        }
	}

    //-----------------------------
    public static void showSCTLDialog(string sid)
    {
        mSessionId = sid;

        string title = "連線錯誤";
        string msg   = "請確認連線環境。";

        string url = "";
        url = "purchase/get_sctl_param/";

        Hashtable postData = new Hashtable();
        postData.Add("sid", sid);
        string postDataJson = Dorbetor.NewJSON.JsonEncode(postData);
        string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, postDataJson);

        Dorbetor.HttpHandler h = new Dorbetor.HttpHandler(url+encrypted, Dorbetor.HttpHandler.Method.GET);
        trace(h.url);

        h.loaded = delegate (byte[] data) {

            if( data != null) {
                string returnString = System.Text.Encoding.UTF8.GetString(data);
                string decrypted    = Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, returnString);
                if( decrypted != null) {
                    Hashtable resultData = Dorbetor.NewJSON.JsonDecode(decrypted) as Hashtable;
                    Hashtable sctlDataTable = (resultData != null && resultData.ContainsKey("sctl_param")) ? resultData["sctl_param"] as Hashtable : null;
                    if( sctlDataTable != null) {
                        if( sctlDataTable.ContainsKey("title"))     title = sctlDataTable["title"].ToString();
                        if( sctlDataTable.ContainsKey("message"))   msg = sctlDataTable["message"].ToString();
                    }
                }
            }

            // 特商法ダイアログ表示
            showDialog(title, msg);
        };

        h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
            // ネットワーク通信エラー
            showDialog(title, msg);
        };

        httpConnect(h);
    }

    //-----------------------------
    // SCTL取得処理
    public static void getSCTL(string sid)
    {
        mSessionId = sid;

        string url = "";
        url = "purchase/get_sctl_param/";

        Hashtable postData = new Hashtable();
        postData.Add("sid", sid);
        string postDataJson = Dorbetor.NewJSON.JsonEncode(postData);
        string encrypted = Ralnezo.Security.encrypt(Ralnezo.Security.Mode.X_OR, postDataJson);

        Dorbetor.HttpHandler h = new Dorbetor.HttpHandler(url+encrypted, Dorbetor.HttpHandler.Method.GET);
        trace(h.url);

        h.loaded = delegate (byte[] data) {

            if( data != null) {
                string returnString = System.Text.Encoding.UTF8.GetString(data);
                string decrypted    = Ralnezo.Security.decrypt(Ralnezo.Security.Mode.X_OR, returnString);
                if( decrypted != null) {
                    Hashtable resultData = Dorbetor.NewJSON.JsonDecode(decrypted) as Hashtable;
                    Hashtable sctlDataTable = (resultData != null && resultData.ContainsKey("sctl_param")) ? resultData["sctl_param"] as Hashtable : null;
                    if( sctlDataTable != null) {
                        string strUrl = string.Empty;
                        if( sctlDataTable.ContainsKey("url")) {
                            strUrl = sctlDataTable["url"].ToString();

                            // 成功時のイベント通知
                            if( callback != null) callback.OnGetSCTL(SCTL_REQUEST.COMPLETED, strUrl);

                            // 戻りのデータが有効な場合のみ ブラウザを開く
                            Application.OpenURL(strUrl);
                            return;
                        }
                    }
                }
            }
            // 失敗時のイベント通知
            if( callback != null) callback.OnGetSCTL(SCTL_REQUEST.SVERROR, string.Empty);
        };

        h.error = delegate(int error_code, Dorbetor.HttpHandler handle) {
            // ネットワーク通信エラー
            if( callback != null) callback.OnGetSCTL(SCTL_REQUEST.NETERROR, string.Empty, error_code);
        };

        httpConnect(h);
    }

    //-----------------------------
    // 通信呼び出し
    private static void httpConnect(Dorbetor.HttpHandler hdl) {
        Dorbetor.Http.connect(hdl);
    }

    //-----------------------------
    // システムダイアログ表示(Native側で作成)
    public static void showDialog(string title, string msg)
    {
        mPurchase.CallStatic("showSystemDialog", title, msg);
    }

    //-----------------------------
    public static void trace(string msg)
    {
        Debug.Log(msg);
    }

	//-----------------------------
	//  プラグイン内で処理がｴﾗｰｺｰﾄﾞ戻りで処理を終えた戻り
	public void OnPluginCatchException(string status)
	{
        trace("[Purchase]OnPluginCatchException: "+status);
	}

}
