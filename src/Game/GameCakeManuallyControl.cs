using UnityEngine;

namespace Game
{
	/// <summary>
	/// Mixing by hand, inside the cake_stirrer prefab, its transform at the bowl's centre. The
	/// player stirs round the bowl: the first stirring moves work the dry flour in (the flour's
	/// mix-in clip, one frame a move), then each move spins the batter faster in the way the finger
	/// goes. The bar fills with the turns the batter makes; when the player stops stirring, the
	/// batter slows down and stops.
	/// </summary>
	public class GameCakeManuallyControl : MonoBehaviour
	{
		/// <summary>
		/// The whole turns of the batter that fill the bar.
		/// </summary>
		public const float FullTurns = 6f;

		[SerializeField]
		private Transform m_Whisk;

		private GameCakeFlourControl m_FlourControl;
		private CakeStirrerProcess m_Processbar;
		private GameCakePlantControl m_PlantControl;
		private CakeGuide m_Guide;

		private bool m_InDrag;
		private bool m_Moved;
		private bool m_Finished;
		private float m_LastAngle;

		/// <summary>
		/// Called when the hand mode is chosen, before SetFlour and Show: the whisk waits out of
		/// sight.
		/// </summary>
		public void PlayInit()
		{
			m_InDrag = false;
			m_Moved = false;
			m_Finished = false;
			m_Whisk.localEulerAngles = Vector3.zero;
			m_Whisk.gameObject.SetActive(false);
		}

		public void SetFlour(GameCakeFlourControl flour, CakeStirrerProcess processbar, GameCakePlantControl plant)
		{
			m_FlourControl = flour;
			m_Processbar = processbar;
			m_PlantControl = plant;
			m_FlourControl.InManually = true;
		}

		/// <summary>
		/// The whisk drops into the bowl and the stir hint shows over the bowl.
		/// </summary>
		public void Show()
		{
			Vector3 rest = m_Whisk.localPosition;
			m_Whisk.SetLocal_Y(rest.y + 0.2f);
			m_Whisk.gameObject.SetActive(true);
			LeanTween.moveLocalY(m_Whisk.gameObject, rest.y, 0.4f);
			m_Guide = CakeGuide.Create(null);
			m_Guide.ShowRotateGuide(CCTool.GetSceneToUIWorldPos(transform.position));
			m_Guide.SetLoopEnable(true);
		}

		/// <summary>
		/// The mixing is over: the hint goes and the batter stops turning.
		/// </summary>
		public void StopGuide()
		{
			m_Finished = true;
			m_InDrag = false;
			if (m_FlourControl != null)
			{
				m_FlourControl.InManually = false;
			}
			if (m_Guide != null)
			{
				m_Guide.SetLoopEnable(false);
				m_Guide.Stop();
				Destroy(m_Guide.gameObject);
				m_Guide = null;
			}
		}

		public void OnDrag(DragGesture pDragGesture)
		{
			if (m_Finished || m_FlourControl == null)
			{
				return;
			}
			switch (pDragGesture.Phase)
			{
				case ContinuousGesturePhase.Started:
					m_InDrag = true;
					m_LastAngle = AngleOf(pDragGesture.Position);
					m_Guide.SetLoopEnable(false);
					m_Guide.SetDragPress(true);
					break;
				case ContinuousGesturePhase.Updated:
					if (!m_InDrag || pDragGesture.DeltaMove.sqrMagnitude == 0)
					{
						return;
					}
					Stir(pDragGesture.Position);
					break;
				case ContinuousGesturePhase.Ended:
					m_InDrag = false;
					m_Guide.SetLoopEnable(true);
					m_Guide.SetDragPress(false);
					break;
			}
		}

		/// <summary>
		/// The finger's angle round the bowl's centre on the screen, in degrees.
		/// </summary>
		float AngleOf(Vector2 screenPos)
		{
			Vector3 center = Camera.main.WorldToScreenPoint(transform.position);
			return Mathf.Atan2(screenPos.y - center.y, screenPos.x - center.x) * Mathf.Rad2Deg;
		}

		void Stir(Vector2 screenPos)
		{
			float angle = AngleOf(screenPos);
			float delta = Mathf.DeltaAngle(m_LastAngle, angle);
			m_LastAngle = angle;
			m_Whisk.localEulerAngles = new Vector3(0, -angle, 0);
			if (delta == 0)
			{
				return;
			}
			m_Moved = true;
			m_Guide.AddGuideFrame();
			if (!m_FlourControl.MixInitFinished)
			{
				m_FlourControl.PlayMixInit();
			}
			m_FlourControl.AddRotate(delta);
		}

		void Update()
		{
			if (m_Finished || m_FlourControl == null)
			{
				return;
			}
			// A frame without a stirring move slows the batter down.
			if (!m_Moved)
			{
				m_FlourControl.AddRotate(0);
			}
			m_Moved = false;
			float speed = m_FlourControl.RotateSpeed;
			// The flour control turns the batter only while this is set.
			m_FlourControl.SetInDrag(m_InDrag || speed != 0);
			if (m_FlourControl.MixInitFinished)
			{
				m_Processbar.AddPersent(Mathf.Abs(speed) * Time.deltaTime / (360f * FullTurns));
			}
		}
	}
}
