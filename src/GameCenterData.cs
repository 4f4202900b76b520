/*
 * A lazily created singleton that tracks achievement counters in GameCenterRecordModel and reports
 * them to the game-center service. Each Set…Achievements method updates one counter. When that
 * counter equals an exact tier value, the method logs an analytics event, sets that achievement's
 * progress to 100, adds reward gold straight to GlodCount, and dispatches updateGoldAndExpSignal
 * so the gold display refreshes. SendLeaderBoard posts a score to the single leaderboard id.
 */
using UnityEngine;
using ZenmeNia;
using Game;

public class GameCenterData {
	#region Achivements
	/// 设计师进度1：至少装饰了10件衣服
	public const string ACHIEVEMENT_FASHIONISTA_I = "achievement_fashionista_i";
	/// 设计师进度2：至少装饰了30件衣服
	public const string ACHIEVEMENT_FASHIONISTA_II = "achievement_fashionista_ii";
	/// 设计师进度3：至少装饰了60件衣服
	public const string ACHIEVEMENT_FASHIONISTA_III = "achievement_fashionista_iii";

	/// 面包店主进度1：面包店开张了2家
	public const string ACHIEVEMENT_BakeryTycoon_I = "achievement_bakerytycoon_i";
	/// 面包店主进度2：面包店开张了6家
	public const string ACHIEVEMENT_BakeryTycoon_II = "achievement_bakerytycoon_ii";
	/// 面包店主进度3：面包店开张了12家
	public const string ACHIEVEMENT_BakeryTycoon_III = "achievement_bakerytycoon_iii";

	/// 完美服务进度1：服务了3名客人
	public const string ACHIEVEMENT_ServiceStar_I = "achievement_servicestar_i";
	/// 完美服务进度2：服务了8名客人
	public const string ACHIEVEMENT_ServiceStar_II = "achievement_servicestar_i_ii";
	/// 完美服务进度3：服务了20名客人
	public const string ACHIEVEMENT_ServiceStar_III = "achievement_servicestar_i_iii";

	/// 烘焙大师进度1：赢得了2场烘焙比赛
	public const string ACHIEVEMENT_BakingPro_I = "achievement_baking_pro_i";
	/// 烘焙大师进度2：赢得了8场烘焙比赛
	public const string ACHIEVEMENT_BakingPro_II = "achievement_baking_pro_ii";
	/// 烘焙大师进度3：赢得了16场烘焙比赛
	public const string ACHIEVEMENT_BakingPro_III = "achievement_baking_pro_iii";

	#endregion

	#region Leaderboards
	public const string LEADERBOARD_SELFIE_STARS = "leaderboard_top_bakers";
	#endregion

	/// <summary>
	/// Built on first access of Instance; the constructor resolves the three models from
	/// TallenorRoot once and keeps them for the singleton's life.
	/// </summary>
	static GameCenterData _instance;

	GameCenterRecordModel	recordModel;

	GameCenterData ()
	{
		recordModel = TallenorRoot.GetInstance<GameCenterRecordModel> ();
		recordStateModel = TallenorRoot.GetInstance<Game.GameRecordStateModel>();
		globalData = TallenorRoot.GetInstance<Game.GameGlobalData>();
	}

	public static GameCenterData Instance{
		get{
			if (_instance == null) {
				_instance = new GameCenterData ();
			}
			return _instance;
		}
	}

	private Game.GameRecordStateModel recordStateModel{ get; set; }
	private Game.GameGlobalData globalData{ get; set; }

	// 服饰设计
	public void SetFashionDesignerAchievements(string itemId)
	{
		// Item ids already in the list are ignored, so each distinct item counts once toward the
		// tiers.
		if (recordModel.FashionDesignerAchievementsList.Contains(itemId)) return;
		recordModel.FashionDesignerAchievementsList.Add(itemId);
		// Assigns the list to itself so the property's setter runs again after the in-place Add.
		recordModel.FashionDesignerAchievementsList = recordModel.FashionDesignerAchievementsList;

		string achievementId = string.Empty;
		int addGold = 0;
		switch (recordModel.FashionDesignerAchievementsList.Count)
		{
		case 10:
			achievementId = ACHIEVEMENT_FASHIONISTA_I;
			addGold = 10;
			break;
		case 30:
			achievementId = ACHIEVEMENT_FASHIONISTA_II;
			addGold = 50;
			break;
		case 60:
			achievementId = ACHIEVEMENT_FASHIONISTA_III;
			addGold = 100;
			break;
		default:
			achievementId = string.Empty;
			break;
		}

		if(!string.IsNullOrEmpty(achievementId)){
			TallenorFlurry.LogEvent(string.Format("{0}_reached", achievementId));
			TallenorGcGpgsService.Instance.SetAchievementProgressByName(achievementId, 100);
			Debug.LogError("Achievement "+achievementId);
			// Gold goes straight into the saved total, bypassing GameGlodControl's animation. The
			// dispatch makes the display call ForceUpdateGold.
			recordStateModel.GlodCount += addGold;
			globalData.updateGoldAndExpSignal.Dispatch(addGold);
		}
	}

