using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
	/// <summary>
	/// A saved customer order: who asks, for which recipe at which shop, what it pays and what
	/// decorations it wants.
	/// </summary>
	public class GameTaskData
	{
		public bool isSelect;
		public string playerIcon;
		public string playerName;
		public bool isMale;
		public int taskDifficulty;
		public int messageIndex;
		public int skinColorIndex;
		public List<string> playerDress = new List<string>();
		public BakeryStore bakeryStore;
		public RecipeItemID recipeItemId;
		public TallenorLockType lockType;
		public int coinPrice;
		public int goldValue;
		public int expValue;
		public List<string> decorationIcons = new List<string>();
		public List<DecorationCategory> randomTaskDetailKeys = new List<DecorationCategory>();
		public List<int> randomTaskDetailValues = new List<int>();
		public List<DecorationCategory> completeDetailList = new List<DecorationCategory>();
	}
}
