/*
 * Returns the two fixed banner entries in table order as a new list on each call. The loop bound
 * follows DataTable.Length, so rows added to the table are picked up without changing the getter.
 */
using System.Collections.Generic;

/// <summary>
/// チュートリアル用ゲストデータ
/// </summary>
public class NoHostBannerData : Singleton<NoHostBannerData>
{
    public NoHostBannerData() {}

    // 以下、メンバ変数 ==========================================================

    // 仮リソース -> チュートリアル用のカードへ
    private static PlayerData.BannerInfo[] DataTable =
    {
        new PlayerData.BannerInfo("my_dummy_banner", 1),
        new PlayerData.BannerInfo("my_dummy_banner", 3)
    };

    public List<PlayerData.BannerInfo> GetDataTableList()
    {
        List<PlayerData.BannerInfo> return_ = new List<PlayerData.BannerInfo>();
        for (int i = 0; i < DataTable.Length; i++)
        {
            return_.Add(DataTable[i]);
        }
        return return_;
    }
}
