// Stand-in for the Spine runtime (skeleton animation): its AnimationState type and the Spine.Unity
// namespace, which the snack slots import and do not use.
namespace Spine
{
	public class AnimationState
	{
	}
}

namespace Spine.Unity
{
	internal static class NamespaceMarker
	{
	}
}
