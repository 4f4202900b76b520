/*
 * Runs the cookie flatten-and-cut step of the cake flow. Start picks dough materials for the
 * current recipe, then StartPlay moves the camera and plays the intro clip. After that, drag
 * updates scrub the dough's loop clip one step at a time until it is fully flattened. PlayEnd and
 * InitDoughCut then switch to cutting: the mould UI calls TouchFlattenCokies for each cut, and
 * ShowCutCokies stamps the dough, carries the tool to the next plate slot and turns the plate.
 * m_FlattenStatus gates drag handling, m_FlattenFrame tracks flatten progress, and m_CurCutIndex
 * counts cuts until the finished signal fires and the object destroys itself.
 */
using UnityEngine;
using System.Collections;
using ZenmeNia;
using TabTale;

namespace Game
{
	public class GameFlattenTheCokiesControl : GameView 
	{
		private const string AnimationClipName_In = "in";
		private const string AnimationClipName_Loop = "loop";
		private const string AnimationClipName_Out = "out";

		/// <summary>
		/// Number of cuts before the step finishes, and the divisor for the plate turn: 360/6 gives
		/// 60 degrees per cookie.
		/// </summary>
		const int m_CookieCount = 6;

		[SerializeField]
		Transform m_CameraInitPos;
		[SerializeField]
		Transform m_CameraPlanPos;
		[SerializeField]
		Animation m_CookieAnimation;
		[SerializeField]
		GameObject m_Bowl;
		FlattenCokiesStatus m_FlattenStatus;
		GameGlobalData gameGlobalData;
		GameRecipeItemData m_CurRecipeItemData;
		[SerializeField]
		Renderer m_FlattenDoughRenderer;
		[SerializeField]
		Renderer m_DoughRenderer;
		[SerializeField]
		Renderer[] m_CookieBakeRenderers;
		[SerializeField]
		Renderer[] m_CookieDoughRenderers;
		CakeGuide m_Guide;
		[SerializeField]
		Transform m_GuideTrans;
		[SerializeField]
		Transform m_EdgeLeft;
		[SerializeField]
		Transform m_EdgeRight;
		[Inject]
		public CakeStepFinishedSingal m_FinishedSingal { get; set; }

		/// <summary>
		/// Counts drag updates already applied to the flatten clip; it is compared against
		/// m_FlattenMaxFrame.
		/// </summary>
		int m_FlattenFrame;
		/// <summary>
		/// Clip length times 30, for example a 2 s loop clip gives 60 drag updates to finish
		/// flattening.
		/// </summary>
		int m_FlattenMaxFrame;
		float m_FlattenAnilength;
		AnimationClip m_FlattenClip;
		[SerializeField]
		ParticleSystem m_DoughCompleteParticle;

		[SerializeField]
		GameObject m_PlateObj;
		[SerializeField]
		GameObject m_CutCookieParentObj;
		[SerializeField]
		Transform[] m_CookiePlateTrans;
		public Transform[] m_CookieTrans;
		/// <summary>
		/// Set to true for a dough slot as soon as a cut on it begins.
		/// </summary>
		public bool[] PutedIndex = new bool[m_CookieCount];
		/// <summary>
		/// Counts finished cuts and picks the plate slot for the next cookie, whichever dough slot
		/// was touched.
		/// </summary>
		int m_CurCutIndex;
		GameCookieMouleControl m_CookieMouleUIControl;
		[SerializeField]
		ParticleSystem m_CompleteParticle;

		/// <summary>
		/// Instantiates the "flatten_the_cookie" prefab under parent through TallenorLoad and
		/// returns its control component.
		/// </summary>
		public static GameFlattenTheCokiesControl Create(Transform parent)
		{
			return TallenorLoad.Instantiate<GameFlattenTheCokiesControl>("flatten_the_cookie", parent, TallenorLoad.TransStayOption.Local);
		}


