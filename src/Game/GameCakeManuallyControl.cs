using UnityEngine;

namespace Game
{
	public class GameCakeManuallyControl : MonoBehaviour
	{
		public void OnDrag(DragGesture pDragGesture) { }
		public void PlayInit() { }
		public void SetFlour(GameCakeFlourControl flour, CakeStirrerProcess bar, GameCakePlantControl plant) { }
		public void Show() { }
		public void StopGuide() { }
	}
}
