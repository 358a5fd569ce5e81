/*
 * On a click, opens in the system browser the URL found in the UILabel at the last touch position.
 */
using UnityEngine;

/// <summary>
/// Uriを含んだラベルをタップするとブラウザにリンクする.
/// </summary>
public class UILabelUrlClick : MonoBehaviour {
    // マウスをラベル上でクリックしたらイベント通知されるイベント

    void OnClick() {
        UILabel label = GetComponent<UILabel>();
        if (label != null) {
            // ラベルに記載されているURLをブラウザで開く.
            string url = label.GetUrlAtPosition(UICamera.lastWorldPosition);
            // Clicks on plain text yield no URL and open nothing.
            if (!string.IsNullOrEmpty(url)) {
                Application.OpenURL(url);
            }
        }
    }
}
