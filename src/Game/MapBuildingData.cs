using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// One shop on the map: the level that opens it, the coins and experience it needs, and its recipe buttons.
	/// </summary>
	public class MapBuildingData
	{
		public BakeryStore targetStore;
		public int userLevel;
		public int needCoin;
		public int totalExp;
		public List<MapDetailBtnData> allBtnList = new List<MapDetailBtnData>();
	}
}
