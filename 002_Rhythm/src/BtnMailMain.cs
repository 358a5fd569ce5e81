/*
 * Plays the common button sound, builds the news page URL and opens it in the shared web view with
 * its close callback cleared.
 */
using UnityEngine;

public class BtnMailMain : MonoBehaviour
{
	public MenuCommonDisp menuCommonDisp;

	public void OnClickButton()
	{
		Singleton<DORVELIOCmnLib>.GetInstance().PlaySE("yt_03", AdxSoundManager.CueSheetType.COMMON_SE, false);
		string url = WebViewWindow.CreateAccessURL("symfony/web/app.php/news_info/index/", null);
		menuCommonDisp.WebView.closeCallback = null;
		menuCommonDisp.WebView.OpenURL(url, false, false);
	}
}
