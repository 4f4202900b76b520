/*
 * Plain fields for the player's saved progress: role looks, pending orders and their difficulties,
 * coins, experience and level, contest buttons and map recipes bought. The defaults start a new
 * player at level 1 with an experience target of 25.
 */
using System;
using System.Collections.Generic;

namespace Game
{
	/// <summary>
	/// The player's saved record, kept by GameRecordStateModel.
	/// </summary>
	public class GameRecordData
	{
		public string SaveStr = "{}";
		public string appVersion = "1.0";
		public int guideIndex;
		public bool secondEnterBakery;
		public int m_GlodCount;
		/// <summary>
		/// Set when the object is constructed, so a fresh record carries its creation time until it
		/// is overwritten.
		/// </summary>
		public DateTime recordTime = DateTime.Now;
		public List<RecordRoleData> recordRoleList = new List<RecordRoleData>();
		public List<GameTaskData> recordTaskList = new List<GameTaskData>();
		public int newTaskCount;
		public List<int> taskDifficultyList = new List<int>();
		public int curExp;
		public int totalExp = 25;
		public int needCoin;
		public int curUserLevel = 1;
		public int lastContestGrade;
		public List<ContestBtnData> recordContestBtns = new List<ContestBtnData>();
		public List<string> unlockedMapRecipes = new List<string>();
	}
}
