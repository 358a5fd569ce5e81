/// <summary>
/// アセットからデータ生成したクラス
/// </summary>
public class CheerStampAssetData {
    /// <summary>インデックス</summary>
    public int mst_id;
    /// <summary>名前</summary>
    public string name;
    /// <summary>アセットファイル名</summary>
    public string asset_name;
    /// <summary>SEファイルの名</summary>
    public string se_name;
}
