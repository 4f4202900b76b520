/*
 * A cupcake slot holding at most one placed cup. setCupCakePourItem destroys any earlier cup,
 * parents the new one at the slot origin and shows the shadow. It also writes the chosen tool
 * index into the shared bakery data at this slot's m_Index.
 */
using TabTale;
using UnityEngine;
using ZenmeNia;

namespace Game{
	public class GameCupCakePourItem : GameView {

		public GameObject m_CupCakePourItemShadow;
		public int m_Index;

		private GameObject m_CupCakePourItem;

		public void setCupCakePourItem(GameObject pourItem, int toolIndex){
			deleteCupCakePour ();
			m_CupCakePourItem = pourItem;
			if (m_CupCakePourItemShadow != null) {
				m_CupCakePourItemShadow.SetActive (true);
			}
			m_CupCakePourItem.transform.parent = transform;
			m_CupCakePourItem.transform.localPosition = Vector3.zero;
			Game.GameBakeryCommonData tBakeryData = TallenorRoot.GetInstance<GameBakeryCommonData> (null);
			tBakeryData.m_CupCakeSelectIndex [m_Index] = toolIndex;
		}

		public bool isHaveCupCakePourItem(){
			return m_CupCakePourItem != null;
		}

		/// <summary>
		/// Does nothing on an empty slot; the shadow is hidden only when a cup is actually removed.
		/// </summary>
		public void deleteCupCakePour(){
			if (m_CupCakePourItem != null) {
				Destroy (m_CupCakePourItem);
				m_CupCakePourItem = null;
				if (m_CupCakePourItemShadow != null) {
					m_CupCakePourItemShadow.SetActive (false);
				}
			}
		}

	}
}
