/*
 * Runs the fried-doughnut step as a timed sequence: camera moves, guide prompts, then two drag
 * phases and a teardown. `m_FriedDoughStatus` moves from Init to PutOli to PutPlate to Finish, and
 * `OnDrag` reads it to decide what a gesture does. First the player turns the stove on, and the
 * oil pan and tray slide in. Next the player drags the four dough pieces in index order into any
 * free oil slot, then drags the fried pieces to the plate in any order. After the stove is turned
 * off, the pans slide out, the object destroys itself and dispatches `CakeStepFinishedSingal` with
 * `CakeStep.FriedDough`.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ZenmeNia;

namespace Game
{
	public class GameFriedDoughControl : TabTale.GameView
	{
		/// <summary>
		/// Number of dough pieces; it sizes the slot flags and ends each phase when
		/// `m_CurDoughIndex` reaches it.
		/// </summary>
		private const int m_DoughtCount = 4;

		private FriedDoughStatus m_FriedDoughStatus;

		[SerializeField]
		private Transform m_CameraOliPos;
		[SerializeField]
		private Transform m_CameraPlanPos;

		[SerializeField]
		private  Animation m_DoughOil;

		private GameBakerySceneControl m_BakerySceneControl;
		
		private GameSwitchControl m_StoveSwitch;
		
		private GameGlobalData gameGlobalData;

		private GameRecipeItemData m_CurRecipeItemData;

		[SerializeField]
		private Renderer[] m_DoughRenderer;

		[SerializeField]
		private Renderer[] m_DoughBakeRenderer;

		[SerializeField]
		private Transform m_CameraInitPos;
		[SerializeField]
		private ParticleSystem m_OilParticle;
		[SerializeField]
		private Collider[] m_DoughCollider;
		[SerializeField]
		private Collider m_PlateCollider;
		/// <summary>
		/// `m_HitPoint` keeps the grab depth and `m_DragOffset` keeps the grab point relative to
		/// the piece, so it does not jump to the pointer.
		/// </summary>
		private bool m_InDrag;
		private Vector3 m_DragOffset;

		private Vector3 m_HitPoint;
		[SerializeField]
		private Transform m_LimitTrans;

		[SerializeField]
		private GameObject m_DoughOilParent;

	 	[SerializeField]
		private GameObject m_PlanObj;

		[SerializeField]
		private Transform[] m_PlanDoughPos;

	 	[SerializeField]
		private Transform[] m_OilDoughPos;
		/// <summary>
		/// In the oil phase this picks which piece can be dragged and which tray slot the guide
		/// starts from. In the plate phase it counts placed pieces and picks the next plate slot in
		/// `m_PlanDoughPos`. It is reset to 0 between the phases.
		/// </summary>
		private int m_CurDoughIndex;

		/// <summary>
		/// Index of the piece grabbed in the plate phase, read from its `GameDoughColliderTag`; -1
		/// when none was hit.
		/// </summary>
		private int m_TouchDoughIndex = -1;

		/// <summary>
		/// True while a placement coroutine runs, so a new drag cannot start until it finishes.
		/// </summary>
		private bool m_PutOli;
		private bool m_PutPlan;

		[SerializeField]
		private ParticleSystem m_PutOilComplete;

		/// <summary>
		/// False while a piece dropped off the plate tweens back, which blocks all gestures.
		/// </summary>
		private bool m_CanDrag = true;

		/// <summary>
		/// `putOliIndex` marks filled oil slots and `putPlanIndex` marks pieces already on the
		/// plate; the next guide finger uses the first false entry.
		/// </summary>
		private bool[] putOliIndex = new bool[m_DoughtCount];
		private bool[] putPlanIndex = new bool[m_DoughtCount];

		public static GameFriedDoughControl Create(Transform parent)
		{
			return TallenorLoad.Instantiate<GameFriedDoughControl>(
				"fried_donuts", parent, TallenorLoad.TransStayOption.Local);
		}

		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal { get; set;}

		protected override void RemoveListeners()
		{
			m_dragGestureSignal.RemoveListener(OnDrag);
			
			base.RemoveListeners();
		}
		
		protected override void AddListeners()
		{
			base.AddListeners();

			m_dragGestureSignal.AddListener(OnDrag);
		}
		
		/// <summary>
		/// `m_StoveSwitch` is taken from the first `GameBakerySceneControl` found, which must exist
		/// in the scene.
		/// </summary>
		protected override void Start ()
		{
			base.Start ();
			m_FriedDoughStatus = FriedDoughStatus.Init;
			InitColor();
			m_BakerySceneControl = FindObjectOfType<GameBakerySceneControl>();
			m_StoveSwitch = m_BakerySceneControl.m_StoveSwitch.GetComponent<GameSwitchControl>();
			StartCoroutine(StartPlay());
		}
		
		/// <summary>
		/// Gives each renderer its own copy of a material for the recipe's colour type. The baked
		/// materials are numbered from i+1 in three digits, so renderer 0 loads "..._001". Other
		/// colour types keep the prefab's materials.
		/// </summary>
		private void InitColor()
		{
			gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>(null);
			
			m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
			
			switch(m_CurRecipeItemData.m_CakeColorType)
			{
			case CakeColorType.Brown:
				for (int i = 0; i < m_DoughRenderer.Length; ++i)
				{
					m_DoughRenderer[i].material = Instantiate(Resources.Load<Material>("chocolate_mat/dough_chocolate"));
				}
				
				for (int i = 0; i < m_DoughBakeRenderer.Length; ++i)
				{
					m_DoughBakeRenderer[i].material = Instantiate(Resources.Load<Material>(string.Format("chocolate_mat/doughnut_chocolate_{0:D3}", i + 1)));
				}
				break;
			case CakeColorType.Rainbow:
				for (int i = 0; i < m_DoughRenderer.Length; ++i)
				{
					m_DoughRenderer[i].material = Instantiate(Resources.Load<Material>("rainbow_mat/dough_rainbow_002"));
				}
				
				for (int i = 0; i < m_DoughBakeRenderer.Length; ++i)
				{
					m_DoughBakeRenderer[i].material = Instantiate(Resources.Load<Material>(string.Format("rainbow_mat/doughnut_rainbow_{0:D3}",i + 1)));
				}
				break;
			case CakeColorType.Funfetti:
				for (int i = 0; i < m_DoughRenderer.Length; ++i)
				{
					m_DoughRenderer[i].material = Instantiate(Resources.Load<Material>("funfetti_mat/dough_funfetti_002"));
				}
				
				for (int i = 0; i < m_DoughBakeRenderer.Length; ++i)
				{
					m_DoughBakeRenderer[i].material = Instantiate(Resources.Load<Material>(string.Format("funfetti_mat/doughnut_funfetti_{0:D3}", i + 1)));
				}
				break;
			}
		}

		private IEnumerator StartPlay()
		{
			// The camera moves to the start pose over 0.8 s; then, after a further 0.8 s wait, a
			// touch guide appears on the stove switch, and tapping it turns the stove on and
			// starts `CoroutinePlay`.
			yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraInitPos.position, m_CameraInitPos.eulerAngles, 0.8f, LeanTweenType.linear, null);
			
			yield return new WaitForSeconds(0.8f);

			var guidePos = CCTool.GetSceneToUIWorldPos(m_BakerySceneControl.m_StoveSwitch.position);
			GameGenericSceneBase.Guide.ShowTouch(guidePos, () => {
				GameGenericSceneBase.Guide.Hide();
				m_StoveSwitch.SetState(true);
				StartCoroutine(CoroutinePlay());
			});		
		}
		[Inject]
		public DragGestureSignal m_dragGestureSignal { get; set;}
		
		private void OnDrag(DragGesture pDragGesture)
		{
			if (!m_CanDrag)
			{
				return;
			}

			switch (pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				if (m_FriedDoughStatus == FriedDoughStatus.PutOli)
				{
					if (m_PutOli)
					{
						return;
					}

					// In the oil phase only the current piece's collider is hit-tested, so pieces
					// go in index order.
					RaycastHit hit = CCCollider.GetColliderHit(Camera.main, m_DoughCollider[m_CurDoughIndex], Input.mousePosition);
					if (hit.collider != null)
					{
						m_InDrag = true;
						m_HitPoint = hit.point;
						m_DragOffset = hit.point - m_DoughCollider[m_CurDoughIndex].transform.position;
					}
				}

				else if(m_FriedDoughStatus == FriedDoughStatus.PutPlate)
				{
					if (m_PutPlan)
					{
						return;
					}

					m_TouchDoughIndex = -1;
					List<RaycastHit> hitList = CCCollider.GetHitList(Input.mousePosition);
					GameDoughColliderTag tag = null;
					for (int i = 0; i < hitList.Count; ++i)
					{
						tag = hitList[i].collider.GetComponent<GameDoughColliderTag>();
						if (tag != null)
						{
							m_TouchDoughIndex = tag.m_Index;
							m_InDrag = true;
							m_HitPoint = hitList[i].point;
							m_DragOffset = hitList[i].point - m_DoughCollider[m_TouchDoughIndex].transform.position;
							// Stops the grabbed piece's particle effect; `ShowPutPlateFail`
							// restarts it if the drop misses.
							m_DoughCollider[m_TouchDoughIndex].GetComponentInChildren<ParticleSystem>().Stop();
							break;
						}
					}
				}
				break;
			case ContinuousGesturePhase.Updated:
				if (!m_InDrag)
				{
					return;
				}

				if (m_FriedDoughStatus == FriedDoughStatus.PutOli)
				{
					Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
					// Intersects the pointer ray with the plane z = `m_HitPoint.z`. For example,
					// an origin at z -10, a hit at z 0 and a direction z of 0.5 give a distance of
					// 20.
					float distance = (m_HitPoint.z - ray.origin.z) / ray.direction.z;
					Vector3 pos = ray.GetPoint(distance) - m_DragOffset;
					m_DoughCollider[m_CurDoughIndex].transform.position = pos;

					// Clamps the piece so it cannot go below `m_LimitTrans`.
					if (pos.y < m_LimitTrans.position.y)
					{
						m_DoughCollider[m_CurDoughIndex].transform.Set_Y(m_LimitTrans.position.y);
					}
				}
				else if (m_FriedDoughStatus == FriedDoughStatus.PutPlate)
				{
					if (m_InDrag)
					{
						// The plate drag uses a fixed height of 0.79 and does not apply
						// `m_DragOffset`.
						Vector3 pos = TallenorRay.GetWorldPosByY(Input.mousePosition, 0.79f);
						m_DoughCollider[m_TouchDoughIndex].transform.position = pos;
					}
				}
				break;
			case ContinuousGesturePhase.Ended:
				if (m_InDrag)
				{
					GameOilColliderTag tag = null;
					if (m_FriedDoughStatus == FriedDoughStatus.PutOli)
					{
						List<RaycastHit> hitList = CCCollider.GetHitList(Input.mousePosition);
						for (int i = 0; i < hitList.Count; ++i)
						{
							tag = hitList[i].collider.GetComponent<GameOilColliderTag>();
							if (tag != null)
							{
								break;
							}
						}
						
						if (tag != null)
						{
							// Disabling the slot's collider keeps a second piece from being
							// dropped into the same slot.
							tag.GetComponent<Collider>().enabled = false;
							StartCoroutine(ShowPutDoughToOli(tag.m_Index));
							m_InDrag = false;
						}
						else
						{
							// With no slot hit, the piece tweens back to local zero under its
							// current parent.
							LeanTween.moveLocal(m_DoughCollider[m_CurDoughIndex].gameObject, Vector3.zero, 0.3f);
						}
					}
					else if (m_FriedDoughStatus == FriedDoughStatus.PutPlate)
					{
						RaycastHit hit;
						Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
						// Only a hit on the plate collider within 100 units counts as a drop on
						// the plate.
						if (m_PlateCollider.Raycast(ray, out hit, 100f))
						{
							StartCoroutine(ShowPutDoughToPlan(m_TouchDoughIndex));
							m_InDrag = false;
						}
						else
						{
							ShowPutPlateFail(m_TouchDoughIndex);
						}
					}
				}

				// `m_InDrag` is cleared on every end, hit or miss.
				m_InDrag = false;
				break;
			}
		}

		private void ShowPutPlateFail(int index)
		{
			m_CanDrag = false;
			LeanTween.moveLocal(m_DoughCollider[index].gameObject, Vector3.zero, 0.3f).setOnComplete(()=>{
				m_DoughCollider[index].GetComponentInChildren<ParticleSystem>().Play();
				m_CanDrag = true;
			});
		}

		/// <summary>
		/// Brings in the oil pan and plays its animation, waits 1.5 s, starts the oil effect, moves
		/// the camera and slides the tray in. Then it opens the oil phase with a finger guide from
		/// tray slot 0 to oil slot 0.
		/// </summary>
		private IEnumerator CoroutinePlay()
		{
			yield return new WaitForSeconds(0.2f);

			yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraOliPos.position, m_CameraOliPos.eulerAngles, 0.8f, LeanTweenType.linear, null);
			m_DoughOilParent.SetActive(true);
			TallenorAudio.PlaySound(TallenorAudioID.Cake_Stove_MoveIn, false);
			m_DoughOil.Play("dough_oil");
			LeanTween.moveLocalZ(m_DoughOilParent, 0.06f, 0.5f);

			yield return new WaitForSeconds(0.5f);

			yield return new WaitForSeconds(1f);
			
			m_OilParticle.Play();
			
			yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraPlanPos.position, m_CameraPlanPos.eulerAngles, 0.8f, LeanTweenType.linear, null);
			
			m_PlanObj.SetActive(true);
			LeanTween.moveLocalX(m_PlanObj, -0.13f, 0.5f);
			
			yield return new WaitForSeconds(0.5f);

			m_FriedDoughStatus = FriedDoughStatus.PutOli;

			var start = CCTool.GetSceneToUIWorldPos(m_PlanDoughPos[m_CurDoughIndex].position);
			var end = CCTool.GetSceneToUIWorldPos(m_OilDoughPos[m_CurDoughIndex].position);
			GameGenericSceneBase.Guide.ShowFinger(start, end, true);
		}

		/// <summary>
		/// Reparents the current piece to the chosen oil slot, tweens it in over 0.3 s, then plays
		/// its particles, animation and torus effect for the animation clip's length. Each piece
		/// turns the tray 90 degrees.
		/// </summary>
		private IEnumerator ShowPutDoughToOli(int OliIndex)
		{
			m_PutOli = true;
			GameGenericSceneBase.Guide.HideFinger();
			
			m_DoughCollider[m_CurDoughIndex].transform.parent = m_OilDoughPos[OliIndex];
			
			LeanTween.moveLocal(m_DoughCollider[m_CurDoughIndex].gameObject, Vector3.zero, 0.3f);
			
			TallenorAudio.PlaySound(TallenorAudioID.Prop_01, false);
			
			yield return new WaitForSeconds(0.3f);
			
			m_DoughCollider[m_CurDoughIndex].GetComponentInChildren<ParticleSystem>().Play();

			putOliIndex[OliIndex] = true;

			TallenorAudio.PlaySound(TallenorAudioID.Stove_Pans_Oil, false);

			float time = m_DoughCollider[m_CurDoughIndex].GetComponentInChildren<Animation>().clip.length;
			m_DoughCollider[m_CurDoughIndex].GetComponentInChildren<GameDoughnutTorusControl>().ShowDoughnutTorus(time);
			m_DoughCollider[m_CurDoughIndex].GetComponentInChildren<Animation>().Play();
			m_CurDoughIndex++;
			// After the fourth piece, it waits for the last clip before switching to PutPlate and
			// guiding from piece 0 to the plate.
			if (m_CurDoughIndex >= m_DoughtCount)
			{
				LeanTween.rotateY(m_PlanObj, m_PlanObj.transform.eulerAngles.y - 90f, 0.5f);

				yield return new WaitForSeconds(time);

				m_CurDoughIndex = 0;
				m_FriedDoughStatus = FriedDoughStatus.PutPlate;


				var start = CCTool.GetSceneToUIWorldPos(m_DoughCollider[m_CurDoughIndex].transform.position);
				var end = CCTool.GetSceneToUIWorldPos(m_PlateCollider.transform.position);
				GameGenericSceneBase.Guide.ShowFinger(start, end, true);

				m_PutOilComplete.Play();
				TallenorAudio.PlaySound(TallenorAudioID.Cake_Item_Complete, false);
			}
			else
			{
				LeanTween.rotateY(m_PlanObj, m_PlanObj.transform.eulerAngles.y - 90f, 0.5f);
				yield return new WaitForSeconds(0.5f);
				
				var start = CCTool.GetSceneToUIWorldPos(m_PlanDoughPos[m_CurDoughIndex].position);
				var end = CCTool.GetSceneToUIWorldPos(m_OilDoughPos[m_CurDoughIndex].transform.position);
				// The guide ends at the first empty oil slot. For example, if piece 0 went into
				// slot 2, the next finger runs from tray slot 1 to oil slot 0.
				for (int i = 0; i < putOliIndex.Length; ++i)
				{
					if (!putOliIndex[i])
					{
						end = CCTool.GetSceneToUIWorldPos(m_OilDoughPos[i].transform.position);
						break;
					}
				}

				GameGenericSceneBase.Guide.ShowFinger(start, end, true);
			}
			m_PutOli = false;
		}

		/// <summary>
		/// The piece index comes from the touch, while the plate slot comes from the placed count.
		/// Disabling the piece's collider keeps it from being picked again.
		/// </summary>
		private IEnumerator ShowPutDoughToPlan(int doughIndex)
		{
			m_PutPlan = true;

			GameGenericSceneBase.Guide.HideFinger();

			m_DoughCollider[doughIndex].transform.parent = m_PlanDoughPos[m_CurDoughIndex];
			LeanTween.moveLocal(m_DoughCollider[doughIndex].gameObject, Vector3.zero, 0.3f);
			TallenorAudio.PlaySound(TallenorAudioID.Prop_01, false);
			yield return new WaitForSeconds(0.3f);

			m_DoughCollider[doughIndex].GetComponent<Collider>().enabled = false;
			putPlanIndex[doughIndex] = true;
			m_CurDoughIndex++;

			if (m_CurDoughIndex >= m_DoughtCount)
			{
				yield return new WaitForSeconds(0.2f);

				m_FriedDoughStatus = FriedDoughStatus.Finish;
				StartCoroutine(CoroutineEnd());
			}
			else
			{
				LeanTween.rotateY(m_PlanObj, m_PlanObj.transform.eulerAngles.y - 90f, 0.5f);
				yield return new WaitForSeconds(0.5f);

				// The guide starts at the first piece not yet on the plate; piece 0 is only the
				// default.
				var start = CCTool.GetSceneToUIWorldPos(m_DoughCollider[0].transform.position);
				var end = CCTool.GetSceneToUIWorldPos(m_PlateCollider.transform.position);
				for (int i = 0; i < putPlanIndex.Length; ++i)
				{
					if (!putPlanIndex[i])
					{
						start = CCTool.GetSceneToUIWorldPos(m_DoughCollider[i].transform.position);
						break;
					}
				}

				GameGenericSceneBase.Guide.ShowFinger(start, end, true);
			}

			m_PutPlan = false;
		}

		/// <summary>
		/// The camera returns to the start pose and the player taps the stove switch, which turns
		/// it off, stops the oil effect and starts `PlayEnd`.
		/// </summary>
		private IEnumerator CoroutineEnd()
		{
			yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraInitPos.position, m_CameraInitPos.eulerAngles, 0.8f, LeanTweenType.linear, null);

			var guidePos = CCTool.GetSceneToUIWorldPos(m_BakerySceneControl.m_StoveSwitch.position);
			GameGenericSceneBase.Guide.ShowTouch(guidePos, () => {
				GameGenericSceneBase.Guide.Hide();
				m_StoveSwitch.SetState(false);
				m_OilParticle.Stop();
				StartCoroutine(PlayEnd());
			});
		}

		private IEnumerator PlayEnd()
		{
			yield return new WaitForSeconds(0.5f);
			
			LeanTween.moveLocalX(m_DoughOilParent, -1f, 0.5f);
			
			yield return new WaitForSeconds(0.5f);
			
			Destroy(m_DoughOilParent);
			LeanTween.moveLocalX(m_PlanObj, 0.5f, 0.5f);
			
			yield return new WaitForSeconds(0.5f);
			
			// Unity defers `Destroy` to the end of the frame, so the signal below still
			// dispatches.
			Destroy(gameObject);

			m_FinishedSingal.Dispatch(CakeStep.FriedDough);
		}
	}
}
