/*
 * Runs the rhythm deck panel as a mode state machine that Update polls each frame. A mode change
 * to DECK_CASTING_OTHER reports finished. A change to DECK_CASTING_DECIDE reports advancing, sends
 * an order-change request built from m_cardMainSelRhythm's selected deck and card ids, and moves
 * to CONNECT. CONNECT waits until RequestManager stops requesting, reports finished with
 * DECK_MAIN, then WAIT holds until the deck list is active and enabled. It returns to DECK_MAIN
 * and reports completed.
 */
using UnityEngine;

public class CardMainPanelByRhythm : CardMainController
{

    public CardMainSelRhythm m_cardMainSelRhythm;

    /// <summary>デッキリストロジック </summary>
    public DeckMainListBase m_deckMainListBase;

    /// <summary>
    /// Last mode Update has handled; comparing it with Mode makes each transition's branch run
    /// once.
    /// </summary>
    private CardMainController.MODE m_NowMode;
    
    /// <summary> 初期生成時 </summary>
    private void Awake()
    {
		Transform uiRoot = GameObject.Find("UI Root (2D)").transform;
        UIRootCamera = uiRoot.Find("Camera").transform;
        Mode = CardMainController.MODE.DECK_MAIN;
        // Synced with Mode so the first Update does not treat the initial DECK_MAIN as a change.
        this.m_NowMode = Mode;
    }

	private void Start()
	{
	}

    /// <summary>
    /// Only switches when an interface is set; the next Update then runs the CONNECT wait and the
    /// return sequence.
    /// </summary>
    public void SetReturn()
    {
        if( mInterface != null )
        {
            Mode = CardMainController.MODE.CONNECT;
        }
    }

    /// <summary>
    /// 毎フレーム
    /// </summary>
    private void Update()
    {
        if (this.m_NowMode != this.Mode)
        {
            // Recorded before branching, so a Mode change made inside a branch is seen as a new
            // change next frame.
            this.m_NowMode = this.Mode;
            if (Mode == CardMainController.MODE.DECK_CASTING_OTHER)
            {
                if (mInterface != null)
                {
                    mInterface.onRequestFinished(Mode);
                }
            }
            else if (Mode == CardMainController.MODE.DECK_CASTING_DECIDE)
            {
                mInterface.onRequestAdvanced(Mode, Mode);

                //パーティ編成选出情报
                MonoSingleton<RequestManager>.GetInstance().RequestOrderChangeDeckCard
                (
                    this.m_cardMainSelRhythm.SelectDeckIndex,
                    this.m_cardMainSelRhythm.SelectCardDataIdList,
                    false, true, true
                );
                // Setting CONNECT here lets the polling below start in this same frame; next frame
                // the change check sees CONNECT but has no branch for it.
                Mode = CardMainController.MODE.CONNECT;
            }
            else if (Mode == CardMainController.MODE.DECK_MAIN)
            {
            }
        }
        if (Mode == CardMainController.MODE.CONNECT)
        {
            // Polled every frame until no request is in flight.
            if (!MonoSingleton<RequestManager>.GetInstance().GetIsRequesting(false))
            {
                mInterface.onRequestFinished(CardMainController.MODE.DECK_MAIN);
                // WAIT keeps the panel from returning to DECK_MAIN until the deck list is actually
                // active.
                Mode = CardMainController.MODE.WAIT;
            }
        }
        else if (Mode == CardMainController.MODE.WAIT)
        {
            if (this.m_deckMainListBase.isActiveAndEnabled)
            {
                Mode = CardMainController.MODE.DECK_MAIN;
                // Mode is set before the callback, so the callback already sees DECK_MAIN.
                mInterface.onRequestCompleted(Mode);
            }
        }
    }
}
