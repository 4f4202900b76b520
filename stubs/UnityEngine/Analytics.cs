// Stand-in for the UnityEngine.Analytics namespace: the game imports it but takes nothing from it.
// A namespace is only seen from another assembly when it holds a type, hence the marker type.
namespace UnityEngine.Analytics
{
    internal static class NamespaceMarker { }
}
