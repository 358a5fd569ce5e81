/*
 * A rhythm-mode deck-editing menu implementing CardMainControllerInterface; Start hands it to
 * CardMainController, and the onRequest* methods are the hooks for each mode request.
 * onRequestAdvanced raises GuardMask and snapshots the deck index, card ids, name or auto type,
 * which the Select* properties expose. onRequestCompleted refreshes deck frames or statuses, and
 * onRequestFinished picks the panel to show, cross-fades to it from the active one and lowers
 * GuardMask. All fades share one TweenAlpha, and the menu's own fade-out ends in
 * EventSetActiveFalse, which hides the object and clears m_isDecide.
 */
using System;
using System.Collections.Generic;
using Rhythm;

public class CardMainSelRhythm : MenuBase, CardMainControllerInterface
{
	/// <summary>
	/// Only IsLoading is read from the wrapper; Update latches mTextureLoderFinish once loading has
	/// stopped.
	/// </summary>
	private TextureLoderWrapper mTextureLoderWrapper = new TextureLoderWrapper();

	public UnityEngine.GameObject GuardMask;

	public UnityEngine.GameObject DeckMainListBase;

	public UnityEngine.GameObject CardTableBase;

	public UnityEngine.GameObject CardTableBaseSub;

	public UnityEngine.GameObject DummyBase;

	public CardMainController m_Controller;

	public SelRhythmCastingController m_SelRhythmCastingController;

	private TweenAlpha m_AlphaAnim;

	private MenuCommonDisp m_menuDisp;

	private SimpleDialogCtrl m_simpleDialogCtrl;

	private CardListCtrl m_cardListCtrl;

	private CardDetailDisp m_cardDetailDisp;

	private DeckMainListBase m_deckMainList;

	private bool mTextureLoderFinish;

	/// <summary>
	/// One-based deck number after onRequestAdvanced (RequestIndex + 1), but onRequestFinished sets
	/// it to the zero-based RequestIndex for DECK_CASTING_OTHER so it can index playerDecks:
	/// RequestIndex 2 gives 3 after advancing and 2 after that finish.
	/// </summary>
	private int kDeckIndex;

	private DeckData.AUTO kDeckAutoType;

	private ulong kCardBaseDataId;

	private List<ulong> mCardDataIds;

	private ulong kCardMaterialDataId;

	private string mDeckName;

	/// <summary>
	/// Set by onRequestReturn and cleared at the start of the next onRequestAdvanced.
	/// </summary>
	private bool m_returnFlag;

	public delegate void Callback();

	public int SelectDeckIndex => this.kDeckIndex;

    public DeckData.AUTO SelectDeckAutoType => this.kDeckAutoType;

    public ulong SelectCardBaseId => this.kCardBaseDataId;

    public List<ulong> SelectCardDataIdList => this.mCardDataIds;

    public ulong SelectCardMatrialId => this.kCardMaterialDataId;

    public string ChangeDeckName => this.mDeckName;

    public CardListCtrl CardListCtrl => this.m_cardListCtrl;

    /// <summary>
    /// m_isDecide makes the Press handlers return early while the fade-out runs; with no callback
    /// the fade ends in EventSetActiveFalse, which clears the flag again.
    /// </summary>
    public void SetEnd()
    {
        m_isDecide = true;
        SetEndAnim(null, null);
    }

    /// <summary>
    /// The target is activated before tweening so the 0.2s alpha fade from 0 to 1 is visible; it
    /// defaults to this menu's own object.
    /// </summary>
    private void SetBeginAnim(UnityEngine.GameObject toGameObj = null)
    {
        if (toGameObj == null)
        {
            toGameObj = base.gameObject;
        }
        toGameObj.SetActive(true);
        SetTweenAlpha(toGameObj, ref this.m_AlphaAnim, 0f, 1f, 0.2f, UITweener.Method.EaseIn);
    }

    /// <summary>
    /// Fades from 1 to 0 over 0.2s on the shared m_AlphaAnim. Callbacks are added as one-shot, so
    /// each fires once and they do not pile up across fades.
    /// </summary>
    private void SetEndAnim(UnityEngine.GameObject fromGameObj = null, EventDelegate.Callback _callback = null)
    {
        if (fromGameObj == null)
        {
            fromGameObj = base.gameObject;
        }
        SetTweenAlpha(fromGameObj, ref this.m_AlphaAnim, 1f, 0f, 0.2f, UITweener.Method.EaseIn);
        if (_callback == null)
        {
            // Binds by method name, so renaming EventSetActiveFalse breaks the default fade-out
            // end without a compile error.
            EventDelegate item = new EventDelegate();
            item.Set(this, "EventSetActiveFalse");
            EventDelegate.Add(m_AlphaAnim.onFinished, item, true);
        }
        else
        {
            EventDelegate.Add(m_AlphaAnim.onFinished, _callback, true);
        }
    }

    public void EventSetActiveFalse()
    {
        m_isDecide = false;
        base.gameObject.SetActive(false);
    }

