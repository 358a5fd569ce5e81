// Stand-in for the Unity engine (not rebuilt): the game names UnityEngine.UI and UnityEngine.Events in using
// directives only and uses no type of theirs; a namespace exists once a type is declared in it.
namespace UnityEngine.UI
{
	internal static class NamespaceMarker { }
}

namespace UnityEngine.Events
{
	internal static class NamespaceMarker { }
}
