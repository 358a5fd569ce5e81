#if UNITY_IPHONE
using System.Runtime.InteropServices;
#endif

/// <summary>
/// Asks the iOS audio session whether another app is playing sound. Other platforms have no audio
/// session and report that nothing else plays.
/// </summary>
public class AudioSessionPlugin
{
#if UNITY_IPHONE
	[DllImport("__Internal")]
	private static extern bool _IsOtherAudioPlaying();
#endif

	public static bool IsOtherAudioPlaying()
	{
#if UNITY_IPHONE
		return _IsOtherAudioPlaying();
#else
		return false;
#endif
	}
}