		/// <summary>
		/// Also unsubscribes OnDrag, which StartPlay subscribes to the drag signal.
		/// </summary>
		protected override void RemoveListeners()
		{
			base.RemoveListeners();
			m_dragGestureSignal.RemoveListener(OnDrag);
		}

		/// <summary>
		/// Status starts at Init so drags are ignored during the intro; the loop clip is cached
		/// because PlayFlatten samples it by hand instead of playing it.
		/// </summary>
		protected override void Start()
		{
			base.Start();
			m_FlattenStatus = FlattenCokiesStatus.Init;
			InitCokiesColor();
			m_FlattenClip = m_CookieAnimation.GetClip(AnimationClipName_Loop);
			m_FlattenAnilength = m_FlattenClip.length;
			m_FlattenMaxFrame = (int)(m_FlattenAnilength * 30);
			StartCoroutine(StartPlay());
		}

		/// <summary>
		/// Any colour type other than the two handled leaves the prefab's own materials in place.
		/// Each renderer gets its own instantiated material copy, and the bake renderers are
		/// indexed by the dough renderer count.
		/// </summary>
		void InitCokiesColor()
		{
			gameGlobalData = TallenorRoot.GetInstance<GameGlobalData>();
			m_CurRecipeItemData = gameGlobalData.GetRecipeItemData(gameGlobalData.m_CurRecipeItemID);
			switch (m_CurRecipeItemData.m_CakeColorType) {
			case CakeColorType.ChocoLatChips:
				m_FlattenDoughRenderer.material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("chocolate_mat/dough_chocolate_chocolate_001"));
				m_DoughRenderer.material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("chocolate_mat/dough_chocolate_chocolate_002"));
				for (int i = 0; i < m_CookieDoughRenderers.Length; i++) {
					m_CookieDoughRenderers [i].material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("chocolate_mat/dough_chocolate_chocolate_002"));
					m_CookieBakeRenderers [i].material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("chocolate_mat/dough_chocolate_chocolate_002"));
				}
				break;
			case CakeColorType.Pink:
				m_FlattenDoughRenderer.material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("strawberry_mat/dough_strawberry"));
				m_DoughRenderer.material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("strawberry_mat/dough_strawberry"));
				for (int i = 0; i < m_CookieDoughRenderers.Length; i++) {
					m_CookieDoughRenderers [i].material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("strawberry_mat/dough_strawberry"));
					m_CookieBakeRenderers [i].material = (UnityEngine.Material)UnityEngine.Object.Instantiate (Resources.Load<UnityEngine.Material> ("strawberry_mat/dough_strawberry"));
				}
				break;
			}
		}

		/// <summary>
		/// Camera tween (0.8 s), then the intro clip, and only after its full length does
		/// flattening become possible.
		/// </summary>
		IEnumerator StartPlay()
		{
			yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraInitPos.position, m_CameraInitPos.eulerAngles, 0.8f,LeanTweenType.linear);
			// Needs a GameCakeStepControl in the scene; its plane is removed once the camera has
			// arrived.
			UnityEngine.Object.FindObjectOfType<GameCakeStepControl>().DestoryPlane();
			m_Bowl.SetActive(true);
			m_CookieAnimation.Play(AnimationClipName_In);
			TallenorAudio.PlaySound(TallenorAudioID.Knead_Dough_001);
			yield return new WaitForSeconds(m_CookieAnimation.GetClip(AnimationClipName_In).length);
			// Status becomes Flatten before the listener is added, so the first drag event is
			// already accepted.
			m_FlattenStatus = FlattenCokiesStatus.Flatten;
			m_dragGestureSignal.AddListener(OnDrag);
			m_Guide = CakeGuide.Create ();
			// The guide's scene anchors are converted to UI world positions so it lines up with
			// the dough on screen.
			m_Guide.ShowShakeDragGuide (CCTool.GetSceneToUIWorldPos (m_GuideTrans.position), CCTool.GetSceneToUIWorldPos (m_EdgeRight.position), CCTool.GetSceneToUIWorldPos (m_EdgeLeft.position));
		}

		[Inject]
		public DragGestureSignal m_dragGestureSignal { get; set;}
		/// <summary>
		/// Every phase is ignored outside Flatten status: Started starts the kneading sound,
		/// Updated advances the dough one step, and Ended stops the sound.
		/// </summary>
		void OnDrag(DragGesture pDragGesture)
		{
			switch(pDragGesture.Phase)
			{
			case ContinuousGesturePhase.Started:
				if (m_FlattenStatus == FlattenCokiesStatus.Flatten) {
					TallenorAudio.PlaySound (TallenorAudioID.Knead_Dough_002,true);
				}
				break;
			case ContinuousGesturePhase.Updated:
				if (m_FlattenStatus == FlattenCokiesStatus.Flatten) {
					PlayFlatten ();
				}
				break;
			case ContinuousGesturePhase.Ended:
				if (m_FlattenStatus == FlattenCokiesStatus.Flatten) {
					TallenorAudio.StopSound ();
				}
				break;
			}
		}

		void PlayFlatten()
		{
			// Progress is frame/max times the clip length, for example frame 30 of 60 on a 2 s
			// clip samples t = 1 s.
			var tNrom = (float)m_FlattenFrame / m_FlattenMaxFrame;
			var tTime = tNrom * m_FlattenAnilength;
			m_FlattenClip.SampleAnimation (m_CookieAnimation.gameObject, tTime);
			m_FlattenFrame ++;
			// Once the count reaches max, the sound stops, the guide is destroyed and the end
			// sequence starts.
			if(m_FlattenFrame >= m_FlattenMaxFrame)
			{
				TallenorAudio.StopSound ();
				Destroy (m_Guide.gameObject);
				StartCoroutine (PlayEnd ());
			}
		}

		IEnumerator PlayEnd()
		{
			// Removing the listener first stops further Updated events, which would otherwise pass
			// the frame check again and start PlayEnd repeatedly.
			m_dragGestureSignal.RemoveListener (OnDrag);
			m_DoughCompleteParticle.Play ();
			TallenorAudio.PlaySound (TallenorAudioID.Knead_Dough_003);
			yield return m_CookieAnimation.WaitForPlay (AnimationClipName_Out);
			yield return CCAction.MoveGameobject(TallenorMainController.MainCamera.gameObject, m_CameraPlanPos.position, m_CameraPlanPos.eulerAngles, 0.8f,LeanTweenType.linear);
			InitDoughCut ();
		}

		/// <summary>
		/// Switches to Cut, destroys the animated dough and spawns the mould UI under the UI
		/// camera; the UI reports cuts back through TouchFlattenCokies.
		/// </summary>
		void InitDoughCut()
		{
			m_FlattenStatus = FlattenCokiesStatus.Cut;
			m_CutCookieParentObj.SetActive (true);
			Destroy (m_CookieAnimation.gameObject);
			m_CookieMouleUIControl = TallenorLoad.Instantiate<GameCookieMouleControl>("CookiesMould_UI", TallenorMainController.UICamera.transform, TallenorLoad.TransStayOption.Non);
			StartCoroutine (ShowDoughtCut ());
		}

		IEnumerator ShowDoughtCut()
		{
			// Touch stays disabled for the 0.8 s plate slide so a cut can't begin mid-move.
			TallenorMainController.Instance.TouchEnable = false;
			m_CookieMouleUIControl.init (this);
			LeanTween.moveLocalX (m_PlateObj, -0.36f, 0.8f);
			yield return new WaitForSeconds (0.8f);
			TallenorMainController.Instance.TouchEnable = true;
		}

		/// <summary>
		/// Entry point for the mould UI: tool is the cutter object, toolIndex its shape, and
		/// cokiesIndex the dough slot it was dropped on.
		/// </summary>
		public void TouchFlattenCokies(GameObject tool, int toolIndex, int cokiesIndex)
		{
			Debug.LogError ("TouchFlattenCokies");
			StartCoroutine (ShowCutCokies (tool,toolIndex, cokiesIndex));
		}

		IEnumerator ShowCutCokies(GameObject tool, int toolIndex, int cokiesIndex)
		{
			TallenorMainController.Instance.TouchEnable = false;
			PutedIndex[cokiesIndex] = true;
			// Stores the chosen shape for that slot in shared bakery data for later steps.
			TallenorRoot.GetInstance<GameBakeryCommonData>().m_CookieSelectIndex[cokiesIndex] = toolIndex;
			tool.transform.parent = m_CookieTrans [cokiesIndex];
			LeanTween.moveLocal (tool, new Vector3 (0f, 0f, 0f), 0.2f);
			yield return new WaitForSeconds (0.2f);
			LeanTween.moveLocalY (tool, 0f, 0.3f).setEase (LeanTweenType.easeInCubic);
			yield return new WaitForSeconds (0.3f);

			// GetComponentsInChildren includes the slot itself, so both it and the tool are kept
			// by name while the rest is replaced. The new prefab is chosen by a three-digit shape
			// number, for example toolIndex 2 gives "cake@dough_cookie002".
			var cookies = m_CookieTrans [cokiesIndex].GetComponentsInChildren<Transform> ();
			for (int i = 0; i < cookies.Length; i++) {
				if (cookies [i].name != tool.name && cookies [i].name != m_CookieTrans [cokiesIndex].name) {
					Destroy (cookies [i].gameObject);
				}
			}

			TallenorLoad.Instantiate (string.Format ("cake@dough_cookie{0:D3}", toolIndex), m_CookieTrans [cokiesIndex], TallenorLoad.TransStayOption.Local);

		
			//plate
			Vector3 pathStart = tool.transform.position;
			Vector3 pathEnd = m_CookiePlateTrans [m_CurCutIndex].transform.position;
			// The waypoints lift the tool 0.14 above its start at the horizontal midpoint and end
			// just above the plate slot, giving LeanTween.move a curved four-point path.
			Vector3 path1 = new Vector3 (pathStart.x + (pathEnd.x - pathStart.x) / 2, pathStart.y + 0.14f, pathStart.z);
			Vector3 path2 = new Vector3 (pathEnd.x, pathEnd.y + 0.01f, pathEnd.z);
			Vector3[] paths = new Vector3[]{ pathStart, path1,path2, pathEnd };
			LeanTween.move (tool, paths, 0.5f);
			yield return new WaitForSeconds (0.5f);
			// The cut cookie appears in the plate slot, then the plate turns one slot (60 degrees)
			// before the tool is removed.
			TallenorLoad.Instantiate(string.Format("cake@dough_cookie{0:D3}_shear", toolIndex), m_CookiePlateTrans [m_CurCutIndex], TallenorLoad.TransStayOption.Local);
			LeanTween.rotate (m_PlateObj, new Vector3(m_PlateObj.transform.localEulerAngles.x,m_PlateObj.transform.localEulerAngles.y + (360/m_CookieCount),m_PlateObj.transform.localEulerAngles.z), 0.3f);
			yield return new WaitForSeconds (0.3f);
			Destroy (tool);

			TallenorMainController.Instance.TouchEnable = true;
			m_CurCutIndex ++;
			// After the sixth cut, the UI hides, the camera slides, and FlattenTheCookies is
			// dispatched a second before this object is destroyed.
			if (m_CurCutIndex >= m_CookieCount) 
			{
				m_CookieMouleUIControl.HideUI ();
				LeanTween.moveLocalX (TallenorMainController.MainCamera.gameObject, -0.67f, 0.5f);
				yield return new WaitForSeconds (0.5f);
				m_CompleteParticle.Play ();
				TallenorAudio.PlaySound (TallenorAudioID.Cake_Item_Complete);
				yield return new WaitForSeconds (1);
				m_FinishedSingal.Dispatch (CakeStep.FlattenTheCookies);
				yield return new WaitForSeconds (1f);
				Destroy (gameObject);
			}
		}
	}
}
