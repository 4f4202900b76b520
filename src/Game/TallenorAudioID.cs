/*
 * Numeric ids for the game's sounds and music, grouped by value: 1001 for the button click, 1100
 * to 1148 mostly for cake-making steps, 1200 for fireworks, 1300 to 1317 for further effects, and
 * 3001 to 3004 for music tracks. None is zero and is the default value.
 */
using UnityEngine;

namespace Game
{
	public enum TallenorAudioID
	{
		/// <summary>
		/// Every member sets its value explicitly, so reordering or inserting members keeps
		/// existing ids. A new member needs a value not already taken, or two names would share one
		/// id.
		/// </summary>
		None = 0,
		/// <summary>
		/// Button_Click_01 is 1001.
		/// </summary>
		Button_Click_01 = 1001,
		Cake_Egg_MoveIn = 1100,
		Cake_Egg_MoveUp = 1101,
		Cake_Egg_Hit = 1102,
		Cake_Egg_Open = 1103,
		Cake_Egg_Pour = 1104,
		Cake_FlourMix_TurnOn = 1105,
		Cake_FlourMix_Ready = 1106,
		Cake_FlourMix_Loop = 1107,
		Cake_FlourMix_TurnOff = 1108,
		Cake_Flour_Shake = 1109,
		Cake_Flour_Pour_PipingBag = 1110,
		Cake_FruitMix_In = 1111,
		/// <summary>
		/// No member has value 1112, so the numbering steps from Cake_FruitMix_In at 1111 to 1113
		/// here.
		/// </summary>
		Cake_Item_Complete = 1113,
		Cake_Flour_Pour = 1114,
		Cake_FlourMix_Manual = 1115,
		Cake_Oven_Plant_Push = 1116,
		Cake_Oven_Open = 1117,
		Cake_Oven_Plant_MoveIn = 1118,
		Cake_Oven_Close = 1119,
		Cake_Oven_Work = 1120,
		Cake_Oven_TimeUp = 1121,
		Cake_Stove_MoveIn = 1122,
		Cake_Stove_Melt = 1123,
		Cake_Stove_TurnOn = 1124,
		Cake_Stove_TurnOff = 1125,
		Cake_Weight_Pour = 1126,
		Cake_Oil_Pour = 1127,
		Cake_Lemon_Pour = 1128,
		Cake_Butter_Pour = 1129,
		Cake_Decorate_Ribbon = 1130,
		Cake_Decorate_Top = 1131,
		Cake_Frosting = 1132,
		Thinkpop = 1133,
		Cake_CupPut = 1134,
		Cake_Fruit_Cut = 1135,
		Cake_FruitMix_PutFriuit = 1136,
		Cake_Fruit_Peel_Normal = 1137,
		Cake_FruitMix_Open = 1138,
		Cake_FruitMix_Close = 1139,
		Cake_FruitMix_Manual = 1140,
		Cake_Milk_Pour = 1141,
		Cake_FruitMix_Pour = 1142,
		Cake_Stove_Pour = 1143,
		Cake_Oven_TurnOn = 1144,
		Cake_Heavy_TurnOn = 1145,
		Cake_Heavy_Loop = 1146,
		Cake_Mongo_Zest = 1147,
		Cake_Process_End = 1148,
		Gift_Fireworks = 1200,
		/// <summary>
		/// A second effects band starts at 1300 and holds peeling, juicing, reward, dough and other
		/// sounds up to 1317.
		/// </summary>
		Cake_Fruit_Peel_Apple = 1300,
		Cake_Juicer_001 = 1301,
		Cake_Juicer_002 = 1302,
		Cake_Juicer_003 = 1303,
		Cake_Fruit_Peel_Banana = 1304,
		Coins_Drop = 1305,
		Stars_Drop = 1306,
		Coin_Star_Bling = 1307,
		Knead_Dough_001 = 1308,
		Stove_Pans_Oil = 1309,
		Prop_01 = 1310,
		Rainbow = 1311,
		Friction_001 = 1312,
		Doughnut_Squeeze_Stick = 1313,
		Flour_001 = 1314,
		Chocolate_Chips_Into = 1315,
		Knead_Dough_002 = 1316,
		Knead_Dough_003 = 1317,
		/// <summary>
		/// Music tracks start at 3001, well apart from the effect bands.
		/// </summary>
		sweet_bakery_activities_music_1 = 3001,
		sweet_bakery_cover_map_music = 3002,
		sweet_bakery_activities_music_2 = 3003,
		sweet_bakery_contest_music = 3004
	}
}
