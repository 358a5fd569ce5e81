/*
 * Test scene entry whose Awake fetches one card's pictorial entry by the chosen id, instantiates
 * the detail display from the assigned prefab, initialises it in DEFAULT mode, fills it and shows
 * it.
 */
using UnityEngine;

//********************************************************************************
/// <summary>
/// カード詳細表示テストシーンのメイン.
/// </summary>
//********************************************************************************
public class CardDetailDispTestBaseMain : SystemCtrlObject
{
    //================================================================================
    // 型定義
    //================================================================================
    public enum CARD_CHARA : int
    {
        /// <summary>
        /// Each value is passed as the card id to GetCardPictorial.
        /// </summary>
        CHARA_1 = 30001,
        CHARA_2 = 20021,
        CHARA_3 = 20052,
        CHARA_4 = 20063,
        CHARA_5 = 20084,
        CHARA_6 = 20096,
        CHARA_7 = 20115,
    }

    public CardDetailDisp cardDetailDisp;
    public CardDetailDispTestBaseMain.CARD_CHARA setCardChara = CardDetailDispTestBaseMain.CARD_CHARA.CHARA_1;

    void Awake()
    {
        CardData cardData_ = Singleton<UserStatus>.GetInstance().GetCardPictorial((int)setCardChara);
        // totalNum is overwritten with 2 on the returned entry before it is displayed.
        cardData_.totalNum = 2;
        CardDetailDisp cardDetailDisp_ = Instantiate(cardDetailDisp) as CardDetailDisp;
        cardDetailDisp_.Init(CardDetailDisp.DetailType.DEFAULT);
        cardDetailDisp_.Setting(cardData_, null);
        cardDetailDisp_.gameObject.SetActive(true);
    }

};
