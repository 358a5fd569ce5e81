/*
 * Inspector-editable locations for decide, cancel and stone-charge buttons.
 */
using UnityEngine;

[System.Serializable]
public class ButtonPosition {
    // 「詳細を見る」ボタンのロケーション
    public Vector3 decide;

    public Vector3 cancel;

    // 「ストーンチャージ」ボタンのロケーション
    public Vector3 buystone;
}
