using System.Collections.Generic;
using TabTale;

namespace Game
{
	/// <summary>
	/// The saved counts behind the achievements: dress-up items tried, customers served, shops
	/// opened and contests won. Every setter saves at once.
	/// </summary>
	public class GameCenterRecordModel : StateModel<GameCenterRecordModel.RecordData>
	{
		public class RecordData
		{
			public List<string> fashionDesignerAchievementsList = new List<string>();
			public int curServiceCustomerCount;
			public int curBakeryStoreCount;
			public int curWinContestCount;
		}

		public List<string> FashionDesignerAchievementsList
		{
			get { return _data.fashionDesignerAchievementsList; }
			set { _data.fashionDesignerAchievementsList = value; Save(); }
		}

		public int curServiceCustomerCount
		{
			get { return _data.curServiceCustomerCount; }
			set { _data.curServiceCustomerCount = value; Save(); }
		}

		public int curBakeryStoreCount
		{
			get { return _data.curBakeryStoreCount; }
			set { _data.curBakeryStoreCount = value; Save(); }
		}

		public int curWinContestCount
		{
			get { return _data.curWinContestCount; }
			set { _data.curWinContestCount = value; Save(); }
		}
	}
}
