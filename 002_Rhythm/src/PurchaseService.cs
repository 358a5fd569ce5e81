/*
 * Drives in-app purchases through the Purchase and PaymentVerify plugins behind static calls. init
 * creates a single persistent GameObject and registers a callback pair under an integer key; every
 * plugin event reaches PurchaseWrap or PaymentVerifyWrap, which pass it on to all registered
 * pairs. Update rechecks the pending-transaction state when the object starts, after each pause or
 * resume, and while the state is Checking. On other frames it runs PurchaseWrap.update, which
 * retries queued transaction results and sends receipts for verification. buyProduct is accepted
 * only once that state is No, so callers must wait for isReady.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/*! 
 * 購入処理クラス.
 * 初期化後かつ、トランザクション準備完了してから購入処理を行うこと。
 */
 public class PurchaseService : MonoBehaviour {

    /// <summary>
    /// No means no pending transaction and buying is allowed; Has means one is pending; Checking
    /// means a check is running, and it is also returned when no instance exists.
    /// </summary>
    public enum CheckTransaction
    {
        No,
        Checking,
        Has
    };

    /// <summary>
    /// 初期化.
    /// </summary>
    ///
    /// <param name="_cb">Purchase通知用コールバック</param>
    /// <param name="_pcb">PaymentVerify用コールバック</param>
    public static int init(PurchaseInterface _cb = null, PaymentVerifyInterface _pcb = null)
    {
        Log("PurchaseService start");
        if (instance == null)
        {
            new GameObject("PurchaseService").AddComponent<PurchaseService>();
        }
        // When no callbacks are given, nothing is registered and 1 is still returned.
        int key = 1;
        if (_cb != null || _pcb != null)
        {
            CallbackPack pack = new CallbackPack();
            pack.cb  = _cb;
            pack.pcb = _pcb;
            // Key 1 is tried first; while a key is taken, a new one is drawn by scaling
            // Random.value by 1000000 and truncating it.
            for (; initKey.ContainsKey(key); key = (int)(UnityEngine.Random.value * 1000000)) ;
            initKey[key] = pack;
        }
        return key;
    }
    public static void dest(int id)
    {
        if (initKey.ContainsKey(id))
        {
            initKey.Remove(id);
        }
    }
    
    public static void destroy()
    {
        if (instance != null)
        {
            UnityEngine.Object.Destroy(instance.gameObject);
            TellarelPluginManager.dorbetorPurchaseService = null;
        }
        // The state is reset to Has, so isReady stays false until a new instance finishes its
        // first check.
        initKey = new Dictionary<int, CallbackPack>();
        hasTransaction = CheckTransaction.Has;
    }

    public static bool isReady()
    {
        // This is false until the first Update check finds no pending transaction.
        return instance != null && hasTransaction == CheckTransaction.No;
    }

    /*! 
     * 商品一覧取得要求 
     */
    public static void getProductsList()
    {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return;
        }
        Purchase.getProductsList(Singleton<UserStatus>.GetInstance().sKey.sid);
    }

    /// <summary>
    /// Purchase用トランザクションの状態を獲得
    /// </summary>
    ///
    /// <returns>トランザクションの状態</returns>
    public static CheckTransaction getTransactionState()
    {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return CheckTransaction.Checking;
        }
        return hasTransaction;
    }

    /*! 
     * 商品購入要求 
     */
    public static void buyProduct(string products_id, string itemDataId = null)
    {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return;
        }
        if (hasTransaction != CheckTransaction.No)
        {
            Log("please wait isReady");
            return;
        }
        Purchase.buyProduct(Singleton<UserStatus>.GetInstance().sKey.sid, products_id, itemDataId);
    }

    /*! 
     * 年齢認証取得要求
     */
    public static void getAge()
    {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return;
        }
        Purchase.findAgeLimitUserData(Singleton<UserStatus>.GetInstance().sKey.sid);
    }

    /// <summary>
    /// 生年月更新要求
    /// </summary>
    ///
    /// <param name="year">年</param>
    /// <param name="month">月</param>
    public static void setAge(int year, int month)
    {
        if (instance == null)
        {
            Log("dont start PurchaseService");
            return;
        }
        // The year and month are sent as decimal strings, so 2001 and 4 become "2001" and "4".
        Purchase.updateAgeLimitUserData(Singleton<UserStatus>.GetInstance().sKey.sid, "" + year, "" + month);
    }


    /*!
     * トランザクション生成
     */
    private static void checkTransaction()
    {
        // This guard stops a nested call while a check is running; the result is assigned in the
        // same call, so Checking lasts only during getTransaction.
        if (hasTransaction == CheckTransaction.Checking)
        {
            return;
        }
        hasTransaction = CheckTransaction.Checking;
        Log("**** start getTransaction ****");
        // A non-null result from getTransaction means an unfinished transaction exists.
        CheckTransaction ret = Purchase.getTransaction() == null ? CheckTransaction.No : CheckTransaction.Has;
        hasTransaction = ret;
        Log(hasTransaction);
        Log("**** end getTransaction ****");
    }


    void Awake()
    {
        // Only the first instance keeps running; later copies destroy their GameObject, so the
        // plugins are set up only once.
        if (instance == null)
        {
            instance = this;
            TellarelPluginManager.dorbetorPurchaseService = this;
            Dorbetor.Scene.DontDestroyOnLoad(gameObject);
            initSystem();
        }
        else
        {
            UnityEngine.Object.Destroy(this.gameObject);
        }
    }

    void OnDestroy()
    {
        Purchase.destroy();
        PaymentVerify.destroy();
    }


    void Update()
    {
        // The transaction check takes the whole frame, so cbWrap.update runs only on frames with
        // no check pending.
        if (mIsCheckTransaction || hasTransaction == CheckTransaction.Checking)
        {
            mIsCheckTransaction = false;
            checkTransaction();
        }
        else if (cbWrap != null)
        {
            cbWrap.update();
        }
    }

    private bool mIsInit = false;
    private bool mIsCheckTransaction = true;

    private void OnApplicationPause(bool pauseStatus)
    {
        Log("OnApplicationPause:" + (pauseStatus ? "true" : "false"));
        // This runs on both pause and resume; the next Update then rechecks pending transactions.
        mIsCheckTransaction = true;
    }

    private void initSystem()
    {
        if (mIsInit)
        {
            return;
        }
        mIsInit = true;
        initTranStep = true;

        Purchase.enableSystemDialog(false);
        Purchase.init(gameObject, cbWrap);
        PaymentVerify.init(gameObject, pcbWrap);
    }

    // ----

    private static bool checkVerifyData = false;
    /// <summary>
    /// Shared by all callers and keyed by the value init returns. A callback that calls init or
    /// dest while a dispatch loop is running changes this dictionary during enumeration.
    /// </summary>
    private static Dictionary<int, CallbackPack> initKey = new Dictionary<int, CallbackPack>();
    private static CheckTransaction hasTransaction = CheckTransaction.Has;
    private static PurchaseService instance = null;

    class CallbackPack
    {
        public PurchaseInterface       cb  = null;
        public PaymentVerifyInterface  pcb = null;
    }

    /// <summary>
    /// These static wrappers are handed to the plugins in initSystem and outlive any single
    /// instance.
    /// </summary>
    private static PurchaseWrap cbWrap = new PurchaseWrap();
    private static PaymentVerifyWrap pcbWrap = new PaymentVerifyWrap();
    private static bool      initTranStep = false;

    class PurchaseWrap : PurchaseInterface
    {
        /// <summary>
        /// This is a FIFO queue of transaction results from OnPaymentTransaction, which update
        /// drains.
        /// </summary>
        private Queue<Purchase.PAYMENT_TRANSACTION> mTransactionStack = new Queue<Purchase.PAYMENT_TRANSACTION>();
        /// <summary>
        /// This holds whole seconds since startup, so the first timed check comes a few seconds
        /// after the wrapper is created.
        /// </summary>
        private int mGetTransactionTimer = (int)Time.realtimeSinceStartup;
        private readonly int TGetTime = 3;

        public void update()
        {
            if (hasTransaction == CheckTransaction.Has)
            {
                int time = (int)(Time.realtimeSinceStartup);
                // Comparing whole seconds, a check runs only when more than 3 seconds have passed;
                // for example, 10 then 14 runs, but 10 then 13 does not.
                if ((time - mGetTransactionTimer) > TGetTime)
                {
                    PurchaseService.checkTransaction();
                    mGetTransactionTimer = time;

                    Log("transactionStack size " + mTransactionStack.Count);

                    // With no queued results, the plugin's receipt decides the next step: with no
                    // receipt, the purchase is finished and the service is re-initialised; with a
                    // receipt, it is sent once, and checkVerifyData blocks repeats until
                    // OnPaymentVerify clears it.
                    if (mTransactionStack.Count <= 0)
                    {
                        Log("not transactionStack");
                        string receipt = Purchase.getReceiptData();
                        if (receipt == null)
                        {
                            Log("finishPurchase");
                            Purchase.finishPurchase();
                            PurchaseService.init();
                        }
                        else if (!checkVerifyData)
                        {
                            checkVerifyData = true;
                            PaymentVerify.verifyData(Singleton<UserStatus>.GetInstance().sKey.sid, receipt, Purchase.getSignature(), Purchase.getItemDataId());
                        }
                    }
                }
            }

            // Results that are not ready go into a separate queue and are added back after the
            // loop, so they are retried on a later update and the while loop still ends in this
            // one.
            Queue<Purchase.PAYMENT_TRANSACTION> again = new Queue<Purchase.PAYMENT_TRANSACTION>();
            while (mTransactionStack.Count > 0)
            {
                Purchase.PAYMENT_TRANSACTION type = mTransactionStack.Dequeue();
                Log("calc transaction queue : " + type + " : " + hasTransaction);
                Log("calc transaction queue count : " + mTransactionStack.Count);
                switch (type)
                {
                    // Each failure or cancel status finishes the purchase without verification.
                    case Purchase.PAYMENT_TRANSACTION.FAILED:
                    case Purchase.PAYMENT_TRANSACTION.RESTORE_FAILED:
                    case Purchase.PAYMENT_TRANSACTION.NOT_FOUND:
                    case Purchase.PAYMENT_TRANSACTION.CANCELED:
                    case Purchase.PAYMENT_TRANSACTION.NOT_ALLOWED:
                        Purchase.finishPurchase();
                        break;
                    case Purchase.PAYMENT_TRANSACTION.PURCHASED:
                    case Purchase.PAYMENT_TRANSACTION.VERIFY:
                        string receipt = Purchase.getReceiptData();
                        // The receipt may not be available yet when the status arrives, so the
                        // status waits for another try.
                        if (receipt == null)
                        {
                            Log("retry GetReceipt");
                            again.Enqueue(type);
                        }
                        else
                        {
                            checkVerifyData = true;
                            PaymentVerify.verifyData(Singleton<UserStatus>.GetInstance().sKey.sid, receipt, Purchase.getSignature(), Purchase.getItemDataId());
                        }
                        break;
                }
            }
            while (again.Count > 0)
            {
                mTransactionStack.Enqueue(again.Dequeue());
            }
        }


        public void OnFindAgeLimitRequest(Purchase.AGE_LIMIT_REQUEST status, int year, int month, int neterr_code)
        {
            // The try surrounds the whole loop, so an exception from one callback is logged and
            // the callbacks after it are skipped.
            try {
                Log("OnFindAgeLimitRequest: " + status + (neterr_code > 0 ? ("  netstate: " + neterr_code) : string.Empty));
                foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
                {
                    if (pairs.Value == null || pairs.Value.cb == null)
                    {
                        continue;
                    }
                    pairs.Value.cb.OnFindAgeLimitRequest(status, year, month, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnFindAgeLimitRequest err " + e);
            }
        }

        public void OnUpdateAgeLimitRequest(Purchase.AGE_LIMIT_UPDATE status, int neterr_code)
        {
            try {
                Log("OnUpdateAgeLimitRequest: " + status + (neterr_code > 0 ? ("  netstate: " + neterr_code) : string.Empty));
                foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
                {
                    if (pairs.Value == null || pairs.Value.cb == null)
                    {
                        continue;
                    }
                    pairs.Value.cb.OnUpdateAgeLimitRequest(status, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnUpdateAgeLimitRequest err " + e);
            }
        }

        public void OnProductsListRequest(Purchase.PURCHASE_LIST_REQUEST status, PurchaseItemTypeData[] data, int neterr_code)
        {
            try {
                Log("OnProductsListRequest: " + status + (neterr_code > 0 ? ("  netstate: " + neterr_code) : string.Empty));
                foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
                {
                    if (pairs.Value == null || pairs.Value.cb == null)
                    {
                        continue;
                    }
                    pairs.Value.cb.OnProductsListRequest(status, data, neterr_code);
                }
            } catch (Exception e) {
                Debug.Log("OnProductsListRequest err " + e);
            }
        }

        public void OnCouldBuyPaymentFailed(Purchase.COULD_BUY_PAYMENT_FAILED status, int neterr_code, string title, string msg)
        {
            try {
                Log("OnCouldBuyPaymentFailed: " + status + (neterr_code > 0 ? ("  netstate: " + neterr_code) : string.Empty));
                foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
                {
                    if (pairs.Value == null || pairs.Value.cb == null)
                    {
                        continue;
                    }
                    pairs.Value.cb.OnCouldBuyPaymentFailed(status, neterr_code, title, msg);
                }
            } catch (Exception e) {
                Debug.Log("OnCouldBuyPaymentFailed err " + e);
            }
        }

        public void OnPaymentTransaction(Purchase.PAYMENT_TRANSACTION status)
        {
            try {
                Log("OnPaymentTransaction: " + status);
                foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
                {
                    if (pairs.Value == null || pairs.Value.cb == null)
                    {
                        continue;
                    }
                    pairs.Value.cb.OnPaymentTransaction(status);
                }
                // The status is queued only after every callback has returned; if a callback
                // throws, the status is logged and never queued.
                mTransactionStack.Enqueue(status);
            } catch (Exception e) {
                Debug.Log("OnPaymentTransaction err " + e);
            }
        }

        public void OnGetSCTL(Purchase.SCTL_REQUEST status, string url, int neterr_code)
        {
            Log("OnGetSCTL: " + status + (neterr_code > 0 ? ("  netstate: " + neterr_code) : string.Empty));
            foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
            {
                if (pairs.Value == null || pairs.Value.cb == null)
                {
                    continue;
                }
                pairs.Value.cb.OnGetSCTL(status, url, neterr_code);
            }
        }

    }
    class PaymentVerifyWrap : PaymentVerifyInterface
    {
        public void OnPaymentVerify(PaymentVerify.STATUS_CODE status, PaymentVerifyTypeData data, int neterr_code, PaymentVerify.Reconnector recon)
        {
            Log("OnPaymentVerify: " + status + (neterr_code > 0 ? ("  netstate: " + neterr_code) : string.Empty));

            // Clearing this lets the timed poll in PurchaseWrap.update send a receipt again.
            checkVerifyData = false;
            TellarelPluginManager.isPurchaseResponse = false;
            TellarelPluginManager.purchasing = false;
            // Only ALREADY leaves both plugin-manager flags set; every other status clears them.
            if (status == PaymentVerify.STATUS_CODE.ALREADY)
            {
                TellarelPluginManager.isPurchaseResponse = true;
                TellarelPluginManager.purchasing = true;
            }
        
            if (status == PaymentVerify.STATUS_CODE.SUCCESS || status == PaymentVerify.STATUS_CODE.ALREADY)
            {
                // The purchase is finished only on SUCCESS or ALREADY; on other statuses the
                // transaction stays pending and is handled again by the timed poll.
                Purchase.finishPurchase();
            }

            foreach (KeyValuePair<int, CallbackPack> pairs in initKey)
            {
                if (pairs.Value == null || pairs.Value.pcb == null)
                {
                    continue;
                }
                // The finally block is empty, so an exception from a callback still escapes this
                // method and the recheck below does not run.
                try {
                    pairs.Value.pcb.OnPaymentVerify(status, data, neterr_code, recon);
                } finally {}
            }
            // This re-reads the transaction state, so once the finished purchase is cleared the
            // state can return to No and buying is allowed again.
            PurchaseService.checkTransaction();
        }
    }

    private static void Log(object mes)
    {
        Dorbetor.Log.i(mes);
    }
}
