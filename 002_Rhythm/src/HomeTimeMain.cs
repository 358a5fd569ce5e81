/*
 * Shows the device's local time as hours and minutes in a label, rewriting it each time the update
 * task added in Awake runs.
 */
using UnityEngine;
using System;

public class HomeTimeMain : SystemCtrlBase
{
	private UILabel m_timeLabel;

	//*---------------------------------------------------------------------------*/
	#region セットアップ
	// Awake
	private void Awake()
	{
		m_timeLabel = transform.SafeFind("TimeLabel").GetSafeComponent<UILabel>();
		AddTask(UpdateTime);
	}
	#endregion
	//*---------------------------------------------------------------------------*/
	#region 時刻更新機能
	// 時刻更新
	private bool UpdateTime(object value_)
	{
		// 時と分の文字を作成
		string hour = DateTime.Now.Hour.ToString("00");
		string minute = DateTime.Now.Minute.ToString("00");
		// The "00" format pads each part to two digits, so 9:05 shows as 09:05.
		string timeTex = hour + ":" + minute;

		// 表示
		m_timeLabel.text = timeTex;

		return false;
	}
	#endregion
	//*---------------------------------------------------------------------------*/
}
