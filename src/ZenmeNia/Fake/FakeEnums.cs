using UnityEngine;

namespace ZenmeNia.Fake
{
	public enum TallenorAudioID
	{
		None,
		Button_Click_01
	}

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

	public enum TallenorRoleBoneID
	{
		None,
		Root,
		Head,
		Body
	}

	public enum TallenorRoleRendererID
	{
		None,
		Head,
		Body,
		Eyelash,
		EyeBall,
		EyeBrow
	}

	public enum TallenorSceneID
	{
		None,
		CoverPage,
		Map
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
		Contest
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