    private void Awake()
    {
        m_isDecide = false;
    }

    /// <summary>
    /// Each activation of the menu object, including the one in SetBeginAnim, starts a fade-in.
    /// </summary>
    private void OnEnable()
    {
        SetBeginAnim(null);
    }

    public void SetMenuDisp(MenuCommonDisp _menuDisp)
    {
        this.m_menuDisp = _menuDisp;
    }

    public void SetDialogCtrl(SimpleDialogCtrl _simple)
    {
        this.m_simpleDialogCtrl = _simple;
    }

    public void SetDetailDisp(CardDetailDisp _detail)
    {
        this.m_cardDetailDisp = _detail;
    }

    /// <summary>
    /// The dialog passed to the card list here comes from SetDialogCtrl, so that must be called
    /// before Start runs. The list is initialised before its detail parent and dialog are set.
    /// </summary>
    private void Start()
    {
        this.m_Controller.SetInterface(this);
        this.m_cardListCtrl = CardTableBase.GetComponent<CardListCtrl>();
        this.m_cardListCtrl.Init();
        this.m_cardListCtrl.SetCardDetailDispParent(this.m_Controller.UIRootCamera.parent);
        this.m_cardListCtrl.SetDialogCtrl(this.m_simpleDialogCtrl);
        this.m_deckMainList = this.DeckMainListBase.GetComponent<DeckMainListBase>();
    }

    private void Update()
    {
        if (!this.mTextureLoderFinish && !this.mTextureLoderWrapper.IsLoading)
        {
            this.mTextureLoderFinish = true;
        }
    }

    public void PressChangeSubMode()
    {
        if (m_isDecide)
        {
            return;
        }
    }

    public bool GetIsReturn()
    {
        if (m_isDecide)
        {
            return false;
        }
        return false;
    }

    public void PressOpenDeckMain()
    {
        if (m_isDecide)
        {
            return;
        }
    }

    public void onRequestAdvanced(CardMainController.MODE requestMode, CardMainController.MODE mode)
    {
        bool flag = this.m_returnFlag;
        this.m_returnFlag = false;
        // Blocks input until onRequestFinished lowers the mask, either directly or at the end of
        // the cross-fade.
        this.GuardMask.SetActive(true);
        switch (requestMode)
        {
            case CardMainController.MODE.MAIN:
				this.m_cardListCtrl.ResetSelect();
				break;
            case CardMainController.MODE.DECK_CASTING_DECIDE:
				// Converts the list's zero-based RequestIndex to the one-based deck number read
				// through SelectDeckIndex.
				this.kDeckIndex = this.m_deckMainList.RequestIndex + 1;
				this.mCardDataIds = this.m_cardListCtrl.GetCardDataIdList();
				break;
            case CardMainController.MODE.DECK_NAME_CHENGE:
				this.kDeckIndex = this.m_deckMainList.RequestIndex + 1;
				this.mDeckName = this.m_deckMainList.ChangeDeckName;
				break;
			case CardMainController.MODE.DECK_AUTO_SELECT:
				this.kDeckIndex = this.m_deckMainList.RequestIndex + 1;
				this.kDeckAutoType = this.m_deckMainList.SelectDeckAutoType;
				break;
            case CardMainController.MODE.DECK_MASTER:
				this.kDeckIndex = this.m_deckMainList.RequestIndex + 1;
				break;
            case CardMainController.MODE.DECK_RESET:
				this.kDeckIndex = this.m_deckMainList.RequestIndex + 1;
				break;
			case CardMainController.MODE.DECK_POSITION_DECIDE:
			case CardMainController.MODE.DECK_MAIN:
			case CardMainController.MODE.DECK_CASTING_MULTIPLE:
			case CardMainController.MODE.DECK_CASTING_OTHER:
			case CardMainController.MODE.DECK_POSITION_CHENGE:
				break;
        }
    }

    /// <summary>
    /// DECK_MAIN redraws every deck frame and the casting controller's deck; single-deck edits
    /// redraw only the frame at RequestIndex; a rename only updates that deck's status; DECK_MASTER
    /// updates the status of every deck in playerDecks.
    /// </summary>
    public void onRequestCompleted(CardMainController.MODE mode)
    {
        switch (mode)
        {
            case CardMainController.MODE.DECK_MAIN:
                this.m_deckMainList.UpdateDeckFrameAll();
                this.m_SelRhythmCastingController.UpdateDeck();
                break;
            case CardMainController.MODE.DECK_CASTING_DECIDE:
			case CardMainController.MODE.DECK_POSITION_DECIDE:
			case CardMainController.MODE.DECK_AUTO_SELECT:
			case CardMainController.MODE.DECK_RESET:
                this.m_deckMainList.UpdateDeckFrame(this.m_deckMainList.RequestIndex);
                break;
            case CardMainController.MODE.DECK_NAME_CHENGE:
                this.m_deckMainList.UpdateDeckStatus(this.m_deckMainList.RequestIndex);
                break;
            case CardMainController.MODE.DECK_MASTER:
                for (int i = 0; i < Singleton<UserStatus>.GetInstance().playerDecks.Count; i++)
                {
                    this.m_deckMainList.UpdateDeckStatus(i);
                }
                break;
        }
    }

