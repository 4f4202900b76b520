/*
 * Drives the cutter-selection panel: it slides the right-hand panel in, links every button to this
 * controller, and after each drag points a finger guide at the first cookie slot still unfilled.
 * Cuts are forwarded to the flatten controller, and HideUI slides the panel out and destroys it.
 */
using TabTale;
using UnityEngine;
using Game;
using ZenmeNia;

namespace Game
{
    public class GameCookieMouleControl : GameView
    {
        [SerializeField]
        private GameObject m_RightUI;
        [SerializeField]
        private GameObject mFirstButton;
        private GameFlattenTheCokiesControl m_FlattenCokiesControl;

        public void init(GameFlattenTheCokiesControl flattenTheCokiesControl) {
            m_FlattenCokiesControl = flattenTheCokiesControl;
            this.GetComponent<Canvas>().worldCamera = TallenorMainController.UICamera;
            // Starts off to the side; any running tween is cancelled so the 0.3-second slide-in
            // starts cleanly.
            m_RightUI.transform.SetLocal_X(200);
            GameCookieMouleButton[] buttons = this.GetComponentsInChildren<GameCookieMouleButton>();
            foreach(GameCookieMouleButton button in buttons) {
                button.SetControl(this);
            }
            LeanTween.cancel(m_RightUI);
            LeanTween.moveLocalX(m_RightUI, 0, 0.3f).setOnComplete(()=>{
                showGuide();
            });
        }

        /// <summary>
        /// Shows the guide for the first slot whose PutedIndex entry is false; when every slot is
        /// filled, no finger appears.
        /// </summary>
        public void showGuide() {
            for (int i = 0; i < m_FlattenCokiesControl.m_CookieTrans.Length; i++) {
                if (!m_FlattenCokiesControl.PutedIndex[i]) {
                    GameGenericSceneBase.Guide.ShowFinger(mFirstButton.transform.position, CCTool.GetSceneToUIWorldPos(m_FlattenCokiesControl.m_CookieTrans[i].position), true);
                    break;
                }
            }
        }

        public void TouchFlattenCokies(GameObject tool, int toolIndex, int cokiesIndex) {
            m_FlattenCokiesControl.TouchFlattenCokies(tool, toolIndex, cokiesIndex);
        }

        public void HideUI() {
            LeanTween.moveLocalX(m_RightUI, 400, 0.3f).setOnComplete(() => {
                Destroy(gameObject);
            });
        }
    }
}
