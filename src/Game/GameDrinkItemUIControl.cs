/*
 * Drives the cup selection panel. init links every child GameDrinkPourItemButton to this control
 * and slides the right panel from local x 200 to 0 in 0.3 s, then shows the guide. The guide
 * finger points from the first button to the first empty slot of GameDrinkOverControl, and no
 * finger appears when every slot is filled. HideUI slides the panel out to x 400.
 */
using UnityEngine;
using UnityEngine.UI;
using ZenmeNia;
using UnityEngine.EventSystems;
using TabTale;

namespace Game
{
    public class GameDrinkItemUIControl : GameView
    {
        [SerializeField] private GameObject m_RightUI;
        [SerializeField] private GameObject mFirstButton;
        GameDrinkOverControl m_DrinkOverControl;

        public void init(GameDrinkOverControl cupCakeOverControl){
            m_DrinkOverControl = cupCakeOverControl;
            GetComponent<Canvas>().worldCamera = TallenorMainController.UICamera;
            m_RightUI.transform.SetLocal_X(200);
            var tBtnArray = GetComponentsInChildren<GameDrinkPourItemButton>() ;
            foreach (var tButton in tBtnArray) {
                tButton.SetControl(this);
            }
            // Any running tween on the panel is cancelled first, so a repeated init does not
            // compete with an older move.
            LeanTween.cancel(m_RightUI);
            LeanTween.moveLocalX(m_RightUI,0,0.3f).setOnComplete(()=>{
                showGuide() ;
            });
        }

        public void showGuide(){
            for (int i = 0; i < m_DrinkOverControl.m_DrinkPourItems.Length; i++)
            {
                if(!m_DrinkOverControl.m_DrinkPourItems[i].isHaveDrinkPourItem()){
                    GameGenericSceneBase.Guide.ShowFinger(mFirstButton.transform.position,CCTool.GetSceneToUIWorldPos(m_DrinkOverControl.m_DrinkPourItems[i].transform.position));
                    break;
                }
            }
        }

        public void EndSelectDrink(){
            m_DrinkOverControl.EndSelectDrink() ;
        }

        public void HideUI(){
            LeanTween.moveLocalX(m_RightUI,400,0.3f);
        }
    }
}
