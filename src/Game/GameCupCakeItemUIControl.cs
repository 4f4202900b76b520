/*
 * Runs the side panel for picking cupcake cups. init links it to the over-control, connects every
 * child drag button back to it, and slides the panel from x 200 to 0. When the slide ends, it
 * shows the guide. HideUI slides the panel out to x 400.
 */
using UnityEngine;
using ZenmeNia;
using TabTale;


namespace Game{
	public class GameCupCakeItemUIControl : GameView {
		[SerializeField]
		private GameObject m_RightUI;
		[SerializeField]
		private GameObject mFirstButton;

		private GameCupCakeOverControl m_CupCakeOverControl;

		public void init(GameCupCakeOverControl cupCakeOverControl){
			m_CupCakeOverControl = cupCakeOverControl;
			GetComponent<Canvas> ().worldCamera = TallenorMainController.UICamera;
			m_RightUI.transform.SetLocal_X (200);

			GameCupCakePourItemButton[] tButtons = GetComponentsInChildren<GameCupCakePourItemButton> ();
			foreach (GameCupCakePourItemButton button in tButtons) {
				button.SetControl (this);
			}

			// Stops any running tween on the panel so the slide-in does not fight an earlier
			// slide.
			LeanTween.cancel( m_RightUI); 
			LeanTween.moveLocalX( m_RightUI, 0, 0.3f).setOnComplete(()=>{
				showGuide();
			});
		}

		public void showGuide(){
			// Points the finger from the first button to the first empty slot only; when every
			// slot is filled, no finger is shown.
			for (int i = 0; i < m_CupCakeOverControl.m_CupCakePourItems.Length; i++) {
				if (!m_CupCakeOverControl.m_CupCakePourItems [i].isHaveCupCakePourItem ()) {
					GameGenericSceneBase.Guide.ShowFinger(mFirstButton.transform.position,CCTool.GetSceneToUIWorldPos(m_CupCakeOverControl.m_CupCakePourItems[i].transform.position), true);
					break;
				}
			}
		}

		public void EndSelectCupCake(){
			m_CupCakeOverControl.EndSelectCupCake ();
		}
			
		public void HideUI(){
			LeanTween.moveLocalX( m_RightUI, 400, 0.3f);
		}
	}
}
