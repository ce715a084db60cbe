// Stand-in for the Unity engine (UnityEngine.UI): the game only names the namespace.
namespace UnityEngine.UI
{
	internal static class Namespace { }
}
