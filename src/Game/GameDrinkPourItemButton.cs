/*
 * Turns a drag from a UI button into a 3D cup that follows the pointer. Drag start hides the icon
 * and guide finger, spawns the cup prefab numbered by m_Index and places it where the pointer ray
 * meets the plane z = m_HitPointZ, raising it to y = m_LimitZ if it is lower. Drag moves repeat
 * that placement. On release, a physics ray up to 100 units decides the outcome: a hit on a
 * GameDrinkPourItem hands the cup to that slot and asks the UI control to check whether all slots
 * are filled, while anything else destroys the cup.
 */
using UnityEngine;
using ZenmeNia;
using UnityEngine.EventSystems;
namespace Game
{
    public class GameDrinkPourItemButton : TallenorScrollDragButton
    {
        [SerializeField] private GameObject m_Icon ;
        [SerializeField] private int m_Index;
        private GameObject m_DrinkPourItem;
        private GameDrinkItemUIControl m_UIControl ;
        private float m_HitPointZ = -1.6f ;
        private float m_LimitZ = 0.63f ;

        public void SetControl(GameDrinkItemUIControl control){
            m_UIControl = control ;
        }

        protected override void OnStartDarg()
        {
            base.OnStartDarg();
            m_Icon.gameObject.SetActive(false) ;
            GameGenericSceneBase.Guide.HideFinger() ;
            // The index is padded to two digits, so index 3 loads cake@juice_cup_03.
            m_DrinkPourItem = TallenorLoad.Instantiate(string.Format("cake@juice_cup_{0:D2}",m_Index), null, TallenorLoad.TransStayOption.Non);
            m_DrinkPourItem.transform.localEulerAngles = new Vector3(-90,0,0);
            m_DrinkPourItem.transform.localScale = Vector3.one * 0.65f ;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

            // Ray parameter where the ray reaches z = -1.6; an origin z of -2.6 with a direction z
            // of 0.5 gives t = 2.
            var t = (m_HitPointZ - ray.origin.z) / ray.direction.z;
            m_DrinkPourItem.transform.position = ray.GetPoint(t);
            // m_LimitZ is compared with y, so it sets a minimum height: a point at y 0.5 is raised
            // to 0.63.
            if(m_DrinkPourItem.transform.position.y < m_LimitZ){
                m_DrinkPourItem.transform.position = new Vector3(m_DrinkPourItem.transform.position.x,m_LimitZ,m_DrinkPourItem.transform.position.z);
            }
            m_DrinkPourItem.gameObject.SetActive(true);
        }

        protected override void OnCCDragMove(PointerEventData eventData)
        {
            base.OnCCDragMove(eventData);
            if(m_DrinkPourItem == null){
                return;
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            
            var t = (m_HitPointZ - ray.origin.z) / ray.direction.z;
            m_DrinkPourItem.transform.position = ray.GetPoint(t);
            if(m_DrinkPourItem.transform.position.y < m_LimitZ){
                m_DrinkPourItem.transform.position = new Vector3(m_DrinkPourItem.transform.position.x,m_LimitZ,m_DrinkPourItem.transform.position.z);
            }
        }

        protected override void OnCCDragEnd(PointerEventData eventData)
        {
            base.OnCCDragEnd(eventData);
            if(m_DrinkPourItem == null){
                return ;
            }
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            var t = (m_HitPointZ - ray.origin.z) / ray.direction.z;
            m_DrinkPourItem.transform.position = ray.GetPoint(t);
            if(m_DrinkPourItem.transform.position.y < m_LimitZ){
                m_DrinkPourItem.transform.position = new Vector3(m_DrinkPourItem.transform.position.x,m_LimitZ,m_DrinkPourItem.transform.position.z);
            }

            RaycastHit hit;
            // Reuses the pointer ray, so the slot under the pointer at release receives the cup.
            Physics.Raycast (ray, out hit, 100);
            if(hit.collider != null){
                var gameDrinkItem = hit.collider.gameObject.GetComponent<GameDrinkPourItem>();
                if(gameDrinkItem != null) {
                    TallenorAudio.PlaySound(TallenorAudioID.Cake_CupPut,false) ;
                    gameDrinkItem.setDrinkPourItem(m_DrinkPourItem,m_Index);
                    m_UIControl.EndSelectDrink() ;
                }else{
                    Destroy(m_DrinkPourItem.gameObject);
                }
            }else{
                Destroy(m_DrinkPourItem.gameObject);
            }
            m_Icon.gameObject.SetActive(true) ;
            // Cleared because the cup now belongs to a slot or is destroyed; later move or end
            // calls return early. The icon and guide return after every release.
            m_DrinkPourItem = null;
            m_UIControl.showGuide() ;
        }
    }
}
