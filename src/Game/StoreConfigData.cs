/*
 * Registers five store identifiers, each paired with a product ID string, in the constructor.
 */
using UnityEngine;

namespace Game
{
	public class StoreConfigData: ZenmeNia.TallenorStoreConfigData 
	{
		public StoreConfigData()
		{
			// Each AddItem call pairs one TallenorStoreID value with its product string, so the
			// pairs exist as soon as an instance is created.
			this.AddItem(TallenorStoreID.FullVersion, "com.zenmenia.sweetbakery.fullversion");	
			this.AddItem(TallenorStoreID.NoAds, "com.zenmenia.sweetbakery.noads");	
			this.AddItem(TallenorStoreID.AllItems, "com.zenmenia.sweetbakery.du");	
			this.AddItem(TallenorStoreID.Coins, "com.zenmenia.sweetbakery.coins");	
			this.AddItem(TallenorStoreID.Makers, "com.zenmenia.sweetbakery.allitems");	
		}
	}
}