	//星级服务
	public void SetServiceStarAchievements()
	{
		// Each call counts one served customer; tiers are at 3, 8 and 20.
		recordModel.curServiceCustomerCount++;

		string achievementId = string.Empty;
		int addGold = 0;
		switch (recordModel.curServiceCustomerCount)
		{
		case 3:
			achievementId = ACHIEVEMENT_ServiceStar_I;
			addGold = 10;
			break;
		case 8:
			achievementId = ACHIEVEMENT_ServiceStar_II;
			addGold = 50;
			break;
		case 20:
			achievementId = ACHIEVEMENT_ServiceStar_III;
			addGold = 100;
			break;
		default:
			achievementId = string.Empty;
			break;
		}

		if(!string.IsNullOrEmpty(achievementId)){
			TallenorFlurry.LogEvent(string.Format("{0}_reached", achievementId));
			TallenorGcGpgsService.Instance.SetAchievementProgressByName(achievementId, 100);
			Debug.LogError("Achievement "+achievementId);
			recordStateModel.GlodCount += addGold;
			globalData.updateGoldAndExpSignal.Dispatch(addGold);
		}
	}

	// 面包连锁
	public void SetOpenBakeryStoreAchievements (int pCurStoreCount)
	{
		// The count is taken from the caller, not incremented. Every call whose value equals 2, 6
		// or 12 passes the switch, including repeated calls with the same value.
		recordModel.curBakeryStoreCount = pCurStoreCount;

		string achievementId = string.Empty;
		int addGold = 0;
		switch (recordModel.curBakeryStoreCount)
		{
		case 2:
			achievementId = ACHIEVEMENT_BakeryTycoon_I;
			addGold = 10;
			break;
		case 6:
			achievementId = ACHIEVEMENT_BakeryTycoon_II;
			addGold = 50;
			break;
		case 12:
			achievementId = ACHIEVEMENT_BakeryTycoon_III;
			addGold = 100;
			break;
		default:
			achievementId = string.Empty;
			break;
		}

		if(!string.IsNullOrEmpty(achievementId)){
			TallenorFlurry.LogEvent(string.Format("{0}_reached", achievementId));
			TallenorGcGpgsService.Instance.SetAchievementProgressByName(achievementId, 100);
			Debug.LogError("Achievement "+achievementId);
			recordStateModel.GlodCount += addGold;
			globalData.updateGoldAndExpSignal.Dispatch(addGold);
		}
	}

	//烘焙大师
	public  void SetWinContestAchievements ()
	{
		string achievementId = string.Empty;
		// Each call counts one contest win; tiers are at 2, 8 and 16 with 10, 50 and 100 gold.
		recordModel.curWinContestCount++;
		int addGold = 0;
		switch (recordModel.curWinContestCount)
		{
		case 2:
			achievementId = ACHIEVEMENT_BakingPro_I;
			addGold = 10;
			break;
		case 8:
			achievementId = ACHIEVEMENT_BakingPro_II;
			addGold = 50;
			break;
		case 16:
			achievementId = ACHIEVEMENT_BakingPro_III;
			addGold = 100;
			break;
		default:
			achievementId = string.Empty;
			break;
		}
		if(!string.IsNullOrEmpty(achievementId)){
			TallenorFlurry.LogEvent(string.Format("{0}_reached", achievementId));
			TallenorGcGpgsService.Instance.SetAchievementProgressByName(achievementId, 100);
			Debug.LogError("Achievement "+achievementId);
			recordStateModel.GlodCount += addGold;
			globalData.updateGoldAndExpSignal.Dispatch(addGold);
		}
	}

	// 分数加入到排行榜
	public void SendLeaderBoard(int value){
		// The score goes to the constant leaderboard id.
		TallenorGcGpgsService.Instance.SetLeaderboardScoreByName(LEADERBOARD_SELFIE_STARS, value);
	}

}
