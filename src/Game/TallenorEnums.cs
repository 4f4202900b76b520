using UnityEngine;

namespace Game
{
	public enum TallenorLanguage
	{
		English,
		ChineseSimplified,
		Japanese,
		Korean,
		ChineseTraditional,
		Russia,
		French,
		Italien,
		German,
		Spanish,
		Portuguese
	}

	public enum TallenorSceneID
	{
		None,
		CoverPage,
		Map,
		Bakery_Common,
		Contest,
		Dressup
	}

	public enum TallenorStoreID
	{
		/// <summary>
		/// None is -1, so FullVersion is 0 and Contest is 8. default(TallenorStoreID) is FullVersion,
		/// not None.
		/// </summary>
		None = -1,
		FullVersion,
		AllItems,
		NoAds,
		HairSalon,
		Eclaire,
		Spa,
		RMoney,
		CoverShoot,
		Contest,
		Coins,
		Makers
	}

	public enum TallenorUIButtonID
	{
		None,
		Fake_Back,
		Fake_Ok,
		Common_Back,
		Popup_Close
	}
}
