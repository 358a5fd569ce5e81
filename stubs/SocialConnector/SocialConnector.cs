// Stand-in for SocialConnector (the Unity plugin that opens the device's share sheet; not rebuilt): a share is
// accepted and logged; nothing is sent.
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url, string textureUrl)
	{
		Debug.Log("[SocialConnector] Share text=" + text + " url=" + url + " image=" + textureUrl);
	}
}
