/*
 * Fills one gacha tab page from one GachaData: the currency or ticket balance panel, the optional
 * rate button and up to three draw buttons. GachaTabRoot calls Initialize when it picks a gacha
 * for the tab, ChangeText when only costs change, ResetItemInfo when balances change, and
 * ChangeDisp to show or hide the page. Balances come from the UserStatus singleton, and which
 * label groups are visible depends on GachaTabType. Presses on the draw and rate buttons are
 * passed to the parent object through SendMessage.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GachaTabInfo : MonoBehaviour
{
    /// <summary>
    /// ボタン種別
    /// </summary>
    public enum ButtonKind
    {
        Once,   // 1回引けるボタン
        Times,  // 複数回引けるボタン
        Special,    // 特別.
        Max
    }

    // 各タブの情報を持ったGameObject
    public GameObject rootObject;
    // 中に表示されるパーツを管理するUITableコンポーネント
    public UITable listTable;

    // ガチャアイテムの背景
    public UISprite gachaItemBG;
    // ガチャアイテムの種類ごとのタイトル（夢石、付費、免費）
    public UILabel gachaItemStoneTitle;  // 夢石
    public UILabel gachaItemBuyTitle;   // 付費
    public UILabel gachaItemFreeTitle;  // 免費
    // 現在のガチャアイテムの所持数
    public UILabel gachaItemBuyNum;    // 付費ガチャアイテムの数
    public UILabel gachaItemFreeNum;    // 免費ガチャアイテムの数
    // ガチャチケットのタイトル
    public UILabel gachaItemTicketTitle;
    // ガチャチケットの所持数
    public UILabel gachaItemTicketNum;
    // ガチャポイントタグの表記
    public UILabel gachaItemPointTitle;
    // ガチャポイントの所持数
    public UILabel gachaItemPointNum;


    // レート表記用ボタンオブジェクト.
    public GameObject rateButtonObject;
    /// <summary>
    /// Slot i takes the button data whose buttonID is i + 1; null slots are skipped in both
    /// Initialize and ChangeText.
    /// </summary>
    public GachaButton[] gachaButtonArray = new GachaButton[(int)ButtonKind.Max];

    // タブの種類
    public GachaData.TabType tabType;

    /// <summary>
    /// Being non-serialized, these lists are not filled from the inspector and start empty;
    /// SetItemInfo toggles whatever labels have been added to them.
    /// </summary>
    [NonSerializedAttribute]
    public List<UILabel> gachaStoneLabelList = new List<UILabel>();
    [NonSerializedAttribute]
    public List<UILabel> gachaTicketLabelList = new List<UILabel>();
    [NonSerializedAttribute]
    public List<UILabel> gachaPointLabelList = new List<UILabel>();

    private GameObject parentObject;
    private GachaData gachaData;

    //==============================================================================
    /*!
        @brief	初期化
    */
    //==============================================================================
    public void Initialize(GachaData _gachaData, GameObject _parent)
    {
        gachaData = _gachaData;
        parentObject = _parent;

        // 表示物初期化
        SetItemInfo(_gachaData, true);

        // レート表記の有無.
        if (rateButtonObject != null)
        {
            // The rate button is shown only for the Recommended, Selection and Ticket V2 types and
            // hidden for all others.
            switch (_gachaData.GachaV2Type)
            {
                case GachaData.V2Type.Recommended:
                case GachaData.V2Type.Selection:
                case GachaData.V2Type.Ticket:
                    rateButtonObject.SetActive(true);
                    break;
                default:
                    rateButtonObject.SetActive(false);
                    break;
            }
        }

        for (int i = 0; i < (int)ButtonKind.Max; i++)
        {
            bool active = false;

            // 引くボタン初期化
            GachaButton button = gachaButtonArray[i];

            if (button == null)
            {
                continue;
            }

            // 最初はオブジェクトを見れるように
            button.gameObject.SetActive(true);

            // Each button is made visible and reset before its data is applied, so its final
            // visibility depends only on the current gacha.
            button.ResetButtonCustom();

            // Looks for the entry with this slot's 1-based ID; if none exists, active stays false
            // and the slot ends up hidden.
            foreach (GachaData.GachaButtonData buttonData in gachaData.buttonList)
            {
                // ボタンデータがあったら初期化
                if (i + 1 == buttonData.buttonID)
                {
                    // ボタンの種類を取得
                    GachaButton.ButtonType type = gachaData.GetButtonType(buttonData.buttonID);

                    button.Initialize(type, buttonData, base.gameObject);

                    // ボタン無しかどうか
                    active = (buttonData.disp != 0);

                    break;
                }
            }

            // 友情ポイントガチャの場合
            if (_gachaData.GachaTabType == GachaData.TabType.Friend)
            {
                bool overlapTicketButton = false;
                // On the Friend tab, a list of exactly three buttons whose third has disp != 0
                // leaves only slot 2 visible; otherwise slot 2 is always hidden. Example: three
                // buttons with the third at disp 1 shows just the Special slot, while two buttons
                // let slots 0 and 1 follow their disp and hide slot 2.
                if (_gachaData.buttonList.Count == 3
                    && _gachaData.buttonList[2].disp != 0)
                {
                    overlapTicketButton = true;
                }

                if (overlapTicketButton)
                {
                    active &= i == 2;
                }
                else
                {
                    active &= i != 2;
                }
            }

            button.gameObject.SetActive(active);
        }

        // UITableの表示オブジェクトの位置を更新する
        listTable.repositionNow = true;
    }

    //==============================================================================
    /*!
        @brief	コスト変更：初期化と違うのは表記と、ボタン以外の項目は変わらない
    */
    //==============================================================================
    public void ChangeText(GachaData _gachaData)
    {
        // Unlike Initialize, this refreshes only balances and button texts; titles, the rate
        // button and button visibility keep their current state.
        gachaData = _gachaData;

        SetItemInfo(_gachaData);

        for (int i = 0; i < (int)ButtonKind.Max; i++)
        {
            // 引くボタン変更
            GachaButton button = gachaButtonArray[i];

            // ボタンが無かったら飛ばす
            if (button == null)
                continue;

            foreach (GachaData.GachaButtonData buttonData in gachaData.buttonList)
            {
                // ボタンデータがあったら初期化
                if (i + 1 == buttonData.buttonID)
                {
                    // Only the text of a matching button changes; a slot with no matching ID keeps
                    // its old text.
                    button.ChangeText(buttonData);
                    break;
                }
            }
        }
    }

    //==============================================================================
    /*!
        @brief	コスト変更：デフォルトゴールドの時は初期化する
    */
    //==============================================================================
    public void ResetItemInfo()
    {
        // Does nothing until Initialize or ChangeText has stored data.
        if (gachaData != null)
        {
            // 表示物初期化
            SetItemInfo(gachaData);
        }
    }

    //==============================================================================
    /*!
        @brief	表示非表示切り替え
    */
    //==============================================================================
    public void ChangeDisp(bool _active)
    {
        // ルートオブジェクトがあったら切り替え
        if (rootObject != null)
            rootObject.SetActive(_active);

        // UITableの表示オブジェクトの位置を更新する
        if (_active) { 
            // The UITable is asked to lay out again only when the page becomes visible.
            listTable.repositionNow = true;
        }
    }

    // スプライトの名前を変更して、大きさも合わせる。
    private void ChangeSprite(UISprite spr_, string name_)
    {
        spr_.spriteName = name_ ;
        // Width and height are copied from the atlas entry, so the sprite shows at the size stored
        // in the atlas.
        UISpriteData d_ = spr_.GetAtlasSprite();
        spr_.width = d_.width;
        spr_.height = d_.height;
    }

    /// <summary>
    // ガチャアイテム表示UIの変更
    /// </summary>
    /// <param name="_gachaData"></param>
    /// <param name="_isFirst"></param>
    private void SetItemInfo(GachaData _gachaData, bool _isFirst = false)
    {
        // ガチャの背景画像名
        string gachaBgImage = string.Empty;

        // 「ダイヤ」「ガチャチケット」「ガチャポイント」切り替え用
        switch (_gachaData.GachaTabType)
        {
            // 通常とセレクションはダイヤ用の表示
            case GachaData.TabType.Default:
            case GachaData.TabType.Selection:
                // Default and Selection tabs show the paid and free jewel counts from playerState
                // separately.
                gachaBgImage = "gacha_top_base_usejewel";

                if (gachaItemBuyNum != null)
                {
                    gachaItemBuyNum.text = Singleton<UserStatus>.GetInstance().playerState.jewelBuy.ToString();
                }

                if (gachaItemFreeNum != null)
                {
                    gachaItemFreeNum.text = Singleton<UserStatus>.GetInstance().playerState.jewelFree.ToString();
                }

                break;

            // チケットは引くボタンにチケットが設定されているのでそれを引けば
            case GachaData.TabType.Ticket:
                gachaBgImage = "gacha_top_base_useticket";

                // チケット処理
                GachaData.GachaButtonData newButtonData = _gachaData.buttonList[0];

                // 所持数計算
                string ticketName = string.Empty;
                int count = newButtonData.GetGachaItemCount(ref ticketName);

                // チケット名更新
                if (gachaItemTicketTitle != null)
                {

                    gachaItemTicketTitle.text = "持有" + ticketName;
                }

                // 表示を更新
                if (gachaItemTicketNum != null)
                {
                    gachaItemTicketNum.text = count.ToString();
                }
                break;

            case GachaData.TabType.Friend:
                gachaBgImage = "gacha_top_base_usegachapt";

                if (gachaItemPointNum != null)
                {
                    // The Friend tab shows playerState.gacha as its point balance.
                    gachaItemPointNum.text = Singleton<UserStatus>.GetInstance().playerState.gacha.ToString();
                }

                break;
            // Other tab types set no balance text, and the background receives the still-empty
            // name.
            default:
                break;
        }

        // 背景更新
        if (gachaItemBG != null)
        {
            // The background is set on every call, including those from ChangeText and
            // ResetItemInfo.
            gachaItemBG.spriteName = gachaBgImage;
        }

        // 各種類のタイトル更新
        if (!_isFirst)
        {
            // Titles and label group visibility are set only on the first call from Initialize;
            // later refreshes keep them.
            return;
        }

        // Default and Selection raise the jewel flag, Ticket the ticket flag and Friend the point
        // flag; any other tab type leaves all three label groups disabled.
        bool diaFlag = false;
        bool ticketFlag = false;
        bool pointFlag = false;

        // タブによって表示するものを変える
        switch (_gachaData.GachaTabType)
        {
            case GachaData.TabType.Default:
            case GachaData.TabType.Selection:

                diaFlag = true;

                if (gachaItemStoneTitle != null)
                {
                    gachaItemStoneTitle.text = "夢石數";
                }

                if (gachaItemBuyTitle != null)
                {
                    gachaItemBuyTitle.text = "付費";
                }

                if (gachaItemFreeTitle != null)
                {
                    gachaItemFreeTitle.text = "免費";
                }

                break;

            case GachaData.TabType.Ticket:
                // チケット名は所持数の更新時に設定するのでここでは更新しない

                ticketFlag = true;
                break;

            case GachaData.TabType.Friend:
                pointFlag = true;

                if (gachaItemPointTitle != null)
                {
                    gachaItemPointTitle.text = "持有轉蛋pt";
                }

                break;
            default:
                break;
        }

        // 表示ON、OFFを切り替え
        foreach (UILabel temp in gachaStoneLabelList)
        {
            // Only the UILabel component is enabled or disabled; the label's GameObject stays
            // active.
            temp.enabled = diaFlag;
        }

        // チケットタブ
        foreach (UILabel temp in gachaTicketLabelList)
        {
            temp.enabled = ticketFlag;
        }

        // 友情ガチャタブ
        foreach (UILabel temp in gachaPointLabelList)
        {
            temp.enabled = pointFlag;
        }
    }

    /// <summary>
    /// ガチャで使用できる道具の所持数を取得する
    /// </summary>
    /// <param name="_ticketId">チケットのアイテムID</param>
    /// <param name="_ticketName">チケットのアイテム名</param>
    /// <returns></returns>
    private int GetGachaTicketCount(int _ticketId, ref string _ticketName)
    {
        int count = 0;

        // 現在のユーザー情報からガチャのチケット情報配列を取得する
        List<ItemData> list = Singleton<UserStatus>.GetInstance().GetItemType(ItemData.TYPE.GACHA_TICKET);

        // 特定のアイテム名を取得する
        MasterData.AssetMst assetMst = Singleton<MasterStatus>.GetInstance().GetAssetMst(_ticketId);

        // アイテム情報があればチケット名を更新する
        if (assetMst != null)
        {
            // When the asset master has no entry, _ticketName keeps whatever value the caller
            // passed in.
            _ticketName = assetMst.name;
        }

        // 配列からチケットの枚数を取得する
        foreach (ItemData temp in list)
        {
            // Adds up every stack with this master ID, so stacks of 3 and 2 give 5; no matching
            // item gives 0.
            if (temp.mstId == _ticketId)
            {
                count += temp.num;
            }
        }
        return count;
    }

    //==============================================================================
    /*!
        @brief	ガチャボタン押されたとき
        @param	_buttonData(GachaData.GachaButtonData):ボタンデータ
    */
    //==============================================================================
    private void OnPressButton(GachaData.GachaButtonData _buttonData)
    {
        // 親オブジェクトに通知
        if (parentObject != null)
            parentObject.SendMessage("OnPressGachaButton", _buttonData);
    }

    //==============================================================================
    /*!
        @brief	レートボタン押されたとき
    */
    //==============================================================================
    public void OnPressRateButton()
    {
        // 親オブジェクトに通知
        if (parentObject != null)
            parentObject.SendMessage("OnPressGachaRateButton", gachaData);
    }
}
