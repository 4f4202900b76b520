/*
 * Holds at most one cup object per slot. setDrinkPourItem destroys any previous cup and parents
 * the new one at the slot's origin. It also records the chosen cup index at m_Index in the shared
 * GameBakeryCommonData selection array.
 */
using UnityEngine;
using DG.Tweening;
using ZenmeNia;
using TabTale;
using UnityEngine.Events;

namespace Game{
    public class GameDrinkPourItem : GameView
    {
        public GameObject m_DrinkPourItemShadow;
        public int m_Index = 0;
        private GameObject m_DrinkPourItem;

        public void setDrinkPourItem(GameObject pourItem,int toolIndex){
            deleteDrinkPour();
            m_DrinkPourItem = pourItem;
            m_DrinkPourItem.transform.parent = transform;
            m_DrinkPourItem.transform.localPosition = Vector3.zero;
            TallenorRoot.GetInstance<GameBakeryCommonData>().m_DrinkSelectIndex[m_Index] = toolIndex;
        }

        /// <summary>
        /// A slot counts as filled while a cup object is attached.
        /// </summary>
        public bool isHaveDrinkPourItem(){
            return m_DrinkPourItem != null;
        }

        public void deleteDrinkPour(){
            if(m_DrinkPourItem != null){
                Destroy(m_DrinkPourItem);
                m_DrinkPourItem = null;
            }
        }
    }
}
