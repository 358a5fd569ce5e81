// Stand-in for the AppsFlyer Unity SDK (install and event tracking; not rebuilt): calls are accepted and logged;
// nothing is sent.
using System.Collections.Generic;
using UnityEngine;

public static class AppsFlyer
{
	public static void setAppsFlyerKey(string key)
	{
		Debug.Log("[AppsFlyer] setAppsFlyerKey " + key);
	}

	public static void setAppID(string appId)
	{
		Debug.Log("[AppsFlyer] setAppID " + appId);
	}

	public static void init(string devKey, string callbackObject)
	{
		Debug.Log("[AppsFlyer] init " + devKey + " " + callbackObject);
	}

	public static void setCustomerUserID(string id)
	{
		Debug.Log("[AppsFlyer] setCustomerUserID " + id);
	}

	public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
	{
		var values = new List<string>();
		foreach (KeyValuePair<string, string> kv in eventValues) values.Add(kv.Key + "=" + kv.Value);
		Debug.Log("[AppsFlyer] trackRichEvent " + eventName + " {" + string.Join(", ", values) + "}");
	}
}
