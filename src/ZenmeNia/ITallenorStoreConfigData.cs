/*
 * Returns the key string for a store id, a list of key strings, and a dictionary mapping store ids
 * to lists of store ids.
 */
using UnityEngine;
using System.Collections.Generic;
using Game;

namespace ZenmeNia
{
	/// <summary>
	/// 用于自动查找物品对应的pb key
	/// </summary>
	public interface ITallenorStoreConfigData
	{
		string GetStoreKey (TallenorStoreID ID);

		List<string> GetStoreKeyList ();

		Dictionary<TallenorStoreID, List<TallenorStoreID>> GetSlot();
	}
}
