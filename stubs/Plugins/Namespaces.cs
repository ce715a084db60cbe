// Stand-in for SDK namespaces that the game's SDK bridge files import but take nothing from
// (BestHTTP, IFacebook, Pathfinding.Serialization.JsonFx, JCoreSys). A namespace exists in an
// assembly only with a type in it, so each holds an internal marker type that nothing uses.
namespace BestHTTP
{
	internal static class NamespaceMarker { }
}

namespace IFacebook
{
	internal static class NamespaceMarker { }
}

namespace Pathfinding.Serialization.JsonFx
{
	internal static class NamespaceMarker { }
}

namespace JCoreSys
{
	internal static class NamespaceMarker { }
}
