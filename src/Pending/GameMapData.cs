// PENDING, issue 12: the smallest part of the first commit's Game/GameMapData.cs (issue 11 brings
// it into the build; it needs the map's scene manager). The coin and experience counters that the
// contest's result uses raise this flag. Drop this file when Game/GameMapData.cs is in the build.
namespace Game
{
	public class GameMapData
	{
		/// <summary>
		/// Set when coins and experience both reach the next shop's target; the map checks its
		/// locked shops on the next visit.
		/// </summary>
		public static bool needCheckUnlockBuilding = true;
	}
}
