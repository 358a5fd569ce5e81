/*
 * Holds one item shop entry as public fields, including an asset list, display texts and date
 * strings, with no logic of its own.
 */
using System.Collections.Generic;

public class ItemShopData
{
    public int                  id          ; //ID
    public int                  sale_type   ; //販売可能アイテムか表示フラグ
    public int                  buy_type    ; //購入タイプ(無料、プレミア)
    public int                  price       ; //日本円価格(プレミア用)
    public int                  trade_type  ; //交換形態
    public int                  tradeNum    ; //交換可能回数
    /// <summary>
    /// A list, so a single entry can carry several assets.
    /// </summary>
    public List<AssetData.Asset>asset       ;
    public string               lineup_text ; //一覧テキスト
    public string               detail_text ; //詳細説明テキスト
    public string               startDate   ; //起始時间
    public string               endDate     ; //截止时间
    public string               img         ; //分娩图像


    /// <summary>
    /// These enums number from 0, so SALE_TYPE.SALE is 1, BUY_TYPE.PREMIERE is 1 and
    /// TRADE_TYPE.PERIOD is 2.
    /// </summary>
    public enum SALE_TYPE{
        NONE = 0,
        SALE
    }

    public enum BUY_TYPE{
        FREE,
        PREMIERE
    }

    public enum TRADE_TYPE{
        NO_RIMIT,
        MONTH,
        PERIOD,
    }
}
