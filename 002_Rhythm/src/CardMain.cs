/*
 * Runs the card screen by switching which child base object is visible when CardMainController
 * requests a mode. Start registers this object with the controller, and the Press methods request
 * modes by setting m_Controller.Mode. In the interface callbacks, onRequestAdvanced copies the
 * current screen's picks into fields such as kDeckIndex, kCardBaseDataId and mCardDataIds.
 * onRequestFinished then sets up and cross-fades the target base, and onRequestCompleted applies
 * data changes. GuardMask stays raised from onRequestAdvanced until onRequestFinished lowers it.
 * The static helpers rank stock cards as awake bases and materials.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The cases of onRequestFinished and onRequestCompleted for a mode read fields that the
/// onRequestAdvanced case for the same mode stored, so those fields link the callbacks together.
/// </summary>
public class CardMain : MenuBase, CardMainControllerInterface
{
	// ----------------------------------------------
	// モジュールと、モジュール画面で使う変数
	public UITweener[] ActiveTweeners;      // ヘッダとフッタ

	/// <summary>
	/// Raised at the start of every onRequestAdvanced and lowered by onRequestFinished, either at
	/// once when no fade is needed or in the fade-out callback, so taps are blocked for the whole
	/// transition.
	/// </summary>
	public GameObject GuardMask;            // モード切り替え時にタップ出来ないようにするガード用マスク

	/// <summary>
	/// The bases from CardMainListBase through ResultBase are the candidates onRequestFinished
	/// checks, in this order, to find the currently active one to fade out.
	/// </summary>
	public GameObject CardMainListBase;     // メインリストからの各モードを想定したベース
	public GameObject DeckMainListBase;     // 編成確認ベース
	public GameObject DeckExchangeBase;     // 配置変更ベース
	public GameObject CardTableBase;        // テーブル表示ベース

	public GameObject MergMainTopBase; 	    // 強化メイン
	public GameObject MergMainAnimBase;     // 強化アニメ

	public GameObject AwakeMainTopBase; 	// 特訓メイン
	public GameObject AwakeMainAnimBase;    // 特訓アニメ

	public GameObject ResultBase;           // 結果画面

    /// <summary>
    /// Fallback fade-out target: onRequestFinished activates it when none of the other bases is
    /// active, so the fade-out callback that brings in the next screen still has an object to run
    /// on.
    /// </summary>
    public GameObject DummyBase;            // ダミー

    /// <summary>
    /// Shows the tutorial held in m_currentMiniTutorial, from SettingMiniTutorial after a fade or
    /// from OnClickHelpBtn.
    /// </summary>
    public MiniTutorialCtrl miniTutorialCtrl;

	/// <summary>
	/// Start hands this object to it as the interface, and assigning its Mode is how every Press
	/// method asks for a screen change.
	/// </summary>
	public CardMainController m_Controller;

	public delegate void Callback ();

	// カード情報
	private TweenAlpha m_AlphaAnim;				    // カードアニメ用

	private MenuCommonDisp m_menuDisp;				// メニュー共通仕組み
    private UIButtonCustom m_menuHelpBtn;	        //メニュー：ヘルプ画像ボタン

	private SimpleDialogCtrl m_simpleDialogCtrl;    // 簡易ダイアログ

	private CardListCtrl m_cardListCtrl;			// カードリスト
	private CardDetailDisp m_cardDetailDisp;		// カード情報

	private DeckMainListBase m_deckMainList;        // 編成 表示
	private DeckExchangeBase m_deckExchange;        // 編成　位置替え

	private MergMainTopBase m_mergMainTop;          // 強化 素材と対象の選択
	private MergMainAnimBase m_mergMainAnim;        // 強化 アニメ

	private AwakeMainTopBase m_awakeMainTop;        // 特訓 素材と対象の選択
	private AwakeMainAnimBase m_awakeMainAnim;      // 特訓 アニメ

    private ResultBase m_resultBase;                // 結果画面

	/// <summary>
	/// Start queues the medium icon of every stock card here, and Update polls IsLoading.
	/// </summary>
	private TextureLoderWrapper mTextureLoderWrapper = new TextureLoderWrapper();       // テクスチャロードクラス
	/// <summary>
	/// Latched to true by Update on the first frame the wrapper is not loading, and not reset
	/// anywhere in this class.
	/// </summary>
	private bool mTextureLoderFinish = false;           // テクスチャ処理終了フラグ

    /// <summary>
    /// After onRequestAdvanced in the deck decide modes this holds RequestIndex + 1. After
    /// onRequestFinished in the deck list modes it holds RequestIndex and indexes playerDecks. For
    /// example, RequestIndex 0 gives 1 in the first case and 0 in the second.
    /// </summary>
    private int kDeckIndex = 0;                         // 選択中のデッキ番号
    private DeckData.AUTO kDeckAutoType;                // 選択中の自動最適化タイプ
    /// <summary>
    /// Written by onRequestAdvanced for MERG_ANIM, AWAKE_ANIM and the lock, unlock and special show
    /// modes. The MERG_ANIM, AWAKE_ANIM and AWAKE_RESULT steps of onRequestFinished read it back.
    /// </summary>
    private ulong kCardBaseDataId = 0;                  // 選択中のベースカードのID
    /// <summary>
    /// Shared by several flows: deck member ids for the casting and position decides, merge
    /// materials that MERG_RESULT removes from stock, and the cards the buy decides remove in
    /// onRequestCompleted. Each advance that writes it replaces whatever an earlier flow stored.
    /// </summary>
    private List<ulong> mCardDataIds;                   // 選択中のカードリスト
    /// <summary>
    /// Awake material captured for AWAKE_ANIM. AWAKE_RESULT removes it from stock unless it equals
    /// the resulting card's id.
    /// </summary>
    private ulong kCardMaterialDataId = 0;              // 選択中の素材カード
    private string mDeckName = null;                    // 設定する編成短縮名

	/// <summary>
	/// Cleared at the start of onRequestFinished. A case may set it, and it is invoked only inside
	/// the fade-out callback, after the menu is re-initialised.
	/// </summary>
	private Callback mCallback = null;                  // なんか実行される関数

    /// <summary>
    /// Chosen per mode in onRequestFinished and read later by SettingMiniTutorial and
    /// OnClickHelpBtn.
    /// </summary>
    private MiniTutorialCtrl.TYPE m_currentMiniTutorial;    // 現在表示しているミニチュートリアル
    /// <summary>
    /// Cleared on each onRequestFinished. Only the awake base cases set it, to SettingAwakeInfo, so
    /// the awake info appears after the tutorial closes.
    /// </summary>
    private EventDelegate.Callback m_currentMiniTutorialFinishCallBack; // ミニチュートリアルが終わったら呼び出される処理

	/// <summary>
	/// Read-only views of the values onRequestAdvanced captured from the active screen.
	/// </summary>
	public int SelectDeckIndex { get { return kDeckIndex; } }
	public DeckData.AUTO SelectDeckAutoType { get { return kDeckAutoType; } }
	public ulong SelectCardBaseId { get { return kCardBaseDataId; } }
	public List<ulong> SelectCardDataIdList { get { return mCardDataIds; } }
	public ulong SelectCardMatrialId { get { return kCardMaterialDataId; } }
	public string ChangeDeckName { get { return mDeckName; } }

	public CardListCtrl CardListCtrl { get { return m_cardListCtrl; } }

    /// <summary>
    /// Set by onRequestReturn and consumed by the next onRequestAdvanced, which copies and clears
    /// it, so it affects exactly one transition.
    /// </summary>
    private bool m_returnFlag = false;      // 戻るフラグ

    #region レベルの数値の色変え判断実装
    
    /// <summary>
    /// Static and shared by all instances. The static constructor fills it once, before first use.
    /// </summary>
    public static readonly CardMainCalcUtil.LevelLabelColorSetting LevelLabelColorSetting;

    /// <summary>
    /// Sets only the default colour and a None text effect; the setting's other fields keep
    /// whatever its own constructor gives them.
    /// </summary>
    static CardMain()
    {
        LevelLabelColorSetting = new CardMainCalcUtil.LevelLabelColorSetting();
        LevelLabelColorSetting.defaultColor = new Color32(49, 49, 49, 255);
        LevelLabelColorSetting.defaultEffectStyle = UILabel.Effect.None;
    }
    #endregion

    // ----------------------------------------------
	// 処理関係

	// 演出を終了される
    public void SetEnd () 
	{
		// Setting m_isDecide first makes every Press method ignore taps while this object fades
		// out. EventSetActiveFalse clears the flag when the fade ends.
		m_isDecide = true;
		SetEndAnim ();
	}

	// ベースのゲームオブジェクト（デフォルト）をアクティブにし、フェードイン
	void SetBeginAnim (GameObject toGameObj = null)
	{
		// A null target falls back to this object, which is how OnEnable fades the whole card
		// screen in. The target is activated before the alpha tween starts.
		if (toGameObj == null) 
		{
			toGameObj = this.gameObject;
		}
		toGameObj.SetActive (true);

		SetTweenAlpha (toGameObj, ref m_AlphaAnim, 0.0f, 1.0f, 0.2f, UITweener.Method.EaseIn);
	}

	// ベースのゲームオブジェクト（デフォルト）をフェードアウトし、非表示にする
	void SetEndAnim (GameObject fromGameObj = null, EventDelegate.Callback _callback = null)
	{
		// Fades the target from alpha 1 to 0 with duration 0.2. The finish handler is added with
		// oneShot true, so it fires for this fade only and does not build up across later fades of
		// the shared tween.
		if (fromGameObj == null) 
		{
			fromGameObj = this.gameObject;
		}

		SetTweenAlpha (fromGameObj, ref m_AlphaAnim, 1.0f, 0.0f, 0.2f, UITweener.Method.EaseIn);

		if (_callback == null) 
		{
			// The default handler is bound by method name, so renaming EventSetActiveFalse stops
			// the object from being hidden at the end of the fade.
			EventDelegate setActiveFalseDelegate = new EventDelegate();
			setActiveFalseDelegate.Set(this, "EventSetActiveFalse");
			EventDelegate.Add(m_AlphaAnim.onFinished, setActiveFalseDelegate, true);
		} 
		else 
	    {
			EventDelegate.Add(m_AlphaAnim.onFinished, _callback, true);
		}
	}

	/// <summary>
	/// フェードアウト時に呼び出される用のメソッド
	/// </summary>
	public void EventSetActiveFalse () 
	{
		// Clears m_isDecide so the Press methods respond again the next time this object is shown.
		m_isDecide = false;
		this.gameObject.SetActive (false);
	}


	/// <summary>
	/// Taps are allowed from the start.
	/// </summary>
	void Awake()
	{
		m_isDecide = false;
	}

	/// <summary>
	/// Fades this object in every time it becomes active.
	/// </summary>
	void OnEnable()
	{
        SetBeginAnim ();

    }

	public void SetMenuDisp(MenuCommonDisp _menuDisp)
	{
		m_menuDisp = _menuDisp;
	}

	public void SetDialogCtrl(SimpleDialogCtrl _simple)
	{
		m_simpleDialogCtrl = _simple;
	}

	public void SetDetailDisp(CardDetailDisp _detail)
	{
		m_cardDetailDisp = _detail;
	}

	void Start()
	{
		// Registers with the controller before anything else, so later mode requests reach this
		// object's callbacks.
		m_Controller.SetInterface (this);

		// デフォルトのベースは外部から見えないようにする
		for (int i = 0; i < this.transform.childCount; i++) 
		{
			// Hides every child base. onRequestFinished later activates only the base for the
			// requested mode.
			this.transform.GetChild (i).gameObject.SetActive (false);
		}

        // Compares the fusion system entry for the player's current system id with entry 1 at the
        // same time. When their merg_result_great values differ, the AmazingUp node is shown and
        // its label gets the current entry's end_date_utc; otherwise the node is hidden.
        int timeNum = Singleton<UserStatus>.GetInstance().playerBasic.now();
        int dataId = Singleton<UserStatus>.GetInstance().playerState.GetSystemMstId(MasterManager.MASTER_TYPE.CARD_FUTION_SYSTEM);

        MasterData.CardFusionSystem baseData = MasterStatus.GetInstance().GetCardFusionSystem(timeNum, 1);
        MasterData.CardFusionSystem dispData = MasterStatus.GetInstance().GetCardFusionSystem(timeNum, dataId);

        if (dispData.merg_result_great != baseData.merg_result_great)
        {
            CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp").gameObject.SetActive(true);
            CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp/AmzBase/Label").GetComponent<UILabel>().text = dispData.end_date_utc.ToString("M月d日為止");
        }
        else
        {
            CardMainListBase.transform.SafeFind("CardMainList/CardOptFrame2/AmazingUp").gameObject.SetActive(false);
        }

        // Requests every stock card's icon up front. A null stock skips this step.
        if (Singleton<UserStatus>.GetInstance().cardStock != null)
        {
            for (int i = 0; i < Singleton<UserStatus>.GetInstance().cardStock.Count; i++)
            {
                CardData data = Singleton<UserStatus>.GetInstance().cardStock[i];
                mTextureLoderWrapper.RequestLoad(data.fileIconM);
            }
        }

        // The card table is initialised, then given the UI root camera's parent as its detail
        // parent and the dialog controller.
        m_cardListCtrl = CardTableBase.GetComponent<CardListCtrl>();
        m_cardListCtrl.Init();
        m_cardListCtrl.SetCardDetailDispParent(m_Controller.UIRootCamera.parent);
        m_cardListCtrl.SetDialogCtrl(m_simpleDialogCtrl);
		

		// Caches the screen components. m_simpleDialogCtrl is whatever SetDialogCtrl stored before
		// Start, or null if it was never called.
		m_deckMainList = this.DeckMainListBase.GetComponent<DeckMainListBase>();
		m_deckExchange = this.DeckExchangeBase.GetComponent<DeckExchangeBase>();

		m_mergMainTop = this.MergMainTopBase.GetComponent<MergMainTopBase>();
		m_mergMainTop.SetDialogCtrl(m_simpleDialogCtrl);
		m_mergMainAnim = this.MergMainAnimBase.GetComponent<MergMainAnimBase>();

		m_awakeMainTop = this.AwakeMainTopBase.GetComponent<AwakeMainTopBase>();
		m_awakeMainTop.SetDialogCtrl(m_simpleDialogCtrl);
		m_awakeMainAnim = this.AwakeMainAnimBase.GetComponent<AwakeMainAnimBase>();

        // The result base is initialised once here. The result cases of onRequestFinished fetch
        // the same component again.
        m_resultBase = this.ResultBase.GetSafeComponent<ResultBase>();
        m_resultBase.Init();
	}

	public CardMainController.DISPOSE_MODE calcDisposeGacha()
	{
        // Picks the first mode from gacha results left on UserStatus. A pending merge list gives
        // MERG when castingMergBaseCardDataId names a card still in stock, and MERG_BASE
        // otherwise. With no merge list, a pending buy list gives BUY; otherwise NONE. For
        // example, a merge list with base id 0 gives MERG_BASE.
        CardMainController.DISPOSE_MODE mode = CardMainController.DISPOSE_MODE.NONE;

        if (Singleton<UserStatus>.GetInstance().gachaResultMergList != null)
        {
            // ガチャ結果リストもある場合
            List<ulong> selectCardDataIds = Singleton<UserStatus>.GetInstance().gachaResultMergList;
            // The gacha cards become the preselected merge materials in both merge outcomes.
            m_mergMainTop.SetSelectMaterialDataIds(selectCardDataIds);

            ulong selectCardDataId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
            List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
            // An id of 0, or an id not found in cardStock, counts as no base.
            if (selectCardDataId > 0 && cardStock != null && cardStock.Find((CardData item) => { return (item.dataId == selectCardDataId); }) != null)
            {
                // IDが指定してる場合
                m_mergMainTop.SetSelectBaseDataId(selectCardDataId);
                mode = CardMainController.DISPOSE_MODE.MERG;
            }
            else
            {
                // IDが指定してない場合
                mode = CardMainController.DISPOSE_MODE.MERG_BASE;
            }

            // Consumes the merge list, so a second call no longer returns a merge mode. The buy
            // list is left for SettingBuyMultiple to consume.
            Singleton<UserStatus>.GetInstance().gachaResultMergList = null;

        }
        else if (Singleton<UserStatus>.GetInstance().gachaResultBuyList != null)
        {
            mode = CardMainController.DISPOSE_MODE.BUY;
        }

	    return mode;
	}

	/// <summary>
	/// Texture読み込み完了を確認する
	/// </summary>
	void Update()
	{
		// Polls once per frame until the wrapper stops loading, then stops checking.
		if (!mTextureLoderFinish) 
		{
			if (!mTextureLoderWrapper.IsLoading) 
			{
				mTextureLoderFinish = true;
			}
		}
	}

	/// <summary>
	/// メニュー表示から、モード切り替えを行う
	/// </summary>
	public void PressChangeSubMode ()
	{
		// Ignored while m_isDecide is set, as in every Press method.
		if (m_isDecide == true) 
		{
			return;
		}

		m_Controller.Mode = CardMainController.MODE.MAIN;
	}

	/// <summary>
	/// 他モードへ行くことを許可するか（アニメーション中は禁止）
	/// </summary>
	/// <returns><c>true</c>, if other mode go was allowed, <c>false</c> otherwise.</returns>
	public bool GetIsReturn()
	{
		if (m_isDecide) 
		{
			return false;
		}

		return false;
	}

	/// <summary>
	/// 編成モードに変更
	/// </summary>
	public void PressOpenDeckMain ()
	{
		if (m_isDecide) 
		{
			return;
		}

		m_Controller.Mode = CardMainController.MODE.DECK_MAIN;
	}

	/// <summary>
	/// 強化合成モードに変更
	/// </summary>
	public void PressOpenMergShow ()
	{
		if (m_isDecide) 
		{
			return;
		}

        // Goes straight to the merge main screen when the remembered base id is non-zero and still
        // in cardStock. Otherwise it clears the chosen materials and starts at base selection. For
        // example, after the base card was sold, Find returns null and the flow restarts at
        // MERG_BASE_TOP.
        ulong selectCardDataId = Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId;
        List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
        if (selectCardDataId > 0 && cardStock != null && cardStock.Find((CardData item) => { return (item.dataId == selectCardDataId); }) != null)
        {
            // IDが指定してる場合
            m_Controller.Mode = CardMainController.MODE.MERG_MAIN;
        }
        else
        {
            // IDが指定してない場合
            m_mergMainTop.SetSelectMaterialDataIds(null);
    		m_Controller.Mode = CardMainController.MODE.MERG_BASE_TOP;
        }
	}

	/// <summary>
	/// 特訓モードに変更
	/// </summary>
	public void PressOpenAwakeShow ()
	{
		if (m_isDecide) 
		{
			return;
		}

		m_Controller.Mode = CardMainController.MODE.AWAKE_BASE_TOP;
	}

	/// <summary>
	/// テーブル表示に変更
	/// </summary>
	public void PressOpenTableShow ()
	{
		if (m_isDecide) 
		{
			return;
		}

		m_Controller.Mode = CardMainController.MODE.TABLE_SHOW;
	}

    /// <summary>
    /// 逆スポット的な感じで、予めやっておいてほしいこと
    /// </summary>
	public void onRequestAdvanced(CardMainController.MODE requestMode, CardMainController.MODE mode)
	{
        // Copies m_returnFlag and then clears it, so only this transition sees a return set by
        // onRequestReturn.
        bool returnFlg = m_returnFlag;
        m_returnFlag = false;
		// Blocks taps until onRequestFinished lowers the mask.
		GuardMask.SetActive (true);

		// Stores the current screen's picks before the switch. requestMode is the target, and mode
		// is treated as the screen being left; for example, the MERG_MAIN case copies the awake
		// base when mode is AWAKE_MAIN.
		switch (requestMode) 
		{

            // 共通：メインリスト系 ここから ----------------------
            case CardMainController.MODE.MAIN:
                // Returning to the main list clears any selection in the shared card list.
                this.m_cardListCtrl.ResetSelect();
                break;
            // 共通：メインリスト系 ここまで ----------------------

            // 編成系 ここから ---------------------------
            case CardMainController.MODE.DECK_CASTING_DECIDE:
                // Deck numbers stored here are one-based: RequestIndex 2 is stored as 3.
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                // The casting list's ids become the deck members sent with this decide.
                mCardDataIds = m_cardListCtrl.GetCardDataIdList();
                break;
            case CardMainController.MODE.DECK_NAME_CHENGE:
                kDeckIndex = this.m_deckMainList.RequestIndex + 1;
                mDeckName = m_deckMainList.ChangeDeckName;
                break;
            case CardMainController.MODE.DECK_POSITION_DECIDE:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                // Here the member order comes from the exchange screen, not from the card list.
                mCardDataIds = m_deckExchange.GetCardDataIdList();
                break;
            case CardMainController.MODE.DECK_AUTO_SELECT:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                kDeckAutoType = m_deckMainList.SelectDeckAutoType;
                break;
            case CardMainController.MODE.DECK_MASTER:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                break;
            case CardMainController.MODE.DECK_RESET:
                kDeckIndex = m_deckMainList.RequestIndex + 1;
                break;
            // 編成系 ここまで ---------------------------

            // 強化系 ここから ---------------------------
		    case CardMainController.MODE.MERG_ANIM:
			    // Both values are captured here because MERG_ANIM later reads kCardBaseDataId and
			    // MERG_RESULT removes mCardDataIds from stock.
			    kCardBaseDataId = m_mergMainTop.SelectBaseDataId;
			    mCardDataIds = m_mergMainTop.SelectMaterialDataIds;
			    break;
            // 強化系 ここまで ---------------------------

            // 特訓系 ここから ---------------------------
		    case CardMainController.MODE.AWAKE_ANIM:
			    // AWAKE_ANIM and AWAKE_RESULT read these two fields to drive the animation and to
			    // decide which cards to remove.
			    kCardBaseDataId = m_awakeMainTop.SelectBaseDataId;
			    kCardMaterialDataId = m_awakeMainTop.SelectMaterialDataId;

			    break;
            // 特訓系 ここまで ---------------------------

            // 共通：メイン系 ここから ----------------------------
		    case CardMainController.MODE.MERG_MAIN:
			    // Coming from awake, the awake base becomes both the merge base and the remembered
			    // casting base, and the materials are cleared.
			    if (mode == CardMainController.MODE.AWAKE_MAIN)
			    {
				    m_mergMainTop.SetSelectBaseDataId (m_awakeMainTop.SelectBaseDataId);
                    Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = m_awakeMainTop.SelectBaseDataId;

				    m_mergMainTop.SetSelectMaterialDataIds (null);
			    }

			    // After a merge result the old materials were consumed, so the material selection
			    // is emptied.
			    if (mode == CardMainController.MODE.MERG_RESULT)
			    {
				    m_mergMainTop.SetSelectMaterialDataIds (null);
			    }

			    // Coming from the main list, the base is restored from castingMergBaseCardDataId
			    // and the materials are cleared.
			    if (mode == CardMainController.MODE.MAIN)
			    {
				    m_mergMainTop.SetSelectBaseDataId (Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId);
				    m_mergMainTop.SetSelectMaterialDataIds (null);
			    }


                // The list's current pick overwrites the merge selection only on a forward move. A
                // return keeps what was already stored.
                if (returnFlg == false)
                {
    			    switch (mode) 
    			    {
    				    case CardMainController.MODE.MERG_BASE_TOP:
    				    case CardMainController.MODE.MERG_BASE_SELECT:
    					    // From base selection, the list's single pick becomes the base and is
    					    // also remembered on UserStatus, where PressOpenMergShow and
    					    // calcDisposeGacha look for it.
    					    m_mergMainTop.SetSelectBaseDataId (m_cardListCtrl.GetCardDataIdBySelect ());
                            Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = m_cardListCtrl.GetCardDataIdBySelect();
    					    break;

    				    case CardMainController.MODE.MERG_MATERIAL_SELECT:
    					    // From material selection, the whole list selection becomes the
    					    // material list.
    					    m_mergMainTop.SetSelectMaterialDataIds (m_cardListCtrl.GetCardDataIdList ());
    					    break;
    			    }
                }


			    break;

		    case CardMainController.MODE.AWAKE_MAIN:
			    // Coming from merge, the merge base carries over, and the first entry of the
			    // ranked material list is preselected when one exists.
			    if (mode == CardMainController.MODE.MERG_MAIN)
			    {
				    ulong selectDataId = m_mergMainTop.SelectBaseDataId;
				    m_awakeMainTop.SetSelectBaseDataId (selectDataId);
				    List<ulong> awakeMaterialCards = GetAwakeMaterialCardByUserStatus(selectDataId);
				    if (awakeMaterialCards != null && awakeMaterialCards.Count > 0) 
				    {
					    m_awakeMainTop.SetSelectMaterialDataId (awakeMaterialCards [0]);
				    }
			    }
			    // Coming from the main list, both awake picks reset to 0.
			    if (mode == CardMainController.MODE.MAIN)
			    {
				    m_awakeMainTop.SetSelectBaseDataId (0);
				    m_awakeMainTop.SetSelectMaterialDataId (0);
			    }

                if (returnFlg == false)
                {
				switch (mode) 
					{
				    case CardMainController.MODE.AWAKE_BASE_TOP:
				    case CardMainController.MODE.AWAKE_BASE_SELECT:
					    // The picked base gets the best-ranked material from
					    // GetAwakeMaterialCardByUserStatus. When there is none, the material
					    // selection is left as it was.
					    ulong currentId = m_cardListCtrl.GetCardDataIdBySelect ();
					    m_awakeMainTop.SetSelectBaseDataId (currentId);
					    List<ulong> awakeMaterialCards = GetAwakeMaterialCardByUserStatus(currentId);
					    if (awakeMaterialCards != null && awakeMaterialCards.Count > 0) 
					    {
						    m_awakeMainTop.SetSelectMaterialDataId (awakeMaterialCards [0]);
					    }
					    break;

				    case CardMainController.MODE.AWAKE_RESULT:
					    // After AWAKE_RESULT the base is still set only if the result card can
					    // limit break again. In that case a new best material is chosen, or both
					    // picks are cleared when none remains. A base of 0 clears only the
					    // material.
					    ulong selectDataId = m_awakeMainTop.SelectBaseDataId;
					    if (selectDataId > 0) 
					    {
						    List<ulong> resultMaterialCards = GetAwakeMaterialCardByUserStatus(selectDataId);
						    if (resultMaterialCards != null && resultMaterialCards.Count > 0) 
						    {
							    m_awakeMainTop.SetSelectMaterialDataId (resultMaterialCards [0]);
						    } 
						    else 
						    {
							    m_awakeMainTop.SetSelectBaseDataId (0);
							    m_awakeMainTop.SetSelectMaterialDataId (0);
						    }
					    } 
					    else 
					    {
						    m_awakeMainTop.SetSelectMaterialDataId (0);
					    }

					    break;
					    
				    case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
					    // The list's pick replaces the awake material.
					    m_awakeMainTop.SetSelectMaterialDataId (m_cardListCtrl.GetCardDataIdBySelect ());
					    break;
			    }
                }
			    break;
			    // 共通：メイン系 ここまで	
			// 編成系：ここから ----------------------------	
			case CardMainController.MODE.DECK_MAIN:
			case CardMainController.MODE.DECK_CASTING_MULTIPLE:
			case CardMainController.MODE.DECK_CASTING_OTHER:
			case CardMainController.MODE.DECK_POSITION_CHENGE:
				break;
				// 編成系：ここまで ----------------------------

			// 強化系：ここから ----------------------------	
			case CardMainController.MODE.MERG_BASE_TOP:		
			case CardMainController.MODE.MERG_BASE_SELECT:
				// && binds tighter than ||, so this condition means MERG_RESULT, or AWAKE_MAIN
				// with no awake base, or MAIN. In those cases the merge base, the remembered
				// casting base and the materials are all cleared.
				if (mode == CardMainController.MODE.MERG_RESULT || 
					mode == CardMainController.MODE.AWAKE_MAIN&&m_awakeMainTop.SelectBaseDataId==0 || 
					mode == CardMainController.MODE.MAIN) 
				{
					m_mergMainTop.SetSelectBaseDataId (0);
                    Singleton<UserStatus>.GetInstance().castingMergBaseCardDataId = 0;
					m_mergMainTop.SetSelectMaterialDataIds (null);
				}
				break;

			case CardMainController.MODE.MERG_MATERIAL_SELECT:
				break;

			case CardMainController.MODE.MERG_RESULT:
				break;
			// 強化系：ここまで ----------------------------	

			// 特訓系		ここから ----------------------------	
			case CardMainController.MODE.AWAKE_BASE_TOP:
			case CardMainController.MODE.AWAKE_BASE_SELECT:
				// Leaving awake base selection for the main list or merge clears both awake picks.
				if (mode == CardMainController.MODE.MAIN ||
                    mode == CardMainController.MODE.MERG_MAIN) 
				{
					m_awakeMainTop.SetSelectBaseDataId (0);
					m_awakeMainTop.SetSelectMaterialDataId (0);
				}
				break;

			case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
			case CardMainController.MODE.AWAKE_RESULT:
				break;
			// 特訓系		 ここまで ----------------------------	

			// リスト系		 ここから ----------------------------	
			case CardMainController.MODE.TABLE_SHOW:
			case CardMainController.MODE.BUY_MULTIPLE_SELECT:
				break;
			// リスト系		 ここまで ----------------------------	


			// 確認系		 ここから ----------------------------	
		    case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
			    // The sell list's selection is stored for onRequestCompleted to remove.
			    mCardDataIds = m_cardListCtrl.GetCardDataIdList ();
			    break;

		    case CardMainController.MODE.CARD_LOCK_DECIDE:
            case CardMainController.MODE.CARD_UNLOCK_DECIDE:
            case CardMainController.MODE.SPECIAL_SHOW_ON:
            case CardMainController.MODE.SPECIAL_SHOW_OFF:
                // The card shown in the detail view is the target of lock, unlock and special show
                // changes.
                kCardBaseDataId = m_cardListCtrl.DetailDispCardDataId;
			    break;


            case CardMainController.MODE.CARD_BUY_DECIDE:
                // A new one-element list, so onRequestCompleted removes the single card with the
                // same calls it uses for bulk sales.
                mCardDataIds = new List<ulong>();
                mCardDataIds.Add(m_cardListCtrl.DetailDispCardDataId);
                break;

			// 確認系			 ここまで ----------------------------	
		}
	}

	/// <summary>
	/// 画面の初期化が終わってから実行したいなこと
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void onRequestCompleted(CardMainController.MODE mode)
	{
		// Performs the follow-up for modes that changed data, such as redrawing deck frames or
		// statuses or removing sold cards. The other modes do nothing here.
		switch (mode) 
		{
		// 共通：メインリスト系 ここから ----------------------
		case CardMainController.MODE.MAIN:
			break;

		case CardMainController.MODE.DECK_MAIN:
                    // Entering the deck list redraws every deck frame.
                    this.m_deckMainList.UpdateDeckFrameAll();
			break;
        // 共通：メインリスト系 ここまで ----------------------

        // 編成系 ここから ---------------------------
        case CardMainController.MODE.DECK_CASTING_DECIDE:
		case CardMainController.MODE.DECK_POSITION_DECIDE:
        case CardMainController.MODE.DECK_AUTO_SELECT:
        case CardMainController.MODE.DECK_RESET:
            // Only the deck at RequestIndex is redrawn. This index is zero-based, unlike
            // kDeckIndex after onRequestAdvanced.
            this.m_deckMainList.UpdateDeckFrame(this.m_deckMainList.RequestIndex);
            break;

        case CardMainController.MODE.DECK_NAME_CHENGE:
            this.m_deckMainList.UpdateDeckStatus(this.m_deckMainList.RequestIndex);
            break;

        case CardMainController.MODE.DECK_MASTER:
            // Updates the status of every player deck, from index 0 to Count - 1.
            for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
            {
                this.m_deckMainList.UpdateDeckStatus(i);
            }
            break;
		    // 編成系 ここまで ---------------------------

		case CardMainController.MODE.DECK_CASTING_MULTIPLE:
		case CardMainController.MODE.DECK_CASTING_OTHER:
		case CardMainController.MODE.DECK_POSITION_CHENGE:
			break;

		// 強化系	ここから ----------------------------	
		case CardMainController.MODE.MERG_BASE_SELECT:
		case CardMainController.MODE.MERG_MATERIAL_SELECT:
		case CardMainController.MODE.MERG_MAIN:
		case CardMainController.MODE.MERG_ANIM:
		case CardMainController.MODE.MERG_RESULT:
			break;
		// 強化系	ここまで ----------------------------

		// 特訓系	ここから ----------------------------	
		case CardMainController.MODE.AWAKE_BASE_SELECT:
		case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
		case CardMainController.MODE.AWAKE_MAIN:
		case CardMainController.MODE.AWAKE_ANIM:
		case CardMainController.MODE.AWAKE_RESULT:


			break;
		// 特訓系	ここまで ---------------------------


		// リスト系	ここから ---------------------------
		case CardMainController.MODE.TABLE_SHOW:
		case CardMainController.MODE.BUY_MULTIPLE_SELECT:
			break;
		// リスト系	ここまで ---------------------------

		// 確認系	ここから ---------------------------	
		case CardMainController.MODE.CARD_LOCK_DECIDE:
            case CardMainController.MODE.CARD_UNLOCK_DECIDE:
			    break;

		// データ更新が必要なやつ
		case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
		case CardMainController.MODE.CARD_BUY_DECIDE:
			// Removes the cards that onRequestAdvanced stored, both from stock and from any deck,
			// then clears the list selection so no removed id stays selected.
			Singleton<UserStatus>.GetInstance ().RemoveCards (mCardDataIds);
			Singleton<UserStatus>.GetInstance ().RemoveDeckDetailCards (mCardDataIds);
			m_cardListCtrl.ResetSelect ();
			break;

		// カード設定の内容は画面内でやってるので、半端な情報だけ見直しを行う
        case CardMainController.MODE.SPECIAL_SHOW_ON:
        case CardMainController.MODE.SPECIAL_SHOW_OFF:
            // Only the detail display is refreshed, because the setting itself was applied on
            // screen.
            m_cardListCtrl.UpdateCardDetail();
			break;


		// 確認系	ここまで ---------------------------	
		}
	}

	/// <summary>
	/// 送り画面の初期化が終わってから送り画面から切り替わるまで
	/// まさにAdvancedとComplitedの間ですねー
	/// </summary>
	/// <param name="mode">Mode.</param>
	public void onRequestFinished( CardMainController.MODE mode )
	{
		Debug.Log("onRequestFinished:" + mode);

		// When true, the cross-fade runs even if the target base is already visible. Only
		// BUY_MULTIPLE_SELECT sets it, so its SettingBuyMultiple callback runs while the card
		// table stays on screen.
		bool isChangeDecLog = false;					// 	送り画面に変わっても継続するか
		GameObject activeObj = null;
		GameObject showObj = null;

		string menuTitleStr = null;
		bool menuReturnFlg = false;
		bool menuHeaderFlg = false;
		bool menuFooterFlg = false;

		// Per-transition state is reset: the callbacks are cleared, the help button is hidden and
		// the bingo button shown. A case has to opt back in, as DECK_MAIN does.
		mCallback = null;
        m_currentMiniTutorialFinishCallBack = null;
        m_menuDisp.SetHelpBtnDeactive();
        m_menuDisp.SetBingoCheckBtnActive();

		// The first active base in this order is taken as the screen being left.
		if (CardMainListBase.activeSelf) 
		{
			activeObj = CardMainListBase;
		} 
		else if (this.DeckMainListBase.activeSelf) 
		{
			activeObj = this.DeckMainListBase;
		} 
		else if (this.DeckExchangeBase.activeSelf) 
		{
			activeObj = this.DeckExchangeBase;
		} 
		else if (this.MergMainTopBase.activeSelf) 
		{
			activeObj = this.MergMainTopBase;
		} 
		else if (this.MergMainAnimBase.activeSelf) 
		{
			activeObj = this.MergMainAnimBase;
		} 
		else if (this.AwakeMainTopBase.activeSelf) 
		{
			activeObj = this.AwakeMainTopBase;
		} 
		else if (this.AwakeMainAnimBase.activeSelf) 
		{
			activeObj = this.AwakeMainAnimBase;
		} 
		else if (CardTableBase.activeSelf) 
		{
			activeObj = CardTableBase;
		} 
		else if (this.ResultBase.activeSelf) 
		{
			activeObj = this.ResultBase;
		} 
		else 
		{
            // With no base active, the dummy stands in so the fade-out path still has an object to
            // fade.
            DummyBase.SetActive(true);
            activeObj = DummyBase;
		}

		// Each case sets the title, the menu flags, the base to show and an optional callback, and
		// may configure the card table before it appears.
		switch (mode) 
		{
		// 共通：メインリスト系 ここから ----------------------
		case CardMainController.MODE.WAIT:
			// 非表示に切り替える時間用ってこと
            // 終わるときのメニュー
			break;
		case CardMainController.MODE.MAIN:
			menuTitleStr = "演員目錄";

			menuHeaderFlg = true;
			menuFooterFlg = true;

			showObj = this.CardMainListBase;
			break;

		case CardMainController.MODE.DECK_MAIN:
			menuTitleStr = "隊伍編成";

			menuReturnFlg = true;
			menuFooterFlg = true;

			showObj = this.DeckMainListBase;
                        
            // ミニチュートリアル
            m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_CASTING;
            m_menuDisp.SetHelpBtnActive(OnClickHelpBtn);
            m_menuDisp.SetBingoCheckBtnDeactive();
                
            mCallback = SettingMiniTutorial;


			break;
        // 共通：メインリスト系 ここまで ----------------------

        // 編成系 ここから ---------------------------
        case CardMainController.MODE.DECK_CASTING_MULTIPLE:
            menuTitleStr = "隊伍編成";
            menuReturnFlg = true;

            // Zero-based here, because DECK_CASTING_OTHER uses the same value to index
            // playerDecks.
            kDeckIndex = m_deckMainList.RequestIndex;

            CardListCtrl.SettingData settingParamMul = new CardListCtrl.SettingData();


            // 編成に加えられないカードをリストに政さ
            List<CardData> dataListMul = Singleton<UserStatus>.GetInstance().cardStock;
            for (int i = 0; i < dataListMul.Count; i++)
            {
                CardData data = dataListMul[i];

                // 編成に加えられないカードの場合
                if (data.isDeckDisable == false)continue;

                // Each deck-disabled card is added once to the unselectable list; the Contains
                // check keeps duplicates out.
                if(settingParamMul.mUnSelectCardIdList.Contains(data.dataId) == false)
                {
                    settingParamMul.mUnSelectCardIdList.Add(data.dataId);
                }
            }
            
            // Deck parameters are set to 0, 0 for multiple casting, whereas DECK_CASTING_OTHER
            // passes the deck's computed values.
            m_cardListCtrl.SettingDeckParam(0, 0);
            m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_MULTIPLE, settingParamMul);

            showObj = CardTableBase;
            break;

        case CardMainController.MODE.DECK_CASTING_OTHER:
            menuTitleStr = "隊伍編成";
            menuReturnFlg = true;

            kDeckIndex = m_deckMainList.RequestIndex;

            CardListCtrl.SettingData settingParamOther = new CardListCtrl.SettingData();


            // デッキに加えられない物と、そのデッキで使われているもの外しておく
            DeckData deckData = Singleton<UserStatus>.GetInstance().playerDecks[kDeckIndex];
            // One slot per deck member, each starting at 0, so member ids can be written by
            // position.
            settingParamOther.mSelectCardIdList = new List<ulong>(new ulong[deckData.cardList.Count]);
            for (int i = 0; i < deckData.cardList.Count; i++)
            {
                DeckData.DeckDetail detail = deckData.cardList[i];

                // Deck detail indexes are one-based. With CardSelectIndex 2, the member at index 3
                // becomes the base being replaced, and every other member is marked unselectable
                // and written to slot index - 1.
                if (detail.index == (m_deckMainList.CardSelectIndex + 1))
                {
                    settingParamOther.mBaseCardDataId = detail.cardDataId;
                }
                else
                {

                    if (settingParamOther.mUnSelectCardIdList.Contains(detail.cardDataId) == false)
                    {
                        settingParamOther.mUnSelectCardIdList.Add(detail.cardDataId);
                    }
                    settingParamOther.mSelectCardIdList[detail.index - 1] = detail.cardDataId;
                }
            }

            // 編成に加えられないカードをリストに政さ
            List<CardData> dataList = Singleton<UserStatus>.GetInstance().cardStock;
            for (int i = 0; i < dataList.Count; i++)
            {
                CardData data = dataList[i];

                // 編成に加えられないカードの場合
                if (data.isDeckDisable == false) continue;

                if (settingParamOther.mUnSelectCardIdList.Contains(data.dataId) == false)
                {
                    settingParamOther.mUnSelectCardIdList.Add(data.dataId);
                }
            }

            // Computes the chosen deck's base performance and toughness and passes them to the
            // card table.
            Rhythm.RhythmGameData.DeckParameter deckParam = new Rhythm.RhythmGameData.DeckParameter();
            deckParam.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), deckData, 0);

            m_cardListCtrl.SettingDeckParam(deckParam.BasePerformance, deckParam.BaseToughness);
            m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_SINGLE, settingParamOther);

            showObj = CardTableBase;
            break;

        case CardMainController.MODE.DECK_POSITION_CHENGE:
            menuTitleStr = "配置變更";
            menuReturnFlg = true;

            // Zero-based deck index; the exchange screen is reset and then initialised with it.
            kDeckIndex = m_deckMainList.RequestIndex;

            m_deckExchange.Reset();
            m_deckExchange.Init(kDeckIndex);

            showObj = this.DeckExchangeBase;
            break;
        // 編成系 ここまで ---------------------------

		case CardMainController.MODE.DECK_CASTING_DECIDE:
		case CardMainController.MODE.DECK_POSITION_DECIDE:
        case CardMainController.MODE.DECK_AUTO_SELECT:
        case CardMainController.MODE.DECK_MASTER:
        case CardMainController.MODE.DECK_RESET:
			break;

			// 強化系	ここから ----------------------------	
		case CardMainController.MODE.MERG_BASE_TOP:		
		case CardMainController.MODE.MERG_BASE_SELECT:
			menuTitleStr = "強化練習";
			menuReturnFlg = true;

            // Cards that are deck-disabled or already at max parameters cannot be the merge base.
            // Because of the else-if, one matching flag is enough.
            List<CardData> mergDataList = Singleton<UserStatus>.GetInstance().cardStock;

            CardListCtrl.SettingData settingMergParam = new CardListCtrl.SettingData();

            // 強化出来ないカードをリストに突っ込みは
            for (int i = 0; i < mergDataList.Count; i++)
            {
                CardData data = mergDataList[i];

                bool unselect = false;

                // 編成禁止
                if (data.isDeckDisable)
                {
                    unselect = true;
                }

                // パラメーターが全部MAXの場合
                else if (data.isMaxParameter)
                {
                    unselect = true;
                }

                if (unselect == true)
                {
                    if (settingMergParam.mUnSelectCardIdList.Contains(data.dataId) == false)
                    {
                        settingMergParam.mUnSelectCardIdList.Add(data.dataId);
                    }
                }
            }

            // もう片方が選ばれているのでそれもリストに突っ込む
            if (m_mergMainTop.SelectMaterialDataIds != null)
            {
                // The current materials are excluded too, so one card cannot be both base and
                // material.
                foreach (ulong idMat1 in m_mergMainTop.SelectMaterialDataIds)
                {
                    if (settingMergParam.mUnSelectCardIdList.Contains(idMat1) == false)
                    {
                        settingMergParam.mUnSelectCardIdList.Add(idMat1);
                    }
                }
            }

            // An existing base is preselected; 0 means there is none.
            if (m_mergMainTop.SelectBaseDataId != 0)
            {
                settingMergParam.mSelectCardIdList.Add(m_mergMainTop.SelectBaseDataId);
            }

            m_cardListCtrl.Setting(CardListCtrl.MODE.MERG_BASE, settingMergParam);

			showObj = CardTableBase;
            
            // ミニチュートリアル
            m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_MERG;
            mCallback = SettingMiniTutorial;
			break;

		case CardMainController.MODE.MERG_MATERIAL_SELECT:
			menuTitleStr = "強化練習";
			menuReturnFlg = true;

            CardListCtrl.SettingData settingMergMatParam = new CardListCtrl.SettingData();

            // 強化のメインが選ばれているはずなので、それを入れておく
            settingMergMatParam.mBaseCardDataId = m_mergMainTop.SelectBaseDataId;
            // The base itself is excluded from the materials.
            settingMergMatParam.mUnSelectCardIdList.Add(m_mergMainTop.SelectBaseDataId);

            // デッキに入っているカードは選べないのでこれも外しておく
            for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
            {
                // Every card in any player deck is excluded as a material.
                DeckData playerDeckData = Singleton<UserStatus>.GetInstance().playerDecks[i];
                for (int j = 0; j < playerDeckData.cardList.Count; j++)
                {
                    DeckData.DeckDetail detail = playerDeckData.cardList[j];
                    if (settingMergMatParam.mUnSelectCardIdList.Contains(detail.cardDataId) == false)
                    {
                        settingMergMatParam.mUnSelectCardIdList.Add(detail.cardDataId);
                    }
                }
            }

            // もう片方が選ばれているのでそれを設定する、IDがかぶってるとだめなので、
            ulong prevDataId = this.m_mergMainTop.GetSelectMaterialCardDataId;

            // Previously chosen materials are preselected, except the one
            // GetSelectMaterialCardDataId returns, which is skipped.
            if (m_mergMainTop.SelectMaterialDataIds != null)
            {
                foreach (ulong idMat1 in m_mergMainTop.SelectMaterialDataIds)
                {
                    if (idMat1 == prevDataId)
                    {
                        // 選ばれているとる出力されないから、以下処理無しでOK
                    }
                    else
                    {
                        settingMergMatParam.mSelectCardIdList.Add(idMat1);
                    }
                }
            }

            m_cardListCtrl.Setting(CardListCtrl.MODE.MERG_MATERIAL, settingMergMatParam);

			showObj = CardTableBase;
			break;

		case CardMainController.MODE.MERG_MAIN:
			menuTitleStr = "強化練習";
			menuReturnFlg = true;

			menuFooterFlg = true;

			m_mergMainTop.SetThumbnail (m_mergMainTop.SelectBaseDataId , m_mergMainTop.SelectMaterialDataIds);

			showObj = this.MergMainTopBase;
			break;

		case CardMainController.MODE.MERG_ANIM:
			// The result comes from the merge order on UserStatus, but a base already at levelMax
			// is shown as SUCCESS regardless.
			OrderData.TRAIN_RESULT result = Singleton<UserStatus> .GetInstance().orderMerg.result;
			CardData baseCardData = Singleton<UserStatus>.GetInstance().GetCardData(kCardBaseDataId);

			if (baseCardData.levelNum >= baseCardData.levelMax) 
			{
				result = OrderData.TRAIN_RESULT.SUCCESS;
			}

			// For skill-enabled cards, the animation is told whether the first skill's level rose,
			// by comparing the resulting card with the base. For example, levels 2 and then 3 give
			// a difference of 1 and pass true.
			if (baseCardData.isSkillEnable) 
			{
				CardData afterCardData = Singleton<UserStatus> .GetInstance().orderMerg.afterCard;

				int skillDiff = afterCardData.skill [0].level - baseCardData.skill [0].level;

				m_mergMainAnim.Setting (kCardBaseDataId, m_mergMainTop.SelectMaterialCardDatas, 
					result, m_mergMainTop.IsMaxLvFlg, skillDiff > 0);
			} 
			else 
			{
				m_mergMainAnim.Setting (kCardBaseDataId, m_mergMainTop.SelectMaterialCardDatas, 
					result, m_mergMainTop.IsMaxLvFlg, false);
			}

			m_menuDisp.SetBgColorTint (new Color (0.8627451f, 0.8627451f, 0.8627451f));

			showObj = this.MergMainAnimBase;
			break;

		case CardMainController.MODE.MERG_RESULT:
            menuTitleStr = "練習結果";

            // カードのコンプリートをしているかチェック
            if (Singleton<UserStatus>.GetInstance().orderMerg.isMissionClear)
            {
                // A mission clear on the order queues bingo info for the menu.
                Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo());
            }

            ResultBase mergResultBase = this.ResultBase.GetSafeComponent<ResultBase>();
			CardData mergBaseCard = m_mergMainTop.SelectBaseCardData;
            CardData mergAfterCard = Singleton<UserStatus>.GetInstance().orderMerg.afterCard;


			// The resulting card is added, and the materials stored in mCardDataIds are removed
			// from stock and decks, before the result screen is set up.
			Singleton<UserStatus>.GetInstance ().AddCardData(mergAfterCard);
			Singleton<UserStatus>.GetInstance ().RemoveCards (mCardDataIds);
			Singleton<UserStatus>.GetInstance ().RemoveDeckDetailCards (mCardDataIds);

            mergResultBase.Setting(global::ResultBase.MODE.MERG, mergBaseCard, mergAfterCard, Singleton<UserStatus>.GetInstance().orderMerg.rewardList,Singleton<UserStatus>.GetInstance().orderMerg.isStoryOpen, 0);

            m_menuDisp.SetBgColorTint (Color.white);

            showObj = this.ResultBase;
            break;


			// 強化系	ここまで ----------------------------	

			// 特訓系	ここから ----------------------------	
		case CardMainController.MODE.AWAKE_BASE_TOP:
		case CardMainController.MODE.AWAKE_BASE_SELECT:
			menuTitleStr = "特別練習";
			menuReturnFlg = true;

            // デッキに入ってるカードは選択不可
            Hashtable deckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
            // Eligible bases come from GetAwakeBaseCardByUserStatus, and every other stock card
            // becomes unselectable. showLimitbreakDescription turns true if any eligible base
            // already has awake above 0.
            List<CardData> awakeBaseCards = GetAwakeBaseCardByUserStatus();
            List<ulong> awakeBaseCardDataIds = new List<ulong>();
            bool isExistsAwakeBaseCards = (awakeBaseCards.Count > 0);
            bool showLimitbreakDescription = false;
            for(int i = 0; i < awakeBaseCards.Count; ++i)
            {
                awakeBaseCardDataIds.Add(awakeBaseCards[i].dataId);
                if (awakeBaseCards[i].awake > 0) showLimitbreakDescription = true;
            }

            CardListCtrl.SettingData settingParam = new CardListCtrl.SettingData();
            List<CardData> awakeDataList = Singleton<UserStatus>.GetInstance().cardStock;
            foreach (var data in awakeDataList)
            {
                if (awakeBaseCardDataIds.Contains(data.dataId)) continue;

                if (settingParam.mUnSelectCardIdList.Contains(data.dataId) == false)
                {
                    settingParam.mUnSelectCardIdList.Add(data.dataId);
                }
            }

            // もう片方が選ばれているのでそれもリストに突っ込む
            if (m_awakeMainTop.SelectBaseDataId != 0)
            {
                // The current awake base stays preselected.
                settingParam.mSelectCardIdList.Add(m_awakeMainTop.SelectBaseDataId);
            }

            m_cardListCtrl.Setting(CardListCtrl.MODE.AWAKE_BASE, settingParam);

            showObj = CardTableBase;

            // The awake tutorial takes priority, then the limit break tutorial if an eligible base
            // has already awoken. With no eligible base, the awake info shows after the tutorial
            // closes or, when there is no tutorial, right after the fade.
            if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.CAST_AWAKE))
            {
                m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_AWAKE;
                mCallback = SettingMiniTutorial;
                if (!isExistsAwakeBaseCards) m_currentMiniTutorialFinishCallBack = SettingAwakeInfo;
            }
            else if (MiniTutorialCtrl.IsDispTutorial(MiniTutorialCtrl.TYPE.CAST_LIMITBREAK) && showLimitbreakDescription)
            {
                m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_LIMITBREAK;
                mCallback = SettingMiniTutorial;
                if (!isExistsAwakeBaseCards) m_currentMiniTutorialFinishCallBack = SettingAwakeInfo;
            }
            else
            {
                if (!isExistsAwakeBaseCards) mCallback = SettingAwakeInfo;
            }

			break;

		case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
			menuTitleStr = "特別練習";
			menuReturnFlg = true;


            CardListCtrl.SettingData settingMatParam = new CardListCtrl.SettingData();

            // 選択したカードのIDが必要なので入れておく
            settingMatParam.mBaseCardDataId = m_awakeMainTop.SelectBaseDataId;

            // 選択しているIDを外しておく
            if (m_awakeMainTop.SelectMaterialDataId != 0)
            {
                settingMatParam.mSelectCardIdList.Add(m_awakeMainTop.SelectMaterialDataId);
            }


            // Only materials that IsAwakeEnableCard accepts for this base remain selectable. A
            // base id not in stock gives an empty list, so every stock card becomes unselectable.
            List<ulong> awakeMaterialCards = GetAwakeMaterialCardByUserStatus(settingMatParam.mBaseCardDataId);
            List<CardData> awakeCardDatas = Singleton<UserStatus>.GetInstance().cardStock;
            foreach (CardData data in awakeCardDatas)
            {
                if (awakeMaterialCards.Contains(data.dataId)) continue;

                if (settingMatParam.mUnSelectCardIdList.Contains(data.dataId) == false)
                {
                    settingMatParam.mUnSelectCardIdList.Add(data.dataId);
                }
            }

            m_cardListCtrl.Setting (CardListCtrl.MODE.AWAKE_MATERIAL, settingMatParam);

			showObj = CardTableBase;
			break;

		case CardMainController.MODE.AWAKE_MAIN:
			menuTitleStr = "特別練習";
			menuReturnFlg = true;

			menuFooterFlg = true;

			m_awakeMainTop.SetThumbnail (m_awakeMainTop.SelectBaseDataId,m_awakeMainTop.SelectMaterialDataId);

			showObj = this.AwakeMainTopBase;
			break;

		case CardMainController.MODE.AWAKE_ANIM:
			// The resulting card and the awake mode come from the awake order. The base and
			// material ids come from the fields stored in onRequestAdvanced.
			CardData resultAwakeCard = Singleton<UserStatus> .GetInstance ().orderAwake.afterCard;

			m_awakeMainAnim.Setting (kCardBaseDataId, kCardMaterialDataId,resultAwakeCard, 
				Singleton<UserStatus>.GetInstance().orderAwake .mode );

			m_menuDisp.SetBgColorTint (new Color (0.8627451f, 0.8627451f, 0.8627451f));

			showObj = this.AwakeMainAnimBase;
			break;

		case CardMainController.MODE.AWAKE_RESULT:
            menuTitleStr = "練習結果";

            // カードのコンプリートをしているかチェック
            if (Singleton<UserStatus>.GetInstance().orderAwake.isMissionClear)
            {
                Singleton<UserStatus>.GetInstance().SetMenuSdInfo(MenuSdInfoCtrl.MenuSdInfo.CreateBingoInfo());
            }

            ResultBase awakeResultBase = this.ResultBase.GetSafeComponent<ResultBase>();
			// The base card is read before the removals below, so it can still be passed to
			// Setting.
			CardData awakeBaseCard = Singleton<UserStatus> .GetInstance ().GetCardData(kCardBaseDataId);
			CardData awakeAfterCard = Singleton<UserStatus>.GetInstance().orderAwake.afterCard;

			List<ulong> removeAwakeCardIds = new List<ulong> ();
			// Base and material are each removed unless they match the resulting card's id. For
			// example, when the result keeps the base's dataId, only the material is removed.
			if (kCardBaseDataId != awakeAfterCard.dataId) 
			{
				removeAwakeCardIds.Add (kCardBaseDataId);
			}
			if (kCardMaterialDataId != awakeAfterCard.dataId) 
			{
				removeAwakeCardIds.Add (kCardMaterialDataId);
			}

			Singleton<UserStatus>.GetInstance ().RemoveCards (removeAwakeCardIds);
			Singleton<UserStatus>.GetInstance ().AddCardData (awakeAfterCard);
			Singleton<UserStatus>.GetInstance ().AddCardPictorial (awakeAfterCard);
			// Deck slots that held the base are pointed at the resulting card before the removed
			// ids are stripped from the decks.
			Singleton<UserStatus>.GetInstance ().ChangeDeckDetailCard (kCardBaseDataId, awakeAfterCard.dataId);
			Singleton<UserStatus>.GetInstance ().RemoveDeckDetailCards (removeAwakeCardIds);

			m_cardListCtrl.ResetSelect ();

            // リミットブレイク回数が最大でなければ続けてベースとして選択、最大ならクリア
            if(awakeAfterCard.limitNum < CardData.GetMaxLimitBreakNum())
            {
                // A result that can still limit break stays as the base for another round; at the
                // maximum, the base is cleared.
                m_awakeMainTop.SetSelectBaseDataId(awakeAfterCard.dataId);
            }
            else
            {
                m_awakeMainTop.SetSelectBaseDataId(0);
            }

            awakeResultBase.Setting(global::ResultBase.MODE.AWAKE, awakeBaseCard, awakeAfterCard , Singleton<UserStatus>.GetInstance().orderAwake.rewardList, Singleton<UserStatus>.GetInstance().orderAwake.isStoryOpen, Singleton<UserStatus>.GetInstance().orderAwake.storyMemberMstId);

			m_menuDisp.SetBgColorTint (Color.white);

            showObj = this.ResultBase;
			break;

			// 特訓系	ここまで ----------------------------


			// リスト系	ここから ---------------------------
		    case CardMainController.MODE.TABLE_SHOW:
			    menuTitleStr = "演員一覧";
			    menuReturnFlg = true;
                if (m_menuDisp.InfoMessage != null) m_menuDisp.InfoMessage.Allow(true);

                CardListCtrl.SettingData tableSettingParam = new CardListCtrl.SettingData();

                // When a detail display is attached, the card shown in it is preselected in the
                // table.
                if (m_cardDetailDisp != null)
                {
                    tableSettingParam.mBaseCardDataId = m_cardListCtrl.DetailDispCardDataId;
                    tableSettingParam.mSelectCardIdList.Add(tableSettingParam.mBaseCardDataId);
                }
			    m_cardListCtrl.Setting (CardListCtrl.MODE.CARD_LIST, tableSettingParam);

			    showObj = CardTableBase;
                
              // ミニチュートリアル
                m_currentMiniTutorial = MiniTutorialCtrl.TYPE.CAST_LIST;
                mCallback = SettingMiniTutorial;
			    break;

		    case CardMainController.MODE.BUY_MULTIPLE_SELECT:
			    menuTitleStr = "演員退團";
			    menuReturnFlg = true;

                // The sell list is configured in the fade callback rather than here.
                mCallback = SettingBuyMultiple;
			    showObj = CardTableBase;
				isChangeDecLog = true;

			    break;
			// リスト系	ここまで ---------------------------


			// 確認系		 ここから ----------------------------	
		case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
		case CardMainController.MODE.CARD_BUY_DECIDE:
		case CardMainController.MODE.CARD_LOCK_DECIDE:
		case CardMainController.MODE.CARD_UNLOCK_DECIDE:
		case CardMainController.MODE.SPECIAL_SHOW_ON:
		case CardMainController.MODE.SPECIAL_SHOW_OFF:	
			break;



			// 確認系		 ここまで ----------------------------	
		}

		if (isChangeDecLog == false) 
		{
			// Without a forced fade, a missing or already visible target ends the transition here.
			// The mask drops, and neither the menu init nor mCallback runs. For example,
			// MERG_BASE_SELECT to MERG_MATERIAL_SELECT stays on the card table, which was already
			// reconfigured above.
			if (showObj == null || showObj.activeSelf) 
			{
				GuardMask.SetActive (false);
				return;
			}
		}

		// Otherwise the current base fades out. Its finish callback rebuilds the menu, runs
		// mCallback, drops the mask, hides the old base and fades the new base in.
		SetEndAnim (activeObj, () =>
		        {
			        m_menuDisp.Init (menuReturnFlg, menuHeaderFlg, menuFooterFlg, true);
			        m_menuDisp.InitTitle (menuTitleStr != null, menuTitleStr, true);

			        if (mCallback != null) 
			        {
				        mCallback.Invoke ();
			        }
			        GuardMask.SetActive (false);
			        // The old base is hidden explicitly here, because this custom handler replaces
			        // the default EventSetActiveFalse handler.
			        activeObj.SetActive (false);
			        SetBeginAnim (showObj);
			        return ;
		        });
	}

	private void SettingBuyMultiple()
	{
		// 選択可能なカードを送る
		CardListCtrl.SettingData settingParam = new CardListCtrl.SettingData();
		if (Singleton<UserStatus> .GetInstance ().gachaResultBuyList != null) 
		{
			// The gacha buy list becomes the preselection and is then cleared, so it applies once.
			// Without it, the list opens with nothing selected.
			settingParam.mSelectCardIdList = Singleton<UserStatus> .GetInstance ().gachaResultBuyList;

			Singleton<UserStatus> .GetInstance ().gachaResultBuyList = null;
		}

		m_cardListCtrl.Setting (CardListCtrl.MODE.BUY_MULTIPLE, settingParam);
	}

	private void SettingAwakeInfo()
	{
		m_cardListCtrl.DispAwakeInfo ();
	}


    /// <summary>
    /// 完成待ちの間、ミニチュートリアルを作る
    /// </summary>
    private void SettingMiniTutorial()
    {
        // 現在のモードがチュートリアルを表示していいとき
        if (MiniTutorialCtrl.IsDispTutorial(m_currentMiniTutorial))
        {
            // Shows the tutorial only when MiniTutorialCtrl allows it, passing the finish callback
            // chosen by onRequestFinished.
            miniTutorialCtrl.Setting(m_currentMiniTutorial, true, m_currentMiniTutorialFinishCallBack);
        }
    }

    /// <summary>
    /// 戻れちゃう時
    /// </summary>
    public void onRequestReturn(CardMainController.MODE requestMode, CardMainController.MODE mode)
    {
        // Only raises m_returnFlag, since every case is empty. The effect is that the next
        // onRequestAdvanced keeps the stored merge and awake picks instead of reading the card
        // list.
        m_returnFlag = true;

        switch (requestMode)
        {

        // 共通：メインリスト系 ここから ----------------------
        case CardMainController.MODE.MAIN:
            break;

        // 共通：メインリスト系 ここまで ----------------------

        // 編成系 ここから ---------------------------
        case CardMainController.MODE.DECK_CASTING_DECIDE:
        case CardMainController.MODE.DECK_POSITION_DECIDE:
        case CardMainController.MODE.DECK_NAME_CHENGE:
        case CardMainController.MODE.DECK_AUTO_SELECT:
        case CardMainController.MODE.DECK_MASTER:
        case CardMainController.MODE.DECK_RESET:
            break;
            

        // 編成系 ここまで ---------------------------

        // 強化系 ここから ---------------------------
        case CardMainController.MODE.MERG_ANIM:
            break;
        // 強化系 ここまで ---------------------------

        // 特訓系 ここから ---------------------------
        case CardMainController.MODE.AWAKE_ANIM:
            break;


        // 特訓系 ここまで ---------------------------

        // 共通：メイン系 ここから ----------------------------
        case CardMainController.MODE.MERG_MAIN:
            break;

        case CardMainController.MODE.AWAKE_MAIN:
            break;
        // 共通：メイン系 ここまで	
        // 編成系：ここから ----------------------------	
        case CardMainController.MODE.DECK_MAIN:
        case CardMainController.MODE.DECK_CASTING_MULTIPLE:
        case CardMainController.MODE.DECK_CASTING_OTHER:
        case CardMainController.MODE.DECK_POSITION_CHENGE:
            break;
            // 編成系：ここまで ----------------------------

        // 強化系：ここから ----------------------------	
        case CardMainController.MODE.MERG_BASE_SELECT:
        case CardMainController.MODE.MERG_MATERIAL_SELECT:
        case CardMainController.MODE.MERG_RESULT:
            break;
        // 強化系：ここまで ----------------------------	

        // 特訓系		ここから ----------------------------	
        case CardMainController.MODE.AWAKE_BASE_SELECT:
        case CardMainController.MODE.AWAKE_MATERIAL_SELECT:
        case CardMainController.MODE.AWAKE_RESULT:
            break;
        // 特訓系		 ここまで ----------------------------	

        // リスト系		 ここから ----------------------------	
        case CardMainController.MODE.TABLE_SHOW:
        case CardMainController.MODE.BUY_MULTIPLE_SELECT:
        case CardMainController.MODE.BUY_MULTIPLE_DECIDE:
            break;
        // リスト系		 ここまで ----------------------------	


        // 確認系		 ここから ----------------------------	
        case CardMainController.MODE.CARD_BUY_DECIDE:
        case CardMainController.MODE.CARD_LOCK_DECIDE:
        case CardMainController.MODE.CARD_UNLOCK_DECIDE:
        case CardMainController.MODE.SPECIAL_SHOW_ON:
        case CardMainController.MODE.SPECIAL_SHOW_OFF:
            break;
        // 確認系			 ここまで ----------------------------	
        }

    }


	public static List<CardData> GetAwakeBaseCardByUserStatus()
	{
		List<CardData> retList = new List<CardData> ();

		// A stock card counts as an awake base if at least one stock card is a valid material for
		// it. The inner loop stops at the first match, so each base appears once, in stock order.
		// Returns an empty list when stock or deck data is null.
		Hashtable deckCardDataIds = UserStatus .GetInstance ().GetCardDataIdListByDeckIn ();
		List<CardData> cardDatas = UserStatus.GetInstance().cardStock;
		if (cardDatas != null && deckCardDataIds != null) 
		{
			for (int i = 0; i < cardDatas.Count; i++) 
			{
				CardData baseCard = cardDatas [i];

				for (int j = 0; j < cardDatas.Count; j++) 
				{
					CardData materialCard = cardDatas [j];

					if (IsAwakeEnableCard (baseCard, materialCard, deckCardDataIds) == true) 
					{
						retList.Add (baseCard);
						break;
					}
				}
			}
		}
		return retList;
	}

	public static List<ulong> GetAwakeMaterialCardByUserStatus(ulong targetCardDataId)
	{
		List<ulong> retList = new List<ulong> ();

		// Returns the ids of valid materials for the target, best candidates first. The list is
		// empty when stock or deck data is null.
		Hashtable deckCardDataIds = UserStatus .GetInstance ().GetCardDataIdListByDeckIn ();
		List<CardData> cardDatas = UserStatus.GetInstance().cardStock;
		if (cardDatas != null && deckCardDataIds != null) 
		{
			// ここから ----------------
			// まず使えるものだけ拾ってから、別のリストに突っ込んで
			// 拾ったものでソートを掛けて完成

			List<CardData> list = new List<CardData> ();

			// A target not in stock gives null, which IsAwakeEnableCard rejects. The list then
			// stays empty, so the sort keys below never read the null base.
			CardData baseCard = Singleton<UserStatus>.GetInstance().cardStock.Find((CardData item) => { return (item.dataId == targetCardDataId); });
			
			for (int i = 0; i < cardDatas.Count; i++) 
			{
				CardData materialCard = cardDatas [i];

				if (IsAwakeEnableCard (baseCard, materialCard, deckCardDataIds) == true) 
				{
					list.Add (materialCard);
				}
			}

			// OrderBy is stable, so the last sort is the primary key: matching awakeOriginalId
			// first, then lower rarity, lower levelNum, same character and same attribute. For
			// example, cards of the same origin with rarity 1 and 2 put rarity 1 first.
			List<CardData> order1Array = list.OrderBy (data =>  (baseCard.attribute==data.attribute?0:1) ).ToList();
			List<CardData> order2Array = order1Array.OrderBy (data => (baseCard.characterId==data.characterId?0:1) ).ToList();
			List<CardData> order3Array = order2Array.OrderBy (data =>   data.levelNum).ToList();
			List<CardData> order4Array = order3Array.OrderBy (data =>   data.rarity).ToList();
			List<CardData> order5Array = order4Array.OrderBy (data =>   (baseCard.awakeOriginalId==data.awakeOriginalId?0:1) ).ToList();
			
			// ここまで ----------------

			for (int i = 0; i < order5Array.Count; i++) 
			{
				// Only ids are returned, in ranked order; callers use index 0 as the default
				// material.
				retList.Add (order5Array[i].dataId);
			}
		}
		return retList;
	}

    /// <summary>
    /// カードの覚醒が可能かどうか
    /// </summary>
    /// <param name="baseCard">ベースのカードデータ</param>
    /// <param name="materialCard">素材のカードデータ</param>
    /// <param name="_deckCardDataIds">デッキに入っているカード一覧、省略した場合は内部で取得する</param>
    /// <returns></returns>
    public static bool IsAwakeEnableCard(CardData baseCard, CardData materialCard, Hashtable _deckCardDataIds = null)
    {
        // Deck membership is looked up only when the caller passes none; batch callers pass one
        // table for every pair. Before the material checks, the base must be non-null and NORMAL,
        // below the max limit break count, and a different card from the material.
        if(_deckCardDataIds == null)_deckCardDataIds = Singleton<UserStatus>.GetInstance().GetCardDataIdListByDeckIn();
        List<CardData> cardDatas = Singleton<UserStatus>.GetInstance().cardStock;

        // カードデータがなかったらNG
        if (baseCard == null || materialCard == null) return false;

        // ベースのモンスター以外はNG
        if (baseCard.cardType != CardData.CARD_TYPE.NORMAL) return false;

        // リミットブレイク回数が最大の場合はNG
        if (baseCard.limitNum >= CardData.GetMaxLimitBreakNum()) return false;

        // 同じカードが指定されていたら駄目
        if (baseCard.dataId == materialCard.dataId) return false;

        // The base's awake count limits a non-normal material: AWAKE_ONLY needs awake 0,
        // LIMIT_ONLY needs awake of 1 or more, AWAKE_LIMIT accepts either, and any other type is
        // rejected.
        if (materialCard.cardType != CardData.CARD_TYPE.NORMAL)
        {
            if (materialCard.cardType == CardData.CARD_TYPE.AWAKE_ONLY)
            {
                // 特訓オンリーの場合
                if (baseCard.awake > 0) return false;
            }
            else if (materialCard.cardType == CardData.CARD_TYPE.LIMIT_ONLY)
            {
                // リミットブレイクオンリーの場合
                if (baseCard.awake < 1) return false;
            }
            else if (materialCard.cardType == CardData.CARD_TYPE.AWAKE_LIMIT)
            {
                // 特訓リミットオンリーの場合は何も判定しない
            }
            else
            {
                // そもそも論外の場合はNG
                return false;
            }
        }
   
        // 素材のカードが最大数の場合はNG
        if (materialCard.limitNum >= CardData.GetMaxLimitBreakNum())
        {
            return false;
        }
    


        // A material from a different awakeOriginalId passes only if it is one of the three
        // special types. Its character, when above 0, and its attribute, when below ATTRIBUTE.NO,
        // must also match the base's. A normal material must share the base's awakeOriginalId.
        if (baseCard.awakeOriginalId != materialCard.awakeOriginalId)
        {
            if (materialCard.cardType == CardData.CARD_TYPE.AWAKE_ONLY ||
                materialCard.cardType == CardData.CARD_TYPE.LIMIT_ONLY ||
                materialCard.cardType == CardData.CARD_TYPE.AWAKE_LIMIT)
            {
                // 上のカードなら、でも、各値が違うとだめ

				if (materialCard.characterId > 0 && baseCard.characterId != materialCard.characterId) return false;
				if (materialCard.attribute < CardData.ATTRIBUTE.NO && baseCard.attribute != materialCard.attribute) return false;
				// The material's rarity must be at least the base's: base rarity 3 with material
				// rarity 2 fails, while material rarity 3 or 4 passes.
				if (baseCard.rarity > materialCard.rarity) return false;

            }
            else
            {
                return false;
            }
        }

        // デッキに入ってるカードは選択不可
        if (_deckCardDataIds.ContainsKey(materialCard.dataId)) return false;

        // ロックしているものはNG
        if (materialCard.isLock == 1) return false;

        // Reached only after the deck and lock checks, so a material in any deck or with isLock 1
        // never gets here.
        return true;
    }

    /// <summary>
    /// ヘルプボタンが押されたとき
    /// </summary>
    public void OnClickHelpBtn()
    {
        // Unlike SettingMiniTutorial, this shows the current tutorial without checking
        // IsDispTutorial, so help can replay it.
        miniTutorialCtrl.Setting(m_currentMiniTutorial, true, m_currentMiniTutorialFinishCallBack);
    }

}