    public void onRequestFinished(CardMainController.MODE mode)
    {
        UnityEngine.Debug.Log("onRequestFinished:" + mode);
        bool flag = false;
        UnityEngine.GameObject activeObj = null;
        UnityEngine.GameObject showObj = null;
        string title = null;
        bool isDispColseBtn = false;
        bool flag3 = false;
        bool isDispBottomFrame = false;
        // The outgoing panel is the deck list if shown, else the card table; otherwise DummyBase
        // is activated so the cross-fade always has something to fade out.
        if (this.DeckMainListBase.activeSelf)
        {
            activeObj = this.DeckMainListBase;
        }
        else if (this.CardTableBase.activeSelf)
        {
            activeObj = this.CardTableBase;
		}
		else
		{
			this.DummyBase.SetActive(true);
			activeObj = this.DummyBase;
		}
		switch (mode)
		{
			case CardMainController.MODE.DECK_MAIN:
				title = "隊伍組成";
				isDispColseBtn = true;
				isDispBottomFrame = true;
				showObj = this.DeckMainListBase;
				break;
			case CardMainController.MODE.DECK_CASTING_OTHER:
				{
					title = "隊伍組成";
					isDispColseBtn = true;
					this.kDeckIndex = this.m_deckMainList.RequestIndex;
					CardListCtrl.SettingData settingData = new CardListCtrl.SettingData();
					DeckData deckData = Singleton<UserStatus>.GetInstance().playerDecks[this.kDeckIndex];
					// Pre-sized with one zero entry per deck card, then filled by one-based slot
					// number (slot i goes to entry i-1). For a five-card deck with CardSelectIndex
					// 1, the card in slot 2 becomes mBaseCardDataId and entry 1 stays 0.
					settingData.mSelectCardIdList = new List<ulong>(new ulong[deckData.cardList.Count]);
					for (int i = 0; i < deckData.cardList.Count; i++)
					{
						DeckData.DeckDetail deckDetail = deckData.cardList[i];
						if (deckDetail.index == this.m_deckMainList.CardSelectIndex + 1)
						{
							settingData.mBaseCardDataId = deckDetail.cardDataId;
						}
						else
						{
							// The unselectable list gathers the deck's other cards and every
							// deck-disabled stock card, each id at most once.
							if (!settingData.mUnSelectCardIdList.Contains(deckDetail.cardDataId))
							{
								settingData.mUnSelectCardIdList.Add(deckDetail.cardDataId);
							}
							settingData.mSelectCardIdList[deckDetail.index - 1] = deckDetail.cardDataId;
						}
					}
					List<CardData> cardStock = Singleton<UserStatus>.GetInstance().cardStock;
					for (int j = 0; j < cardStock.Count; j++)
					{
						CardData cardData = cardStock[j];
						if (!cardData.isDeckDisable) continue;

						if (!settingData.mUnSelectCardIdList.Contains(cardData.dataId))
						{
							settingData.mUnSelectCardIdList.Add(cardData.dataId);
						}
					}
					RhythmGameData.DeckParameter deckParameter = new RhythmGameData.DeckParameter();
					deckParameter.CalcDeckParameter(Singleton<UserStatus>.GetInstance(), deckData, 0, CardData.ATTRIBUTE.NO, null);
					// The whole deck's base performance and toughness go to the list before
					// Setting switches it to single-card deck mode.
					this.m_cardListCtrl.SettingDeckParam(deckParameter.BasePerformance, deckParameter.BaseToughness);
					this.m_cardListCtrl.Setting(CardListCtrl.MODE.DECK_SINGLE, settingData);
					showObj = this.CardTableBase;
				}
				break;
        }
        // With no target panel, or one already showing, there is nothing to fade, so only the
        // guard mask is lowered.
        if (!flag && (showObj == null || showObj.activeSelf))
        {
            this.GuardMask.SetActive(false);
            return;
        }
        // Cross-fade: once the active panel has faded out, the callback unblocks input, hides that
        // panel and fades in showObj, both captured from this call.
        this.SetEndAnim(activeObj, delegate()
        {
            this.GuardMask.SetActive(false);
            activeObj.SetActive(false);
            this.SetBeginAnim(showObj);
        });
    }

    /// <summary>
    /// Marks that a return happened; the flag is consumed by the next onRequestAdvanced, and the
    /// switch on requestMode does nothing.
    /// </summary>
    public void onRequestReturn(CardMainController.MODE requestMode, CardMainController.MODE mode)
    {
        this.m_returnFlag = true;
        switch (requestMode)
        {
            case CardMainController.MODE.DECK_CASTING_OTHER:
                break;
        }
    }
}
