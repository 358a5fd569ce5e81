// Stand-in for the OneSignal Unity SDK (push notifications; not rebuilt): calls are accepted and logged; nothing
// is sent and no notification arrives, so the opened-notification handler is never called.
using UnityEngine;

public class OneSignal
{
	public delegate void NotificationOpened(OSNotificationOpenedResult result);

	public enum OSInFocusDisplayOption { None }

	public static OSInFocusDisplayOption inFocusDisplayType;

	public static UnityBuilder StartInit(string appId, string googleProjectNumber)
	{
		Debug.Log("[OneSignal] StartInit " + appId);
		return new UnityBuilder();
	}

	public static void SetSubscription(bool enable)
	{
		Debug.Log("[OneSignal] SetSubscription " + enable);
	}

	public class UnityBuilder
	{
		public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
		{
			return this;
		}

		public void EndInit()
		{
			Debug.Log("[OneSignal] EndInit");
		}
	}
}

public class OSNotificationOpenedResult
{
}
