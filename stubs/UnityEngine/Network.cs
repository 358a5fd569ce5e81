// Stand-in for the Unity engine (not rebuilt): the legacy Network class (only the local player's
// address is read) and NetworkReachability.
namespace UnityEngine
{
	public static class Network
	{
		public static NetworkPlayer player => new NetworkPlayer();
	}

	public struct NetworkPlayer
	{
		public string ipAddress => "127.0.0.1";
	}

	public enum NetworkReachability
	{
		NotReachable = 0,
		ReachableViaLocalAreaNetwork = 2,
	}
}
