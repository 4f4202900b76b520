/*
 * Holds contest state that the result views share through injection: a completion counter and
 * signal that coordinate the score bars, the player's grade that selects rewards, audio resource
 * paths, and two static pools that hand out recipe types and recipe items at random. Each pool
 * gives every entry once before it is rebuilt. ContestBtnData carries one contest button's recipe,
 * lock timer and reward lists, with one reward entry per grade.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Game;
using strange.extensions.signal.impl;

public class ContestData
{
	/// <summary>
	/// ContestResultModel increments this as each score bar finishes and then dispatches
	/// scoreModelCompleteSignal; listeners read the new value as an index into their three-entry
	/// tint tables.
	/// </summary>
	public int curScoreModelCompleteNum;
	/// <summary>
	/// Index into the current button's goldRewardArray and expRewardArray; ContestResultPopup also
	/// adds 1 to it for the medal sprite, so grade 0 loads settlement_medal_001.
	/// </summary>
	public int playerGrade;

	public Game.TallenorSceneID targetSceneId = Game.TallenorSceneID.Map;

	public Signal scoreModelCompleteSignal = new Signal();

	/// <summary>
	/// Resource paths handed to the audio player; ContestResultModel plays gradeShowAudio when a
	/// grade model lands.
	/// </summary>
	public readonly string voteOverAudio = "contest/contest_8_ting";
	public readonly string voteAllOverAudio = "contest/contest_6_dingling";
	public readonly string gradeShowAudio = "contest/contest_8_ting";
	public readonly string countDownAudio = "contest/contest_5_countdown";
	public readonly string scoreUpAudio = "contest/contest_1_drumming";
	public readonly string resultEndAudio = "contest/contest_2_end";
	public readonly string contestWinAudio = "contest/contest_3_win";
	public readonly string contestLoseAudio = "contest/contest_4_lose";

	public const string specialPopupName = "ContestSpecialPopup";

	/// <summary>
	/// ContestResultPopup passes this to GetRecipeTypeItem when it opens without button data.
	/// </summary>
	public static Game.RecipeType curContestType = default(Game.RecipeType);
	/// <summary>
	/// Static, so every ContestData instance draws from the same pool.
	/// </summary>
	private static List<Game.RecipeType> randomContestTypes;
	/// <summary>
	/// Reading this property consumes a value. With seven types, seven reads return each type once,
	/// and the eighth read rebuilds the full list before drawing.
	/// </summary>
	public Game.RecipeType GetRandomContestType{ 
		get{
			if (randomContestTypes == null || randomContestTypes.Count < 1) {
				randomContestTypes = new List<Game.RecipeType>(){ Game.RecipeType.RecipeType_Donuts,
					Game.RecipeType.RecipeType_PrincessCake,
					Game.RecipeType.RecipeType_BirthdayCake,
					Game.RecipeType.RecipeType_WeddingCake,
					Game.RecipeType.RecipeType_Cookie,
					Game.RecipeType.RecipeType_Juice,
					Game.RecipeType.RecipeType_CupCake};
			}
			// The integer Range excludes its maximum, so tIndex runs from 0 to Count-1.
			int tIndex = UnityEngine.Random.Range (0, randomContestTypes.Count);
			Game.RecipeType tEnd = randomContestTypes [tIndex];
			randomContestTypes.RemoveAt (tIndex);
			return tEnd;
		}
	}

	/// <summary>
	/// Same draw-without-repeat scheme as randomContestTypes, over eleven recipe items.
	/// </summary>
	private static List<Game.RecipeItemID> randomContestIds;
	public Game.RecipeItemID GetRandomContestId{ 
		get{
			if (randomContestIds == null || randomContestIds.Count < 1) {
				randomContestIds = new List<Game.RecipeItemID>(){ Game.RecipeItemID.BananaChocolateCupCake,
					Game.RecipeItemID.StrawberryBirthdayCake,
					Game.RecipeItemID.AppleYogurtSmoothie,
					Game.RecipeItemID.ChocolateChipCookie,
					Game.RecipeItemID.PrincessCake,
					Game.RecipeItemID.ChocolateBirthdayCake,
					Game.RecipeItemID.FunfettiDonut,
					Game.RecipeItemID.CheeseWeddingCake,
					Game.RecipeItemID.StrawberryVanillaCupCake,
					Game.RecipeItemID.MangoBananaSmoothie,
					Game.RecipeItemID.RainbowDonut,
					};
			}
			int tIndex = UnityEngine.Random.Range (0, randomContestIds.Count);
			Game.RecipeItemID tEnd = randomContestIds [tIndex];
			randomContestIds.RemoveAt (tIndex);
			return tEnd;
		}
	}

	/// <summary>
	/// Takes pId out of the current pool so later draws skip it. Nothing happens if the pool is not
	/// built yet or the item was already drawn. If this empties the pool, the next draw rebuilds it
	/// with all eleven items, pId included.
	/// </summary>
	public void RemoveRecipeItemID(Game.RecipeItemID pId){
		if(randomContestIds!=null && randomContestIds.Contains(pId)){
			randomContestIds.Remove (pId);
		}
	}

	/// <summary>
	/// Static; ContestResultPopup fills it with a random recorded button when it is null.
	/// </summary>
	public static ContestBtnData curContestBtnData{ get; set; }

	/// <summary>
	/// Items without a case, such as the CarrotBirthdayCake default of ContestBtnData, get the
	/// literal "Empty".
	/// </summary>
	public string GetNameByRecipeId(Game.RecipeItemID pId){
		string tName = "Empty";
		switch (pId) {
		case Game.RecipeItemID.BananaChocolateCupCake:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_cupcake");
			break;
		case Game.RecipeItemID.StrawberryBirthdayCake:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_valentine");
			break;
		case Game.RecipeItemID.AppleYogurtSmoothie:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_freshstart");
			break;
		case Game.RecipeItemID.ChocolateChipCookie:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_cookie");
			break;
		case Game.RecipeItemID.PrincessCake:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_princessday");
			break;
		case Game.RecipeItemID.ChocolateBirthdayCake:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_chocolate");
			break;
		case Game.RecipeItemID.FunfettiDonut:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_donut");
			break;
		case Game.RecipeItemID.CheeseWeddingCake:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_forever");
			break;
		case Game.RecipeItemID.StrawberryVanillaCupCake:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_pinkkiss");
			break;
		case Game.RecipeItemID.MangoBananaSmoothie:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_tropical");
			break;
		case Game.RecipeItemID.RainbowDonut:
			tName = ZenmeNia.GameLocalization.Get ("txt_contest_rainbow");
			break;

		}
		return tName;
	}
}

public class ContestBtnData{
	public bool isReady;
	/// <summary>
	/// ContestResultPopup adds 1 to this for its analytics label.
	/// </summary>
	public int btnIndex = 1;
	public Game.RecipeType recipeType;
	/// <summary>
	/// Defaults to the moment the object is created, and timeLockMinites defaults to 60.
	/// </summary>
	public System.DateTime recordTimeLock = System.DateTime.Now;
	public int timeLockMinites = 60;
	public Game.BakeryStore BakeryStore = Game.BakeryStore.shop_1;
	public Game.RecipeItemID recipeItemID = Game.RecipeItemID.CarrotBirthdayCake;
	/// <summary>
	/// Both lists are indexed by ContestData.playerGrade, so each needs an entry for every grade
	/// that can occur, or ContestResultPopup.Start throws.
	/// </summary>
	public List<int> goldRewardArray = new List<int>();
	public List<int> expRewardArray = new List<int>();
}
