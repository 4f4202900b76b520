/*
 * GetRVKey returns a string key; OnRvReleased takes no arguments and returns nothing.
 */
namespace ZenmeNia
{
	public interface ITallenorLockableStateControl
	{
		string GetRVKey ();

		void OnRvReleased ();
	}
}
