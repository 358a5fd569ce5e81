/*
 * Passes the menu's two button clicks on to the matching handlers of the CommonWindow singleton.
 */
using UnityEngine;

/// <summary>
/// 共通ウインドウ メニュー
/// </summary>
public class MenuCommonWindow : MenuBase
{

	public void OnClickBtn1()
	{
		MonoSingleton<CommonWindow>.GetInstance().OnClickBtn1();
	}

	public void OnClickBtn2()
	{
		MonoSingleton<CommonWindow>.GetInstance().OnClickBtn2();
	}
}
