using UnityEngine;

namespace ZenmeNia
{
	/// <summary>
	/// AutoOpenMiniStore is 0, so it is the default value.
	/// </summary>
	public enum TallenorMiniStoreOpenType
	{
		/// <summary>
		/// 启动游戏后自动弹出mini store
		/// </summary>
		AutoOpenMiniStore,
		/// <summary>
		/// 点击Item弹出mini store
		/// </summary>
		ItemClickMiniStore
	}
}
