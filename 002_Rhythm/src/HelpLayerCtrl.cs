/*
 * Hosts the help screen. The first Open creates the help prefab under this layer, raises its panel
 * depths above this layer's, and wires the close and web view callbacks. Later opens reuse that
 * instance. While help is shown, taps are marked invalid through YmCmnLib. Update hides this layer
 * once the help object has deactivated itself.
 */
using UnityEngine;

public class HelpLayerCtrl : MonoBehaviour {

	[SerializeField]
	GameObject prefabObj;

	GameObject instanceObj;
	HelpMainController m_helpMainController;
	// Use this for initialization
	void Awake () {
	

	}

	// Update is called once per frame
	void Update () {
	
		// The controller stays null until the first Open.
		if (m_helpMainController != null)
		{
			if (!m_helpMainController.gameObject.activeSelf)
			{
				gameObject.SetActive(false);
			}
		}
	}

	public void Open()
	{
		gameObject.SetActive(true);

		if (instanceObj == null)
		{
			instanceObj = (GameObject)GameObject.Instantiate(prefabObj);
			instanceObj.transform.parent = transform;
			instanceObj.transform.localScale = Vector3.one;
			instanceObj.transform.localPosition = Vector3.zero;

			//階層を１つ下から正しいヘルプまで出す
			int depth = transform.GetComponent<UIPanel>().depth;
			foreach(UIPanel panelC in instanceObj.transform.GetComponentsInChildren<UIPanel>())
			{
				// Adding this panel's depth keeps the prefab's internal order. For example, depths
				// 0 and 1 under a layer at 50 become 50 and 51.
				panelC.depth += depth;
			}

			m_helpMainController = instanceObj.GetComponent<HelpMainController>();

            // ヘルプからゲームに戻る際のコールバック設定
			m_helpMainController.m_closeFinishCallback = new HelpMainController.CloseFinishCallback(CloseFinish);
            // ヘルプから公式サイトを開く為のWebViewObject設定
			m_helpMainController.m_webview = transform.parent.FindChild("WebViewWindow").GetComponent<WebViewWindow>();
			// 公式サイトを開いた場合のWebViewのクローズ設定
			m_helpMainController.m_webview.SetCloseCallback(WebViewCloseFinish);
		}
		// This runs on every Open, both for a new instance and a reused one.
		m_helpMainController.OpenWindow();

        //デバッグタップ抑制の為の一時的な対応
        Singleton<YmCmnLib>.GetInstance().SetTapInvalid(true);
	}

	/// <summary>
	/// Runs when help hands control back to the game. It lifts the tap block and clears the web
	/// view close callback.
	/// </summary>
	public void CloseFinish()
	{
        //デバッグタップ抑制の為の一時的な対応
        Singleton<YmCmnLib>.GetInstance().SetTapInvalid(false);

	    // WebViewを閉じた後のコールバックを解除
	    m_helpMainController.m_webview.closeCallback = null;
	}

	// WebViewを閉じた際のヘルプ側の処理
    public void WebViewCloseFinish()
    {
        // デバッグタップ抑制の為の一時的な対応
        Singleton<YmCmnLib>.GetInstance().SetTapInvalid(true);
    }
}
