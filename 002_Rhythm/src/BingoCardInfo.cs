/*
 * Holds one bingo card's master settings as plain ints and exposes them as enums. BingoCardType
 * and each line text's IndexType cast the stored int without a range check, so an unknown number
 * becomes an unnamed enum value. terms_start and terms_end are seconds that GetDateTime turns into
 * DateTime values.
 */
using System.Collections.Generic;
using System;

public class BingoCardInfo
{
    public enum BINGO_CARD_TYPE
    {
        NONE,
        NORMAL,
        EVENT,
        MAX
    }

    /// <summary>
    /// インデックスの種類
    /// </summary>
    public enum INDEX_TYPE
    {
        NONE,     //みたいなもの
        LINE,   //横一列
        COLUMN, //縦一列

        MAX,
    }

	public int type;
    public int manager_mst_id;
    public int badge_num;
    public int line_max;
    public int column_max;
    public ulong terms_start;
    public ulong terms_end;
	public List<BingoCardLineTextData> line_text_list = new List<BingoCardLineTextData>();

    public class BingoCardLineTextData
    {
        public int index_type;
        public int index;
        public string text;

        public INDEX_TYPE IndexType
        {
            get
            {
                return (INDEX_TYPE)index_type;
            }
        }
    }
    /// <summary>
    /// リポジトリから渡されたマスター情報をもとに
    /// シーン内で扱いやすい形に変換する
    /// </summary>

    public BINGO_CARD_TYPE BingoCardType
    {
        get
        {
            return (BINGO_CARD_TYPE)type;
        }
    }

	/// <summary>
	/// 秒をDateTimeへ変換
	/// </summary>
	public DateTime GetDateTime(ulong seconds)
    {
        // Treats the seconds as an offset from the Unix epoch in UTC, then hands that instant to
        // the master time conversion.
        return MasterBase.ActiveTime.UtcTime2MasterTime(new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds));
    }
}
