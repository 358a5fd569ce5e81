/*
 * Keeps a fixed, in-code table of interior entries and hands out slices of it by hard-coded index
 * ranges: stage rows 0–3, wall rows 4–7, floor rows 8–11, chair rows 12–14 and the remaining
 * interior rows 15–20. Each getter builds a new list on every call, so callers can add to, remove
 * from or reorder the list they get without changing MstTable. The ranges depend entirely on row
 * order in MstTable. Inserting, removing or moving a row shifts every later slice, so the loop
 * bounds of all later getters must change with it.
 */
using System.Collections.Generic;

/// <summary>
/// 衣装データ
/// </summary>
public class NoHostAvatarData : Singleton<NoHostAvatarData>
{
    public NoHostAvatarData() {}

    // 以下、メンバ変数 ==========================================================
    // (当然だが、マスターデータ管理はやめてとりあえず適当に定義)
    public static AvatarData[] MstTable =
    {
        //TABLE[0]
        new AvatarData(1001, "舞台００", 100, "dummy_a_1001", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, 1),
        new AvatarData(1002, "舞台０１", 100, "dummy_a_1002", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, 0),
        new AvatarData(1003, "舞台０２", 100, "dummy_a_1003", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, 0),
        new AvatarData(1004, "舞台０３", 100, "dummy_a_1004", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_0, 0),
        //TABLE[1]
        new AvatarData(2001, "牆壁００", 100, "dummy_a_2001", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, 1),
        new AvatarData(2002, "牆壁０１", 100, "dummy_a_2002", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, 0),
        new AvatarData(2003, "牆壁０２", 100, "dummy_a_2003", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, 0),
        new AvatarData(2004, "牆壁０３", 100, "dummy_a_2004", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_1, 0),
        //TABLE[2]
        new AvatarData(3001, "地板００", 100, "dummy_a_3001", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, 1),
        new AvatarData(3002, "地板０１", 100, "dummy_a_3002", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, 0),
        new AvatarData(3003, "地板０２", 100, "dummy_a_3003", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, 0),
        new AvatarData(3004, "地板０３", 100, "dummy_a_3004", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_2, 0),
        //TABLE[3]
        new AvatarData(4001, "椅子００", 100, "dummy_a_4001", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3, 1),
        new AvatarData(4002, "椅子０１", 100, "dummy_a_4002", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3, 0),
        new AvatarData(4003, "椅子０２", 100, "dummy_a_4003", AvatarData.INTERIOR_PLACE.INTERIOR_PLACE_3, 0),
        //TABLE[4]
        new AvatarData(5001, "裝飾００", 100, "dummy_a_5001", AvatarData.INTERIOR_PLACE.INTERIOR_WALL, 0),
        new AvatarData(5002, "裝飾０１", 100, "dummy_a_5002", AvatarData.INTERIOR_PLACE.INTERIOR_WALL, 0),
        new AvatarData(5003, "裝飾０２", 100, "dummy_a_5003", AvatarData.INTERIOR_PLACE.INTERIOR_WALL, 0),
        new AvatarData(5004, "裝飾０３", 100, "dummy_a_5004", AvatarData.INTERIOR_PLACE.INTERIOR_WALL, 0),
        //TABLE[5]
        new AvatarData(5005, "裝飾０４", 100, "dummy_a_5005", AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR, 0),
        new AvatarData(5006, "裝飾０５", 100, "dummy_a_5006", AvatarData.INTERIOR_PLACE.INTERIOR_FLOOR, 0)
    };

    /// <summary>
    /// 舞台情報
    /// </summary>
    public List<AvatarData> GetMstTableStageList()
    {
        // A new list is built per call; the entries it holds are the table's own elements.
        List<AvatarData> return_ = new List<AvatarData>();
        // The inclusive bound 0..3 selects the four rows 1001–1004 under TABLE[0].
        for (int i = 0; i <= 3; i++)
        {
            return_.Add(MstTable[i]);
        }
        return return_;
    }

    /// <summary>
    /// 牆壁情報
    /// </summary>
    public List<AvatarData> GetMstTableWallList()
    {
        List<AvatarData> return_ = new List<AvatarData>();
        // Indices 4..7 are the rows 2001–2004 under TABLE[1]; the start must stay one past the
        // stage getter's end.
        for (int i = 4; i <= 7; i++)
        {
            return_.Add(MstTable[i]);
        }
        return return_;
    }
    
    /// <summary>
    /// 地板情報
    /// </summary>
    public List<AvatarData> GetMstTableFloorList()
    {
        List<AvatarData> return_ = new List<AvatarData>();
        // Indices 8..11 are the rows 3001–3004 under TABLE[2].
        for (int i = 8; i <= 11; i++)
        {
            return_.Add(MstTable[i]);
        }
        return return_;
    }

    /// <summary>
    /// 椅子情報
    /// </summary>
    public List<AvatarData> GetMstTableChairList()
    {
        List<AvatarData> return_ = new List<AvatarData>();
        // This group has only three rows (4001–4003), so the range is 12..14 rather than four
        // entries like the others.
        for (int i = 12; i <= 14; i++)
        {
            return_.Add(MstTable[i]);
        }
        return return_;
    }

    /// <summary>
    /// インテリア情報
    /// </summary>
    public List<AvatarData> GetMstTableInteriorList()
    {
        List<AvatarData> return_ = new List<AvatarData>();
        // Indices 15..20 take TABLE[4] and TABLE[5] together, the INTERIOR_WALL rows 5001–5004 and
        // the INTERIOR_FLOOR rows 5005–5006. Index 20 is the last element of the 21-row table
        // (4+4+4+3+4+2), so a row added at the end is not returned unless this bound grows.
        for (int i = 15; i <= 20; i++)
        {
            return_.Add(MstTable[i]);
        }
        return return_;
    }
}
