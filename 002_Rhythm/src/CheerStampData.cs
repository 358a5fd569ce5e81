/// <summary>
/// 応援スタンプ管理クラス
/// </summary>
public class CheerStampData {

    /// <summary>スタンプインデックス</summary>
    public int stamp_mst_id = 0;
    /// <summary>スタンプの座標X</summary>
    public float stamp_pos_x = 0;
    /// <summary>スタンプの座標Y</summary>
    public float stamp_pos_y = 0;

    /// <summary>
    /// コピーを作成する
    /// </summary>
    /// <returns>複製</returns>
    public CheerStampData Clone() {
        // Copies the id and both coordinates into a new instance, so moving the copy's position
        // leaves this stamp unchanged.
        CheerStampData stampData = new CheerStampData() {
            stamp_mst_id = this.stamp_mst_id,
            stamp_pos_x = this.stamp_pos_x,
            stamp_pos_y = this.stamp_pos_y
        };
        return stampData;
    }
}
