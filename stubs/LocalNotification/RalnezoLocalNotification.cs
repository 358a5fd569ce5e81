// Stand-in for the device's local notifications, reached through Ralnezo.RalnezoLocalNotification (a device,
// not rebuilt): a scheduled message is logged; nothing is shown.
using System;
using UnityEngine;

namespace Ralnezo
{
	public static class RalnezoLocalNotification
	{
		public static void SetMessage(int id, DateTime date, string title, string message)
		{
			Debug.Log("local notification " + id + " at " + date.ToString("u") + " " + title + ": " + message);
		}

		public static void ClearSetting()
		{
			Debug.Log("local notifications cleared");
		}
	}
}
