// Stand-in for the Unity engine (not rebuilt): RuntimePlatform (values as in Unity).
namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer = 8,
		Android = 11,
	}
}
