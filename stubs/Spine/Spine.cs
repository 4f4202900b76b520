// Stand-in for the Spine runtime (2D skeletal animation) and its Unity part: the namespaces, and
// the animation-state type named in a using alias. Nothing is animated.
namespace Spine
{
    public class AnimationState
    {
    }
}

namespace Spine.Unity
{
    internal static class NamespaceMarker { }
}
