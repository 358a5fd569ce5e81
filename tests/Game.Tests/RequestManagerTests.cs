// An error reply reaches RequestManager.GetErrorResponce, which retries, reboots, or opens the
// maintenance or version-up path by its code.
using System.Text;
using Ralnezo;
using UnityEngine;
using Xunit;

public class RequestManagerTests
{
	[Theory]
	// transport errors (the HTTP status; 200 is the client's own timeout)
	[InlineData(200, null, true, null, null, 1)]
	[InlineData(404, null, true, "連線錯誤", "重試|返回首頁", 0)]
	[InlineData(503, null, true, "維修", "返回首頁", 0)]
	[InlineData(404, null, false, null, null, 1)]
	// server errors (the envelope's err: code, type)
	[InlineData(-1, "1003,0", true, "E", "返回首頁", 0)]
	[InlineData(-1, "1004,0", true, "夢色卡司", "更新|返回首頁", 0)]
	[InlineData(-1, "1103,0", true, "E", "返回首頁", 0)]
	[InlineData(-1, "9,2", true, "E", "重試|返回首頁", 0)]
	[InlineData(-1, "9,3", true, "E", "返回首頁", 0)]
	[InlineData(-1, "9,0", true, "E", "OK", 0)]
	[InlineData(-1, "9,2", false, null, null, 1)]
	[InlineData(-1, null, true, null, null, 0)]   // no error: the caller goes on
	public void ErrorReplyTakesItsPath(int httpcode, string codeType, bool useDialog, string title, string buttons, int retries)
	{
		Frames.Reset();
		Host.RegisterScene("Title", typeof(TitleController));   // a scene of the program, not open here
		Host.RegisterScene("SystemDialog", typeof(SystemDialogController));   // the dialog the missing scene holds
		Host.LoadScene("SystemDialog");
		SystemDialogController dialog = SystemDialogController.GetInstance();
		RequestManager rm = MonoSingleton<RequestManager>.GetInstance();

		RequestManager.ErrorResponse err = null;
		if (codeType != null)
		{
			string[] ct = codeType.Split(',');
			string reply = Security.encrypt(Security.Mode.X_OR, "{\"data\":null,\"err\":{\"code\":" + ct[0] + ",\"type\":" + ct[1] + ",\"title\":\"E\",\"msg\":\"m\"}}");
			err = new Rpc<bool, RequestManager.ErrorResponse>(Security.Mode.X_OR, Encoding.UTF8.GetBytes(reply)).err;
		}
		int retried = 0;
		Assert.Equal(httpcode >= 0 || err != null, rm.GetErrorResponce(err, httpcode, () => retried++, useDialog, "Test"));
		Frames.Step(150);   // 2.5 s: a delayed retry has run

		Assert.Equal(retries, retried);
		Assert.Equal(title != null, dialog.IsActiveDialog());
		if (title != null)
		{
			Assert.Equal(title, dialog.m_DialogTitleLabel.text);
			Assert.Equal(buttons, dialog.m_Decide2Btn.activeSelf ? dialog.m_Decide1BtnLabel.text + "|" + dialog.m_Decide2BtnLabel.text : dialog.m_DecideBtnLabel.text);
		}
		Assert.Equal(codeType == "1004,0", rm.isVersionUpMode);
	}
}
