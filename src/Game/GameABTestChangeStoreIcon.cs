/*
 * Declares a GameView with an injected TallenorGlobalRecordModel and two Sprite fields,
 * m_StoreIcon and m_ADFreeIcon, that are set in the Unity inspector.
 */
using ZenmeNia;
using UnityEngine;
using UnityEngine.UI;
using TabTale;
using strange.extensions.signal.impl;

namespace Game
{
	public class GameABTestChangeStoreIcon : GameView
	{
		[Inject]
		public TallenorGlobalRecordModel globalRecordModel{ get; set;}

		public GameABTestChangeStoreIcon ()
		{
		}

		#pragma warning disable 649 
		[SerializeField] Sprite m_StoreIcon;
		[SerializeField] Sprite m_ADFreeIcon;
		#pragma warning restore 649 

	}
}
