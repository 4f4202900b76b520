using TabTale;

namespace ZenmeNia
{
	/// <summary>
	/// The base of a lockable item's view (its lock, free and price labels). Smallest form: the
	/// contest's challenge slot only names the type.
	/// </summary>
	public class TallenorLockableStateControl : GameView
	{
	}
}
